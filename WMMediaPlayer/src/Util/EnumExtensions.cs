/*
 * Adds a GetDescription extension for any enum value: it finds the field named after the value by
 * reflection and returns its DescriptionAttribute text, or the member name when no such attribute
 * is present.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace WMMediaPlayer.Util
{
    public static class EnumExtensions
    {
        /// <summary>
        /// 获取枚举值的 Description 特性
        /// </summary>
        /// <param name="value">枚举值</param>
        /// <returns>Description 特性的值，如果未定义则返回枚举名称</returns>
        public static string GetDescription(this Enum value)
        {
            Type type = value.GetType();
            // Enum.GetName returns null when the value matches no declared member, such as an
            // integer cast to the enum, and that null is what the method then returns.
            string name = Enum.GetName(type, value);
            if (name != null)
            {
                System.Reflection.FieldInfo field = type.GetField(name);
                if (field != null)
                {
                    DescriptionAttribute attribute = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
                    if (attribute != null)
                    {
                        return attribute.Description;
                    }
                }
            }
            return name;
        }
    }
}
