/*
 * Shapes a sales return report: a header with warehouse, reason, date and TransferTo strings over
 * a list of numbered rows with description, decimal quantity and unit.
 */
using System.Collections.Generic;

namespace DorvoTor.Models.DomainClasses
{
    public class ReportSalesReturnHeader
    {
        public string WarehouseCode { get; set; }
        public string Reason { get; set; }
        public string Date { get; set; }
        public string TransferTo { get; set; }
        public List<ReportSalesReturnDetails> ReportSalesReturnDetails { get; set; }

    }

    public class ReportSalesReturnDetails
    {
        public int SNo { get; set; }
        public string Description { get; set; }
        public decimal Quantity { get; set; }
        public string UomCode { get; set; }
        /// <summary>
        /// Each row has its own TransferTo, separate from the header's.
        /// </summary>
        public string TransferTo { get; set; }

    }
}
