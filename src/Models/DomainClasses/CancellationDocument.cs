/*
 * Carries an invoice number, its status, its date and a user name, all as plain strings with no
 * validation.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class CancellationDocument
    {
        public string InvoiceNo { get; set; }
        public string InvoiceStatus { get; set; }
        public string InvoiceDate{ get; set; }
        public string User { get; set; }
    }
}
