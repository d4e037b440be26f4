/*
 * Date range, location and user strings that frame a report, plus its list of
 * ReportReceiptSummaryDetails rows; the dates are unparsed strings.
 */
using System.Collections.Generic;
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class ReportReceiptSummaryHeader
    {
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public string LocationCode { get; set; }
        public string User { get; set; }
        public List<ReportReceiptSummaryDetails> ReportReceiptSummaryDetails { get; set; }
    }
}
