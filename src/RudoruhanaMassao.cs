/*
 * Enemy that paces a lane. Init places it at a random side's stand-by x and starts a looping nose
 * pulse. Move walks it to the jump point, Jump hops it to the mirrored point, OnCompleteJump walks
 * it to the far stand-by edge and waits, and OnCompleteMove flips its facing and calls Move again.
 * Each step is chained through the previous tween's OnComplete and shares tweenID_move.
 * StartEscape only raises a flag, which the next step checks before diverting to Escape, a walk
 * toward the nearer edge.
 */
using UnityEngine;
using DG.Tweening;

public class RudoruhanaMassao : EnemyOverTwoHp
{
    // RudoruhanaMassaoData을 등록
    [SerializeField]
    private RudoruhanaMassaoData data;

    [SerializeField]
    private Transform TransNose;

    private bool isEscaping;
    private bool isDirectionLeft;

    /// <summary>
    /// IDs are built from the type name plus uniqueNumber, so DOTween.Kill in StopAllDOTween stops
    /// only this instance's tweens; InitTweenId must run before any tween is tagged.
    /// </summary>
    private string tweenID_noseChangeScale;
    private string tweenID_move;
    private string tweenID_escape;

    public override void InitTweenId()
    {
        // 損傷エフェクトトゥイーンID
        tweenID_damageEffect = "RudoruhanaMassaoDamage" + uniqueNumber;
        tweenID_noseChangeScale = "RudoruhanaMassaoNose" + uniqueNumber;
        tweenID_move = "RudoruhanaMassaoMove" + uniqueNumber;
        tweenID_escape = "RudoruhanaMassaoEscape" + uniqueNumber;
    }

    public override void StopAllDOTween()
    {
        DOTween.Kill(tweenID_damageEffect);
        DOTween.Kill(tweenID_noseChangeScale);
        DOTween.Kill(tweenID_move);
        DOTween.Kill(tweenID_escape);
    }

    public override void Init()
    {
        // データから体力
        hp = data.maxHp;
        // 脱出していない
        isEscaping = false;

        // 初期地点を設定
        if (Random.Range(0, 2) == 1)
        {
            // z is -(uniqueNumber + 2), so enemy 0 sits at -2 and enemy 3 at -5, giving each enemy
            // its own depth.
            transform.position = new Vector3()
            {
                x = data.positionXStanby,
                y = data.positionYStanby,
                z = -1 * (uniqueNumber + 2)
            };
            // 左向き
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
            // 右向き
            SetDirectionRight();
        }
        // OnPlay resets the nose to unit scale; it then grows to 1.25 over 0.5 s and shrinks back
        // over 0.5 s, repeating forever.
        Sequence tmpSeq = DOTween.Sequence();
        tmpSeq
        .OnPlay(delegate ()
        {
            TransNose.localScale = Vector3.one;
        })
        .Append(TransNose.DOScale(new Vector3(1.25f, 1.25f, 1f), 0.5f))
        .Append(TransNose.DOScale(Vector3.one, 0.5f))
        .SetLoops(-1)
        .SetId(tweenID_noseChangeScale);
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
            // 左向き
            if (isDirectionLeft)
            {
                // Facing left it starts at +positionXStanby: with positionXStanby 8 and
                // positionXStartJump 3 it walks from 8 to 3, jumps to -3, walks to -8, waits
                // interval, turns right and runs the mirrored path.
                transform.DOMoveX(1 * data.positionXStartJump, data.secMove)
                .SetEase(Ease.Linear)
                .OnComplete(Jump)
                .SetId(tweenID_move);

            }
            // 右向き
            else
            {
                transform.DOMoveX(-1 * data.positionXStartJump, data.secMove)
                .SetEase(Ease.Linear)
                .OnComplete(Jump)
                .SetId(tweenID_move);
            }
        }

    }

    /// <summary>
    /// Reached from Move's OnComplete; it lands at y positionYStanby, at the x that mirrors where
    /// the walk ended.
    /// </summary>
    private void Jump()
    {
        // 脱出
        if (isEscaping)
        {
            Escape();
        }
        else
        {
            // 左向き
            if (isDirectionLeft)
            {
                // ジャンプする
                transform.DOJump(
                    new Vector3(
                    -1 * data.positionXStartJump,
                    data.positionYStanby,
                    transform.position.z),
                    data.heightJump,
                    1,
                    data.secJump)
                .SetEase(data.CustomAnimationCurve)
                .OnComplete(OnCompleteJump)
                .SetId(tweenID_move);
            }
            // 右向き
            else
            {
                // ジャンプする
                transform.DOJump(
                    new Vector3(
                    data.positionXStartJump,
                    data.positionYStanby,
                    transform.position.z),
                    data.heightJump,
                    1,
                    data.secJump)
                .SetEase(data.CustomAnimationCurve)
                .OnComplete(OnCompleteJump)
                .SetId(tweenID_move);
            }
        }
    }

    /// <summary>
    /// After landing it walks out to the far stand-by edge, then idles for interval seconds before
    /// OnCompleteMove.
    /// </summary>
    private void OnCompleteJump()
    {
        // 脱出
        if (isEscaping)
        {
            Escape();
        }
        else
        {
            // 左向き
            if (isDirectionLeft)
            {
                Sequence tmpSeq = DOTween.Sequence();
                tmpSeq
                    .Append(transform.DOMoveX(-1 * data.positionXStanby, data.secMove)
                    .SetEase(Ease.Linear))
                    .AppendInterval(data.interval)
                    .OnComplete(OnCompleteMove)
                    .SetId(tweenID_move);
            }
            // 右向き
            else
            {
                Sequence tmpSeq = DOTween.Sequence();
                tmpSeq
                    .Append(transform.DOMoveX(1 * data.positionXStanby, data.secMove)
                    .SetEase(Ease.Linear))
                    .AppendInterval(data.interval)
                    .OnComplete(OnCompleteMove)
                    .SetId(tweenID_move);

            }
        }
    }

    /// <summary>
    /// When escaping, nothing more is queued here; otherwise the facing flip decides which way the
    /// next Move walks.
    /// </summary>
    private void OnCompleteMove()
    {
        // 脱出していないなら
        if (!isEscaping)
        {
            // 向きを反転
            if (isDirectionLeft)
                SetDirectionRight();
            else
                SetDirectionLeft();

            // 移動開始
            Move();
        }
    }

    /// <summary>
    /// Only sets the flag; the tween in progress finishes, and Move, Jump or OnCompleteJump
    /// switches to Escape at its next call.
    /// </summary>
    public override void StartEscape()
    {
        isEscaping = true;
    }

    private void Escape()
    {
        // カメラ内の座標
        float secEscape = 0;

        // 左側
        if (transform.position.x > 0)
        {
            // Duration is distance times 0.125, a speed of 8 units per second: from x 3 with
            // positionXStanby 8 it takes (8 - 3) * 0.125 = 0.625 s; x exactly 0 takes the
            // negative-side branch.
            secEscape = (data.positionXStanby - transform.position.x) * 0.125f;
            SetDirectionRight();

            transform.DOMoveX(data.positionXStanby, secEscape)
                .SetEase(Ease.Linear)
                .SetId(tweenID_escape);
        }
        // 右側
        else
        {
            secEscape = (transform.position.x + data.positionXStanby) * 0.125f;
            SetDirectionLeft();

            transform.DOMoveX(-1 * data.positionXStanby, secEscape)
                .SetEase(Ease.Linear)
                .SetId(tweenID_escape);
        }
    }

    /// <summary>
    /// Unit scale faces left; SetDirectionRight mirrors the sprite with x scale -1.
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
