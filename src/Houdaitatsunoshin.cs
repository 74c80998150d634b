/*
 * Runs a ground enemy's attack loop. Move raises the body and then the upper jaw, and
 * ReadyForFiring grows a bullet at an offset from the body. StartFiring sends the bullet to the
 * player's body position and back, shrinks it, closes the jaw, lowers the body, waits and calls
 * Move again. Every step of that loop uses tweenID_move, so killing that one ID stops the loop
 * wherever it is.
 */
using UnityEngine;
using DG.Tweening;

public class Houdaitatsunoshin : EnemyOneHp
{
    [SerializeField] private HoudaitatsunoshinData data;
    [SerializeField] private Transform TransUpperJaw;
    [SerializeField] private Transform TransBullet;
    [SerializeField] private BulletType1 ScriptBullet;
    [SerializeField] private Transform TransPlayerBody;

    /// <summary>
    /// True from ReadyForFiring until the next Move or Init; StartEscape uses it to shrink a bullet
    /// that is showing.
    /// </summary>
    private bool isFiring;

    /// <summary>
    /// The distance from the player to the bullet, taken at firing time; it also sets the duration
    /// of each flight leg.
    /// </summary>
    private float distance;

    private string tweenID_move;
    private string tweenID_dig;

    public override void InitTweenId()
    {
        tweenID_move = "HoudaitatsunoshinMove" + uniqueNumber.ToString();
        tweenID_dig = "HoudaitatsunoshinDig" + uniqueNumber.ToString();
    }

    public override void StopAllDOTween()
    {
        DOTween.Kill(tweenID_move);
        DOTween.Kill(tweenID_dig);
    }

    public override void Init()
    {
        Vector3 position = transform.position;
        Vector3 localPosition = TransUpperJaw.localPosition;

        // Any index can be picked, since the integer Random.Range excludes its maximum; an empty
        // array makes index 0 out of range.
        position.x = data.arrayPositionXStanby[Random.Range(0, data.arrayPositionXStanby.Length)];
        position.y = data.positionYStanby;
        position.z = -1f * (uniqueNumber + 2);

        transform.position = position;

        localPosition.y = data.positionYUpperJawStanby;
        TransUpperJaw.localPosition = localPosition;

        // Puts the bullet back at its standby spot with zero scale.
        ScriptBullet.Init();

        isFiring = false;
    }

    public override void Move()
    {
        isFiring = false;

        Sequence s = DOTween.Sequence();
        // heightRise and heightUpperJawRise are absolute target y values, not offsets.
        s.Append(transform.DOMoveY(data.heightRise, data.secRiseAndDig))
        .Append(TransUpperJaw.DOLocalMoveY(data.heightUpperJawRise, data.secRiseAndLowerUpperJaw).SetEase(Ease.Linear))
        .OnComplete(ReadyForFiring)
        .SetId(tweenID_move);
    }

    private void ReadyForFiring()
    {
        isFiring = true;
        Vector3 position = TransBullet.position;

        // The bullet appears at positionBulletStanby relative to the body's current position,
        // keeping its own z.
        position.x = transform.position.x + data.positionBulletStanby.x;
        position.y = transform.position.y + data.positionBulletStanby.y;
        TransBullet.position = position;

        Sequence s = DOTween.Sequence();
        // Uses tweenID_move so that StartDig and StopAllDOTween can kill the growth as well.
        s.Append(TransBullet.DOScale(data.scaleBulletAfterChange, data.secBulletChangeScale))
        .OnComplete(StartFiring)
        .SetId(tweenID_move);
    }

    private void StartFiring()
    {
        {
            // Only x and y are compared, so a difference in depth does not lengthen the flight.
            Vector2 playerBodyPosition = new Vector2(TransPlayerBody.position.x, TransPlayerBody.position.y);
            Vector2 bulletPosition = new Vector2(TransBullet.position.x, TransBullet.position.y);
            distance = Vector2.Distance(playerBodyPosition, bulletPosition);
        }

        Sequence s = DOTween.Sequence();
        // Aims at where the player is now and does not track them afterward. The return target
        // TransBullet.position is read while the sequence is built, so the bullet comes back to
        // its launch point. Each leg lasts distance × 0.5 s, which is 2 units per second; distance
        // 4 gives 2 s out and 2 s back.
        s.Append(TransBullet.DOMove(new Vector3(TransPlayerBody.position.x, TransPlayerBody.position.y, TransBullet.position.z), distance * 0.5f).SetEase(Ease.Linear))
        .Append(TransBullet.DOMove(TransBullet.position, distance * 0.5f).SetEase(Ease.Linear))
        .Append(TransBullet.DOScale(Vector3.zero, 0.4f))

        .Append(TransUpperJaw.DOLocalMoveY(data.positionYUpperJawStanby, data.secRiseAndLowerUpperJaw).SetEase(Ease.Linear))
        .Append(transform.DOMoveY(data.positionYStanby, data.secRiseAndDig))
        .AppendInterval(data.interval)
        .OnComplete(Move)
        .SetId(tweenID_move);
    }

    public void StartDig()
    {
        // Stops whichever loop step is running, including the bullet's flight, so the bullet that
        // BulletType1 just reset stays hidden.
        DOTween.Kill(tweenID_move);

        Sequence s = DOTween.Sequence();
        // Sinks over secDigBulletDamaged instead of secRiseAndDig, then waits interval and
        // restarts Move, which goes back to using tweenID_move.
        s.Append(TransUpperJaw.DOLocalMoveY(data.positionYUpperJawStanby, data.secRiseAndLowerUpperJaw).SetEase(Ease.Linear))
        .Append(transform.DOMoveY(data.positionYStanby, data.secDigBulletDamaged).SetEase(Ease.Linear))
        .AppendInterval(data.interval)
        .OnComplete(Move)
        .SetId(tweenID_dig);
    }

    public override void StartEscape()
    {
        // Both loops stop. The bullet shrinks only if it is out. These tweens take tweenID_move.
        StopAllDOTween();
        if (isFiring)
        {
            TransBullet.DOScale(Vector3.zero, 0.25f).SetId(tweenID_move);
        }
        // There is no OnComplete, so the attack loop does not restart, and each step takes a fixed
        // 0.25 s instead of a data timing.
        Sequence s = DOTween.Sequence();
        s.Append(TransUpperJaw.DOLocalMoveY(data.positionYUpperJawStanby, 0.25f).SetEase(Ease.Linear))
        .Append(transform.DOMoveY(data.positionYStanby, 0.25f).SetEase(Ease.Linear))
        .SetId(tweenID_move);
    }
}
