/*
 * Adds the normal-stage flow to StageManager: its own BGM, a finish sequence and the continue
 * panel. At the finish, enemies stop and are sent off screen, four seconds pass, the black panel
 * fades in, and then enemy tweens are killed and scene index 1 loads. On game over the continue
 * panel fades in, and after that enemy tweens stop.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public abstract class NormalStageManager : StageManager
{

    [SerializeField] protected EnemyManager objectEnemyManager;

    /// <summary>
    /// Each concrete stage supplies this.
    /// </summary>
    public abstract void CountUp();
    protected override void PlayBGM()
    {
        AudioManager.Instance.PlayBGM(AUDIO.BGM_NORMALSTAGE, 0.9f);
    }

    protected override void FinishProcess()
    {
        // 敵たちの処理を止めて最終処理
        objectEnemyManager.StageFinish = true;

        // すべての敵を消える方向へ進行方向を設定する
        objectEnemyManager.StartAllEnemyEscape();
        // タイトル画面へ戻る処理
        var sequence = DOTween.Sequence();
        sequence
            .AppendInterval(4f) // 敵が消えるのを認識できるように、時間をあける
            .Append(PanelBlack.DOFade(1, secPanelFadeInAndOut))
            .OnComplete(OnCompleteFadeOut);
    }

    public void OnCompleteFadeOut()
    {
        objectEnemyManager.StopAllEnemyDOTween();
        SceneManager.LoadScene(1);
    }

    public override void FadeInPanelContinue()
    {
        isGameOver = true;

        CanvasGroupContinue.gameObject.SetActive(true);

        CanvasGroupContinue.DOFade(1, secContinuePanelFadeIn)
            .SetId(tweenID_CanvasGroupContinueFadeIn)
            .OnComplete(StopOtherObjectDOTWeen);
    }
    protected override void StopOtherObjectDOTWeen()
    {
        objectEnemyManager.StopAllEnemyDOTween();
    }
}
