/*
 * Identifies a saved receipt by a user name string and a receipt number string.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class ReportSavedReceiptRequest
    {
        public string User { get; set; }
        public string ReceiptNo { get; set; }
    }
}
