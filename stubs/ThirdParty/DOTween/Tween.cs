// Stand-in for DOTween (DG.Tweening): tweens, sequences and their settings, run each frame on the engine's loop.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Linear,
        OutQuad,
        InOutQuad,
        InQuart,
        InOutQuart,
        OutBounce
    }

    public enum RotateMode
    {
        Fast,
        LocalAxisAdd
    }

    /// <summary>A running animation: waits its delay, then plays its duration once per loop and ends with OnComplete.</summary>
    public abstract class Tween
    {
        public object id;
        public object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true;
        internal TweenCallback onComplete;
        internal Sequence sequenceParent;
        internal bool active = true;
        internal bool playing = true;
        internal bool complete;
        internal bool startupDone;
        internal float delayElapsed;
        internal float position;
        internal int completedLoops;

        internal Tween()
        {
            TweenManager.Add(this);
        }

        /// <summary>Length of the whole tween inside a sequence: its delay plus one pass per loop.</summary>
        internal float FullDuration
        {
            get { return delay + duration * (loops < 0 ? 1 : loops); }
        }

        /// <summary>Reads the start values from the target (first play, after the delay).</summary>
        internal abstract void Startup();

        /// <summary>Sets the target to the value at eased progress t (0..1).</summary>
        internal abstract void Apply(float t);

        internal void Update(float deltaTime)
        {
            if (!active || !playing || complete)
                return;
            if (delayElapsed < delay)
            {
                delayElapsed += deltaTime;
                if (delayElapsed < delay)
                    return;
                deltaTime = delayElapsed - delay;
            }
            Goto(position + deltaTime + completedLoops * duration);
        }

        /// <summary>Moves to elapsed time (past the delay, across loops) and fires OnComplete at the end.</summary>
        internal void Goto(float elapsed)
        {
            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }
            int loopCount = loops < 0 ? int.MaxValue : Math.Max(1, loops);
            if (duration <= 0f)
            {
                completedLoops = loopCount == int.MaxValue ? 0 : loopCount;
                position = 0f;
            }
            else
            {
                completedLoops = (int)Math.Min(loopCount, Math.Floor(elapsed / duration));
                position = elapsed - completedLoops * duration;
            }
            if (completedLoops >= loopCount)
            {
                position = duration;
                Apply(1f);
                Complete();
                return;
            }
            Apply(duration <= 0f ? 1f : Easing.Evaluate(ease, position / duration));
        }

        void Complete()
        {
            complete = true;
            playing = false;
            onComplete?.Invoke();
            if (autoKill && sequenceParent == null)
                active = false;
        }

        /// <summary>Stops the tween for good; with complete it first jumps to its end and fires OnComplete.</summary>
        internal void KillTween(bool complete)
        {
            if (!active)
                return;
            if (complete && !this.complete)
            {
                delayElapsed = delay;
                Goto(FullDuration - delay);
            }
            active = false;
        }

        public bool IsPlaying()
        {
            return active && playing && !complete;
        }

        /// <summary>Puts the target back at the start values and pauses.</summary>
        public void Rewind(bool includeDelay = true)
        {
            if (!active)
                return;
            playing = false;
            complete = false;
            if (includeDelay)
                delayElapsed = 0f;
            position = 0f;
            completedLoops = 0;
            if (startupDone)
                Apply(0f);
        }

        /// <summary>Rewinds and plays again from the start.</summary>
        public void Restart(bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (!active)
                return;
            if (changeDelayTo >= 0f)
                delay = changeDelayTo;
            Rewind(includeDelay);
            playing = true;
        }
    }

    /// <summary>A tween of one value from the target's value at start to an end value.</summary>
    public abstract class Tweener : Tween
    {
        /// <summary>Sets a new end value (and duration) and rewinds without pausing; with snapStartValue the start value becomes the target's current value.</summary>
        public abstract Tweener ChangeEndValue(object newEndValue, float newDuration = -1f, bool snapStartValue = false);
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> _getter;
        readonly DOSetter<T> _setter;
        readonly Func<T, T, float, T> _lerp;
        T _start;
        T _end;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            _getter = getter;
            _setter = setter;
            _end = endValue;
            _lerp = lerp;
            this.duration = duration;
        }

        internal override void Startup()
        {
            _start = _getter();
        }

        internal override void Apply(float t)
        {
            _setter(_lerp(_start, _end, t));
        }

        public override Tweener ChangeEndValue(object newEndValue, float newDuration = -1f, bool snapStartValue = false)
        {
            _end = (T)newEndValue;
            if (newDuration > 0f)
                duration = newDuration;
            position = 0f;
            completedLoops = 0;
            if (startupDone)
            {
                if (snapStartValue)
                    _start = _getter();
                Apply(0f);
            }
            return this;
        }
    }

    /// <summary>Tweens played one after another; a nested tween reads its start values when the sequence reaches it.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> _children = new List<KeyValuePair<float, Tween>>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        float _lastInsert;

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        /// <summary>Plays t alongside the last appended or joined tween, from the same start.</summary>
        public Sequence Join(Tween t)
        {
            return Insert(_lastInsert, t);
        }

        Sequence Insert(float at, Tween t)
        {
            // A sequence that has started (or was killed) takes no more tweens; they play on their own.
            if (!active || startupDone || t == null || !t.active || t.sequenceParent != null)
                return this;
            TweenManager.Remove(t);
            t.sequenceParent = this;
            _lastInsert = at;
            _children.Add(new KeyValuePair<float, Tween>(at, t));
            duration = Math.Max(duration, at + t.FullDuration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            if (!startupDone)
                duration += interval;
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void Apply(float t)
        {
            float at = t * duration;
            foreach (var child in _children.ToArray())
            {
                Tween tween = child.Value;
                if (!tween.active || at < child.Key || (tween.complete && t > 0f))
                    continue;
                float local = Math.Min(at - child.Key, tween.FullDuration);
                tween.complete = false;
                tween.delayElapsed = Math.Min(local, tween.delay);
                if (local >= tween.delay)
                    tween.Goto(local - tween.delay);
            }
        }
    }
}
