/*
 * Reuses ReportReceiptSummaryDetails rows, keyed by one receipt number and user instead of a date
 * range.
 */
using System.Collections.Generic;
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class ReportSavedReceiptSummaryHeader
    {
        public string ReceiptNo { get; set; }
        public string User { get; set; }
        public List<ReportReceiptSummaryDetails> ReportReceiptSummaryDetails { get; set; }
    }
}
