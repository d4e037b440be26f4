/*
 * Data shapes for receipts, invoices open for payment, outstanding invoice listings and delivery
 * order lines, each a set of auto-implemented properties with no logic. No class holds a reference
 * to another. They relate only through shared values such as CustomerCode and InvoiceNo, so
 * matching a receipt to an invoice means comparing those strings. Most amounts are strings;
 * decimals appear only in OutstandingInvoiceList's Total and BalanceAmount and throughout
 * DeliveryOrderDetails.
 */
using System;
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    /// <summary>
    /// Holds only a customer code and carries nothing else about a receipt.
    /// </summary>
    public class Receipt
    {
        public string CustomerCode { get; set; }
    }
    /// <summary>
    /// Pairs a receipt number with a database name, both strings that may be null or empty.
    /// </summary>
    public class ReceiptNumber
    {
        public string ReceiptNo { get; set; }
        public string DBName { get; set; }
    }
    /// <summary>
    /// One receipt row. PaidAmount, CreditAmount, ChequeAmount, FCreditAmount and FPaidAmount are
    /// strings, so totalling them needs parsing. ReceiptDate and ChequeDate are not checked as
    /// dates.
    /// </summary>
    public class ReceiptList
    {
        public string ReceiptNo { get; set; }
        public string ReceiptDate { get; set; }
        public string Code { get; set; }
        public string PayMode { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public string BankCode { get; set; }
        public string BankName { get; set; }
        public string PaidAmount { get; set; }
        public string InvoiceNumber { get; set; }
        public string InvoiceDate { get; set; }
        public string DiscountAmount { get; set; }
        public string PaymentStatus { get; set; }
        public string ReceiptStatus { get; set; }
        public string PaymentType { get; set; }
        public string AmountPaidonInvoice { get; set; }
        public string CurrencyCode { get; set; }
        public string CurrencyName { get; set; }
        public string CreditAmount { get; set; }
        public string ChequeDate { get; set; }
        public string ChequeAccount { get; set; }
        public string ChequeAmount { get; set; }
        public string CustomerAccountNo { get; set; }
        public string FCreditAmount { get; set; }
        public string FPaidAmount { get; set; }
        public string CreateDate { get; set; }
        public string ModifiedDate { get; set; }
        public string CreatedUserCode { get; set; }
    }

    /// <summary>
    /// Invoice as offered for incoming payment. Every field, BalanceDue and NetTotal included, is a
    /// string, so "100" and "40" must both be parsed before a balance of 60 can be computed.
    /// </summary>
    public class InvoiceForIncomingPayment
    {
        public string InvoiceNo { get; set; }
        public string DocType { get; set; }
        public string DocumentStatus { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public string InvoiceDate { get; set; }
        public string ReferenceNo { get; set; }
        public string DocumentCurrency { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string TaxRate { get; set; }
        public string TotalTax { get; set; }
        public string FTotalTax { get; set; }
        public string TotalDiscount { get; set; }
        public string FTotalDiscount { get; set; }
        public string DocumentRate { get; set; }
        public string NetTotal { get; set; }
        public string FDocumentTotal { get; set; }
        public string PaidAmount { get; set; }
        public string FPaidAmount { get; set; }
        public string BalanceDue { get; set; }
        public string Paymentmethod { get; set; }
        public string TaxType { get; set; }
        public string TaxCode { get; set; }
        public string CreateDate { get; set; }
        public string UpdateDate { get; set; }
        public string DocDueDate { get; set; }
        public string ContactPerson { get; set; }
        public string CreditLimit { get; set; }
        public string OutstandingAmount { get; set; }
        public string BalanceAmount { get; set; }
        public string Remark { get; set; }
    }

    /// <summary>
    /// Outstanding invoice row. Total and BalanceAmount are decimal and default to 0, while
    /// PaidAmount is a string, so comparing paid to total needs PaidAmount parsed first. An unset
    /// Total reads as 0, not as missing.
    /// </summary>
    public class OutstandingInvoiceList
    {
        public string CompanyCode { get; set; }
        public string Code { get; set; }
        public string InvoiceNo { get; set; }
        public string InvoiceDate { get; set; }
        public string TransDate { get; set; }
        public string TransactionType { get; set; }
        public string Status { get; set; }
        public string PaidAmount { get; set; }
        public Decimal Total { get; set; }
        public Decimal BalanceAmount { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public string FTotal { get; set; }
        public string TotalDiscount { get; set; }
        public string TaxRate { get; set; }
        public string TaxAmount { get; set; }
        public string Remarks { get; set; }
        public string CurrencyCode { get; set; }
        public string CreateDate { get; set; }
        public string ModifiedDate { get; set; }
        public string Address1 { get; set; }
        public string DueDate { get; set; }
        public string FPaidAmount { get; set; }
        public string FNetTotal { get; set; }
        public string FBalanceAmount { get; set; }
        public string CustomerGroupCode { get; set; }
    }

    /// <summary>
    /// Delivery order line shaped like SalesOrderDetails, keyed by DONo and DODate instead of SONo
    /// and SODate. It lacks the FOC, gross-price and MinimumSellingPricePCS fields found there, and
    /// here PurchaseTaxPerc and PurchaseTaxRate are decimal rather than string.
    /// </summary>
    public class DeliveryOrderDetails
    {
        public string SlNo { get; set; }
        public string CompanyCode { get; set; }
        public string DONo { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public Decimal Quantity { get; set; }
        public Decimal CartonQty { get; set; }
        public Decimal Price { get; set; } 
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
        public string DODate { get; set; }
        public string DueDate { get; set; }
        public string CreateDate { get; set; }
        public string UpdateDate { get; set; }
        public string CreatedUser { get; set; }
        /// <summary>
        /// UomCode and UoMCode are separate properties that differ only in case, so each keeps its
        /// own value.
        /// </summary>
        public string UomCode { get; set; }
        public string UoMName { get; set; }
        public Decimal CartonPrice { get; set; }
        public Decimal PiecePrice { get; set; }
        public Decimal PcsPerCarton { get; set; }
        public Decimal LPrice { get; set; }
        public Decimal UnitQty { get; set; }
        public Decimal RetailPrice { get; set; }
        public Decimal MinimumSellingPrice { get; set; }
        public Decimal StockInHand { get; set; }
        public Decimal StockCommited { get; set; }
        public Decimal NetTotal { get; set; }
        public Decimal SubTotal { get; set; }
        public Decimal PurchaseTaxPerc { get; set; }
        public Decimal PurchaseTaxRate { get; set; }
        public Decimal TaxAmount { get; set; } 
        public string PurchaseTaxCode { get; set; }
        public Decimal Total { get; set; }
        public Decimal ItemDiscount { get; set; }
    }
}
