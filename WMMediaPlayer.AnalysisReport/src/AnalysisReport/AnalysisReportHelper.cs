/*
 * Sends one analytics event per user action. Each method builds a CustomEventData with a fixed
 * English event name and one or more labelled parameters, then passes it to
 * AppManager.Current.Analysis.SendEvent. The methods share no state and can be called in any
 * order; callers supply the action details as plain strings or enums. Exceptions go through a
 * separate SendExceptionEvent call, and the VIP page event resolves its source label through
 * GetVideoEnumSuffix.
 */
using Netpower.AppBase;
using Netpower.Models.App;
using WMMediaPlayer.AnalysisReportEnum;

namespace WMMediaPlayer.AnalysisReport
{
    public static class AnalysisReportHelper
    {
        /// <summary>
        /// Key and value are the same label, so the event carries a constant marker parameter
        /// rather than variable data.
        /// </summary>
        public static void Report_ClickLogin()
        {
            AppManager.Current.Analysis.SendEvent(new Netpower.Analysis.Models.CustomEventData { EventName = "ClickLogin", Params = new Netpower.Analysis.Models.CustomEventParams { { "点击登录", "点击登录" } } });
        }
        public static void Report_LoginPagePopup()
        {
            AppManager.Current.Analysis.SendEvent(new Netpower.Analysis.Models.CustomEventData { EventName = "LoginPagePopup", Params = new Netpower.Analysis.Models.CustomEventParams { { "登录页面弹出", "登录页面弹出" } } });
        }
        /// <summary>
        /// Sends the enum member name via ToString, so renaming a LoginState member changes the
        /// value the analytics side records.
        /// </summary>
        public static void Report_LoginState(LoginState loginType)
        {
            AppManager.Current.Analysis.SendEvent(new Netpower.Analysis.Models.CustomEventData { EventName = "LoggingStatus", Params = new Netpower.Analysis.Models.CustomEventParams { { "登录状态", loginType.ToString() } } });
        }
        /// <summary>
        /// The parameter value is an empty string, so only the event name and key identify the
        /// action; OpenUserInfo and Exit follow the same pattern.
        /// </summary>
        public static void Report_ClickOpenVip()
        {
            AppManager.Current.Analysis.SendEvent(new Netpower.Analysis.Models.CustomEventData { EventName = "ClickOpenVIP", Params = new Netpower.Analysis.Models.CustomEventParams { { "点击开通VIP", "" } } });
        }
        /// <summary>
        /// Sends the caller's page type plus the PaymentSuffix label of the payment path, e.g.
        /// PaymentPath.LinkPay is reported with the label attached to LinkPay; a path without the
        /// attribute sends null as the source.
        /// </summary>
        public static void Report_OpenVipPage(string pageType, PaymentPath payment)
        {
            AppManager.Current.Analysis.SendEvent(new Netpower.Analysis.Models.CustomEventData { EventName = "VisitVIPInterface", Params = new Netpower.Analysis.Models.CustomEventParams { { "VIPType", pageType }, { "VIP来源", payment.GetVideoEnumSuffix() } } });
        }
        public static void Report_OpenUserInfo()
        {
            AppManager.Current.Analysis.SendEvent(new Netpower.Analysis.Models.CustomEventData { EventName = "OpenUserInfo", Params = new Netpower.Analysis.Models.CustomEventParams { { "打开用户信息", "" } } });
        }

        /// <summary>
        /// Wraps the feature name in full-width brackets, so a pageType of "Cut" is sent as
        /// "【Cut】"; a null pageType yields just the brackets.
        /// </summary>
        public static void Report_FileFormat(string pageType)
        {
            AppManager.Current.Analysis.SendEvent(new Netpower.Analysis.Models.CustomEventData { EventName = "VideoManipulation", Params = new Netpower.Analysis.Models.CustomEventParams { { "功能", "【" + pageType + "】" } } });
        }
        public static void Report_PlayOperation(string operation)
        {
            AppManager.Current.Analysis.SendEvent(new Netpower.Analysis.Models.CustomEventData { EventName = "PlayOperation", Params = new Netpower.Analysis.Models.CustomEventParams { { "播放操作", operation } } });
        }
        /// <summary>
        /// Lower-cases the format so "MP4" and "mp4" report the same value; the null-conditional
        /// keeps a null format as null instead of throwing.
        /// </summary>
        public static void Report_OpenPlayDamageFile(string format)
        {
            AppManager.Current.Analysis.SendEvent(new Netpower.Analysis.Models.CustomEventData { EventName = "OpenFileFormat", Params = new Netpower.Analysis.Models.CustomEventParams { { "打开文件格式", format?.ToLower() } } });
        }
        public static void Report_RightKeyOpenFile(string format)
        {
            AppManager.Current.Analysis.SendEvent(new Netpower.Analysis.Models.CustomEventData { EventName = "RightKeyOpenFile", Params = new Netpower.Analysis.Models.CustomEventParams { { "右键打开", format } } });
        }
        public static void Report_VideoFilter_Frames(string format)
        {
            AppManager.Current.Analysis.SendEvent(new Netpower.Analysis.Models.CustomEventData { EventName = "VideoFilterFrames", Params = new Netpower.Analysis.Models.CustomEventParams { { "视频滤镜画面", format } } });
        }
        public static void Report_VideoFilter_Track(string format)
        {
            AppManager.Current.Analysis.SendEvent(new Netpower.Analysis.Models.CustomEventData { EventName = "VideoFilterTrack", Params = new Netpower.Analysis.Models.CustomEventParams { { "视频滤镜声道", format } } });
        }
        public static void Report_VideoFilter_Subtitle(string format)
        {
            AppManager.Current.Analysis.SendEvent(new Netpower.Analysis.Models.CustomEventData { EventName = "VideoFilterSubtitle", Params = new Netpower.Analysis.Models.CustomEventParams { { "视频滤镜字幕", format } } });
        }

        public static void Report_OtherOperations(string format)
        {
            AppManager.Current.Analysis.SendEvent(new Netpower.Analysis.Models.CustomEventData { EventName = "OtherOperations", Params = new Netpower.Analysis.Models.CustomEventParams { { "其他操作", format } } });
        }
        /// <summary>
        /// Sends operation, file format and error text together under PlayException; the operation
        /// key is the same label PlayOperation uses for its parameter.
        /// </summary>
        public static void Report_PlayDamageFile(string operation, string fileFormat, string errorMessage)
        {
            AppManager.Current.Analysis.SendEvent(new Netpower.Analysis.Models.CustomEventData { EventName = "PlayException", Params = new Netpower.Analysis.Models.CustomEventParams { { "播放操作", operation }, { "文件格式", fileFormat }, { "错误信息", errorMessage } } }); ;
        }
        public static void Report_PlayRate(string operation)
        {
            AppManager.Current.Analysis.SendEvent(new Netpower.Analysis.Models.CustomEventData { EventName = "PlayRate", Params = new Netpower.Analysis.Models.CustomEventParams { { "播放速率", operation } } });
        }
        public static void Report_PlayWay(string operation)
        {
            AppManager.Current.Analysis.SendEvent(new Netpower.Analysis.Models.CustomEventData { EventName = "PlayWay", Params = new Netpower.Analysis.Models.CustomEventParams { { "播放方式", operation } } });
        }
        public static void Report_OpenFile(string operation)
        {
            AppManager.Current.Analysis.SendEvent(new Netpower.Analysis.Models.CustomEventData { EventName = "OpenFile", Params = new Netpower.Analysis.Models.CustomEventParams { { "打开内容", operation } } });
        }

        public static void Report_ShowRelevanceWindow(string action)
        {
            AppManager.Current.Analysis.SendEvent(new Netpower.Analysis.Models.CustomEventData { EventName = "ShowRelevanceWindow", Params = new Netpower.Analysis.Models.CustomEventParams { { "桌面关联窗口", action } } });
        }

        public static void Report_Exit()
        {
            AppManager.Current.Analysis.SendEvent(new Netpower.Analysis.Models.CustomEventData { EventName = "Exit", Params = new Netpower.Analysis.Models.CustomEventParams { { "Exit", "" } } });
        }


        /// <summary>
        /// Hands the exception object to SendExceptionEvent instead of wrapping it in
        /// CustomEventData, so it does not follow the name-and-parameters shape of the other
        /// events.
        /// </summary>
        public static void Report_Exception(System.Exception ex)
        {
            AppManager.Current.Analysis.SendExceptionEvent(ex);
        }
    }
}
