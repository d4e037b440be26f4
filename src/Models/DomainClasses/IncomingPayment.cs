/*
 * Holds one payment's header as settable properties plus a list of ReceiptsDetail lines. It has no
 * logic, so the list may be null or empty. ChequeDateString and BankTransferDate stay unparsed
 * strings.
 */
using System.Collections.Generic;

namespace DorvoTor.Models.DomainClasses
{
    public class IncomingPayment
    {
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public string CreateUser { get; set; }
        public string Paymode { get; set; }
        public string BankPaymentType { get; set; }
        public string BankCode { get; set; }
        public string AccountNo { get; set; }
        public string ChequeNo { get; set; }
        public string ChequeDateString { get; set; }
        public string BankTransferDate { get; set; }
        public string RefNo { get; set; }
        public string Remark { get; set; }
        public double ExcessPaidAmount { get; set; }
        public string Image { get; set; }
        public string Signature { get; set; }
        public List<ReceiptsDetail> ReceiptsDetail { get; set; }
    }
}
