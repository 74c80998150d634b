/*
 * Runs a boss whose state follows a light count. Lighting raises sumCount and brightens the camera
 * background, Darken lowers it, and reaching 16 triggers ChangeMode. Outside that mode, Move paces
 * the boss sideways at the player's height with flapping wings and flips direction after each
 * pass. ChangeMode fades the masks, exposes the weak point under another tag, then restores the
 * masks, zeroes the count, darkens the pedestals and resumes Move facing left. Three tween ids let
 * StopAllDOTween stop movement, background colour and wing flaps separately.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BossWorld4 : Boss
{
    [SerializeField]
    private Transform TransPlayerBody;
    [SerializeField]
    private BossDamagedPart objectWeakPoint;

    [SerializeField]
    private Transform TransWingLeft;
    [SerializeField]
    private Transform TransWingRight;
    [SerializeField]
    private Vector3 angleWing1;
    [SerializeField]
    private Vector3 angleWing2;
    [SerializeField]
    private float secWingFlap;

    [SerializeField]
    private SpriteRenderer[] arrayMask;
    [SerializeField]
    private BossWorld4Pedestal[] arrayLightPedestal;
    [SerializeField]
    private SpriteRenderer[] arrayFaces;



    [SerializeField]
    private Vector3 positionWaitDefault;

    [SerializeField]
    private float secMove;
    [SerializeField]
    private float secWait;
    [SerializeField]
    private float heightFloat;
    [SerializeField]
    private float heightFall;
    [SerializeField]
    private float secInterval;
    [SerializeField]
    private float heightOnCompleteChangeMode;


    private bool isDirectionLeft;
    private bool isLighting;
    /// <summary>
    /// Lightings minus darkenings; it sets the background grey level and triggers ChangeMode at 16.
    /// </summary>
    private int sumCount;


    private readonly string tweenID_colorChange = "backgroundColorChange";
    private readonly string tweenID_move = "BossWorld4Move";
    private readonly string tweenID_flap = "BossWingFlap";


    private void Start()
    {
    }

    /// <summary>
    /// Resets the background to black, the pedestals, the count, the position and the wings,
    /// restores full mask alpha and faces left.
    /// </summary>
    protected override void InitState()
    {
        isLighting = false;
        Camera.main.backgroundColor = Color.black;
        for (int i = 0; i < arrayLightPedestal.Length; i++)
            arrayLightPedestal[i].InitLightSphere();
        sumCount = 0;

        transform.position = positionWaitDefault;
        TransWingLeft.rotation = Quaternion.identity;
        TransWingRight.rotation = Quaternion.identity;
        for (int i = 0; i < arrayMask.Length; i++)
        {
            Color tmp = arrayMask[i].color;
            tmp.a = 1f;
            arrayMask[i].color = tmp;
        }

        SetDirectionLeft();
    }

    public override void StopAllDOTween()
    {
        DOTween.Kill(tweenID_move);
        DOTween.Kill(tweenID_colorChange);
        DOTween.Kill(tweenID_flap);
    }

    /// <summary>
    /// When isLighting is set, the call is retried one frame later through a coroutine instead of
    /// running now.
    /// </summary>
    public void Darken(int minusCount)
    {
        if (isLighting)
            StartCoroutine(CoroutineDarkenDelay(minusCount));
        else
        {
            DOTween.Kill(tweenID_colorChange);
            isLighting = true;
            sumCount -= minusCount;
            // Each channel is 0.0453125 per count with alpha 0. For example, sumCount 16 gives a
            // grey of 0.725, and 0 gives black.
            Color tmp = new Color(0.0453125f * sumCount, 0.0453125f * sumCount, 0.0453125f * sumCount, 0f);
            Camera.main.DOColor(tmp, 0.4f).SetId(tweenID_colorChange);
            isLighting = false;
        }
    }
    public void Lighting()
    {
        if (isLighting)
            StartCoroutine(CoroutineLightingDelay());
        else
        {
            DOTween.Kill(tweenID_colorChange);
            isLighting = true;
            sumCount++;
            Color tmp = new Color(0.0453125f * sumCount, 0.0453125f * sumCount, 0.0453125f * sumCount, 0f);
            Camera.main.DOColor(tmp, 0.4f).SetId(tweenID_colorChange);
            isLighting = false;
            // Only exactly 16 triggers the change, so further lightings past 16 do not start it
            // again.
            if (sumCount == 16)
                ChangeMode();
        }
    }
    private IEnumerator CoroutineLightingDelay()
    {
        yield return null;
        Lighting();
    }
    private IEnumerator CoroutineDarkenDelay(int minusCount)
    {
        yield return null;
        Darken(minusCount);
    }

    protected override void Move()
    {
        // Snaps to the player body's height at the start of every pass.
        transform.position = new Vector3(transform.position.x, TransPlayerBody.position.y, transform.position.z);

        Sequence seqWingFlap = DOTween.Sequence();
        // The flap loops forever until killed by its id in OnCompleteMove, OnCompleteChangeMode or
        // StopAllDOTween.
        seqWingFlap.SetLoops(-1).SetId(tweenID_flap);
        Sequence seqMove = DOTween.Sequence();
        // After secWait the boss moves. The inner tween's OnCompleteMove flips the direction
        // before the sequence's OnComplete calls Move again. With a default x of 6, a left pass
        // ends at -6 and a right pass back at 6.
        seqMove.AppendInterval(secWait).OnComplete(Move).SetId(tweenID_move);
        if (isDirectionLeft)
        {
            seqWingFlap.Append(TransWingLeft.DORotate(angleWing1, secWingFlap)).Join(TransWingRight.DORotate(angleWing2, secWingFlap))
                        .Append(TransWingLeft.DORotate(Vector3.zero, secWingFlap)).Join(TransWingRight.DORotate(Vector3.zero, secWingFlap));
            seqMove.Append(transform.DOMoveX(-1f * positionWaitDefault.x, secMove).SetEase(Ease.Linear).OnComplete(OnCompleteMove));
        }
        else
        {
            seqWingFlap.Append(TransWingLeft.DORotate(angleWing2, secWingFlap)).Join(TransWingRight.DORotate(angleWing1, secWingFlap))
                        .Append(TransWingLeft.DORotate(Vector3.zero, secWingFlap)).Join(TransWingRight.DORotate(Vector3.zero, secWingFlap));
            seqMove.Append(transform.DOMoveX(positionWaitDefault.x, secMove).SetEase(Ease.Linear).OnComplete(OnCompleteMove));
        }
    }
    private void OnCompleteMove()
    {
        DOTween.Kill(tweenID_flap);
        TransWingLeft.rotation = Quaternion.identity;
        TransWingRight.rotation = Quaternion.identity;
        if (isDirectionLeft)
            SetDirectionRight();
        else
            SetDirectionLeft();
    }

    /// <summary>
    /// Flaps are not killed here, so the wings keep flapping through the mode change. Indices 0 to
    /// 3 need at least four masks.
    /// </summary>
    private void ChangeMode()
    {
        DOTween.Kill(tweenID_move);
        objectWeakPoint.enabledDamagedPart = true;
        gameObject.tag = "TutorialEnemy";

        Sequence seq = DOTween.Sequence();
        seq.Append(arrayMask[0].DOFade(0f, 1f))
            .Join(arrayMask[1].DOFade(0f, 1f))
            .Join(arrayMask[2].DOFade(0f, 1f))
            .Join(arrayMask[3].DOFade(0f, 1f))
            .AppendInterval(0.5f).Append(transform.DOMoveY(heightFloat, (heightFloat - transform.position.y) * 0.125f).OnComplete(() => { transform.position = new Vector3(0f, transform.position.y, transform.position.z); }))
            .Append(transform.DOMoveY(heightFall, 3f)).AppendInterval(secInterval).Append(transform.DOMoveY(heightOnCompleteChangeMode, 1f))
            .Append(arrayMask[0].DOFade(1f, 1f))
            .Join(arrayMask[1].DOFade(1f, 1f))
            .Join(arrayMask[2].DOFade(1f, 1f))
            .Join(arrayMask[3].DOFade(1f, 1f).OnComplete(OnCompleteMaskFadeIn))
            .AppendInterval(1f).Append(transform.DOMoveY(heightFloat, 0.4f))
            .OnComplete(OnCompleteChangeMode).SetId(tweenID_move);
    }
    private void OnCompleteMaskFadeIn()
    {
        gameObject.tag = "Enemy";
        objectWeakPoint.enabledDamagedPart = false;
        // Subtracting the whole count brings sumCount to 0, so the background fades to black.
        Darken(sumCount);
        for (int i = 0; i < arrayLightPedestal.Length; i++)
            arrayLightPedestal[i].ChangeDarken();
    }
    private void OnCompleteChangeMode()
    {
        DOTween.Kill(tweenID_flap);
        TransWingLeft.rotation = Quaternion.identity;
        TransWingRight.rotation = Quaternion.identity;

        transform.position = positionWaitDefault;
        SetDirectionLeft();
        Move();
    }




    public override void StageFinishTween()
    {
        StopAllDOTween();
        TransWingLeft.rotation = Quaternion.identity;
        TransWingRight.rotation = Quaternion.identity;

        // The descent lasts one second per unit down to y = 0.5, so from y = 4.5 it takes 4 s. The
        // faces then fade together, which needs at least one face.
        float height = transform.position.y - 0.5f;
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOMoveY(0.5f, height)).AppendInterval(1.5f).Append(arrayFaces[0].DOFade(0f, 2f));
        for (int i = 1; i < arrayFaces.Length; i++)
            seq.Join(arrayFaces[i].DOFade(0f, 2f));
    }



    private void SetDirectionLeft()
    {
        isDirectionLeft = true;
        transform.localScale = Vector3.one;
    }
    private void SetDirectionRight()
    {
        isDirectionLeft = false;
        // A negative x scale mirrors the boss horizontally for rightward passes.
        transform.localScale = new Vector3(-1, 1, 1);
    }
}
