/*
 * Plain holder for an HTTP request description: URL, method, content type, and an Args
 * name-to-value dictionary that starts empty rather than null.
 */
using System.Collections.Generic;

namespace Scanner_OCR_Model
{
    /// <summary>
    /// 百度OCR接口信息类
    /// </summary>
    public class BaiDuOCRInterfaceInfo
    {
        public string RequestURL { get; set; }
        public string RequestMethod { get; set; }
        public string Content_Type { get; set; }
        public Dictionary<string, string> Args { get; set; }=new Dictionary<string, string>();
    } 

}
