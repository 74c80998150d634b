/*
 * Loads saved progress into Data at the title screen and fades in from black. On Start it fades
 * out and loads scene index 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class TitleManager : MonoBehaviour
{
    [SerializeField]
    private Image BlackPanel;

    private void Start()
    {
        AudioManager.Instance.PlayBGM(AUDIO.BGM_TITLEANDSTAGESELECT, 0.9f);
        // 1 is passed as the default stage flag.
        Data.Instance.stageFlag = SaveData.GetInt(Data.KEY_STAGEFLAG,1);
        // The default list passed to GetList holds one false per flag. The returned list replaces
        // the array, so its length follows what GetList gives back.
        List<bool> tmpList = new List<bool>(Data.Instance.arraySpecialClear.Length);
        for (int i = 0; i < Data.Instance.arraySpecialClear.Length;i++)
        {
            tmpList.Add(false);
        }
        tmpList = SaveData.GetList(Data.KEY_SPECIALCLEAR, tmpList);
        Data.Instance.arraySpecialClear = tmpList.ToArray();
        BlackPanel.gameObject.SetActive(true);
        BlackPanel.DOFade(0.0f, 0.5f).OnComplete(() =>
         {
             BlackPanel.gameObject.SetActive(false);
         });
    }
    public void PushButtonStart()
    {
        BlackPanel.gameObject.SetActive(true);
        BlackPanel.DOFade(1.0f, 0.5f).OnComplete(()=>
        {
            SceneManager.LoadScene(1);
        });
    }
}
