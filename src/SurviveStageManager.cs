/*
 * Clears the stage when secLimit seconds pass after Init without a game over. Init runs again on
 * continue, so the timer restarts.
 */
using UnityEngine;

public class SurviveStageManager : NormalStageManager
{
    [SerializeField]
    private int secLimit;
    private bool isStageClear;
    private float startTime;

    protected override void Init()
    {
        objectEnemyManager.Init();
        isStageClear = false;
        isGameOver = false;
        startTime = Time.time;
    }
    public override void CountUp()
    {

    }
    private void Update()
    {
        if(!isGameOver && !isStageClear)
        {
            if (Time.time - startTime > secLimit)
            {
                // This is set first so StageFinish runs only once.
                isStageClear = true;
                StageFinish();
            }
        }
    }
}
