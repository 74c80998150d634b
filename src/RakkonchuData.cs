/*
 * Tuning asset for Rakkonchu. angleSwing1 and angleSwing2 are Euler angles passed to DORotate, and
 * positionYFallMin to positionYFallMax bounds each random drop.
 */
using UnityEngine;

[CreateAssetMenu]
public class RakkonchuData : ScriptableObject
{
    public int maxHp;

    public float[] arrayPositionXStanby;
    public float positionYStanby;

    public float positionYFallMin;
    public float positionYFallMax;

    public float interval_Fall_Rise;
    public float interval_Rise_Fall;

    public Vector3 angleSwing1;
    public Vector3 angleSwing2;
    public float secSwing;
}
