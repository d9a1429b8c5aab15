namespace WMMediaPlayer.Stores
{
    /// <summary>
    /// 界面间共享的状态
    /// </summary>
    public class AppStore
    {
        /// <summary>
        /// 播放列表右键菜单打开中（此时列表不自动隐藏）
        /// </summary>
        public bool IsContextMenuOpen { get; set; }
    }
}
