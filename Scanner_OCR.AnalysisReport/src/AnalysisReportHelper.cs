/*
 * Sends analytics events for the VIP and login pages. Each static method builds one
 * CustomEventData with a fixed event name and a small parameter map, then hands it to the analysis
 * service reached through AppManager.Current. The methods keep no state and need no call order.
 * Exceptions take a separate SendExceptionEvent path instead of a custom event.
 */
using Netpower.Analysis.Models;
using Netpower.AppBase;
using Netpower.Models.App;
using System;

namespace Scanner_OCR.AnalysisReport
{
    public static class AnalysisReportHelper
    {
        #region VIP页面使用方法
        /// <summary>
        /// 点击登陆，登陆点击
        /// </summary>
        public static void Report_ClickLogin()
        {
            // The key and the value are the same fixed text, so this event carries no variable
            // data beyond its name.
            AppManager.Current.Analysis.SendEvent(new CustomEventData
            {
                EventName = "ClickLogin",
                Params = new CustomEventParams
                {
                    { "点击登录", "点击登录" },
                }
            });
        }
        /// <summary>
        /// 登陆页面弹出
        /// </summary>
        public static void Report_LoginPagePopup()
        {
            AppManager.Current.Analysis.SendEvent(new CustomEventData
            {
                EventName = "LoginPagePopup",
                Params = new CustomEventParams
                {
                    { "登录页面弹出", "登录页面弹出" },
                }
            });
        }
        /// <summary>
        /// 登录状态
        /// </summary>
        /// <param name="loginType"></param>
        public static void Report_LoginState(LoginState loginType)
        {
            // The enum goes out as its ToString name, so renaming a LoginState member changes the
            // value recorded under 登录状态.
            AppManager.Current.Analysis.SendEvent(new CustomEventData
            {
                EventName = "LoggingStatus",
                Params = new CustomEventParams
                {
                    { "登录状态", loginType.ToString() },
                }
            });
        }

        /// <summary>
        /// 点击开通VIP
        /// </summary>
        public static void Report_ClickOpenVip()
        {
            // The value is an empty string, so only the event name and the key carry information.
            AppManager.Current.Analysis.SendEvent(new CustomEventData
            {
                EventName = "ClickOpenVIP",
                Params = new CustomEventParams
                {
                    { "点击开通VIP", "" },
                }
            });
        }

        /// <summary>
        /// 访问vip页面
        /// </summary>
        /// <param name="pageType"></param>
        /// <param name="payment"></param>
        public static void Report_OpenVipPage(string pageType, string payment)
        {
            // Both arguments are passed on unchecked: pageType is stored under VIPType and payment
            // under VIP来源.
            AppManager.Current.Analysis.SendEvent(new CustomEventData
            {
                EventName = "VisitVIPInterface",
                Params = new CustomEventParams
                {
                    { "VIPType", pageType },
                    { "VIP来源", payment },
                }
            });
        }

        /// <summary>
        /// This follows the same pattern with an empty value, recording only that the user info
        /// view was opened.
        /// </summary>
        public static void Report_OpenUserInfo()
        {
            AppManager.Current.Analysis.SendEvent(new CustomEventData
            {
                EventName = "OpenUserInfo",
                Params = new CustomEventParams
                {
                    { "打开用户信息", "" },
                }
            });
        }

        public static void Report_Exit()
        {
            AppManager.Current.Analysis.SendEvent(new CustomEventData
            {
                EventName = "Exit",
                Params = new CustomEventParams
                {
                    { "Exit", "" },
                }
            });
        }

        /// <summary>
        /// Unlike the other methods, this passes the exception object itself to the analysis
        /// service rather than building a CustomEventData.
        /// </summary>
        public static void Report_Exception(System.Exception ex)
        {
            AppManager.Current.Analysis.SendExceptionEvent(ex);
        }


        #endregion
    }
}
