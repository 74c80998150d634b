/*
 * Controls one hand of a two-handed boss: it runs the hand's movement patterns as DOTween
 * sequences, counts hits from "Punch" triggers and reports back to the parent BossWorld5. Every
 * movement sequence is tagged with this hand's move ID and ends by raising the parent's finish
 * flag for this side, so the parent can tell when the hand is done. Init should run before a fight
 * so hit points, the collider and rotation are reset and leftover tweens are killed.
 */
using UnityEngine;
using DG.Tweening;

public class BossWorld5Hand : MonoBehaviour
{
    /// <summary>
    /// Picks the tween IDs and mirrors positions: the left hand negates the pattern 2 x values and
    /// the parent's default x.
    /// </summary>
    [SerializeField] bool isLeftHand;
    [SerializeField] Transform TransPlayerBody;
    [SerializeField] BossWorld5 parent;
    [SerializeField] GameObject GameObjectDamageEffect;
    [SerializeField] int hpMax;

    [Header("--- Pattern 1 Param ---")]
    [SerializeField] float secReadyMove;
    [SerializeField] float secFall;

    [Header("--- Pattern 2 Param ---")]
    [SerializeField] float secMoveToPosWaitPattern2;
    [SerializeField] float secMoveToPosTargetPattern2;
    [SerializeField] float posXWaitPattern2;
    [SerializeField] float posXTargetPattern2;

    [Header("--- Pattern 3 Param ---")]
    [SerializeField] float posYReady;
    [SerializeField] float posYWaitTop;
    [SerializeField] float posYWaitBottom;
    [SerializeField] float posXWaitLeft;
    [SerializeField] float posXWaitRight;
    [SerializeField] float posXTargetLeft;
    [SerializeField] float posXTargetRight;
    [SerializeField] float secMoveToPosTargetPattern3;

    int hp;

    /// <summary>
    /// Separate IDs per hand let DOTween.Kill stop one hand's tweens without touching the other's.
    /// </summary>
    string tweenID_damageEffect;
    string tweenID_move;

    float sizeX;
    float sizeY;

    float posDamageEffectMinX;
    float posDamageEffectMaxX;
    float posDamageEffectMinY;
    float posDamageEffectMaxY;
    Vector3 tmpPosDamageEffect;

    Transform TransDamageEffect;
    SpriteRenderer SprRenDamageEffect;

    BoxCollider2D myCollider;

    private void Awake()
    {
        myCollider = GetComponent<BoxCollider2D>();

        if (isLeftHand)
        {
            tweenID_damageEffect = "LeftHandDamage";
            tweenID_move = "LeftHandMove";
        }
        else
        {
            tweenID_damageEffect = "RightHandDamage";
            tweenID_move = "RighthandMove";
        }
    }

    private void Start()
    {
        TransDamageEffect = GameObjectDamageEffect.GetComponent<Transform>();
        SprRenDamageEffect = GameObjectDamageEffect.GetComponent<SpriteRenderer>();

        // The sprite's bounds size is read once here and later used to scatter hit effects across
        // the sprite's area.
        sizeX = GetComponent<SpriteRenderer>().bounds.size.x;
        sizeY = GetComponent<SpriteRenderer>().bounds.size.y;
    }

    public void StopDOTween()
    {
        DOTween.Kill(tweenID_damageEffect);
        DOTween.Kill(tweenID_move);
    }

    /// <summary>
    /// Only kills tweens and resets state; position is left where the last tween put it.
    /// </summary>
    public void Init()
    {
        StopDOTween();

        hp = hpMax;

        myCollider.enabled = true;

        transform.rotation = Quaternion.identity;
    }

    public void Wait(float secFallAndFloat)
    {
        Sequence seq = DOTween.Sequence();
        // Both end values are taken from the y at call time, so the hand dips 0.5 units and
        // returns exactly to where it started, taking twice secFallAndFloat in total.
        seq.Append(transform.DOMoveY(transform.position.y - 0.5f, secFallAndFloat)).Append(transform.DOMoveY(transform.position.y, secFallAndFloat)).SetId(tweenID_move).OnComplete(OnCompleteMove);
    }

    public void MovePattern1(float delay, Vector3 startPosition, int loopNum)
    {
        Sequence seq = DOTween.Sequence();
        // The ID and completion callback belong to the whole sequence, so OnCompleteMove fires
        // only after the delay and every loop.
        seq.AppendInterval(delay).SetId(tweenID_move).OnComplete(OnCompleteMove);

        // Each pass moves 7 units further right than the last. For example, with a start x of -7
        // and loopNum 3, the hand slams at x -7, 0 and 7, dropping to y 0.45 and rising back each
        // time. With a loopNum of 0, only the delay runs.
        for (int i = 0; i < loopNum; i++)
        {
            seq.Append(transform.DOMove(new Vector3(startPosition.x + i * 7f, startPosition.y, startPosition.z), secReadyMove)).Append(transform.DOMoveY(0.45f, secFall)).Append(transform.DOMoveY(startPosition.y, secFall));
        }
    }

    public void MovePattern2(float interval)
    {
        Sequence seq = DOTween.Sequence();
        seq.SetId(tweenID_move).OnComplete(OnCompleteMove);

        if (isLeftHand)
        {
            // ReadyMovePattern2 runs when the final sweep starts playing, after the pause.
            seq.Append(transform.DOMoveX(-1f * posXWaitPattern2, secMoveToPosWaitPattern2)).AppendInterval(interval).Append(transform.DOMoveX(-1f * posXTargetPattern2, secMoveToPosTargetPattern2).OnPlay(ReadyMovePattern2));
        }
        else
        {
            seq.Append(transform.DOMoveX(posXWaitPattern2, secMoveToPosWaitPattern2)).AppendInterval(interval).Append(transform.DOMoveX(posXTargetPattern2, secMoveToPosTargetPattern2).OnPlay(ReadyMovePattern2));
        }
    }

    void ReadyMovePattern2()
    {
        // Snaps the hand to the player's current height just before the sweep, so the hand charges
        // horizontally along that line.
        transform.position = new Vector3
        {
            x = transform.position.x,
            y = TransPlayerBody.position.y,
            z = transform.position.z
        };
    }

    public void MovePattern3(float interval, bool isTop)
    {
        Sequence seq = DOTween.Sequence();
        seq.SetId(tweenID_move).OnComplete(OnCompleteMovePattern3);

        // In all four branches the hand rises to posYReady over 0.4 s. Then it is teleported to
        // the top or bottom wait spot, pauses for the interval, and sweeps along x. Unlike pattern
        // 2, the left hand's x values are used as set, without negation.
        if (isTop)
        {
            if (isLeftHand)
            {
                seq.Append(transform.DOMoveY(posYReady, 0.4f).OnComplete(ReadyMoveTopPattern3)).AppendInterval(interval).Append(transform.DOMoveX(posXTargetLeft, secMoveToPosTargetPattern3));
            }
            else
            {
                seq.Append(transform.DOMoveY(posYReady, 0.4f).OnComplete(ReadyMoveTopPattern3)).AppendInterval(interval).Append(transform.DOMoveX(posXTargetRight, secMoveToPosTargetPattern3));
            }
        }
        else
        {
            if (isLeftHand)
            {
                seq.Append(transform.DOMoveY(posYReady, 0.4f).OnComplete(ReadyMoveBottomPattern3)).AppendInterval(interval).Append(transform.DOMoveX(posXTargetLeft, secMoveToPosTargetPattern3));
            }
            else
            {
                seq.Append(transform.DOMoveY(posYReady, 0.4f).OnComplete(ReadyMoveBottomPattern3)).AppendInterval(interval).Append(transform.DOMoveX(posXTargetRight, secMoveToPosTargetPattern3));
            }
        }
    }

    private void ReadyMoveTopPattern3()
    {
        if (isLeftHand)
        {
            transform.position = new Vector3
            {
                x = posXWaitLeft,
                y = posYWaitTop,
                z = transform.position.z
            };
        }
        else
        {
            transform.position = new Vector3
            {
                x = posXWaitRight,
                y = posYWaitTop,
                z = transform.position.z
            };
        }
    }

    private void ReadyMoveBottomPattern3()
    {
        if (isLeftHand)
        {
            transform.position = new Vector3
            {
                x = posXWaitLeft,
                y = posYWaitBottom,
                z = transform.position.z
            };
        }
        else
        {
            transform.position = new Vector3
            {
                x = posXWaitRight,
                y = posYWaitBottom,
                z = transform.position.z
            };
        }
    }

    private void OnCompleteMovePattern3()
    {
        // After the sweep, the hand is put back at the parent's default x, mirrored for the left
        // hand, at the ready height. Only then is completion reported.
        if (isLeftHand)
        {
            transform.position = new Vector3
            {
                x = -1f * parent.positionHandDefault.x,
                y = posYReady,
                z = transform.position.z
            };
        }
        else
        {
            transform.position = new Vector3
            {
                x = parent.positionHandDefault.x,
                y = posYReady,
                z = transform.position.z
            };
        }

        OnCompleteMove();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Punch")
        {
            // Any running hit effect is killed first, so a new hit restarts the flash from
            // scratch.
            DOTween.Kill(tweenID_damageEffect);

            // With hpMax 3, the first two hits show effects and the third defeats the hand. With
            // hpMax 1, the first hit defeats it.
            if (hp > 1)
            {
                AudioManager.Instance.PlaySE(AUDIO.SE_ENEMYDAMAGED, 0.0f);

                hp -= 1;

                posDamageEffectMinX = transform.position.x - sizeX * 0.5f;
                posDamageEffectMaxX = transform.position.x + sizeX * 0.5f;
                posDamageEffectMinY = transform.position.y - sizeY * 0.5f;
                posDamageEffectMaxY = transform.position.y + sizeY * 0.5f;

                // Picks a random point inside the sprite's bounds and offsets it 0.125 on negative
                // z from the hand.
                tmpPosDamageEffect.x = Random.Range(posDamageEffectMinX, posDamageEffectMaxX);
                tmpPosDamageEffect.y = Random.Range(posDamageEffectMinY, posDamageEffectMaxY);
                tmpPosDamageEffect.z = transform.position.z - 0.125f;

                TransDamageEffect.position = tmpPosDamageEffect;

                TransDamageEffect.localScale = Vector3.zero;
                SprRenDamageEffect.color = Color.white;

                Sequence seq = DOTween.Sequence();
                // Join runs the fade alongside the scale: the effect grows from zero to half size
                // in 0.125 s while fading from white to transparent over 0.25 s.
                seq.Append(TransDamageEffect.DOScale(new Vector3(0.5f, 0.5f, 1f), 0.125f)).Join(SprRenDamageEffect.DOFade(0f, 0.25f)).SetId(tweenID_damageEffect);
            }
            else
            {
                // Disabling the collider stops further Punch hits from calling DiedHand again.
                myCollider.enabled = false;

                // Killing the move tween skips its OnComplete, so this hand's finish flag is not
                // set by the interrupted move.
                DOTween.Kill(tweenID_move);

                hp -= 1;

                // 目を塞いで敗北する時に他のアクション入ると見た目が変になるため
                SprRenDamageEffect.color = new Color(0, 0, 0, 0);

                parent.DiedHand(isLeftHand);
            }
        }
    }

    private void OnCompleteMove()
    {
        // Only sets the flag for this side; nothing in this class clears it.
        if (isLeftHand) parent.isMoveFinishLeftHand = true;
        else parent.isMoveFinishRightHand = true;
    }
}
