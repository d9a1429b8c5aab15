/*
 * Builds paths under a fixed application folder in roaming AppData and supplies an empty
 * configuration container for ad-conversion settings. GetRootFolder gives the base path,
 * CreateFileDirectoryIfNeed appends an optional subfolder and creates it, and
 * CreatUserRoleFilePath returns a file path inside that folder.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace WMMediaPlayer.AnalysisReport.Sem
{
    /// <summary>
    /// 竞价工具
    /// </summary>
    public class SemUtil
    {
        private static readonly string AppName = "NetPowerCleaner";

        /// <summary>
        /// 后去根目录路径 c:\用户\用户名\AppData\Roaming\AppName
        /// </summary>
        /// <returns></returns>
        public static string GetRootFolder()
        {
            // Joins with a literal backslash, giving a Windows-style path one level below the
            // AppData folder.
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + AppName;
        }
        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="directoryName"></param>
        /// <returns>文件地址 c:\用户\用户名\AppData\Roaming\AppName\[directoryName]\[fileName] </returns>
        public static string CreatUserRoleFilePath(string fileName, string directoryName)
        {
            // The folder is created before fileName is checked, so a call with an empty fileName
            // still leaves the directory on disk while returning an empty string.
            var dir = CreateFileDirectoryIfNeed(directoryName);

            if (string.IsNullOrEmpty(fileName))
            {
                return "";
            }

            return Path.Combine(dir, fileName);
        }

        /// <summary>
        /// 获取目录
        /// </summary>
        /// <param name="directoryName"></param>
        /// <returns> 目录 c:\用户\用户名\AppData\Roaming\AppName\[directoryName] </returns>
        public static string CreateFileDirectoryIfNeed(string directoryName)
        {
            var currentPath = GetRootFolder();
            if (!string.IsNullOrEmpty(directoryName))
            {
                currentPath = Path.Combine(currentPath, directoryName);
            }
            // Creation errors are swallowed and the path is returned anyway, so callers cannot
            // tell whether the folder exists; creating an existing folder is not an error.
            try
            {
                Directory.CreateDirectory(currentPath);
                return currentPath;
            }
            catch (Exception)
            {
                return currentPath;
            }
        }
        /// <summary>
        /// 查询6.4.54军团广告（内含导出所需要的客户端码）
        /// 设置默认的数据容器
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, object> SetDefaultConfig()
        {
            //设置对应的字典类型
            Dictionary<string, object> propertyDictionary = new Dictionary<string, object>();

            //百度参数
            Dictionary<string, object> baiDuConfigDictionary = new Dictionary<string, object>();
            //360参数
            Dictionary<string, object> qh360ConfigDictionary = new Dictionary<string, object>();

            // Each call returns fresh, empty nested dictionaries under BDConfig and QH360Config,
            // typed as Dictionary<string, object> so callers can cast and fill them.
            propertyDictionary.Add("BDConfig", baiDuConfigDictionary);
            propertyDictionary.Add("QH360Config", qh360ConfigDictionary);

            return propertyDictionary;
        }

    }
}
