// Stand-in for DOTween (DG.Tweening): Tween, Tweener and Sequence, written to run the game's scripts without the real package.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        public float timeScale = 1f;
        public object target;
        /// <summary>
        /// Only these callbacks exist here; DOTween's Tween also has onPlay, onPause, onRewind and
        /// onKill, so a kill in this stub calls nothing.
        /// </summary>
        public TweenCallback onComplete, onUpdate, onStepComplete;

        internal float duration, delay, overshoot = EaseCurve.DefaultOvershoot, period;
        internal Ease ease = EaseCurve.DefaultEase;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool autoKill = true, active = true, playing = true, started, complete, sequenced;
        internal float position;
        internal int completedLoops;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : delay + duration * loops;

        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        internal abstract void OnBegin();
        internal abstract void OnApply(float eased, int increment);

        // Puts the tween at the given time (delay included), firing callbacks crossed on the way.
        internal void Goto(float time)
        {
            if (!active) return;
            if (TargetDestroyed) { KillQuiet(); return; }
            position = time;
            float full = FullDuration;
            if (!started)
            {
                if (time <= delay && time < full) return;
                started = true;
                OnBegin();
            }
            float t = Math.Max(0f, time - delay);
            int loopIdx;
            float local;
            bool done;
            if (duration <= 0f) { done = true; loopIdx = Math.Max(0, loops - 1); local = 1f; }
            else if (loops >= 0 && t >= duration * loops) { done = true; loopIdx = loops - 1; local = 1f; }
            else
            {
                done = false;
                loopIdx = (int)Math.Floor(t / duration);
                local = (t - loopIdx * duration) / duration;
            }
            Render(local, loopIdx);
            onUpdate?.Invoke();
            int finished = done ? loopIdx + 1 : loopIdx;
            while (completedLoops < finished)
            {
                completedLoops++;
                onStepComplete?.Invoke();
                if (!active) return;
            }
            if (done && !complete)
            {
                complete = true;
                playing = false;
                onComplete?.Invoke();
                if (autoKill && !sequenced) KillQuiet();
            }
        }

        internal void Render(float local, int loopIdx)
        {
            if (loopType == LoopType.Yoyo && (loopIdx & 1) == 1) local = 1f - local;
            OnApply(EaseCurve.Evaluate(ease, local, overshoot, period), loopType == LoopType.Incremental ? loopIdx : 0);
        }

        internal virtual void RewindInternal()
        {
            position = 0f;
            completedLoops = 0;
            complete = false;
            if (started) Render(0f, 0);
        }

        internal virtual void KillQuiet()
        {
            active = false;
            playing = false;
        }

        internal void DoKill(bool completeFirst)
        {
            if (!active) return;
            if (completeFirst && loops >= 0) Goto(FullDuration);
            KillQuiet();
        }
    }

    public class Tweener : Tween
    {
        readonly Action begin;
        readonly Action<float, int> apply;

        internal Tweener(object target, float duration, Action begin, Action<float, int> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
            TweenManager.Add(this);
        }

        internal override void OnBegin() { begin?.Invoke(); }
        internal override void OnApply(float eased, int increment) { apply(eased, increment); }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();
        readonly List<float> startTimes = new List<float>();
        float lastStart;

        internal Sequence()
        {
            ease = Ease.Linear;
            TweenManager.Add(this);
        }

        internal void Place(Tween t, float at)
        {
            if (t == null) return;
            t.sequenced = true;
            t.autoKill = false;
            children.Add(t);
            startTimes.Add(at);
            lastStart = at;
            duration = Math.Max(duration, at + t.FullDuration);
        }

        internal float Duration => duration;
        internal float LastStart => lastStart;

        internal override void OnBegin() { }

        internal override void OnApply(float eased, int increment)
        {
            float pos = eased * duration;
            for (int i = 0; i < children.Count; i++)
            {
                var c = children[i];
                float local = pos - startTimes[i];
                if (local < 0f) { if (c.started && c.position > 0f) c.RewindInternal(); continue; }
                if (c.complete && local >= c.FullDuration) continue;
                c.Goto(Math.Min(local, c.FullDuration));
                if (!active) return;
            }
        }

        internal override void RewindInternal()
        {
            for (int i = children.Count - 1; i >= 0; i--) children[i].RewindInternal();
            position = 0f;
            completedLoops = 0;
            complete = false;
        }

        internal override void KillQuiet()
        {
            base.KillQuiet();
            foreach (var c in children) c.KillQuiet();
        }
    }
}
