/*
 * Checks the analytics helpers: each Report_ call sends one event with the expected name and
 * parameters, every PaymentPath value has its own label, HttpUtils reads text, JSON and files from
 * a local server and falls back on a 404, and SemUtil makes its folders and default config. The
 * AnalysisLog collection keeps other log-writing tests from adding lines during a capture.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Netpower.Models.App;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.AnalysisReport.Sem;
using WMMediaPlayer.AnalysisReport.Tool;
using WMMediaPlayer.AnalysisReportEnum;
using Xunit;
using Report = WMMediaPlayer.AnalysisReport.AnalysisReportHelper;

namespace WMMediaPlayer.Tests.AnalysisReport
{
    [Collection("AnalysisLog")]
    public class AnalysisReportTests
    {
        [Fact]
        public void EachReportSendsOneEventWithItsNameAndParams()
        {
            var sent = AnalysisLog.Capture(() =>
            {
                Report.Report_ClickLogin();
                Report.Report_LoginPagePopup();
                Report.Report_LoginState(LoginState.LoggedIn);
                Report.Report_ClickOpenVip();
                Report.Report_OpenVipPage("打开VIP界面", PaymentPath.LinkPay);
                Report.Report_OpenUserInfo();
                Report.Report_FileFormat("Cut");
                Report.Report_PlayOperation("暂停");
                Report.Report_OpenPlayDamageFile("MP4");
                Report.Report_RightKeyOpenFile("mkv");
                Report.Report_VideoFilter_Frames("f");
                Report.Report_VideoFilter_Track("t");
                Report.Report_VideoFilter_Subtitle("s");
                Report.Report_OtherOperations("o");
                Report.Report_PlayDamageFile("打开", "avi", "坏文件");
                Report.Report_PlayRate("2.0");
                Report.Report_PlayWay("列表");
                Report.Report_OpenFile("本地");
                Report.Report_ShowRelevanceWindow("桌面关联播放视频");
                Report.Report_Exit();
                Report.Report_Exception(new InvalidOperationException("坏了"));
            });
            // The 21 calls must yield these 21 lines in order, which pins down each helper's
            // mapping: the value is lower-cased for OpenFileFormat (MP4 as mp4), wrapped in 【】 for
            // VideoManipulation, replaced by the PaymentPath label for VisitVIPInterface and left
            // empty for ClickOpenVIP, and for Exception the type's full name is the key and the
            // message is the value.
            Assert.Equal(new[]
            {
                "ClickLogin|点击登录=点击登录", "LoginPagePopup|登录页面弹出=登录页面弹出", "LoggingStatus|登录状态=LoggedIn",
                "ClickOpenVIP|点击开通VIP=", "VisitVIPInterface|VIPType=打开VIP界面;VIP来源=播放链接视频", "OpenUserInfo|打开用户信息=",
                "VideoManipulation|功能=【Cut】", "PlayOperation|播放操作=暂停", "OpenFileFormat|打开文件格式=mp4", "RightKeyOpenFile|右键打开=mkv",
                "VideoFilterFrames|视频滤镜画面=f", "VideoFilterTrack|视频滤镜声道=t", "VideoFilterSubtitle|视频滤镜字幕=s", "OtherOperations|其他操作=o",
                "PlayException|播放操作=打开;文件格式=avi;错误信息=坏文件", "PlayRate|播放速率=2.0", "PlayWay|播放方式=列表", "OpenFile|打开内容=本地",
                "ShowRelevanceWindow|桌面关联窗口=桌面关联播放视频", "Exit|Exit=", "Exception|System.InvalidOperationException=坏了"
            }, sent);
        }

        [Fact]
        public void EveryPaymentPathHasItsOwnLabel()
        {
            // Every label must be non-empty and unique across the enum, so a new PaymentPath value
            // without its own distinct label fails here.
            var labels = Enum.GetValues(typeof(PaymentPath)).Cast<PaymentPath>().Select(p => p.GetVideoEnumSuffix()).ToArray();
            Assert.All(labels, l => Assert.False(string.IsNullOrEmpty(l)));
            Assert.Equal(labels.Length, labels.Distinct().Count());
            Assert.Equal("视频VIP弹窗", PaymentPath.PlayVideoVIP.GetVideoEnumSuffix());
        }

        [Fact]
        public void HttpUtilsReadsTextJsonAndFilesAndFallsBackOnFailure()
        {
            // Port 0 lets the system pick a free port; the probe is stopped at once so that
            // HttpListener can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(url);
                listener.Start();
                new Thread(() =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext c;
                        try { c = listener.GetContext(); } catch { return; }
                        // /text and /json get 200 with a fixed body; every other path gets 404
                        // with an empty body, which drives the fallback cases below.
                        var body = c.Request.Url.AbsolutePath == "/text" ? "你好" : c.Request.Url.AbsolutePath == "/json" ? "{\"a\":1}" : null;
                        c.Response.StatusCode = body == null ? 404 : 200;
                        var bytes = Encoding.UTF8.GetBytes(body ?? "");
                        c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        c.Response.Close();
                    }
                }) { IsBackground = true }.Start();

                Assert.Equal("你好", HttpUtils.GetHtmlContent(url + "text"));
                // On a 404, GetHtmlContent gives an empty string, GetJsonDataAsync gives the
                // supplier's value (7) and GetJsonData gives null.
                Assert.Equal("", HttpUtils.GetHtmlContent(url + "missing"));
                Assert.Equal(1, HttpUtils.GetJsonData<System.Collections.Generic.Dictionary<string, int>>(url + "json")["a"]);
                Assert.Equal(7, HttpUtils.GetJsonDataAsync(url + "missing", () => 7).Result);
                Assert.Null(HttpUtils.GetJsonData<string>(url + "missing"));

                var dir = TestPaths.NewTempDir();
                // Download returns true and writes the body into a sub folder of the temp
                // directory; a 404 makes it return false.
                Assert.True(HttpUtils.Download(url + "text", Path.Combine(dir, "sub", "a.txt")));
                Assert.Equal("你好", File.ReadAllText(Path.Combine(dir, "sub", "a.txt")));
                Assert.False(HttpUtils.Download(url + "missing", Path.Combine(dir, "b.txt")));
            }
        }

        [Fact]
        public void SemUtilMakesItsFoldersAndDefaultConfig()
        {
            // A fresh sub folder name per run keeps this test's folder apart from earlier runs and
            // lets finally remove it.
            var sub = "test-" + Guid.NewGuid().ToString("N");
            var file = SemUtil.CreatUserRoleFilePath("role.json", sub);
            try
            {
                Assert.True(Directory.Exists(Path.GetDirectoryName(file)));
                Assert.Equal("role.json", Path.GetFileName(file));
                Assert.Equal("", SemUtil.CreatUserRoleFilePath("", sub));
                var config = SemUtil.SetDefaultConfig();
                Assert.Equal(new[] { "BDConfig", "QH360Config" }, config.Keys);
                Assert.Empty((System.Collections.Generic.Dictionary<string, object>)config["BDConfig"]);
            }
            finally
            {
                // Directory.Delete without recursion removes only an empty folder, so this expects
                // CreatUserRoleFilePath to have made the folder but not the file.
                Directory.Delete(Path.GetDirectoryName(file));
            }
        }
    }
}
