/*
 * An enemy that dies on its first punch: it plays the death sound, stops its tweens, shows the
 * death effect at its position and asks the manager to respawn it by uniqueNumber. Its other
 * overrides are empty; subclasses such as BatIce supply them.
 */
using UnityEngine;

public class EnemyOneHp : Enemy
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Punch")
        {
            AudioManager.Instance.PlaySE(AUDIO.SE_ENEMYDIED);
            // Dispatches to the subclass override, which kills its ID-based tweens before the
            // death effect plays.
            StopAllDOTween();
            myDeathEffect.Occur(transform.position);
            Manager.StartReborn(uniqueNumber);
        }
    }

    public override void Init()
    {

    }
    public override void InitTweenId()
    {

    }
    public override void Move()
    {

    }
    public override void StopAllDOTween()
    {

    }
    public override void StartEscape()
    {

    }
}
