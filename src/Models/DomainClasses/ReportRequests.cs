/*
 * Builds a chain of request types, each adding one or two fields or none to its base: customer
 * name and status over CurrentUser, then warehouse, then reason. StockSummaryRequest instead
 * extends StockTransferListRequest with item and group codes.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class ReportCustomerStatementRequest : CurrentUser
    {
        public string CustomerName { get; set; }
        public string Status { get; set; }
    }

    public class ReportSupplierStatementRequest : ReportCustomerStatementRequest
    {
    }

    public class ReportInvByProductRequest : ReportCustomerStatementRequest
    {
        public string Warehouse { get; set; }
    }

    public class ReportSalesReturnRequest : ReportInvByProductRequest
    {
        public string Reason { get; set; }
    }

    public class InventoryReport : ReportInvByProductRequest
    {
    }

    public class StockSummaryRequest : StockTransferListRequest
    {
        public string ItemCode { get; set; }
        public string ItemGroupCode { get; set; }
    }

    public class PDFRequest : CurrentUser
    {
    }
}
