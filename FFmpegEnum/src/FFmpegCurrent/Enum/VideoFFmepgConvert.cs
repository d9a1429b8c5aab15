namespace FFmpegCurrent.Enum
{
    /// <summary>
    /// Conversion job state. Noting is zero, the default, so an unset state reads as no state.
    /// </summary>
    public enum VideoFFmepgConvert
    {
        /// <summary>
        /// 无状态
        /// </summary>
        Noting,

        /// <summary>
        /// 正在执行
        /// </summary>
        Executing,

        /// <summary>
        /// 执行完毕
        /// </summary>
        Executed,

        /// <summary>
        /// 执行失败
        /// </summary>
        Failed
    }
}
