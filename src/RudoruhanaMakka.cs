/*
 * Drives an enemy that crosses between plus and minus positionXStanby in a fixed time, turns,
 * waits and crosses again, with its nose pulsing throughout, and runs off the nearer edge when
 * escaping. InitTweenId must run before Init, because Init already tags the nose loop with
 * tweenID_noseChangeScale. Direction lives in isDirectionLeft and the x scale, which
 * SetDirectionLeft and SetDirectionRight change together.
 */
using UnityEngine;
using DG.Tweening;

public class RudoruhanaMakka : EnemyOneHp
{
    [SerializeField] private RudoruhanaMakkaData data;

    [SerializeField] private Transform TransNose;

    private bool isDirectionLeft;

    private string tweenID_move;
    private string tweenID_noseChangeScale;
    private string tweenID_escape;

    public override void Init()
    {
        if (Random.Range(0, 2) == 1)
        {
            transform.position = new Vector3(data.positionXStanby, data.positionYStanby, -1 * (uniqueNumber + 2));
            SetDirectionLeft();
        }
        else
        {
            transform.position = new Vector3(-1 * data.positionXStanby, data.positionYStanby, -1 * (uniqueNumber + 2));
            SetDirectionRight();
        }

        Sequence mySequenceNose = DOTween.Sequence();
        // Resetting the scale when the loop starts playing keeps the pulse from building on a
        // leftover size.
        mySequenceNose.OnPlay(() =>
        {
            TransNose.localScale = Vector3.one;
        });
        mySequenceNose.Append(TransNose.DOScale(new Vector3(1.25f, 1.25f, 1), 0.5f))
            .Append(TransNose.DOScale(Vector3.one, 0.5f))
            .SetLoops(-1).SetId(tweenID_noseChangeScale);
    }

    public override void InitTweenId()
    {
        tweenID_move = "RudoruhanaMakkaMove" + uniqueNumber;
        tweenID_noseChangeScale = "RudoruhanaMakkaNose" + uniqueNumber;
        tweenID_escape = "RudoruhanaMakkaEscape" + uniqueNumber;
    }

    public override void Move()
    {
        Sequence mySequence = DOTween.Sequence();
        if (isDirectionLeft)
        {
            // Each crossing covers the full span in secMove whatever the starting point, so from
            // an edge the speed is 2 × positionXStanby / secMove.
            mySequence.Append(transform.DOMoveX(-1 * data.positionXStanby, data.secMove)
                .SetEase(Ease.Linear).OnComplete(OnCompleteMove));
        }
        else
        {
            mySequence.Append(transform.DOMoveX(data.positionXStanby, data.secMove)
                .SetEase(Ease.Linear).OnComplete(OnCompleteMove));
        }

        // The inner OnComplete flips direction before the secWait pause, so the enemy already
        // faces its next heading while it waits.
        mySequence.AppendInterval(data.secWait).SetId(tweenID_move).OnComplete(Move);
    }

    private void OnCompleteMove()
    {
        if (isDirectionLeft)
        {
            SetDirectionRight();
        }
        else
        {
            SetDirectionLeft();
        }
    }

    public override void StartEscape()
    {
        // The nose loop is not killed here and keeps pulsing during the escape.
        DOTween.Kill(tweenID_move, false);

        float secTime = 0;
        // At x exactly 0 it exits left. The run takes 0.125 s per unit, so x 4 with
        // positionXStanby 10 gives 6 units and 0.75 s.
        if (transform.position.x > 0)
        {
            secTime = (data.positionXStanby - transform.position.x) * 0.125f;
            SetDirectionRight();
            transform.DOMoveX(data.positionXStanby, secTime).SetEase(Ease.Linear).SetId(tweenID_escape);
        }
        else
        {
            secTime = (transform.position.x + data.positionXStanby) * 0.125f;
            SetDirectionLeft();
            transform.DOMoveX(-1 * data.positionXStanby, secTime).SetEase(Ease.Linear).SetId(tweenID_escape);
        }
    }

    public override void StopAllDOTween()
    {
        DOTween.Kill(tweenID_move, false);
        DOTween.Kill(tweenID_noseChangeScale, false);
        DOTween.Kill(tweenID_escape, false);
    }

    public void SetDirectionLeft()
    {
        isDirectionLeft = true;
        transform.localScale = Vector3.one;
    }

    public void SetDirectionRight()
    {
        isDirectionLeft = false;
        transform.localScale = new Vector3(-1f, 1f, 1f);
    }
}
