using System;

namespace WMMediaPlayer.Util
{
    /// <summary>
    /// 任务队列中执行的操作，参数为队列的任务上下文
    /// </summary>
    public delegate void TaskAction(object context);

    /// <summary>
    /// 任务状态
    /// </summary>
    public enum TaskState
    {
        Waiting,
        Runing,
        Completed,
        Error
    }

    /// <summary>
    /// 任务队列中的一项任务
    /// </summary>
    public class TaskItem
    {
        public TaskAction Action { get; set; }

        public TaskState State { get; set; }

        /// <summary>
        /// 失败后最多重试的次数
        /// </summary>
        public int MaxErrorCount { get; set; }

        public int CurrentErrorCount { get; set; }

        /// <summary>
        /// 最近一次失败的异常
        /// </summary>
        public Exception Exception { get; set; }
    }
}
