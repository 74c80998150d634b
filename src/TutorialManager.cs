/*
 * Tutorial stage whose Init only resets enemies and whose CountUp does nothing.
 */
using UnityEngine;

public class TutorialManager : NormalStageManager
{ 
    protected override void Init()
    {
        objectEnemyManager.Init();
    }
    public override void CountUp()
    {
        
    }
}
