using UnityEngine;
using UnityEngine.SceneManagement;
 
// シーンの自動ロードクラス
public class ManagerSceneAutoLoader
{
    // このメソッドは、Unityエディタ以及び、ゲームがビルドされて実行された際に自動的に最初に実行される
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void LoadManagerScene()
    {
        // ロードしたいシーンの名前
        var sceneName = "ManagerScene";
 
        // すでにシーンがロードしてあれば何もしない
        if (SceneManager.GetSceneByName(sceneName).IsValid()) { return; }
        
        // 加算シーンとしてロード
        SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
    }
}
