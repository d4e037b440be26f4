/*
 * One invoice row inside a receipt report: invoice number, string date and decimal NetTotal.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class ReportReceiptInvoiceDetails
    {
        public string InvoiceNo { get; set; }
        public string InvoiceDate { get; set; }
        public decimal NetTotal { get; set; }
    }
}
