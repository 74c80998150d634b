/*
 * A bullet that Init returns to a hidden standby spot. When it touches the player or a punch, it
 * resets itself and tells its owning enemy to start digging.
 */
using UnityEngine;
using DG.Tweening;

public class BulletType1 : MonoBehaviour
{
    [SerializeField] private BulletType1Data data;
    [SerializeField] private Houdaitatsunoshin parent;

    public void Init()
    {
        Vector3 position = transform.position;

        position.x = data.positionXStanby;
        position.y = data.positionYStanby;

        transform.position = position;
        // Zero scale keeps it hidden until the owner grows it again; z is kept from the current
        // position.
        transform.localScale = Vector3.zero;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player" || collision.tag == "Punch")
        {
            Init();
            parent.StartDig();
        }
    }
}
