/*
 * Describes one invoice settled by a payment, pairing payment fields with invoice fields and
 * decimal paid, discount, credit and balance amounts.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class ReceiptDetails
    {
        public string DocumentType { get; set; }
        public string PaymentNo { get; set; }
        public string PaymentDate { get; set; }
        public string CardCode { get; set; }
        public string CardName { get; set; }
        public decimal PaymentTot { get; set; }
        public string InvoiceNo { get; set; }
        public string InvoiceDate { get; set; }
        public string SlpName { get; set; }
        public decimal InvoiceTot { get; set; }
        public decimal TotDiscount { get; set; }
        public string InvoiceAcct { get; set; }
        /// <summary>
        /// PaidAmount, DiscountAmount, CreditAmount and BalanceAmount are stored values; nothing
        /// here enforces that they add up to InvoiceTot.
        /// </summary>
        public decimal PaidAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal CreditAmount { get; set; }
        public decimal BalanceAmount { get; set; }
    }
}
