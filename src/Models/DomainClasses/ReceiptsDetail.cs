/*
 * Carries one receipt line against an invoice, pairing most amounts with an F-prefixed counterpart
 * alongside a currency code and rate.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class ReceiptsDetail
    {
        public string CustomerCode { get; set; }
        public string InvoiceNo { get; set; }
        /// <summary>
        /// All amounts, rates and document numbers are strings with no validation here, so any
        /// arithmetic on them first needs parsing.
        /// </summary>
        public string NetTotal { get; set; }
        public string BalanceAmount { get; set; }
        public string Paidamount { get; set; }
        public string Creditamount { get; set; }
        public string DepositAmount { get; set; }
        public string SONo { get; set; }
        public string FPaidAmount { get; set; }
        public string DebitAmount { get; set; }
        public string FCreditAmount { get; set; }
        public string FDebitAmount { get; set; }
        public string FNetTotal { get; set; }
        public string FDepositAmount { get; set; }
        public string FGainOrLoss { get; set; }
        public string CurrencyCode { get; set; }
        public string paymentType { get; set; }
        /// <summary>
        /// CurrencyRate is also a string, so using it in a conversion means parsing it as well.
        /// </summary>
        public string CurrencyRate { get; set; }
        public string DepositNo { get; set; }
        public string AdvancePaymentAmount { get; set; }
        public string FAdvancePaymentAmount { get; set; }
        public string DiscountAmount { get; set; }
        public string TransactionType { get; set; }

    }
}
