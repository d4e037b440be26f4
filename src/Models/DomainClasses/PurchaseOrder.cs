/*
 * Holds a purchase order number with its database name, and a separate request carrying only a
 * GRPONo string.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class PurchaseOrder
    {
        public string PurchaseOrderNo { get; set; }
        public string DBName { get; set; }

    }
    public class GRPORequest
    {
        public string GRPONo { get; set; }
    }
}
