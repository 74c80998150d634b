// Small working replacement of the DOTween tween library: the shortcuts the game calls on transforms,
// sprites, UI parts and the camera, and the chained settings.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
    }

    public static class ShortcutExtensions
    {
        // A tween between the value read when it starts and an end value; Incremental loops go on by
        // the same change.
        static Tweener To<T>(UnityEngine.Object target, float duration, Func<T> get, Action<T> set, Func<T, T> end,
            Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, T> sub)
        {
            T from = default, to = default;
            return new Tweener(target, duration,
                () => { from = get(); to = end(from); },
                e => set(lerp(from, to, e)),
                () => set(from),
                () => { var change = sub(to, from); from = to; to = add(to, change); });
        }

        static Tweener Vector(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end) =>
            To(target, duration, get, set, end, Vector3.LerpUnclamped, (a, b) => a + b, (a, b) => a - b);

        static Tweener Float(UnityEngine.Object target, float duration, Func<float> get, Action<float> set, float end) =>
            To(target, duration, get, set, _ => end, (a, b, e) => a + (b - a) * e, (a, b) => a + b, (a, b) => a - b);

        static Tweener Colour(UnityEngine.Object target, float duration, Func<Color> get, Action<Color> set, Func<Color, Color> end) =>
            To(target, duration, get, set, end, Color.LerpUnclamped, (a, b) => a, (a, b) => a);

        static Vector3 With(Vector3 v, int axis, float value) { if (axis == 0) v.x = value; else if (axis == 1) v.y = value; else v.z = value; return v; }
        static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        static Tweener MoveAxis(Transform t, int axis, float end, float duration) =>
            Float(t, duration, () => Axis(t.position, axis), v => t.position = With(t.position, axis, v), end);
        static Tweener LocalMoveAxis(Transform t, int axis, float end, float duration) =>
            Float(t, duration, () => Axis(t.localPosition, axis), v => t.localPosition = With(t.localPosition, axis, v), end);
        static Tweener ScaleAxis(Transform t, int axis, float end, float duration) =>
            Float(t, duration, () => Axis(t.localScale, axis), v => t.localScale = With(t.localScale, axis, v), end);

        public static Tweener DOMove(this Transform t, Vector3 end, float duration) => Vector(t, duration, () => t.position, v => t.position = v, _ => end);
        public static Tweener DOMoveX(this Transform t, float end, float duration) => MoveAxis(t, 0, end, duration);
        public static Tweener DOMoveY(this Transform t, float end, float duration) => MoveAxis(t, 1, end, duration);
        public static Tweener DOMoveZ(this Transform t, float end, float duration) => MoveAxis(t, 2, end, duration);
        public static Tweener DOLocalMoveX(this Transform t, float end, float duration) => LocalMoveAxis(t, 0, end, duration);
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration) => LocalMoveAxis(t, 1, end, duration);
        public static Tweener DOScale(this Transform t, Vector3 end, float duration) => Vector(t, duration, () => t.localScale, v => t.localScale = v, _ => end);
        public static Tweener DOScaleX(this Transform t, float end, float duration) => ScaleAxis(t, 0, end, duration);
        public static Tweener DOScaleY(this Transform t, float end, float duration) => ScaleAxis(t, 1, end, duration);

        // Turns by the shortest way to the end angles.
        static Vector3 Nearest(Vector3 from, Vector3 end)
        {
            float Turn(float a, float b) { float d = (b - a) % 360f; return d > 180f ? d - 360f : d < -180f ? d + 360f : d; }
            return new Vector3(from.x + Turn(from.x, end.x), from.y + Turn(from.y, end.y), from.z + Turn(from.z, end.z));
        }
        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
            Vector(t, duration, () => t.rotation.eulerAngles, v => t.rotation = Quaternion.Euler(v), from => Nearest(from, end));
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
            Vector(t, duration, () => t.localRotation.eulerAngles, v => t.localRotation = Quaternion.Euler(v), from => Nearest(from, end));

        // Reaches the end point in numJumps arcs of jumpPower height over the straight path.
        public static Tweener DOJump(this Transform t, Vector3 end, float jumpPower, int numJumps, float duration)
        {
            // DOTween's DOJump returns a Sequence built from separate move and jump tweens, while
            // this stub returns one Tweener that adds a parabolic height to the straight path.
            Vector3 from = default;
            return new Tweener(t, duration,
                () => from = t.position,
                e =>
                {
                    float arc = e * numJumps - MathF.Floor(e * numJumps);
                    var p = Vector3.LerpUnclamped(from, end, e);
                    p.y += e >= 1f ? 0f : jumpPower * 4f * arc * (1f - arc);
                    t.position = p;
                },
                () => t.position = from,
                () => { var change = end - from; from = end; end += change; });
        }

        static Color Alpha(Color c, float a) { c.a = a; return c; }
        public static Tweener DOFade(this SpriteRenderer r, float end, float duration) => Colour(r, duration, () => r.color, c => r.color = c, c => Alpha(c, end));
        public static Tweener DOFade(this Graphic g, float end, float duration) => Colour(g, duration, () => g.color, c => g.color = c, c => Alpha(c, end));
        public static Tweener DOFade(this CanvasGroup g, float end, float duration) => Float(g, duration, () => g.alpha, a => g.alpha = a, end);
        public static Tweener DOColor(this SpriteRenderer r, Color end, float duration) => Colour(r, duration, () => r.color, c => r.color = c, _ => end);
        public static Tweener DOColor(this Camera c, Color end, float duration) => Colour(c, duration, () => c.backgroundColor, v => c.backgroundColor = v, _ => end);

        // Types the new text in over the old one.
        public static Tweener DOText(this Text text, string end, float duration) =>
            To(text, duration, () => text.text, s => text.text = s, _ => end, (from, to, e) =>
            {
                int n = (int)MathF.Round(Math.Clamp(e, 0f, 1f) * Math.Max(from.Length, to.Length));
                return to.Substring(0, Math.Min(n, to.Length)) + (n < from.Length ? from.Substring(n) : "");
            }, (a, b) => a, (a, b) => a);
    }
}
