/*
 * Requests a settlement report by a date string and a user string.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class ReportSettlementWithReceiptRequest
    {
        public string Date { get; set; }
        public string User { get; set; }
    }
}
