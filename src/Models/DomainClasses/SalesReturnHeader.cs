/*
 * Holds a stored sales return header: customer, status, dates, address, decimal totals and tax
 * settings, with lines in SalesReturnDetails. It differs from ReceiptHeader in typing NetTotal,
 * TaxPercentage, DiscountPercentage and TaxPerc as decimal, so those default to 0 when unset.
 */
using System.Collections.Generic;

namespace DorvoTor.Models.DomainClasses
{
    public class SalesReturnHeader
    {
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public string SRNumber { get; set; }
        public string SRStatus { get; set; }
        public string SRDate { get; set; }
        /// <summary>
        /// NetTotal, BalanceAmount, PaidAmount and the other totals are stored decimals; the class
        /// enforces no relation such as NetTotal minus PaidAmount equalling BalanceAmount.
        /// </summary>
        public decimal NetTotal { get; set; }
        public decimal BalanceAmount { get; set; }
        public decimal TotalDiscount { get; set; }
        public decimal PaidAmount { get; set; }
        public string ContactPersonCode { get; set; }
        public string CreateDate { get; set; }
        public string UpdateDate { get; set; }
        public string Remark { get; set; }
        public decimal FDocTotal { get; set; }
        public decimal FTaxAmount { get; set; }
        public decimal ReceivedAmount { get; set; }
        public decimal Total { get; set; }
        /// <summary>
        /// FDocTotal, FTaxAmount and FTotal sit beside the plain totals as separate decimals; none
        /// is derived from another here.
        /// </summary>
        public decimal FTotal { get; set; }
        public decimal ITotalDiscount { get; set; }
        public decimal TaxTotal { get; set; }
        public decimal IPaidAmount { get; set; }
        public string CurrencyCode { get; set; }
        public string CurrencyName { get; set; }
        public string CompanyCode { get; set; }
        public string DocEntry { get; set; }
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
        public decimal TaxPercentage { get; set; }
        public decimal DiscountPercentage { get; set; }
        public decimal SubTotal { get; set; }
        public string TaxType { get; set; }
        public string TaxCode { get; set; }
        public decimal TaxPerc { get; set; }
        public decimal BillDiscount { get; set; }
        /// <summary>
        /// SignFlag, AttachmentEntry and Signature are strings left null unless the caller sets
        /// them.
        /// </summary>
        public string SignFlag { get; set; }
        public string AttachmentEntry { get; set; }
        public string Signature { get; set; }
        public string CustomerReference { get; set; }
        /// <summary>
        /// Has no initializer, so it is null until a list is assigned.
        /// </summary>
        public List<SalesReturnDetails> SalesReturnDetails { get; set; }
    }
}
