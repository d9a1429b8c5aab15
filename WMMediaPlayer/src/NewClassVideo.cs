/*
 * Runs one FFmpeg command line through cmd.exe by way of NewFFmpegHelpe, and passes on only the
 * first status change of each run. The reported flag is cleared at the start of every conversion
 * and set by the first event the helper raises, so later helper events in that run are dropped.
 */
using System;
using System.Diagnostics;
using FFmpegCurrent;
using FFmpegCurrent.Enum;
using Video.Common.Helpers;

namespace WMMediaPlayer
{
    /// <summary>
    /// 单个任务的视频转换：经 NewFFmpegHelpe 以 cmd.exe 运行命令行，运行结束才返回，可中止
    /// </summary>
    public class NewClassVideo
    {
        readonly NewFFmpegHelpe helper = new NewFFmpegHelpe();
        ExecuteOptions options;
        /// <summary>
        /// Cleared by each NewVideoFormatConvert call so that the next run can report again.
        /// </summary>
        bool reported;

        /// <summary>
        /// 转换状态发生改变（每次运行通知一次）
        /// </summary>
        public event EventHandler<VideoFFmepgConvert> ConvertStatusChanged;

        public NewClassVideo()
        {
            helper.ConvertStatusChanged += (s, e) =>
            {
                if (reported) return;
                reported = true;
                ConvertStatusChanged?.Invoke(this, e);
            };
        }

        /// <summary>
        /// 视频转换，进程结束后返回
        /// </summary>
        /// <param name="cmd">完整的 FFmpeg 命令行</param>
        /// <param name="valueTime">允许超时的最大时长（秒）</param>
        public void NewVideoFormatConvert(string cmd, double valueTime)
        {
            reported = false;
            // Each run gets a new Process. The options object is kept in a field so that
            // AbortProcessKill can reach the running process.
            options = new ExecuteOptions { Arguments = cmd, ValueTime = valueTime, Process = new Process() };
            helper.Run("cmd.exe", options);
        }

        /// <summary>
        /// 中止正在运行的转换
        /// </summary>
        public void AbortProcessKill()
        {
            // Before the first conversion there is nothing to abort, so the call does nothing.
            if (options != null)
            {
                helper.AbortProcessKill(options);
            }
        }
    }
}
