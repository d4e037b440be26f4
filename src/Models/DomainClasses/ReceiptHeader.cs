/*
 * Holds a receipt header: customer, status, dates and pay mode, amounts split between decimal and
 * string properties, tax and discount settings, customer address, check and bank fields, and the
 * invoice lines in ReceiptDetails. NetTotal, TaxPercentage, DiscountPercentage and TaxPerc are
 * strings while the other totals are decimal, so comparisons across them need conversion.
 */
using System.Collections.Generic;
namespace DorvoTor.Models.DomainClasses
{
    public class ReceiptHeader
    {
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public string ReceiptNumber { get; set; }
        public string ReceiptStatus { get; set; }
        public string ReceiptDate { get; set; }
        /// <summary>
        /// PayMode and PaymentType are separate free strings; the class does not restrict which
        /// values they take or which check or bank fields must accompany them.
        /// </summary>
        public string PayMode { get; set; }
        public string PaymentType { get; set; }
        public string NetTotal { get; set; }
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
        public decimal FTotal { get; set; }
        public decimal ITotalDiscount { get; set; }
        public decimal TaxTotal { get; set; }
        public decimal IPaidAmount { get; set; }
        public string CurrencyCode { get; set; }
        public string CurrencyName { get; set; }
        public string CompanyCode { get; set; }
        public string DocEntry { get; set; }
        public string TaxPercentage { get; set; }
        public string DiscountPercentage { get; set; }
        public decimal SubTotal { get; set; }
        public string TaxType { get; set; }
        public string TaxCode { get; set; }
        public string TaxPerc { get; set; }
        public decimal BillDiscount { get; set; }
        public string SignFlag { get; set; }
        public string Signature { get; set; }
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
        /// <summary>
        /// CheckSum is decimal and defaults to 0 when unset, while the other check and bank fields
        /// default to null.
        /// </summary>
        public decimal CheckSum { get; set; }
        public string CheckDueDate { get; set; }
        public string CheckNumber { get; set; }
        public string BankCode { get; set; }
        public string Branch { get; set; }
        public string BankName { get; set; }
        public string BankTransferDate { get; set; }
        public string AttachmentEntry { get; set; }
        /// <summary>
        /// ExcessAmount is a stored decimal; no property derives it from PaidAmount or NetTotal.
        /// </summary>
        public decimal ExcessAmount { get; set; }
        /// <summary>
        /// Null until assigned, as it has no initializer.
        /// </summary>
        public List<ReceiptDetails> ReceiptDetails { get; set; }
    }
}
