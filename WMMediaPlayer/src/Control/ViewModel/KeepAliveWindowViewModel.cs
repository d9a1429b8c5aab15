/*
 * Records the choice made in the desktop protection prompt, then closes the window it was given.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows;
using WMMediaPlayer.Pay;

namespace WMMediaPlayer.Control.ViewModel
{
    /// <summary>
    /// 桌面关联保护提示（StartTipExe start）：Result.Result 为是否开启，Result.Entity 为是否会员
    /// </summary>
    public class KeepAliveWindowViewModel : ViewModelBase
    {
        private readonly Window window;

        /// <summary>
        /// Null until a button is clicked. After that, Result holds whether "1" was pressed and
        /// Entity holds PayHelp's VIP state at click time.
        /// </summary>
        public DialogResultable Result { get; set; }

        public RelayCommand<string> ClickCommand { get; set; }

        public KeepAliveWindowViewModel(Window window)
        {
            this.window = window;
            ClickCommand = new RelayCommand<string>(v =>
            {
                Result = new DialogResultable { Result = v == "1", Entity = PayHelp.Instance.IsVip };
                // Uses the window passed to the constructor; a null window is simply not closed.
                this.window?.Close();
            });
        }
    }
}
