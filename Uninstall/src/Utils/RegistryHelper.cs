/*
 * Reads and writes the product's entry under SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall.
 * Every method swallows registry failures and reports them through its result.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using Uninstall.Configs;
using Uninstall.Models;

namespace Uninstall.Utils
{
    public static class RegistryHelper
    {
        /// <summary>
        /// Relative to the base key and ending in a backslash, so callers append a key name
        /// directly, for example UninstallKey + productCode.
        /// </summary>
        public const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

        /// <summary>
        /// 按产品键名读取安装信息（视图取自 AppInfo），键不存在时返回 null
        /// </summary>
        public static ProductInfo GetProductInfo(string productCode, RegistryHive hive)
        {
            // A null or empty code returns null without opening the registry.
            if (string.IsNullOrEmpty(productCode)) return null;
            try
            {
                // The hive comes from the caller, but the view always comes from AppInfo.Instance,
                // while both writers below take the view as a parameter.
                using (var baseKey = RegistryKey.OpenBaseKey(hive, AppInfo.Instance.RegistryView))
                using (var key = baseKey.OpenSubKey(UninstallKey + productCode))
                {
                    // A missing key gives null; a present key whose InstallLocation is absent or
                    // not a string gives a ProductInfo with InstallLocation null, because the as
                    // cast drops non-string values.
                    return key == null ? null : new ProductInfo { InstallLocation = key.GetValue("InstallLocation") as string };
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 在子键下写入各值，子键不存在时创建
        /// </summary>
        public static bool TrySetValue(string subKey, IDictionary<string, object> values, RegistryHive hive, RegistryView view)
        {
            try
            {
                using (var baseKey = RegistryKey.OpenBaseKey(hive, view))
                using (var key = baseKey.CreateSubKey(subKey))
                {
                    foreach (var value in values)
                    {
                        // SetValue picks the registry kind from each value's runtime type and
                        // overwrites a value that already has the same name.
                        key.SetValue(value.Key, value.Value);
                    }
                }
                return true;
            }
            catch
            {
                // Any failure, such as access denied, returns false, and values written before the
                // failure remain.
                return false;
            }
        }

        /// <summary>
        /// 删除子键及其下所有内容，子键不存在也算成功
        /// </summary>
        public static bool TryDeleteKey(string subKey, RegistryHive hive, RegistryView view)
        {
            try
            {
                using (var baseKey = RegistryKey.OpenBaseKey(hive, view))
                {
                    // Passing false makes a missing key a success, so running the uninstall again
                    // still returns true.
                    baseKey.DeleteSubKeyTree(subKey, false);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
