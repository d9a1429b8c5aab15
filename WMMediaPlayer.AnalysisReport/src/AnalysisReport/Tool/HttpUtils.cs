/*
 * Provides HTTP helpers for fetching a page as text, fetching and deserializing JSON, and
 * downloading a file to disk. The JSON and download methods share one static HttpClient, and each
 * has an async core plus a blocking wrapper that runs it on the thread pool with Task.Run and
 * waits on Result. Every method swallows errors: the page fetch returns an empty string, JSON
 * fetches fall back to a caller-supplied factory or default(T), and downloads return false.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Threading;
using System.Net;
using Newtonsoft.Json;
using System.IO;
using System.Text;
namespace WMMediaPlayer.AnalysisReport.Tool
{
    /// <summary>
    /// 网络请求
    /// </summary>
    public class HttpUtils
    {
        /// <summary>
        /// Created once and reused by every JSON and download call; no timeout is set here, so
        /// HttpClient's default applies rather than the 10-second limit GetHtmlContent sets on its
        /// own WebRequest.
        /// </summary>
        private static readonly HttpClient _http = new HttpClient();

        /// <summary>
        /// 通过http请求url获取html内容
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string GetHtmlContent(string url)
        {
            string html = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(url))
                {
                    WebRequest wbRq = WebRequest.Create(url);
                    //timeout time 10秒
                    wbRq.Timeout = 10000;
                    WebResponse wbRes = wbRq.GetResponse();
                    using (wbRes)
                    {
                        Stream stream = wbRes.GetResponseStream();
                        // The body is always decoded as UTF-8, whatever charset the server declares.
                        StreamReader sRdr = new StreamReader(stream, Encoding.UTF8);
                        html = sRdr.ReadToEnd();
                        sRdr.Close();
                        stream.Close();
                        wbRes.Close();
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return html;
        }

        /// <summary>
        /// Produces the fallback for failed JSON fetches: default(T) when no handler is given, the
        /// handler's result otherwise, and default(T) again if the handler throws, so this never
        /// throws.
        /// </summary>
        static T InvokeDefaultValue<T>(Func<T> defaultValueHandler)
        {
            if (defaultValueHandler == null) return default(T);
            try
            {
                return defaultValueHandler();
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// 同步获取Json字符串数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="url"></param>
        /// <param name="defaultValueHandler"></param>
        /// <returns></returns>
        public static T GetJsonData<T>(string url, Func<T> defaultValueHandler)
        {
            // Task.Run moves the async call onto the thread pool, so its continuations do not need
            // the caller's synchronization context while Result blocks; GetJsonDataAsync catches
            // every exception, so Result yields a value.
            var task = Task.Run(async () => await GetJsonDataAsync<T>(url, defaultValueHandler));

            return task.Result;
        }

        /// <summary>
        /// 同步获取Json字符串数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="url"></param>
        /// <returns></returns>
        public static T GetJsonData<T>(string url)
        {
            var task = Task.Run(async () => await GetJsonDataAsync<T>(url, null));

            return task.Result;
        }

        /// <summary>
        /// 异步获取Json字符串数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="url"></param>
        /// <param name="defaultValueHandler"></param>
        /// <returns></returns>
        public static async Task<T> GetJsonDataAsync<T>(string url, Func<T> defaultValueHandler)
        {
            try
            {
                // GetStringAsync throws on a non-success status, so HTTP errors, network failures
                // and malformed JSON all land in the catch below; for a reference type T, a body
                // of the JSON literal null returns null without reaching the fallback.
                var data = await _http.GetStringAsync(url);

                return JsonConvert.DeserializeObject<T>(data);
            }
            catch
            {
                return InvokeDefaultValue(defaultValueHandler);
            }
        }

        /// <summary>
        /// 异步获取Json字符串数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="url"></param>
        /// <returns></returns>
        public static async Task<T> GetJsonDataAsync<T>(string url)
        {
            return await GetJsonDataAsync<T>(url, null);
        }

        /// <summary>
        /// HTTP下载文件
        /// </summary>
        /// <param name="url">下载文件地址</param>
        /// <param name="savePath">保存文件绝对路径</param>
        /// <returns>下载结果</returns>
        public static async Task<bool> DownloadAsync(string url, string savePath)
        {
            try
            {
                using (var stream = await _http.GetStreamAsync(url))
                {
                    // 80 KB buffer (81,920 bytes); each pass writes however many bytes Read
                    // returned, and a count of zero marks the end of the stream.
                    var buf = new byte[1024 * 80];
                    // The target folder is created first so the file can be opened;
                    // FileMode.Create replaces any existing file at savePath.
                    Directory.CreateDirectory(Path.GetDirectoryName(savePath));
                    using (var fs = new FileStream(savePath, FileMode.Create, FileAccess.ReadWrite))
                    {
                        while (true)
                        {
                            var readCount = stream.Read(buf, 0, buf.Length);
                            if (readCount <= 0) break;
                            await fs.WriteAsync(buf, 0, readCount);
                        }
                        await fs.FlushAsync();
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 同步HTTP下载文件
        /// </summary>
        /// <param name="url">下载文件地址</param>
        /// <param name="savePath">保存文件绝对路径</param>
        /// <returns>下载结果</returns>
        public static bool Download(string url, string savePath)
        {
            var task = Task.Run(async () => await DownloadAsync(url, savePath));

            return task.Result;
        }
    }
}
