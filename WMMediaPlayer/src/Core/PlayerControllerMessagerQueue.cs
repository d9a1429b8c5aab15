/*
 * Each enqueued message appears at once and is removed by its own two-second timer, so several
 * messages can be visible together.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace WMMediaPlayer.Core
{
    /// <summary>
    /// 播放控制区角落的短提示（如“快进5秒”“音量：54”），每条显示 2 秒后移除
    /// </summary>
    public class PlayerControllerMessagerQueue : ObservableObject
    {
        public ObservableCollection<string> Messages { get; } = new ObservableCollection<string>();

        public void Enqueue(string message)
        {
            Messages.Add(message);
            var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
            timer.Tick += (s, e) =>
            {
                // Stopping first makes each timer fire only once.
                timer.Stop();
                // Remove drops the first equal string, so duplicate messages still leave one by
                // one in order.
                Messages.Remove(message);
            };
            timer.Start();
        }
    }
}
