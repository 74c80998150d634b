/*
 * Clears the stage when either of two limits is reached first. One is CountUp bringing count to
 * countLimit; the other is secLimit seconds passing since Init while the game is not over.
 * isStageClear makes StageFinish run only once.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CompoundStageManager : NormalStageManager
{
    [SerializeField] private int countLimit;
    [SerializeField] private float secLimit;

    private bool isStageClear;
    private int count;
    private float startTime;

    protected override void Init()
    {
        objectEnemyManager.Init();
        isStageClear = false;
        isGameOver = false;
        count = 0;
        startTime = Time.time;
    }

    public override void CountUp()
    {
        ++count;
        // This is an equality test and count goes 1, 2, and so on, so countLimit 0 never triggers
        // here.
        if (!isStageClear && count == countLimit)
        {
            isStageClear = true;
            StageFinish();
        }
    }

    private void Update()
    {
        // Init at time 5 with secLimit 30 finishes on the first frame after 35 s.
        if (!isGameOver && !isStageClear && Time.time - startTime > secLimit)
        {
            isStageClear = true;
            StageFinish();
        }
    }
}
