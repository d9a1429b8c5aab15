using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WMMediaPlayer.Tests.AnalysisReport
{
    /// <summary>写统计日志的测试同属一组，依次运行</summary>
    [CollectionDefinition("AnalysisLog")]
    public class AnalysisLogCollection
    {
    }

    /// <summary>读回框架替身写在 %AppData%\Netpower\Analysis.log 的事件，每个事件写成 "名称|键=值;键=值"</summary>
    internal static class AnalysisLog
    {
        private static readonly string File_ = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Netpower", "Analysis.log");

        public static string[] Capture(Action send)
        {
            int before = File.Exists(File_) ? File.ReadAllLines(File_).Length : 0;
            send();
            return File.ReadAllLines(File_).Skip(before).Select(line =>
            {
                var e = JObject.Parse(line);
                // A line {"EventName":"PlayRate","Params":{"播放速率":"2.0"}} becomes
                // PlayRate|播放速率=2.0, with string values losing their quotes.
                return e["EventName"] + "|" + string.Join(";", ((JObject)e["Params"]).Properties().Select(p => p.Name + "=" + p.Value));
            }).ToArray();
        }
    }
}
