/*
 * Holds values for hit points, standby and foot positions, and walk width and duration.
 */
using UnityEngine;

[CreateAssetMenu]
public class OogumaData : ScriptableObject
{
    public int maxHp;

    public float positionXStanby;
    public float positionYStanby;
    public float positionXFootStanby;
    public float widthWalk;
    public float secWalk;
}
