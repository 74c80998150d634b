/*
 * Holds the standby x and y that BulletType1.Init returns the bullet to.
 */
using UnityEngine;
using DG.Tweening;

[CreateAssetMenu]
public class BulletType1Data : ScriptableObject
{
    public float positionXStanby;
    public float positionYStanby;
}
