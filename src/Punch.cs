/*
 * Drives one fist. Physics stops once the fist reaches either side limit. An enemy hit is passed
 * to PunchManager, which ends that fist's flight.
 */
using UnityEngine;

public class Punch : MonoBehaviour
{
    [SerializeField]
    private bool isLeft;
    [SerializeField]
    private PunchManager Manager;

    private float sizeX;
    private float posXLimitSimuratedRight;
    private float posXLimitSimuratedLeft;
    private Rigidbody2D myRigidbody2D;

    private void Awake()
    {
        sizeX = GetComponent<SpriteRenderer>().bounds.size.x;
        myRigidbody2D = GetComponent<Rigidbody2D>();
    }
    private void Start()
    {
        // The limits keep the whole sprite inside -8..8. A sprite 2 units wide gives -7 and 7.
        posXLimitSimuratedLeft = -8f + sizeX * 0.5f;
        posXLimitSimuratedRight = 8f - sizeX * 0.5f;
    }
    private void Update()
    {
        if (transform.position.x >= posXLimitSimuratedRight || transform.position.x <= posXLimitSimuratedLeft)
        {
            // With simulation off, the trigger no longer fires. PunchManager turns it back on at
            // the next launch.
            myRigidbody2D.simulated = false;
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if ((collision.tag == "Enemy") || (collision.tag == "TutorialEnemy"))
        {
            if (isLeft)
            {
                Manager.LeftPunchCollisionEnemy();
            }
            else
            {
                Manager.RightPunchCollisionEnemy();
            }
        }
    }
}
