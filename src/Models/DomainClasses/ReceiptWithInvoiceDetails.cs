/*
 * Describes one invoice settled within a receipt, with decimal amounts. BalanceAmnt is stored and
 * is not computed from InvoiceTotal, PaidAmount and DiscountAmount.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class ReceiptWithInvoiceDetails
    {
        public string InvoiceNo { get; set; }
        public string InvoiceDate { get; set; }
        public string InvType { get; set; }
        public decimal InvoiceTotal { get; set; }
        public decimal PaidAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal BalanceAmnt { get; set; }
    }
}
