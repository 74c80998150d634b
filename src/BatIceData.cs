/*
 * Holds the values BatIce reads: standby position, wing swing angles and duration, and the move,
 * wait and interval times.
 */
using UnityEngine;

[CreateAssetMenu]
public class BatIceData : ScriptableObject
{
    public float positionXStanby;
    public float positionYStanby;
    public Vector3 angleSwing1;
    public Vector3 angleSwing2;
    public float secSwing;

    public float secMove;
    public float secWait;
    public float interval;
}
