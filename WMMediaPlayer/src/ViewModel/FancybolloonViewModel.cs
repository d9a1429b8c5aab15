/*
 * Backs a tray notification balloon that shows an image and its file path. One command opens
 * Explorer with that file selected, and the other closes the balloon through the application's
 * taskbar icon.
 */
using System.Windows.Media;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using WMMediaPlayer.Util;

namespace WMMediaPlayer.ViewModel
{
    public class FancybolloonViewModel:ViewModelBase 
    {
        private string fileFullName;
        private ImageSource imageSource;

        public FancybolloonViewModel()
        {
            OpenImageCommand=new RelayCommand(OpenImageCommandExcuted);
            CloseBalloonCommand = new RelayCommand(CloseBalloonCommandExcuted);
        }

        private void CloseBalloonCommandExcuted()
        {
            App.Taskbar.CloseBalloon();
        }

        private void OpenImageCommandExcuted()
        {
            // The /select, switch makes Explorer open the folder that holds FileFullName with that
            // file highlighted.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = @"explorer",
                Arguments = "/select," + this.FileFullName
            });
        }

        public string FileFullName
        {
            get { return fileFullName; }
            // The false argument means no messenger broadcast.
            set => Set(ref fileFullName, value, false, "FileFullName");
        }

        public ImageSource ImageSource
        {
            get { return imageSource; }
            set => Set(ref imageSource, value, false, "ImageSource");
        }

        public RelayCommand OpenImageCommand { get; private set; }
        public RelayCommand CloseBalloonCommand { get; private set; }
    }
}
