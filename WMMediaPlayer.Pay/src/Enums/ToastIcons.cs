namespace WMMediaPlayer.Pay.Enums
{
    /// <summary>
    /// Toast图标
    /// </summary>
    public enum ToastIcons
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 提示
        /// </summary>
        Information = 1,
        /// <summary>
        /// 错误
        /// </summary>
        Error = 2,
        /// <summary>
        /// 感叹号（警告）
        /// </summary>
        Warning = 3,
        /// <summary>
        /// 转圈（加载中）
        /// </summary>
        Busy = 4,
        /// <summary>
        /// 对勾（成功）
        /// </summary>
        Success = 5
    }
}
