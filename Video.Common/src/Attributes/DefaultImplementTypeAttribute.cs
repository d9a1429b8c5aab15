/*
 * An attribute placed on interfaces that records which concrete type is their default
 * implementation. The constructor rejects null with ArgumentNullException, so ImplementType is
 * never null.
 */
using System;

namespace Video.Common.Attributes
{
    /// <summary>
    /// 默认实现类型
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public class DefaultImplementTypeAttribute : Attribute
    {
        /// <summary>
        /// 实现类型
        /// </summary>
        public Type ImplementType { get; }

        /// <summary>
        /// 默认实现类型
        /// </summary>
        /// <param name="implementType">类型</param>
        public DefaultImplementTypeAttribute(Type implementType)
        {
            Verify.IsNull(implementType, nameof(implementType));

            ImplementType = implementType;
        }
    }
}
