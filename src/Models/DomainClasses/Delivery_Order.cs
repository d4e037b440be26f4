/*
 * Carries a single delivery order number, held as a string.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class DeliveryOrder
    {
        public string DeliveryOrderNo { get; set; }
    }
}
