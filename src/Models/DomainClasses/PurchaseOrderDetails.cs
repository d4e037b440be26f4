/*
 * Flat line shape for a purchase order, with the same core fields as a goods receipt line plus PO
 * and GRPO numbers, pricing tiers, stock figures and purchase-tax fields. It has no logic:
 * NetTotal, SubTotal, Total, TaxAmount and LineTotal are all stored values and are not derived
 * from quantity, price, discount or tax. Unset decimals default to 0 and unset strings to null.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class PurchaseOrderDetails
    {
        public string SlNo { get; set; }
        public string CompanyCode { get; set; }
        public string PONo { get; set; }
        public string GRPONo { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// Qty, Quantity and UnitQty are three separate decimals; nothing here converts between
        /// them or keeps them consistent.
        /// </summary>
        public decimal Qty { get; set; }
        public decimal Quantity { get; set; }
        public decimal CartonQty { get; set; }
        public decimal Price { get; set; }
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
        public string UoMCode { get; set; }
        public string PODate { get; set; }
        public string GRPODate { get; set; }
        public string DueDate { get; set; }
        public string CreateDate { get; set; }
        public string UpdateDate { get; set; }
        public string CreatedUser { get; set; }
        /// <summary>
        /// Distinct from UoMCode above: C# names are case-sensitive, so both properties exist and
        /// hold separate values.
        /// </summary>
        public string UomCode { get; set; }
        public string UoMName { get; set; }
        /// <summary>
        /// CartonPrice, PiecePrice and PcsPerCarton are stored independently; no carton-to-piece
        /// conversion is done here.
        /// </summary>
        public decimal CartonPrice { get; set; }
        public decimal PiecePrice { get; set; }
        public decimal PcsPerCarton { get; set; }
        public decimal LPrice { get; set; }
        public decimal UnitQty { get; set; }
        public decimal RetailPrice { get; set; }
        public decimal MinimumSellingPrice { get; set; }
        /// <summary>
        /// StockInHand and StockCommited are plain values copied into the line and are not
        /// refreshed by this type.
        /// </summary>
        public decimal StockInHand { get; set; }
        public decimal StockCommited { get; set; }
        public decimal NetTotal { get; set; }
        public decimal SubTotal { get; set; }
        /// <summary>
        /// PurchaseTaxPerc and PurchaseTaxRate are strings, while TaxAmount is a decimal.
        /// </summary>
        public string PurchaseTaxPerc { get; set; }
        public string PurchaseTaxRate { get; set; }
        public decimal TaxAmount { get; set; }
        public string PurchaseTaxCode { get; set; }
        public decimal Total { get; set; }
        public decimal ItemDiscount { get; set; }
    }
}
