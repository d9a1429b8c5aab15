/*
 * Runs the WPF App inside a single-instance wrapper. A second launch never raises Startup, so _app
 * stays null. That process then removes the executable's directory itself, because App.OnExit
 * never runs for it.
 */
using Microsoft.VisualBasic.ApplicationServices;
using Netpower.Models.App;
using System;
using System.Windows;
using Uninstall.Configs;
using Uninstall.Models;
using Uninstall.Utils;
using Uninstall.ViewModels;
using WMMediaPlayer.Config;

namespace Uninstall
{
    class Program
    {
        static App _app;
        [STAThread]
        static void Main(string[] args)
        {
            // A true result ends this process here without starting any UI.
            if (ExeHelper.TryRunCurrentExeInTempPath(args))
            {
                return;
            }

            var singleInstanceApp = new SingleInstanceAppWrapper();
            singleInstanceApp.Startup += SingleInstanceApp_Startup;
            singleInstanceApp.Run(args);
            if (_app == null)
            {
                ExeHelper.TryDeleteCurrentExeDirectory();
            }
        }

        private static void SingleInstanceApp_Startup(object sender, Microsoft.VisualBasic.ApplicationServices.StartupEventArgs e)
        {
            _app = new App();
            _app.InitializeComponent();
            _app.Run();
            // Cancel is set after Run returns so the wrapper does not start its own Windows Forms
            // message loop once WPF has finished.
            e.Cancel = true;
        }
    }

    /// <summary>
    /// 用于程序集程序的单例-Main 入口不是 Application 时，可以使用。
    /// </summary>
    public class SingleInstanceAppWrapper : WindowsFormsApplicationBase
    {
        public SingleInstanceAppWrapper()
        {
            // 设置当前应用程序为单一实例程序。
            this.IsSingleInstance = true;
        }
    }
}
