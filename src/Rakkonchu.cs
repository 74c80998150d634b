/*
 * Drives an enemy that drops from a fixed height to a random depth with its jaws swinging, pauses,
 * climbs back with its arms swinging, and repeats, then climbs away when escaping. Move and Rise
 * hand off through OnComplete callbacks, and OnCompleteRise resets every limb's rotation before
 * the next Move. distance is set in Move and fixes both the fall and rise durations, so the climb
 * takes three times as long as the fall.
 */
using UnityEngine;
using DG.Tweening;

public class Rakkonchu : EnemyOverTwoHp
{
    [SerializeField] private RakkonchuData data;

    [SerializeField] private Transform TransLeftArm;
    [SerializeField] private Transform TransRightArm;
    [SerializeField] private Transform TransLeftJaw;
    [SerializeField] private Transform TransRightJaw;

    float distance;

    private Sequence SequenceSwing, SequenceFall, SequenceRise;

    private string tweenID_fall;
    private string tweenID_swing;
    private string tweenID_rise;

    public override void Init()
    {
        hp = data.maxHp;

        Vector3 current = transform.position;
        // arrayPositionXStanby must hold at least one entry; an empty array makes index 0 out of
        // range.
        current.x = data.arrayPositionXStanby[Random.Range(0, data.arrayPositionXStanby.Length)];
        current.y = data.positionYStanby;
        current.z = -1 * (uniqueNumber + 2);
        transform.position = current;

        TransLeftArm.rotation = Quaternion.identity;
        TransRightArm.rotation = Quaternion.identity;
        TransLeftJaw.rotation = Quaternion.identity;
        TransRightJaw.rotation = Quaternion.identity;
    }

    public override void InitTweenId()
    {
        tweenID_damageEffect = "RakkonchuDamage" + uniqueNumber;
        tweenID_fall = "RakkonchuFall" + uniqueNumber;
        tweenID_swing = "RakkonchuSwing" + uniqueNumber;
        tweenID_rise = "RakkonchuRise" + uniqueNumber;
    }

    public override void Move()
    {
        float curtargetPosY = Random.Range(data.positionYFallMin, data.positionYFallMax);
        // For example, y 5 and a target of -3 give distance 8, so the fall takes 2 s here and the
        // rise takes 6 s in Rise.
        distance = transform.position.y - curtargetPosY;

        SequenceFall = DOTween.Sequence();
        SequenceFall.Append(transform.DOMoveY(curtargetPosY, distance * 0.25f).SetEase(Ease.InExpo))
            .AppendInterval(data.interval_Fall_Rise)
            .SetId(tweenID_fall).OnComplete(Rise);

        SequenceSwing = DOTween.Sequence();
        // The jaws open to opposite angles, swap over twice the time, then return to zero. The
        // loop ends only when Rise kills tweenID_swing.
        SequenceSwing.Append(TransLeftJaw.DORotate(data.angleSwing1, data.secSwing))
            .Join(TransRightJaw.DORotate(data.angleSwing2, data.secSwing))
            .Append(TransLeftJaw.DORotate(data.angleSwing2, data.secSwing * 2))
            .Join(TransRightJaw.DORotate(data.angleSwing1, data.secSwing * 2))
            .Append(TransLeftJaw.DORotate(Vector3.zero, data.secSwing))
            .Join(TransRightJaw.DORotate(Vector3.zero, data.secSwing))
            .SetLoops(-1).SetId(tweenID_swing);
    }

    private void Rise()
    {
        // The jaws stay wherever the kill leaves them until OnCompleteRise resets them.
        DOTween.Kill(tweenID_swing, false);

        SequenceRise = DOTween.Sequence();
        SequenceRise.Append(transform.DOMoveY(data.positionYStanby, distance * 0.75f).SetEase(Ease.Linear))
            .AppendInterval(data.interval_Rise_Fall)
            .SetId(tweenID_rise).OnComplete(OnCompleteRise);

        // This reuses tweenID_swing, so the kill in OnCompleteRise stops the arm swing as well.
        SequenceSwing = DOTween.Sequence();
        SequenceSwing.Append(TransLeftArm.DORotate(data.angleSwing1, data.secSwing))
            .Join(TransRightArm.DORotate(data.angleSwing2, data.secSwing))
            .Append(TransLeftArm.DORotate(data.angleSwing2, data.secSwing * 2))
            .Join(TransRightArm.DORotate(data.angleSwing1, data.secSwing * 2))
            .Append(TransLeftArm.DORotate(Vector3.zero, data.secSwing))
            .Join(TransRightArm.DORotate(Vector3.zero, data.secSwing))
            .SetLoops(-1).SetId(tweenID_swing);
    }

    private void OnCompleteRise()
    {
        DOTween.Kill(tweenID_swing, false);
        // Resetting all four limbs gives the next Move's swings a neutral start.
        TransLeftArm.rotation = Quaternion.identity;
        TransRightArm.rotation = Quaternion.identity;
        TransLeftJaw.rotation = Quaternion.identity;
        TransRightJaw.rotation = Quaternion.identity;
        Move();
    }

    public override void StopAllDOTween()
    {
        DOTween.Kill(tweenID_damageEffect, false);
        DOTween.Kill(tweenID_fall, false);
        DOTween.Kill(tweenID_swing, false);
        DOTween.Kill(tweenID_rise, false);
    }

    public override void StartEscape()
    {
        // The limbs keep whatever rotation the killed swings left them at.
        StopAllDOTween();

        // Distance is measured from the current height, so an escape that starts mid-fall lasts in
        // proportion to the climb that remains.
        distance = data.positionYStanby - transform.position.y;
        // Rises at 0.125 seconds per unit under tweenID_rise, so StopAllDOTween stops it too.
        transform.DOMoveY(data.positionYStanby, distance * 0.125f).SetEase(Ease.Linear).SetId(tweenID_rise);
    }
}
