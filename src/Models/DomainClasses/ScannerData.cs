/*
 * Holds a customer code with its location and database name, and a vendor identified by code only.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class Customer
    {
        public string CustomerCode { get; set; }
        public string LocationCode { get; set; }
        public string DBName { get; set; }
    }

    public class Vendor
    {
        public string VendorCode { get; set; }
    }
}
