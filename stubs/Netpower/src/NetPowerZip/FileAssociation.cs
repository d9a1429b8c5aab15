// Stand-in for the maker's file-association library (NetPowerZip.FileAssociation): the player's
// extension lists, and per-user associations written under HKCU\Software\Classes.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Registry = global::Microsoft.Win32.Registry;

namespace NetPowerZip.FileAssociation
{
    public static class FileExtensionsHelper
    {
        /// <summary>播放器能打开的全部格式</summary>
        public static readonly string[] ExtDefaultApp_All = (".asf .avi .wm .wmp .wmv .ram .rm .rmvb .rp .rpm .rt .smi .smil .m4b .m4p .m4v .mp4 .mpeg4 .3g2 .3gp .3gp2 .3gpp .mov .qt .f4v .flv .hlv .swf .ifo .vob .iso "
            + ".mp3 .aac .ac3 .amr .ape .cda .dts .flac .mla .m2a .m4a .mid .mka .mp2 .mpa .ogg .ra .tak .ttk .wav .wma .wv .dff "
            + ".amv .bik .csf .divx .evo .ivm .mkv .mod .mts .ogm .pmp .scm .tod .vp6 .webm .xlmv .pva .ogv .m1v .m2p .m2v .m2t .m2ts .tp .264 .h264 .hevc .mpeg .mpg .ts").Split(' ');

        /// <summary>建议关联的 15 种格式（顺序与关联设置页的开关一致）</summary>
        public static readonly string[] ExtDefaultApp_Suggest = ".asf .avi .wmv .wma .mpeg .mpg .ts .m4a .m4v .mp4 .mkv .webm .flac .mp3 .ogg".Split(' ');

        /// <summary>没有索引、时长可能读不出的流格式</summary>
        public static readonly string[] SpecialFormat = ".ts .m2ts .mts .m2t .tp .vob .rm .rmvb".Split(' ');

        /// <summary>有任一格式还不是用本程序打开时返回 true（需要提示设置默认应用）</summary>
        public static bool GetDefaultAppDetection(IEnumerable<string> exts)
        {
            var exe = Assembly.GetEntryAssembly()?.Location ?? "";
            using (var classes = Registry.CurrentUser.OpenSubKey(@"Software\Classes"))
            {
                return exts.Any(ext =>
                {
                    var progId = classes?.OpenSubKey(ext)?.GetValue("") as string;
                    var command = progId == null ? null : classes.OpenSubKey(progId + @"\shell\open\command")?.GetValue("") as string;
                    return command == null || !command.Contains(exe);
                });
            }
        }

        /// <summary>把各格式关联到 exePath（ProgId 为 name + 扩展名），图标取 iconPath</summary>
        public static void SetDefaultAppDetection(string name, string exePath, string iconPath, string[] exts)
        {
            foreach (var ext in exts)
            {
                var progId = name + ext;
                using (var key = Registry.CurrentUser.CreateSubKey(@"Software\Classes\" + progId))
                {
                    key.CreateSubKey("DefaultIcon").SetValue("", iconPath);
                    key.CreateSubKey(@"shell\open\command").SetValue("", "\"" + exePath + "\" \"%1\"");
                }
                using (var key = Registry.CurrentUser.CreateSubKey(@"Software\Classes\" + ext))
                {
                    key.SetValue("", progId);
                }
            }
        }
    }
}

namespace NetPowerZip.FileAssociation.Microsoft.RegHelper
{
    public static class RecommendAppManager
    {
        /// <summary>把本程序加入各格式的“打开方式”推荐列表</summary>
        public static void SetRecommendAppForExts(string[] exts)
        {
            var exeName = Path.GetFileName(Assembly.GetEntryAssembly()?.Location ?? "");
            foreach (var ext in exts)
            {
                using (var key = Registry.CurrentUser.CreateSubKey(@"Software\Classes\" + ext + @"\OpenWithList\" + exeName))
                {
                }
            }
        }
    }
}
