/*
 * Loads a JSON configuration of type T from a local cache file and downloads it from the URL only
 * when that file is absent. Any failure, or JSON that deserializes to null, gives a default new T.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace ABTestMangage
{
    public class Downloader
    {
        public static T DownLoadConfigFromQny<T>(string url,string path) where T:new ()
        {
            try
            {
                if (!File.Exists(path))
                {
                    // The parent folder is created first so that DownloadFile has a place to
                    // write.
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                    using (var myWebClient = new WebClientPro(5000) { Encoding = System.Text.Encoding.UTF8 })
                    {
                        myWebClient.DownloadFile(new Uri(url), path);
                    }
                }

                var source = JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
                return source ?? new T();
            }
            catch (Exception)
            {
                return new T();
            }
        }
    }
}
