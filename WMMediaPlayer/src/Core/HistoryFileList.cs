/*
 * Passes each file given to AddMediaFile straight to the handlers of the AddMediaFiles event
 * without keeping a list of its own. With no handlers attached, the call does nothing.
 */
using System;
using WMMediaPlayer.Infrastructure;
using WMMediaPlayer.Util;

namespace WMMediaPlayer.Core
{
    public class HistoryFileList : IHistoryFileList
    {
        public event Action<MediaFileModel> AddMediaFiles;

        public void AddMediaFile(MediaFileModel mf)
        {
            AddMediaFiles?.Invoke(mf);
        }

        public int LastTimePlayDuration(MediaFileModel mediaFile)
        {
            throw new NotSupportedException();
        }

        public MediaFileModel[] GetMediaFiles()
        {
            return null;
        }

        public void RemoveMediaFile(MediaFileModel mf)
        {
        }
    }
}
