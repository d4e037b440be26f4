/*
 * Models a payment receipt as a header whose detail rows sit in a nested list, one row for each
 * payment method entry.
 */
using System.Collections.Generic;
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class OutGoingPayment
    {
        public string Outlet { get; set; }
        public string ReceiptDate { get; set; }        
        public string BReceiptNo { get; set; }
        public string RefNo { get; set; }
        public string Remark { get; set; }
        public string IsCancelled { get; set; }
        public string CancelledDate { get; set; }
        /// <summary>
        /// This list has no initializer, so it stays null until a caller or deserializer assigns
        /// it.
        /// </summary>
        public List<OutgoingReceiptDetails> OutgoingReceiptDetails { get; set; }
    }

    public class OutgoingReceiptDetails
    {
        public string PaymentMethod { get; set; }
        public string RefNo { get; set; }
        /// <summary>
        /// Amount is a string, so any arithmetic on it first needs a parse.
        /// </summary>
        public string Amount { get; set; }
        public string ChDate { get; set; }
        public string BankName { get; set; }
    }
}
