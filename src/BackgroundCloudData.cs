/*
 * Asset holding the height and scale ranges each cloud draws from.
 */
using UnityEngine;

[CreateAssetMenu]
public class BackgroundCloudData : ScriptableObject
{
    public float minHeight;
    public float maxHeight;
    public float minScale;
    public float maxScale;
}
