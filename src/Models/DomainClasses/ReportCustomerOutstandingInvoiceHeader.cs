/*
 * Groups one customer's statement data into two separate lists: invoice rows and AR credit memo
 * rows, each with its own field names. Both lists are null until assigned, and the header holds
 * only the customer code and name beside them.
 */
using System.Collections.Generic;
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class ReportCustomerOutstandingInvoiceHeader
    {
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public List<ReportCustomerStatementDetails> ReportCustomerStatementDetails { get; set; }
        public List<ReportCustomerARCreditMemoStatementDetails> ReportCustomerARCreditMemoStatementDetails { get; set; }
    }

    public class ReportCustomerStatementDetails
    {
        /// <summary>
        /// Balance and PaidAmt are stored next to NetTotal; nothing here checks that PaidAmt plus
        /// Balance equals NetTotal.
        /// </summary>
        public string InvoiceNo { get; set; }
        public string CustomerRef { get; set; }
        public string InvoiceDate { get; set; }
        public decimal NetTotal { get; set; }
        public decimal Balance { get; set; }
        public decimal PaidAmt { get; set; }
    }

    public class ReportCustomerARCreditMemoStatementDetails
    {
        /// <summary>
        /// Fields carry an AR prefix so they stay apart from the invoice row names, and there is no
        /// paid-amount field.
        /// </summary>
        public string ARInvoiceNo { get; set; }
        public string CustomerRef { get; set; }
        public string ARInvoiceDate { get; set; }
        public decimal ARNetTotal { get; set; }
        public decimal ARBalance { get; set; }
    }
}
