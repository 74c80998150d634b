/*
 * Keeps this object alive across scene loads and quits the app when Android's back key is pressed.
 */
using UnityEngine;

public class AndroidBackButtonManager : MonoBehaviour
{
    private void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
