/*
 * Backs a two-button tip dialog: the message and button labels are bindable (the labels default to
 * cancel and confirm), the window is captured when it loads, and a button click sets DialogResult
 * and closes it.
 */
using System.Windows;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.Pay.EntityClass;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace WMMediaPlayer.Pay.ViewModel
{
    /// <summary>
    /// 支付类型窗口逻辑处理类
    /// </summary>
    public partial class UserTipPayTextViewModel : GalaSoft.MvvmLight.ViewModelBase
    {

        /// <summary>
        /// Stays null until LoadedCommand runs, so a click before then does nothing.
        /// </summary>
        private System.Windows.Window window { get; set; }

        private bool _Type;
        public bool TextType
        {
            get { return _Type; }
            set { _Type = value; RaisePropertyChanged("TextType"); }
        }

        private string _ButtonText1 = "取消";
        public string ButtonText1
        {
            get { return _ButtonText1; }
            set { _ButtonText1 = value; RaisePropertyChanged("ButtonText1"); }
        }

        private string _ButtonText2 = "确认";
        public string ButtonText2
        {
            get { return _ButtonText2; }
            set { _ButtonText2 = value; RaisePropertyChanged("ButtonText2"); }
        }

        private string _text;
        public string TextTip
        {
            get { return _text; }
            set { _text = value; RaisePropertyChanged("TextTip"); }
        }

        public GalaSoft.MvvmLight.Command.RelayCommand<string> ClickButtonCommand { get; set; }

        public GalaSoft.MvvmLight.Command.RelayCommand<Window> LoadedCommand { get; set; }

        public UserTipPayTextViewModel()
        {
            ClickButtonCommand = new GalaSoft.MvvmLight.Command.RelayCommand<string>(ConfirmMethod);
            LoadedCommand = new GalaSoft.MvvmLight.Command.RelayCommand<Window>(LoadedMethod);
        }
        /// <param name="indexType"></param>
        public void ConfirmMethod(string indexType)
        {
            if (window != null)
            {
                // A "0" parameter means cancel and gives false; any other value, null included,
                // gives true. In WPF, setting DialogResult throws unless the window was opened
                // with ShowDialog.
                window.DialogResult = indexType == "0" ? false : true;
                window.Close();
            }
        }
        /// <param name="_window"></param>
        public void LoadedMethod(System.Windows.Window _window)
        {
            window = _window;
        }
    }

}
