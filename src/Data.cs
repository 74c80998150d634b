/// <summary>
/// Keeps one shared instance with stageFlag starting at 1, 22 special-clear flags that start false,
/// and two key string constants.
/// </summary>
public class Data
{
    public static readonly Data Instance = new Data();
    public const string KEY_STAGEFLAG = "stageFlag";
    public const string KEY_SPECIALCLEAR = "specialClear";

    public int stageFlag = 1;
    public bool[] arraySpecialClear = new bool[22];
}
