/*
 * Drives an enemy that lines up above the player, drops a water drop, then falls to the same
 * height, flips upside down, and rises back on a custom curve, repeating. The steps chain Move,
 * BodyFall, BodyRise and back to Move through OnComplete callbacks, all under tweenID_fall, so one
 * kill stops whichever step is running. StartEscape only sets isEscaping: the running step
 * finishes and the next step in the chain returns without starting a tween.
 */
using UnityEngine;
using DG.Tweening;

public class Rakkauo : EnemyOneHp
{
    [SerializeField] private RakkauoData data;

    [SerializeField] private Transform TransPlayer;
    [SerializeField] private Transform TransWaterDrop;
    [SerializeField] private SpriteRenderer mySpriteRenderer;

    private bool isEscaping;
    private Sequence SequenceFall;
    private string tweenID_fall;

    public override void InitTweenId()
    {
        tweenID_fall = "RakkauoFall" + uniqueNumber;
    }

    public override void Init()
    {
        isEscaping = false;

        Vector3 positionBody = transform.position;
        positionBody.y = data.positionYBodyStanby;
        positionBody.z = -1 * (uniqueNumber + 2);
        transform.position = positionBody;

        Vector3 positionDrop = TransWaterDrop.position;
        positionDrop.y = data.positionYDropStanby;
        positionDrop.z = transform.position.z;
        TransWaterDrop.position = positionDrop;
    }

    public override void Move()
    {
        if (isEscaping == false)
        {
            // This clears the upside-down flip left by the previous BodyFall.
            mySpriteRenderer.flipY = false;

            Vector3 current = transform.position;
            // Body and drop snap to the player's x once per cycle, so they do not follow the
            // player during the fall.
            current.x = TransPlayer.position.x;
            transform.position = current;

            Vector3 temp = TransWaterDrop.position;
            temp.x = TransPlayer.position.x;
            temp.y = data.positionYDropStanby;
            temp.z = transform.position.z;
            TransWaterDrop.position = temp;

            SequenceFall = DOTween.Sequence();
            SequenceFall.Append(TransWaterDrop.DOMoveY(data.positionYFallTarget, data.secDropFall))
                .OnComplete(BodyFall).SetId(tweenID_fall);
        }
    }

    private void BodyFall()
    {
        if (isEscaping == false)
        {
            SequenceFall = DOTween.Sequence();
            SequenceFall.AppendInterval(data.interval_DropFall_BodyFall)
                .Append(transform.DOMoveY(data.positionYFallTarget, data.secBodyFall)
                    .OnComplete(() =>
                    {
                        mySpriteRenderer.flipY = true;
                    })).OnComplete(BodyRise).SetId(tweenID_fall);
        }
    }

    private void BodyRise()
    {
        if (isEscaping == false)
        {
            SequenceFall = DOTween.Sequence();
            SequenceFall.AppendInterval(data.interval_BodyFall_BodyRise)
                .Append(transform.DOMoveY(data.positionYBodyStanby, data.secBodyRise)
                    .SetEase(data.customAnimationCurve))
                .AppendInterval(data.interval_BodyRise_DropFall).OnComplete(Move).SetId(tweenID_fall);
        }
    }

    public override void StopAllDOTween()
    {
        DOTween.Kill(tweenID_fall, false);
    }

    public override void StartEscape()
    {
        // If this is set during the body's fall, BodyRise returns and the body stays at
        // positionYFallTarget, still flipped.
        isEscaping = true;
    }
}
