// Stand-in for MaterialDesignThemes' Snackbar: shows the messages of its MessageQueue one at a
// time as its Content, each for the queue's duration, and collapses when none is left.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MaterialDesignThemes.Wpf
{
    public class Snackbar : ContentControl
    {
        public static readonly DependencyProperty MessageQueueProperty = DependencyProperty.Register(
            "MessageQueue", typeof(SnackbarMessageQueue), typeof(Snackbar), new PropertyMetadata(null, OnMessageQueueChanged));

        private readonly DispatcherTimer timer = new DispatcherTimer();

        public Snackbar()
        {
            Visibility = Visibility.Collapsed;
            timer.Tick += (s, e) => ShowNext();
        }

        public SnackbarMessageQueue MessageQueue
        {
            get => (SnackbarMessageQueue)GetValue(MessageQueueProperty);
            set => SetValue(MessageQueueProperty, value);
        }

        private static void OnMessageQueueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var snackbar = (Snackbar)d;
            if (e.OldValue is SnackbarMessageQueue oldQueue) oldQueue.MessageEnqueued -= snackbar.OnMessageEnqueued;
            if (e.NewValue is SnackbarMessageQueue newQueue) newQueue.MessageEnqueued += snackbar.OnMessageEnqueued;
            snackbar.ShowNext();
        }

        private void OnMessageEnqueued()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!timer.IsEnabled) ShowNext();
            }));
        }

        private void ShowNext()
        {
            timer.Stop();
            var queue = MessageQueue;
            if (queue != null && queue.TryDequeue(out var content))
            {
                // Here the queued object itself becomes Content and the bar just turns visible,
                // whereas MaterialDesign's Snackbar wraps it in a SnackbarMessage and animates it
                // in and out.
                Content = content;
                Visibility = Visibility.Visible;
                timer.Interval = queue.MessageDuration;
                timer.Start();
            }
            else
            {
                Content = null;
                Visibility = Visibility.Collapsed;
            }
        }
    }
}
