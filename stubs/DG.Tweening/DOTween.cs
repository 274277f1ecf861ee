// Stand-in for DOTween: tweens that advance once a frame on the engine's clock, with delay, ease, id,
// Kill and the onUpdate/onComplete callbacks, for the calls the game makes (DOTween.To on a float,
// Transform.DOLocalMove/DOLocalMoveY/DORotate, Image.DOColor). Left out: sequences, loops, pause and
// play, relative and "from" tweens, speed-based tweens, the other shortcuts, eases and callbacks, the
// rotate modes other than Fast, snapping (the game never asks for it), capacity settings, safe-mode options and DOTween's log.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InOutSine, OutQuad, OutCubic, OutQuart, OutElastic }

    public enum RotateMode { Fast }

    public static class DOTween
    {
        private static List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.Ticks += Step;
            Engine.Resets += () => tweens.Clear();
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0;
            return Add(new TweenerCore<float, float, FloatOptions>(), null, duration,
                () => start = getter(), k => setter(k == 1 ? endValue : start + (endValue - start) * k));
        }

        /// <summary>Kills the tweens whose id or target is that object; with complete they first jump to
        /// their end and run onComplete. Returns how many were killed.</summary>
        public static int Kill(object idOrTarget, bool complete = false)
        {
            if (idOrTarget == null) return 0;
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (!t.m_Killed && (ReferenceEquals(t.m_Id, idOrTarget) || ReferenceEquals(t.m_Target, idOrTarget)))
                {
                    t.m_Killed = true;
                    n++;
                    if (complete) t.Complete();
                }
            tweens.RemoveAll(t => t.m_Killed);
            return n;
        }

        internal static T Add<T>(T t, object target, float duration, Action begin, Action<float> apply) where T : Tween
        {
            t.m_Target = target;
            t.m_Duration = duration;
            t.m_Begin = begin;
            t.m_Apply = apply;
            tweens.Add(t);
            return t;
        }

        // Tweens made during this step (in a callback) wait for the next frame.
        private static void Step(float dt)
        {
            foreach (Tween t in tweens.ToArray()) if (!t.m_Killed) t.Step(dt);
            tweens.RemoveAll(t => t.m_Killed);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1) / 2;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.OutQuart: return 1 - (1 - t) * (1 - t) * (1 - t) * (1 - t);
                case Ease.OutElastic:
                    if (t <= 0) return 0;
                    if (t >= 1) return 1;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3) + 1);
                default: return t * (2 - t); // OutQuad
            }
        }
    }

    public abstract class Tween
    {
        public TweenCallback onComplete, onUpdate;
        internal object m_Id, m_Target;
        internal float m_Delay, m_Duration;
        internal Ease m_Ease = Ease.OutQuad;
        internal double m_Elapsed;
        internal bool m_Started, m_Killed;
        internal Action m_Begin;
        internal Action<float> m_Apply;

        private bool TargetGone { get { return m_Target is UnityEngine.Object o && o == null; } }

        internal void Step(float dt)
        {
            if (TargetGone) { m_Killed = true; return; }
            m_Elapsed += dt;
            double t = m_Elapsed - m_Delay; // the 1e-4 margins absorb the drift of summed frame times
            if (t < 1e-4) return;
            bool done = t >= m_Duration - 1e-4;
            if (!Move(done ? 1 : DOTween.Evaluate(m_Ease, (float)(t / m_Duration)))) return;
            Call(onUpdate);
            if (done)
            {
                m_Killed = true;
                Call(onComplete);
            }
        }
        /// <summary>Jumps to the end and runs onComplete (Kill with complete).</summary>
        internal void Complete()
        {
            if (TargetGone || !Move(1)) return;
            Call(onComplete);
        }
        // Captures the start value on the first move; a failing getter or setter drops the tween.
        private bool Move(float k)
        {
            try
            {
                if (!m_Started) { m_Started = true; m_Begin(); }
                m_Apply(k);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                m_Killed = true;
                return false;
            }
        }
        private static void Call(TweenCallback c)
        {
            if (c == null) return;
            try { c(); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    public abstract class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.m_Delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_Ease = ease; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.m_Id = id; return t; }
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Add(new TweenerCore<Vector3, Vector3, VectorOptions>(), target, duration,
                () => start = target.localPosition,
                k => target.localPosition = k == 1 ? endValue : start + (endValue - start) * k);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0;
            return DOTween.Add(new TweenerCore<Vector3, Vector3, VectorOptions>(), target, duration,
                () => start = target.localPosition.y,
                k =>
                {
                    Vector3 p = target.localPosition;
                    p.y = k == 1 ? endValue : start + (endValue - start) * k;
                    target.localPosition = p;
                });
        }

        /// <summary>Turns each euler angle along the shortest way to the end angles.</summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero, delta = Vector3.zero;
            return DOTween.Add(new TweenerCore<Quaternion, Vector3, QuaternionOptions>(), target, duration,
                () =>
                {
                    start = target.eulerAngles;
                    delta = new Vector3(Shortest(start.x, endValue.x), Shortest(start.y, endValue.y), Shortest(start.z, endValue.z));
                },
                k => target.eulerAngles = k == 1 ? endValue : start + delta * k);
        }

        private static float Shortest(float from, float to)
        {
            float d = (to - from) % 360;
            if (d > 180) d -= 360;
            if (d < -180) d += 360;
            return d;
        }
    }

    public static class DOTweenModuleUI
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration)
        {
            Color start = default(Color);
            return DOTween.Add(new TweenerCore<Color, Color, ColorOptions>(), target, duration,
                () => start = target.color, k => target.color = k == 1 ? endValue : Color.Lerp(start, endValue, k));
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<T>();
    public delegate void DOSetter<T>(T value);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener
    {
        internal TweenerCore() { }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct QuaternionOptions { }
    public struct ColorOptions { }
}
