/*
 * Drifts a cloud sprite leftward and wraps it back past the right edge once it is fully off the
 * left, using a random scale and height drawn from the shared data asset.
 */
using UnityEngine;

public class BackgroundCloud : MonoBehaviour
{
    [SerializeField] private BackgroundCloudData data;
    private float speed;
    private float posXLimitScreenOutsideRight;
    private float posXLimitScreenOutsideLeft;

    private void Start()
    {
        // One random value sets both scale and speed, so larger clouds also move faster.
        speed = Random.Range(data.minScale, data.maxScale);
        this.transform.localScale = new Vector3(speed, speed, 1f);

        // Limits sit half a sprite width beyond each viewport edge, so the cloud is wholly hidden
        // when it wraps; bounds are read after the scale is set.
        posXLimitScreenOutsideLeft = Camera.main.ViewportToWorldPoint(new Vector2(0f, 0f)).x -
            GetComponent<SpriteRenderer>().bounds.size.x * 0.5f;
        posXLimitScreenOutsideRight = Camera.main.ViewportToWorldPoint(new Vector2(1f, 0f)).x +
            GetComponent<SpriteRenderer>().bounds.size.x * 0.5f;

        Vector3 pos = this.transform.position;
        // Start x is random anywhere between the limits, so clouds begin spread out rather than
        // all at one edge.
        pos.x = Random.Range(posXLimitScreenOutsideLeft, posXLimitScreenOutsideRight);
        pos.y = Random.Range(data.minHeight, data.maxHeight);
        transform.localPosition = pos;
    }

    private void Update()
    {
        Vector3 pos = this.transform.position;
        pos.x -= speed * Time.deltaTime;

        if (pos.x < posXLimitScreenOutsideLeft)
        {
            // Only x is reset on wrap; the cloud keeps its height and speed.
            pos.x = posXLimitScreenOutsideRight;
        }

        this.transform.position = pos;
    }
}
