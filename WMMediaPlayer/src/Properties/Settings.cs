/*
 * User-scoped settings holding one string setting whose default is empty.
 */
using System.Configuration;

namespace WMMediaPlayer.Properties
{
    /// <summary>
    /// 用户设置：CurrentVersion 为最近一次做过文件关联的程序包版本
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance in a thread-safe settings object.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string CurrentVersion
        {
            // The indexer key must match the property name, which is why nameof is used.
            get { return (string)this[nameof(CurrentVersion)]; }
            set { this[nameof(CurrentVersion)] = value; }
        }
    }
}
