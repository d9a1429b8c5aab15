// Stand-in for MaterialDesignThemes' SnackbarMessageQueue: messages wait here, from any thread,
// until a Snackbar bound to the queue shows them one after another, each for the given duration.
using System;
using System.Collections.Generic;

namespace MaterialDesignThemes.Wpf
{
    public class SnackbarMessageQueue
    {
        private readonly Queue<object> pending = new Queue<object>();

        public SnackbarMessageQueue(TimeSpan messageDuration)
        {
            MessageDuration = messageDuration;
        }

        internal TimeSpan MessageDuration { get; }

        internal event Action MessageEnqueued;

        public void Enqueue(object content)
        {
            lock (pending)
            {
                pending.Enqueue(content);
            }
            MessageEnqueued?.Invoke();
        }

        internal bool TryDequeue(out object content)
        {
            lock (pending)
            {
                content = pending.Count > 0 ? pending.Dequeue() : null;
                return content != null;
            }
        }
    }
}
