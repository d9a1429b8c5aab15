/*
 * Instance version of the static wrapper: each object owns its own ExecuteHelper, timer and
 * subscriber list. Run calls the helper directly on the caller's thread, without Task.Run.
 * AbortProcessKill stops any pending timer before passing the options to the helper's ProcessKill.
 */
using System;
using System.Windows.Threading;
using FFmpegCurrent.Enum;
using Video.Common.Helpers;
using Video.Common.Helpers.Impls;

namespace FFmpegCurrent
{
    public class NewFFmpegHelpe
    {
        ExecuteHelper execute;
        DispatcherTimer timer;
        public NewFFmpegHelpe()
        {
            FFmpegHelperInitialize();
        }
        public event EventHandler<VideoFFmepgConvert> ConvertStatusChanged;

        public bool IsNotNullExecute => execute != null;

        public void FFmpegHelperInitialize()
        {
            execute = new ExecuteHelper();
            execute.ConvertStatusChanged -= ExecuteHelper_ConvertStatusChanged;
            execute.ConvertStatusChanged += ExecuteHelper_ConvertStatusChanged;
        }

        void ExecuteHelper_ConvertStatusChanged(object sender, VideoFFmepgConvert e)
        {
            ConvertStatusChanged?.Invoke(sender, e);
        }

        public void FFmpegHelperClose()
        {
            execute = null;
        }
        /// <summary>
        /// Unlike the static Run, this starts no timer, so FiringThread must be called separately.
        /// </summary>
        public void Run(string filePath, ExecuteOptions _options)
        {
            execute?.Run(filePath, _options);
        }
        /// <summary>
        /// The null-conditional calls make this a no-op when no timer was started or the helper was
        /// closed.
        /// </summary>
        public void AbortProcessKill(ExecuteOptions _options)
        {
            timer?.Stop();
            execute?.ProcessKill(_options);
        }

        /// <summary>
        /// Each call replaces the timer field. The value is in seconds, so 2.5 gives a single 2500
        /// ms tick, since Timer_Tick stops the timer.
        /// </summary>
        public void FiringThread(double value)
        {
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(value);
            timer.Tick -= Timer_Tick;
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        void Timer_Tick(object sender, EventArgs e)
        {
            timer.Stop();
        }
    }
}
