/*
 * Keeps named string settings in the ConfigData table and keeps a separate daily counter in a JSON
 * file under the user's Personal folder. SetConfigValue updates the first row whose Name matches,
 * or inserts a new row if none does. GetTimes and SaveTimes share the file path held in url.
 * GetTimes creates the file on first use and resets the count whenever the stored day key differs
 * from the one passed in.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;

namespace Scanner_OCR_Model
{
    /// <summary>
    /// 配置信息类
    /// </summary>
    public class ConfigData
    {
        public int ID { get;  set; }
        public string Name { get; set; }
        public string Value { get; set; }


        /// <summary>
        /// 根据配置名称,查询配置值
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetConfigValue(string name)
        {
            using (SqliteDbContext scannerContext = new SqliteDbContext())
            {
                ConfigData cnfData = scannerContext.ConfigDatas.FirstOrDefault(v => v.Name == name);

                if (cnfData != null)
                {
                    return cnfData.Value;
                }
                // Null means that no row with this name exists.
                return null;
            }
        }
        /// <summary>
        /// 修改配置值
        /// </summary>
        /// <typeparam name="T">
        /// 配置值类型
        /// </typeparam>
        /// <param name="name">
        /// 配置名称
        /// </param>
        /// <param name="value">
        /// 配置值
        /// </param>
        public static void SetConfigValue<T>(string name, T value)
        {
            using (SqliteDbContext scannerContext = new SqliteDbContext())
            {
                ConfigData cnfData = scannerContext.ConfigDatas.FirstOrDefault(v => v.Name == name);
                if (cnfData != null)
                {
                    // The value is stored as its ToString text, so value must not be null. A
                    // reader gets back a string and has to parse it.
                    cnfData.Value = value.ToString();
                }
                else
                {
                    scannerContext.ConfigDatas.Add(new ConfigData() { Name = name, Value = value.ToString() });
                }
                scannerContext.SaveChanges();
            }
        }

        public class NumberOfRecords
        {
            public int Times { get; set; }
            public string ToDay { get; set; }
        }
        /// <summary>
        /// The path is Personal folder, then ScannerDB, then NumberOfRecords. Nothing here creates
        /// the ScannerDB folder, so writes fail if it is missing.
        /// </summary>
        private static string url = System.IO.Path.Combine(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.None), "ScannerDB"), "NumberOfRecords");
        public static int GetTimes(string name)
        {
            try
            {

                if (!File.Exists(url))
                {
                    var jsonText = JsonConvert.SerializeObject(new NumberOfRecords() { Times = 0, ToDay = name });
                    File.WriteAllText(url, jsonText);
                }

                NumberOfRecords obj = JsonConvert.DeserializeObject<NumberOfRecords>(File.ReadAllText(url));

                // A stored day key that differs from name starts a new day, and the file is
                // rewritten with a count of 0. Example: if the file holds Times 3 and the same
                // key, the method returns 3; with any other key it returns 0.
                if (obj.ToDay != name)
                {
                    SaveTimes(0);
                    return 0;
                }

                return obj.Times;
            }
            catch (Exception)
            {
                // Any failure to read, write or parse the file reports 100 instead of throwing.
                return 100;
            }
        }

        public static void SaveTimes(int times)
        {
            // When the file is missing, GetTimes only creates it with today's key and a count of
            // 0, and the times argument is not written on this call.
            if (!File.Exists(url))
            {
                GetTimes(DateTime.Now.ToString("yyyyMMdd"));
                return;
            }

            // The day key is always today's yyyyMMdd text. This path has no try block, so IO
            // errors reach the caller.
            var jsonText = JsonConvert.SerializeObject(new NumberOfRecords() { Times = times, ToDay = DateTime.Now.ToString("yyyyMMdd") });
            File.WriteAllText(url, jsonText);
        }

    }
}
