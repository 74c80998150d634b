/*
 * An enemy that survives punches while hp is above 1. Each such hit costs one hp and flashes a
 * damage sprite at a random spot on its body; a hit that finds hp at 1 or below kills it the same
 * way EnemyOneHp does. Start caches the damage effect's components and this sprite's world size,
 * which OnTriggerEnter2D needs.
 */
using UnityEngine;
using DG.Tweening;

public class EnemyOverTwoHp : Enemy
{
    [SerializeField] private GameObject GameObjectDamageEffect;

    /// <summary>
    /// Not assigned in this class. With hp 3, two punches flash damage and the third one kills.
    /// </summary>
    protected int hp;
    protected string tweenID_damageEffect;

    private float sizeX;
    private float sizeY;
    private float posDamageEffectMinX;
    private float posDamageEffectMaxX;
    private float posDamageEffectMinY;
    private float posDamageEffectMaxY;
    private Vector3 tmpPosDamageEffect;
    private Transform TransDamageEffect;
    private SpriteRenderer SprRenDamageEffect;

    void Start()
    {
        TransDamageEffect = GameObjectDamageEffect.GetComponent<Transform>();
        SprRenDamageEffect = GameObjectDamageEffect.GetComponent<SpriteRenderer>();

        // Bounds are measured only once here, so later scale changes do not widen the random
        // range.
        sizeX = GetComponent<SpriteRenderer>().bounds.size.x;
        sizeY = GetComponent<SpriteRenderer>().bounds.size.y;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Punch")
        {
            // Stops the previous flash, so a quick second hit restarts it instead of overlapping
            // it.
            DOTween.Kill(tweenID_damageEffect);
            if (hp > 1)
            {
                AudioManager.Instance.PlaySE(AUDIO.SE_ENEMYDAMAGED);
                hp--;
                // The box is centred on the current position; x 2 with sizeX 1 allows x from 1.5
                // to 2.5.
                posDamageEffectMinX = this.transform.position.x - (sizeX * 0.5f);
                posDamageEffectMaxX = this.transform.position.x + (sizeX * 0.5f);
                posDamageEffectMinY = this.transform.position.y - (sizeY * 0.5f);
                posDamageEffectMaxY = this.transform.position.y + (sizeY * 0.5f);

                tmpPosDamageEffect.x = Random.Range(posDamageEffectMinX, posDamageEffectMaxX);
                tmpPosDamageEffect.y = Random.Range(posDamageEffectMinY, posDamageEffectMaxY);
                // Offset 0.125 toward negative z from the enemy's own depth.
                tmpPosDamageEffect.z = this.transform.position.z - 0.125f;
                TransDamageEffect.position = tmpPosDamageEffect;

                TransDamageEffect.localScale = Vector3.zero;
                SprRenDamageEffect.color = Color.white;

                Sequence s = DOTween.Sequence();
                // Grows from zero to half size in 0.125 s while fading out over 0.25 s.
                s.Append(TransDamageEffect.DOScale(new Vector3(0.5f, 0.5f, 1f), 0.125f))
                .Join(SprRenDamageEffect.DOFade(0f, 0.25f))
                .SetId(tweenID_damageEffect);
            }
            else
            {
                AudioManager.Instance.PlaySE(AUDIO.SE_ENEMYDIED);
                hp--;
                // Hides any flash left from an earlier hit, whose tween may have been killed
                // mid-fade above.
                SprRenDamageEffect.color = new Color(0f, 0f, 0f, 0f);
                StopAllDOTween();
                myDeathEffect.Occur(transform.position);
                Manager.StartReborn(uniqueNumber);
            }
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
