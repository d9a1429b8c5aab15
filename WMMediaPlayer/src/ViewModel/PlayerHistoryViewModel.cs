/*
 * Wraps the media files returned by the history file list in an observable collection for binding;
 * the copy is taken once in the constructor, so later changes to the history source don't reach
 * it.
 */
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using WMMediaPlayer.Infrastructure;

namespace WMMediaPlayer.ViewModel
{
    public class PlayerHistoryViewModel : ViewModelBase
    {
        private IHistoryFileList historyFileList;

        public ObservableCollection<MediaFileModel> MediaFiles { get; set; }


        public PlayerHistoryViewModel(IHistoryFileList historyFileList)
        {
            this.historyFileList = historyFileList;
            this.MediaFiles = new ObservableCollection<MediaFileModel>(historyFileList.GetMediaFiles());
        }
    }
}
