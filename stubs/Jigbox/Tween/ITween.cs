// Stands in for Jigbox.Tween.ITween<T>: a running interpolation of a value over time, as its callbacks see it.
using System;

namespace Jigbox.Tween
{
    public interface ITween<T>
    {
        T Value { get; }

        T Begin { get; set; }

        T Final { get; set; }

        float Duration { get; set; }

        float Delay { get; set; }

        float DeltaTime { get; }

        TweenState State { get; }

        ITween<T> OnStart(Action<ITween<T>> callback);

        ITween<T> OnUpdate(Action<ITween<T>> callback);

        ITween<T> OnComplete(Action<ITween<T>> callback);

        void Start();

        void Kill();

        void Complete();

        T ValueAt(float time);
    }
}
