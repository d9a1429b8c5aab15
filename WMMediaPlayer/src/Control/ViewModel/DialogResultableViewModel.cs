/*
 * View model for association-style dialogs. Each click packs two things into a new
 * DialogResultable: whether the button meant accept, and the don't-ask-again checkbox. It then
 * calls CloseAction.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using System;

namespace WMMediaPlayer.Control.ViewModel
{
    /// <summary>
    /// 关联提示类对话框：按钮参数 "1" 接受、其他拒绝，Entity 为“不再提示”的勾选
    /// </summary>
    public class DialogResultableViewModel : ViewModelBase, IDialogResultable<DialogResultable>
    {
        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { Set(ref _IsChecked, value); }
        }

        /// <summary>
        /// Starts as a refusal with Entity false. The caller gets this if the dialog closes without
        /// the command running.
        /// </summary>
        public DialogResultable Result { get; set; } = new DialogResultable { Entity = false };

        public Action CloseAction { get; set; }

        public RelayCommand<string> ClickCommand { get; set; }

        public DialogResultableViewModel()
        {
            ClickCommand = new RelayCommand<string>(v =>
            {
                // Only "1" accepts. The checkbox value is read at the moment of the click.
                Result = new DialogResultable { Result = v == "1", Entity = IsChecked };
                CloseAction?.Invoke();
            });
        }
    }
}
