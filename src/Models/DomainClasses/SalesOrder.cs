/*
 * Carries a single sales order number, held as a string.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class SalesOrder
    {
        public string SalesOrderNo { get; set; }
    }
}
