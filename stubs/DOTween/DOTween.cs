// Stand-in for the DOTween tween engine (DG.Tweening): tweens, sequences, delayed calls and eases.
// Tweens are stepped each frame by a hidden MonoBehaviour of their own (made by DOTween.Init or the
// first tween, kept across scenes, made again once the world is reset), in scaled time or, with
// SetUpdate(true), unscaled time. A tweener takes its start value when it starts (or at ForceInit).
// A sequence plays its parts at their positions; within a frame, starts, ends and callbacks come
// in time order (at one moment, in the order of the parts' positions), each completion once. A
// sequence that has started, or sits in another, is locked: a tween added to it then plays on its
// own. A tween whose target was destroyed is dropped; DOKill stops a target's tweens that are not
// in a sequence, and Kill stops a tween (a sequence with all it holds).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { OutQuad, InCubic, InBack, OutBack }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        static DOTweenComponent runner;

        public static void Init() => Ensure();
        public static Sequence Sequence() => Play(new Sequence());

        internal static T Play<T>(T t) where T : Tween
        {
            Ensure();
            active.Add(t);
            return t;
        }

        static void Ensure()
        {
            if (runner != null) return;
            active.Clear();
            var go = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave };
            Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<DOTweenComponent>();
        }

        internal static void Step()
        {
            foreach (var t in active.ToArray())
                if (t.parent == null) t.Goto(t.time + (t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime));
            active.RemoveAll(t => t.complete || t.killed || t.parent != null);
        }
    }

    sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Step();
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
            DOTween.Sequence().SetUpdate(ignoreTimeScale).InsertCallback(delay, callback);
    }

    public abstract class Tween
    {
        internal const float Eps = 1e-4f;
        public TweenCallback onComplete;
        internal object target;
        internal Sequence parent;
        internal float at, duration, time;
        internal bool unscaled, begun, complete, killed;
        internal Ease ease = Ease.OutQuad;

        public bool IsPlaying() => !complete && !killed;
        public void Kill() => killed = true;
        public bool IsComplete() => complete;
        public void ForceInit()
        {
            if (begun) return;
            begun = true;
            Begin();
        }

        internal virtual void Begin() { }
        internal abstract void Move(float t);

        internal void Goto(float t)
        {
            if (complete || killed) return;
            if (target is Object o && o == null) { killed = true; return; }
            ForceInit();
            Move(t);
            if (killed || time < duration - Eps) return;
            complete = true;
            if (onComplete != null) Engine.Run(() => onComplete());
        }
    }

    public sealed class Tweener : Tween
    {
        readonly System.Func<System.Action<float>> setup;
        System.Action<float> apply;

        internal Tweener(object target, float duration, System.Func<System.Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
        }

        internal override void Begin() => apply = setup();
        internal override void Move(float t)
        {
            time = t >= duration - Eps ? duration : Mathf.Max(t, 0);
            apply(Evaluate(duration > 0 ? time / duration : 1));
        }

        float Evaluate(float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.InCubic: return t * t * t;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                default: return t * (2 - t);
            }
        }
    }

    sealed class SequenceCallback : Tween
    {
        internal override void Move(float t) => time = t;
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>(); // by position, then as added
        float last;

        internal Sequence() { }

        bool Locked => begun || parent != null;

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(last, t);
        public Sequence Insert(float atPosition, Tween t)
        {
            if (Locked) return this;
            t.parent = this;
            t.at = last = atPosition;
            int k = items.Count;
            while (k > 0 && items[k - 1].at > atPosition) k--;
            items.Insert(k, t);
            Extend(atPosition + t.duration);
            return this;
        }
        public Sequence AppendCallback(TweenCallback callback) => InsertCallback(duration, callback);
        public Sequence InsertCallback(float atPosition, TweenCallback callback) => Insert(atPosition, new SequenceCallback { onComplete = callback });
        public Sequence AppendInterval(float interval)
        {
            if (Locked) return this;
            last = duration;
            Extend(last + interval);
            return this;
        }

        void Extend(float end)
        {
            if (end > duration) duration = end;
        }

        // Goes from one start, end or callback to the next up to t, so they happen in time order.
        internal override void Move(float t)
        {
            for (;;)
            {
                Tween next = null;
                float e = 0;
                foreach (var i in items)
                {
                    if (i.complete || i.killed) continue;
                    float ie = i.begun ? i.at + i.duration : i.at;
                    if (ie <= t + Eps && (next == null || ie < e)) { next = i; e = ie; }
                }
                if (next == null) break;
                Advance(Mathf.Max(e, time));
            }
            Advance(Mathf.Max(t, time));
        }

        void Advance(float x)
        {
            time = x;
            for (int k = 0; k < items.Count; k++)
            {
                var i = items[k];
                if (!i.complete && !i.killed && i.at <= x + Eps) i.Goto(x - i.at);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
