/*
 * Startup either performs a one-shot registry update and quits, or prepares the uninstall wizard.
 * Arguments are parsed and AppInfo is initialized before the registry lookup, because the product
 * code, hive and view all come from AppInfo. With --set-uninstallpath the app writes its uninstall
 * command under the product's Uninstall key and shuts down without showing pages. Otherwise it
 * registers the three wizard pages and the two uninstall actions with the shared
 * UninstallProgressVm. On exit the running executable's directory is removed.
 */
using Uninstall.UninstallActions;
using Uninstall.Utils;
using Uninstall.ViewModels;
using System.Linq;
using System.Windows;
using Uninstall.Pages;

namespace Uninstall
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            CommandArgs.TryParseFrom(e.Args);

            Configs.AppInfo.Instance.InitializeData();

            var productInfo = RegistryHelper.GetProductInfo(Configs.AppInfo.Instance.ProductCode, Configs.AppInfo.Instance.RegistryHive);
            // The flag is matched against the raw argument array, not through the parsed
            // CommandArgs.
            if (e.Args.Contains("--set-uninstallpath"))
            {
                try
                {
                    // When the product is not found in the registry, nothing is written, but the
                    // app still shuts down below.
                    if (productInfo != null)
                    {
                        var installDir = productInfo?.InstallLocation;
                        var info = new System.Collections.Generic.Dictionary<string, object>
                        {
                            { "UninstallPath", $"\"{System.IO.Path.Combine(installDir, "StartTipExe.exe")}\" Uninstall_vip" },
                            { "UninstallString", $"\"{System.IO.Path.Combine(installDir, "StartTipExe.exe")}\" Uninstall_vip" },
                            { "QuietUninstallString", $"\"{System.IO.Path.Combine(installDir, "StartTipExe.exe")}\" Uninstall_vip" },
                        };

                        // ModifyPath is added only when a product code is configured; the other
                        // three values point to the same command in every case.
                        if (!string.IsNullOrEmpty(Configs.AppInfo.Instance.ProductCode))
                        {
                            info.Add("ModifyPath", $"\"{System.IO.Path.Combine(installDir, "StartTipExe.exe")}\" Uninstall_vip");
                        }

                        RegistryHelper.TrySetValue(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + Configs.AppInfo.Instance.ProductName + " " + Configs.AppInfo.Instance.ProductVersion, info, Configs.AppInfo.Instance.RegistryHive, Configs.AppInfo.Instance.RegistryView);
                    }
                }
                catch
                {

                }
                // Shutdown runs whether or not the registry write succeeded, since the catch
                // swallows every failure. The return keeps the pages and actions from being
                // registered in this mode.
                Shutdown();
                return;
            }

            UninstallProgressVm.Instance.RegisterPage(
                UninstallPageItem.Create<UninstallConfirmationPage>(),
                UninstallPageItem.Create<UninstallPage>(true),
                UninstallPageItem.Create<UninstallCompletedPage>()
                );

            UninstallProgressVm.Instance.RegisterUninstallActions(
                new UninstallAction(ProcessKiller.Kill),
                new UninstallAction(Uninstaller.Uninstall)
                );
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);

            ExeHelper.TryDeleteCurrentExeDirectory();
        }
    }
}
