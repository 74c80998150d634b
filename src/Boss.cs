/*
 * Base for bosses: tracks hit points and scales the HP bar to match, while subclasses supply tween
 * cleanup, initial state and movement; reaching zero HP hands control to the stage manager.
 */
using UnityEngine;
using DG.Tweening;

public abstract class Boss : MonoBehaviour
{
    [SerializeField] protected BossStageManager StageManager;
    [SerializeField] protected float maxHp;
    [SerializeField] protected RectTransform hpBar;
    protected float hp;

    public void Init()
    {
        hp = maxHp;
        hpBar.localScale = Vector3.one;

        // Earlier tweens are killed before state is reset and movement restarts.
        StopAllDOTween();

        InitState();
        Move();
    }
    public abstract void StopAllDOTween();

    protected abstract void InitState();
    protected abstract void Move();

    public void Damage(int value)
    {
        hp -= value;
        Vector3 tmpScale;
        tmpScale = hpBar.localScale;
        // Bar width follows the remaining fraction, e.g. 30 of 120 HP gives 0.25; it can dip below
        // zero before the check below sets it to zero.
        tmpScale.x = hp / maxHp;
        hpBar.localScale = tmpScale;


        if (hp <= 0.0f)
        {
            hpBar.localScale = Vector3.zero;
            StageManager.StageFinish();
        }
    }

    public abstract void StageFinishTween();
}
