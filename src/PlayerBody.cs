/*
 * Forwards trigger hits from Enemy-tagged colliders to the parent Player's Damage.
 */
using UnityEngine;

public class PlayerBody : MonoBehaviour
{
    [SerializeField] Player Parent;
    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Enemy")
        {
            Parent.Damage();
        }
    }

}
