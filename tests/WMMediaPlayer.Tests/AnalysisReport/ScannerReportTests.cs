/*
 * Captures the analytics events raised by each scanner report helper and checks their names and
 * parameters in order, then checks the label lookup on the payment path enum. The class joins the
 * AnalysisLog collection, so xUnit runs it one after another with the other tests that capture the
 * shared log.
 */
using System;
using Netpower.Models.App;
using WMMediaPlayer.AnalysisReportEnum;
using Xunit;
using Scanner = Scanner_OCR.AnalysisReport;

namespace WMMediaPlayer.Tests.AnalysisReport
{
    [Collection("AnalysisLog")]
    public class ScannerReportTests
    {
        [Fact]
        public void EachReportSendsOneEventWithItsNameAndParams()
        {
            // Capture runs the block and returns each event as name|key=value in the order sent,
            // with several parameters joined by ';' (see the VIP page entry).
            var sent = AnalysisLog.Capture(() =>
            {
                Scanner.AnalysisReportHelper.Report_ClickLogin();
                Scanner.AnalysisReportHelper.Report_LoginPagePopup();
                Scanner.AnalysisReportHelper.Report_LoginState(LoginState.LoggedOut);
                Scanner.AnalysisReportHelper.Report_ClickOpenVip();
                Scanner.AnalysisReportHelper.Report_OpenVipPage("会员页", "首页");
                Scanner.AnalysisReportHelper.Report_OpenUserInfo();
                Scanner.AnalysisReportHelper.Report_Exit();
            });
            Assert.Equal(new[]
            {
                "ClickLogin|点击登录=点击登录", "LoginPagePopup|登录页面弹出=登录页面弹出", "LoggingStatus|登录状态=LoggedOut", "ClickOpenVIP|点击开通VIP=",
                "VisitVIPInterface|VIPType=会员页;VIP来源=首页", "OpenUserInfo|打开用户信息=", "Exit|Exit="
            }, sent);
        }

        [Fact]
        public void LabelLookupReadsPaymentSuffixAndGivesNullForUndeclaredValues()
        {
            Assert.Equal("播放链接视频", Scanner.DataVideoEnumPlatform.GetVideoEnumSuffix(PaymentPath.LinkPay));
            // 99 is a value that is not declared in the enum, and the lookup gives null for it
            // instead of throwing.
            Assert.Null(Scanner.DataVideoEnumPlatform.GetVideoEnumSuffix((PaymentPath)99));
        }
    }
}
