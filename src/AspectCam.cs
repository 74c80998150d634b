/*
 * Letterboxes or pillarboxes the camera once at startup so the visible area keeps the inspector's
 * width-to-height ratio, 1600 by 900 by default, with orthographic size fixed at 5.
 */
using UnityEngine;

public class AspectCam : MonoBehaviour
{
    private Camera cam;
    [SerializeField] private float width = 1600f;
    [SerializeField] private float height = 900f;

    void Awake()
    {
        var targetRatio = (float)Screen.height / Screen.width;
        var targetAspect = this.height / this.width;
        this.cam = GetComponent<Camera>();
        this.cam.orthographicSize = 5f;

        // Target taller than the screen: the viewport is narrowed and centered horizontally; e.g.
        // a 1000x500 screen gives scale 1.8 and width 1600/1800 ≈ 0.889, starting at x ≈ 0.056.
        if (targetAspect > targetRatio)
        {
            var screenScale = this.height / Screen.height;
            var screenWidth = this.width / (Screen.width * screenScale);
            
            this.cam.rect = new Rect((1.0f - screenWidth) / 2.0f, 0.0f, screenWidth, 1.0f);
        }
        else
        {
            // Otherwise the viewport keeps full width and its height shrinks, centered vertically.
            var width = this.width / Screen.width;
            var height = this.height / (Screen.height * width);

            this.cam.rect = new Rect(0.0f, (1.0f - height) / 2.0f, 1.0f, height);
        }
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
