/*
 * Carries five document-number strings, each null unless set; the type does not enforce which one
 * is filled.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class DownloadPDFRequest
    {
        public string DocNo { get; set; }
        public string InvoiceNo { get; set; }
        public string ReceiptNo { get; set; }
        public string SONo { get; set; }
        public string SalesReturnNo { get; set; }
    }
}
