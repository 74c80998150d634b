/*
 * Finishes the stage after countLimit reported enemy deaths: Init resets the enemy manager and the
 * counter, and each CountUp increments it.
 */
using UnityEngine;

public class ExterminateStageManager : NormalStageManager
{
    // ステージ達成条件によるカウント
    [SerializeField]
    private int countLimit;
    private int count;

    protected override void Init()
    {
        objectEnemyManager.Init();
        count = 0;
    }

    public override void CountUp()
    {
        count++;
        // カウント上限に達したらステージクリア
        if (count == countLimit)
        {
            // Because the test is equality, this runs once, when count first reaches countLimit.
            StageFinish();
        }
    }
}
