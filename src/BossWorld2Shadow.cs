/*
 * Passes a Punch-tagged trigger hit to the boss and disables its own collider, so further hits are
 * ignored until the boss calls SetTrueColliderEnabled.
 */
using UnityEngine;

public class BossWorld2Shadow : MonoBehaviour
{
    [SerializeField] private BossWorld2 trueBody = default;
    private bool isMinusMode = false;
    private PolygonCollider2D myCollider;

	void Awake()
    {
		myCollider = GetComponent<PolygonCollider2D>();
    }

	private void OnTriggerEnter2D(Collider2D collision)
	{
        if (collision.tag == "Punch")
        {
            myCollider.enabled = false;
            trueBody.DamagedMinusShadow();
        }
	}

    public void SetTrueColliderEnabled()
    {
        myCollider.enabled = true;
    }
}
