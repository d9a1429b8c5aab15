// Stand-in for the maker's app framework (Netpower.AppBase): the application hub that holds the
// account, payment, invoice, data, analytics and AB-test services. Sign-in, billing and invoices
// are not rebuilt: nobody is logged in, nothing is paid, no invoice is issued. AB roles come from a
// stable hash of the machine and test name.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Netpower.AppBase.Account;
using Netpower.AppBase.Data;
using Netpower.AppBase.Invoice;
using Netpower.AppBase.Pay;
using Netpower.AppPlugs.Models;
using Netpower.Models.App;

namespace Netpower.AppBase
{
    public class AppManager
    {
        public static AppManager Current { get; } = new AppManager();

        public AppIoc Ioc { get; } = new AppIoc();

        public IAccountManager Account => Ioc.GetOrAdd<IAccountManager>(() => new AccountManager());

        public PaymentManager Payment => Ioc.GetOrAdd(() => new PaymentManager());

        public DataManager DataManager => Ioc.GetOrAdd(() => new DataManager());

        public InvoiceManager Invoice => Ioc.GetOrAdd(() => new InvoiceManager());

        public AnalysisManager Analysis { get; } = new AnalysisManager();

        public ABTestManager ABTest { get; } = new ABTestManager();

        private AppConfig appConfig;

        public void SetAppConfig(AppConfig config)
        {
            appConfig = config;
        }

        /// <summary>统计服务初始化：替身把事件记在本地日志，无需连接</summary>
        public Task InitAnalysisAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>AB 配置初始化：替身按本机分组，不下载配置</summary>
        public Task InitABTestAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>插件接管商品窗口：替身没有插件，始终返回 false</summary>
        public bool TryOpenGoodsWindowFromPlug(WindowOpenType type, Window w = null)
        {
            return false;
        }

        /// <summary>开发者窗口：列出本地存储文件的内容</summary>
        public void OpenDevWindow()
        {
            new Window
            {
                Title = "Dev",
                Width = 480,
                Height = 360,
                Content = new System.Windows.Controls.TextBox { Text = DataManager.LocalStore.ToString(), IsReadOnly = true, TextWrapping = TextWrapping.Wrap }
            }.Show();
        }
    }

    /// <summary>框架的服务容器：每种服务一个实例</summary>
    public class AppIoc
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        internal AppIoc Register<T>(T service)
        {
            lock (services) services[typeof(T)] = service;
            return this;
        }

        internal T GetOrAdd<T>(Func<T> create)
        {
            lock (services)
            {
                if (!services.TryGetValue(typeof(T), out var service))
                    services[typeof(T)] = service = create();
                return (T)service;
            }
        }
    }

    public static class AppIocEx
    {
        public static AppIoc RegisterAccountManager<T>(this AppIoc ioc) where T : IAccountManager, new() => ioc.Register<IAccountManager>(new T());

        public static AppIoc RegisterDataManager<T>(this AppIoc ioc) where T : DataManager, new() => ioc.Register<DataManager>(new T());

        public static AppIoc RegisterPaymentManager<T>(this AppIoc ioc) where T : PaymentManager, new() => ioc.Register<PaymentManager>(new T());
    }

    public class AppConfig
    {
        public AppInfo AppInfo { get; set; }
        public ABTestConfig ABTestConfig { get; set; }
        public string SemInstallerNameFile { get; set; }
        public string SemApiConfigUrl { get; set; }
    }

    public class ABTestConfig
    {
        public string DownloadUrl { get; set; }
    }

    /// <summary>AB 分组：如 AB 服务一样，按本机名与试验名的稳定散列（MD5）把每台设备分到 "A" 或 "B"，不留用户可改的记录</summary>
    public class ABTestManager
    {
        /// <summary>指定的分组（试验名 → 组），只由测试代码写入</summary>
        private readonly Dictionary<string, string> roles = new Dictionary<string, string>();

        public bool IsRole(string testName, string group)
        {
            if (!roles.TryGetValue(testName, out var role))
                using (var md5 = MD5.Create())
                    role = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + testName))[0] % 2 == 0 ? "A" : "B";
            return role == group;
        }
    }

    public class UserChangingEventArgs : EventArgs
    {
        public User NewUser { get; set; }
    }

    public static class MicrosoftEx
    {
        public static void RegisterMicrosoftAccount(this IAccountManager account) => ((AccountManager)account).Register("Microsoft");

        public static void UseMicrosoftAccount(this IAccountManager account) => ((AccountManager)account).Use("Microsoft");

        public static void RegisterMicrosoftPay(this PaymentManager payment) => payment.RegisterPay("Microsoft");
    }

    public static class LenovoQrcodePayV1Ex
    {
        public static void RegisterLenovoQrcodePayV1(this PaymentManager payment, LenovoPayConfig config) => payment.RegisterPay("LenovoQrcodePayV1");
    }
}
