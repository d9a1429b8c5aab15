/*
 * Exercises player logic through its real types: a subclass reaches the protected media probe,
 * reflection reaches the private quoting helper and the executable path behind the new-video
 * prompt, and the general settings view model is loaded, edited and saved twice. Across the two
 * saves the test checks the static ValueBase settings and the per-user Run registry value, first
 * turned on and then off. The settings test changes shared static state, so it resets the project
 * folder when it finishes.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using WMMediaPlayer.Core;
using WMMediaPlayer.Infrastructure;
using WMMediaPlayer.Util;
using WMMediaPlayer.ViewModel;
using Xunit;

namespace WMMediaPlayer.Tests.Player
{
    /// <summary>
    /// 播放器里不碰 WPF 的逻辑：打开文件时的探测、桌面提示的启动参数、常规设置（打开链接、播放列表选择、发票校验的类引用 WPF 类型，Mono 上加载不了）
    /// </summary>
    public class PlayerCoreTests
    {
        /// <summary>
        /// The subclass only exposes the protected probe; the base constructor needs a media file
        /// list and a permission checker.
        /// </summary>
        private class Probe : OpenFileViewModelBase
        {
            public Probe() : base(new MediaFileList(), new PermissionCheck()) { }

            public (int, int, double, string, string) Read(string file) => FFmepgReadFileExtraInfo(file);
        }

        [Fact]
        public void ProbeGivesWidthHeightDurationCodecAndTheFile()
        {
            var file = TestPaths.MakeVideo(TestPaths.NewTempDir());
            // MakeVideo builds a 160x120 mpeg4 clip of about 2 seconds, so the probe should return
            // those values together with the path it was given.
            var (width, height, seconds, codec, source) = new Probe().Read(file);
            Assert.Equal(160, width);
            Assert.Equal(120, height);
            // The duration is checked as a range because the container's timing lands near the
            // requested 2 seconds, not exactly on it.
            Assert.InRange(seconds, 1.5, 2.5);
            Assert.Equal("mpeg4", codec);
            Assert.Equal(file, source);
        }

        [Fact]
        public void NewVideoPromptQuotesThePathForThePlayer()
        {
            var quote = typeof(ShowTextViewModel).GetMethod("QuoteArgument", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.Equal("\"C:\\My Videos\\a.mp4\"", quote.Invoke(null, new object[] { "C:\\My Videos\\a.mp4" }));
            // An embedded quote becomes backslash-quote, so a"b becomes "a\"b".
            Assert.Equal("\"a\\\"b\"", quote.Invoke(null, new object[] { "a\"b" }));
            // A trailing backslash is doubled so it does not escape the closing quote: C:\a\
            // becomes "C:\a\\".
            Assert.Equal("\"C:\\a\\\\\"", quote.Invoke(null, new object[] { "C:\\a\\" }));
            // A null argument still produces a pair of empty quotes.
            Assert.Equal("\"\"", quote.Invoke(null, new object[] { null }));
            var exe = (string)typeof(ShowTextViewModel).GetField("exePath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Equal("WMMediaPlayer.exe", Path.GetFileName(exe));
        }

        [Fact]
        public void GeneralSettingsAreSavedWithTheAutostartRunValue()
        {
            var vm = new RegularSettingViewModel();
            // LoadedCommand has to run first because it fills the settings, including the selected
            // language that is checked next.
            vm.LoadedCommand.Execute(null);
            Assert.Equal("zh-CN", vm.SelectedLanguage.Item2);
            var folder = TestPaths.NewTempDir();
            vm.DefaulFilePath = folder;
            vm.IsCloseWhenCloseBtnClicked = true;
            // As the asserts show, "0" turns autostart on and "1" later turns it off.
            vm.StartinCommand.Execute("0");
            vm.SaveCommandHandler();
            try
            {
                Assert.True(ValueBase.IsExit);
                Assert.True(ValueBase.IsAutoLuanch);
                // The image directory is the chosen folder plus "Images", and saving creates it.
                Assert.Equal(Path.Combine(folder, "Images"), ValueBase.ImageDirectory);
                Assert.True(Directory.Exists(ValueBase.ImageDirectory));
                using (var run = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
                    Assert.EndsWith("\" autostart", (string)run.GetValue("JcShutdown"));

                vm.StartinCommand.Execute("1");
                vm.IsCloseWhenCloseBtnClicked = false;
                vm.SaveCommandHandler();
                Assert.False(ValueBase.IsExit);
                using (var run = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
                    Assert.Null(run.GetValue("JcShutdown"));
            }
            finally
            {
                // This runs in finally so later tests do not inherit the temporary folder.
                ValueBase.ProjectFileFolder = "";
            }
        }
    }
}
