namespace WMMediaPlayer
{
    /// <summary>
    /// 新版视频功能窗口（压缩、降噪、转码）的视图模型
    /// </summary>
    public interface IVideoFunction
    {
    }
}
