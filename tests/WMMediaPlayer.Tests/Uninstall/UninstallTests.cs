/*
 * Tests the uninstaller's non-WPF paths against a product with a random name whose uninstall entry
 * lives in HKCU. The constructor reinitializes the AppInfo singleton and points it at that
 * product; Dispose deletes the temporary folder and the product's uninstall key. Programs the
 * uninstaller starts are replaced by shell scripts in the install folder that append their
 * arguments to a log, so the calls can be checked afterwards. CommandArgs is static, so each test
 * parses the arguments it needs before acting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using Uninstall;
using Uninstall.Configs;
using Uninstall.UninstallActions;
using Uninstall.Utils;
using Uninstall.ViewModels;
using Xunit;

namespace WMMediaPlayer.Tests.Uninstall
{
    /// <summary>
    /// 卸载程序中不用 WPF 的部分：临时目录副本、卸载步骤、优惠页启动主程序。
    /// 产品键名唯一，写在 HKCU；与 DrainageService 测试共用 NPService.log，所以同组依次运行。
    /// </summary>
    [Collection("AccountConfig")]
    public class UninstallTests : IDisposable
    {
        private static readonly string ServiceLog = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Netpower", "NPService.log");
        private readonly string temp = TestPaths.NewTempDir();
        private readonly string install;
        /// <summary>
        /// Eight hex characters of a GUID make the product name, and so its registry key, different
        /// on each test.
        /// </summary>
        private readonly string name = "wmp" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public UninstallTests()
        {
            install = Path.Combine(temp, "install dir");
            Directory.CreateDirectory(install);
            var info = AppInfo.Instance;
            info.InitializeData();
            // The test values are assigned after InitializeData and replace whatever it set for
            // these fields.
            info.ProductName = name;
            info.ProductVersion = "1.0";
            // Dispose and the tests build the uninstall key from this same name plus " 1.0".
            info.ProductCode = name + " 1.0";
            info.RegistryHive = RegistryHive.CurrentUser;
            info.AppExeName = name + ".exe";
        }

        public void Dispose()
        {
            Directory.Delete(temp, true);
            RegistryHelper.TryDeleteKey(RegistryHelper.UninstallKey + name + " 1.0", RegistryHive.CurrentUser, AppInfo.Instance.RegistryView);
        }

        /// <summary>安装目录中的替身程序：把参数追加到 log</summary>
        private string FakeProgram(string fileName, string log)
        {
            var path = Path.Combine(install, fileName);
            // The script appends its arguments as one line to the log; chmod then makes it
            // executable.
            File.WriteAllText(path, $"#!/bin/sh\necho \"$@\" >> \"{log}\"\n");
            TestPaths.Run("chmod", $"+x \"{path}\"");
            return path;
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Polls up to 200 times at 50 ms, about 10 seconds, then asserts once more so a
            // timeout fails the test.
            for (int i = 0; i < 200 && !condition(); i++) Thread.Sleep(50);
            Assert.True(condition());
        }

        [Fact]
        public void FirstRunCopiesTheUninstallerWithItsAssembliesToTempAndStartsTheCopy()
        {
            // Existing Uninstall_* folders are recorded first so only the copy made by this call
            // is checked and deleted.
            var before = Directory.GetDirectories(Path.GetTempPath(), "Uninstall_*");
            Assert.True(ExeHelper.TryRunCurrentExeInTempPath(new[] { "-l", install }));
            var copies = Directory.GetDirectories(Path.GetTempPath(), "Uninstall_*").Except(before).ToArray();
            try
            {
                var files = new[] { "Uninstall.exe", "CommandLine.dll", "Netpower.dll", "WMMediaPlayer.Config.dll", "HandyControl.dll", "GalaSoft.MvvmLight.dll", "AccountConfig.ini" };
                // At least one new copy must contain every listed file.
                Assert.Contains(copies, copy => files.All(file => File.Exists(Path.Combine(copy, file))));
            }
            finally
            {
                foreach (var copy in copies) Directory.Delete(copy, true);
            }
        }

        [Fact]
        public void UninstallRemovesPushServiceKillsPlayerAndRemovesTheProductOffTheCallingThread()
        {
            var player = Path.Combine(install, name + ".exe");
            // A copy of sleep running for 60 seconds under the player's exe name stands in for the
            // player; the test expects ProcessKiller.Kill to end it.
            File.Copy("/bin/sleep", player);
            TestPaths.Run("chmod", $"+x \"{player}\"");
            var playerProcess = Process.Start(player, "60");
            var editorLog = Path.Combine(temp, "editor.log");
            FakeProgram("RegisterEditor.exe", editorLog);
            var desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            Directory.CreateDirectory(desktop);
            var shortcut = Path.Combine(desktop, name + ".lnk");
            File.WriteAllText(shortcut, "");
            // The InstallLocation value points the uninstaller at the install folder.
            RegistryHelper.TrySetValue(RegistryHelper.UninstallKey + name + " 1.0", new Dictionary<string, object> { { "InstallLocation", install } }, RegistryHive.CurrentUser, AppInfo.Instance.RegistryView);

            var gate = new ManualResetEventSlim();
            int actionThread = 0;
            // The third action records its thread and then blocks on the gate, which holds the
            // progress in Uninstalling while the test checks it.
            UninstallProgressVm.Instance.RegisterUninstallActions(
                new UninstallAction(ProcessKiller.Kill),
                new UninstallAction(Uninstaller.Uninstall),
                new UninstallAction(() => { actionThread = Thread.CurrentThread.ManagedThreadId; gate.Wait(); }));
            CommandArgs.TryParseFrom(new[] { "-l", install });

            new UninstallPageVm().UninstallCommand.Execute(null);
            // The service log's last line must already read "uninstall" when Execute returns,
            // before the actions finish.
            Assert.Equal("uninstall", File.ReadAllLines(ServiceLog).Last());
            Assert.Equal(UninstallState.Uninstalling, UninstallProgressVm.Instance.State);
            WaitFor(() => actionThread != 0);
            // The actions run on another thread, not on the thread that called the command.
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, actionThread);
            gate.Set();
            WaitFor(() => UninstallProgressVm.Instance.State == UninstallState.Completed);

            Assert.True(playerProcess.HasExited);
            // The fake RegisterEditor was called once, with only "Delete".
            Assert.Equal("Delete", File.ReadAllText(editorLog).Trim());
            Assert.False(Directory.Exists(install));
            Assert.False(File.Exists(shortcut));
            // The product's uninstall entry is gone from HKCU.
            Assert.Null(RegistryHelper.GetProductInfo(AppInfo.Instance.ProductCode, RegistryHive.CurrentUser));
        }

        [Fact]
        public void DiscountStartsThePlayerFromTheLocationArgumentOrTheRegistry()
        {
            var log = Path.Combine(temp, "player.log");
            FakeProgram(name + ".exe", log);
            // Exit 随后关闭 WPF 应用，Mono 下没有 WPF，这一步抛出异常
            CommandArgs.TryParseFrom(new[] { "-l", install });
            // The first launch finds the player through the -l argument.
            Assert.ThrowsAny<Exception>(() => new GetDiscountsPageVm().GetDiscounts());
            WaitFor(() => File.Exists(log));

            // With no arguments, the second launch has to find the install folder through the
            // registry's InstallLocation.
            CommandArgs.TryParseFrom(new string[0]);
            RegistryHelper.TrySetValue(RegistryHelper.UninstallKey + name + " 1.0", new Dictionary<string, object> { { "InstallLocation", install } }, RegistryHive.CurrentUser, AppInfo.Instance.RegistryView);
            Assert.ThrowsAny<Exception>(() => new GetDiscountsPageVm().GetDiscounts());
            WaitFor(() => File.ReadAllLines(log).Length == 2);
            // Both launches pass --uninstall-act to the player.
            Assert.Equal(new[] { "--uninstall-act", "--uninstall-act" }, File.ReadAllLines(log));
        }
    }
}
