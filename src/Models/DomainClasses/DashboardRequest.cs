/*
 * Groups the dashboard request and result shapes: one request carrying a filter string, and four
 * result wrappers for sales, invoices, collections and purchases. Each wrapper holds two lists,
 * one of count/total rows and one of detail rows. None of these types has logic, and every list
 * property stays null until a caller assigns it.
 */
using System.Collections.Generic;
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class DashboardRequest
    {
        /// <summary>
        /// Free-form string; nothing here restricts or checks its allowed values.
        /// </summary>
        public string FilterBy { get; set; }
    }

    public class DashboardSalesDetails
    {
        public List<DashboardSalesDetailsCount> DashboardSalesDetailsCount { get; set; }
        public List<DashboardSalesOrderDetails> DashboardSalesOrderDetails { get; set; }
    }

    /// <summary>
    /// Amounts are decimals, but NoOfSales and NoOfSalesReturn are strings, so anyone summing or
    /// comparing counts must parse them first.
    /// </summary>
    public class DashboardSalesDetailsCount
    {
        public decimal TotalSales { get; set; }
        public string NoOfSales { get; set; }
        public string SalesCustomer { get; set; }
        public decimal SalesReturnAmount { get; set; }
        public string NoOfSalesReturn { get; set; }
        public string ReturnCustomer { get; set; }
    }

    public class DashboardSalesOrderDetails
    {
        /// <summary>
        /// SNo is an int set by whoever builds the list; the type does not number rows itself.
        /// </summary>
        public int SNo { get; set; }
        public string CustomerName { get; set; }
        public string Code { get; set; }
        public string SONo { get; set; }
        public string SODate { get; set; }
        public decimal Amount { get; set; }
        public string Status { get; set; }
    }

    public class DashboardInvoiceDetails
    {
        public List<DashboardInvoiceDetailsCount> DashboardInvoiceDetailsCount { get; set; }
        public List<DashboardInvoiceCustomerDetails> DashboardInvoiceCustomerDetails { get; set; }
    }

    /// <summary>
    /// Unlike the sales count row, every count here is an int, and OutstandingAmount is stored
    /// rather than derived from InvoiceAmount minus PaidAmount.
    /// </summary>
    public class DashboardInvoiceDetailsCount
    {
        public decimal InvoiceAmount { get; set; }
        public decimal PaidAmount { get; set; }
        public decimal OutstandingAmount { get; set; }
        public int NoOfInvoice { get; set; }
        public int NoOfCustomer { get; set; }
        public int NoOfCancelled { get; set; }
        public int NoOfProduct { get; set; }
        public int OutstandingCustomer { get; set; }
    }

    public class DashboardCollectionDetails
    {
        public List<DashboardCollectionDetailsCount> DashboardCollectionDetailsCount { get; set; }
        public List<DashboardCollectionInvoiceDetails> DashboardCollectionInvoiceDetails { get; set; }
    }

    /// <summary>
    /// NoOfReceipts is a decimal even though the other counts in this row are ints.
    /// </summary>
    public class DashboardCollectionDetailsCount
    {
        public decimal CashCollectionAmount { get; set; }
        public decimal NoOfReceipts { get; set; }
        public decimal OutstandingCashAmount { get; set; }
        public decimal TotalCashSum { get; set; }
        public int NoOfInvoice { get; set; }
        public int NoOfSalesPerson { get; set; }
    }

    public class DashboardPurchaseDetails
    {
        public List<DashboardPurchaseDetailsCount> DashboardPurchaseDetailsCount { get; set; }
        public List<DashboardPurchaseOrderDetails> DashboardPurchaseOrderDetails { get; set; }
    }

    /// <summary>
    /// CollectionPerson is a decimal while the count fields beside it are strings.
    /// </summary>
    public class DashboardPurchaseDetailsCount
    {
        public decimal PurchaseAmount { get; set; }
        public string NoOfGRA { get; set; }
        public string NoOfVendors { get; set; }
        public decimal CollectionPerson { get; set; }
        public string NoOfProduct { get; set; }
        public string CancelledGRA { get; set; }
    }
}
