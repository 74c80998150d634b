/*
 * Tuning for Houdaitatsunoshin: the standby and risen heights of the body and upper jaw, the
 * bullet's offset and growth, and the timing of each step.
 */
using UnityEngine;

[CreateAssetMenu]
public class HoudaitatsunoshinData : ScriptableObject
{
    public float positionYStanby;
    /// <summary>
    /// Init picks one entry at random; an empty array fails there.
    /// </summary>
    public float[] arrayPositionXStanby;
    public float heightRise;

    public float positionYUpperJawStanby;
    public float heightUpperJawRise;

    public float secRiseAndDig;
    public float secRiseAndLowerUpperJaw;

    public Vector3 positionBulletStanby;
    public Vector3 scaleBulletAfterChange;
    public float secBulletChangeScale;

    public float interval;
    public float secDigBulletDamaged;
}
