// Stand-in for the Unity engine: camera, sprites and plain 2D physics parts (box triggers, bodies).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

        public static Camera main
        {
            get
            {
                foreach (var go in World.objects)
                    if (!go.destroyed && go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        // Orthographic: the view is 2 * orthographicSize high and as wide as the rect's aspect in pixels.
        public Vector3 ViewportToWorldPoint(Vector3 viewport)
        {
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * (rect.width * Screen.width) / (rect.height * Screen.height);
            var p = transform.position;
            // Camera rotation is left out here; Unity's ViewportToWorldPoint follows the camera's
            // orientation.
            return new Vector3(p.x + (viewport.x - 0.5f) * 2f * halfWidth, p.y + (viewport.y - 0.5f) * 2f * halfHeight, p.z + viewport.z);
        }
    }

    // Blank placeholder art: only a size in world units.
    public class Sprite : Object
    {
        public Vector2 size { get; private set; }
        public static Sprite Create(string name, Vector2 size) => new Sprite { name = name, size = size };
    }

    public class SpriteRenderer : Component
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
        public bool flipY { get; set; }
        /// <summary>
        /// Bounds are centred on the transform and ignore rotation, while Unity's sprite bounds
        /// follow the sprite's pivot and enclose the rotated sprite.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Abs(Vector3.Scale(sprite == null ? Vector3.zero : (Vector3)sprite.size, transform.lossyScale)));
        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class Rigidbody2D : Component
    {
        public bool simulated { get; set; } = true;
    }

    // Every collider is a box: rotation is ignored.
    public abstract class Collider2D : Behaviour
    {
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body) return body;
                return null;
            }
        }
        internal abstract Bounds Box();
        internal Vector3 SpriteSize => GetComponent<SpriteRenderer>() is SpriteRenderer r && r.sprite != null ? (Vector3)r.sprite.size : Vector3.one;
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2? sizeSet;
        public Vector2 size { get => sizeSet ?? new Vector2(SpriteSize.x, SpriteSize.y); set => sizeSet = value; }
        internal override Bounds Box() => new Bounds(transform.position, SpriteRenderer.Abs(Vector3.Scale(size, transform.lossyScale)));
    }

    public class PolygonCollider2D : Collider2D
    {
        internal override Bounds Box() => new Bounds(transform.position, SpriteRenderer.Abs(Vector3.Scale(SpriteSize, transform.lossyScale)));
    }
}
