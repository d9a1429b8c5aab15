/*
 * Backs the rename dialog. The caller sets MediaFile before the dialog opens, Loaded pre-fills
 * PathName with the current name minus its extension, and Confirm writes the edited name back to
 * the model.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;
using System.Windows.Interop;
using WMMediaPlayer.Core;
using WMMediaPlayer.Infrastructure;
using WMMediaPlayer.Util;
using HandyControl.Controls;
using System.IO;

namespace WMMediaPlayer.ViewModel
{
    public class RechristenViewModel : UserViewModelBase
    {
        private MediaFileModel mediaFile;
        public MediaFileModel MediaFile
        {
            get { return mediaFile; }
            set
            {
                mediaFile = value;
                RaisePropertyChanged(nameof(MediaFile));
            }
        }

        private string _PathName;
        public string PathName
        {
            get { return _PathName; }
            set
            {
                _PathName = value;
                RaisePropertyChanged(nameof(PathName));
            }
        }
        public RechristenViewModel()
        {
            CloseCommand = new RelayCommand(CloseMethod);
            ConfirmCommand = new RelayCommand(ConfirmMethod);
            LoadedCommand = new RelayCommand(LoadedMethod);
        }

        private void LoadedMethod()
        {
            // Only the last path component survives GetFileNameWithoutExtension, so the AppData
            // prefix does not affect the result. For example, Name "clip.mp4" gives PathName
            // "clip".
            string nameFormat = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), MediaFile.Name);
            PathName = Path.GetFileNameWithoutExtension(nameFormat);
        }

        /// <summary>
        /// A blank PathName leaves Name unchanged. Otherwise the trimmed text keeps the extension
        /// of the real file path, so " holiday " with Path "D:\v\a.mkv" becomes "holiday.mkv".
        /// </summary>
        public async override void ConfirmMethod()
        {
            try
            {
                base.ConfirmMethod();
                if (!string.IsNullOrWhiteSpace(PathName))
                {
                    mediaFile.Name = PathName.Trim() + Path.GetExtension(MediaFile.Path);
                    MediaFile.Save();
                }
            }
            catch
            {
                await ShowUserTipHelper.ShowTrue("重命名失败！", "Main");
            }
        }
    }
}
