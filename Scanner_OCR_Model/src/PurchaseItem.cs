/*
 * Plain holder for a purchasable item; Price is text, and VIPType may be null.
 */
namespace Scanner_OCR_Model
{
    public class PurchaseItem
    {
        public string Name { get; set; }
        public string Price { get; set; }
        public string StoreID { get; set; }
        public bool IsRecommand { get; set; }
        public int? VIPType { get; set; }
    }
}
