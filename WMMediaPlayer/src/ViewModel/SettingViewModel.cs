/*
 * Holds the settings dialog's selected tab index and a bool Result exposed through HandyControl's
 * IDialogResultable. Cancel and confirm differ only in the Result they record; both then invoke
 * CloseAction and close the window passed as the command parameter, skipping either step when it
 * is null. SelectedIndex raises notification on every assignment, even when the value is
 * unchanged.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Windows;
using HandyControl.Tools.Extension;
using WMMediaPlayer.Util;

namespace WMMediaPlayer.ViewModel
{
    public class SettingViewModel : ViewModelBase, IDialogResultable<bool>
    {
        private int _SelectedIndex;

        public bool Result { get; set; }

        public Action CloseAction { get; set; }

        public RelayCommand<Window> CancelCommand { get; set; }

        public RelayCommand<Window> ConfrimCommand { get; set; }

        public int SelectedIndex
        {
            get
            {
                return _SelectedIndex;
            }
            set
            {
                _SelectedIndex = value;
                RaisePropertyChanged("SelectedIndex");
            }
        }

        public SettingViewModel()
        {
            CancelCommand = new RelayCommand<Window>(CancelCommandHandler);
            ConfrimCommand = new RelayCommand<Window>(ConfrimCommandHandler);
        }

        private void CancelCommandHandler(Window window)
        {
            Result = false;
            CloseAction?.Invoke();
            window?.Close();
        }

        private void ConfrimCommandHandler(Window window)
        {
            Result = true;
            CloseAction?.Invoke();
            window?.Close();
        }

    }
}
