/*
 * Models a purchase invoice as a header object that owns a list of line objects, with no behavior
 * beyond get and set. The header mixes sign-in values (DBName, Username, Password), vendor and
 * address data, PO and GRPO references, and totals. Each PurchaseInvoiceDetails line carries the
 * item, quantity, price, tax and stock figures. Nothing links the header totals to the line
 * values, so whoever fills the object must keep them consistent.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class PurchaseInvoiceHeader
    {
        /// <summary>
        /// The database name and sign-in values travel inside the invoice object itself, so any
        /// code that passes the header along passes them as well.
        /// </summary>
        public string DBName { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string CostCenterCodeAndName { get; set; }
        public string VendorCode { get; set; }
        public string VendorName { get; set; }
        public string Code { get; set; }
        public string PONo { get; set; }
        public string POStatus { get; set; }
        public string PODate { get; set; }
        public string InvType { get; set; }
        public string CustomerRefNo { get; set; }
        public string GRPONo { get; set; }
        public string GRPOStatus { get; set; }
        public string GRPODate { get; set; }
        public string createUser { get; set; }
        /// <summary>
        /// NetTotal is a string while BalanceAmount, TotalDiscount and PaidAmount are decimal; an
        /// unset decimal reads as zero and an unset string as null.
        /// </summary>
        public string NetTotal { get; set; }
        public Decimal BalanceAmount { get; set; }
        public Decimal TotalDiscount { get; set; }
        public Decimal PaidAmount { get; set; }
        public string ContactPersonCode { get; set; }
        public string CreateDate { get; set; }
        public string UpdateDate { get; set; }
        public string Remark { get; set; }
     
        /// <summary>
        /// The F-prefixed figures sit beside unprefixed ones such as Total and FTotal, and nothing
        /// in the class derives one from the other.
        /// </summary>
        public decimal FDocTotal { get; set; }
        public decimal FTaxAmount { get; set; }


        public decimal ReceivedAmount { get; set; }
        public decimal Total { get; set; }
        public decimal FTotal { get; set; }
        public decimal ITotalDiscount { get; set; }
        public decimal TaxTotal { get; set; }
        public decimal IPaidAmount { get; set; }
        public string CurrencyCode { get; set; }
        public string CurrencyName { get; set; }
        public string CompanyCode { get; set; }
        public string DocEntry { get; set; }
        public decimal OutstandingAmount { get; set; }
        /// <summary>
        /// TaxPercentage, DiscountPercentage and TaxPerc are text, unlike the decimal amounts, so
        /// they must be parsed before any arithmetic.
        /// </summary>
        public string TaxPercentage { get; set; }
        public string DiscountPercentage { get; set; }
        public decimal SubTotal { get; set; }
        public string TaxType { get; set; }
        public string TaxCode { get; set; }
        public string TaxPerc { get; set; }
        public decimal BillDiscount { get; set; }

        /// <summary>
        /// SignFlag and Signature are plain strings, and nothing in the class ties one to the
        /// other.
        /// </summary>
        public string SignFlag { get; set; }
        public string Signature { get; set; }
        public string NoOfOutstandingInvoice { get; set; }

        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string Street { get; set; }
        public string Block { get; set; }
        public string City { get; set; }
        public string Zipcode { get; set; }
        public string State { get; set; }
        public string CountryName { get; set; }
        public string PhoneNo { get; set; }
        public string GSTNo { get; set; }

        public string AttachmentEntry { get; set; }

        /// <summary>
        /// No constructor creates this list, so it is null until assigned and enumerating it unset
        /// throws NullReferenceException.
        /// </summary>
        public List<PurchaseInvoiceDetails> PurchaseInvoiceDetails { get; set; }
    }

    /// <summary>
    /// One invoice line; each line holds its own CompanyCode, PONo and GRPONo rather than reading
    /// them from the header.
    /// </summary>
    public class PurchaseInvoiceDetails
    {
        public string SlNo { get; set; }
        public string CompanyCode { get; set; }
        public string PONo { get; set; }
        public string GRPONo { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// Qty and Quantity are independent decimals, so setting one leaves the other at zero.
        /// </summary>
        public decimal Qty { get; set; }
        public decimal Quantity { get; set; }
        public decimal CartonQty { get; set; }
        public decimal Price { get; set; }
        public string Currency { get; set; }
        /// <summary>
        /// TaxRate and DiscountPercentage are decimal here, while the header's percentage fields
        /// are strings.
        /// </summary>
        public decimal TaxRate { get; set; }
        public decimal DiscountPercentage { get; set; }
        public decimal LineTotal { get; set; }
        public decimal FRowTotal { get; set; }
        public string WarehouseCode { get; set; }
        public string SalesEmployeeCode { get; set; }
        public string AccountCode { get; set; }
        public string AccountName { get; set; }
        public string TaxStatus { get; set; }
        public decimal UnitPrice { get; set; }
        public string CustomerCategoryNo { get; set; }
        public string BarCodes { get; set; }
        public decimal TotalTax { get; set; }
        public decimal FTaxAmount { get; set; }
        public string TaxCode { get; set; }
        public string TaxType { get; set; }
        public string TaxPerc { get; set; }
        /// <summary>
        /// UoMCode and UomCode differ only in letter case, so they are two distinct properties that
        /// are each set on their own.
        /// </summary>
        public string UoMCode { get; set; }
        public string PODate { get; set; }
        public string GRPODate { get; set; }
        public string DueDate { get; set; }
        public string CreateDate { get; set; }
        public string UpdateDate { get; set; }

        public string CreatedUser { get; set; }

        public string UomCode { get; set; }

        public string UoMName { get; set; }
        /// <summary>
        /// CartonPrice, PiecePrice and PcsPerCarton are stored separately; the class derives no
        /// price from the others, so all three must be set together.
        /// </summary>
        public decimal CartonPrice { get; set; }
        public decimal PiecePrice { get; set; }

        public decimal PcsPerCarton { get; set; }

        public decimal LPrice { get; set; }

        public decimal UnitQty { get; set; }
        public decimal RetailPrice { get; set; }
        public decimal MinimumSellingPrice { get; set; }

        /// <summary>
        /// Stock figures default to zero when unset, which cannot be told apart from a real zero
        /// stock.
        /// </summary>
        public decimal StockInHand { get; set; }
        public decimal StockCommited { get; set; }

        public decimal NetTotal { get; set; }

        public decimal SubTotal { get; set; }
        
        /// <summary>
        /// PurchaseTaxPerc and PurchaseTaxRate are both decimal and are independent of the string
        /// TaxPerc above.
        /// </summary>
        public decimal PurchaseTaxPerc { get; set; }
        public decimal PurchaseTaxRate { get; set; }

        public decimal TaxAmount { get; set; }
        public string PurchaseTaxCode { get; set; }
        public decimal Total { get; set; }
        public decimal ItemDiscount { get; set; }

    }
}
