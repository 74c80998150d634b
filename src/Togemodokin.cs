/*
 * Enemy that starts at y 0 on a random side with its collider off, then loops: it walks to x 0,
 * rises to positionYRise, waits, sinks, walks out to the opposite stand-by edge, waits interval,
 * flips and repeats. Each cycle is a fresh sequence tagged tweenID_move. Its BoxCollider2D is
 * enabled only between the end of the rise and the start of the sink. The ears swing in their own
 * endless sequence. StartEscape kills the cycle at once, sinks and moves to the nearer edge.
 */
using UnityEngine;
using DG.Tweening;

public class Togemodokin : EnemyOneHp
{
    // トゲモドキンのデータ
    [SerializeField]
    private TogemodokinData data;
    // 左耳のトランスフォーム
    [SerializeField]
    private Transform TransLeftEar;
    // 右耳のトランスフォーム
    [SerializeField]
    private Transform TransRightEar;
    // 自分のBoxコライダー２D
    [SerializeField]
    private BoxCollider2D myBoxCollider2D;

    private bool isDirectionLeft;

    private Sequence SequenceMove;

    private string tweenID_move;
    private string tweenID_swing;
    private string tweenID_escape;

    public override void InitTweenId()
    {
        // トゥイーンID
        tweenID_move = "TogemodokinMove" + uniqueNumber;
        tweenID_swing = "TogemodokinSwing" + uniqueNumber;
        tweenID_escape = "TogemodokinEscape" + uniqueNumber;
    }

    public override void StopAllDOTween()
    {
        DOTween.Kill(tweenID_move);
        DOTween.Kill(tweenID_swing);
    }

    public override void Init()
    {
        // 自分のBoxコライダー２Dを無効化
        myBoxCollider2D.enabled = false;

        // 最初の穴
        Vector3 tmpPos = transform.position;
        // 右側
        if (Random.Range(0, 2) == 0)
        {
            // Random value 0 puts it on the positive side facing left, so its first cycle ends at
            // -positionXStanby.
            isDirectionLeft = true;
            tmpPos.x = data.positionXStanby;
            tmpPos.y = 0;
            tmpPos.z = -1 * (uniqueNumber + 2);
        }
        // 左側
        else
        {
            isDirectionLeft = false;
            tmpPos.x = -1 * data.positionXStanby;
            tmpPos.y = 0;
            tmpPos.z = -1 * (uniqueNumber + 2);
        }

        transform.position = tmpPos;

        // 耳リセット
        TransLeftEar.rotation = Quaternion.identity;
        TransRightEar.rotation = Quaternion.identity;

        // 耳をモゾモゾさせる
        Sequence tmpSeq = DOTween.Sequence();
        // Both ears turn together to their swing angles over secSwing and back to zero over
        // secSwing, so one loop takes 2 * secSwing seconds.
        tmpSeq
        .Append
        (
            TransLeftEar
            .DORotate(
            data.angleSwingLeft
            , data.secSwing)
        )
        .Join
        (
            TransRightEar
            .DORotate(
            data.angleSwingRight
            , data.secSwing)
        )
        .Append
        (
           TransLeftEar.DORotate(
            Vector3.zero
            , data.secSwing)
        )
        .Join
        (
            TransRightEar.DORotate(
            Vector3.zero
            , data.secSwing)
        )
        .SetLoops(-1)
        .SetId(tweenID_swing);
    }

    public override void Move()
    {
        // Move rebuilds the whole cycle on every call; with positionXStanby 6, a left-facing pass
        // goes from 6 to 0, rises and sinks, then moves to -6.
        SequenceMove = DOTween.Sequence();
        SequenceMove
        .Append(
            transform.DOMoveX(0, data.secMove)
            .SetEase(Ease.Linear)
        )
        .Append(
            transform.DOMoveY(data.positionYRise, data.secRiseAndDig)
            .OnComplete(
            () =>
            {
                // Enabled only once fully risen, in the rise tween's OnComplete.
                myBoxCollider2D.enabled = true;
            })
        )
        .AppendInterval(data.secWait)
        .Append(
            transform.DOMoveY(0, data.secRiseAndDig)
            .OnPlay(
            () =>
            {
                // Disabled in OnPlay, as soon as the sink begins.
                myBoxCollider2D.enabled = false;
            })
        );

        // 左側
        if (isDirectionLeft)
        {
            SequenceMove.Append(
           transform.DOMoveX(-1 * data.positionXStanby, data.secMove)
           .SetEase(Ease.Linear)
            );
        }

        // 右側
        else
        {
            SequenceMove.Append(
           transform.DOMoveX(data.positionXStanby, data.secMove)
           .SetEase(Ease.Linear)
            );
        }

        SequenceMove
            .AppendInterval(data.interval)
            .OnComplete(OnCompleteMove)
            .SetId(tweenID_move);
    }

    void OnCompleteMove()
    {
        // The flip is needed because Move reads isDirectionLeft to pick the exit edge, so the next
        // pass heads back across.
        isDirectionLeft = !isDirectionLeft;
        Move();
    }

    public override void StartEscape()
    {
        // Killing by ID stops the cycle mid-step without running its OnComplete, so no further
        // Move follows.
        DOTween.Kill(tweenID_move);

        // カメラ内の座標
        float secEscape = 0;

        // It first sinks to y 0 over 0.4 s, then moves at 8 units per second: from x 2 with
        // positionXStanby 6 the walk takes (6 - 2) * 0.125 = 0.5 s.
        Sequence sequenceEscape = DOTween.Sequence();

        sequenceEscape
        .Append
        (
            transform.DOMoveY(0, 0.4f)
        )
        .SetId(tweenID_escape);

        // 左側
        if (transform.position.x >= 0)
        {
            secEscape = (data.positionXStanby - transform.position.x) * 0.125f;

            sequenceEscape
            .Append
            (
                transform.DOMoveX(
                    data.positionXStanby,
                    secEscape
                )
                .SetEase(Ease.Linear)
            );
        }
        // 右側
        else
        {
            secEscape = (transform.position.x + data.positionXStanby) * 0.125f;

            sequenceEscape
            .Append
            (
                transform.DOMoveX(
                    -1 * data.positionXStanby,
                    secEscape
                )
                .SetEase(Ease.Linear)
            );

        }
    }
}
