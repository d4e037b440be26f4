/*
 * Defines three row shapes made of settable properties with no behaviour. Two carry a serial
 * number, customer name, code, a document number and date, and an amount. The third carries
 * vendor, code, number, date, amount and status, but no serial number. Dates are kept as strings,
 * so no format is enforced here.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class DashboardInvoiceCustomerDetails
    {
        public int SNo { get; set; }
        public string CustomerName { get; set; }
        public string Code { get; set; }
        public string InvoiceNo { get; set; }
        public string InvoiceDate { get; set; }
        public decimal Amount { get; set; }
        public decimal Balance { get; set; }
        public string Status { get; set; }
    }

    public class DashboardCollectionInvoiceDetails
    {
        public int SNo { get; set; }
        public string CustomerName { get; set; }
        public string Code { get; set; }
        public string ReceiptNo { get; set; }
        public string ReceiptDate { get; set; }
        public decimal Amount { get; set; }
        public string PayMode { get; set; }
    }

    public class DashboardPurchaseOrderDetails
    {
        public string VendorName { get; set; }
        public string Code { get; set; }
        public string GRANo { get; set; }
        public string Date { get; set; }
        public decimal Amount { get; set; }
        public string Status { get; set; }
    }
}
