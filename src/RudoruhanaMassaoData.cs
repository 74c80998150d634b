/*
 * Inspector-created asset of RudoruhanaMassao tuning: hp, stand-by and jump-point x values
 * mirrored by sign for each side, times in seconds, jump height and the jump easing curve.
 */
using UnityEngine;

[CreateAssetMenu]
public class RudoruhanaMassaoData : ScriptableObject
{
    // 最大体力
    public int maxHp;
    // 初期地点座標
    public float positionXStanby;
    public float positionYStanby;
    // ジャンプ時座標
    public float positionXStartJump;
    // 移動時間
    public float secMove;
    // ジャンプの高さ
    public float heightJump;
    // ジャンプ時間
    public float secJump;
    // 動作間隔
    public float interval;
    // ジャンプ用アニメーションカーブ
    public AnimationCurve CustomAnimationCurve;
}
