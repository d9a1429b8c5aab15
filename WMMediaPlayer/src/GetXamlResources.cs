/*
 * Looks up a string resource by key. A missing key, a non-string value or no running Application
 * all give null.
 */
using System.Windows;

namespace WMMediaPlayer
{
    /// <summary>
    /// 按键读取应用程序资源（语言字典）中的文字，键不存在时返回 null
    /// </summary>
    public static class GetXamlResources
    {
        public static string GetXamlString(string key)
        {
            return Application.Current?.TryFindResource(key) as string;
        }
    }
}
