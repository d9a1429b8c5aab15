using WMMediaPlayer.Core;

namespace WMMediaPlayer.Infrastructure
{
    /// <summary>
    /// 播放列表
    /// </summary>
    public interface IMediaFileList
    {
        ObservableSelectableCollection<MediaFileModel> MediaFiles { get; }

        /// <summary>
        /// 添加并选中
        /// </summary>
        void AddMediaFile(MediaFileModel mf);

        /// <summary>
        /// 只添加，不改变选中项
        /// </summary>
        void JustAddMediaFile(MediaFileModel mf);

        void RemoveMediaFile(MediaFileModel mf);

        /// <summary>
        /// 列表为空时返回 null
        /// </summary>
        MediaFileModel GetMediaFileItem(int index = 0);
    }
}
