// Stand-in for DOTween (namespace DG.Tweening), for the game's scripts to build and run without Unity.
// The static entry points (DOTween, DOVirtual), the chained settings, the controls and the shortcut
// extension methods on the engine's types that the scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return DOTweenManager.Add(new Sequence());
        }

        /// <summary>Kills every tween whose id or target is targetOrId; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false) => ForEach(targetOrId, t => t.Kill(complete));

        /// <summary>Pauses every tween whose id or target is targetOrId; returns how many.</summary>
        public static int Pause(object targetOrId) => ForEach(targetOrId, t => t.Pause());

        /// <summary>Plays every tween whose id or target is targetOrId; returns how many.</summary>
        public static int Play(object targetOrId) => ForEach(targetOrId, t => t.Play());

        static int ForEach(object targetOrId, System.Action<Tween> action)
        {
            int n = 0;
            foreach (Tween t in DOTweenManager.All)
            {
                if (!t.active) continue;
                if (Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId))
                {
                    action(t);
                    n++;
                }
            }
            return n;
        }

        /// <summary>
        /// This stub's count includes every tween still in the manager's list, and killed tweens
        /// stay there until the next tick. DOTween returns only how many tweens this call killed.
        /// </summary>
        public static int KillAll(bool complete = false)
        {
            List<Tween> all = DOTweenManager.All;
            foreach (Tween t in all) t.Kill(complete);
            return all.Count;
        }

        /// <summary>Forgets every tween at once, without callbacks.</summary>
        public static void Clear(bool destroy = false)
        {
            // The destroy argument is ignored in this stub. In DOTween, true also destroys
            // DOTween's own GameObject and resets its settings to their defaults.
            DOTweenManager.Clear();
        }
    }

    public static class DOVirtual
    {
        /// <summary>Calls back after delay seconds (of unscaled time unless ignoreTimeScale is false).</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            CallTween t = new CallTween(delay, callback);
            t.ignoreTimeScale = ignoreTimeScale;
            return DOTweenManager.Add(t);
        }

        /// <summary>Tweens a float from..to and hands each value to onVirtualUpdate.</summary>
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return DOTweenManager.Add(new ValueTweener<float>(from, v => onVirtualUpdate(v), to, duration,
                                                              (a, b, p) => a + (b - a) * p, (a, b) => Math.Abs(b - a)));
        }
    }

    /// <summary>Chained settings; each returns the tween it was given.</summary>
    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// This stub has only the plain overload. DOTween's SetEase also takes an overshoot, an
        /// amplitude and period, or an AnimationCurve; here the Back eases always use the fixed
        /// overshoot.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.ignoreTimeScale = isIndependentUpdate; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
        /// <summary>The duration given becomes a speed (units per second).</summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.isSpeedBased = isSpeedBased; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetAs<T>(this T t, TweenParams p) where T : Tween
        {
            if (p.ease.HasValue) t.ease = p.ease.Value;
            if (p.ignoreTimeScale.HasValue) t.ignoreTimeScale = p.ignoreTimeScale.Value;
            if (p.onComplete != null) t.onComplete = p.onComplete;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

        // Sequences: parts are placed on the sequence's timeline.
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.lastAt = s.End;
            s.Add(s.lastAt, t);
            return s;
        }
        public static Sequence Join(this Sequence s, Tween t) { s.Add(s.lastAt, t); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t); return s; }
        public static Sequence Prepend(this Sequence s, Tween t)
        {
            s.ShiftAll(t.FullDuration);
            s.Add(0f, t);
            s.lastAt = 0f;
            return s;
        }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.ShiftEnd(interval); return s; }
        public static Sequence PrependInterval(this Sequence s, float interval) { s.ShiftAll(interval); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.AddCallback(s.End, callback); return s; }
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { s.AddCallback(atPosition, callback); return s; }
    }

    /// <summary>Controls; all accept a null or dead tween and then do nothing.</summary>
    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t) { return t != null && t.active; }
        public static bool IsPlaying(this Tween t) { return t != null && t.active && t.playing; }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.completed) t.playing = true;
            return t;
        }

        /// <summary>Back to the start values and plays again (from before the delay unless includeDelay is false).</summary>
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (t == null || !t.active) return;
            if (changeDelayTo >= 0f) t.delay = changeDelayTo;
            t.Rewind();
            t.elapsed = includeDelay ? 0f : t.delay;
            t.playing = true;
        }

        /// <summary>Jumps to the end, calling OnComplete; an auto-kill tween is then killed.</summary>
        public static void Complete(this Tween t)
        {
            if (t == null || !t.active || t.loops < 0 || t.completed) return;
            t.Goto(float.PositiveInfinity);
            t.elapsed = t.FullDuration;
            if (t.active && t.autoKill && t.parent == null) t.DoKill();
        }

        /// <summary>Stops the tween for good; with complete true it first jumps to the end (OnComplete runs).</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete && t.loops >= 0 && !t.completed) t.Goto(float.PositiveInfinity);
            t.DoKill();
        }
    }

    /// <summary>Tweens on the engine's objects: each reads its start value when it starts.</summary>
    public static class ShortcutExtensions
    {
        private static float Round(float v, bool snap) { return snap ? (float)Math.Round(v) : v; }

        private static Tweener F(object target, Func<float> get, Action<float> set, float end, float duration, bool snap = false)
        {
            ValueTweener<float> t = new ValueTweener<float>(get, set, end, duration,
                (a, b, p) => Round(a + (b - a) * p, snap), (a, b) => Math.Abs(b - a));
            t.target = target;
            return DOTweenManager.Add(t);
        }

        private static Tweener V3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snap = false)
        {
            ValueTweener<Vector3> t = new ValueTweener<Vector3>(get, set, end, duration,
                (a, b, p) => new Vector3(Round(a.x + (b.x - a.x) * p, snap), Round(a.y + (b.y - a.y) * p, snap), Round(a.z + (b.z - a.z) * p, snap)),
                (a, b) => (float)Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y) + (b.z - a.z) * (b.z - a.z)));
            t.target = target;
            return DOTweenManager.Add(t);
        }

        // Transform position
        public static Tweener DOMove(this Transform tr, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(tr, () => tr.position, v => tr.position = v, endValue, duration, snapping);
        }
        public static Tweener DOMoveX(this Transform tr, float endValue, float duration, bool snapping = false)
        {
            return F(tr, () => tr.position.x, x => { Vector3 p = tr.position; p.x = x; tr.position = p; }, endValue, duration, snapping);
        }
        public static Tweener DOMoveY(this Transform tr, float endValue, float duration, bool snapping = false)
        {
            return F(tr, () => tr.position.y, y => { Vector3 p = tr.position; p.y = y; tr.position = p; }, endValue, duration, snapping);
        }
        public static Tweener DOLocalMove(this Transform tr, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(tr, () => tr.localPosition, v => tr.localPosition = v, endValue, duration, snapping);
        }
        public static Tweener DOLocalMoveX(this Transform tr, float endValue, float duration, bool snapping = false)
        {
            return F(tr, () => tr.localPosition.x, x => { Vector3 p = tr.localPosition; p.x = x; tr.localPosition = p; }, endValue, duration, snapping);
        }
        public static Tweener DOLocalMoveY(this Transform tr, float endValue, float duration, bool snapping = false)
        {
            return F(tr, () => tr.localPosition.y, y => { Vector3 p = tr.localPosition; p.y = y; tr.localPosition = p; }, endValue, duration, snapping);
        }

        // Transform scale and rotation
        public static Tweener DOScale(this Transform tr, Vector3 endValue, float duration)
        {
            return V3(tr, () => tr.localScale, v => tr.localScale = v, endValue, duration);
        }
        public static Tweener DOScale(this Transform tr, float endValue, float duration)
        {
            return tr.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }
        /// <summary>Turns to the end euler angles the short way round.</summary>
        public static Tweener DORotate(this Transform tr, Vector3 endValue, float duration)
        {
            // This stub has no RotateMode argument, unlike DOTween's DORotate, which takes one and
            // defaults to Fast. Here each axis always turns the short way round, computed by Turn.
            ValueTweener<Vector3> t = new ValueTweener<Vector3>(() => tr.eulerAngles, v => tr.eulerAngles = v, endValue, duration,
                (a, b, p) => new Vector3(a.x + Turn(a.x, b.x) * p, a.y + Turn(a.y, b.y) * p, a.z + Turn(a.z, b.z) * p),
                (a, b) => Math.Abs(Turn(a.z, b.z)));
            t.target = tr;
            return DOTweenManager.Add(t);
        }
        private static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        // RectTransform, Camera
        public static Tweener DOSizeDelta(this RectTransform rt, Vector2 endValue, float duration, bool snapping = false)
        {
            ValueTweener<Vector2> t = new ValueTweener<Vector2>(() => rt.sizeDelta, v => rt.sizeDelta = v, endValue, duration,
                (a, b, p) => new Vector2(Round(a.x + (b.x - a.x) * p, snapping), Round(a.y + (b.y - a.y) * p, snapping)),
                (a, b) => (float)Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y)));
            t.target = rt;
            return DOTweenManager.Add(t);
        }
        public static Tweener DOOrthoSize(this Camera cam, float endValue, float duration)
        {
            return F(cam, () => cam.orthographicSize, v => cam.orthographicSize = v, endValue, duration);
        }

        // Alpha fades
        public static Tweener DOFade(this SpriteRenderer sr, float endValue, float duration)
        {
            return F(sr, () => sr.color.a, a => { Color c = sr.color; c.a = a; sr.color = c; }, endValue, duration);
        }
        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return F(g, () => g.color.a, a => { Color c = g.color; c.a = a; g.color = c; }, endValue, duration);
        }

        // Pause or play the tweens whose target or id is this component; returns how many.
        public static int DOPause(this Component target) { return DOTween.Pause(target); }
        public static int DOPlay(this Component target) { return DOTween.Play(target); }
    }
}
