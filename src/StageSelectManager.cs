/*
 * Builds the stage-select screen. It scrolls the button strip toward the player's progress, tracks
 * which stage button is picked, and loads that scene when Start is pressed. The Start button stays
 * hidden until a stage button is chosen, so nextSceneNumber is set before PushButtonStart can be
 * reached.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class StageSelectManager : MonoBehaviour
{
    [SerializeField]
    private Image BlackPanel;
    [SerializeField]
    private Text TextSubTitle;
    [SerializeField]
    private GameObject GameObjectButtonStart;
    [SerializeField]
    private Color colorPushedButton;
    [SerializeField]
    private Color colorCanPushButton;
    [SerializeField]
    private float contentSizeDeltaX;
    [SerializeField]
    private RectTransform RectTransStageButtonScroll;
    [SerializeField]
    private ScrollRect ScrollStageButton;
    [SerializeField]
    private GameObject[] arrayGameObjectButtonStage;

    private int nextSceneNumber;
    private RectTransform[] arrayRectTransButtonStage;
    private Image[] arrayImageButtonStage;

    private void Start()
    {
        AudioManager.Instance.PlayBGM(AUDIO.BGM_TITLEANDSTAGESELECT, 0.9f);
        nextSceneNumber = -1;
        arrayRectTransButtonStage = new RectTransform[arrayGameObjectButtonStage.Length];
        arrayImageButtonStage = new Image[arrayGameObjectButtonStage.Length];
        for (int i = 0; i < arrayGameObjectButtonStage.Length; i++)
        {
            // Positions are read from each button's parent, while colours are set on the button's
            // own Image.
            arrayRectTransButtonStage[i] = arrayGameObjectButtonStage[i].transform.parent.GetComponent<RectTransform>();
            arrayImageButtonStage[i] = arrayGameObjectButtonStage[i].GetComponent<Image>();
        }
        GameObjectButtonStart.SetActive(false);
        // With stageFlag 21 or more, the strip scrolls fully right. Otherwise the button at index
        // stageFlag decides the position.
        if (Data.Instance.stageFlag >= 21)
        {
            ScrollStageButton.horizontalNormalizedPosition = 1.0f;
        }
        else
        {
            if (arrayRectTransButtonStage[Data.Instance.stageFlag].localPosition.x < RectTransStageButtonScroll.sizeDelta.x * 0.5f)
            {
                ScrollStageButton.horizontalNormalizedPosition = 0.0f;
            }
            else
            {
                // The position is the button's x minus half the viewport width, divided by
                // contentSizeDeltaX. For example, x 1500, width 1000 and 2000 give 0.5. Buttons
                // left of half the width keep 0.
                ScrollStageButton.horizontalNormalizedPosition = (arrayRectTransButtonStage[Data.Instance.stageFlag].localPosition.x - RectTransStageButtonScroll.sizeDelta.x * 0.5f) / contentSizeDeltaX;
            }
        }
        BlackPanel.gameObject.SetActive(true);
        BlackPanel.DOFade(0.0f, 0.5f).OnComplete(()=>
        {
            BlackPanel.gameObject.SetActive(false);
        });
    }
    public void PushButtonStageFunc1(int sceneNumber)
    {
        // Scene numbers start at 2 for the first button, so scene 2 maps to index 0. Picking the
        // same button again keeps the pushed colour; the previous pick is reset only when it
        // differs.
        arrayImageButtonStage[sceneNumber - 2].color = colorPushedButton;
        if (nextSceneNumber != -1 && nextSceneNumber != sceneNumber)
        {
            arrayImageButtonStage[nextSceneNumber - 2].color = colorCanPushButton;
        }
        nextSceneNumber = sceneNumber;
        GameObjectButtonStart.SetActive(true);
    }
    public void PushButtonStageFunc2(string subTitle)
    {
        TextSubTitle.text = subTitle;
    }
    public void PushButtonStart()
    {
        AudioManager.Instance.FadeOutBGM(2.0f);
        BlackPanel.gameObject.SetActive(true);
        BlackPanel.DOFade(1.0f, 0.5f).OnComplete(() =>
        {
            SceneManager.LoadScene(nextSceneNumber);
        });
    }
}
