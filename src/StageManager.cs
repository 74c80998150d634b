/*
 * Abstract base for a stage scene. It drives the fade-in, finish, continue and exit flows, and
 * leaves BGM, setup, finish effects and the continue panel to subclasses. Start and StartContinue
 * both call PlayBGM and then Init, so Init must be safe to run again after a game over.
 * StageFinish records progress in Data and saves it through SaveData before handing off to
 * FinishProcess.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public abstract class StageManager : MonoBehaviour
{
    public bool isTutorial;

    [SerializeField]
    protected int stageNumber;
    [SerializeField]
    protected Player objectPlayer;

    [SerializeField]
    protected float secPanelFadeInAndOut;
    [SerializeField]
    protected float secContinuePanelFadeIn;
    [SerializeField]
    protected Image PanelBlack;
    [SerializeField]
    protected CanvasGroup CanvasGroupContinue;

    public bool isGameOver;
    public bool isStageFinish;

    protected abstract void PlayBGM();
    protected abstract void Init();
    protected abstract void FinishProcess();
    public abstract void FadeInPanelContinue();
    protected abstract void StopOtherObjectDOTWeen();

    protected readonly string tweenID_CanvasGroupContinueFadeIn = "CanvasGroupContinueFadeIn";

    private void Start()
    {
        isGameOver = false;
        isStageFinish = false;
        PlayBGM();
        Init();
        PanelBlack.gameObject.SetActive(true);
        PanelBlack.DOFade(0.0f, secPanelFadeInAndOut).OnComplete(() =>
        {
            PanelBlack.gameObject.SetActive(false);
        });
    }
    public void StageFinish()
    {
        AudioManager.Instance.FadeOutBGM(0.9f);
        isGameOver = true;
        isStageFinish = true;
        // Progress advances only when the cleared stage is the current frontier. Replaying an
        // earlier stage leaves stageFlag unchanged.
        if (stageNumber == Data.Instance.stageFlag)
        {
            Data.Instance.stageFlag++;
            SaveData.SetInt(Data.KEY_STAGEFLAG, Data.Instance.stageFlag);
            SaveData.Save();
        }
        // A clear with HP at 3 marks a special clear for this 1-based stage. The whole flag array
        // is then saved as a list.
        if (objectPlayer.ReturnPlayerHP() == 3 && !isTutorial)
        {
            Data.Instance.arraySpecialClear[stageNumber - 1] = true;
            List<bool> tmpList = new List<bool>();
            tmpList.AddRange(Data.Instance.arraySpecialClear);
            SaveData.SetList(Data.KEY_SPECIALCLEAR, tmpList);
            SaveData.Save();
        }
        objectPlayer.SetFalseRigidBodySimulated();
        PanelBlack.gameObject.SetActive(true);
        FinishProcess();
    }
    public void PushButtonContinue()
    {
        // Stops a continue-panel fade that is still running, so it cannot overlap the reset below.
        DOTween.Kill(tweenID_CanvasGroupContinueFadeIn);
        PanelBlack.gameObject.SetActive(true);
        Sequence SequenceContinue = DOTween.Sequence();
        // The reset runs at the midpoint, while the screen is fully black. The second OnComplete
        // belongs to the whole sequence and hides the panel afterwards.
        SequenceContinue.Append(
            PanelBlack.DOFade(1.0f, secPanelFadeInAndOut).OnComplete(StartContinue))
            .Append(PanelBlack.DOFade(0.0f, secPanelFadeInAndOut)).OnComplete(() =>
            {
                PanelBlack.gameObject.SetActive(false);
            });
    }
    private void StartContinue()
    {
        CanvasGroupContinue.alpha = 0.0f;
        CanvasGroupContinue.gameObject.SetActive(false);
        PlayBGM();
        objectPlayer.Init();
        Init();
    }
    public void PushButtonBackStageSelect()
    {
        AudioManager.Instance.FadeOutBGM(2.0f);
        PanelBlack.gameObject.SetActive(true);
        Sequence SequenceBackStageSelect = DOTween.Sequence();
        // Tweens are stopped once the screen is black. Scene index 1 then loads when the sequence
        // ends.
        SequenceBackStageSelect.Append(PanelBlack.DOFade(1.0f, secPanelFadeInAndOut).OnComplete(StopAllObjectDOTWeen)).OnComplete(()=>
        {
            SceneManager.LoadScene(1);
        });
    }
    private void StopAllObjectDOTWeen()
    {
        objectPlayer.StopAllDOTWeen();
        StopOtherObjectDOTWeen();
    }
    public void GoEndingScene()
    {
        Sequence SequenceFadeOut = DOTween.Sequence();
        // Waits 2 seconds before fading out and loading scene index 25.
        SequenceFadeOut.AppendInterval(2.0f).Append(PanelBlack.DOFade(1.0f, secPanelFadeInAndOut)).OnComplete(() =>
        {
            SceneManager.LoadScene(25);
        });
    }
}
