/*
 * Runs a boss fight as a chain of DOTween sequences. Move drops a small object, raises the boss to
 * ground height, then calls SelectAtackMode. Each of the four attack sequences ends by calling
 * SelectAtackMode again, so the attacks loop until their tweens are killed, and the same mode
 * never runs twice in a row. Tweens are grouped by string IDs so that InitState, StopAllDOTween
 * and the attacks can stop a whole group at once. Several OnComplete and OnPlay callbacks snap arm
 * or beam positions between tween steps, so the order of steps within each sequence matters.
 * StageFinishTween stops every group and plays a collapse before switching to the ending scene.
 */
using UnityEngine;
using DG.Tweening;

public class BossWorld7 : Boss {
    [Header("--- Small Boss Param ---")]
    [SerializeField] private Transform TransSmallBoss = null;
    /// <summary>
    /// World y given to TransSmallBoss on reset. Its x is forced to 0 and its z to -4.
    /// </summary>
    [SerializeField] private float heightSmallBossDefault = 0f;
    /// <summary>
    /// Duration of the small object's linear fall to world y -3 in Move.
    /// </summary>
    [SerializeField] private float secSmallBossFall = 0f;

    [Header("--- Boss Param ---")]
    [SerializeField] private Vector3 positionDefault;
    [SerializeField] private float heightGroundOn = 0f;
    [SerializeField] private float secRise = 0f;
    [SerializeField] private float heightJump = 0f;
    /// <summary>
    /// Every DOJump in this class uses this height with one bounce over secJump seconds, eased by
    /// CustomAnimationCurve.
    /// </summary>
    [SerializeField] private float secJump = 0f;
    [SerializeField] private AnimationCurve CustomAnimationCurve = null;

    [Header("--- Body Param ---")]
    [SerializeField] private Transform TransBody = null;
    /// <summary>
    /// StartBodyEyesTween pulses these two eye groups in opposite phase, swapping between
    /// Vector3.one and scaleBodyEyesSmall.
    /// </summary>
    [SerializeField] private Transform[] arrayTransBigEye;
    [SerializeField] private Transform[] arrayTransSmallEye;
    [SerializeField] private Transform[] arrayTransBeak;
    [SerializeField] private Vector3 scaleBodyEyesSmall;
    [SerializeField] private float secBodyEyesChangeScale = 0f;
    /// <summary>
    /// The idle bob moves the body this far below its local y of 0. Each leg of the bob takes
    /// secWait.
    /// </summary>
    [SerializeField] private float heightWaitUnder = 0f;
    [SerializeField] private float secWait = 0f;

    [Header("--- Arm Param ---")]
    [SerializeField] private Transform TransLeftArm = null;
    /// <summary>
    /// InitState restores this full rest position. Attacks 2 and 3 restore only its y, so their x
    /// changes must cancel out on their own.
    /// </summary>
    [SerializeField] private Vector3 localPositionLeftArmDefault;
    [SerializeField] private Transform TransRightArm = null;
    [SerializeField] private Vector3 localPositionRightArmDefault;
    /// <summary>
    /// Time for each 180 degree step of the arm spin, so a full turn takes twice this.
    /// </summary>
    [SerializeField] private float secArmTurn = 0f;

    [Header("--- Position ---")]
    [SerializeField] private float positionXRightEnd = 0f;

    [Header("--- Atack Mode 1 ---")]
    [SerializeField] private float secMoveAtackMode1 = 0f;

    [Header("--- Atack Mode 2 ---")]
    [SerializeField] private float angleReadyThrowing = 0f;
    [SerializeField] private float secReadyThrowing = 0f;
    [SerializeField] private float angleStartThrowing = 0f;
    [SerializeField] private float secStartThrowing = 0f;
    /// <summary>
    /// The thrown arm flies to world x at minus or plus this value, and then back to the opposite
    /// sign.
    /// </summary>
    [SerializeField] private float positionXFlyingTarget = 0f;
    [SerializeField] private float secFlyingArm = 0f;

    [Header("--- Atack Mode 3 ---")]
    [SerializeField] private float angleReadyFloat = 0f;
    [SerializeField] private float secReadyFloat = 0f;
    [SerializeField] private float heightScreenOutsideTop = 0f;
    [SerializeField] private float heightScreenOutsideBottom = 0f;
    /// <summary>
    /// Local x distance that the Outside/Inside helpers shift an arm by in attack 3.
    /// </summary>
    [SerializeField] private float widthInsideAndOutside = 0f;
    [SerializeField] private float secFallAndFloat = 0f;
    
    [Header("--- Atack Mode 4 ---")]
    [SerializeField] private Color colorMoon;
    [SerializeField] private SpriteRenderer SprRenMoon = null;
    [SerializeField] private SpriteRenderer SprRenLeftEye = null;
    [SerializeField] private SpriteRenderer SprRenRightEye = null;
    [SerializeField] private SpriteRenderer SprRenBeak = null;
    [SerializeField] private Transform TransBeam = null;
    [SerializeField] private float heightBodyScreenOutsideTop = 0f;
    [SerializeField] private float scaleBeamChangedY = 0f;
    [SerializeField] private float secChangeScaleY = 0f;
    [SerializeField] private float scaleBeamChangedX = 0f;
    [SerializeField] private float secChangeScaleX = 0f;
    [SerializeField] private float positionXBeam = 0f;
    /// <summary>
    /// Pause between growing the beam's height and widening it, in each of the three beam bursts.
    /// </summary>
    [SerializeField] private float secIntervalFire = 0f;

    [SerializeField] private float secFall = 0f;

    /// <summary>
    /// Holds 0 after a reset, so any mode from 1 to 4 may come first. Each attack sets it before
    /// building its sequence.
    /// </summary>
    private int beforeAtackMode = 0;

    /// <summary>
    /// DOTween.Kill(id) stops every tween carrying that id. tweenID_move is shared by Move and all
    /// four attack sequences, so killing it ends the attack loop.
    /// </summary>
    private readonly string tweenID_move = "BossWorld7Move";
    private readonly string tweenID_wait = "BossWorld7Wait";
    private readonly string tweenID_armTurn = "BossWorld7ArmTurn";
    private readonly string tweenID_eyes = "BossWorld7Eyes";
    
    void Start() {
        // Seeds Unity's random generator from the tick count so the attack order differs between
        // runs.
        UnityEngine.Random.InitState(System.Environment.TickCount);
    }

    protected override void InitState() {
        beforeAtackMode = 0;
        // The wait loop repeats forever, so it is killed here before a new one is built; otherwise
        // two bobbing loops would run at once.
        DOTween.Kill(tweenID_wait);
        // Stops any arm spin and resets both arms to identity world rotation before their
        // positions are restored.
        StopArmsTurn();

        TransLeftArm.localPosition = localPositionLeftArmDefault;
        TransRightArm.localPosition = localPositionRightArmDefault;
        TransBody.localPosition = Vector3.zero;
        transform.position = positionDefault;
        TransSmallBoss.position = new Vector3(0f, heightSmallBossDefault, -4f);

        SprRenMoon.color = colorMoon;
        SprRenLeftEye.color = colorMoon;
        SprRenRightEye.color = colorMoon;
        SprRenBeak.color = colorMoon;

        // Parks the beam at x 0 with zero height so it stays invisible until attack 4 grows it.
        SetPositionBeamFirst();
        StartBodyEyesTween();

        DOTween.Sequence()
        .Append(
            TransBody.DOLocalMoveY(TransBody.localPosition.y - heightWaitUnder, secWait)
            .SetEase(Ease.Linear)
        )
        .Append(
            TransBody.DOLocalMoveY(TransBody.localPosition.y, secWait)
            .SetEase(Ease.Linear)
        )
        .SetLoops(-1)
        .SetId(tweenID_wait);
    }

    /// <summary>
    /// Sets the starting scales, then builds a two-phase loop. First the big eyes shrink while the
    /// small eyes grow, then the reverse. arrayTransBigEye must hold at least one element, because
    /// element 0 opens each phase.
    /// </summary>
    private void StartBodyEyesTween() {
        for (int i = 0; i < arrayTransBigEye.Length; i++) {
            arrayTransBigEye[i].localScale = Vector3.one;
        }

        for (int i = 0; i < arrayTransSmallEye.Length; i++) {
            arrayTransSmallEye[i].localScale = scaleBodyEyesSmall;
        }

        Sequence sequence = DOTween.Sequence();

        // Append starts a new step, and the Join calls after it run in parallel with that step.
        sequence.Append(
            arrayTransBigEye[0].DOScale(scaleBodyEyesSmall, secBodyEyesChangeScale)
        );

        for (int i = 1; i < arrayTransBigEye.Length; i++) {
            sequence.Join(
                arrayTransBigEye[i].DOScale(scaleBodyEyesSmall, secBodyEyesChangeScale)
            );
        }

        for (int i = 0; i < arrayTransSmallEye.Length; i++) {
            sequence.Join(
                arrayTransSmallEye[i].DOScale(Vector3.one, secBodyEyesChangeScale)
            );
        }

        sequence.Append(
            arrayTransBigEye[0].DOScale(Vector3.one, secBodyEyesChangeScale)
        );

        for (int i = 1; i < arrayTransBigEye.Length; i++) {
            sequence.Join(
                arrayTransBigEye[i].DOScale(Vector3.one, secBodyEyesChangeScale)
            );
        }

        for (int i = 0; i < arrayTransSmallEye.Length; i++) {
            sequence.Join(
                arrayTransSmallEye[i].DOScale(scaleBodyEyesSmall, secBodyEyesChangeScale)
            );
        }

        sequence
        .SetId(tweenID_eyes)
        .SetLoops(-1);
    }

    /// <summary>
    /// Only kills the tweens; transforms stay wherever the tweens left them.
    /// </summary>
    public override void StopAllDOTween() {
        DOTween.Kill(tweenID_move);
        DOTween.Kill(tweenID_wait);
        DOTween.Kill(tweenID_armTurn);
        DOTween.Kill(tweenID_eyes);
    }

    /// <summary>
    /// The small object falls, there is a 1 second pause, and the boss rises to heightGroundOn.
    /// After another 0.5 seconds the attack loop starts.
    /// </summary>
    protected override void Move() {
        DOTween.Sequence()
        .Append(
            TransSmallBoss.DOMoveY(-3f, secSmallBossFall)
            .SetEase(Ease.Linear)
        )
        .AppendInterval(1f)
        .Append(
            transform.DOMoveY(heightGroundOn, secRise)
            .SetEase(Ease.Linear)
        ).AppendInterval(0.5f)
        .OnComplete(SelectAtackMode)
        .SetId(tweenID_move);
    }

    private void SelectAtackMode() {
        // The integer Range excludes its maximum, so this yields 1 to 4. The reroll always
        // finishes, because only one of the four values is excluded, and on the first call nothing
        // is excluded since beforeAtackMode is 0.
        int atackMode = UnityEngine.Random.Range(1, 5);
        while (atackMode == beforeAtackMode) {
            atackMode = UnityEngine.Random.Range(1, 5);
        }

        switch (atackMode) {
            case 1: AtackMode1();
            break;
            case 2: AtackMode2();
            break;
            case 3: AtackMode3();
            break;
            case 4: AtackMode4();
            break;
            default: Debug.Log("error");
            break;
        }
    }

    /// <summary>
    /// The boss jumps to one side, waits 0.5 seconds and slides back to x 0 with its arms spinning.
    /// It then straightens the arms and repeats the jump and slide from the opposite side.
    /// </summary>
    private void AtackMode1() {
        beforeAtackMode = 1;

        Sequence sequence = DOTween.Sequence();

        int randomSide = UnityEngine.Random.Range(0, 2);
        // Keeps the current z and uses ground height. For example, positionXRightEnd 6 gives
        // targets at x 6 and x -6.
        Vector3 positionLeftJump = new Vector3(positionXRightEnd, heightGroundOn, transform.position.z);
        Vector3 positionRightJump = positionLeftJump;
        positionRightJump.x = -1 * positionRightJump.x;

        if (randomSide == 0) {
            sequence.Append(
                transform.DOJump(positionLeftJump, heightJump, 1, secJump)
                .SetEase(CustomAnimationCurve)
            );
        }
        else {
            sequence.Append(
                transform.DOJump(positionRightJump, heightJump, 1, secJump)
                .SetEase(CustomAnimationCurve)
            );
        }

        // OnPlay starts the spin when this slide begins inside the sequence. OnComplete kills the
        // spin, which leaves the arms at an arbitrary angle, so the next step rotates them back to
        // zero over 0.4 seconds.
        sequence.AppendInterval(0.5f)
        .Append(
            transform.DOMoveX(0f, secMoveAtackMode1)
            .SetEase(Ease.Linear)
            .OnPlay(StartArmsTurn)
            .OnComplete(() => { DOTween.Kill(tweenID_armTurn); })
        ).Append(
            TransLeftArm.DORotate(Vector3.zero, 0.4f)
        ).Join(
            TransRightArm.DORotate(Vector3.zero, 0.4f)
        );

        // Picks the target opposite to the first jump, so the boss crosses the whole arena.
        if (randomSide == 0) {
            sequence.Append(
                transform.DOJump(positionRightJump, heightJump, 1, secJump)
                .SetEase(CustomAnimationCurve)
            );
        }
        else {
            sequence.Append(
                transform.DOJump(positionLeftJump, heightJump, 1, secJump)
                .SetEase(CustomAnimationCurve)
            );
        }

        sequence.AppendInterval(0.5f)
        .Append(
            transform.DOMoveX(0f, secMoveAtackMode1)
            .SetEase(Ease.Linear)
            .OnPlay(StartArmsTurn)
            .OnComplete(() => { DOTween.Kill(tweenID_armTurn); })
        ).Append(
            TransLeftArm.DORotate(Vector3.zero, 0.4f)
        ).Join(
            TransRightArm.DORotate(Vector3.zero, 0.4f)
        ).AppendInterval(0.75f)
        .OnComplete(SelectAtackMode)
        .SetId(tweenID_move);
    }

    // 反射攻撃
    private void AtackMode2() {
        // The boss jumps to one side and throws the arm on that side across the arena and back,
        // then jumps back to the centre. The left and right branches mirror each other, with
        // negated angles and x targets.
        beforeAtackMode = 2;

        Sequence sequence = DOTween.Sequence();

        int randomSide = UnityEngine.Random.Range(0, 2);
        Vector3 positionLeftJump = new Vector3(positionXRightEnd, heightGroundOn, transform.position.z);
        Vector3 positionRightJump = positionLeftJump;
        positionRightJump.x = -1 * positionRightJump.x;

        // 左腕を飛ばす場合
        if (randomSide == 0) {
            // The left arm winds up with negative angles and first flies toward negative x.
            // FirstChangeHeightBoomerangLeftArm then drops it to world y 1, and after 2 seconds it
            // returns 0.2 seconds slower. SecondChangeHeightBoomerangLeftArm puts it back at its
            // default local x.
            sequence.Append(
                transform.DOJump(positionLeftJump, heightJump, 1, secJump)
                .SetEase(CustomAnimationCurve)
            ).AppendInterval(1.5f)
            .Append(
                TransLeftArm.DORotate(new Vector3(0f, 0f, -1 * angleReadyThrowing), secReadyThrowing)
            ).Append(
                TransLeftArm.DORotate(new Vector3(0f, 0f, -1 * angleStartThrowing), secStartThrowing)
                .SetEase(Ease.InCubic)
            ).Append(
                TransLeftArm.DOMoveX(-1 * positionXFlyingTarget, secFlyingArm)
                .SetEase(Ease.Linear)
                .OnComplete(FirstChangeHeightBoomerangLeftArm)
            ).AppendInterval(2f)
            .Append(
                TransLeftArm.DOMoveX(positionXFlyingTarget, secFlyingArm + 0.2f)
                .SetEase(Ease.Linear)
                .OnComplete(SecondChangeHeightBoomerangLeftArm)
            ).AppendInterval(1f)
            .Append(
                TransLeftArm.DOLocalMoveY(localPositionLeftArmDefault.y, 0.4f)
            ).Append(
                TransLeftArm.DORotate(Vector3.zero, 0.4f)
            );
        }
        // 右腕を飛ばす場合
        else {
            // Mirror of the left branch: positive angles, with the first flight toward positive x.
            sequence.Append(
                transform.DOJump(positionRightJump, heightJump, 1, secJump)
                .SetEase(CustomAnimationCurve)
            ).AppendInterval(1.5f)
            .Append(
                TransRightArm.DORotate(new Vector3(0f, 0f, angleReadyThrowing), secReadyThrowing)
            ).Append(
                TransRightArm.DORotate(new Vector3(0f, 0f, angleStartThrowing), secStartThrowing)
                .SetEase(Ease.InCubic)
            ).Append(
                TransRightArm.DOMoveX(positionXFlyingTarget, secFlyingArm)
                .SetEase(Ease.Linear)
                .OnComplete(FirstChangeHeightBoomerangRightArm)
            ).AppendInterval(2f)
            .Append(
                TransRightArm.DOMoveX(-1 * positionXFlyingTarget, secFlyingArm + 0.2f)
                .SetEase(Ease.Linear)
                .OnComplete(SecondChangeHeightBoomerangRightArm)
            ).AppendInterval(1f)
            .Append(
                TransRightArm.DOLocalMoveY(localPositionRightArmDefault.y, 0.4f)
            ).Append(
                TransRightArm.DORotate(Vector3.zero, 0.4f)
            );
        }

        // Returns to x 0 at ground height before the next attack is chosen.
        sequence.Append(
            transform.DOJump(new Vector3(0f, heightGroundOn, transform.position.z), heightJump, 1, secJump)
            .SetEase(CustomAnimationCurve)
        ).AppendInterval(0.75f)
        .OnComplete(SelectAtackMode)
        .SetId(tweenID_move);
    }

    // 閉じて開く攻撃
    private void AtackMode3() {
        // Both arms tilt and rise to world y heightScreenOutsideTop. There they are shifted
        // outward, then make two fall-and-rise cycles: they fall in the outer lane, shift inward
        // at the bottom, rise in the inner lane, and shift outward again at the top.
        beforeAtackMode = 3;

        Sequence sequence = DOTween.Sequence();
        sequence.Append(
            TransLeftArm.DORotate(new Vector3(0f, 0f, -1 * angleReadyFloat), secReadyFloat)
        ).Join(
            TransRightArm.DORotate(new Vector3(0f, 0f, angleReadyFloat), secReadyFloat)
        ).Append(
            TransLeftArm.DOMoveY(heightScreenOutsideTop, 0.4f)
            .OnComplete(OutsideChangePositionXLeftArm)
        ).Join(
            TransRightArm.DOMoveY(heightScreenOutsideTop, 0.4f)
            .OnComplete(OutsideChangePositionXRightArm)
        );

        // Each extra cycle adds about 2 × (1 + secFallAndFloat) seconds. Each cycle adds one
        // inward and one outward shift, so the count never changes the net offset.
        int loopNum = 2;
        for (int i = 0; i < loopNum; i++) {
            sequence.AppendInterval(1f)
            .Append(
                TransLeftArm.DOMoveY(heightScreenOutsideBottom, secFallAndFloat)
                .OnComplete(InsideChangePositionXLeftArm)
            ).Join(
                TransRightArm.DOMoveY(heightScreenOutsideBottom, secFallAndFloat)
                .OnComplete(InsideChangePositionXRightArm)
            ).AppendInterval(1f)
            .Append(
                TransLeftArm.DOMoveY(heightScreenOutsideTop, secFallAndFloat)
                .OnComplete(OutsideChangePositionXLeftArm)
            ).Join(
                TransRightArm.DOMoveY(heightScreenOutsideTop, secFallAndFloat)
                .OnComplete(OutsideChangePositionXRightArm)
            );
        }

        // The arms carry exactly one outward shift at this point, and this OnPlay removes it
        // before they drop. With width 2 and left local x -3, the x goes -5, -3, -5, -3, -5, and
        // back to -3.
        sequence.AppendInterval(1f)
        .Append(
            TransLeftArm.DOLocalMoveY(localPositionLeftArmDefault.y, 0.4f)
            .OnPlay(InsideChangePositionXLeftArm)
        ).Join(
            TransRightArm.DOLocalMoveY(localPositionRightArmDefault.y, 0.4f)
            .OnPlay(InsideChangePositionXRightArm)
        ).Append(
            TransLeftArm.DORotate(Vector3.zero, 0.4f)
        ).Join(
            TransRightArm.DORotate(Vector3.zero, 0.4f)
        ).AppendInterval(0.75f)
        .OnComplete(SelectAtackMode)
        .SetId(tweenID_move);
    }

    // ビーム攻撃
    private void AtackMode4() {
        // The boss tilts its arms and flies up with InExpo easing. Its colours then swap: the eyes
        // and beak darken, then the moon darkens while they return to colorMoon. Three beam bursts
        // follow before the colours are restored, the boss falls back and the arms straighten.
        beforeAtackMode = 4;

        // A zero y scale makes the first burst grow from nothing. The x scale of 10 is what each
        // burst begins its widening from.
        TransBeam.localScale = new Vector3(10f, 0f, 1f);

        Sequence sequence = DOTween.Sequence();

        sequence.Append(
            TransRightArm.DORotate(new Vector3(0f, 0f, angleReadyFloat), 0.4f)
        ).Join(
            TransLeftArm.DORotate(new Vector3(0f, 0f, -1 * angleReadyFloat), 0.4f)
        ).Append(
            transform.DOMoveY(heightBodyScreenOutsideTop, 1.6f)
            .SetEase(Ease.InExpo)
        ).AppendInterval(1.5f)
        .Append(
            SprRenBeak.DOColor(Color.black, 1f)
        ).Join(
            SprRenLeftEye.DOColor(Color.black, 1f)
        ).Join(
            SprRenRightEye.DOColor(Color.black, 1f)
        ).AppendInterval(0.5f)
        .Append(
            SprRenMoon.DOColor(Color.black, 1.5f)
        ).Join(
            SprRenLeftEye.DOColor(colorMoon, 1.5f)
        ).Join(
            SprRenRightEye.DOColor(colorMoon, 1.5f)
        ).Join(
            SprRenBeak.DOColor(colorMoon, 1.5f)
        ).AppendInterval(2f)
        .Append(
            TransBeam.DOScaleY(scaleBeamChangedY, secChangeScaleY)
            .SetEase(Ease.Linear)
        ).AppendInterval(secIntervalFire)
        .Append(
            TransBeam.DOScaleX(scaleBeamChangedX, secChangeScaleX)
            .SetEase(Ease.OutExpo)
        ).AppendInterval(1f)
        .Append(
            TransBeam.DOScaleX(0f, 0.4f)
            .SetEase(Ease.Linear)
            .OnComplete(SetPositionBeamSecond)
        ).AppendInterval(2f) // ここから第2部のビーム攻撃
        .Append(
            TransBeam.DOScaleY(scaleBeamChangedY, secChangeScaleY)
            .SetEase(Ease.Linear)
        ).AppendInterval(secIntervalFire)
        .Append(
            TransBeam.DOScaleX(scaleBeamChangedX, secChangeScaleX)
            .SetEase(Ease.OutExpo)
        ).AppendInterval(1f)
        .Append(
            TransBeam.DOScaleX(0f, 0.4f)
            .SetEase(Ease.Linear)
            .OnComplete(SetPositionBeamThird)
        ).AppendInterval(2f) // ここから第3部のビーム攻撃
        .Append(
            TransBeam.DOScaleY(scaleBeamChangedY, secChangeScaleY)
            .SetEase(Ease.Linear)
        ).AppendInterval(secIntervalFire)
        .Append(
            TransBeam.DOScaleX(scaleBeamChangedX, secChangeScaleX)
            .SetEase(Ease.OutExpo)
        ).AppendInterval(1f)
        .Append(
            TransBeam.DOScaleX(0f, 0.4f)
            .SetEase(Ease.Linear)
            .OnComplete(SetPositionBeamFirst)
        ).AppendInterval(0.5f)
        .Append(
            SprRenMoon.DOColor(colorMoon, 1.5f)
        ).AppendInterval(0.5f)
        .Append(
            transform.DOMoveY(heightGroundOn, secFall)
        ).AppendInterval(5f)
        .Append(
            TransRightArm.DORotate(Vector3.zero, 0.4f)
        ).Join(
            TransLeftArm.DORotate(Vector3.zero, 0.4f)
        ).AppendInterval(0.75f)
        .OnComplete(SelectAtackMode)
        .SetId(tweenID_move);
    }

    /// <summary>
    /// Each callback resets the beam to zero height and moves only its world x, keeping y and z.
    /// For example, positionXBeam 4 gives bursts at x 0, -4 and 4, and the last callback puts the
    /// beam back at 0 for the next attack 4.
    /// </summary>
    private void SetPositionBeamSecond() {
        TransBeam.localScale = new Vector3(10f, 0f, 1f);
        TransBeam.position = new Vector3(-1 * positionXBeam, TransBeam.position.y, TransBeam.position.z);
    }

    private void SetPositionBeamThird() {
        TransBeam.localScale = new Vector3(10f, 0f, 1f);
        TransBeam.position = new Vector3(positionXBeam, TransBeam.position.y, TransBeam.position.z);
    }

    private void SetPositionBeamFirst() {
        TransBeam.localScale = new Vector3(10f, 0f, 1f);
        TransBeam.position = new Vector3(0f, TransBeam.position.y, TransBeam.position.z);
    }

    /// <summary>
    /// Outward means -x for the left arm and +x for the right arm, in local space. Calls must pair
    /// up, or the arms drift further on every attack 3.
    /// </summary>
    private void OutsideChangePositionXLeftArm() {
        TransLeftArm.localPosition = new Vector3(
            TransLeftArm.localPosition.x - widthInsideAndOutside,
            TransLeftArm.localPosition.y,
            TransLeftArm.localPosition.z
        );
    }

    private void InsideChangePositionXLeftArm() {
        TransLeftArm.localPosition = new Vector3(
            TransLeftArm.localPosition.x + widthInsideAndOutside,
            TransLeftArm.localPosition.y,
            TransLeftArm.localPosition.z
        );
    }

    private void InsideChangePositionXRightArm() {
        TransRightArm.localPosition = new Vector3(
            TransRightArm.localPosition.x - widthInsideAndOutside,
            TransRightArm.localPosition.y,
            TransRightArm.localPosition.z
        );
    }

    private void OutsideChangePositionXRightArm() {
        TransRightArm.localPosition = new Vector3(
            TransRightArm.localPosition.x + widthInsideAndOutside,
            TransRightArm.localPosition.y,
            TransRightArm.localPosition.z
        );
    }

    /// <summary>
    /// Uses world position to drop the arm to world y 1 at its far x, so the return flight runs at
    /// that height.
    /// </summary>
    private void FirstChangeHeightBoomerangLeftArm() {
        TransLeftArm.position = new Vector3(
            -1 * positionXFlyingTarget,
            1f,
            TransLeftArm.position.z
        );
    }

    /// <summary>
    /// Uses local position: this puts the arm at local y 11 above its default x, and the sequence
    /// then tweens it down to the default y.
    /// </summary>
    private void SecondChangeHeightBoomerangLeftArm() {
        TransLeftArm.localPosition = new Vector3(
            localPositionLeftArmDefault.x,
            11f,
            TransLeftArm.localPosition.z
        );
    }

    private void FirstChangeHeightBoomerangRightArm() {
        TransRightArm.position = new Vector3(
            positionXFlyingTarget,
            1f,
            TransRightArm.position.z
        );
    }

    private void SecondChangeHeightBoomerangRightArm() {
        TransRightArm.localPosition = new Vector3(
            localPositionRightArmDefault.x,
            11f,
            TransRightArm.localPosition.z
        );
    }

    // 180とっても結局360Rotateできる
    private void StartArmsTurn() {
        // LoopType.Incremental adds another 180 degrees on each loop, so the spin never snaps
        // back. The left arm turns +z and the right arm -z, so they spin in opposite directions.
        // Both tweens share one id, so a single Kill stops both.
        TransLeftArm.DORotate(new Vector3(0f, 0f, 180f), secArmTurn)
        .SetEase(Ease.Linear)
        .SetLoops(-1, LoopType.Incremental)
        .SetId(tweenID_armTurn);

        TransRightArm.DORotate(new Vector3(0f, 0f, -180f), secArmTurn)
        .SetEase(Ease.Linear)
        .SetLoops(-1, LoopType.Incremental)
        .SetId(tweenID_armTurn);
    }

    private void StopArmsTurn() {
        DOTween.Kill(tweenID_armTurn);
        // Sets world rotation, not local rotation.
        TransLeftArm.rotation = Quaternion.identity;
        TransRightArm.rotation = Quaternion.identity;
    }

    public override void StageFinishTween() {
        // Killing every group first stops the attack loop and its pending callbacks from fighting
        // with the finish animation. This new sequence has no id, so StopAllDOTween cannot stop
        // it.
        StopAllDOTween();

        Sequence sequence = DOTween.Sequence();

        // The boss returns to the ground, the arms drop to world y -3 one after the other, and the
        // body sinks with InExpo easing. Then all eyes and beak parts shrink to zero together over
        // 2 seconds.
        sequence.Append(
            transform.DOMoveY(heightGroundOn, 0.5f)
        ).AppendInterval(1f)
        .Append(
            TransLeftArm.DOMoveY(-3f, 1f)
        ).Append(
            TransRightArm.DOMoveY(-3f, 1f)
        ).AppendInterval(0.5f)
        .Append(
            TransBody.DOLocalMoveY(-0.5f, 2f)
            .SetEase(Ease.InExpo)
        ).AppendInterval(1.5f)
        .Append(
            arrayTransBigEye[0].DOScale(Vector3.zero, 2f)
        );
        for (int i = 1; i < arrayTransBigEye.Length; i++) {
            sequence.Join(
                arrayTransBigEye[i].DOScale(Vector3.zero, 2f)
            );
        }
        for (int i = 0; i < arrayTransSmallEye.Length; i++) {
            sequence.Join(
                arrayTransSmallEye[i].DOScale(Vector3.zero, 2f)
            );
        }
        for (int i = 0; i < arrayTransBeak.Length; i++) {
            sequence.Join(
                arrayTransBeak[i].DOScale(Vector3.zero, 2f)
            );
        }

        // Switches to the ending scene only after the whole collapse has finished.
        sequence.OnComplete(StageManager.ChangeSceneEnding);
    }
}
