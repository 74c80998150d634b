/*
 * A death puff that stays invisible until Occur moves it to a position and plays it. It then falls
 * heightFall, scales to scaleAfterChange and fades out at the same time, each with its own
 * duration from DeathEffectData.
 */
using UnityEngine;
using DG.Tweening;

public class DeathEffect : MonoBehaviour
{
    private SpriteRenderer mySpriteRenderer;

    private void Awake()
    {
        mySpriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        // Fully transparent black, so the effect is hidden before the first Occur.
        mySpriteRenderer.color = new Color(0f, 0f, 0f, 0f);
    }

    public void Occur(Vector3 position)
    {
        transform.position = position;
        // Scale and colour are reset because the previous play left the effect scaled and
        // transparent.
        transform.localScale = Vector3.one;
        mySpriteRenderer.color = Color.black;
        Sequence s = DOTween.Sequence();
        s.Append(transform.DOMoveY(transform.position.y - DeathEffectData.Entity.heightFall, DeathEffectData.Entity.secFall))
        .Join(transform.DOScale(DeathEffectData.Entity.scaleAfterChange, DeathEffectData.Entity.secChangeScale))
        .Join(mySpriteRenderer.DOFade(0f, DeathEffectData.Entity.secFadeOut));
    }
}
