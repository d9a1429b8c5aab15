using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows;

namespace WMMediaPlayer.Pay.ViewModel
{
    /// <summary>
    /// 支付类型窗口逻辑处理类
    /// </summary>
    public class UserTipPayTextViewModel : ViewModelBase
    {
        private string _text;

        /// <summary>
        /// This is set by LoadedCommand. Until then, button clicks do nothing.
        /// </summary>
        private Window window { get; set; }
        /// <summary>
        /// 是否支持微信支付
        /// </summary>
        public bool TextType
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
                RaisePropertyChanged("TextType");
            }
        }
        /// <summary>
        /// 提示文本
        /// </summary>
        public string TextTip
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                RaisePropertyChanged("TextTip");
            }
        }

        /// <summary>
        /// 按钮左侧文字
        /// </summary>
        public string ButtonText1
        {
            get
            {
                return _ButtonText1;
            }
            set
            {
                _ButtonText1 = value;
                RaisePropertyChanged("ButtonText1");
            }
        }
        /// <summary>
        /// 按钮右侧文字
        /// </summary>
        public string ButtonText2
        {
            get
            {
                return _ButtonText2;
            }
            set
            {
                _ButtonText2 = value;
                RaisePropertyChanged("ButtonText2");
            }
        }

        /// <summary>
        /// 点击按钮
        /// </summary>
        public RelayCommand<string> ClickButtonCommand { get; set; }

        /// <summary>
        /// 加载窗口的命令
        /// </summary>
        public RelayCommand<Window> LoadedCommand { get; set; }

        private bool _Type = false;
        /// <summary>
        /// Default labels for the left and right buttons.
        /// </summary>
        private string _ButtonText1 = "取消";
        private string _ButtonText2 = "确认";

        /// <summary>
        /// 构造函数
        /// </summary>
        public UserTipPayTextViewModel()
        {
            //初始化命令
            this.ClickButtonCommand = new RelayCommand<string>(this.ConfirmMethod);
            this.LoadedCommand = new RelayCommand<Window>(this.LoadedMethod);
        }
        /// <summary>
        /// 点击按钮处理
        /// </summary>
        public void ConfirmMethod(string indexType)
        {
            if (window != null)
            {
                // Only "0" gives false. Any other value, including null, gives true. WPF allows
                // DialogResult only on a window shown with ShowDialog.
                window.DialogResult = indexType == "0" ? false : true;
                window.Close();
            }
        }

        /// <summary>
        /// 加载窗口处理
        /// </summary>
        public void LoadedMethod(Window _window)
        {
            window = _window;
        }
    }
}
