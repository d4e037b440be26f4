/*
 * Plain data shapes for invoices, returns, sales orders, delivery status and pick lists, with no
 * behaviour beyond auto-implemented get and set. They form two header-to-line trees:
 * PostingInvoiceHeader owns a list of PostingInvoiceDetails, each of which owns a list of
 * ReturnDetails, and PostingSalesOrderHeader owns a list of PostingSalesOrderDetails. Every list
 * property starts null, so code reading a freshly constructed object must assign or null-check it
 * before iterating. In the posting classes, amounts and quantities are mostly strings that accept
 * any text, while SalesOrderDetails uses decimal for its numeric fields.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    /// <summary>
    /// Invoice header posted as one object, carrying database and login fields (DBName, Username,
    /// Password) alongside the document values, with its lines in PostingInvoiceDetails. No
    /// property validates or parses, so a total such as "105.50" is held as text and any arithmetic
    /// or comparison needs the consumer to parse it; null and empty strings are both accepted.
    /// </summary>
    public class PostingInvoiceHeader
    {
        public string DBName { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string CostCenterCodeAndName { get; set; }
        public string CurrentDateTime { get; set; }
        public string invoiceNumber { get; set; }
        public string Mode { get; set; }
        public string invoiceDate { get; set; }
        public string soNo { get; set; }
        public string doNo { get; set; }
        public string customerCode { get; set; }
        public string customerName { get; set; }
        public string VendorCode { get; set; }
        public string address { get; set; }
        public string street { get; set; }
        public string city { get; set; }
        public string creditLimit { get; set; }
        public string remark { get; set; }
        public string currencyName { get; set; }
        public string taxTotal { get; set; }
        public string subTotal { get; set; }
        public string total { get; set; }
        public string netTotal { get; set; }
        public string itemDiscount { get; set; }
        public string billDiscount { get; set; }
        public string totalDiscount { get; set; }
        public string billDiscountPercentage { get; set; }
        public string DiscountPercentage {get;set;}
        public string ShipCode { get; set; }
        public string deliveryCode { get; set; }
        public string DelCustomerName { get; set; }
        public string delAddress1 { get; set; }
        public string delAddress2 { get; set; }
        public string delAddress3 { get; set; }
        public string delPhoneNo { get; set; }
        public string haveTax { get; set; }
        public string taxType { get; set; }
        public string taxPerc { get; set; }
        public string taxCode { get; set; }
        public string currencyCode { get; set; }
        public string currencyValue { get; set; }
        public string CurrencyRate { get; set; }
        public string status { get; set; }
        public string postalCode { get; set; }
        public string createUser { get; set; }
        public string modifyUser { get; set; }
        public string companyName { get; set; }
        public string stockUpdated { get; set; }
        public string invoiceType { get; set; }
        public string companyCode { get; set; }
        public string locationCode { get; set; }
        /// <summary>
        /// invoiceNo and invoiceNumber are two independent properties, so setting one leaves the
        /// other unchanged.
        /// </summary>
        public string invoiceNo { get; set; }
        public string Signature { get; set; }
        public string Image { get; set; }
        public string Paymode { get; set; }
        public string ChequeDateString { get; set; }
        public string BankCode { get; set; }
        public string AccountNo { get; set; }
        public string ChequeNo { get; set; }
        public string BankTransferDate { get; set; }
        /// <summary>
        /// CashAmnt and BankTransferAmnt are double rather than string, so when unset they read 0
        /// rather than null, and binary rounding applies: 0.1 + 0.2 gives 0.30000000000000004, not
        /// 0.3.
        /// </summary>
        public double CashAmnt { get; set; }
        public double BankTransferAmnt { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string CurrentAddress { get; set; }
        public string PackStatus { get; set; }
        /// <summary>
        /// Remark and remark differ only in letter case, and C# treats them as two separate
        /// properties with separate values.
        /// </summary>
        public string Remark { get; set; }
        public string SendMail { get; set; }
        /// <summary>
        /// Line items for this header. The list is null until assigned, so a header with no lines
        /// can be either null here or an empty list, and readers must handle both.
        /// </summary>
        public List<PostingInvoiceDetails> PostingInvoiceDetails { get; set; }
    }

    /// <summary>
    /// One invoice line. Quantities and prices are strings except focQty and ExcQty, which are
    /// double and default to 0. ExcQty and exchangeQty are separate properties of different types,
    /// so one does not mirror the other.
    /// </summary>
    public class PostingInvoiceDetails
    {
        public string companyCode { get; set; }
        public string invoiceDate { get; set; }
        public string slNo { get; set; }
        public string productCode { get; set; }
        public string productName { get; set; }
        public string cartonQty { get; set; }
        public string unitQty { get; set; }
        public string qty { get; set; }
        public string pcsPerCarton { get; set; } 
        public string price { get; set; }
        public string cartonPrice { get; set; }
        public string retailPrice { get; set; }
        public string total { get; set; }
        public string itemDiscount { get; set; }
        public string totalTax { get; set; }
        public string subTotal { get; set; }
        public string netTotal { get; set; }
        public string taxType { get; set; }
        public string taxPerc { get; set; }
        public string returnLQty { get; set; }
        public string returnQty { get; set; }
        /// <summary>
        /// Per-line breakdown of returns by reason, null until assigned. The line's own returnQty
        /// and returnReason are stored independently, so nothing here keeps them in step with the
        /// entries of this list.
        /// </summary>
        public List<ReturnDetails> ReturnDetails { get; set; }

        public double focQty { get; set; }
        public double ExcQty { get; set; }
        public string exchangeQty { get; set; }
        public string returnSubTotal { get; set; }
        public string returnNetTotal { get; set; }
        public string returnReason { get; set; }
        public string taxCode { get; set; }
        public string uomCode { get; set; }
        public string itemRemarks { get; set; }
        public string locationCode { get; set; }
        public string createUser { get; set; }
        public string modifyUser { get; set; }
    }

    /// <summary>
    /// Pairs an order number with a status value, both free text. Nothing here checks that the
    /// number exists or that the status comes from a fixed set.
    /// </summary>
    public class UpdateDeliveryStatus
    {
        public string SalesOrderNo { get; set; }
        public string DeliveryStatus { get; set; }
    }

    /// <summary>
    /// One reason-and-quantity pair inside PostingInvoiceDetails.ReturnDetails. The quantity is a
    /// string, so summing the entries requires parsing each one.
    /// </summary>
    public class ReturnDetails
    {
        public string ReturnReason { get; set; }
        public string ReturnQty { get; set; }
    }

    /// <summary>
    /// Row of a pick list listing. SNo is an int and defaults to 0, while NoOfItem, DocDate and the
    /// other fields are strings. Sorting by date or count therefore compares text unless the values
    /// are parsed first: as text, "10" sorts before "9".
    /// </summary>
    public class PickList
    {
        public int SNo { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public string Code { get; set; }
        public string DocNumber { get; set; }
        public string DocStatus { get; set; }
        public string NoOfItem { get; set; }
        public string PickListStatus { get; set; }
        public string DocDate { get; set; }
    }

    /// <summary>
    /// Sales order line whose numeric fields are decimal. Decimal keeps base-10 amounts exact (0.1m
    /// + 0.2m equals 0.3m) and defaults to 0, so an unset price cannot be told apart from a zero
    /// price. The tax percentage and purchase tax fields stay strings.
    /// </summary>
    public class SalesOrderDetails
    {
        public string SlNo { get; set; }
        public string CompanyCode { get; set; }
        public string SONo { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public Decimal Quantity { get; set; }
        public Decimal CartonQty { get; set; }
        public Decimal Price { get; set; }
        public Decimal FocQty { get; set; } 
        public Decimal GrossPrice { get; set; }
        public Decimal GrossTotal { get; set; }
        public string Currency { get; set; }
        public Decimal TaxRate { get; set; }
        public Decimal DiscountPercentage { get; set; }
        public Decimal LineTotal { get; set; }
        public Decimal FRowTotal { get; set; }
        public string WarehouseCode { get; set; }
        public string SalesEmployeeCode { get; set; }
        public string AccountCode { get; set; }
        public string TaxStatus { get; set; }
        public Decimal UnitPrice { get; set; }
        public string CustomerCategoryNo { get; set; }
        public string BarCodes { get; set; }
        public Decimal TotalTax { get; set; }
        public Decimal FTaxAmount { get; set; } 
        public string TaxCode { get; set; }
        public string TaxType { get; set; }
        public string TaxPerc { get; set; }
        public string UoMCode { get; set; }
        public string SODate { get; set; }
        public string DueDate { get; set; }
        public string CreateDate { get; set; }
        public string UpdateDate { get; set; }
        public string CreatedUser { get; set; }
        /// <summary>
        /// UomCode and UoMCode differ only in case and are separate properties, so a value set on
        /// one is not visible through the other.
        /// </summary>
        public string UomCode { get; set; }
        public string UoMName { get; set; }
        public string ItemAllowFOC { get; set; }
        public Decimal CartonPrice { get; set; }
        public Decimal PiecePrice { get; set; }
        public Decimal PcsPerCarton { get; set; }
        public Decimal LPrice { get; set; }
        public Decimal UnitQty { get; set; }
        public Decimal RetailPrice { get; set; }
        public Decimal MinimumSellingPrice { get; set; }
        public Decimal MinimumSellingPricePCS { get; set; }
        public Decimal StockInHand { get; set; }
        public Decimal StockCommited { get; set; }
        public Decimal NetTotal { get; set; }
        public Decimal SubTotal { get; set; }
        public string PurchaseTaxPerc { get; set; }
        public string PurchaseTaxRate { get; set; }
        public Decimal TaxAmount { get; set; } 
        public string PurchaseTaxCode { get; set; }
        public string FocItem { get; set; }
        public Decimal Total { get; set; }
        public Decimal ItemDiscount { get; set; }
    }

    /// <summary>
    /// Sales order header whose lines are in PostingSalesOrderDetails, which is null until
    /// assigned. Every other field is a string, so dates such as soDate and soDeliveryDate are not
    /// checked for format or order.
    /// </summary>
    public class PostingSalesOrderHeader
    {
        public string CurrentDateTime { get; set; }
        public string SONumber { get; set; }
        public string Mode { get; set; }
        public string soDate { get; set; }
        public string soDeliveryDate { get; set; }
        public string customerCode { get; set; }
        public string customerName { get; set; }
        public string address { get; set; }
        public string street { get; set; }
        public string city { get; set; }
        public string creditLimit { get; set; }
        public string remark { get; set; }
        public string DiscountPercentage {get;set;}
        public string currencyName { get; set; }
        public string taxTotal { get; set; }
        public string subTotal { get; set; }
        public string total { get; set; }
        public string netTotal { get; set; }
        public string itemDiscount { get; set; }
        public string billDiscount { get; set; }
        public string totalDiscount { get; set; }
        public string billDiscountPercentage { get; set; }
        public string deliveryCode { get; set; }
        public string DelCustomerName { get; set; }
        public string delAddress1 { get; set; }
        public string delAddress2 { get; set; }
        public string delAddress3 { get; set; }
        public string delPhoneNo { get; set; }
        public string haveTax { get; set; }
        public string taxType { get; set; }
        public string taxPerc { get; set; }
        public string taxCode { get; set; }
        public string currencyCode { get; set; }
        public string currencyValue { get; set; }
        public string CurrencyRate { get; set; }
        public string status { get; set; }
        public string postalCode { get; set; }
        public string createUser { get; set; }
        public string modifyUser { get; set; }
        public string companyName { get; set; }
        public string stockUpdated { get; set; }
        public string SOType { get; set; }
        public string companyCode { get; set; }
        public string locationCode { get; set; }
        /// <summary>
        /// SONo and SONumber are two independent properties, and neither is derived from the other.
        /// </summary>
        public string SONo { get; set; } 
        public string Signature { get; set; } 
        public string SetStatus { get; set; }
        public string Image { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string CurrentAddress { get; set; }
        public string CreatedBy { get; set; }
        public List<PostingSalesOrderDetails> PostingSalesOrderDetails { get; set; } 
    }

    /// <summary>
    /// Sales order line shaped like PostingInvoiceDetails, but every field is a string, focQty
    /// included, and it has no ReturnDetails list or returnReason field.
    /// </summary>
    public class PostingSalesOrderDetails
    {
        public string companyCode { get; set; }
        public string SODate { get; set; }
        public string slNo { get; set; }
        public string productCode { get; set; }
        public string productName { get; set; }
        public string cartonQty { get; set; }
        public string unitQty { get; set; }
        public string qty { get; set; }
        public string pcsPerCarton { get; set; }
        public string price { get; set; }
        public string cartonPrice { get; set; }
        public string retailPrice { get; set; }
        public string total { get; set; }
        public string itemDiscount { get; set; }
        public string totalTax { get; set; }
        public string subTotal { get; set; }
        public string netTotal { get; set; }
        public string taxType { get; set; }
        public string taxPerc { get; set; }
        public string returnLQty { get; set; }
        public string returnQty { get; set; }
        public string focQty { get; set; }
        public string exchangeQty { get; set; }
        public string returnSubTotal { get; set; }
        public string returnNetTotal { get; set; }
        public string taxCode { get; set; }
        public string uomCode { get; set; }
        public string itemRemarks { get; set; }
        public string locationCode { get; set; }
        public string createUser { get; set; }
        public string modifyUser { get; set; }
    }
}
