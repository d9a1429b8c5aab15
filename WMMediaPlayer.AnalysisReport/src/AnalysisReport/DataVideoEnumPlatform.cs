/*
 * Extension that turns a PaymentPath value into the text label held in its PaymentSuffix
 * attribute, sent as the VIP source in analytics events.
 */
using Netpower.Models.App;
using System.Linq;
using System.Reflection;
using WMMediaPlayer.AnalysisReportEnum;

namespace WMMediaPlayer.AnalysisReport
{
    public static class DataVideoEnumPlatform
    {
        public static string GetVideoEnumSuffix(this PaymentPath paymentPath)
        {
            // Finds the enum member by name, e.g. PaymentPath.LinkPay gives "LinkPay", then reads
            // that member's attribute; null comes back when the member carries no PaymentSuffix.
            MemberInfo memberInfo = typeof(PaymentPath).GetMember(paymentPath.ToString()).FirstOrDefault();
            object[] attributes = memberInfo.GetCustomAttributes(typeof(PaymentSuffixAttribute), false);
            if (attributes?.Length > 0)
            {
                var suffixAttribute = attributes[0] as PaymentSuffixAttribute;

                if (suffixAttribute != null)
                {
                    return suffixAttribute.Value;
                }
            }
            return null;
        }

    }
}
