/*
 * Base for enemies. Each one has a manager, a death effect and a uniqueNumber, and must supply
 * tween ID setup, init, movement, tween stopping and escape.
 */
using UnityEngine;

public abstract class Enemy : MonoBehaviour
{
    [SerializeField] protected EnemyManager Manager;
    [SerializeField] protected DeathEffect myDeathEffect;
    public int uniqueNumber;

    public abstract void InitTweenId();
    public abstract void Init();
    public abstract void Move();
    public abstract void StopAllDOTween();
    public abstract void StartEscape();
}
