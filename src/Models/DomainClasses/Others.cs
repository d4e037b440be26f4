/*
 * Holds two unrelated flat records: an address with its ID, and an invoice with a tracking number
 * and database name.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class MultipleAddress
    {
        public string Address { get; set; }
        public string AddressID { get; set; }
    }

    public class Invoice
    {
        public string InvoiceNo { get; set; }
        public string TrackingNo { get; set; }
        public string DBName { get; set; }
    }
}
