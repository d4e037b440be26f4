/*
 * Mirrors the customer statement shape for a vendor and adds a from/to date range as strings. Its
 * two lists keep invoice rows apart from AR credit memo rows, and both are null until assigned.
 */
using System.Collections.Generic;
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class ReportSupplierStatementHeader
    {
        public string VendorCode { get; set; }
        public string VendorName { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public List<ReportSupplierStatementDetails> ReportSupplierStatementDetails { get; set; }
        public List<ReportSupplierARCreditMemoStatementDetails> ReportSupplierARCreditMemoStatementDetails { get; set; }
    }

    /// <summary>
    /// Unlike ReportCustomerStatementDetails, these rows carry no CustomerRef.
    /// </summary>
    public class ReportSupplierStatementDetails
    {
        public string InvoiceNo { get; set; }
        public string InvoiceDate { get; set; }
        public decimal NetTotal { get; set; }
        public decimal Balance { get; set; }
        public decimal PaidAmt { get; set; }
    }

    /// <summary>
    /// Credit memo rows hold only a net total and a balance, with no paid amount.
    /// </summary>
    public class ReportSupplierARCreditMemoStatementDetails
    {
        public string ARInvoiceNo { get; set; }
        public string ARInvoiceDate { get; set; }
        public decimal ARNetTotal { get; set; }
        public decimal ARBalance { get; set; }
    }
}
