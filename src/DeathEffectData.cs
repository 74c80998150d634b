/*
 * Tuning for DeathEffect, loaded from a Resources asset at PATH on the first use of Entity and
 * cached in a static field.
 */
using UnityEngine;

[CreateAssetMenu]
public class DeathEffectData : ScriptableObject
{
    public const string PATH = "ScriptableObject/DeathEffectData";
    private static DeathEffectData _entity;
    public static DeathEffectData Entity
    {
        get
        {
            if(_entity == null)
            {
                _entity = Resources.Load<DeathEffectData>(PATH);

                // A failed load logs an error and returns null; the field stays null, so the next
                // access tries to load again.
                if(_entity == null)
                {
                    Debug.LogError(PATH + " not found");
                }
            }

            return _entity;
        }
    }

    public float heightFall;
    public float secFall;
    public Vector3 scaleAfterChange;
    public float secChangeScale;
    public float secFadeOut;
}
