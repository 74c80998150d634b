/*
 * Lazy singleton base. The first access searches the scene for a T and caches it. While none is
 * found, each access logs an error, returns null and searches again next time.
 */
using UnityEngine;

/// <summary>
/// MonoBehaviour singleton を継承して使う。
/// public class XXX : SingletonMonoBehaviour<YYY>
/// </summary>
/// <typeparam name="T">MonoBehaviourを継承したクラス</typeparam>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    #region Singleton

    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));

                if (instance == null)
                {
                    Debug.LogError(typeof(T) + "is nothing");
                }
            }

            return instance;
        }
    }

    #endregion
}
