// Stand-in for the maker's billing service (Netpower.AppBase.Pay): goods windows open and raise
// their events, but no purchase can complete, so every window answers "not paid" and the goods
// list is unavailable (the callers fall back to their demo goods).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Netpower.Models.App;

namespace Netpower.AppBase.Pay
{
    public class PaymentManager
    {
        private readonly Dictionary<Type, Type> goodsWindows = new Dictionary<Type, Type>();

        public event EventHandler<GoodsWindowLoadEventArgs> GoodsWindowLoading;
        public event EventHandler<GoodsWindowLoadEventArgs> GoodsWindowLoaded;
        public event EventHandler<GoodsWindowClosedEventArgs> GoodsWindowClosed;

        /// <summary>注册支付方式：替身不能支付，无须记录</summary>
        internal void RegisterPay(string pay) { }

        /// <summary>扫码支付结果轮询：替身没有订单可查</summary>
        public void AutoQueryQrcodePayState()
        {
        }

        public void RegisterGoodsWindow(Type view, Type viewModel)
        {
            goodsWindows[view] = viewModel;
        }

        public bool IsDefaultGoodsWindow(Type view) => goodsWindows.ContainsKey(view);

        /// <summary>以模态打开商品窗口；替身无法完成支付，关闭后返回 false（未支付）</summary>
        public bool OpenCustomGoodsWindow<TView, TVm>() where TView : Window, new() where TVm : new()
        {
            var window = new TView { DataContext = new TVm() };
            var args = new GoodsWindowLoadEventArgs { Window = window };
            GoodsWindowLoading?.Invoke(this, args);
            if (args.IsCancel) return args.PaySuccess;
            window.Loaded += (s, e) => GoodsWindowLoaded?.Invoke(this, args);
            window.ShowDialog();
            GoodsWindowClosed?.Invoke(this, new GoodsWindowClosedEventArgs { Window = window, PaySuccess = false });
            return false;
        }

        /// <summary>商品信息来自支付服务器：替身不可用</summary>
        public Task<GoodsInfo[]> GetGoodsByIdsAsync(string[] ids)
        {
            return Task.FromException<GoodsInfo[]>(new InvalidOperationException("支付服务不可用"));
        }

        /// <summary>支付窗口：替身无法下单，不支付</summary>
        public Task OpenPayWindowAsync(OrderInfo order, Window owner)
        {
            return Task.CompletedTask;
        }
    }

    public class GoodsWindowLoadEventArgs : EventArgs
    {
        public Window Window { get; set; }
        public bool PaySuccess { get; set; }
        public bool IsCancel { get; set; }
    }

    public class GoodsWindowClosedEventArgs : EventArgs
    {
        public Window Window { get; set; }
        public bool PaySuccess { get; set; }
    }

    public class LenovoPayConfig
    {
        public long AppId { get; set; }
        public long MchId { get; set; }
        public string Key { get; set; }
    }

    public class WxQrcodePayConfig
    {
        public string AppId { get; set; }
    }

    public class AliQrcodePayConfig
    {
        public string AppId { get; set; }
    }

    public static class LenovoPayEx
    {
        public static void RegisterLenovoPay(this PaymentManager payment, LenovoPayConfig config) => payment.RegisterPay("LenovoPay");
    }

    public static class WxPayEx
    {
        public static void RegisterWxQrcodePay(this PaymentManager payment, WxQrcodePayConfig config) => payment.RegisterPay("WxQrcodePay");
    }

    public static class AliPayEx
    {
        public static void RegisterAliQrcodePay(this PaymentManager payment, AliQrcodePayConfig config) => payment.RegisterPay("AliQrcodePay");
    }
}
