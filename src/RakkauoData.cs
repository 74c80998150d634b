/*
 * Tuning asset for Rakkauo: resting heights, the fall target shared by drop and body, step
 * durations, pauses between steps, and the ease curve for the rise.
 */
using UnityEngine;

[CreateAssetMenu]
public class RakkauoData : ScriptableObject
{
    public float positionYBodyStanby;
    public float positionYDropStanby;
    public float positionYFallTarget;

    public float secDropFall;
    public float secBodyFall;
    public float secBodyRise;

    public float interval_DropFall_BodyFall;
    public float interval_BodyFall_BodyRise;
    public float interval_BodyRise_DropFall;

    public AnimationCurve customAnimationCurve;
}
