/*
 * Inspector-created asset of Togemodokin tuning: start x, rise height, rise/sink, wait, walk and
 * interval times in seconds, and the ear swing angles and time.
 */
using UnityEngine;

[CreateAssetMenu]
public class TogemodokinData : ScriptableObject
{
    // 初期地点座標
    public float positionXStanby;
    // 上昇時の高さ
    public float positionYRise;
    // 上昇時間と下降時間
    public float secRiseAndDig;
    // 上昇した状態で停止する時間　
    public float secWait;
    // 上昇状態で移動する時間
    public float secMove;
    // 動作間隔
    public float interval;
    // ぶんぶんの回転方向
    public Vector3 angleSwingLeft;
    public Vector3 angleSwingRight;
    // ぶんぶんスピード
    public float secSwing;
}
