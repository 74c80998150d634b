/*
 * Sends a one-hit enemy back and forth across the screen in a repeating cycle. The camera
 * background fades to black, the body slides linearly to the mirrored X while the wings flap on an
 * endless loop, then the background fades back and a pause follows. When that sequence completes,
 * the flap loop is killed, direction and facing are flipped, and Move builds the next pass, so
 * Init must set a direction before the first Move.
 */
using UnityEngine;
using DG.Tweening;

public class BossWorld4NormalStage : EnemyOneHp
{
    [SerializeField] private Color backgroundDefaultColor;
    [SerializeField] private Vector3 positionDefault;
    [SerializeField] private Transform TransLeftWing;
    [SerializeField] private Transform TransRightWing;
    [SerializeField] private Vector3 angleWing1;
    [SerializeField] private Vector3 angleWing2;
    [SerializeField] private float secFlap;
    [SerializeField] private float secWait;
    [SerializeField] private float secMove;

    /// <summary>
    /// True when the next pass heads toward the negated default X; the same call that sets it also
    /// mirrors the sprite's X scale.
    /// </summary>
    private bool isDirectionLeft;

    private readonly string tweenID_flap = "BossWorld4Flap";
    private readonly string tweenID_move = "BossWorld4Move";

    public override void Init()
    {
        Camera.main.backgroundColor = backgroundDefaultColor;

        transform.position = positionDefault;

        TransLeftWing.rotation = Quaternion.identity;
        TransRightWing.rotation = Quaternion.identity;

        // Starting leftward means the first pass moves to the negated default X, e.g. a default X
        // of 6 sends the body to -6.
        SetDirectionLeft();
    }

    public override void InitTweenId()
    {

    }

    /// <summary>
    /// Killing both ids ends the cycle, because the next pass is only started from the move
    /// sequence's OnComplete.
    /// </summary>
    public override void StopAllDOTween()
    {
        DOTween.Kill(tweenID_flap);
        DOTween.Kill(tweenID_move);
    }

    public override void Move()
    {
        Sequence seqMove = DOTween.Sequence();
        seqMove.Append(Camera.main.DOColor(Color.black, 3f))
            .OnComplete(OnCompleteMove)
            .SetId(tweenID_move);

        Sequence seqFlap = DOTween.Sequence();
        seqFlap.SetId(tweenID_flap)
            .SetLoops(-1);

        if (isDirectionLeft)
        {
            seqMove.Append(transform.DOMoveX(-1f * positionDefault.x, secMove).SetEase(Ease.Linear));

            // The two wings take angleWing1 and angleWing2 in the opposite roles to the rightward
            // branch, then both return to zero rotation.
            seqFlap
                .Append(TransLeftWing.DORotate(angleWing1, secFlap))
                .Join(TransRightWing.DORotate(angleWing2, secFlap))
                .Append(TransLeftWing.DORotate(Vector3.zero, secFlap))
                .Join(TransRightWing.DORotate(Vector3.zero, secFlap))
                ;
        }
        else 
        {
            seqMove.Append(transform.DOMoveX(positionDefault.x, secMove).SetEase(Ease.Linear));

            seqFlap
                .Append(TransLeftWing.DORotate(angleWing2, secFlap))
                .Join(TransRightWing.DORotate(angleWing1, secFlap))
                .Append(TransLeftWing.DORotate(Vector3.zero, secFlap))
                .Join(TransRightWing.DORotate(Vector3.zero, secFlap))
                ;
        }

        seqMove.Append(Camera.main.DOColor(backgroundDefaultColor, 3f))
            .AppendInterval(secWait);
    }

    private void OnCompleteMove()
    {
        // The flap sequence loops forever, so it has to be killed before Move creates a new one,
        // or several loops would drive the same wings at once.
        DOTween.Kill(tweenID_flap);

        if (isDirectionLeft)
        {
            SetDirectionRight();
        }
        else 
        {
            SetDirectionLeft();
        }

        Move();
    }

    public override void StartEscape()
    {
    }

    private void SetDirectionLeft()
    {
        isDirectionLeft = true;
        transform.localScale = Vector3.one;
    }

    private void SetDirectionRight()
    {
        isDirectionLeft = false;
        transform.localScale = new Vector3(-1f, 1f, 1f);
    }
}
