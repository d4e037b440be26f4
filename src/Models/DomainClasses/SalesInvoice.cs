/*
 * Models a sales invoice as a header with customer, amounts, tax and address data, plus two nested
 * lists of item lines and sales return totals. A driver assignment ties one driver and user to a
 * list of invoice numbers. Amounts mix decimal and string types, so some totals need parsing while
 * others can be summed directly. No list is initialized, so each stays null until assigned.
 */
using System.Collections.Generic;
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    /// <summary>
    /// Header for one invoice. Money fields are mostly decimal, but NetTotal stays a string, so
    /// comparing it with BalanceAmount or PaidAmount needs a parse first.
    /// </summary>
    public class InvoiceHeader
    {
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public string IsFOC { get; set; }
        public string InvoiceCode { get; set; }
        public string InvoiceNumber { get; set; }
        public string InvoiceStatus { get; set; }
        public string InvoiceDate { get; set; }

        public string NetTotal { get; set; }
        public decimal BalanceAmount { get; set; }
        public decimal TotalDiscount { get; set; }
        public decimal PaidAmount { get; set; }
        public string ContactPersonCode { get; set; }
        public string CreateDate { get; set; }
        public string UpdateDate { get; set; }
        public string Remark { get; set; }
        public string DeliveryRemark { get; set; }
        public string Priority { get; set; }
        /// <summary>
        /// F-prefixed fields sit beside unprefixed ones such as FTotal and Total. Each is set
        /// independently, and nothing here keeps them consistent through the currency fields.
        /// </summary>
        public decimal FDocTotal { get; set; }
        public decimal FTaxAmount { get; set; }
        public decimal ReceivedAmount { get; set; }
        public decimal Total { get; set; }

        public decimal FTotal { get; set; }
        /// <summary>
        /// ITotalDiscount and IPaidAmount are distinct from TotalDiscount and PaidAmount, so
        /// assigning one leaves the other untouched.
        /// </summary>
        public decimal ITotalDiscount { get; set; }
        public decimal TaxTotal { get; set; }
        public decimal IPaidAmount { get; set; }

        public string CurrencyCode { get; set; }
        public string CurrencyName { get; set; }
        public string CompanyCode { get; set; }
        public string Signature { get; set; }
        public string SignFlag { get; set; }
        public string AttachmentEntry { get; set; }

        public string DocEntry { get; set; }
        /// <summary>
        /// The tax percentage appears twice, as decimal TaxPer and string TaxPerc, and the two are
        /// independent. For example, setting TaxPer to 7 does not set TaxPerc to "7".
        /// </summary>
        public decimal TaxPer { get; set; }
        public decimal DiscountPercentage { get; set; }
        public decimal SubTotal { get; set; }
        public string TaxType { get; set; }
        public string TaxCode { get; set; }

        public string TaxPerc { get; set; }
        /// <summary>
        /// BillDiscount and BillDiscountPercentage are both stored, and neither is derived from the
        /// other here.
        /// </summary>
        public decimal BillDiscount { get; set; }
        public decimal BillDiscountPercentage { get; set; }
        /// <summary>
        /// These are the billing address lines; the Ship-prefixed set further down is held
        /// separately.
        /// </summary>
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
        public string SONumber { get; set; }
        public string SODate { get; set; }
        public string DONumber { get; set; }
        public string DODate { get; set; }
        /// <summary>
        /// TotalOutstandingAmount is a stored decimal, not computed here from BalanceAmount or any
        /// other field.
        /// </summary>
        public decimal TotalOutstandingAmount { get; set; }
        /// <summary>
        /// isGSTIncl and ShowShippingAddress are string flags, and no fixed set of values is
        /// enforced here.
        /// </summary>
        public string isGSTIncl { get; set; }
        public string PaymentTerm { get; set; }
        public string ShowShippingAddress { get; set; }
        public decimal CustomerDiscountPercentage { get; set; }

        /// <summary>
        /// Both lists are null until assigned, so iterating them without a null check throws a
        /// NullReferenceException.
        /// </summary>
        public List<InvoiceDetails> InvoiceDetails { get; set; }
        public List<SR_Details> SR_Details { get; set; }
        public decimal OverAllTotal { get; set; }
        public string ShipAddress1 { get; set; }
        public string ShippingAddress { get; set; }
        public string ShipStreet { get; set; }
        public string ShipStreetNo { get; set; }
        public string ShipBuilding { get; set; }
        public string ShipBlock { get; set; }
        public string ShipCity { get; set; }
        public string ShipZipCode { get; set; }
        public string ShipCounty { get; set; }
        public string ShipState { get; set; }
        public string ShipCountry { get; set; }
        public string ShipAddress2 { get; set; }
        public string ShipAddress3 { get; set; }
        public string ShipGlbLocNum { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string CurrentAddress { get; set; }
        public string MobileUser { get; set; }
        public string ShipTo { get; set; }

    }
    /// <summary>
    /// One line of an invoice: quantities and prices are decimal, while NetTotal, VatPrcnt and
    /// TaxPerc are strings.
    /// </summary>
    public class InvoiceDetails
    {
        public string SlNo { get; set; }
        public string CompanyCode { get; set; }
        public string InvoiceNo { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// Quantity, ReturnQty, Foc_Qty, Exc_Qty and NetQuantity are each stored, and nothing here
        /// derives NetQuantity from the others.
        /// </summary>
        public decimal Quantity { get; set; }
        public decimal ReturnQty { get; set; }
        public decimal Foc_Qty { get; set; }
        public decimal Exc_Qty { get; set; }
        public decimal NetQuantity { get; set; }

        /// <summary>
        /// Several price variants coexist, including Price, GrossPrice, UnitPrice, PriceWithGST,
        /// LPrice and RetailPrice, and each is set on its own.
        /// </summary>
        public decimal PriceWithGST { get; set; }
        public decimal GTotalFC { get; set; }
        public string VatPrcnt { get; set; }
        public decimal GTotal { get; set; }
        public decimal Price { get; set; }
        public decimal GrossPrice { get; set; }

        public decimal GrossTotal { get; set; }
        public string Currency { get; set; }
        public decimal TaxRate { get; set; }
        public decimal DiscountPercentage { get; set; }
        public decimal LineTotal { get; set; }
        public decimal FRowTotal { get; set; }

        public string WarehouseCode { get; set; }
        public string SalesEmployeeCode { get; set; }
        public string AccountCode { get; set; }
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
        /// UoMCode and UomCode are separate properties differing only in letter case, so setting
        /// one leaves the other unchanged.
        /// </summary>
        public string UoMCode { get; set; }
        public string InvoiceDate { get; set; }
        public string DueDate { get; set; }
        public string CreateDate { get; set; }
        public string UpdateDate { get; set; }
        public string CreatedUser { get; set; }
        public string UomCode { get; set; }

        public string UoMName { get; set; }
        /// <summary>
        /// CartonPrice, PiecePrice and PcsPerCarton are independent values; no conversion between
        /// carton and piece is done here.
        /// </summary>
        public decimal CartonPrice { get; set; }
        public decimal PiecePrice { get; set; }
        public decimal PcsPerCarton { get; set; }
        public decimal LPrice { get; set; }
        public decimal UnitQty { get; set; }
        public decimal RetailPrice { get; set; }
        public decimal CartonQty { get; set; }
        public decimal MinimumSellingPrice { get; set; }

        /// <summary>
        /// BP_-prefixed fields and StockInHand are stored as given, and no link to ProductCode is
        /// enforced here.
        /// </summary>
        public string ItemID { get; set; }
        public string BP_Description { get; set; }
        public string BP_DfltUom { get; set; }
        public string BP_CatalogNo { get; set; }
        public decimal StockInHand { get; set; }
        public string ItemAllowFOC { get; set; }
        public string NetTotal { get; set; }
        public decimal SubTotal { get; set; }

        /// <summary>
        /// The Purchase-prefixed tax fields are separate from TaxCode, TaxRate and TaxPerc above.
        /// </summary>
        public decimal PurchaseTaxPerc { get; set; }
        public decimal PurchaseTaxRate { get; set; }
        public decimal TaxAmount { get; set; }
        public string PurchaseTaxCode { get; set; }
        public string FocItem { get; set; }
        public decimal Total { get; set; }
        public decimal ItemDiscount { get; set; }
    }

    /// <summary>
    /// Assigns one driver, recorded together with a user, to a list of invoices identified by
    /// number only.
    /// </summary>
    public class DriverAssign
    {
        public string Driver { get; set; }
        public string User { get; set; }
        public List<InvoiceAssignment> Invoices { get; set; }
    }

    public class InvoiceAssignment
    {
        public string InvoiceNo { get; set; }
    }
    /// <summary>
    /// Totals for one return: SR_NetTotal is stored alongside SR_SubTotal and SR_TaxTotal rather
    /// than computed from them.
    /// </summary>
    public class SR_Details
    {
        public string SalesReturnNumber { get; set; }
        public decimal SR_SubTotal { get; set; }
        public decimal SR_TaxTotal { get; set; }
        public decimal SR_NetTotal { get; set; }
    }
}
