/*
 * Both commands set Result and then call CloseAction, which whoever shows the dialog must supply.
 * If it is unset, the commands only set Result.
 */
using GalaSoft.MvvmLight.Command;

namespace WMMediaPlayer.ViewModel
{
    /// <summary>
    /// 打开链接对话框：确认时结果为输入的链接，关闭时为 null
    /// </summary>
    public class OpenUrlViewModel : GalaSoft.MvvmLight.ViewModelBase, HandyControl.Tools.Extension.IDialogResultable<string>
    {
        private string _Url;
        public string Url
        {
            get { return _Url; }
            set { Set(ref _Url, value); }
        }

        public string Result { get; set; }

        public System.Action CloseAction { get; set; }

        public RelayCommand ConfirmCommand { get; set; }

        public RelayCommand CloseCommand { get; set; }

        public OpenUrlViewModel()
        {
            // If nothing was typed, Url?.Trim() leaves Result null, the same as closing;
            // whitespace alone gives an empty string.
            ConfirmCommand = new RelayCommand(() => { Result = Url?.Trim(); CloseAction?.Invoke(); });
            CloseCommand = new RelayCommand(() => { Result = null; CloseAction?.Invoke(); });
        }
    }
}
