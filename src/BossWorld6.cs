/*
 * Runs a boss fight as a chain of DOTween sequences, where each sequence's completion callback
 * starts the next step. Control loops from Move to SelectMode, then to an attack, then to Wait and
 * back to SelectMode, until StageFinishTween takes over. SelectMode chooses the attack from the
 * inherited hp and the previous attack, lights the matching eye and lifts the boss off screen
 * before the attack starts. The cycle's sequences share one tween ID, so StopAllDOTween can halt
 * it, and beforeAtackPattern and countRiseArms carry state between callbacks.
 */
using UnityEngine;
using DG.Tweening;

public class BossWorld6 : Boss
{
    [Header("--- Position Param ---")] [SerializeField]
    private Vector3 positionDefault;

    [SerializeField] private Vector3 positionScreenOutsideRight;
    [SerializeField] private Vector3 positionArmsDefault;
    [SerializeField] private float heightGroundOn; //地上に降りたときの高さ。
    [SerializeField] private float heightScreenOutsideTop; //画面外上部の高さ。

    [Header("--- Three Eyes Param ---")] [SerializeField]
    private Color colorChangeMode; //この色になると攻撃の合図

    /// <summary>
    /// The index matches the attack number minus one: mode 1 lights element 0, mode 2 element 1 and
    /// mode 3 element 2, and each attack turns its own eye white again when it ends.
    /// </summary>
    [SerializeField] private SpriteRenderer[] arraySprRenThreeEyes; //0:左目,1:中目,2:右目

    [Header("--- Weak Point Param ---")] [SerializeField]
    private Transform TransWeakPoint; //攻撃を全て終えた後に出現する。真ん中の体。

    [Header("--- Atack Pattern 1 Param ---")] [SerializeField]
    private GameObject GameObjectBeam; //攻撃１で使用するBeam

    [SerializeField] private float localPositionWaitRight; //真横に向けてBeamを発射する際の長さ
    [SerializeField] private float heightChangeScale; //発射するまでに変える高さ。ねじれる幅が小さければ低く、大きければ高い方が良い。
    [SerializeField] private float widthChangeScale; //発射まで変えるBeamの幅。アニメと同じように作ってるから触りたくないけどねー
    private Transform TransBeam;
    private BoxCollider2D ColliderBeam;

    [Header("--- Arack Pattern 2 Param ---")] [SerializeField]
    private SpriteRenderer SprRenWeakEye; //攻撃２で腕の出現までに光らせる。

    [SerializeField] private Transform TransAnchorArms; //攻撃２で腕を出すときにSprRenAnchorArmsの位置を把握するのに必要。
    [SerializeField] private SpriteRenderer SprRenAnchorArms; //攻撃２で腕を出すときは薄くして透明と比較できるようにする。
    [SerializeField] private Transform[] arrayTransArms; //WeakPointの出てくるとこ予告に出てくる腕たちの長さはheightArmsRiseで修正する。
    [SerializeField] private float heightArmsRise; //腕がどのくらい出てくるか

    /// <summary>
    /// Also indexes arrayTransArms, so that array needs at least three entries.
    /// </summary>
    private int countRiseArms; //3つ出したらもとに戻す。

    [Header("--- Arack Pattern 3 Param ---")] [SerializeField]
    private float heightJump; //Jumpで移動するための高さ

    [SerializeField] private float secJump;

    [Header("--- Other Param ---")] [SerializeField]
    private GameObject GameObjectNextBoss;

    private Transform TransNextBoss;
    [SerializeField] private Transform TransPlayer; //攻撃３のときPlayerのx座標を把握するのに必要

    [SerializeField] private int startAtackPattern2Hp; //この体力から攻撃２に移る
    [SerializeField] private int startAtackPattern3Hp; //この体力から攻撃３に移る

    /// <summary>
    /// Starts at 0, which matches no attack, so the first random pick in the last phase is never
    /// rejected.
    /// </summary>
    private int beforeAtackPattern; //一つ前の攻撃の種類を保存しておく変数

    /// <summary>
    /// Every sequence in the attack cycle is tagged with this ID, so a single DOTween.Kill call in
    /// StopAllDOTween stops whichever step is currently running.
    /// </summary>
    private readonly string tweenID_move = "BossWorld6Move";

    void Start()
    {
        Random.InitState(System.Environment.TickCount); //これを入れないとRandomが毎回同じになる

        TransBeam = GameObjectBeam.GetComponent<Transform>();
        ColliderBeam = GameObjectBeam.GetComponent<BoxCollider2D>();
        TransNextBoss = GameObjectNextBoss.GetComponent<Transform>();
        GameObjectNextBoss.SetActive(false);
    }

    protected override void InitState()
    {
        beforeAtackPattern = 0;
        transform.position = positionDefault;
        // A Y scale of zero hides the weak point until Move grows it to 1.
        TransWeakPoint.localScale = new Vector3(1f, 0f, 1f);
        SprRenWeakEye.color = Color.black;
        // The beam starts with zero scale and no collider, so it is invisible and harmless until
        // FireBeam sizes it.
        TransBeam.localScale = Vector3.zero;
        TransBeam.localPosition = Vector3.zero;
        ColliderBeam.enabled = false;
        for (int i = 0; i < arrayTransArms.Length; i++)
        {
            arrayTransArms[i].position = positionArmsDefault;
        }

        TransAnchorArms.position = positionArmsDefault;
        for (int i = 0; i < arraySprRenThreeEyes.Length; i++)
        {
            arraySprRenThreeEyes[i].color = Color.white;
        }
    }

    public override void StopAllDOTween()
    {
        DOTween.Kill(tweenID_move);
    }

    protected override void Move() //HPが満たされてPlayerが攻撃できるようになったときに降りてくる。
    {
        // The boss descends over 5 seconds and then the weak point grows, and only after both does
        // the first attack get chosen.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOMoveY(heightGroundOn, 5f))
            .Append(TransWeakPoint.DOScaleY(1f, 2f))
            .SetId(tweenID_move)
            .OnComplete(SelectMode);
    }

    private void Wait() //攻撃と攻撃の間で待機するときに使う。
    {
        // The boss first snaps above the screen at the default x, so every attack ends with the
        // same descent from the top.
        transform.position = new Vector3
        {
            x = positionDefault.x, y = heightScreenOutsideTop,
            z = transform.position.z
        };

        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOMoveY(heightGroundOn, 0.8f))
            .AppendInterval(1.5f)
            .SetId(tweenID_move)
            .OnComplete(SelectMode);
    }

    private void SelectMode() //Waitからの処理をこちらに集中させる。
    {
        // OnComplete inside the switch is set on the whole sequence, not on the eye tween. The
        // attack therefore starts only after the eye change, the 1 second pause and the move off
        // screen have all finished.
        Sequence sequence = DOTween.Sequence();
        sequence.SetId(tweenID_move);
        int mode;
        // Example with thresholds 20 and 10: at hp 25 the mode is always 1, at hp 15 it alternates
        // 1, 2, 1, and at hp 5 it is random.
        if (hp > startAtackPattern2Hp)
        {
            mode = 1;
        }
        else if (hp > startAtackPattern3Hp)
        {
            if (beforeAtackPattern == 1)
            {
                mode = 2;
            }
            else
            {
                mode = 1;
            }
        }
        else
        {
            // Random.Range with int arguments excludes the maximum, so this yields 1, 2 or 3. The
            // loop repeats the draw until the result differs from the previous attack.
            mode = Random.Range(1, 4);
            while (mode == beforeAtackPattern)
            {
                mode = Random.Range(1, 4);
            }
        }

        switch (mode)
        {
            case 1:
                sequence.Append(arraySprRenThreeEyes[0].DOColor(colorChangeMode, 0.4f))
                    .OnComplete(AtackPattern1);
                break;
            case 2:
                sequence.Append(arraySprRenThreeEyes[1].DOColor(colorChangeMode, 0.4f))
                    .OnComplete(AtackPattern2);
                break;
            case 3:
                sequence.Append(arraySprRenThreeEyes[2].DOColor(colorChangeMode, 0.4f))
                    .OnComplete(AtackPattern3);
                break;
            default:
                break;
        }

        sequence.AppendInterval(1f)
            .Append(transform.DOMoveY(heightScreenOutsideTop, 0.4f));
    }

    private void AtackPattern1() //横を向いてビーム
    {
        beforeAtackPattern = 1;
        // The beam attack always lands at x 0, the centre.
        transform.position = new Vector3
        {
            x = 0f, y = heightScreenOutsideTop,
            z = transform.position.z
        };
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(1f)
            .Append(transform.DOMoveY(heightGroundOn, 0.8f))
            .SetId(tweenID_move)
            .OnComplete(FireBeam);
    }

    private void FireBeam()
    {
        // The collider turns on as soon as the sequence is built, while the beam still has zero Y
        // scale. It goes off only when the final shrink completes.
        ColliderBeam.enabled = true; //当たり判定をオン
        Vector3 newVec = TransBeam.localPosition;
        Sequence sequence = DOTween.Sequence();
        sequence.Append(TransBeam.DOScaleY(heightChangeScale, 0.4f)) //長さを整える
            .AppendInterval(3f) //タメ

            .SetId(tweenID_move);
        // A negative X scale mirrors the beam to the left side. The offset and the widening are
        // negated to match, so both branches run the same steps.
        if (TransPlayer.position.x >= 0f) //Playerが右にいたら右に撃つ。
        {
            // These values are set directly when the sequence is built, so the appended scale
            // tweens start from a width of 5 and a height of 0.
            TransBeam.localScale = new Vector3(5f, 0f, 1f);
            newVec.x = localPositionWaitRight;
            TransBeam.localPosition = newVec;
            sequence.Append(TransBeam.DOScaleX(widthChangeScale,
                0.25f)); //回ってみるために太くした。localScaleの値によって長さが変わるからビーム使用前にはBeamのScaleの値は元に戻す。
        }
        else
        {
            TransBeam.localScale = new Vector3(-5f, 0f, 1f);
            newVec.x = -1f * localPositionWaitRight;
            TransBeam.localPosition = newVec;
            sequence.Append(TransBeam.DOScaleX(-1f * widthChangeScale,
                0.25f)); //回ってみるために太くした。localScaleの値によって長さが変わるからビーム使用前にはBeamのScaleの値は元に戻す。
        }

        sequence.AppendInterval(3f) //ずらして発射
            .Append(TransBeam.DOScaleY(0f, 0.8f).OnComplete(() => { ColliderBeam.enabled = false; }))
            .Append(arraySprRenThreeEyes[0].DOColor(Color.white, 0.4f))
            .Append(transform.DOMoveY(heightScreenOutsideTop, 0.4f))
            .OnComplete(Wait);
    }

    private void AtackPattern2() //画面下から腕が出穴に隠れる。
    {
        beforeAtackPattern = 2; //現在の攻撃情報保存
        // Mirrors the default x, so the arm attack is performed from the opposite side to the one
        // Wait uses.
        transform.position = new Vector3
        {
            x = -1f * positionDefault.x, y = heightScreenOutsideTop,
            z = transform.position.z
        };
        countRiseArms = 0; //countRiseArmsの値リセット
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(1f)
            .Append(transform.DOMoveY(heightGroundOn, 0.8f))
            .SetId(tweenID_move)
            .OnComplete(RiseArms);
    }

    /// <summary>
    /// Calls itself through OnComplete, and each call raises one arm under the player's current x.
    /// After the third arm, a fourth call retracts all three arms and returns to Wait.
    /// </summary>
    private void RiseArms()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.SetId(tweenID_move);
        if (countRiseArms == 3)
            sequence.AppendInterval(1.5f)
                .Append(arrayTransArms[0].DOMoveY(-3f, 0.4f))
                .Join(arrayTransArms[1].DOMoveY(-3f, 0.4f))
                .Join(arrayTransArms[2].DOMoveY(-3f, 0.4f))
                .Join(arraySprRenThreeEyes[1].DOColor(Color.white, 0.4f))
                .Append(transform.DOMoveY(heightScreenOutsideTop, 0.4f))
                .OnComplete(Wait);
        else
        {
            // Only x changes: the arm keeps its hidden height and depth and lines up with the
            // player's position at this moment.
            arrayTransArms[countRiseArms].position = new Vector3
            {
                x = TransPlayer.position.x, y = arrayTransArms[countRiseArms].position.y,
                z = arrayTransArms[countRiseArms].position.z
            };
            TransAnchorArms.position = arrayTransArms[countRiseArms].position;
            // The anchor appears black and fades while it rises, acting as a warning before the
            // real arm shoots up to heightArmsRise.
            SprRenAnchorArms.color = Color.black;
            sequence.Append(SprRenWeakEye.DOColor(Color.red, 0.4f))
                .Append(TransAnchorArms.DOMoveY(3f, 0.75f))
                .Join(SprRenAnchorArms.DOFade(0f, 1.5f))
                .Append(arrayTransArms[countRiseArms].DOMoveY(heightArmsRise, 0.25f))
                .Join(SprRenWeakEye.DOColor(Color.black, 0.4f))
                .AppendInterval(0.75f)
                .OnComplete(RiseArms);
            // The index is read when the tweens above are built, so incrementing it here does not
            // change which arm this sequence moves.
            countRiseArms++;
        }
    }

    private void AtackPattern3() //画面左右に跳ねる
    {
        beforeAtackPattern = 3;
        transform.position = positionScreenOutsideRight; //右にいる状態で始める。
        // The mirrored x gives the left-side target. The jumps go left, right and left with 2, 3
        // and 4 bounces, so the boss ends on the left.
        Vector3 vec = positionScreenOutsideRight;
        vec.x = -1f * vec.x;
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(1f)
            .Append(transform.DOJump(vec, heightJump, 2, secJump).SetEase(Ease.Linear))
            .AppendInterval(1f)
            .Append(transform.DOJump(positionScreenOutsideRight, heightJump, 3, secJump).SetEase(Ease.Linear))
            .AppendInterval(1f)
            .Append(transform.DOJump(vec, heightJump, 4, secJump).SetEase(Ease.Linear)
                .OnComplete(() => { arraySprRenThreeEyes[2].color = Color.white; }))
            .AppendInterval(1f)
            .SetId(tweenID_move)
            .OnComplete(Wait);
    }

    public override void StageFinishTween()
    {
        // The next boss is enabled right away, but it only moves after the whole finishing
        // sequence has played.
        GameObjectNextBoss.SetActive(true);
        // Kills the attack cycle before the cleanup tweens start, so no pending callback can start
        // another attack.
        StopAllDOTween();
        Sequence sequence = DOTween.Sequence();
        // The beam and all three arms are retracted in parallel in 0.125 seconds, whichever attack
        // was active.
        sequence.Append(TransBeam.DOScaleY(0f, 0.125f)) //アタック終わらせるためにビーム消す。
            .Join(arrayTransArms[0].DOMoveY(-3f, 0.125f))
            .Join(arrayTransArms[1].DOMoveY(-3f, 0.125f))
            .Join(arrayTransArms[2].DOMoveY(-3f, 0.125f))
            .Join(SprRenAnchorArms.DOFade(0f, 0.125f));
        // In the beam attack the boss is already at x 0 on the ground, so it skips leaving the
        // screen and recentring; once Wait has moved it off x 0 after the beam, it recentres.
        if (beforeAtackPattern != 1 || transform.position.x != 0f)
        {
            //今の攻撃が攻撃１Beamではなかったら上がる
            sequence.Append(transform.DOMoveY(heightScreenOutsideTop, 0.4f).OnComplete(ReadyFinish))
                .AppendInterval(1f);
        }

        // The eye colour tweens in the loop below are joined to this weak point shrink, so all of
        // them run together over it.
        sequence.Append(transform.DOMoveY(heightGroundOn, 1f)) //下に降りる
            .Append(TransWeakPoint.DOScaleY(0f, 3f)); //すくなくしておくとタコ殴りにしやすい
        for (int i = 0; i < arraySprRenThreeEyes.Length; i++)
        {
            sequence.Join(arraySprRenThreeEyes[i].DOColor(Color.white, 1f));
        }

        // TransNextBoss moves to the same height constant used for the top of the screen.
        sequence.AppendInterval(2f)
            .Append(TransNextBoss.DOMoveY(heightScreenOutsideTop, 5f));
    }

    /// <summary>
    /// Runs as the boss reaches the top, snapping it to x 0 so that the final descent lands in the
    /// centre.
    /// </summary>
    private void ReadyFinish()
    {
        transform.position = new Vector3
        {
            x = 0f, y = heightScreenOutsideTop,
            z = transform.position.z
        };
    }
}
