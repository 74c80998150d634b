/*
 * Sets up one stage-select button when the scene starts. It hides the button while the stage is
 * locked. Once the stage has a special clear, it tints the number text, or the symbol image on a
 * boss stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckButton : MonoBehaviour
{
    [SerializeField]
    private bool isBossStage;
    [SerializeField]
    private int myStageNumber;
    [SerializeField]
    private Color colorSpecialClear;
    [SerializeField]
    private GameObject GameObjectButton;
    [SerializeField]
    private Text TextButtonNumber;
    [SerializeField]
    private Image GameObjectSpecialClearSymbol;

    private void Start()
    {
        // Stage numbers are 1-based. With stageFlag 2, the button for stage 3 is hidden.
        if (myStageNumber > Data.Instance.stageFlag)
        {
            GameObjectButton.SetActive(false);
        }
        if (Data.Instance.arraySpecialClear[myStageNumber-1])
        {
            if (!isBossStage)
            {
                TextButtonNumber.color = colorSpecialClear;
            }
            else
            {
                GameObjectSpecialClearSymbol.color = colorSpecialClear;
            }
        }
    }
}
