/*
 * Adapts the stage manager to a boss fight. It picks the BGM by stage number and initializes the
 * boss. On finish it plays the boss's finish tween and, except on stage 22, fades to black and
 * loads another scene. It also stops the boss's tweens and coroutines and fades in the continue
 * panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BossStageManager : StageManager
{
    [SerializeField] private Boss objectBoss;
    [SerializeField] private float secFinishInterval;

    protected override void PlayBGM()
    {
        // Stages 21 and 22 each have their own track, and every other boss stage shares one.
        if (stageNumber == 21)
        {
            AudioManager.Instance.PlayBGM(AUDIO.BGM_LASTBOSSSTAGE, 0.9f);
        }
        else if (stageNumber == 22)
        {
            AudioManager.Instance.PlayBGM(AUDIO.BGM_URABOSSSTAGE, 0.9f);
        }
        else
        {
            AudioManager.Instance.PlayBGM(AUDIO.BGM_BOSSSTAGE, 0.9f);
        }
    }
    protected override void Init()
    {
        objectBoss.Init();
    }
    protected override void FinishProcess()
    {
        objectBoss.StageFinishTween();
        // On stage 22 nothing here changes the scene after the finish tween.
        if (stageNumber != 22)
        {
            Sequence s = DOTween.Sequence();
            // Waits secFinishInterval and fades the black panel to opaque, then loads the scene at
            // build index 1.
            s.AppendInterval(secFinishInterval).Append(PanelBlack.DOFade(1f, secPanelFadeInAndOut))
            .OnComplete(() => 
            {
                SceneManager.LoadScene(1);
            });
        }
    }
    public override void FadeInPanelContinue()
    {
        // Activated before the fade so the panel is visible while its alpha rises.
        CanvasGroupContinue.gameObject.SetActive(true);
        CanvasGroupContinue.DOFade(1f, secContinuePanelFadeIn).SetId(tweenID_CanvasGroupContinueFadeIn);
    }
    protected override void StopOtherObjectDOTWeen()
    {
        objectBoss.StopAllDOTween();
        // StopAllCoroutines also halts any coroutine the boss has started.
        objectBoss.StopAllCoroutines();
    }

    public void ChangeSceneEnding()
    {
        objectPlayer.StartWalkToScreenOutsideRight();
    }
}
