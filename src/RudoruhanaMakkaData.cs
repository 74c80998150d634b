/*
 * Tuning asset for RudoruhanaMakka: edge position, height, crossing time and pause.
 */
using UnityEngine;

[CreateAssetMenu]
public class RudoruhanaMakkaData : ScriptableObject
{
    public float positionXStanby;
    public float positionYStanby;

    public float secMove;
    public float secWait;
}
