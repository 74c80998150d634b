/*
 * Drives a boss that hops left and right with DOTween jump sequences, then switches into a faster
 * angry hopping phase and back when its inherited hp first falls to 100 or below, and again at 50
 * or below. Move and MoveAngryMode each build a jump-then-pause sequence whose completion calls
 * the same method again, so each is a loop that only stops when its tween is killed. After each
 * jump the completion handlers read the shared state (hp, the two threshold flags, isDirectionLeft
 * and countAngry) to choose between hopping again and changing mode. Mode changes go through
 * ChangeMode, which toggles isAngry, animates the sprites and then starts ReadyMoveAngryMode or
 * Move. Every movement sequence shares tweenID_move, so one Kill stops whichever loop is running.
 * InitState sets the transforms and flags the loops rely on, so it is needed before the first
 * Move.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Each hp threshold starts at most one angry cycle between InitState calls, because its flag is
/// only cleared there.
/// </summary>
public class BossWorld1 : Boss
{
    /// <summary>
    /// 怒り状態時の移動する回数
    /// </summary>
    [SerializeField]
    private int countMaxAngry;

    /// <summary>
    /// Bossの色
    /// </summary>
    [SerializeField]
    private Color MainColor;

    /// <summary>
    /// スタンバイ時の座標
    /// </summary>
    [SerializeField]
    private Vector3 positionStanby;

    /// <summary>
    /// ボスの角のTransform
    /// </summary>
    [SerializeField]
    private Transform TransHorn;

    /// <summary>
    /// スタンバイ時のボスの角の座標
    /// </summary>
    [SerializeField]
    private Vector3 localPositionHornStanby;

    /// <summary>
    /// ボスの耳のTransform
    /// </summary>
    [SerializeField]
    private Transform TransEar;

    /// <summary>
    /// スタンバイ時のボスの耳の座標
    /// </summary>
    [SerializeField]
    private Vector3 localPositionEarStanby;

    /// <summary>
    /// 弱点のトランスフォーム
    /// </summary>
    [SerializeField]
    private Transform TransWeakPoint;

    /// <summary>
    /// 弱点のスプライトレンダラー
    /// </summary>
    [SerializeField]
    private SpriteRenderer SprRenWeakPoint;

    /// <summary>
    /// 弱点のボックスコライダー2D
    /// </summary>
    [SerializeField]
    private BoxCollider2D ColliderWeakPoint;

    /// <summary>
    /// 弱点のスタンバイ時の座標
    /// </summary>
    [SerializeField]
    private Vector3 localPositionWeakPointStanby;

    /// <summary>
    /// 左足のトランスフォーム
    /// </summary>
    [SerializeField]
    private Transform TransLeftFoot;

    /// <summary>
    /// 右足のトランスフォーム
    /// </summary>
    [SerializeField]
    private Transform TransRightFoot;

    /// <summary>
    /// 塗りつぶされた目の部分の色
    /// </summary>
    [SerializeField]
    private SpriteRenderer SprRenColoringEye;

    /// <summary>
    /// 口
    /// </summary>
    [SerializeField]
    private SpriteRenderer SprRenMouth;

    /// <summary>
    /// 黒目の部分
    /// </summary>
    [SerializeField]
    private SpriteRenderer SprRenBlackEye;

    /// <summary>
    /// 飛び跳ねる際の横幅
    /// </summary>
    [SerializeField]
    private float widthJump;

    /// <summary>
    /// 飛び跳ねる際の高さ
    /// </summary>
    [SerializeField]
    private float heightJump;

    /// <summary>
    /// 飛び跳ねる際の秒数
    /// </summary>
    [SerializeField]
    private float secJump;

    /// <summary>
    /// 怒り状態時の飛び跳ねる際の横幅
    /// </summary>
    [SerializeField]
    private float widthJumpAngry;

    /// <summary>
    /// 怒り状態時の飛び跳ねる際の高さ
    /// </summary>
    [SerializeField]
    private float heightJumpAngry;

    /// <summary>
    /// 怒り状態時の飛び跳ねる際の秒数
    /// </summary>
    [SerializeField]
    private float secJumpAngry;

    /// <summary>
    /// 怒り状態かどうかのフラグ
    /// </summary>
    private bool isAngry;

    /// <summary>
    /// 怒り状態１に入った後かどうかのフラグ
    /// </summary>
    private bool wasAngryMode1;

    /// <summary>
    /// 怒り状態２に入った後かどうかのフラグ
    /// </summary>
    private bool wasAngryMode2;

    /// <summary>
    /// 飛び跳ねる際の横幅の方向
    /// </summary>
    private bool isDirectionLeft;

    /// <summary>
    /// 怒り状態時の移動の回数
    /// </summary>
    private int countAngry;

    /// <summary>
    /// 移動のTweenID
    /// </summary>
    private readonly string tweenID_move = "BossWorld1Move";

    /// <summary>
    /// 怒りモードに変更時のTweenID
    /// </summary>
    private readonly string tweenID_changeMode = "BossWorld1ChangeMode";

    /// <summary>
    /// 保留中のTweenを全て削除
    /// </summary>
    public override void StopAllDOTween()
    {
        // 移動のTween
        DOTween.Kill(tweenID_move, false);

        // 怒りモードに変更時のTween
        DOTween.Kill(tweenID_changeMode, false);
    }

    /// <summary>
    /// 各種最初の設定にする
    /// </summary>
    protected override void InitState()
    {
        // DOFade changes only alpha, so storing MainColor with zero alpha keeps the filled eye
        // hidden while letting it later fade in as MainColor.
        Color clear_mainColor = MainColor;
        clear_mainColor.a = 0.0f;

        // Clearing both flags lets each threshold fire again, and isDirectionLeft = true makes the
        // first hop go left.
        isAngry = false;
        wasAngryMode1 = false;
        wasAngryMode2 = false;
        isDirectionLeft = true;

        // Horn X and ear Y are changed by the angry animation, so all standby positions are
        // restored here.
        transform.position = positionStanby;
        TransHorn.localPosition = localPositionHornStanby;
        TransEar.localPosition = localPositionEarStanby;
        TransWeakPoint.localPosition = localPositionWeakPointStanby;

        // A killed jump can leave the feet tilted, so their rotation is reset.
        TransLeftFoot.rotation = Quaternion.identity;
        TransRightFoot.rotation = Quaternion.identity;

        SprRenWeakPoint.color = MainColor;
        SprRenColoringEye.color = clear_mainColor;
        SprRenMouth.color = MainColor;
        SprRenBlackEye.color = Color.black;

        // The angry phase disables the weak point collider, so it is turned back on here.
        ColliderWeakPoint.enabled = true;
    }

    /// <summary>
    /// 移動する
    /// </summary>
    protected override void Move()
    {
        // 移動する座標
        Vector3 goPosition = transform.position;

        // 飛び跳ねる横の方向の設定
        if (isDirectionLeft)
        {
            // 移動する座標を飛び跳ねる横幅を設定
            goPosition.x = transform.position.x - widthJump;

            // 足を回転（バク転したときの足の向き）
            TransLeftFoot.rotation = Quaternion.Euler(0.0f, 0.0f, 30.0f);
            TransRightFoot.rotation = Quaternion.Euler(0.0f, 0.0f, 30.0f);
        }
        else
        {
            // 移動する座標を飛び跳ねる横幅を設定
            goPosition.x = transform.position.x + widthJump;

            // 足を回転（バク転したときの足の向き）
            TransLeftFoot.rotation = Quaternion.Euler(0.0f, 0.0f, -30.0f);
            TransRightFoot.rotation = Quaternion.Euler(0.0f, 0.0f, -30.0f);
        }

        // 移動のシーケンス作成
        Sequence _seq = DOTween.Sequence();
        // OnCompleteMove runs when the jump ends, before the 0.25 s pause. Kill with complete set
        // to false skips OnComplete callbacks, so if it kills tweenID_move the sequence's own
        // OnComplete never calls Move. Otherwise Move starts the next hop. The direction only
        // flips once x is past ±7, so the boss can overshoot: with widthJump 3 from x = 0 going
        // left it lands on -3, -6 and -9, and only then turns right.
        _seq
            // 飛び跳ねる
            .Append(transform
                .DOJump(goPosition, heightJump, 1, secJump)
                .OnComplete(() =>
                {
                    // 移動完了時に呼ばれる
                    OnCompleteMove();
                })
            )
            // 少し時間を置いて
            .AppendInterval(0.25f)
            // 再び移動
            .OnComplete(() => 
            {
                // 移動
                Move();
            }
        ).SetId(tweenID_move);
    }

    /// <summary>
    /// 移動完了時に呼ばれる
    /// </summary>
    private void OnCompleteMove()
    {
        // 足の回転を戻す
        TransLeftFoot.rotation = Quaternion.identity;
        // The 50 check comes first. If hp drops from above 100 straight to 50 or below, mode 2
        // fires and wasAngryMode1 stays false. The first normal hop after that cycle then starts a
        // second angry cycle through the 100 check. A hop that triggers a mode change skips the
        // edge check.
        TransRightFoot.rotation = Quaternion.identity;

        // 怒り状態２に入る
        if (!wasAngryMode2 && hp <= 50.0f)
        {
            // 移動のTweenを殺す
            DOTween.Kill(tweenID_move, false);

            // 怒り状態２に入った後
            wasAngryMode2 = true;

            // 怒りモードに変更時のTweenを作成
            ChangeMode();
        }
        // 怒り状態１に入る
        else if (!wasAngryMode1 && hp <= 100.0f)
        {
            // 移動のTweenを殺す
            DOTween.Kill(tweenID_move, false);

            // 怒り状態１に入った後
            wasAngryMode1 = true;

            // 怒りモードに変更時のTweenを作成
            ChangeMode();
        }
        // 端まで来たら動く方向を反転
        else if(transform.position.x > 7.0f)
        {
            // 動く方向を左に設定
            isDirectionLeft = true;
        }
        else if (transform.position.x < -7.0f)
        {
            // 動く方向を右に設定
            isDirectionLeft = false;
        }
    }

    /// <summary>
    /// Bossの色を変える
    /// </summary>
    private void ChangeMode()
    {
        // シーケンスを作成
        Sequence _seq = DOTween.Sequence();
        // isAngry flips on every call, so the enter and exit calls must alternate: OnCompleteMove
        // enters and OnCompleteMoveAngryMode exits. The id lets StopAllDOTween kill the color and
        // pose animation. Entering takes 3 s: 2 s of joined changes, then 1 s for the red eye.
        // Exiting takes 1.5 s, and the horn and ear return only on the axis that entering moved.
        _seq.SetId(tweenID_changeMode);

        // 怒ってない状態なら
        if (!isAngry)
        {
            // 怒りモードのステータスに設定
            isAngry = true;

            // Boxコライダー2Dを無効
            ColliderWeakPoint.enabled = false;

            // 弱点を黒へ、塗りつぶした目の部分を表示
            // 口を削除、その後黒目を赤に変更
            _seq
                // 以下、同時に処理
                .Append(SprRenWeakPoint.DOColor(Color.black, 2.0f))
                .Join(SprRenColoringEye.DOFade(1.0f, 2.0f))
                .Join(SprRenMouth.DOFade(0.0f, 2.0f))
                .Join(TransHorn.DOLocalMoveX(-1.0f, 2.0f))
                .Join(TransEar.DOLocalMoveY(0.65f, 2.0f))
                // その後
                .Append(SprRenBlackEye.DOColor(Color.red, 1.0f))
                // アニメーションが再生し終わったら
                .OnComplete(() => 
                {
                    // 怒りモードで移動の準備
                    ReadyMoveAngryMode();
                })
            ;
        }
        // 怒り状態時の処理
        else
        {
            // 怒ってないモードのステータスに設定
            isAngry = false;

            // 削除していたBoxコライダー2Dを有効
            ColliderWeakPoint.enabled = true;

            // 黒を弱点の色へ、塗りつぶした目の部分を非表示
            // 口を表示、その後黒目を元の色に変更
            _seq
                // 以下、同時に処理
                .Append(SprRenWeakPoint.DOColor(MainColor, 1.0f))
                .Join(SprRenColoringEye.DOFade(0.0f, 1.0f))
                .Join(SprRenMouth.DOFade(1.0f, 1.0f))
                .Join(TransHorn.DOLocalMoveX(localPositionHornStanby.x, 1.0f))
                .Join(TransEar.DOLocalMoveY(localPositionEarStanby.y, 1.0f))
                // その後
                .Append(SprRenBlackEye.DOColor(Color.black, 0.5f))
                // アニメーションが再生し終わったら
                .OnComplete(() =>
                {
                    // 移動
                    Move();
                })
            ;
        }
    }

    /// <summary>
    /// 怒りモードの移動の準備
    /// </summary>
    private void ReadyMoveAngryMode()
    {
        // 読みにくいため変数に入れる
        float distance;

        // 右端（x = 7）より左なら
        if (transform.position.x < 7.0f)
        {
            // 横の移動する距離
            distance = 7.0f - transform.position.x;

            // バック転した時の足の角度
            TransLeftFoot.rotation = Quaternion.Euler(0.0f, 0.0f, -30.0f);
            // distance is the absolute gap to x = 7, and the jump lasts distance × 0.0625 s, so
            // from x = -1 the trip takes 8 × 0.0625 = 0.5 s. At exactly x = 7 the duration is
            // zero. Moving right uses the -30° feet, as in Move.
            TransRightFoot.rotation = Quaternion.Euler(0.0f, 0.0f, -30.0f);
        }
        else
        {
            // 横の移動する距離
            distance = transform.position.x - 7.0f;

            // バック転した時の足の角度
            TransLeftFoot.rotation = Quaternion.Euler(0.0f, 0.0f, 30.0f);
            TransRightFoot.rotation = Quaternion.Euler(0.0f, 0.0f, 30.0f);
        }

        // 怒りモードの移動の飛び跳ねた回数を初期化
        countAngry = 0;

        // 動く方向を左に設定
        isDirectionLeft = true;

        // 移動のシーケンス作成
        Sequence _seq = DOTween.Sequence();
        // This jump to x = 7 counts as the first angry hop. Its completion takes countAngry from 0
        // to 1, and x = 7 is not greater than 7, so the direction stays left. With countMaxAngry =
        // 3, the completions go 0→1, 1→2, 2→3, and the next one sees 3 and ends the phase. That is
        // the ready jump plus three hops. With countMaxAngry = 0, the ready jump alone ends it.
        _seq
            // 飛び跳ねて
            .Append(transform
                // 右端（x = 7）に移動
                .DOJump(new Vector3(7.0f, transform.position.y, transform.position.z), 0.5f, 1, distance * 0.0625f)
                .OnComplete(() =>
                {
                    // 移動完了時に呼ばれるメソッド
                    OnCompleteMoveAngryMode();
                })
            )
            // 少し時間を置いて
            .AppendInterval(0.75f)
            // 怒りモードの移動
            .OnComplete(() =>
            {
                // The 0.75 s pause before this call is three times the normal-mode pause, and
                // comes before the angry loop starts.
                MoveAngryMode();
            }
        ).SetId(tweenID_move);
    }

    /// <summary>
    /// 怒りモードの移動
    /// </summary>
    private void MoveAngryMode()
    {
        // 移動する座標
        Vector3 goPosition = transform.position;

        // 飛び跳ねる横の方向の設定
        if (isDirectionLeft)
        {
            // 移動する座標を飛び跳ねる横幅を設定
            goPosition.x = transform.position.x - widthJumpAngry;

            // 足を回転（バク転したときの足の向き）
            TransLeftFoot.rotation = Quaternion.Euler(0.0f, 0.0f, 30.0f);
            TransRightFoot.rotation = Quaternion.Euler(0.0f, 0.0f, 30.0f);
        }
        else
        {
            // 移動する座標を飛び跳ねる横幅を設定
            goPosition.x = transform.position.x + widthJumpAngry;

            // 足を回転（バク転したときの足の向き）
            TransLeftFoot.rotation = Quaternion.Euler(0.0f, 0.0f, -30.0f);
            TransRightFoot.rotation = Quaternion.Euler(0.0f, 0.0f, -30.0f);
        }

        // 移動のシーケンス作成
        Sequence _seq = DOTween.Sequence();
        // This is the same loop shape as Move but with the angry width, height and duration and
        // only a 0.125 s pause. OnCompleteMoveAngryMode can kill tweenID_move at the end of the
        // jump, which cancels this OnComplete.
        _seq
            // 飛び跳ねる
            .Append(transform
                .DOJump(goPosition, heightJumpAngry, 1, secJumpAngry)
                .OnComplete(() =>
                {
                    // 移動完了時に呼ばれるメソッド
                    OnCompleteMoveAngryMode();
                })
            )
            // 少し時間を置いて
            .AppendInterval(0.125f)
            // 再び移動
            .OnComplete(() =>
            {
                // 移動
                MoveAngryMode();
            }
        ).SetId(tweenID_move);
    }

    /// <summary>
    /// 移動完了時に呼ばれる
    /// </summary>
    private void OnCompleteMoveAngryMode()
    {
        // 飛び跳ねた回数が最大回数まで行ったら
        if (countAngry == countMaxAngry)
        {
            // 移動のTweenを殺す
            DOTween.Kill(tweenID_move, false);

            // 怒りモードに変更時のTweenを作成
            ChangeMode();
        }
        // 最大回数まで行ってない場合の処理
        else
        {
            // 飛び跳ねた回数を増やす
            countAngry++;

            // 足の回転を戻す
            TransLeftFoot.rotation = Quaternion.identity;
            // As in normal mode, the direction flips only once x is past ±7, so an angry hop can
            // overshoot the edge by up to widthJumpAngry.
            TransRightFoot.rotation = Quaternion.identity;

            // 端まで来たら動く方向を反転
            if (transform.position.x > 7.0f)
            {
                // 動く方向を左に設定
                isDirectionLeft = true;
            }
            else if (transform.position.x < -7.0f)
            {
                // 動く方向を右に設定
                isDirectionLeft = false;
            }
        }
    }

    /// <summary>
    /// ステージ終了時のTween
    /// </summary>
    public override void StageFinishTween()
    {
        // 保留中のTweenを全て削除
        StopAllDOTween();

        // The killed tweens may leave the feet mid-rotation, so they are reset before the finish
        // animation.
        TransLeftFoot.rotation = Quaternion.identity;
        TransRightFoot.rotation = Quaternion.identity;

        Sequence _seq = DOTween.Sequence();
        // The boss moves to y = 1 in 0.5 s, waits 1.5 s and moves to y = 0.8 in 0.4 s. The eye
        // then whitens over 3 s while the mouth fades over the first 1 s of that time. This
        // sequence has no id, so StopAllDOTween does not stop it.
        _seq
            .Append(transform.DOMoveY(1.0f, 0.5f))
            .AppendInterval(1.5f)
            .Append(transform.DOMoveY(0.8f, 0.4f))
            .Append(SprRenBlackEye.DOColor(Color.white, 3.0f))
            .Join(SprRenMouth.DOFade(0.0f, 1.0f))
        ;
    }
}
