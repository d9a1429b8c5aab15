/*
 * Deletes a single file and reports the outcome as a bool instead of exceptions.
 */
using System.IO;

namespace Uninstall.Utils
{
    public static class FileHelper
    {
        /// <summary>
        /// 删除文件，不存在或删除失败时返回 false，从不抛出异常
        /// </summary>
        public static bool TryDeleteFile(string path)
        {
            try
            {
                // A missing file counts as false, so true means this call removed it.
                if (!File.Exists(path)) return false;
                File.Delete(path);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
