/*
 * Acts as a helper process whose behaviour depends on its first command-line argument. With
 * "start" it takes a named mutex so only one instance runs, shows a small keep-alive window in a
 * WPF application, and then turns the view model's result and VIP flag into an exit code once the
 * window closes. With "Uninstall_vip" it sets up the payment helper with this assembly's version
 * and logs in by device. It then uses StartApp to launch WMMediaPlayer.exe or Uninstall.exe from
 * this executable's folder, and StartApp ends the process. Any exception returns -1.
 */
using System;
using System.Windows;
using System.Threading;
using ViewModel = WMMediaPlayer.Control.ViewModel;
using View = WMMediaPlayer.Control.View;
using PlayerTool = WMMediaPlayer.Control.Tool;
using System.Threading.Tasks;
using System.Windows.Controls;
using WMMediaPlayer.Pay;
using System.Reflection;
using WMMediaPlayer.Control.ViewModel;
using WMMediaPlayer.Control;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;

namespace StartTipExe
{
    class Program
    {
        /// <summary>
        /// Both "start" instances use this name, so a second one sees the mutex already exists and
        /// returns -1.
        /// </summary>
        private const string MutexName = "WMMediaPlayer_StartTipExe";
        /// <summary>
        /// The static field keeps the mutex referenced for the whole life of the process.
        /// </summary>
        static Mutex _mutex;
        /// <summary>
        /// WPF windows need a single-threaded apartment on the main thread.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            try
            {
                if (args != null && args.Length > 0)
                {
                    switch (args[0])
                    {
                        case "start":
                            // Asks for initial ownership; createdNew is false when another process
                            // already holds the name.
                            _mutex = new Mutex(true, MutexName, out bool createdNew);
                            if (!createdNew)
                            {
                                return -1;
                            }
                            PlayerTool.UserSpriteWindow tool = new PlayerTool.UserSpriteWindow();
                            View.KeepAliveWindowView view = new View.KeepAliveWindowView(tool);
                            // The window helper receives 50 and 50 as given, and the view also
                            // holds the same tool.
                            var window = tool.GetNewUserSpriteWindow(view, 50, 50);
                            window.Content = view;
                            Application app = new Application();
                            // Run blocks until the window closes, so the view model's result is
                            // only read after that.
                            app.Run(window);
                            // The exit codes are 2 for result and VIP, 1 for result only, 3 for
                            // VIP only, and 0 for neither or no result. Entity is cast to bool, so
                            // a non-bool value throws and the outer catch returns -1.
                            if (view.DataContext is ViewModel.KeepAliveWindowViewModel model && model.Result != null)
                            {
                                bool keepAliveResult = model.Result.Result;
                                bool keepAliveIsVip = (bool)model.Result.Entity;
                                if (keepAliveResult && keepAliveIsVip)
                                {
                                    return 2;
                                }
                                else if (keepAliveResult)
                                {
                                    return 1;
                                }
                                else if (keepAliveIsVip)
                                {
                                    return 3;
                                }
                            }
                            return 0;
                        case "Uninstall_vip":
                            // The async setup runs on the thread pool and is waited on, so IsVip
                            // and the other flags are set before the checks below.
                            Task.Run(async () =>
                            {
                                await PayHelp.Instance.InitDataSource(Assembly.GetExecutingAssembly().GetName().Version.ToString());
                                await PayHelp.Instance.LoginByAutoDevice();
                            }).Wait();
                            // Non-VIP users who have the Uninstall_250625 flag take the offer
                            // path; everyone else goes straight to Uninstall.exe.
                            if (!PayHelp.Instance.IsVip && PayHelp.Instance.Uninstall_250625)
                            {
                                //弹出卸载优惠activity
                                Application app2 = new Application();
                                PlayerTool.UserSpriteWindow tool2 = new PlayerTool.UserSpriteWindow();
                                //设备满足实验
                                if (PayHelp.OpenUninstallDetainmentVIP())
                                {
                                    StartApp("", "WMMediaPlayer.exe");
                                }
                                else if (PayHelp.Instance.UninstallPayState == 1)
                                {
                                    //全量发放，正常弹出卸载优惠app
                                    StartApp("", "Uninstall.exe");
                                }
                                tool2.Close();
                                Environment.Exit(0);
                                app2.Run(tool2);
                            }
                            else
                            {
                                StartApp("", "Uninstall.exe");
                            }
                            return 0;
                    }
                }
            }
            catch (Exception)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Resolves appName against the application's base directory and skips a missing file
        /// without error. Launch errors are caught and ignored. Whatever happens, the method ends
        /// the process with exit code 0, so code after a call to it never runs.
        /// </summary>
        private static void StartApp(string Arguments = "",string appName = "Uninstall.exe")
        {
            string appPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, appName);
            if (File.Exists(appPath))
            {
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = appPath,
                    Arguments = Arguments,
                    UseShellExecute = true,
                    CreateNoWindow = true
                };

                try
                {
                    // Disposing the Process object only releases its handle; the launched program
                    // keeps running.
                    using (var process = new Process())
                    {
                        process.StartInfo = startInfo;
                        process.Start();
                    }
                }
                catch (Win32Exception)
                {
                }
                catch (Exception)
                {
                }
            }

            Environment.Exit(0);
        }
    }
}
