/*
 * Drives a boss through a repeating chain of DOTween sequences, where each step starts the next
 * from its OnComplete callback. Move sweeps the body sideways and back. MovePattern2 swings the
 * top and bottom parts in opposite directions. OnCompleteMovePattern2 then uses hp to choose
 * between returning to Move and running MovePattern3, which raises the dig parts. Each looping
 * sequence carries tweenID_move, so StopAllDOTween halts the chain at whatever step is running.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BossWorld3 : Boss
{
    [SerializeField]
    private GameObject GameObjectHeadLeftParts;
    [SerializeField]
    private GameObject GameObjectHeadRightParts;
    [SerializeField]
    private SpriteRenderer SprRenLeftEye;
    [SerializeField]
    private SpriteRenderer SprRenRightEye;
    [SerializeField]
    private SpriteRenderer SprRenMouth;
    [SerializeField]
    private Transform TransTopParts;
    [SerializeField]
    private Transform TransBottomParts;
    [SerializeField]
    private Transform[] arrayTransDigParts;
    [SerializeField]
    private Vector3 positionWaitDefault;
    [SerializeField]
    private float positionYDigPartsWaitDefault;
    [SerializeField]
    private float heightRise;
    [SerializeField]
    private float secRise;
    [SerializeField]
    private float secMove;
    [SerializeField]
    private float secDig;

    [SerializeField]
    private float secPartsMove;
    [SerializeField]
    private float heightDigPartsRise;
    [SerializeField]
    private float secDigPartsRise;



    private readonly string tweenID_move = "BossWorld3Move";




    /// <summary>
    /// Puts the body back at its waiting position with both head parts hidden and the top and
    /// bottom parts at local x = 0. Each dig part drops to positionYDigPartsWaitDefault and keeps
    /// its own x and z.
    /// </summary>
    protected override void InitState()
    {
        transform.position = positionWaitDefault;
        GameObjectHeadLeftParts.SetActive(false);
        GameObjectHeadRightParts.SetActive(false);
        TransTopParts.localPosition = new Vector3(0f, TransTopParts.localPosition.y, TransTopParts.localPosition.z);
        TransBottomParts.localPosition = new Vector3(0f, TransBottomParts.localPosition.y, TransBottomParts.localPosition.z);

        for (int i = 0; i < arrayTransDigParts.Length; i++)
            arrayTransDigParts[i].position = new Vector3(arrayTransDigParts[i].position.x, positionYDigPartsWaitDefault, arrayTransDigParts[i].position.z);

    }
    public override void StopAllDOTween()
    {
        DOTween.Kill(tweenID_move);
    }



    protected override void Move()
    {
        Sequence seq = DOTween.Sequence();
        // Rises, pauses, sweeps linearly to x = -7 and back to the default x, pauses again, then
        // drops to the default height before handing off to MovePattern2.
        seq.Append(transform.DOMoveY(heightRise, secRise)).AppendInterval(0.5f).Append(transform.DOMoveX(-7f, secMove).SetEase(Ease.Linear)).Append(transform.DOMoveX(positionWaitDefault.x, secMove).SetEase(Ease.Linear)).AppendInterval(0.5f).Append(transform.DOMoveY(positionWaitDefault.y, secDig))
                .OnComplete(MovePattern2).SetId(tweenID_move);
    }
    private void MovePattern2()
    {
        // Centring at x = 0 and hiding both head parts also clears any parts shown by the previous
        // branch.
        transform.position = new Vector3(0f, transform.position.y, transform.position.z);
        GameObjectHeadLeftParts.SetActive(false);
        GameObjectHeadRightParts.SetActive(false);

        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(1f)
            .Append(transform.DOLocalMoveY(5.5f, 3f))
            .Append(TransTopParts.DOLocalMoveX(-5f, secPartsMove).SetEase(Ease.Linear)).Join(TransBottomParts.DOLocalMoveX(5f, secPartsMove).SetEase(Ease.Linear))
            .Append(TransTopParts.DOLocalMoveX(5f, secPartsMove * 2f).SetEase(Ease.Linear)).Join(TransBottomParts.DOLocalMoveX(-5f, secPartsMove * 2f).SetEase(Ease.Linear))
            .Append(TransTopParts.DOLocalMoveX(-5f, secPartsMove * 2f).SetEase(Ease.Linear)).Join(TransBottomParts.DOLocalMoveX(5f, secPartsMove * 2f).SetEase(Ease.Linear))
            .Append(TransTopParts.DOLocalMoveX(0f, secPartsMove).SetEase(Ease.Linear)).Join(TransBottomParts.DOLocalMoveX(0f, secPartsMove).SetEase(Ease.Linear))
            .Append(transform.DOMoveY(positionWaitDefault.y, 1f))
            .AppendInterval(1f)
            .SetId(tweenID_move).OnComplete(OnCompleteMovePattern2);
    }
    private void OnCompleteMovePattern2()
    {
        // Above 325 hp the left head part is shown and the cycle restarts from Move. At or below
        // that, the body is centred and MovePattern3 runs instead.
        if (hp > 325f)
        {
            GameObjectHeadLeftParts.SetActive(true);

            transform.position = positionWaitDefault;
            Move();
        }
        else
        {
            transform.position = new Vector3(0f, transform.position.y, transform.position.z);
            MovePattern3();
        }
    }
    private void MovePattern3()
    {
        Sequence seq = DOTween.Sequence();
        // OnComplete is attached before the dig-part tweens are appended, yet it fires only once
        // the whole sequence ends, after the dig parts have risen and fallen.
        seq.Append(transform.DOMoveY(heightRise, secRise))
            .AppendInterval(1f)
            .Append(transform.DOMoveY(positionWaitDefault.y, secDig)).AppendInterval(0.5f).OnComplete(OnCompleteMovePattern3).SetId(tweenID_move);
        // Appending makes the dig parts rise one after another in array order. The drop below uses
        // Join, so they all fall together.
        for (int i = 0; i < arrayTransDigParts.Length; i++)
            seq.Append(arrayTransDigParts[i].DOMoveY(heightDigPartsRise, secDigPartsRise));
        seq.AppendInterval(0.4f).Append(arrayTransDigParts[0].DOMoveY(positionYDigPartsWaitDefault, secDig));
        for (int i = 1; i < arrayTransDigParts.Length; i++)
            seq.Join(arrayTransDigParts[i].DOMoveY(positionYDigPartsWaitDefault, secDig));
        seq.AppendInterval(0.5f);
    }
    private void OnCompleteMovePattern3()
    {
        transform.position = positionWaitDefault;

        GameObjectHeadLeftParts.SetActive(true);
        GameObjectHeadRightParts.SetActive(true);
        Move();
    }


    public override void StageFinishTween()
    {
        // Kills the move chain so it cannot restart. This sequence has no id, so StopAllDOTween
        // does not affect it. Index 0 needs at least one dig part.
        StopAllDOTween();
        Sequence seq = DOTween.Sequence();
        seq.Append(arrayTransDigParts[0].DOMoveY(positionYDigPartsWaitDefault, 0.4f));
        for (int i = 1; i < arrayTransDigParts.Length; i++)
            seq.Join(arrayTransDigParts[i].DOMoveY(positionYDigPartsWaitDefault, 0.4f));
        seq.Append(transform.DOMoveY(heightRise, 3f))
            .AppendInterval(1f)
            .Append(SprRenLeftEye.DOColor(Color.white, 1.5f))
            .Join(SprRenRightEye.DOColor(Color.white, 1.5f))
            .Join(SprRenMouth.DOColor(Color.white, 1.5f))
            .Append(SprRenLeftEye.DOFade(0f, 2f))
            .Join(SprRenRightEye.DOFade(0f, 2f))
            .Join(SprRenMouth.DOFade(0f, 2f));
    }
}
