// Stand-in for DOTween (DG.Tweening): settings, control and shortcut extension methods, written to run the game's scripts without the real package.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            // Only null is skipped here; DOTween's settings methods also return a killed
            // (inactive) tween unchanged.
            if (t == null) return t;
            t.ease = ease == Ease.Unset ? EaseCurve.DefaultEase : ease;
            t.overshoot = EaseCurve.DefaultOvershoot;
            t.period = 0f;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            if (t == null) return t;
            t.SetEase(ease);
            t.overshoot = overshoot;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null) t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null) return t;
            t.SetLoops(loops);
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onUpdate = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            // Any non-null tween is placed here, while DOTween refuses to add a tween that is
            // killed or already nested in another Sequence.
            if (s != null && t != null) s.Place(t, s.Duration);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null && t != null) s.Place(t, s.LastStart);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.DoKill(complete);
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 LerpVector3(Vector3 a, Vector3 b, float p) { return a + (b - a) * p; }
        static float LerpFloat(float a, float b, float p) { return a + (b - a) * p; }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }

        // Transform

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.Value(target, () => target.localScale, v => target.localScale = v, endValue, duration, LerpVector3);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, mode);
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            Vector3 start = default(Vector3);
            return Punch(target, () => start = target.localPosition, () => target.localPosition = start,
                o => target.localPosition = snapping ? Round(start + o) : start + o, punch, duration, vibrato, elasticity);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = default(Vector3);
            return Punch(target, () => start = target.localScale, () => target.localScale = start,
                o => target.localScale = start + o, punch, duration, vibrato, elasticity);
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Quaternion start = default(Quaternion);
            return Punch(target, () => start = target.localRotation, () => target.localRotation = start,
                o => target.localRotation = start * Quaternion.Euler(o), punch, duration, vibrato, elasticity);
        }

        // Random rotation offsets (each axis within +-strength) visited in turn, back to the start rotation at the end.
        // randomness is accepted but not used.
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Quaternion start = default(Quaternion);
            Vector3[] keys = null;
            return new Tweener(target, duration, () =>
            {
                start = target.localRotation;
                int n = Math.Max(2, (int)Math.Round(vibrato * duration));
                keys = new Vector3[n + 1];
                for (int i = 1; i < n; i++)
                {
                    float decay = fadeOut ? (float)(n - i) / n : 1f;
                    keys[i] = new Vector3(strength.x * UnityEngine.Random.Range(-1f, 1f), strength.y * UnityEngine.Random.Range(-1f, 1f),
                        strength.z * UnityEngine.Random.Range(-1f, 1f)) * decay;
                }
            }, (e, k) =>
            {
                if (e <= 0f || e >= 1f) { target.localRotation = start; return; }
                int n = keys.Length - 1;
                float x = e * n;
                int i = Math.Min((int)Math.Floor(x), n - 1);
                target.localRotation = start * Quaternion.Euler(LerpVector3(keys[i], keys[i + 1], x - i));
            }).SetEase(Ease.Linear);
        }

        // Rigidbody

        public static Tweener DOMove(this Rigidbody target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenManager.Value(target, () => target.position, v => target.position = snapping ? Round(v) : v, endValue, duration, LerpVector3);
        }

        public static Tweener DORotate(this Rigidbody target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.rotation, q => target.rotation = q, endValue, duration, mode);
        }

        // Material

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return TweenManager.Value(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration, LerpFloat);
        }

        // UI Image

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return TweenManager.Value(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration, LerpFloat);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return TweenManager.Value(target, () => target.color, c => target.color = c, endValue, duration, (a, b, p) => a + (b - a) * p);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Math.Max(0f, Math.Min(1f, endValue));
            return TweenManager.Value(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, LerpFloat);
        }

        // AudioSource

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            endValue = Math.Max(0f, Math.Min(1f, endValue));
            return TweenManager.Value(target, () => target.volume, v => target.volume = v, endValue, duration, LerpFloat);
        }

        // TextMeshPro

        public static Tweener DOFade(this TMPro.TMP_Text target, float endValue, float duration)
        {
            return TweenManager.Value(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration, LerpFloat);
        }

        // Helpers

        static Vector3 Round(Vector3 v) { return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)); }

        static float WrapAngle(float a)
        {
            a %= 360f;
            if (a > 180f) a -= 360f;
            else if (a < -180f) a += 360f;
            return a;
        }

        static Tweener Rotate(object target, Func<Quaternion> get, Action<Quaternion> set, Vector3 endValue, float duration, RotateMode mode)
        {
            Quaternion q0 = default(Quaternion);
            Vector3 e0 = default(Vector3), change = default(Vector3);
            return new Tweener(target, duration, () =>
            {
                q0 = get();
                e0 = q0.eulerAngles;
                if (mode == RotateMode.Fast) change = new Vector3(WrapAngle(endValue.x - e0.x), WrapAngle(endValue.y - e0.y), WrapAngle(endValue.z - e0.z));
                else if (mode == RotateMode.FastBeyond360) change = endValue - e0;
                else change = endValue;
            }, (e, k) =>
            {
                float p = e + k;
                if (p == 0f) { set(q0); return; }
                switch (mode)
                {
                    case RotateMode.WorldAxisAdd: set(Quaternion.Euler(change * p) * q0); break;
                    case RotateMode.LocalAxisAdd: set(q0 * Quaternion.Euler(change * p)); break;
                    default: set(Quaternion.Euler(p == 1f ? e0 + change : e0 + change * p)); break;
                }
            });
        }

        // Runs on linear time by default (the decay already shapes it).
        // A decaying oscillation along the punch vector: full-strength swings towards the punch, swings back scaled by
        // elasticity, amplitude falling linearly to zero so the value ends exactly at its start.
        static Tweener Punch(object target, Action begin, Action restore, Action<Vector3> offset, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            elasticity = Math.Max(0f, Math.Min(1f, elasticity));
            int halfWaves = Math.Max(2, (int)Math.Round(vibrato * duration));
            return new Tweener(target, duration, begin, (e, k) =>
            {
                if (e <= 0f || e >= 1f) { restore(); return; }
                double s = Math.Sin(Math.PI * halfWaves * e);
                if (s < 0) s *= elasticity;
                offset(punch * (float)(s * (1 - e)));
            }).SetEase(Ease.Linear);
        }
    }
}
