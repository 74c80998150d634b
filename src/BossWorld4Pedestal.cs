/*
 * Drives one pedestal's light sphere, which bobs without end, dims when punched and is restored
 * when an enemy touches it. Each Punch hit lowers the sphere's alpha by a quarter and calls the
 * boss's Lighting. An Enemy contact hands the hit count to the boss's Darken, restores full alpha
 * and disables the trigger until that fade ends.
 */
using UnityEngine;
using DG.Tweening;

public class BossWorld4Pedestal : MonoBehaviour
{
    [SerializeField] private int uniqueNumber;
    [SerializeField] private BossWorld4 objectBoss;
    [SerializeField] private Transform TransLightSphere;
    [SerializeField] private SpriteRenderer SprRenLightSphere;
    private int count;

    private BoxCollider2D myCollider;

    private string tweenID_wait;

    void Awake()
    {
        count = 0;

        myCollider = GetComponent<BoxCollider2D>();

        // uniqueNumber keeps each pedestal's bob tween id distinct.
        tweenID_wait = "LightSphereWait" + uniqueNumber.ToString();
    }

    void Start()
    {
        Sequence seq = DOTween.Sequence();
        // Both target values are read once here, so the sphere rises 0.25 above its starting local
        // Y and returns to that same start.
        seq.Append(TransLightSphere.DOLocalMoveY(TransLightSphere.localPosition.y + 0.25f, 3f))
            .Append(TransLightSphere.DOLocalMoveY(TransLightSphere.localPosition.y, 3f))
            .SetLoops(-1)
            .SetId(tweenID_wait);
    }

    public void InitLightSphere()
    {
        count = 0;
        SprRenLightSphere.color = Color.white;
    }

    public void ChangeDarken()
    {
        count = 0;

        myCollider.enabled = false;

        SprRenLightSphere
            .DOFade(1f, 1f)
            .OnComplete(() => 
            {
                myCollider.enabled = true;
            });
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Punch" && count < 4) 
        {
            count++;
            objectBoss.Lighting();

            // Hits stop counting at four; alpha goes 0.75, 0.5, 0.25 and then 0 for counts 1 to 4.
            SprRenLightSphere.DOFade((255f - (63.75f * count))/255f, 0.4f);

        } 
        else if (collision.tag == "Enemy") 
        {
            // Darken receives the count before it is reset, and the collider stays off until the
            // 0.4 s fade back to opaque finishes.
            myCollider.enabled = false;

            objectBoss.Darken(count);
            count = 0;

            SprRenLightSphere
                .DOFade(1f, 0.4f)
                .OnComplete(() =>
                {
                    myCollider.enabled = true;
                });
        }
    }
}
