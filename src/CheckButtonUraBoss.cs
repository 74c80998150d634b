/*
 * Shows this stage's button only when every special-clear flag except the last is set. It also
 * tints the symbol when this stage itself has a special clear.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckButtonUraBoss : MonoBehaviour
{
    [SerializeField]
    private int myStageNumber;
    [SerializeField]
    private Color colorSpecialClear;
    [SerializeField]
    private GameObject GameObjectButton;
    [SerializeField]
    private Image GameObjectSpecialClearSymbol;

    private void Start()
    {
        if (!JudgeAllSpecialClear())
        {
            GameObjectButton.SetActive(false);
        }
        if (Data.Instance.arraySpecialClear[myStageNumber - 1])
        {
            GameObjectSpecialClearSymbol.color = colorSpecialClear;
        }
    }

    private bool JudgeAllSpecialClear()
    {
        // The loop stops before the final entry, so that flag never affects the result. An array
        // of length 1 always gives true.
        for (int i = 0; i < Data.Instance.arraySpecialClear.Length - 1; i++)
        {
            if (!Data.Instance.arraySpecialClear[i])
            {
                return false;
            }
        }
        return true;
    }
}
