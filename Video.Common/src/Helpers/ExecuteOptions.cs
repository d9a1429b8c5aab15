/*
 * A mutable bag of settings for the runner: command arguments, working folder, stream encoding,
 * elevation, an optional caller-owned process, and the prefix for the log folder.
 */
using System.Diagnostics;
using System.Text;

namespace Video.Common.Helpers
{
    /// <summary>
    /// WaitForExit starts true and ValueTime starts at 180. Every other property starts null or
    /// false, and the runner replaces a null instance with a fresh one.
    /// </summary>
    public class ExecuteOptions
    {
        /// <summary>
        /// 编码器
        /// </summary>
        public Encoding Encoding { get; set; }

        /// <summary>
        /// 执行参数
        /// </summary>
        public string Arguments { get; set; }

        /// <summary>
        /// 执行目录
        /// </summary>
        public string WorkingDirectory { get; set; }

        /// <summary>
        /// 等待应用程序退出
        /// </summary>
        public bool WaitForExit { get; set; } = true;

        /// <summary>
        /// 允许超时的最大时长
        /// </summary>
        public double ValueTime { get; set; } = 180;

        /// <summary>
        /// 以管理员身份运行
        /// </summary>
        public bool RunAdmin { get; set; }

        /// <summary>
        /// 进程
        /// </summary>
        public Process Process { get; set; }

        /// <summary>
        /// 输出日志路径
        /// </summary>
        public string OutPutLogPath { get; set; }
    }
}
