/*
 * Shows one of three filter panels at a time. The constructor builds the video-adjust, sound-track
 * and subtitle views once and starts on the adjust view. SelectButtonMethod then swaps UserView
 * between those same instances, so each panel keeps its control state while it is hidden.
 */
using System.Windows.Controls;
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using WMMediaPlayer.View.Component;
using WMMediaPlayer.View.ToolView;

namespace WMMediaPlayer.ViewModel.VideoFilterModel
{
    public class FilterAllViewModel : ViewModelBase
    {
        private VideoAdjustView adjustView { get; set; }
        private SoundTrackView soundTrack { get; set; }
        private SubtitleView subtitleVw { get; set; }

        private UserControl userControl;

        public UserControl UserView
        {
            get { return userControl; }
            set
            {
                // Raises PropertyChanged on every assignment, even when the same panel is set
                // again.
                userControl = value;
                RaisePropertyChanged(nameof(UserView));
            }
        }

        /// <summary>
        /// 左右选择按钮命令
        /// </summary>
        public ICommand SelectButtonCommand { get; set; }

        public FilterAllViewModel()
        {
            adjustView = new VideoAdjustView();
            soundTrack = new SoundTrackView();
            subtitleVw = new SubtitleView();
            // The string the button passes as command parameter goes straight to
            // SelectButtonMethod.
            SelectButtonCommand = new RelayCommand<string>(SelectButtonMethod, false);

            UserView = adjustView;
        }

        /// <summary>
        /// 左右选择按钮方法
        /// </summary>
        /// <param name="type">0视频1音轨2字幕</param>
        public void SelectButtonMethod(string type)
        {
            // Only "0", "1" and "2" match; any other value, null included, leaves the current
            // panel in place.
            switch (type)
            {
                case "0":
                    UserView = adjustView;
                    break;
                case "1":
                    UserView = soundTrack;
                    break;
                case "2":
                    UserView = subtitleVw;
                    break;
            }
        }
    }
}
