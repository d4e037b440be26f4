/*
 * Settlement report for one receipt date and user: receipt rows, six decimal totals, and lists of
 * cash denominations and expenses. The totals are stored values and are not summed from the
 * receipt rows here, so whoever fills the object must keep them consistent.
 */
using System.Collections.Generic;
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class ReportSettlementWithReceiptHeader
    {
        public string ReceiptDate { get; set; }
        public string User { get; set; }
        public List<ReportSettlementWithReceiptDetails> ReportSettlementWithReceiptDetails { get; set; }
        public decimal TotalInvoiceAmount { get; set; }
        public decimal TotalPaidAmount { get; set; }
        public decimal TotalLessAmount { get; set; }
        public decimal TotalCashAmount { get; set; }
        public decimal TotalCheckAmount { get; set; }
        public decimal TotalTransferAmount { get; set; }
        /// <summary>
        /// Denomination and expense lists are independent of the receipt list and are null until
        /// assigned.
        /// </summary>
        public List<ReportSettlementWithReceiptDenomination> ReportSettlementWithReceiptDenomination { get; set; }
        public List<ReportSettlementWithReceiptExpenses> ReportSettlementWithReceiptExpenses { get; set; }
    }
}
