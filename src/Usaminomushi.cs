/*
 * Hopping enemy with four feet. Init picks a random side. Each Move jumps widthJump in the facing
 * direction with all feet tilted, waits secWait and calls Move again. OnCompleteJump straightens
 * the feet and turns it around once it lands past a camera edge. StartEscape only sets a flag; the
 * next Move calls Escape, a single jump to the nearer stand-by edge.
 */
using UnityEngine;
using DG.Tweening;

public class Usaminomushi : EnemyOverTwoHp
{
    // ウサミンノムシのデータ
    [SerializeField]
    private UsaminomushiData data;

    // 左足のトランスフォーム
    [SerializeField]
    private Transform TransLeftFoot1, TransLeftFoot2;
    // 右足のトランスフォーム
    [SerializeField]
    private Transform TransRightFoot1, TransRightFoot2;

    private bool isEscaping;
    private bool isDirectionLeft;
    /// <summary>
    /// One ID covers the hop cycle and the escape, suffixed with uniqueNumber so that Kill reaches
    /// only this instance.
    /// </summary>
    private string tweenID_jump;

    public override void InitTweenId()
    {
        // 損傷エフェクトトゥイーンID
        tweenID_damageEffect = "UsaminomushiDamage" + uniqueNumber;
        tweenID_jump = "UsamnomushiJump" + uniqueNumber;
    }

    /// <summary>
    /// Resets hp and the escape flag and places it at ±positionXStanby with z = -uniqueNumber - 2
    /// (enemy 2 sits at -4); value 1 from Random.Range(0, 2) starts it on the positive side facing
    /// left.
    /// </summary>
    public override void Init()
    {
        // データから体力
        hp = data.maxHp;
        isEscaping = false;
        // 左右どちらから移動を始めるか決める
        if (Random.Range(0, 2) == 1)
        {
            // 初期スタート
            transform.position = new Vector3()
            {
                x = data.positionXStanby,
                y = data.positionYStanby,
                z = -1 * uniqueNumber - 2
            };
            SetDirectionLeft();
        }
        else
        {
            // 初期スタート
            transform.position = new Vector3()
            {
                x = -1 * data.positionXStanby,
                y = data.positionYStanby,
                z = -1 * uniqueNumber - 2
            };
            SetDirectionRight();
        }
    }

    public override void Move()
    {
        // 脱出
        if (isEscaping)
        {
            Escape();
        }
        else
        {
            // ジャンプで移動してカメラ外に出す
            Vector3 nextPos;
            // 左向き
            if (isDirectionLeft)
            {
                // From x 6 with widthJump 1.5 facing left, the target is 4.5; y and z are kept.
                nextPos = new Vector3(transform.position.x - data.widthJump,
                    transform.position.y, transform.position.z);

                // Facing left, both left feet tilt -35° and both right feet +35° about z; facing
                // right mirrors this.
                TransLeftFoot1.rotation = Quaternion.Euler(0, 0, -35);
                TransLeftFoot2.rotation = Quaternion.Euler(0, 0, -35);
                TransRightFoot1.rotation = Quaternion.Euler(0, 0, 35);
                TransRightFoot2.rotation = Quaternion.Euler(0, 0, 35);
            }
            // 右向き
            else
            {
                nextPos = new Vector3(transform.position.x + data.widthJump,
                    transform.position.y, transform.position.z);

                TransLeftFoot1.rotation = Quaternion.Euler(0, 0, 35);
                TransLeftFoot2.rotation = Quaternion.Euler(0, 0, 35);
                TransRightFoot1.rotation = Quaternion.Euler(0, 0, -35);
                TransRightFoot2.rotation = Quaternion.Euler(0, 0, -35);
            }

            // Landing runs OnCompleteJump before the secWait pause, so the next Move sees the
            // corrected facing.
            Sequence tmpSeq = DOTween.Sequence();
            tmpSeq
                .Append(transform.DOJump(nextPos
                , data.heightJump
                , 1
                , data.secJump)
                .SetEase(data.customAnimationCurve)
                .OnComplete(OnCompleteJump))
                .AppendInterval(data.secWait)
                .OnComplete(Move)
                .SetId(tweenID_jump);
        }
    }

    public override void StopAllDOTween()
    {
        DOTween.Kill(tweenID_damageEffect);
        DOTween.Kill(tweenID_jump);
    }

    public override void StartEscape()
    {
        isEscaping = true;
    }

    /// <summary>
    /// The escape jump carries tweenID_jump, so StopAllDOTween kills it too; it lands at y 0.45
    /// whatever the stand-by height.
    /// </summary>
    private void Escape()
    {
        float secEscape = 0;

        // 左側
        if (transform.position.x > 0)
        {
            // Escape time is distance * 0.125: from x 2 with positionXStanby 8 the jump lasts 0.75
            // s; x exactly 0 goes to the negative side.
            secEscape = (data.positionXStanby - transform.position.x) * 0.125f;
            SetDirectionRight();

            // One linear-eased jump of height 1 to the edge.
            transform.DOJump
            (
                new Vector3(data.positionXStanby, 0.45f, transform.position.z),
                1f,
                1,
                secEscape
            )
            .SetEase(Ease.Linear)
            .SetId(tweenID_jump);
        }
        // 右側
        else
        {
            secEscape = (transform.position.x + data.positionXStanby) * 0.125f;
            SetDirectionLeft();

            transform.DOJump
            (
                new Vector3(-1 * data.positionXStanby, 0.45f, transform.position.z),
                1f,
                1,
                secEscape
             )
            .SetEase(Ease.Linear)
            .SetId(tweenID_jump);
        }
    }

    void OnCompleteJump()
    {
        TransLeftFoot1.rotation = Quaternion.identity;
        TransLeftFoot2.rotation = Quaternion.identity;
        TransRightFoot1.rotation = Quaternion.identity;
        TransRightFoot2.rotation = Quaternion.identity;

        // Turns only after landing fully past the left edge (viewport x 0) while facing left, or
        // past the right edge (viewport x 1) while facing right, so the next jump heads back on
        // screen.
        if (transform.position.x < Camera.main.ViewportToWorldPoint(new Vector2(0, 0)).x)
        {
            if (isDirectionLeft)
            {
                SetDirectionRight();
            }
        }

        if (transform.position.x > Camera.main.ViewportToWorldPoint(new Vector2(1, 0)).x)
        {
            if (!isDirectionLeft)
            {
                SetDirectionLeft();
            }
        }
    }

    /// <summary>
    /// Public here; unit scale faces left, and SetDirectionRight mirrors with x scale -1.
    /// </summary>
    public void SetDirectionLeft()
    {
        isDirectionLeft = true;
        transform.localScale = new Vector3(1, 1, 1);
    }

    public void SetDirectionRight()
    {
        isDirectionLeft = false;
        transform.localScale = new Vector3(-1, 1, 1);
    }
}
