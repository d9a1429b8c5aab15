/*
 * A thin wrapper that gives the player one shared ObservableSelectableCollection of media files.
 * AddMediaFile also makes the file the current selection. JustAddMediaFile appends it without
 * touching the selection.
 */
using System.Collections.Generic;
using WMMediaPlayer.Infrastructure;
using WMMediaPlayer.Util;

namespace WMMediaPlayer.Core
{
    public class MediaFileList : IMediaFileList
    {
        public ObservableSelectableCollection<MediaFileModel> MediaFiles { get; private set; }
           = new ObservableSelectableCollection<MediaFileModel>();

        public MediaFileList()
        {

        }
        public void AddMediaFile(MediaFileModel mf)
        {
            MediaFiles.Add(mf);
        }

        public void JustAddMediaFile(MediaFileModel mf)
        {
            MediaFiles.JustAdd(mf);
        }

        public void RemoveMediaFile(MediaFileModel mf)
        {
            MediaFiles.Remove(mf);
        }

        /// <summary>
        /// Returns null for an empty list. On a non-empty list, an index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public MediaFileModel GetMediaFileItem(int index = 0)
        {
            if (MediaFiles.Count > 0)
            {
                return MediaFiles[index];
            }
            return null;
        }


    }
}
