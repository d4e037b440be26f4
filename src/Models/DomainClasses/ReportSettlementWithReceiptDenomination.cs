/*
 * One denomination row. Denomination and Count are strings and Total is a decimal, so Total is
 * stored rather than computed.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class ReportSettlementWithReceiptDenomination
    {
        public int SNo { get; set; }
        public string Denomination { get; set; }
        public string Count { get; set; }
        public decimal Total { get; set; }
    }
}
