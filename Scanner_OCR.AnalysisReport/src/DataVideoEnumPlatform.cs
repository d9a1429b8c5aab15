/*
 * Adds an extension method that reads the PaymentSuffixAttribute value from an enum member, or
 * returns null when it cannot find one.
 */
using Netpower.Models.App;
using System;
using System.Linq;

namespace Scanner_OCR.AnalysisReport
{
    /// <summary>
    /// 视频分享至平台枚举
    /// </summary>
    public static class DataVideoEnumPlatform
    {
        public static string GetVideoEnumSuffix<TEnum>(this TEnum enumValue) where TEnum : Enum
        {
            // The member is looked up by its ToString name, so an undefined numeric value such as
            // 5 finds no member and yields null.
            var memInfo = typeof(TEnum).GetMember(enumValue.ToString()).FirstOrDefault();
            if (memInfo != null)
            {
                var attris = memInfo.GetCustomAttributes(typeof(PaymentSuffixAttribute), false);
                if (attris.Length > 0)
                {
                    return (attris[0] as PaymentSuffixAttribute)?.Value;
                }
            }
            return null;
        }
    }
}
