/*
 * Backs a tip dialog that closes through CloseAction, with Result false on close and true on buy.
 * It keeps PayHelp.Instance.IsTipShowWindow true from Loaded until Unloaded.
 */
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using System;
using Netpower.Models.App;
using GalaSoft.MvvmLight;
using GoodsInfo = Netpower.Models.App.GoodsInfo;
using AppManager = Netpower.AppBase.AppManager;

namespace WMMediaPlayer.Pay.ViewModel
{
    /// <summary>
    /// 支付会员View逻辑类
    /// </summary>
    public partial class TipVipViewModel : IDialogResultable<bool>
    {
        public bool Result { get; set; }
        public Action CloseAction { get; set; }
        public RelayCommand CloseCommand { get; set; }
        public RelayCommand BuyVipCommand { get; set; }
        public RelayCommand LoadedCommand { get; set; }
        public RelayCommand UnloadedCommand { get; set; }
        public TipVipViewModel()
        {
            CloseCommand = new RelayCommand(CloseMethod);
            BuyVipCommand = new RelayCommand(BuyVipMethod);
            LoadedCommand = new RelayCommand(LoadedMethod);
            UnloadedCommand = new RelayCommand(UnloadedMethod);
        }
        private void CloseMethod()
        {
            // Result is reset explicitly, so closing after an earlier buy still reports false.
            Result = false;
            CloseAction?.Invoke();
        }
        private void BuyVipMethod()
        {
            Result = true;
            CloseAction?.Invoke();
        }
        private void LoadedMethod()
        {
            PayHelp.Instance.IsTipShowWindow = true;
        }
        private void UnloadedMethod()
        {
            PayHelp.Instance.IsTipShowWindow = false;
        }
    }
}
