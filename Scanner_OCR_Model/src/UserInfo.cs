/*
 * Plain holder for a user's status; ExpireDate is kept as text, not as a DateTime.
 */
namespace Scanner_OCR_Model
{
    public class UserInfo
    {
        public bool IsSpecialCustom { get; set; }
        public string Name { get; set; }
        public bool IsVIP { get; set; }
        public string ExpireDate { get; set; }
    }
}
