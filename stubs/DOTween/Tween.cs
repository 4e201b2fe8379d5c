// Stand-in for DOTween (namespace DG.Tweening), for the game's scripts to build and run without Unity.
// Written from how the scripts call it: tweens, tweeners and sequences that really move values frame by
// frame on the engine stand-in's tick, on scaled time or unscaled time with SetUpdate(true).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum LoopType { Restart, Yoyo, Incremental }

    /// <summary>A running tween. Its time goes: delay, then loops of duration each.</summary>
    public abstract class Tween
    {
        public float timeScale = 1f;
        internal object target;
        internal object id;

        internal float duration;
        internal float delay;
        internal int loops = 1;                 // -1 = infinite
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool isSpeedBased;
        internal bool ignoreTimeScale;
        internal bool autoKill = true;
        internal TweenCallback onStart, onUpdate, onComplete, onKill, onStepComplete;

        internal bool active = true;            // false once killed
        internal bool playing = true;
        internal bool started;
        internal bool completed;
        internal float elapsed;                 // own time, delay included
        internal int doneLoops;
        internal Sequence parent;

        /// <summary>Called once when the tween first passes its delay: captures start values.</summary>
        internal virtual void Startup() { }
        /// <summary>Sets the tweened value for the progress p (0 = start, 1 = end; beyond for Incremental loops).</summary>
        internal abstract void Apply(float p);
        /// <summary>What runs on completion before the user's OnComplete (DelayedCall's callback).</summary>
        internal virtual void Finished() { }

        // Frame times summed in floats fall a hair short of round numbers: 50 frames of 0.02 s end a 1 s tween.
        internal const float Epsilon = 1e-4f;

        internal float FullDuration
        {
            get { return delay + duration * (loops < 0 ? 1 : loops); }
        }

        internal bool TargetGone()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }

        /// <summary>Moves the tween to its own time t (delay included), firing callbacks on the way.</summary>
        internal void Goto(float t)
        {
            if (t < delay - Epsilon) return;
            if (!started)
            {
                started = true;
                Startup();
                if (onStart != null) onStart();
                if (!active) return;
            }
            float pt = t - delay;
            bool done = false;
            int k;
            float frac;
            if (loops >= 0 && pt >= duration * loops - Epsilon)
            {
                done = true;
                k = Math.Max(loops - 1, 0);
                frac = 1f;
            }
            else if (duration <= 0f)
            {
                k = 0;
                frac = 1f;
            }
            else
            {
                k = (int)(pt / duration);
                frac = (pt - k * duration) / duration;
            }
            Render(k, frac);
            if (!active) return;
            if (onUpdate != null) onUpdate();
            int passed = done ? Math.Max(loops, 1) : k;
            while (doneLoops < passed && active)
            {
                doneLoops++;
                if (onStepComplete != null) onStepComplete();
            }
            if (done && !completed && active)
            {
                completed = true;
                playing = false;
                Finished();
                if (onComplete != null) onComplete();
            }
        }

        internal void Render(int loop, float frac)
        {
            float p;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = Easing.Evaluate(ease, 1f - frac);
            else p = Easing.Evaluate(ease, frac);
            if (loopType == LoopType.Incremental) p += loop;
            Apply(p);
        }

        /// <summary>Back to the start values (if the tween has run) and to time 0.</summary>
        internal virtual void Rewind()
        {
            if (started) Apply(loopType == LoopType.Incremental ? 0f : Easing.Evaluate(ease, 0f));
            elapsed = 0f;
            doneLoops = 0;
            completed = false;
        }

        internal void DoKill()
        {
            if (!active) return;
            active = false;
            playing = false;
            if (onKill != null) onKill();
        }
    }

    /// <summary>A tween of one value from its current value (read when it starts) to an end value.</summary>
    public abstract class Tweener : Tween { }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly Func<T, T, float> distance;
        private readonly T end;
        private T start;
        private readonly bool hasFrom;

        internal ValueTweener(Func<T> getter, Action<T> setter, T end, float duration,
                              Func<T, T, float, T> lerp, Func<T, T, float> distance)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
            this.distance = distance;
        }

        internal ValueTweener(T from, Action<T> setter, T end, float duration,
                              Func<T, T, float, T> lerp, Func<T, T, float> distance)
            : this(null, setter, end, duration, lerp, distance)
        {
            start = from;
            hasFrom = true;
        }

        internal override void Startup()
        {
            if (!hasFrom) start = getter();
            if (isSpeedBased)
            {
                float speed = duration;
                duration = speed > 0f ? distance(start, end) / speed : 0f;
            }
        }

        internal override void Apply(float p)
        {
            setter(lerp(start, end, p));
        }
    }

    /// <summary>DOVirtual.DelayedCall: waits its duration, then calls back.</summary>
    internal sealed class CallTween : Tween
    {
        private readonly TweenCallback callback;
        internal CallTween(float delay, TweenCallback callback)
        {
            duration = delay;
            ease = Ease.Linear;
            this.callback = callback;
        }
        internal override void Apply(float p) { }
        internal override void Finished() { if (callback != null) callback(); }
    }

    /// <summary>Tweens, intervals and callbacks placed on one timeline; its time drives theirs.</summary>
    public sealed class Sequence : Tween
    {
        private struct Item
        {
            public float at;
            public Tween tween;             // null for a callback
            public TweenCallback callback;
        }

        private readonly List<Item> items = new List<Item>();
        private float lastTime = -1f;
        internal float lastAt;              // where the last appended part starts (Join puts the next one there)

        internal Sequence() { ease = Ease.Linear; }

        internal float End { get { return duration; } }

        internal void Add(float at, Tween tween)
        {
            if (tween == null) return;
            DOTweenManager.Detach(tween);
            tween.parent = this;
            items.Add(new Item { at = at, tween = tween });
            duration = Math.Max(duration, at + tween.FullDuration);
        }

        internal void AddCallback(float at, TweenCallback callback)
        {
            items.Add(new Item { at = at, callback = callback });
            duration = Math.Max(duration, at);
        }

        internal void ShiftEnd(float d) { duration += d; }

        /// <summary>Moves everything already placed later by d (Prepend).</summary>
        internal void ShiftAll(float d)
        {
            for (int i = 0; i < items.Count; i++)
            {
                Item it = items[i];
                it.at += d;
                items[i] = it;
            }
            duration += d;
        }

        internal override void Apply(float p)
        {
            float now = p * duration;
            if (loopType == LoopType.Incremental) now = (p - (float)Math.Floor(p)) * duration;
            if (now < lastTime && loopType != LoopType.Yoyo)
            {
                // A new loop: finish the passed one's callbacks, then rewind the parts.
                Fire(lastTime, duration + Epsilon);
                for (int i = items.Count - 1; i >= 0; i--)
                    if (items[i].tween != null) items[i].tween.Rewind();
                lastTime = -1f;
            }
            if (now >= lastTime)
            {
                for (int i = 0; i < items.Count && active; i++) Drive(items[i], now);
                Fire(lastTime, now);
            }
            else
            {
                for (int i = items.Count - 1; i >= 0 && active; i--) Drive(items[i], now);
            }
            lastTime = now;
        }

        private void Drive(Item it, float now)
        {
            if (it.tween == null || !it.tween.active) return;
            float local = now - it.at;
            if (local < 0f)
            {
                if (it.tween.started) it.tween.Rewind();
                return;
            }
            if (it.tween.completed && local >= it.tween.FullDuration) return;
            if (local < it.tween.FullDuration) it.tween.completed = false;
            it.tween.Goto(local);
        }

        private void Fire(float from, float to)
        {
            for (int i = 0; i < items.Count && active; i++)
            {
                if (items[i].callback == null) continue;
                float at = items[i].at;
                if (at > from && at <= to) items[i].callback();
            }
        }

        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
                if (items[i].tween != null) items[i].tween.Rewind();
            lastTime = -1f;
            elapsed = 0f;
            doneLoops = 0;
            completed = false;
        }
    }

    /// <summary>Settings kept apart and given to a tween with SetAs.</summary>
    public class TweenParams
    {
        internal Ease? ease;
        internal bool? ignoreTimeScale;
        internal TweenCallback onComplete;

        public TweenParams SetEase(Ease ease) { this.ease = ease; return this; }
        public TweenParams SetUpdate(bool isIndependentUpdate) { ignoreTimeScale = isIndependentUpdate; return this; }
        public TweenParams OnComplete(TweenCallback action) { onComplete = action; return this; }
    }

    /// <summary>Runs the tweens: advances them on Engine.Ticked, forgets them on Engine.Resetting.</summary>
    internal static class DOTweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static DOTweenManager()
        {
            Engine.Ticked += Tick;
            Engine.Resetting += Clear;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            tweens.Add(t);
            return t;
        }

        internal static void Detach(Tween t) { tweens.Remove(t); }

        internal static List<Tween> All { get { return new List<Tween>(tweens); } }

        internal static void Clear()
        {
            foreach (Tween t in tweens) { t.active = false; t.playing = false; }
            tweens.Clear();
        }

        private static void Tick()
        {
            Tween[] now = tweens.ToArray();
            foreach (Tween t in now)
            {
                if (!t.active) continue;
                if (t.TargetGone()) { t.DoKill(); continue; }
                if (!t.playing) continue;
                float dt = t.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                t.elapsed += dt * t.timeScale;
                try
                {
                    t.Goto(t.elapsed);
                }
                catch (Exception e)
                {
                    // As in the engine, a failing callback is logged and the other tweens go on.
                    Debug.LogException(e);
                }
                if (t.active && t.completed && t.autoKill) t.DoKill();
            }
            tweens.RemoveAll(t => !t.active);
        }
    }
}
