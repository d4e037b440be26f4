/*
 * Flat row that puts receipt and invoice numbers together with customer, pay mode, bank and a
 * decimal PaidAmount, with no nested list.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class ReportReceiptSummaryDetails
    {
        public string ReceiptNo { get; set; }
        public string ReceiptDate { get; set; }
        public string InvoiceNo { get; set; }
        public string PayMode { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public string BankCode { get; set; }
        public decimal PaidAmount { get; set; }
    }
}
