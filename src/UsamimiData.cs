/*
 * Inspector-created asset read by Usamiminanoka: hp, start position, jump width, height and
 * duration, the wait between jumps, the jump easing curve, and secEscape, the foot-swap time while
 * escaping.
 */
using UnityEngine;

[CreateAssetMenu]
public class UsamimiData : ScriptableObject
{
    // 最大体力
    public int maxHp;

    /// 初期地点
    /// 初期X座標
    public float positionXStanby;
    // 初期Y座標
    public float positionYStanby;
    // 足を地面につける時の移動座標
    public float positionXFootStanby;

    // 脱出開始の足の移動時間
    public float secEscape;

    // ジャンプの距離とジャンプ時間
    public float widthJump;
    public float heightJump;
    public float secJump;
    // 待機時間
    public float secWait;

    // ジャンプ用アニメーションカーブ
    public AnimationCurve customAnimationCurve;
}
