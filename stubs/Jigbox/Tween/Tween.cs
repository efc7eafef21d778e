// Stands in for Jigbox.Tween.Tween<T>: the common tween; advances with the engine clock (Time.deltaTime, through
// TweenWorker), waits Delay, updates every Interval seconds, eases by MotionType/EasingType or a custom function,
// and raises OnStart, OnEndDelay, OnUpdate and OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jigbox.Tween
{
    public abstract class Tween<T> : ITween<T>
    {
        private readonly List<Action<ITween<T>>> onStart = new List<Action<ITween<T>>>();
        private readonly List<Action<ITween<T>>> onEndDelay = new List<Action<ITween<T>>>();
        private readonly List<Action<ITween<T>>> onUpdate = new List<Action<ITween<T>>>();
        private readonly List<Action<ITween<T>>> onComplete = new List<Action<ITween<T>>>();
        private Func<float, float> easing;
        private float delayLeft;
        private float sinceUpdate;

        protected Tween()
        {
            this.MotionType = MotionType.Linear;
            this.EasingType = EasingType.EaseIn;
        }

        protected Tween(Action<ITween<T>> onUpdate) : this()
        {
            this.OnUpdate(onUpdate);
        }

        public T Begin { get; set; }

        public T Final { get; set; }

        public float Duration { get; set; }

        public float Delay { get; set; }

        public float Interval { get; set; }

        public MotionType MotionType { get; set; }

        public EasingType EasingType { get; set; }

        public T Value { get; private set; }

        public float DeltaTime { get; private set; }

        public TweenState State { get; private set; }

        public ITween<T> FromTo(T begin, T final, float duration)
        {
            this.Begin = begin;
            this.Final = final;
            this.Duration = duration;
            return this;
        }

        public ITween<T> EasingWith(Func<float, float> easing)
        {
            this.easing = easing;
            return this;
        }

        public ITween<T> EasingWith(EasingType easingType)
        {
            this.easing = null;
            this.EasingType = easingType;
            return this;
        }

        public ITween<T> OnStart(Action<ITween<T>> callback)
        {
            this.onStart.Add(callback);
            return this;
        }

        public ITween<T> OnEndDelay(Action<ITween<T>> callback)
        {
            this.onEndDelay.Add(callback);
            return this;
        }

        public ITween<T> OnUpdate(Action<ITween<T>> callback)
        {
            this.onUpdate.Add(callback);
            return this;
        }

        public ITween<T> OnComplete(Action<ITween<T>> callback)
        {
            this.onComplete.Add(callback);
            return this;
        }

        public ITween<T> RemoveAllOnStart()
        {
            this.onStart.Clear();
            return this;
        }

        public ITween<T> RemoveOnComplete(Action<ITween<T>> callback)
        {
            this.onComplete.Remove(callback);
            return this;
        }

        public ITween<T> RemoveAllOnComplete()
        {
            this.onComplete.Clear();
            return this;
        }

        public void Start()
        {
            this.DeltaTime = 0f;
            this.delayLeft = this.Delay;
            this.sinceUpdate = 0f;
            this.Value = this.Begin;
            this.State = TweenState.Working;
            TweenWorker.Add(this.Step);
            Raise(this.onStart);
            if (this.State == TweenState.Working && this.delayLeft <= 0f)
            {
                Raise(this.onEndDelay);
                this.Advance(0f);
            }
        }

        public void Kill()
        {
            if (this.State == TweenState.Working)
            {
                this.State = TweenState.Killed;
            }
        }

        public void Complete()
        {
            if (this.State != TweenState.Working)
            {
                return;
            }
            this.DeltaTime = this.Duration;
            this.Value = this.ValueAt(this.Duration);
            Raise(this.onUpdate);
            this.Finish();
        }

        public T ValueAt(float time)
        {
            float rate = this.Duration <= 0f ? 1f : Mathf.Clamp01(time / this.Duration);
            return this.Lerp(this.Begin, this.Final, this.Ease(rate));
        }

        protected abstract T Lerp(T begin, T final, float rate);

        // Called by the worker each frame; false once the tween no longer runs.
        private bool Step(float deltaTime)
        {
            if (this.State != TweenState.Working)
            {
                return false;
            }
            if (this.delayLeft > 0f)
            {
                this.delayLeft -= deltaTime;
                if (this.delayLeft > 0f)
                {
                    return true;
                }
                deltaTime = -this.delayLeft;
                Raise(this.onEndDelay);
                if (this.State != TweenState.Working)
                {
                    return false;
                }
            }
            this.Advance(deltaTime);
            return this.State == TweenState.Working;
        }

        private void Advance(float deltaTime)
        {
            this.DeltaTime = Math.Min(this.DeltaTime + deltaTime, Math.Max(this.Duration, 0f));
            this.sinceUpdate += deltaTime;
            bool done = this.DeltaTime >= this.Duration;
            if (!done && this.sinceUpdate < this.Interval)
            {
                return;
            }
            this.sinceUpdate = 0f;
            this.Value = this.ValueAt(this.DeltaTime);
            Raise(this.onUpdate);
            if (done && this.State == TweenState.Working)
            {
                this.Finish();
            }
        }

        private void Finish()
        {
            this.State = TweenState.Done;
            Raise(this.onComplete);
        }

        private float Ease(float t)
        {
            if (this.easing != null)
            {
                return this.easing(t);
            }
            switch (this.EasingType)
            {
                case EasingType.EaseOut:
                    return 1f - this.Motion(1f - t);
                case EasingType.EaseInOut:
                    return t < 0.5f ? this.Motion(t * 2f) * 0.5f : 1f - this.Motion((1f - t) * 2f) * 0.5f;
                default:
                    return this.Motion(t);
            }
        }

        // The ease-in curve of the motion type.
        private float Motion(float t)
        {
            switch (this.MotionType)
            {
                case MotionType.Circular:
                    return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
                case MotionType.Back:
                    const float s = 1.70158f;
                    return t * t * ((s + 1f) * t - s);
                default:
                    return t;
            }
        }

        private void Raise(List<Action<ITween<T>>> callbacks)
        {
            foreach (Action<ITween<T>> callback in callbacks.ToArray())
            {
                callback(this);
            }
        }
    }
}
