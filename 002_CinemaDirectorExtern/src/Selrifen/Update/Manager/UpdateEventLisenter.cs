using System;
using System.Collections.Generic;

namespace Selrifen.Update.Manager
{
    /// <summary>
    /// Carries the updater's callbacks from its worker threads to the main thread: the workers
    /// post them, and RootScript.Update runs them once a frame, in the order they were posted.
    /// </summary>
    public class UpdateEventLisenter
    {
        private readonly Queue<Action> _events = new Queue<Action>();

        public void Post(Action action)
        {
            lock (_events)
            {
                _events.Enqueue(action);
            }
        }

        public void Invoke()
        {
            Action[] events;
            lock (_events)
            {
                if (_events.Count == 0)
                {
                    return;
                }
                events = _events.ToArray();
                _events.Clear();
            }
            for (int i = 0; i < events.Length; ++i)
            {
                events[i]();
            }
        }
    }
}
