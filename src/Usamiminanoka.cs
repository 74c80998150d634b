/*
 * Hopping enemy. Init places it at a random side. Each Move jumps widthJump in the facing
 * direction with the feet tilted, waits secWait, then calls Move again from the sequence's
 * OnComplete. On landing, OnCompleteJump straightens the feet and turns it around once it is past
 * the camera's left or right edge. StartEscape only raises a flag; the next Move runs Escape
 * instead, which loops a foot animation and walks to the nearer stand-by edge.
 */
using UnityEngine;
using DG.Tweening;

public class Usamiminanoka : EnemyOverTwoHp
{
    // ウサミミの棘のデータ
    [SerializeField]
    private UsamimiData data;
    // 左足のトランスフォーム
    [SerializeField]
    private Transform TransLeftFoot;
    // 右足のトランスフォーム
    [SerializeField]
    private Transform TransRightFoot;

    private bool isEscaping;
    private bool isDirectionLeft;

    /// <summary>
    /// Suffixed with uniqueNumber so StopAllDOTween stops only this enemy; the escape walk and the
    /// foot loop share tweenID_escape.
    /// </summary>
    private string tweenID_jump;
    private string tweenID_escape;

    public override void InitTweenId()
    {
        // 損傷エフェクトトゥイーンID
        tweenID_damageEffect = "UsamiminanokaDamage" + uniqueNumber;
        tweenID_jump = "UsamiminanokaJump" + uniqueNumber;
        tweenID_escape = "UsamiminanokaEscape" + uniqueNumber;
    }

    public override void StopAllDOTween()
    {
        DOTween.Kill(tweenID_damageEffect);
        DOTween.Kill(tweenID_jump);
        DOTween.Kill(tweenID_escape);
    }

    public override void Init()
    {
        // データから体力
        hp = data.maxHp;
        isEscaping = false;
        // 初期座標をランダムで
        if (Random.Range(0, 2) == 1)
        {
            transform.position = new Vector3()
            {
                x = data.positionXStanby,
                y = data.positionYStanby,
                z = -1 * (uniqueNumber + 2)
            };
            SetDirectionLeft();
        }
        else
        {
            transform.position = new Vector3()
            {
                x = -1 * data.positionXStanby,
                y = data.positionYStanby,
                z = -1 * (uniqueNumber + 2)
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
            // ジャンプで移動してカメラ外に出すⅠ
            Vector3 nextPos;
            // 左向き
            if (isDirectionLeft)
            {
                // Only x changes: from x 5 with widthJump 2 facing left, the target is 3, with y
                // and z kept.
                nextPos = new Vector3(transform.position.x - data.widthJump,
                    transform.position.y, transform.position.z);

                // Feet tilt ±35° about z, mirrored by facing, until OnCompleteJump resets them.
                TransLeftFoot.rotation = Quaternion.Euler(0, 0, -35);
                TransRightFoot.rotation = Quaternion.Euler(0, 0, 35);
            }
            // 右向き
            else
            {
                nextPos = new Vector3(transform.position.x + data.widthJump,
                    transform.position.y, transform.position.z);
                TransLeftFoot.rotation = Quaternion.Euler(0, 0, 35);
                TransRightFoot.rotation = Quaternion.Euler(0, 0, -35);
            }

            // The jump's own OnComplete runs before the secWait interval, so the turn-around check
            // is done before the next Move reads the facing.
            Sequence tmpSeq = DOTween.Sequence();
            tmpSeq
                .Append(transform.DOJump(
                    nextPos,
                    data.heightJump,
                    1,
                    data.secJump)
                .SetEase(data.customAnimationCurve)
                .OnComplete(OnCompleteJump))
                .AppendInterval(data.secWait)
                .OnComplete(Move)
                .SetId(tweenID_jump);
        }
    }

    private void OnCompleteJump()
    {
        TransLeftFoot.rotation = Quaternion.identity;
        TransRightFoot.rotation = Quaternion.identity;

        // ViewportToWorldPoint at x 0 and 1 gives the camera's left and right world edges; with
        // the left edge at -9, landing at -10 facing left turns it right, so the next jump heads
        // back toward -10 + widthJump.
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

    public override void StartEscape()
    {
        isEscaping = true;
    }

    private void Escape()
    {
        // 足の上下アニメーション
        Sequence tmpSeq = DOTween.Sequence();
        // Each foot moves toward the other's local x as it was when Escape started, both over
        // secEscape, looping without end.
        tmpSeq.Append(
            TransLeftFoot
            .DOLocalMoveX(TransRightFoot.localPosition.x, data.secEscape)
            .SetEase(Ease.Linear)
        )
        .Join(
            TransRightFoot
            .DOLocalMoveX(TransLeftFoot.localPosition.x, data.secEscape)
            .SetEase(Ease.Linear)
        )
        .SetLoops(-1)
        .SetId(tweenID_escape);

        // 移動

        // 脱出座標の計算
        float secEscape = 0;

        // 左側
        if (transform.position.x >= 0)
        {
            SetDirectionRight();
            // Walk time is distance * 0.125, or 8 units per second: from x 4 with positionXStanby
            // 8 it takes 0.5 s; x 0 exits on the positive side.
            secEscape = (data.positionXStanby - transform.position.x) * 0.125f;

            transform.DOMoveX(data.positionXStanby, secEscape)
                .SetEase(Ease.Linear)
                .SetId(tweenID_escape);
        }
        // 右側
        else
        {
            SetDirectionLeft();
            secEscape = (transform.position.x + data.positionXStanby) * 0.125f;

            transform.DOMoveX(-1 * data.positionXStanby, secEscape)
                .SetEase(Ease.Linear)
                .SetId(tweenID_escape);
        }
    }

    /// <summary>
    /// Unit scale faces left and x scale -1 mirrors to face right; isDirectionLeft is what Move
    /// reads.
    /// </summary>
    private void SetDirectionLeft()
    {
        isDirectionLeft = true;
        transform.localScale = Vector3.one;
    }

    private void SetDirectionRight()
    {
        isDirectionLeft = false;
        transform.localScale = new Vector3(-1, 1, 1);
    }
}
