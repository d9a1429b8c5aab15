/*
 * Contract for play history: add, list and remove files, ask how long a file last played, and an
 * event that carries added files.
 */
using System;

namespace WMMediaPlayer.Infrastructure
{
    /// <summary>
    /// 播放历史
    /// </summary>
    public interface IHistoryFileList
    {
        event Action<MediaFileModel> AddMediaFiles;

        void AddMediaFile(MediaFileModel mf);

        int LastTimePlayDuration(MediaFileModel mediaFile);

        MediaFileModel[] GetMediaFiles();

        void RemoveMediaFile(MediaFileModel mf);
    }
}
