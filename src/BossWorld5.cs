/*
 * Controls a boss made of a head, two side eyes and two hands that can be killed separately,
 * cycling through attack phases chosen by remaining hp. Move sends every living hand into Wait and
 * starts a coroutine that blocks until each hand is dead or flagged as finished. The chosen
 * pattern then runs, the same wait repeats, living hands return to mirrored default spots, and
 * Move restarts the cycle. moveCoroutine holds the latest phase coroutine so it can be stopped.
 * When both hands die, the head shakes, drops, rises again and the hands are revived.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BossWorld5 : Boss
{
    [Header("--- Head Param ---")]

    [SerializeField] private Vector3 positionDefault;

    [SerializeField] private float secWaitHeadFall;

    [SerializeField] private int numHeadShake;
    [SerializeField] private float secHeadShake;
    [SerializeField] private Vector3 angleHeadShake1;
    [SerializeField] private Vector3 angleHeadShake2;
    [SerializeField] private float secHeadFall;

    [Header("--- Side Eye Parram ---")]

    [SerializeField] private Transform TransLeftSideEye;
    [SerializeField] private Transform TransRightSideEye;

    [SerializeField] private float positionSideEyeDefault;
    [SerializeField] private float posYSideEyeTop;
    [SerializeField] private float posYSideEyeBottom;

    [Header("--- Hand Param ---")]

    [SerializeField] private BossWorld5Hand objectLefthand;
    [SerializeField] private Transform TransLeftHand;

    [SerializeField] private BossWorld5Hand objectRighthand;
    [SerializeField] private Transform TransRightHand;

    public Vector3 positionHandDefault;

    [SerializeField] private float secWait;

    [SerializeField] private float secMoveToPositionDefault;
    private WaitForSeconds waitForSec_MoveToPositionDefault;
    private WaitUntil waitUntile_MoveFinish;

    [Header("--- Other Param ---")]
    [SerializeField] private Transform TransEye;

    public bool isDeadLeftHand;
    public bool isDeadRightHand;
    public bool isMoveFinishLeftHand;
    public bool isMoveFinishRightHand;

    private Coroutine moveCoroutine;

    private readonly string tweenID_move = "BossWorld5Move";
    private readonly string tweenID_sideMove = "BossWorld5SideMove";
    private readonly string tweenID_diedHund = "BossDiedHand";

    void Awake()
    {
        // The wait objects are built once and reused by every phase coroutine; the seconds value
        // is taken here, so later changes to secMoveToPositionDefault do not change the pause.
        waitForSec_MoveToPositionDefault = new WaitForSeconds(secMoveToPositionDefault);

        waitUntile_MoveFinish = new WaitUntil(() => FinishWait());
    }

    protected override void InitState()
    {
        // Stopping the running phase coroutine keeps an old cycle from calling Move again after
        // the reset.
        if(moveCoroutine != null) 
        {
            StopCoroutine(moveCoroutine);
        }

        isDeadLeftHand = false;
        isDeadRightHand = false;

        transform.position = positionDefault;

        // Hands sit mirrored around x = 0: the left at the negated positionHandDefault.x and the
        // right at the positive value, each keeping its own z.
        TransLeftHand.position = new Vector3()
        {
            x = -1f * positionHandDefault.x,
            y = positionHandDefault.y,
            z = TransLeftHand.position.z
        };

        TransRightHand.position = new Vector3()
        {
            x = positionHandDefault.x,
            y = positionHandDefault.y,
            z = TransRightHand.position.z
        };

        objectLefthand.Init();
        objectRighthand.Init();

        TransLeftSideEye.localPosition = new Vector3()
        {
            x = TransLeftSideEye.localPosition.x,
            y = positionSideEyeDefault,
            z = TransLeftSideEye.localPosition.z
        };

        TransRightSideEye.localPosition = new Vector3()
        {
            x = TransRightSideEye.localPosition.x,
            y = positionSideEyeDefault,
            z = TransRightSideEye.localPosition.z
        };

        // The eye starts with zero height and opens to 1.25 over one second; StageFinishTween
        // closes it again.
        TransEye.localScale = new Vector3(1.25f, 0f, 1f);
        TransEye.DOScaleY(1.25f, 1f);
    }

    public override void StopAllDOTween()
    {
        DOTween.Kill(tweenID_move);
        DOTween.Kill(tweenID_sideMove);
        DOTween.Kill(tweenID_diedHund);

        objectLefthand.StopDOTween();
        objectRighthand.StopDOTween();
    }

    /// <summary>
    /// A dead hand is pulled back to its default spot and turned upside down, 180 degrees on z,
    /// while its flag makes every later phase skip it.
    /// </summary>
    public void DiedHand(bool isLeft)
    {
        Sequence seq = DOTween.Sequence();

        seq.SetId(tweenID_diedHund);
        
        if(isLeft) 
        {
            isDeadLeftHand = true;

            seq.Append(TransLeftHand.DOMove(new Vector3(-1f * positionHandDefault.x, positionHandDefault.y, TransLeftHand.position.z), secMoveToPositionDefault))
                .Join(TransLeftHand.DORotate(new Vector3(0, 0, 180), secMoveToPositionDefault));

        } 
        else 
        {
            isDeadRightHand = true;

            seq.Append(TransRightHand.DOMove(new Vector3(positionHandDefault.x, positionHandDefault.y, TransRightHand.position.z), secMoveToPositionDefault))
                .Join(TransRightHand.DORotate(new Vector3(0, 0, 180), secMoveToPositionDefault));
        }

        // The head falls only when both hands are dead and a phase coroutine has been started;
        // stopping that coroutine first keeps the cycle from resuming while the fall plays.
        if(isDeadLeftHand && isDeadRightHand) 
        {
            if(moveCoroutine != null) 
            {
                StopCoroutine(moveCoroutine);
                FallHead();
            }
        }
    }

    private void FallHead()
    {
        Sequence seqSideMove = DOTween.Sequence();
        seqSideMove
            .Append(TransLeftSideEye.DOLocalMoveY(positionSideEyeDefault, 0.4f))
            .Join(TransRightSideEye.DOLocalMoveY(positionSideEyeDefault, 0.4f))
            .SetId(tweenID_sideMove);

        Sequence seq = DOTween.Sequence();

        seq
            .SetId(tweenID_move)
            .AppendInterval(secWaitHeadFall);

        // Each shake swings to angleHeadShake1, then takes twice as long to reach angleHeadShake2,
        // e.g. numHeadShake 2 and secHeadShake 0.1 give 0.6 s of swinging plus 0.1 s to level out.
        for(int i=0; i < numHeadShake; i++)
        {
            seq
                .Append(transform.DORotate(angleHeadShake1, secHeadShake).SetEase(Ease.Linear))
                .Append(transform.DORotate(angleHeadShake2, 2f * secHeadShake).SetEase(Ease.Linear))
                ;
        }

        // After levelling, the head drops to y = 0.5 and stays there three seconds, then rises
        // back while the flipped hands turn upright.
        seq
            .Append(transform.DORotate(Vector3.zero, secHeadShake).SetEase(Ease.Linear))
            .AppendInterval(0.5f * secWaitHeadFall)
            .Append(transform.DOMoveY(0.5f, secHeadFall))
            .AppendInterval(3f)
            .Append(transform.DOMoveY(positionDefault.y, 0.4f))
            .Join(TransLeftHand.DORotate(Vector3.zero, 0.4f))
            .Join(TransRightHand.DORotate(Vector3.zero, 0.4f))
            .OnComplete(OnCompleteFall);
    }

    /// <summary>
    /// Clearing the dead flags before Move lets both hands take part in the next cycle.
    /// </summary>
    private void OnCompleteFall()
    {
        isDeadLeftHand = false;
        isDeadRightHand = false;

        objectLefthand.Init();
        objectRighthand.Init();

        Move();
    }

    protected override void Move()
    {
        Sequence seqSideMove = DOTween.Sequence();
        seqSideMove 
            .Append(TransLeftSideEye.DOLocalMoveY(positionSideEyeDefault, 0.4f))
            .Join(TransRightSideEye.DOLocalMoveY(positionSideEyeDefault, 0.4f))
            .SetId(tweenID_sideMove);

        // Only living hands get their finish flag cleared and a Wait call; a dead hand already
        // counts as finished in FinishWait.
        if(!isDeadLeftHand) 
        {
            isMoveFinishLeftHand = false;
            objectLefthand.Wait(secWait);
        }

        if(!isDeadRightHand) 
        {
            isMoveFinishRightHand = false;
            objectRighthand.Wait(secWait);
        }
        
        moveCoroutine = StartCoroutine(CoroutineWait());
    }

    IEnumerator CoroutineWait()
    {
        yield return waitUntile_MoveFinish;

        // The thresholds are strict: hp 401 picks pattern 1, hp 400 picks pattern 2, and hp 200 or
        // below picks pattern 3.
        if (hp > 400f)
        {
            MovePattern1();
        }
        else if (hp > 200f)
        {
            MovePattern2();
        }
        else 
        {
            MovePattern3();
        }
    }

    private void MovePattern1()
    {
        if(!isDeadLeftHand) 
        {
            isMoveFinishLeftHand = false;
            objectLefthand.MovePattern1(0f,
                new Vector3(-7f, 4f, TransLeftHand.position.z), 3);
        }

        if(!isDeadRightHand) 
        {
            isMoveFinishRightHand = false;
            objectRighthand.MovePattern1(0.8f,
                new Vector3(-3.5f, 4f, TransRightHand.position.z), 2);
        }

        // Each pattern ends by starting CoroutineFinishMove, which waits for the hands again and
        // then sends them home.
        moveCoroutine = StartCoroutine(CoroutineFinishMove());
    }

    private void MovePattern2()
    {
        if(!isDeadLeftHand) 
        {
            isMoveFinishLeftHand = false;
            objectLefthand.MovePattern2(2f);
        }

        if(!isDeadRightHand) 
        {
            isMoveFinishRightHand = false;
            objectRighthand.MovePattern2(2f);
        }

        moveCoroutine = StartCoroutine(CoroutineFinishMove());
    }

    private void MovePattern3()
    {
        Sequence seqSideMove = DOTween.Sequence();
        seqSideMove.SetId(tweenID_sideMove);

        // Random.Range with int bounds excludes the upper bound, so this is an even choice between
        // 0 and 1; the side eyes go to the top or the bottom and both hands get the matching flag.
        if(UnityEngine.Random.Range(0,2) == 1)
        {
            seqSideMove 
                .Append(TransLeftSideEye.DOLocalMoveY(posYSideEyeTop, 1f))
                .Join(TransRightSideEye.DOLocalMoveY(posYSideEyeTop, 1f));

            if(!isDeadLeftHand) 
            {
                isMoveFinishLeftHand = false;
                objectLefthand.MovePattern3(3f, true);
            }

            if(!isDeadRightHand) 
            {
                isMoveFinishRightHand = false;
                objectRighthand.MovePattern3(3f, true);
            }
        } 
        else 
        {
            seqSideMove 
                .Append(TransLeftSideEye.DOLocalMoveY(posYSideEyeBottom, 1f))
                .Join(TransRightSideEye.DOLocalMoveY(posYSideEyeBottom, 1f));

            if(!isDeadLeftHand) 
            {
                isMoveFinishLeftHand = false;
                objectLefthand.MovePattern3(3f, false);
            }

            if(!isDeadRightHand) 
            {
                isMoveFinishRightHand = false;
                objectRighthand.MovePattern3(3f, false);
            }
        }

        moveCoroutine = StartCoroutine(CoroutineFinishMove());
    }

    IEnumerator CoroutineFinishMove()
    {
        yield return waitUntile_MoveFinish;

        // Dead hands stay where DiedHand put them, and only living hands tween home; the cached
        // pause lasts as long as that tween before Move starts the next cycle.
        if (!isDeadLeftHand)
        {
            TransLeftHand.DOMove(new Vector3(-1f * positionHandDefault.x, positionHandDefault.y, TransLeftHand.position.z), secMoveToPositionDefault);
        }

        if (!isDeadRightHand)
        {
            TransRightHand.DOMove(new Vector3(positionHandDefault.x, positionHandDefault.y, TransRightHand.position.z), secMoveToPositionDefault);
        }

        yield return waitForSec_MoveToPositionDefault;
        Move();
    }

    private bool FinishWait()
    {
        // True once each side is either dead or flagged finished, so with both hands dead it
        // passes at once.
        if ((isDeadLeftHand || isMoveFinishLeftHand) && (isDeadRightHand || isMoveFinishRightHand))
        {
            return true;
        }

        return false;
    }

    public override void StageFinishTween()
    {
        StopAllDOTween();

        // Rise time grows with the gap, e.g. from y 0.5 to a default of 3.5 the 3 units take 2.25
        // s.
        float distance = positionDefault.y - transform.position.y;

        Sequence seqLast = DOTween.Sequence();

        seqLast
            .AppendInterval(1f)
            .Append(transform.DOMoveY(positionDefault.y, distance * 0.75f))
            .AppendInterval(1)
            .Append(TransEye.DOScaleY(0f, 3f));
    }
}
