/*
 * Runs RegisterEditor.exe under mono as a child process with HOME set to a fresh temporary folder.
 * Its CurrentUser registry writes therefore land as folders holding values.xml files, which the
 * tests read back as text. Each test copies the tool and its dependencies into its own app folder
 * beside an empty WMMediaPlayer.exe, then checks registering, unregistering, deleting and bad
 * options.
 */
using System;
using System.IO;
using Xunit;

namespace WMMediaPlayer.Tests.RegisterEditor
{
    /// <summary>
    /// 在 Mono 下像用户一样运行 RegisterEditor.exe；注册表写在临时 HOME 的 .mono/registry 中
    /// </summary>
    public class RegisterEditorTests
    {
        private readonly string home = TestPaths.NewTempDir();
        private readonly string app;
        private readonly string classes;

        public RegisterEditorTests()
        {
            // Windows 上 HKCU\Software\Classes 总是存在，新的 Mono 注册表里需先建好
            classes = Path.Combine(home, ".mono", "registry", "CurrentUser", "software", "classes");
            Directory.CreateDirectory(classes);
            app = Path.Combine(home, "app");
            Directory.CreateDirectory(app);
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            foreach (var file in new[] { "RegisterEditor.exe", "CommandLine.dll", "libshell32.so" })
                File.Copy(Path.Combine(bin, file), Path.Combine(app, file));
            // An empty file is enough here, because the tests only need the file to exist at this
            // path.
            File.WriteAllText(Path.Combine(app, "WMMediaPlayer.exe"), "");
        }

        private string Run(string arguments)
        {
            // Bad options are also expected to exit with 0; their messages come back in the
            // captured output.
            var (code, output) = TestPaths.Run("mono", $"\"{Path.Combine(app, "RegisterEditor.exe")}\" {arguments}", home);
            Assert.Equal(0, code);
            return output;
        }

        /// <summary>
        /// values.xml holds a key's values as XML text, so quotes inside values appear as
        /// &amp;quot;.
        /// </summary>
        private string Value(string key) => File.ReadAllText(Path.Combine(classes, key, "values.xml"));

        [Fact]
        public void RegisterWritesAssociationsAndUnregisterRemovesThem()
        {
            var exe = Path.Combine(app, "WMMediaPlayer.exe");
            Run($"-m Register -p \"{exe}\" -e \".mp4|.mkv\" -i \"{app}\"");

            // The -e list is split on '|', and each extension points to a class named
            // WMMediaPlayer plus the extension.
            Assert.Contains("WMMediaPlayer.mkv", Value(".mkv"));
            // The open command is the quoted exe followed by quoted %1; the default icon is the
            // exe with index 0.
            Assert.Contains($"&quot;{exe}&quot; &quot;%1&quot;", Value("wmmediaplayer.mp4/shell/open/command"));
            Assert.Contains($"{exe},0", Value("wmmediaplayer.mp4/defaulticon"));

            // Unregistering .mp4 removes both its extension key and its class key, and leaves .mkv
            // in place.
            Run($"-m Unregister -p \"{exe}\" -e \".mp4\"");
            Assert.False(Directory.Exists(Path.Combine(classes, ".mp4")));
            Assert.False(Directory.Exists(Path.Combine(classes, "wmmediaplayer.mp4")));
            Assert.True(Directory.Exists(Path.Combine(classes, ".mkv")));
        }

        [Fact]
        public void DeleteRemovesTheFixedExtensionsOfThePlayerBesideIt()
        {
            Run($"-m Register -p \"{Path.Combine(app, "WMMediaPlayer.exe")}\" -e \".flac|.webm\"");
            Assert.True(Directory.Exists(Path.Combine(classes, ".flac")));

            // Delete takes no path or extension list, yet it removes .flac and the webm class
            // registered above.
            Run("Delete");
            Assert.False(Directory.Exists(Path.Combine(classes, ".flac")));
            Assert.False(Directory.Exists(Path.Combine(classes, "wmmediaplayer.webm")));
        }

        [Fact]
        public void BadOptionsPrintTheirMessages()
        {
            Assert.Contains("ProgramPath Is Not Exist", Run($"-m Register -p \"{Path.Combine(app, "none.exe")}\" -e .mp4"));
            Assert.Contains("Extensions is null", Run($"-m Register -p \"{Path.Combine(app, "WMMediaPlayer.exe")}\""));
            Assert.Contains("Method is Invalid", Run($"-m Other -p \"{Path.Combine(app, "WMMediaPlayer.exe")}\" -e .mp4"));
            // None of the bad option sets may create any key.
            Assert.Empty(Directory.GetDirectories(classes));
        }
    }
}
