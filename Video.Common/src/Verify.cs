/*
 * Guard helpers that each check one condition and throw a specific exception when it fails, so a
 * caller can validate input in a single line before doing any work. The methods hold no state:
 * each one either returns normally or throws.
 */
using System;
using System.IO;

namespace Video.Common
{
    /// <summary>
    /// 认证
    /// </summary>
    public static class Verify
    {
        /// <summary>
        /// 检查条件
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="message"></param>
        public static void ThrowIf(bool condition, string message)
        {
            // The caller passes the failure case, for example ThrowIf(count == 0, ...), and the
            // result is a plain Exception carrying the given text.
            if (condition)
            {
                throw new Exception(message);
            }
        }

        /// <summary>
        /// 检查对象为非空
        /// </summary>
        /// <param name="value"></param>
        /// <param name="name"></param>
        public static void IsNull(object value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        /// <summary>
        /// 检查非空字符串
        /// </summary>
        /// <param name="value"></param>
        /// <param name="name"></param>
        public static void IsNullOrWhiteSpace(string value, string name)
        {
            // Rejects null, empty and whitespace-only input such as "  ". The name becomes the
            // exception message, not its ParamName.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException(name);
            }
        }

        /// <summary>
        /// 检查非空字符串
        /// </summary>
        /// <param name="value"></param>
        /// <param name="name"></param>
        public static void IsNullOrEmpty(string value, string name)
        {
            // A string made only of spaces passes this check. Only null and "" throw.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException(name);
            }
        }

        /// <summary>
        /// 检查参数
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="message"></param>
        public static void CheckArgument(bool condition, string message)
        {
            if (condition)
            {
                throw new ArgumentException(message);
            }
        }

        /// <summary>
        /// 检查方法执行状态调用有效
        /// </summary>
        /// <param name="isInvalid"></param>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public static void CheckInvalidOperationState(bool isInvalid, string message = null, Exception innerException = null)
        {
            // message and innerException may both be null, and the exception then carries the
            // runtime's default text.
            if (isInvalid)
            {
                throw new InvalidOperationException(message, innerException);
            }
        }

        /// <summary>
        /// 文件不存在
        /// </summary>
        /// <param name="path"></param>
        public static void FileNotFound(string path)
        {
            // File.Exists is false for a directory path, for null or empty input, and when access
            // is denied, so each of these cases raises FileNotFoundException.
            if (!File.Exists(path))
            {
                throw new FileNotFoundException($"文件不存在:{path}");
            }
        }

       
    }
}
