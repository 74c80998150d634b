/*
 * Cycles a Text component through tutorial strings: Start shows the first, then an endless DOTween
 * sequence waits, fades out, swaps text when the fade-out ends, and fades back in.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialText : MonoBehaviour
{
    [SerializeField]
    private float secFadeInAndOut;
    [SerializeField]
    private float intervalFadeOut;
    [SerializeField]
    private string[] arrayTutorialString;
    private int count;
    private Text myText;


    private void Awake()
    {
        myText = GetComponent<Text>();
        // Starts at 1 because Start already displays index 0.
        count = 1;
    }   

    private void Start()
    {
        // With zero or one string, nothing is animated or assigned.
        if(arrayTutorialString.Length > 1)
        {
          myText.text = arrayTutorialString[0];
          Sequence seq = DOTween.Sequence().OnComplete(OnCompleteFadeOut).SetLoops(-1);
          // Appends one cycle per index from 1 to Length-1; for example, 4 strings give 3 cycles.
          for(int i = 1; i < arrayTutorialString.Length;i++)
          {
             seq.AppendInterval(intervalFadeOut).Append(myText.DOFade(0f,secFadeInAndOut).OnComplete(OnCompleteFadeOut)).Append(myText.DOFade(1f,secFadeInAndOut));
          }
        }
    }

    //フェードアウト終了時
    private void OnCompleteFadeOut()
    {
       myText.text = arrayTutorialString[count];
       count++;
       // Wraps the index; with 3 strings, count runs 1, 2, then 3 becomes 0, so text shows 0, 1,
       // 2, 0, and so on.
       if(count == arrayTutorialString.Length)
       {
           count = 0;
       }
    }
}
