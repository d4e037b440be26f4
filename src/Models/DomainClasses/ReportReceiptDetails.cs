/*
 * One receipt for reporting, with payment mode, bank and cheque fields and a nested list of
 * ReportReceiptInvoiceDetails rows. ReceiptTotal and PaymodeTotal are separate stored decimals.
 * ChequeDate is a plain string.
 */
using System.Collections.Generic;
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class ReportReceiptDetails
    {
        public string ReceiptNo { get; set; }
        public string ReceiptDate { get; set; }
        public string Paymode { get; set; }
        public decimal ReceiptTotal { get; set; }
        public decimal PaymodeTotal { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public string BankCode { get; set; }
        public string ChequeNo { get; set; }
        public string ChequeDate { get; set; }
        public List<ReportReceiptInvoiceDetails> ReportReceiptInvoiceDetails { get; set; }
    }
}
