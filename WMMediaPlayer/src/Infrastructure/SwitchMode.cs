namespace WMMediaPlayer.Infrastructure
{
    /// <summary>
    /// 播放顺序（按名称保存；0-2 为切换按钮循环的三种）
    /// </summary>
    public enum SwitchMode
    {
        /// <summary>
        /// 列表循环
        /// </summary>
        ListLoop,
        /// <summary>
        /// 播完停止
        /// </summary>
        JustStop,
        /// <summary>
        /// 单个循环
        /// </summary>
        SingleLoop,
        /// <summary>
        /// 随机播放
        /// </summary>
        Random
    }
}
