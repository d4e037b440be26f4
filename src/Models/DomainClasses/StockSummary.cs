/*
 * Per-product stock row with an opening quantity, In and Out movements, sales, FocQty, return and
 * other quantities, and a closing Balance. Balance is a stored decimal and is not derived from the
 * other fields here. SNo is assigned by whoever builds the list.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class StockSummary
    {
        public int SNo { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string UomCode { get; set; }
        public decimal OpenQty { get; set; }
        public decimal In { get; set; }
        public decimal SalesQty { get; set; }
        public decimal FocQty { get; set; }
        public decimal RtnQty { get; set; }
        public decimal Out { get; set; }
        public decimal OtherInorOut { get; set; }
        public decimal Balance { get; set; }
    }
}
