/*
 * Launches both fists from the backpack toward opposite screen edges on one button press, and
 * recycles each fist when its flight ends or it hits an enemy. Each side keeps its own ready flag,
 * position buffer and DOTween sequence, so a press launches only the sides that are idle. The
 * reset path is shared by the tween's natural end and by the collision callbacks from Punch, which
 * kill the tween first.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PunchManager : MonoBehaviour
{
    [SerializeField]
    private Vector3 scaleDefault;
    [SerializeField]
    private float rateSpeed;
    [SerializeField]
    private float secChangeScale;
    [SerializeField]
    private Transform TransRightPunch;
    [SerializeField]
    private Transform TransLeftPunch;
    [SerializeField]
    private Transform TransBackPack;
    [SerializeField]
    private SpriteRenderer SprRensPunch;
    [SerializeField]
    private Rigidbody2D RigidRightPunch;
    [SerializeField]
    private Rigidbody2D RigidLeftPunch;

    /// <summary>
    /// These are static, so the first instance to run Start computes the off-screen limits and
    /// later instances reuse them for the rest of the run.
    /// </summary>
    public static float posXLimitScreenOutsideRight;
    public static float posXLimitScreenOutsideLeft;
    public static bool isInit = false;
    private readonly string tweenID_rightPunch = "rightPunchAtack";
    private readonly string tweenID_leftPunch = "leftPunchAtack";

    private Vector3 tmpPosRightPunch;
    private float tmpSecRightPunch;
    private bool canAtackRightPunch;
    private Sequence SequenceRightPunchMove;

    private Vector3 tmpPosLeftPunch;
    private float tmpSecLeftPunch;
    private bool canAtackLeftPunch;
    private Sequence SequenceLeftPunchMove;

    private void Awake()
    {
        canAtackRightPunch = true;
        canAtackLeftPunch = true;
    }
    private void Start()
    {
        if (!isInit)
        {
            isInit = true;
            // Each limit lies one sprite width past the viewport edge, so the fist fully leaves
            // view before the tween ends.
            posXLimitScreenOutsideRight = Camera.main.ViewportToWorldPoint(new Vector2(1.0f, 0.0f)).x + SprRensPunch.bounds.size.x;
            posXLimitScreenOutsideLeft = Camera.main.ViewportToWorldPoint(new Vector2(0.0f, 0.0f)).x - SprRensPunch.bounds.size.x;
        }
        // Both fists stay hidden until the first press.
        TransRightPunch.gameObject.SetActive(false);
        TransLeftPunch.gameObject.SetActive(false);
    }
    public void PushButtonAtack()
    {
        if (canAtackRightPunch)
        {
            canAtackRightPunch = false;

            RigidRightPunch.simulated = true;
            // Only x and y come from the backpack; z keeps the fist's own value.
            tmpPosRightPunch = TransRightPunch.position;
            tmpPosRightPunch.x = TransBackPack.position.x;
            tmpPosRightPunch.y = TransBackPack.position.y;
            TransRightPunch.position = tmpPosRightPunch;
            // Duration is distance times rateSpeed, which keeps the speed constant. Backpack at x
            // 0, limit 10 and rateSpeed 0.1 give 1 second.
            tmpSecRightPunch = (posXLimitScreenOutsideRight - TransBackPack.position.x) * rateSpeed;
            TransRightPunch.gameObject.SetActive(true);
            SequenceRightPunchMove = DOTween.Sequence();
            SequenceRightPunchMove.Append(TransRightPunch.DOMoveX(posXLimitScreenOutsideRight, tmpSecRightPunch).SetEase(Ease.Linear))
                .Join(TransRightPunch.DOScale(Vector3.one, secChangeScale).SetEase(Ease.Linear))
                .OnComplete(OnCompleteMoveRightPunch)
                .SetId(tweenID_rightPunch);
        }
        if (canAtackLeftPunch)
        {
            canAtackLeftPunch = false;

            RigidLeftPunch.simulated = true;
            tmpPosLeftPunch = TransLeftPunch.position;
            tmpPosLeftPunch.x = TransBackPack.position.x;
            tmpPosLeftPunch.y = TransBackPack.position.y;
            TransLeftPunch.position = tmpPosLeftPunch;
            tmpSecLeftPunch = (TransBackPack.position.x - posXLimitScreenOutsideLeft) * rateSpeed;
            TransLeftPunch.gameObject.SetActive(true);
            SequenceLeftPunchMove = DOTween.Sequence();
            SequenceLeftPunchMove.Append(TransLeftPunch.DOMoveX(posXLimitScreenOutsideLeft, tmpSecLeftPunch).SetEase(Ease.Linear))
                .Join(TransLeftPunch.DOScale(Vector3.one, secChangeScale).SetEase(Ease.Linear))
                .OnComplete(OnCompleteMoveLeftPunch)
                .SetId(tweenID_leftPunch);
        }
      
    }
    /// <summary>
    /// Restores the launch scale, hides the fist and marks it ready. It runs on tween completion or
    /// after a collision.
    /// </summary>
    private void OnCompleteMoveRightPunch()
    {
        TransRightPunch.localScale = scaleDefault;
        TransRightPunch.gameObject.SetActive(false);
        canAtackRightPunch = true;
    }
    private void OnCompleteMoveLeftPunch()
    {
        TransLeftPunch.localScale = scaleDefault;
        TransLeftPunch.gameObject.SetActive(false);
        canAtackLeftPunch = true;
    }
    public void RightPunchCollisionEnemy()
    {
        // Killing by id does not complete the tween, so its OnComplete would not run. The reset is
        // called directly instead.
        DOTween.Kill(tweenID_rightPunch);
        OnCompleteMoveRightPunch();
    }
    public void LeftPunchCollisionEnemy()
    {
        DOTween.Kill(tweenID_leftPunch);
        OnCompleteMoveLeftPunch();
    }
}
