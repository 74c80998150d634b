/*
 * Handles hits on one region of a boss: when a collider tagged Punch enters while the part is
 * enabled, it plays a normal or weak-point sound, passes its damage to the boss, and flashes an
 * effect sprite at a random point within the part's bounds. Each part builds its tween id from its
 * number, so a new hit cancels only that part's previous flash.
 */
using UnityEngine;
using DG.Tweening;

public class BossDamagedPart : MonoBehaviour
{
    /// <summary>
    /// Folded into the tween id; parts sharing a number would cancel each other's flashes.
    /// </summary>
    [SerializeField] private int uniqueNumber;
    [SerializeField] private bool isWeakPoint;

    [SerializeField] private int damage;
    [SerializeField] private Vector3 scaleEffect;
    [SerializeField] private Boss objectBoss;
    [SerializeField] private GameObject GameObjectDamageEffect;
    [SerializeField] private Color ColorEffect;

    private string tweenID_damageEffect;
    private float sizeX;
    private float sizeY;

    private float posDamageEffectMinX;
    private float posDamageEffectMaxX;
    private float posDamageEffectMinY;
    private float posDamageEffectMaxY;
    private Vector3 tmpPosDamageEffect;

    private Transform TransDamageEffect;
    private SpriteRenderer SprRenDamageEffect;

    /// <summary>
    /// Public switch checked on every hit; while false, punches do nothing here.
    /// </summary>
    public bool enabledDamagedPart = true;

    private void Start()
    {
        TransDamageEffect = GameObjectDamageEffect.GetComponent<Transform>();
        SprRenDamageEffect = GameObjectDamageEffect.GetComponent<SpriteRenderer>();

        // Size is captured once at start, so later scaling of the part is not reflected in the
        // effect area.
        sizeX = GetComponent<SpriteRenderer>().bounds.size.x;
        sizeY = GetComponent<SpriteRenderer>().bounds.size.y;

        tweenID_damageEffect = "BossDamageEffect" + uniqueNumber.ToString();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (enabledDamagedPart == true && collision.tag == "Punch")
        {
            // Killed without completing, so a running flash stops where it is before the new one
            // resets scale and color.
            DOTween.Kill(tweenID_damageEffect, false);
            if (isWeakPoint == true)
            {
                AudioManager.Instance.PlaySE(AUDIO.SE_BOSSWEAKDAMAGED);
            }
            else
            {
                AudioManager.Instance.PlaySE(AUDIO.SE_BOSSDAMAGED);
            }
            
            objectBoss.Damage(damage);

            // 座標が基準位置に戻らないので、相対的な座標で処理を行っている
            posDamageEffectMinX = transform.position.x - sizeX * 0.5f;
            posDamageEffectMaxX = transform.position.x + sizeX * 0.5f;
            posDamageEffectMinY = transform.position.y - sizeY * 0.5f;
            posDamageEffectMaxY = transform.position.y + sizeY * 0.5f;

            tmpPosDamageEffect.x = Random.Range(posDamageEffectMinX, posDamageEffectMaxX);
            tmpPosDamageEffect.y = Random.Range(posDamageEffectMinY, posDamageEffectMaxY);
            // The effect gets a fixed z of -10 whatever the part's own depth.
            tmpPosDamageEffect.z = -10.0f;
            TransDamageEffect.position = tmpPosDamageEffect;

            // Starts at zero scale in the effect color; the sequence grows it to scaleEffect in
            // 0.125 s while fading alpha to 0 over 0.4 s, so it keeps fading after it has finished
            // growing.
            TransDamageEffect.localScale = Vector3.zero;
            SprRenDamageEffect.color = ColorEffect;

            Sequence seqText = DOTween.Sequence();
            seqText
                .Append(TransDamageEffect.DOScale(scaleEffect, 0.125f))
                .Join(SprRenDamageEffect.DOFade(0f, 0.4f))
                .SetId(tweenID_damageEffect);
        }
    }
}
