/*
 * Drives an enemy that paces between edges at plus and minus positionXStanby, trading its two
 * feet's positions each step, and runs off the nearer edge when escaping. Move and OnCompleteMove
 * call each other after every step, so walking lasts until tweenID_move is killed. InitTweenId
 * must run first, since every tween is tagged with its ids.
 */
using UnityEngine;
using DG.Tweening;

public class Oogumananoka : EnemyOverTwoHp
{
    [SerializeField] private OogumaData data;

    [SerializeField] private Transform TransLeftFoot;
    [SerializeField] private Transform TransRightFoot;

    private bool isDirectionLeft;

    private string tweenID_move;
    private string tweenID_escape;

    private Sequence SequenceWalk;

    public override void InitTweenId()
    {
        // Adding uniqueNumber keeps each instance's ids distinct, so a kill by id touches only
        // this enemy's tweens.
        tweenID_damageEffect = "OogumaDamage" + uniqueNumber;
        tweenID_move = "OogumaMove" + uniqueNumber;
        tweenID_escape = "OogumaEscape" + uniqueNumber;
    }

    public override void StopAllDOTween()
    {
        // Passing false kills without completing, so OnCompleteMove does not fire and restart the
        // walk.
        DOTween.Kill(tweenID_move, false);
        DOTween.Kill(tweenID_escape, false);
        DOTween.Kill(tweenID_damageEffect, false);
    }

    public override void Init()
    {
        hp = data.maxHp;

        // Integer Random.Range excludes 2, giving an even pick: 1 starts at the right edge facing
        // left, 0 at the left edge facing right.
        if (Random.Range(0, 2) == 1)
        {
            // For example, uniqueNumber 3 gives z = -5, so each instance gets its own depth.
            transform.position = new Vector3(data.positionXStanby, data.positionYStanby, -1 * (uniqueNumber + 2));
            SetDirectionLeft();
        }
        else
        {
            transform.position = new Vector3(-1 * data.positionXStanby, data.positionYStanby, -1 * (uniqueNumber + 2));
            SetDirectionRight();
        }

        // The feet start mirrored at minus and plus positionXFootStanby, the layout that Move's
        // swap trades back and forth.
        var tempLocalPosition = TransLeftFoot.localPosition;
        tempLocalPosition.x = -1 * data.positionXFootStanby;
        TransLeftFoot.localPosition = tempLocalPosition;

        tempLocalPosition = TransRightFoot.localPosition;
        tempLocalPosition.x = data.positionXFootStanby;
        TransRightFoot.localPosition = tempLocalPosition;
    }

    public override void Move()
    {
        SequenceWalk = DOTween.Sequence();

        if (isDirectionLeft)
        {
            SequenceWalk.Append(transform.DOMoveX(transform.position.x - data.widthWalk, data.secWalk));
        }
        else
        {
            SequenceWalk.Append(transform.DOMoveX(transform.position.x + data.widthWalk, data.secWalk));
        }

        // Each foot targets the other foot's x as read at this moment, so the feet trade places
        // over one step.
        SequenceWalk.Join(TransLeftFoot.DOLocalMoveX(TransRightFoot.localPosition.x, data.secWalk))
            .Join(TransRightFoot.DOLocalMoveX(TransLeftFoot.localPosition.x, data.secWalk))
            .SetId(tweenID_move).OnComplete(OnCompleteMove);
    }

    /// <summary>
    /// It turns only after passing an edge while still heading toward it. For example, with
    /// positionXStanby 10 and widthWalk 3 starting from 10, the steps reach -11, which is past -10,
    /// so the next step heads right.
    /// </summary>
    private void OnCompleteMove()
    {
        if (transform.position.x < -1 * data.positionXStanby && isDirectionLeft == true)
        {
            SetDirectionRight();
        }
        if (transform.position.x > data.positionXStanby && isDirectionLeft == false)
        {
            SetDirectionLeft();
        }

        Move();
    }

    public override void StartEscape()
    {
        DOTween.Kill(tweenID_move, false);

        //変化先の位置を設定
        var tempLocalPosition = TransLeftFoot.localPosition;
        tempLocalPosition.x = -1 * data.positionXFootStanby;
        TransLeftFoot.localPosition = tempLocalPosition;

        tempLocalPosition = TransRightFoot.localPosition;
        tempLocalPosition.x = data.positionXFootStanby;
        TransRightFoot.localPosition = tempLocalPosition;

        Sequence mySequence = DOTween.Sequence();
        // The feet swap at four times walking speed and loop until tweenID_escape is killed.
        mySequence.Append(TransLeftFoot.DOLocalMoveX(TransRightFoot.localPosition.x, data.secWalk * 0.25f).SetEase(Ease.Linear))
            .Join(TransRightFoot.DOLocalMoveX(TransLeftFoot.localPosition.x, data.secWalk * 0.25f).SetEase(Ease.Linear))
            .SetLoops(-1).SetId(tweenID_escape);

        // At x exactly 0 it exits right. The run takes 0.125 s per unit remaining, so x 2 with
        // positionXStanby 10 gives 8 units and 1 s.
        if (transform.position.x >= 0)
        {
            SetDirectionRight();

            var curDistance = data.positionXStanby - transform.position.x;
            var secTime = curDistance * 0.125f;
            transform.DOMoveX(data.positionXStanby, secTime).SetEase(Ease.Linear).SetId(tweenID_escape);
        }
        else
        {
            SetDirectionLeft();

            var curDistance = transform.position.x + data.positionXStanby;
            var secTime = curDistance * 0.125f;
            transform.DOMoveX(-1 * data.positionXStanby, secTime).SetEase(Ease.Linear).SetId(tweenID_escape);
        }
    }

    private void SetDirectionLeft()
    {
        isDirectionLeft = true;
        // Unmirrored scale is the left-facing pose.
        transform.localScale = Vector3.one;
    }

    private void SetDirectionRight()
    {
        isDirectionLeft = false;
        transform.localScale = new Vector3(-1f, 1f, 1f);
    }
}
