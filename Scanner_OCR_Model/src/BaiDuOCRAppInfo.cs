/*
 * Exposes the three static read-only strings APPID, APIKey and SecretKey as fixed application-wide
 * values.
 */
namespace Scanner_OCR_Model
{
    public static class BaiDuOCRAppInfo
    {
        public static readonly string APPID = "YOUR_APP_ID";
        public static readonly string APIKey = "YOUR_API_KEY";
        public static readonly string SecretKey = "YOUR_SECRET_KEY";
    } 

}
