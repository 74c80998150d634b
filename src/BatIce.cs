/*
 * Flies an ice bat that starts at a randomly chosen screen side, flaps its wings in an endless
 * loop and flies back and forth through x 0 until StartEscape sends it off the nearer side. Move
 * and OnCompleteMove call each other through OnComplete to repeat the flight. InitTweenId must run
 * before the other methods, because every tween is started and killed through the per-instance
 * string IDs it builds from uniqueNumber.
 */
using UnityEngine;
using DG.Tweening;

public class BatIce : EnemyOneHp
{
    [SerializeField] private BatIceData data;
    [SerializeField] private Transform TransLeftWing;
    [SerializeField] private Transform TransRightWing;

    /// <summary>
    /// True when Init placed the bat at +positionXStanby, which makes OnCompleteMove send it toward
    /// the negative side.
    /// </summary>
    private bool isDirectionLeft;

    private string tweenID_swing;
    private string tweenID_move;
    private string tweenID_escape;

    public override void InitTweenId()
    {
        // Appending uniqueNumber keeps the IDs distinct for each instance, so killing one bat's
        // tweens leaves the others running; uniqueNumber 3 gives "BatIceMove3".
        tweenID_swing = "BatIceSwing" + uniqueNumber.ToString();
        tweenID_move = "BatIceMove" + uniqueNumber.ToString();
        tweenID_escape = "BatIceEscape" + uniqueNumber.ToString();
    }
    public override void StopAllDOTween()
    {
        DOTween.Kill(tweenID_swing);
        DOTween.Kill(tweenID_move);
        DOTween.Kill(tweenID_escape);
    }

    public override void Init()
    {
        // The integer overload of Random.Range excludes its maximum, so this is an even pick
        // between 0 and 1.
        if (Random.Range(0, 2) == 1)
        {
            // A depth of -(uniqueNumber + 2) gives each bat its own z; uniqueNumber 0 gives -2.
            transform.position = new Vector3()
            {
                x = data.positionXStanby,
                y = data.positionYStanby,
                z = -1f * (uniqueNumber + 2)
            };
            isDirectionLeft = true;
        }
        else
        {
            transform.position = new Vector3()
            {
                x = -1 * data.positionXStanby,
                y = data.positionYStanby,
                z = -1f * (uniqueNumber + 2)
            };
            isDirectionLeft = false;
        }

        // Two steps, each secSwing long: both wings rotate to their swing angles together, then
        // back to zero. SetLoops(-1) repeats this until the swing ID is killed.
        Sequence s = DOTween.Sequence();
        s.Append(TransLeftWing.DORotate(data.angleSwing1, data.secSwing))
        .Join(TransRightWing.DORotate(data.angleSwing2, data.secSwing))
        .Append(TransLeftWing.DORotate(Vector3.zero, data.secSwing))
        .Join(TransRightWing.DORotate(Vector3.zero, data.secSwing))
        .SetLoops(-1)
        .OnPlay(OnPlaySwing)
        .SetId(tweenID_swing);
    }

    /// <summary>
    /// Runs when the swing sequence starts playing and resets both wings, so each play begins
    /// level.
    /// </summary>
    private void OnPlaySwing()
    {
        TransLeftWing.rotation = Quaternion.identity;
        TransRightWing.rotation = Quaternion.identity;
    }

    public override void Move()
    {
        // Flies to x 0 at constant speed, then OnCompleteMove chains back here, which forms the
        // endless flight loop.
        transform.DOMoveX(0f, data.secMove)
        .SetEase(Ease.Linear)
        .OnComplete(OnCompleteMove)
        .SetId(tweenID_move);
    }

    private void OnCompleteMove()
    {
        // From +X it flies on to -X, and from -X it flies on to +X. Move always targets 0, so
        // later passes shuttle between that far side and 0. Starting at +8: 8 → 0, wait, → -8,
        // interval, → 0, wait, → -8, and so on.
        float jdg;
        if (isDirectionLeft)
            jdg = -1f;
        else
            jdg = 1f;

        Sequence s = DOTween.Sequence();
        // Shares tweenID_move with Move, so the single Kill in StartEscape stops whichever leg is
        // running.
        s.AppendInterval(data.secWait)
        .Append(transform.DOMoveX(jdg * data.positionXStanby, data.secMove).SetEase(Ease.Linear))
        .AppendInterval(data.interval)
        .OnComplete(Move)
        .SetId(tweenID_move);
    }

    public override void StartEscape()
    {
        // The swing tween is left alive, so the wings keep flapping during the escape.
        DOTween.Kill(tweenID_move);
        float distance;
        if (transform.position.x >= 0f)
        {
            // Heads to the nearer side at 0.125 s per unit. For example, positionXStanby 8 at x 2
            // takes 0.75 s.
            distance = (data.positionXStanby - transform.position.x) * 0.125f;
            transform.DOMoveX(data.positionXStanby, distance).SetEase(Ease.Linear).SetId(tweenID_escape);
        }
        else
        {
            // On the negative side, x -6 with positionXStanby 8 gives (-6 + 8) × 0.125 = 0.25 s to
            // reach -8.
            distance = (transform.position.x + data.positionXStanby) * 0.125f;
            transform.DOMoveX(-1f * data.positionXStanby, distance).SetEase(Ease.Linear).SetId(tweenID_escape);
        }
    }
}
