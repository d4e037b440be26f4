/*
 * Flat record of one invoice posting, carrying customer, user, coordinates, status text and two
 * string payloads for an image and a signature.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class PostingSignImageInvoice
    {
        public string InvoiceNumber { get; set; }
        public string CurrentDateTime { get; set; }
        public string CustomerCode { get; set; }
        public string Username { get; set; }
        public string Status { get; set; }
        public string CurrentAddress { get; set; }
        /// <summary>
        /// Latitude and Longitude are strings, so no numeric range or format is enforced here.
        /// </summary>
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string PackStatus { get; set; }
        public string Remark { get; set; }
        public string Image { get; set; }
        public string SendMail { get; set; }
        public string Signature { get; set; }
        public string InvoiceDate { get; set; }
    }
}
