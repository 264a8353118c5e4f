// Stand-in for DOTween (DG.Tweening): the DOTween entry class and the tween update loop, written to run the game's scripts without the real package.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Value(null, getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p);
        }

        public static Sequence Sequence() { return new Sequence(); }

        /// <summary>
        /// Only tweens whose target is this exact object are matched here; DOTween also kills
        /// tweens whose id, set with SetId, equals it.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null) return 0;
            int n = 0;
            foreach (var t in TweenManager.tweens.ToArray())
            {
                if (!t.active || t.sequenced || !ReferenceEquals(t.target, targetOrId)) continue;
                t.DoKill(complete);
                n++;
            }
            return n;
        }
    }

    internal static class TweenManager
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            // Re-subscribing every time keeps exactly one subscription, even if the engine cleared its events.
            EngineLoop.onTweenUpdate -= Update;
            EngineLoop.onTweenUpdate += Update;
            EngineLoop.onReset -= Reset;
            EngineLoop.onReset += Reset;
            tweens.Add(t);
        }

        internal static Tweener Value<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            T start = default(T);
            return new Tweener(target, duration, () => start = getter(), (e, k) =>
            {
                float p = e + k;
                setter(p == 0f ? start : p == 1f ? endValue : lerp(start, endValue, p));
            });
        }

        static void Update()
        {
            // All tweens here advance on scaled Time.deltaTime; DOTween also offers unscaled, late
            // and fixed updates and a global time scale.
            float scaled = Time.deltaTime;
            var snapshot = tweens.ToArray();
            foreach (var t in snapshot)
            {
                if (!t.active || t.sequenced || !t.playing) continue;
                if (t.TargetDestroyed) { t.KillQuiet(); continue; }
                try
                {
                    t.Goto(t.position + scaled * t.timeScale);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween stand-in: a tween callback or setter threw, the tween is killed: " + e);
                    t.KillQuiet();
                }
            }
            tweens.RemoveAll(t => !t.active || t.sequenced);
        }

        static void Reset()
        {
            foreach (var t in tweens) t.KillQuiet();
            tweens.Clear();
        }
    }
}
