/*
 * Runs the ending scene: fades in from black, then walks the player right while looping a stepping
 * animation of the two feet and typing pairs of subtitle and sentence text. When the walk tween
 * ends, it stops the step loop, fades the music, types a closing word, fades back to black and
 * loads scene index 1. The text sequence and the walk run side by side, each on its own timing.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using DG.Tweening;

public class EndingManager : MonoBehaviour
{
    [SerializeField] private Image BlackPanel;
    [SerializeField] private float secFadeInAndOut;
    [SerializeField] private float secMoveToScreenOutsideRight;

    [Header("--- Ending Text ---")]
    [SerializeField] private Text TextSubTitle;
    [SerializeField] private Text TextSentence;
    [SerializeField] private Text TextFinish;
    /// <summary>
    /// The sentence array is read at each subtitle index, so it needs at least as many entries.
    /// </summary>
    [SerializeField] private string[] arrayStringSubTitle;
    [SerializeField] private string[] arrayStringSentence;
    [SerializeField] private float secTextFadeInAndOut;
    [SerializeField] private float secInterval;

    [Header("--- Player param ---")]
    [SerializeField] private Transform TransPlayer;
    [SerializeField] private Transform TransLeftFoot;
    /// <summary>
    /// Full local positions are stored; only their x is used later.
    /// </summary>
    private Vector3 posXDefaultLeftFoot;
    [SerializeField] private Transform TransRightFoot;
    private Vector3 posXDefaultRightFoot;
    [SerializeField] private Vector3 angleWalkLeftFoot;
    [SerializeField] private Vector3 angleWalkRightFoot;
    [SerializeField] private float secFootTween;

    readonly string tweenID_walk = "EndingWalk";

    private void Start()
    {
        AudioManager.Instance.PlayBGM(AUDIO.BGM_ENDING, 0.9f);

        TextFinish.text = string.Empty;

        posXDefaultLeftFoot = TransLeftFoot.localPosition;
        posXDefaultRightFoot = TransRightFoot.localPosition;

        BlackPanel.gameObject.SetActive(true);
        BlackPanel.DOFade(0f, secFadeInAndOut).OnComplete(() => StartEnding());
    }

    private void StartEnding()
    {
        // Feet start at their walk angles, then each tweens to the other's angle and x position;
        // with endless loops they snap back each cycle, giving a swapping step.
        TransLeftFoot.Rotate(angleWalkLeftFoot);
        TransRightFoot.Rotate(angleWalkRightFoot);
        Sequence seqWalk = DOTween.Sequence();
        seqWalk
            .Append(TransLeftFoot.DOLocalRotate(angleWalkRightFoot, secFootTween, RotateMode.Fast).SetEase(Ease.Linear))
            .Join(TransLeftFoot.DOLocalMoveX(posXDefaultRightFoot.x, secFootTween).SetEase(Ease.Linear))
            .Join(TransRightFoot.DOLocalRotate(angleWalkLeftFoot, secFootTween, RotateMode.Fast).SetEase(Ease.Linear))
            .Join(TransRightFoot.DOLocalMoveX(posXDefaultLeftFoot.x, secFootTween).SetEase(Ease.Linear))
            .SetLoops(-1)
            .SetId(tweenID_walk);

        // World x of 11 is the walk target, and reaching it, not the end of the text, triggers the
        // finish.
        TransPlayer.DOMoveX(11f, secMoveToScreenOutsideRight).SetEase(Ease.Linear).OnComplete(() =>FinishEnding());

        Sequence seqText = DOTween.Sequence();
        // Each entry types both texts over secTextFadeInAndOut, holds secInterval, then erases in
        // 0.5 s; e.g. three entries with 1 s and 3 s take 1.5 + 3 × 4.5 = 15 s.
        seqText.AppendInterval(1.5f);
        for (int i = 0; i < arrayStringSubTitle.Length; ++i)
        {
            seqText
                .Append(TextSubTitle.DOText(arrayStringSubTitle[i], secTextFadeInAndOut).SetEase(Ease.Linear))
                .Join(TextSentence.DOText(arrayStringSentence[i], secTextFadeInAndOut).SetEase(Ease.Linear))
                .AppendInterval(secInterval)
                .Append(TextSubTitle.DOText(string.Empty, 0.5f))
                .Join(TextSentence.DOText(string.Empty, 0.5f));
        }
    }

    private void FinishEnding()
    {
        // Killed without completing, so the feet stay wherever the loop left them.
        DOTween.Kill(tweenID_walk, false);
        AudioManager.Instance.FadeOutBGM(0.5f);

        Sequence seq = DOTween.Sequence();
        // The closing word is typed over 5 s and held 6 s, then the panel fades to black before
        // scene 1 loads.
        seq
            .Append(TextFinish.DOText("おしまい", 5f).SetEase(Ease.Linear))
            .AppendInterval(6f)
            .Append(BlackPanel.DOFade(1f, secFadeInAndOut))
            .OnComplete(() => SceneManager.LoadScene(1));
    }
}
