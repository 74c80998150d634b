// Small working replacement of the DOTween tween library (namespace DG.Tweening), written from how the
// game calls it: tweens, sequences, loops, ids, callbacks and the hidden object that drives them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { OutQuad, Linear, InExpo, OutExpo, InCubic }
    public enum LoopType { Restart, Incremental }
    public enum RotateMode { Fast }
    public enum LogBehaviour { ErrorsOnly }

    public abstract class Tween
    {
        internal object id;
        internal float duration;
        internal int loops = 1, loopsDone;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal TweenCallback onComplete, onPlay;
        internal Sequence parent;
        internal bool killed, captured, playing, done;
        internal float elapsed;

        // Reads the start values, once in the tween's life.
        internal abstract void Capture();
        // Sets the values at a point of the tween's own time, 0 to duration.
        internal abstract void Goto(float time);
        internal abstract void Rewind();
        internal abstract void Increment();
        internal abstract bool TargetDestroyed();

        internal float Eased(float progress)
        {
            if (curve != null) return curve.Evaluate(progress);
            switch (ease)
            {
                case Ease.Linear: return progress;
                case Ease.InExpo: return progress <= 0f ? 0f : MathF.Pow(2f, 10f * (progress - 1f));
                case Ease.OutExpo: return progress >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * progress);
                case Ease.InCubic: return progress * progress * progress;
                default: return 1f - (1f - progress) * (1f - progress);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly Action capture, rewind, increment;
        readonly Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Action capture, Action<float> apply, Action rewind, Action increment)
        {
            this.target = target; this.duration = Math.Max(0f, duration);
            this.capture = capture; this.apply = apply; this.rewind = rewind; this.increment = increment;
            DOTween.Add(this);
        }

        internal override void Capture() { if (!captured) { captured = true; capture(); } }
        internal override void Goto(float time) => apply(time >= duration ? Eased(1f) : Eased(time / duration));
        internal override void Rewind() { if (captured) rewind(); }
        internal override void Increment() => increment();
        internal override bool TargetDestroyed() => target == null;
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<(float start, Tween tween)> children = new List<(float, Tween)>();
        float lastStart;

        internal Sequence() { DOTween.Add(this); }

        public Sequence Append(Tween t) { lastStart = duration; return Insert(duration, t); }
        public Sequence Join(Tween t) => Insert(lastStart, t);
        /// <summary>
        /// lastStart stays at the last appended tween, so a Join after an interval starts alongside
        /// that tween, whereas DOTween joins at the start of the interval.
        /// </summary>
        public Sequence AppendInterval(float interval) { duration += Math.Max(0f, interval); return this; }

        Sequence Insert(float at, Tween t)
        {
            DOTween.live.Remove(t);
            t.parent = this;
            children.Add((at, t));
            duration = Math.Max(duration, at + t.duration);
            return this;
        }

        internal override void Capture() => captured = true;

        // Plays the nested tweens up to this time: each one's start and end in time order, then the
        // values of those still running.
        internal override void Goto(float time)
        {
            var events = new List<(float at, int index, int kind)>();
            for (int i = 0; i < children.Count; i++)
            {
                var (start, t) = children[i];
                if (!t.playing && start <= time) events.Add((start, i, 0));
                if (!t.done && start + t.duration <= time) events.Add((start + t.duration, i, 1));
            }
            foreach (var (_, index, kind) in events.OrderBy(e => e.at).ThenBy(e => e.index).ThenBy(e => e.kind))
            {
                var t = children[index].tween;
                if (kind == 0)
                {
                    t.playing = true;
                    t.Capture();
                    t.onPlay?.Invoke();
                }
                else
                {
                    t.done = true;
                    t.Goto(t.duration);
                    t.onComplete?.Invoke();
                }
                if (Root.killed) return;
            }
            foreach (var (start, t) in children)
                if (t.playing && !t.done) t.Goto(time - start);
        }

        Tween Root { get { Tween t = this; while (t.parent != null) t = t.parent; return t; } }

        internal override void Rewind()
        {
            for (int i = children.Count - 1; i >= 0; i--)
            {
                var t = children[i].tween;
                t.Rewind();
                t.playing = t.done = false;
            }
        }

        internal override void Increment()
        {
            foreach (var (_, t) in children) { t.Increment(); t.playing = t.done = false; }
        }

        internal override bool TargetDestroyed() => children.Any(c => c.tween.TargetDestroyed());
    }

    // Hidden object that drives every live tween each frame and survives scene loads.
    public class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Update(Time.deltaTime);
    }

    public static class DOTween
    {
        internal static readonly List<Tween> live = new List<Tween>();
        static DOTweenComponent driver;
        static bool safeMode = true;

        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            // Only the safe-mode flag is kept here: the recycle and log arguments are ignored and
            // nothing is returned, while DOTween's Init returns an object for further settings.
            if (useSafeMode.HasValue) safeMode = useSafeMode.Value;
        }

        public static Sequence Sequence() => new Sequence();

        // Stops every live top-level tween with this id, started or not.
        public static int Kill(object targetOrId, bool complete = false)
        {
            // Tweens are matched by id alone, whereas DOTween's Kill also matches a tween whose
            // target is the given object.
            var hit = live.Where(t => Equals(t.id, targetOrId)).ToList();
            foreach (var t in hit)
            {
                if (complete) { t.Capture(); t.Goto(t.duration); t.onComplete?.Invoke(); }
                t.killed = true;
                live.Remove(t);
            }
            return hit.Count;
        }

        internal static void Add(Tween t)
        {
            if (driver == null)
            {
                live.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
            live.Add(t);
        }

        internal static void Update(float deltaTime)
        {
            foreach (var t in live.ToList())
            {
                if (t.killed) continue;
                if (safeMode && t.TargetDestroyed()) { t.killed = true; live.Remove(t); continue; }
                if (!t.playing)
                {
                    t.playing = true;
                    t.Capture();
                    t.onPlay?.Invoke();
                    if (t.killed) continue;
                }
                Advance(t, deltaTime);
            }
        }

        static void Advance(Tween t, float deltaTime)
        {
            float to = t.elapsed + deltaTime;
            while (to >= t.duration)
            {
                t.Goto(t.duration);
                if (t.killed) return;
                to -= t.duration;
                t.loopsDone++;
                if (t.loops >= 0 && t.loopsDone >= t.loops)
                {
                    t.killed = true;
                    live.Remove(t);
                    t.onComplete?.Invoke();
                    return;
                }
                if (t.loopType == LoopType.Restart) t.Rewind(); else t.Increment();
                t.elapsed = 0f;
                // A loop of zero length goes round at most once a frame.
                if (t.duration <= 0f) return;
            }
            t.Goto(to);
            t.elapsed = to;
        }
    }
}
