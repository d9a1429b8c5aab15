/*
 * Static wrapper that runs an ExecuteHelper job on a thread-pool task and relays the helper's
 * ConvertStatusChanged events to static subscribers. The static constructor creates the helper.
 * FFmpegHelperClose clears it, after which Run does nothing until FFmpegHelperInitialize is called
 * again.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using FFmpegCurrent.Enum;
using Video.Common.Helpers;
using Video.Common.Helpers.Impls;

namespace FFmpegCurrent
{
    public class FFmpegHelper
    {
        private static ExecuteHelper execute;
        public static event EventHandler<VideoFFmepgConvert> ConvertStatusChanged;
        static DispatcherTimer timer;
        public static bool IsNotNullExecute => execute != null;
        static FFmpegHelper()
        {
            FFmpegHelperInitialize();
        }
        /// <summary>
        /// Each call replaces the helper, so events from the previous instance are no longer
        /// relayed. Removing before adding keeps at most one relay subscription on the new
        /// instance.
        /// </summary>
        public static void FFmpegHelperInitialize()
        {
            execute = new ExecuteHelper();
            execute.ConvertStatusChanged -= ExecuteHelper_ConvertStatusChanged;
            execute.ConvertStatusChanged += ExecuteHelper_ConvertStatusChanged;
        }

        private static void ExecuteHelper_ConvertStatusChanged(object sender, VideoFFmepgConvert e)
        {
            ConvertStatusChanged?.Invoke(sender, e);
        }

        public static void FFmpegHelperClose()
        {
            execute = null;
        }
        /// <summary>
        /// Because this is async void, callers cannot await it or catch its exceptions. The timer
        /// is created only after the background run returns.
        /// </summary>
        public static async void Run(string filePath, ExecuteOptions _options)
        {
            await Task.Run(() =>
            {
                execute?.Run(filePath, _options);
            });
            FiringThread(_options.ValueTime);
        }

        public static void FiringThread(double value)
        {
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(value);
            timer.Tick -= Timer_Tick;
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        /// <summary>
        /// Stopping on the first tick makes each timer fire once.
        /// </summary>
        static void Timer_Tick(object sender, EventArgs e)
        {
            timer.Stop();
        }
    }
}
