/*
 * Runs as a command-line helper rather than a windowed app: it reads the first startup argument,
 * uninstalls when that argument is "uninstall", and then shuts the application down whatever
 * happened.
 */
using NPService;
using Netpower.Models;
using System.Windows;
using WMMediaPlayer.Config;
using Newtonsoft.Json;

namespace DrainageService
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // Any exception, including one from Uninstall, is swallowed here, so the finally block
            // still calls Shutdown and the process exits.
            try
            {
                base.OnStartup(e);
                
                var args = e.Args;
                if (args.Length > 0)
                {
                    string option = args[0];
                    switch (option)
                    {
                        case "install_1":
                            break;
                        case "uninstall"://卸载
                            PlayerServiceInstallerHelper.Instance.Uninstall();
                            break;
                        default:
                            break;
                    }
                }
            }
            catch
            {
            }
            finally
            {
                //关闭相关
                Shutdown();
            }
        }
    }


}
