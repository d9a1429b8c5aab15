// Stand-in for the maker's invoice service (Netpower.AppBase.Invoice): an invoice request goes to
// the maker's server, which is not rebuilt, so every request answers that the service is
// unavailable and no PDF link or QR code comes back.
using System.Threading.Tasks;

namespace Netpower.AppBase.Invoice
{
    public class InvoiceManager
    {
        /// <summary>申请发票：替身没有发票服务，答复不可用</summary>
        public Task<InvoiceResult> ApplyInvoiceAsync(InvoiceInfo info)
        {
            return Task.FromResult(new InvoiceResult { Message = "发票服务不可用" });
        }
    }

    /// <summary>发票申请的各项信息</summary>
    public class InvoiceInfo
    {
        public string PhoneNumber { get; set; }
        public string OrderNo { get; set; }
        public string InvoiceTitle { get; set; }
        public string Duty { get; set; }
        public string Address { get; set; }
        public string BankName { get; set; }
        public string BankAccount { get; set; }
        public string Email { get; set; }
        public string Remarks { get; set; }
    }

    /// <summary>发票服务的答复；成功时带 PDF 下载地址和二维码图片（Base64）</summary>
    public class InvoiceResult
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public string PdfUrl { get; set; }
        public string QrCode { get; set; }
    }
}
