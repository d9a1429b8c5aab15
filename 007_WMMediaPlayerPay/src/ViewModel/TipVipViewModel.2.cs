using Netpower.Models.App;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using System;

using GoodsInfo = Netpower.Models.App.GoodsInfo;
using AppManager = Netpower.AppBase.AppManager;

namespace WMMediaPlayer.Pay.ViewModel
{
    /// <summary>
    /// 支付会员View逻辑类
    /// </summary>
    public class TipVipViewModel : IDialogResultable<bool>
    {
        /// <summary>
        /// 对话框结果
        /// </summary>
        public bool Result { get; set; }
        /// <summary>
        /// 关闭窗口的Action <br />
        /// 若关闭窗口时仅进行一个动作，<br />
        /// 参见 <see cref="Result"/> 且不使用此属性。
        /// </summary>
        public Action CloseAction { get; set; }
        /// <summary>
        /// 关闭窗口的命令
        /// </summary>
        public RelayCommand CloseCommand { get; set; }
        /// <summary>
        /// 购买会员命令
        /// </summary>
        public RelayCommand BuyVipCommand { get; set; }
        /// <summary>
        /// 加载窗口的命令
        /// </summary>
        public RelayCommand LoadedCommand { get; set; }
        /// <summary>
        /// 卸载窗口的命令
        /// </summary>
        public RelayCommand UnloadedCommand { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public TipVipViewModel()
        {
            //初始化命令
            this.CloseCommand = new RelayCommand(this.CloseMethod);
            this.BuyVipCommand = new RelayCommand(BuyVipMethod);
            this.LoadedCommand = new RelayCommand(LoadedMethod);
            this.UnloadedCommand = new RelayCommand(UnloadedMethod);
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void CloseMethod()
        {
            // Result is set before CloseAction runs, so the caller reads the chosen outcome when
            // the dialog ends.
            this.Result = false;
            this.CloseAction?.Invoke();
        }
        /// <summary>
        /// 购买会员
        /// </summary>
        private void BuyVipMethod()
        {
            // True means the user chose to buy. Closing or cancelling leaves it false.
            this.Result = true;
            this.CloseAction?.Invoke();
        }

        private void LoadedMethod()
        {
            // The flag is true only while this tip is loaded. Unloaded clears it, so other code
            // can tell whether the tip is on screen.
            PayHelp.Instance.IsTipShowWindow = true;
        }

        private void UnloadedMethod()
        {
            PayHelp.Instance.IsTipShowWindow = false;
        }
    }
}
