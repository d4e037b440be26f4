/*
 * Pairs a payment type code with its display name, both strings.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class ReceiptBankTransferPayType
    {
        public string PaymentTypeCode { get; set; }
        public string PaymentTypeName { get; set; }
    }
}
