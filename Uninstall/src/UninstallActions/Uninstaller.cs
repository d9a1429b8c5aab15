/*
 * Removes the installed product: its file associations (through RegisterEditor.exe beside the
 * player), the desktop and Start menu shortcuts, the install folder and the Uninstall registry key
 * that --set-uninstallpath writes. The install folder comes from -l, otherwise from the registry.
 */
using System.Diagnostics;
using System.IO;
using Uninstall.Configs;
using Uninstall.Utils;
using Uninstall.ViewModels;

namespace Uninstall.UninstallActions
{
    public static class Uninstaller
    {
        public static void Uninstall()
        {
            var appInfo = AppInfo.Instance;
            var installDir = CommandArgs.Value?.AppLocation;
            if (string.IsNullOrWhiteSpace(installDir))
            {
                installDir = RegistryHelper.GetProductInfo(appInfo.ProductCode, appInfo.RegistryHive)?.InstallLocation;
            }

            if (!string.IsNullOrWhiteSpace(installDir) && Directory.Exists(installDir))
            {
                // 取消文件关联，RegisterEditor 要在安装目录删除前运行完
                var registerEditor = Path.Combine(installDir, "RegisterEditor.exe");
                if (File.Exists(registerEditor))
                {
                    try
                    {
                        using (var process = Process.Start(new ProcessStartInfo(registerEditor, "Delete") { UseShellExecute = false, CreateNoWindow = true, WorkingDirectory = installDir }))
                        {
                            process.WaitForExit(30000);
                        }
                    }
                    catch
                    {
                    }
                }

                try
                {
                    Directory.Delete(installDir, true);
                }
                catch
                {
                }
            }

            ShortcutHelper.TryDeleteDesktopShortcut(appInfo.ProductName);
            ShortcutHelper.TryDeleteStartMenuShortcut(appInfo.ProductName, appInfo.ProductName);

            RegistryHelper.TryDeleteKey(RegistryHelper.UninstallKey + appInfo.ProductName + " " + appInfo.ProductVersion, appInfo.RegistryHive, appInfo.RegistryView);
        }
    }
}
