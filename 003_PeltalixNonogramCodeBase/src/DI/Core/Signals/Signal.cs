using System;

namespace Peltalix.DI.Signals
{
    /// <summary>
    /// A value event shared through the container.
    /// </summary>
    public class Signal<T>
    {
        private Action<T> _listeners;

        public void Subscribe(Action<T> listener) => _listeners += listener;

        public void Unsubscribe(Action<T> listener) => _listeners -= listener;

        public void Fire(T value) => _listeners?.Invoke(value);
    }
}
