/*
 * Runs a fixed set of enemies for one stage. arrayEnemy and arrayCountTime are parallel arrays,
 * and each enemy gets its index as uniqueNumber so that StartReborn can find its slot. Start
 * resets every enemy and records the stage start time. Update then starts each enemy once its
 * waitTime has passed and, for dead enemies, counts a respawn timer and calls Move again at
 * rebornTime. Init repeats the reset for a restart, and StageFinish stops all per-frame work.
 */
using UnityEngine;

/// <summary>
/// Serializable so the array can be filled in the Inspector; waitTime and rebornTime are seconds,
/// while isStarting and isLiving are runtime flags that EnemyManager rewrites.
/// </summary>
[System.Serializable]
public class EnemyManagerArrayData
{
    // Enemyスクリプト
    public Enemy enemyScript;
    // 動作開始したかどうか
    // trueの場合は動作開始済み
    public bool isStarting;
    // 生存状態かどうか
    public bool isLiving;
    // 開始待機時間
    public float waitTime;
    // 敵が復活する時間
    public float rebornTime;
}

public class EnemyManager : MonoBehaviour
{
    [SerializeField]
    private NormalStageManager Manager;
    [SerializeField]
    private EnemyManagerArrayData[] arrayEnemy;
    /// <summary>
    /// While true, Update skips both the delayed starts and the respawn countdowns.
    /// </summary>
    public bool StageFinish;

    /// <summary>
    /// Seconds each dead enemy has waited, grown by Time.deltaTime per frame; with rebornTime 3 at
    /// 60 frames per second the enemy revives after about 180 frames, and rebornTime 0 revives it
    /// on the first frame after death.
    /// </summary>
    private float[] arrayCountTime;
    /// <summary>
    /// Update compares waitTime against Time.time minus this value with a strict less-than, so with
    /// this at 10 and waitTime 2 the enemy starts on the first frame where Time.time exceeds 12.
    /// </summary>
    private float sceneStartTime;

    /// <summary>
    /// Once this reaches arrayEnemy.Length, the start scan in Update is skipped.
    /// </summary>
    private int countMonsterStart;

    void Awake()
    {
        StageFinish = false;

        // 初期化
        countMonsterStart = 0;
        // Allocated in Awake from the serialized array's length, before Start and Update index it
        // by the same positions as arrayEnemy.
        arrayCountTime = new float[arrayEnemy.Length];
    }

    // Use this for initialization
    void Start()
    {
        // 初期化
        for (int i = 0; i < arrayEnemy.Length; i++)
        {
            // EnemyにuniqueNumberを渡す
            arrayEnemy[i].enemyScript.uniqueNumber = i;

            // ローカルIDを初期化
            arrayEnemy[i].enemyScript.InitTweenId();

            // 初期化
            arrayEnemy[i].enemyScript.Init();

            // まだ開始していない
            arrayEnemy[i].isStarting = false;

            // 復活経過時間はゼロ
            arrayCountTime[i] = 0;
        }

        // ステージスタート時間を取得
        sceneStartTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        // ステージがクリアになっていない場合に実行
        if (!StageFinish)
        {
            // まだ開始していないモンスターがいたら
            if (countMonsterStart < arrayEnemy.Length)
            {
                // ステージスタートから経過時間
                float currentTime = Time.time - sceneStartTime;

                // モンスターの移動開始
                for (int i = 0; i < arrayEnemy.Length; i++)
                {
                    // モンスターがまだ開始していなおらず、開始時間に達したら
                    if (!arrayEnemy[i].isStarting && arrayEnemy[i].waitTime < currentTime)
                    {
                        // 開始フラグを立てる
                        arrayEnemy[i].isStarting = true;
                        // 動作開始
                        arrayEnemy[i].enemyScript.Move();

                        // カウント増やす
                        countMonsterStart++;
                    }
                }
            }

            // 復活処理
            for (int i = 0; i < arrayEnemy.Length; i++)
            {
                // モンスターが死んでいたら
                if (!arrayEnemy[i].isLiving)
                {
                    // 経過時間の加算
                    arrayCountTime[i] += Time.deltaTime;

                    // 復活時間に達したら
                    if (arrayCountTime[i] >= arrayEnemy[i].rebornTime)
                    {
                        // 生存状態に変更
                        arrayEnemy[i].isLiving = true;
                        // 復活経過時間を0に
                        arrayCountTime[i] = 0;
                        // 動作開始
                        arrayEnemy[i].enemyScript.Move();
                    }
                }
            }
        }
    }

    // モンスターが死んだときに呼び出し（モンスターの状態を変えて待機させる）
    public void StartReborn(int uniqueNumber)
    {
        // 初期化
        arrayEnemy[uniqueNumber].enemyScript.Init();

        // 死亡状態に変更
        arrayEnemy[uniqueNumber].isLiving = false;
        // 時間をゼロにセット
        arrayCountTime[uniqueNumber] = 0;

        // Each death is reported once; with ExterminateStageManager these calls count toward its
        // countLimit.
        Manager.CountUp();
    }

    // マネージャーの初期化
    public void Init()
    {
        // Tweens are killed before Init so that no pending OnComplete callback restarts movement
        // after the position reset.
        for (int i = 0; i < arrayEnemy.Length; i++)
        {
            // トゥイーンを終了させる
            arrayEnemy[i].enemyScript.StopAllDOTween();

            // 初期化
            arrayEnemy[i].enemyScript.Init();

            // まだ開始していない
            arrayEnemy[i].isStarting = false;
            // Unlike Start, Init forces every enemy back to alive, so no respawn countdown carries
            // over into the restarted stage.
            arrayEnemy[i].isLiving = true;

            // 復活経過時間はゼロ
            arrayCountTime[i] = 0;
        }

        // 初期化
        countMonsterStart = 0;
        // ステージスタート時間を取得
        sceneStartTime = Time.time;
    }

    // 全ての生きているモンスターを脱出させる
    public void StartAllEnemyEscape()
    {
        // Only living enemies are told to escape; enemies waiting to respawn are left alone.
        for (int i = 0; i < arrayEnemy.Length; ++i)
        {
            // 生きているモンスターなら
            if (arrayEnemy[i].isLiving)
            {
                // 脱出開始
                arrayEnemy[i].enemyScript.StartEscape();
            }
        }
    }

    public void StopAllEnemyDOTween()
    {
        for (int i = 0; i < arrayEnemy.Length; ++i)
        {
            // トゥイーンを終了させる
            arrayEnemy[i].enemyScript.StopAllDOTween();
        }
    }
}
