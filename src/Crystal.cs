/*
 * Bobs the object 0.125 up and back down, 3 s each way, forever; both targets are fixed from its
 * starting y.
 */
using UnityEngine;
using DG.Tweening;

public class Crystal : MonoBehaviour
{
    void Start()
    {
        Sequence s = DOTween.Sequence();
        s.Append(transform.DOMoveY(transform.position.y + 0.125f, 3f))
        .Append(transform.DOMoveY(transform.position.y, 3f))
        .SetLoops(-1);
    }
}
