/*
 * Builds scene content in code: objects placed by local position, sprite objects, colliders, UI
 * elements, and components whose fields are filled by reflection from anonymous objects. Texts and
 * the black panel are also registered with Hud, so Phone can read and report them.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // What a scene file would hold, made in code: objects, blank placeholder sprites, components and
    // their serialized fields.
    static class Build
    {
        public static GameObject Obj(string name, Transform parent, float x, float y, string tag = null, bool active = true)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            // z is always 0, so callers that want another depth set the position again. With a
            // null parent, the local position is the world position.
            go.transform.localPosition = new Vector3(x, y, 0f);
            if (tag != null) go.tag = tag;
            go.SetActive(active);
            return go;
        }

        // An object with a blank sprite of this size in world units.
        public static GameObject Art(string name, Transform parent, float x, float y, float width, float height, string tag = null)
        {
            var go = Obj(name, parent, x, y, tag);
            go.AddComponent<SpriteRenderer>().sprite = UnityEngine.Sprite.Create(name, new Vector2(width, height));
            return go;
        }

        // A trigger box on the object's sprite; a body when it moves by itself against static ones.
        public static GameObject Hit(GameObject go, bool body = false, string tag = null)
        {
            go.AddComponent<BoxCollider2D>();
            if (body) go.AddComponent<Rigidbody2D>();
            if (tag != null) go.tag = tag;
            return go;
        }

        public static T Add<T>(GameObject go, object fields = null) where T : Component
        {
            var c = go.AddComponent<T>();
            // With no fields given, the component keeps its defaults.
            if (fields != null) Set(c, fields);
            return c;
        }

        public static T Asset<T>(object fields) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            Set(asset, fields);
            return asset;
        }

        // Sets serialized fields (private ones of base classes too) from an anonymous object's properties.
        public static void Set(object target, object fields)
        {
            // Each public property of the anonymous object is written to the member with the same
            // name. fields must not be null.
            foreach (var p in fields.GetType().GetProperties()) Set(target, p.Name, p.GetValue(fields));
        }

        public static void Set(object target, string name, object value)
        {
            // The walk goes from the runtime type up through its base types with DeclaredOnly, so
            // private members of base classes are found. The nearest declaration wins, with a
            // field taking precedence over a property at the same level. A read-only property is
            // passed over.
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                if (t.GetField(name, flags) is FieldInfo f) { f.SetValue(target, Fit(value, f.FieldType)); return; }
                if (t.GetProperty(name, flags) is PropertyInfo p && p.CanWrite) { p.SetValue(target, Fit(value, p.PropertyType)); return; }
            }
            // This is reached only when no type in the chain has a matching member, for example a
            // misspelt name.
            throw new System.ArgumentException(target.GetType().Name + " has no field " + name);
        }

        /// <summary>
        /// Only differing primitive types are converted: an int 2 bound for a float field becomes
        /// 2f. Other values pass through as they are, so a mismatch there makes SetValue throw.
        /// </summary>
        static object Fit(object value, System.Type type) =>
            value is System.IConvertible && type.IsPrimitive && value.GetType() != type ? System.Convert.ChangeType(value, type) : value;

        public static GameObject Ui(string name, Transform parent, float x = 0f, float y = 0f, bool active = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent);
            go.transform.localPosition = new Vector3(x, y, 0f);
            go.SetActive(active);
            return go;
        }

        public static Image Image(string name, Transform parent, Color color, bool active = true)
        {
            var image = Ui(name, parent, active: active).AddComponent<Image>();
            image.color = color;
            return image;
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            var label = Ui(name, parent).AddComponent<Text>();
            label.text = text;
            // Registering the text lets Look print it while it is active, non-empty and not fully
            // transparent.
            Hud.texts.Add(label);
            return label;
        }

        // The full-screen black panel a scene fades with.
        public static Image BlackPanel(Transform canvas, float alpha = 1f)
        {
            // Tap refuses every button while this panel is active, whatever its alpha.
            Hud.black = Image("BlackPanel", canvas, new Color(0f, 0f, 0f, alpha));
            return Hud.black;
        }

        public static Camera MainCamera(float y = 4f)
        {
            var go = Obj("Main Camera", null, 0f, y, "MainCamera");
            // The tag set by Obj is what lets Camera.main find this camera. z -10 has to be set
            // here because Obj always gives 0.
            go.transform.localPosition = new Vector3(0f, y, -10f);
            var cam = go.AddComponent<Camera>();
            go.AddComponent<AspectCam>();
            return cam;
        }

        public static Color Rgb(float r, float g, float b, float a = 1f) => new Color(r, g, b, a);
    }
}
