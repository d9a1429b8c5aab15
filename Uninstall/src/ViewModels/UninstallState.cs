namespace Uninstall.ViewModels
{
    /// <summary>
    /// 卸载进度
    /// </summary>
    public enum UninstallState
    {
        /// <summary>
        /// 尚未开始
        /// </summary>
        Ready,

        /// <summary>
        /// 正在卸载，此时不能关闭窗口
        /// </summary>
        Uninstalling,

        /// <summary>
        /// 卸载完成
        /// </summary>
        Completed
    }
}
