/*
 * Drives a boss whose attacks come from a large "minus" shadow and up to four small "plus"
 * shadows, plus a body that drops down briefly. Move drops the minus shadow and starts it rocking
 * and sweeping sideways. A punch reaches DamagedMinusShadow and stops those loops. The first hit
 * starts a round of four fall-and-dig attacks whose layout depends on hp, and a hit during that
 * round shrinks every shadow and sends the body down before Move restarts. Movement tweens share
 * one DOTween id so one Kill stops them, fase tracks the phase and countFall steps 0 to 3 through
 * a round.
 */
using UnityEngine;
using DG.Tweening;

public class BossWorld2 : Boss
{
    [Header("--- Other Object ---")]
    [SerializeField] private BossWorld2Shadow ObjectShadow = default;
    [SerializeField] private Transform TransMinusShadow = default;
    /// <summary>
    /// Small-shadow objects; Start caches their Transform and PolygonCollider2D, and the fall
    /// layouts index up to element 3, so mode 3 needs at least four entries.
    /// </summary>
    [SerializeField] private GameObject[] arrayGameObjectPlusShadow = default;

    [Header("--- Body Parts ---")]
    [SerializeField] private SpriteRenderer SpriteBodyParts1 = default;
    [SerializeField] private SpriteRenderer SpriteBodyParts2 = default;
    /// <summary>
    /// Parts dropped one after another, in the order right-bottom, left-top, right-top,
    /// left-bottom, by StageFinishTween.
    /// </summary>
    [SerializeField] private Transform TransRightBottomParts = default;
    [SerializeField] private Transform TransLeftTopParts = default;
    [SerializeField] private Transform TransRightTopParts = default;
    [SerializeField] private Transform TransLeftBottomParts = default;

    [Header("--- Position Param ---")]
    [SerializeField] private Vector3 positionDefaultRight = default;
    [SerializeField] private Vector3 positionDefaultLeft = default;

    [Header("--- Shadow Param ---")]
    [SerializeField] private float heightFallToTarget = default;
    [SerializeField] private float secFall;
    [SerializeField] private float heightDig = default;
    [SerializeField] private float secDig = default;
    [SerializeField] private float secShadowMinusTurn = default;
    [SerializeField] private float secShadowMinusMove = default;
    [SerializeField] private float secChangeScaleX = default;

    [Header("--- True Body Param ---")]
    [SerializeField] private float heightTrueBodyFall = default;
    [SerializeField] private float secTrueBodyFall = default;
    [SerializeField] private float secTrueBodyRise = default;

    /// <summary>
    /// Y each body part falls to when the stage finishes; also the base of the per-part fall time.
    /// </summary>
    [SerializeField] private float heightBroken = default;

    private float heightDefault;
    /// <summary>
    /// fase is 0 while the shadow wanders, 1 during a fall round, 2 once shrinking toward the true
    /// body; mode 1–3 is set from hp; countFall is the fall index 0–3 within a round.
    /// </summary>
    private int fase, mode, countFall;

    private Transform[] arrayTransPlusShadow;
    private PolygonCollider2D[] arrayColliderPlusShadow;
    /// <summary>
    /// Per-fall flags indexed by countFall. In mode 1, true puts the big shadow left and the small
    /// one right. In modes 2 and 3, true means the big shadow joins that fall; false means only
    /// small shadows fall.
    /// </summary>
    private bool[] arrayMode1 = new bool[] { true, false, true, false };
    private bool[] arrayMode2 = new bool[] { false, true, false, true };
    private bool[] arrayMode3 = new bool[] { true, false, false, true };

    /// <summary>
    /// Every movement tween carries this id so one DOTween.Kill stops them all; the damage and
    /// stage-finish sequences don't carry it.
    /// </summary>
    private readonly string tweenID_move = "BossWorld2Move";

    private void Awake()
    {
        // Captured before any tween moves the body; InitState and MoveTrueBody return the body to
        // this height.
        heightDefault = transform.position.y;
    }

    private void Start()
    {
        arrayTransPlusShadow = new Transform[arrayGameObjectPlusShadow.Length];
        arrayColliderPlusShadow = new PolygonCollider2D[arrayGameObjectPlusShadow.Length];

        for (int i = 0; i < arrayGameObjectPlusShadow.Length; i++)
        {
            arrayTransPlusShadow[i] = arrayGameObjectPlusShadow[i].GetComponent<Transform>();
            arrayColliderPlusShadow[i] = arrayGameObjectPlusShadow[i].GetComponent<PolygonCollider2D>();
        }
    }

	protected override void InitState()
	{
        // Restores the starting layout: every shadow at the right slot, full scale, unrotated,
        // with colliders on, and the body at x 0 and z -2 tinted black.
        fase = 0;
        mode = 1;
        countFall = 0;
        transform.position = new Vector3() { x = 0f, y = heightDefault, z = -2f };

        TransMinusShadow.position = positionDefaultRight;
        TransMinusShadow.localScale = Vector3.one;
        TransMinusShadow.rotation = Quaternion.identity;
        ObjectShadow.SetTrueColliderEnabled();

        for (int i = 0; i < arrayTransPlusShadow.Length; i++)
        {
            arrayTransPlusShadow[i].position = positionDefaultRight;
            arrayTransPlusShadow[i].localScale = Vector3.one;
            arrayColliderPlusShadow[i].enabled = true;
        }

        SpriteBodyParts1.color = Color.black;
        SpriteBodyParts2.color = Color.black;
    }

	protected override void Move()
    {
        // Only when this drop completes do the rocking and sweeping loops start; the shared id
        // lets a punch cancel either stage.
        TransMinusShadow.DOMoveY(heightFallToTarget, secFall).OnComplete(MoveShadowMinus).SetId(tweenID_move);
    }

    private void MoveShadowMinus()
    {
        // Rocking loop: 0 to 30 degrees, across to -30 in twice the time, back to 0, so one cycle
        // is 4 × secShadowMinusTurn (2 s when that is 0.5) and SetLoops(-1) repeats it forever.
        Sequence sequenceTurn = DOTween.Sequence();
        sequenceTurn.Append(
            TransMinusShadow.DORotate(new Vector3(0, 0, 30), secShadowMinusTurn).SetEase(Ease.Linear))
            .Append(TransMinusShadow.DORotate(new Vector3(0, 0, -30), secShadowMinusTurn * 2).SetEase(Ease.Linear))
            .Append(TransMinusShadow.DORotate(Vector3.zero, secShadowMinusTurn).SetEase(Ease.Linear))
            .SetLoops(-1)
            .SetId(tweenID_move);

        // Runs alongside the rocking loop. Because the whole sequence loops, the 3 s wait recurs
        // each cycle: wait, glide to the left x, glide back to the right x, for 3 + 2 ×
        // secShadowMinusMove seconds per cycle.
        Sequence sequenceMove = DOTween.Sequence();
        sequenceMove.AppendInterval(3f)
            .Append(TransMinusShadow.DOMoveX(positionDefaultLeft.x, secShadowMinusMove).SetEase(Ease.Linear))
            .Append(TransMinusShadow.DOMoveX(positionDefaultRight.x, secShadowMinusMove).SetEase(Ease.Linear))
            .SetLoops(-1)
            .SetId(tweenID_move);
    }

    /// <summary>
    /// Called by BossWorld2Shadow when a Punch hits the big shadow. It kills the wandering or
    /// falling tweens and then branches on fase. The first hit squashes the big shadow and starts a
    /// fall round, a hit during the round hands over to MoveTrueBody, and at fase 2 only the kill
    /// happens.
    /// </summary>
    public void DamagedMinusShadow()
    {
        // This sequence has no id, so the Kill on the next line does not remove it.
        Sequence sequence = DOTween.Sequence();
        DOTween.Kill(tweenID_move);

        if (fase == 0)
        {
            fase = 1;
            // Squash to zero width, pause 0.5 s, then lay out the fall round; ReadyFallShadow
            // restores the scale.
            sequence.Append(TransMinusShadow.DOScaleX(0, secChangeScaleX))
                .AppendInterval(0.5f)
                .OnComplete(ReadyFallShadow);
        }
        else if(fase == 1)
        {
            fase = 2;
            sequence.Append(TransMinusShadow.DOScaleX(0, secChangeScaleX * 2));

            // Small-shadow colliders go off before they shrink. Join runs each small shrink
            // alongside the big one, which takes twice as long, so the small shadows reach zero
            // halfway through.
            for (int i = 0; i < arrayTransPlusShadow.Length; i++)
            {
                arrayColliderPlusShadow[i].enabled = false;
                sequence.Join(arrayTransPlusShadow[i].DOScaleX(0, secChangeScaleX));
            }

            sequence.AppendInterval(0.5f)
                .OnComplete(MoveTrueBody);
        }
    }

    private void ReadyFallShadow()
    {
        // Undoes the squash and rotation left by earlier phases and re-enables the big shadow's
        // collider so it can be punched during the round; countFall restarts at 0.
        TransMinusShadow.localScale = Vector3.one;
        TransMinusShadow.rotation = Quaternion.identity;
        ObjectShadow.SetTrueColliderEnabled();
        countFall = 0;

        for (int i = 0; i < arrayColliderPlusShadow.Length; i++)
        {
            arrayColliderPlusShadow[i].enabled = true;
        }

        // hp picks the layout: above 175 gives mode 1 (one small shadow), above 75 mode 2 (three),
        // otherwise mode 3 (four). For example, hp 175 is not > 175 so it gives mode 2, and hp 75
        // gives mode 3.
        if (hp > 175f)
        {
            mode = 1;
            if (arrayMode1[0])
            {
                TransMinusShadow.position = positionDefaultLeft;
                arrayTransPlusShadow[0].position = positionDefaultRight;
            }
            else
            {
                TransMinusShadow.position = positionDefaultRight;
                arrayTransPlusShadow[0].position = positionDefaultLeft;
            }
        }
        else if (hp > 75f)
        {
            mode = 2;
            TransMinusShadow.position = positionDefaultRight;
            arrayTransPlusShadow[0].position = positionDefaultLeft;
            // Small shadows at left, x 0 and right; the big shadow starts on the right slot but
            // doesn't fall at count 0.
            arrayTransPlusShadow[1].position = new Vector3() { x = 0f, y = positionDefaultLeft.y, z = positionDefaultLeft.z };
            arrayTransPlusShadow[2].position = positionDefaultRight;
        }
        else
        {
            mode = 3;
            // Small shadows at left, left+4, left+8 and right; the big one takes the left+4 slot,
            // which is why small index 1 stays up on the first fall.
            TransMinusShadow.position = new Vector3() { x = positionDefaultLeft.x + 4f, y = positionDefaultLeft.y, z = positionDefaultLeft.z };
            arrayTransPlusShadow[0].position = positionDefaultLeft;
            arrayTransPlusShadow[1].position = new Vector3() { x = positionDefaultLeft.x + 4f, y = positionDefaultLeft.y, z = positionDefaultLeft.z };
            arrayTransPlusShadow[2].position = new Vector3() { x = positionDefaultLeft.x + 8f, y = positionDefaultLeft.y, z = positionDefaultLeft.z };
            arrayTransPlusShadow[3].position = positionDefaultRight;
        }
        FallShadow();
    }

    private void FallShadow()
    {
        // Any mode other than 1 or 2 goes to mode 3.
        if (mode == 1)
        {
            Mode1FallShadow();
        }
        else if (mode == 2)
        {
            Mode2FallShadow();
        }
        else
        {
            Mode3FallShadow();
        }
    }

    private void Mode1FallShadow()
    {
        // Join keeps the big and small shadow in step; after secFall + secDig, OnCompleteFall
        // advances to the next fall.
        Sequence sequence = DOTween.Sequence();
        // ビッグ影落ちる
        sequence.Append(TransMinusShadow.DOMoveY(heightFallToTarget, secFall))
            // ミニ影落ちる
            .Join(arrayTransPlusShadow[0].DOMoveY(heightFallToTarget, secFall))
            // ビッグ影潜る
            .Append(TransMinusShadow.DOMoveY(heightDig, secDig))
            // ミニ影潜る
            .Join(arrayTransPlusShadow[0].DOMoveY(heightDig, secDig))
            .SetId(tweenID_move)
            .OnComplete(OnCompleteFall);
    }

    private void Mode2FallShadow()
    {
        Sequence sequence = DOTween.Sequence();
        // The id and callback can be set before the steps below are appended because they are all
        // added in this same call, before the sequence starts playing.
        sequence.SetId(tweenID_move)
            .OnComplete(OnCompleteFall);

        // arrayMode2 is true only at counts 1 and 3. At 1 the big shadow holds the right slot in
        // place of small index 2, and at 3 it holds the left slot in place of index 0; at 0 and 2
        // the three small shadows fall alone.
        if(!arrayMode2[countFall])
        {
            // ミニ影３個落ちる
            sequence.Append(arrayTransPlusShadow[0].DOMoveY(heightFallToTarget, secFall))
            .Join(arrayTransPlusShadow[1].DOMoveY(heightFallToTarget, secFall))
            .Join(arrayTransPlusShadow[2].DOMoveY(heightFallToTarget, secFall))
            // ミニ影３個潜る
            .Append(arrayTransPlusShadow[0].DOMoveY(heightDig, secDig))
            .Join(arrayTransPlusShadow[1].DOMoveY(heightDig, secDig))
            .Join(arrayTransPlusShadow[2].DOMoveY(heightDig, secDig));
        }
        else
        {
            if (countFall == 1)
            {
                // ビッグ影落ちる
                sequence.Append(TransMinusShadow.DOMoveY(heightFallToTarget, secFall))
                    // ミニ影２個落ちる
                    .Join(arrayTransPlusShadow[0].DOMoveY(heightFallToTarget, secFall))
                    .Join(arrayTransPlusShadow[1].DOMoveY(heightFallToTarget, secFall))
                    // ビッグ影潜る
                    .Append(TransMinusShadow.DOMoveY(heightDig, secDig))
                    // ミニ影２個潜る
                    .Join(arrayTransPlusShadow[0].DOMoveY(heightDig, secDig))
                    .Join(arrayTransPlusShadow[1].DOMoveY(heightDig, secDig));
            }else if(countFall == 3)
            {
                // ビッグ影落ちる
                sequence.Append(TransMinusShadow.DOMoveY(heightFallToTarget, secFall))
                    // ミニ影２個落ちる
                    .Join(arrayTransPlusShadow[1].DOMoveY(heightFallToTarget, secFall))
                    .Join(arrayTransPlusShadow[2].DOMoveY(heightFallToTarget, secFall))
                    // ビッグ影潜る
                    .Append(TransMinusShadow.DOMoveY(heightDig, secDig))
                    // ミニ影２個潜る
                    .Join(arrayTransPlusShadow[1].DOMoveY(heightDig, secDig))
                    .Join(arrayTransPlusShadow[2].DOMoveY(heightDig, secDig));
            }
        }
    }

    private void Mode3FallShadow()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.SetId(tweenID_move)
            .OnComplete(OnCompleteFall);

        // arrayMode3 is true at counts 0 and 3. At 0 the big shadow holds the left+4 slot so small
        // index 1 stays up, and at 3 it holds the right slot so index 3 stays up; at 1 and 2 all
        // four small shadows fall.
        if (!arrayMode3[countFall])
        {
            // ミニ影４個落ちる
            sequence.Append(arrayTransPlusShadow[0].DOMoveY(heightFallToTarget, secFall))
            .Join(arrayTransPlusShadow[1].DOMoveY(heightFallToTarget, secFall))
            .Join(arrayTransPlusShadow[2].DOMoveY(heightFallToTarget, secFall))
            .Join(arrayTransPlusShadow[3].DOMoveY(heightFallToTarget, secFall))
            // ミニ影４個潜る
            .Append(arrayTransPlusShadow[0].DOMoveY(heightDig, secDig))
            .Join(arrayTransPlusShadow[1].DOMoveY(heightDig, secDig))
            .Join(arrayTransPlusShadow[2].DOMoveY(heightDig, secDig))
            .Join(arrayTransPlusShadow[3].DOMoveY(heightDig, secDig));
        }
        else
        {
            if (countFall == 0)
            {
                // ビッグ影・ミニ影３個落ちる
                sequence.Append(TransMinusShadow.DOMoveY(heightFallToTarget, secFall))
                    .Join(arrayTransPlusShadow[0].DOMoveY(heightFallToTarget, secFall))
                    .Join(arrayTransPlusShadow[2].DOMoveY(heightFallToTarget, secFall))
                    .Join(arrayTransPlusShadow[3].DOMoveY(heightFallToTarget, secFall))
                    // ビッグ影・ミニ影３個潜る
                    .Append(TransMinusShadow.DOMoveY(heightDig, secDig))
                    .Join(arrayTransPlusShadow[0].DOMoveY(heightDig, secDig))
                    .Join(arrayTransPlusShadow[2].DOMoveY(heightDig, secDig))
                    .Join(arrayTransPlusShadow[3].DOMoveY(heightDig, secDig));
            }
            else if (countFall == 3)
            {
                // ビッグ影・ミニ影３個落ちる
                sequence.Append(TransMinusShadow.DOMoveY(heightFallToTarget, secFall))
                    .Join(arrayTransPlusShadow[0].DOMoveY(heightFallToTarget, secFall))
                    .Join(arrayTransPlusShadow[1].DOMoveY(heightFallToTarget, secFall))
                    .Join(arrayTransPlusShadow[2].DOMoveY(heightFallToTarget, secFall))
                    // ビッグ影・ミニ影３個潜る
                    .Append(TransMinusShadow.DOMoveY(heightDig, secDig))
                    .Join(arrayTransPlusShadow[0].DOMoveY(heightDig, secDig))
                    .Join(arrayTransPlusShadow[1].DOMoveY(heightDig, secDig))
                    .Join(arrayTransPlusShadow[2].DOMoveY(heightDig, secDig));
            }
        }
    }

    /// <summary>
    /// Runs after each fall. After count 3, the fourth fall, the round ends: fase returns to 0, the
    /// big shadow goes right, and Move restarts after 0.5 s. Otherwise countFall advances,
    /// positions reset for the next fall, and FallShadow chains it.
    /// </summary>
    private void OnCompleteFall()
    {
        if (countFall == 3)
        {
            fase = 0;
            TransMinusShadow.position = positionDefaultRight;
            // Invoke finds Move by its name string, so renaming Move breaks this without a compile
            // error.
            Invoke("Move", 0.5f);
        }
        else
        {
            countFall++;

            if (mode == 1)
            {
                // arrayMode1 alternates, so count 1 puts the big shadow right, 2 left and 3 right.
                if (arrayMode1[countFall])
                {
                    TransMinusShadow.position = positionDefaultLeft;
                    arrayTransPlusShadow[0].position = positionDefaultRight;
                }
                else
                {
                    TransMinusShadow.position = positionDefaultRight;
                    arrayTransPlusShadow[0].position = positionDefaultLeft;
                }
            }
            else if(mode == 2)
            {
                arrayTransPlusShadow[0].position = positionDefaultLeft;
                arrayTransPlusShadow[1].position = new Vector3() { x = 0f, y = positionDefaultLeft.y, z = positionDefaultLeft.z };
                arrayTransPlusShadow[2].position = positionDefaultRight;

                // The big shadow is moved only for the falls it joins (1 and 3); at count 2 it
                // stays where it dug in.
                if (countFall == 1)
                {
                    TransMinusShadow.position = positionDefaultRight;
                }else if(countFall == 3)
                {
                    TransMinusShadow.position = positionDefaultLeft;
                }
            }
            else
            {
                arrayTransPlusShadow[0].position = positionDefaultLeft;
                arrayTransPlusShadow[1].position = new Vector3() { x = positionDefaultLeft.x + 4f, y = positionDefaultLeft.y, z = positionDefaultLeft.z };
                arrayTransPlusShadow[2].position = new Vector3() { x = positionDefaultLeft.x + 8f, y = positionDefaultLeft.y, z = positionDefaultLeft.z };
                arrayTransPlusShadow[3].position = positionDefaultRight;

                // The big shadow fell at count 0 and stays dug in until it moves to the right slot
                // for count 3.
                if(countFall == 3)
                {
                    TransMinusShadow.position = positionDefaultRight;
                }
            }

            FallShadow();
        }
    }

    private void MoveTrueBody()
    {
        // Small colliders stay off from the damage step; ReadyFallShadow turns them on again at
        // the next round.
        fase = 0;
        TransMinusShadow.position = positionDefaultRight;
        TransMinusShadow.localScale = Vector3.one;
        ObjectShadow.SetTrueColliderEnabled();

        for (int i = 0; i < arrayTransPlusShadow.Length; i++)
        {
            arrayTransPlusShadow[i].position = positionDefaultRight;
            arrayTransPlusShadow[i].localScale = Vector3.one;
        }

        Sequence sequence = DOTween.Sequence();
        // Body drops, its parts fade to white in 0.4 s, it rises linearly to heightDefault, fades
        // back to black and waits 0.5 s. With secTrueBodyFall 1 and secTrueBodyRise 2, the run
        // takes 1 + 0.4 + 2 + 0.4 + 0.5 = 4.3 s before Move.
        sequence.Append(transform.DOMoveY(heightTrueBodyFall, secTrueBodyFall))
            .Append(SpriteBodyParts1.DOColor(Color.white, 0.4f))
            .Join(SpriteBodyParts2.DOColor(Color.white, 0.4f))
            .Append(transform.DOMoveY(heightDefault, secTrueBodyRise).SetEase(Ease.Linear))
            .Append(SpriteBodyParts1.DOColor(Color.black, 0.4f))
            .Join(SpriteBodyParts2.DOColor(Color.black, 0.4f))
            .AppendInterval(0.5f)
            .SetId(tweenID_move)
            .OnComplete(Move);
    }

	/// <summary>
	/// Each part takes 0.25 s per unit between the body's current y and heightBroken, read before
	/// the kill. A body at y 5 with heightBroken -3 gives 8 × 0.25 = 2 s, so after the 1 s pause
	/// the parts land at 3, 5, 7 and 9 s.
	/// </summary>
	public override void StageFinishTween()
    {
        // 現在の高さから破損時の高さへの移動時間
        float sec = (transform.position.y - heightBroken) * 0.25f;

        // すべてのtween止める
        StopAllDOTween();

        // 右下パーツ・左上パーツ・右上パーツ・左下パーツ、この順番で落下
        Sequence sequence = DOTween.Sequence();
        // This sequence has no id, so a later StopAllDOTween call leaves it running.
        sequence.AppendInterval(1f)
            .Append(TransRightBottomParts.DOMoveY(heightBroken, sec))
            .Append(TransLeftTopParts.DOMoveY(heightBroken, sec))
            .Append(TransRightTopParts.DOMoveY(heightBroken, sec))
            .Append(TransLeftBottomParts.DOMoveY(heightBroken, sec));
    }

    public override void StopAllDOTween()
	{
        // Kills only tweens tagged with tweenID_move.
        DOTween.Kill(tweenID_move);
    }
}
