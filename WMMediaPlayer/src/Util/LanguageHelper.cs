/*
 * Language helpers. Text comes from the resource dictionary, and the chosen language code is kept
 * in ValueBase.Language. An enum of languages can be turned into display items by reading each
 * member's description.
 */
namespace WMMediaPlayer.Util
{
    /// <summary>
    /// 界面语言：文字从语言字典读取，所选语言保存在 ValueBase.Language
    /// </summary>
    public static class LanguageHelper
    {
        /// <summary>
        /// 当前语言代码
        /// </summary>
        public static string Getlanguage => ValueBase.Language;

        public static string GetValue(string key)
        {
            return GetXamlResources.GetXamlString(key);
        }

        /// <summary>
        /// 保存所选语言（程序只带一套语言字典，下次启动按此语言显示）
        /// </summary>
        public static void LanguageSetting(string language)
        {
            // Null or empty input is ignored, so the saved language stays as it was.
            if (!string.IsNullOrEmpty(language))
            {
                ValueBase.Language = language;
            }
        }
    }

    /// <summary>
    /// 可选的界面语言
    /// </summary>
    public enum UserLanguageEnum
    {
        [System.ComponentModel.Description("简体中文")]
        zh_CN
    }

    public class UserLanguageItem
    {
        public string DisplayName { get; set; }

        /// <summary>
        /// 语言代码，如 zh-CN
        /// </summary>
        public string RegionCode { get; set; }
    }

    public static class UserLanguageExtend
    {
        /// <summary>
        /// Builds one item per enum member. The display name comes from GetDescription, and the
        /// code is the member name with '_' replaced by '-', so zh_CN gives zh-CN.
        /// </summary>
        public static System.Collections.Generic.List<UserLanguageItem> GetLanguageList<T>() where T : struct, System.Enum
        {
            var list = new System.Collections.Generic.List<UserLanguageItem>();
            foreach (T item in System.Enum.GetValues(typeof(T)))
            {
                list.Add(new UserLanguageItem { DisplayName = item.GetDescription(), RegionCode = item.ToString().Replace('_', '-') });
            }
            return list;
        }
    }
}
