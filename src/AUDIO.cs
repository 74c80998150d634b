/*
 * Defines string constants naming background music tracks (BGM_ prefix) and sound effects (SE_
 * prefix), each value being the constant's suffix in CamelCase, so callers can refer to clips
 * without repeating literal strings.
 */
using UnityEngine;

//オーディオ定数格納クラス
public static class AUDIO
{
    //BGM
    public const string BGM_TITLEANDSTAGESELECT = "TitleAndStageSelect";
    public const string BGM_NORMALSTAGE = "NormalStage";
    public const string BGM_BOSSSTAGE = "BossStage";
    public const string BGM_LASTBOSSSTAGE = "LastBossStage";
    public const string BGM_URABOSSSTAGE = "UraBossStage";
    public const string BGM_ENDING = "Ending";

    //SE
    public const string SE_WALK = "Walk";
    public const string SE_PLAYERDAMAGED = "PlayerDamaged";
    public const string SE_BOSSDAMAGED = "BossDamaged";
    public const string SE_BOSSWEAKDAMAGED = "BossWeakDamaged";
    public const string SE_ENEMYDAMAGED = "EnemyDamaged";
    public const string SE_ENEMYDIED = "EnemyDied"; 
}
