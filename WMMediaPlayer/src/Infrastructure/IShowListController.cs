/*
 * Lets components send and receive changes to whether the playlist is visible.
 */
namespace WMMediaPlayer.Infrastructure
{
    /// <summary>
    /// 播放列表显示状态的收发方
    /// </summary>
    public interface IShowListController
    {
        bool CurrentListVisible { get; set; }

        void ReceivedListVisibleChanged(bool receviedResult);

        void SentListVisibleChanged();
    }
}
