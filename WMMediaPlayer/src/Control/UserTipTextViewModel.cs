/*
 * View model for a tip dialog with a confirm button and an optional cancel button. The button
 * command sets Result from its string parameter and then calls CloseAction, which is supplied by
 * whoever shows the dialog. That caller reads Result once the dialog has closed.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using System;

namespace WMMediaPlayer.Control
{
    /// <summary>
    /// 提示对话框（UserTipText / UserTipText2）：确认返回 true，取消返回 false，然后关闭
    /// </summary>
    public class UserTipTextViewModel : ViewModelBase, IDialogResultable<bool>
    {
        private string _text;
        public string TextTip
        {
            get { return _text; }
            set { Set(ref _text, value); }
        }

        private bool _Type;
        /// <summary>
        /// true 时同时显示取消按钮
        /// </summary>
        public bool TextType
        {
            get { return _Type; }
            set { Set(ref _Type, value); }
        }

        private string _ButtonText2 = "确认";
        public string ButtonText2
        {
            get { return _ButtonText2; }
            // A null value falls back to 确认, so the label is not left blank by null. An empty
            // string is kept as given.
            set { Set(ref _ButtonText2, value ?? "确认"); }
        }

        public bool Result { get; set; }

        public Action CloseAction { get; set; }

        /// <summary>
        /// "0" 取消，其他确认
        /// </summary>
        public RelayCommand<string> ClickButtonCommand { get; set; }

        public UserTipTextViewModel()
        {
            ClickButtonCommand = new RelayCommand<string>(v =>
            {
                // Any parameter other than "0", null included, counts as confirm. So "1" gives
                // true and "0" gives false.
                Result = v != "0";
                // Result is set before closing so that it is ready when the caller resumes.
                CloseAction?.Invoke();
            });
        }
    }
}
