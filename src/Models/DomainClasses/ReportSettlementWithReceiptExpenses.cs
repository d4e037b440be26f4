/*
 * One expense row: serial number, expense label string and decimal total.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class ReportSettlementWithReceiptExpenses
    {
        public int SNo { get; set; }
        public string Expenses { get; set; }
        public decimal Total { get; set; }
    }
}
