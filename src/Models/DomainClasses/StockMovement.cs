/*
 * One stock transaction row: type, string date, number, and two separate decimals, TranQty and
 * Qty.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class StockMovement
    {
        public string TranType { get; set; }
        public string TranDate { get; set; }
        public string TranNo { get; set; }
        public decimal TranQty { get; set; }
        public decimal Qty { get; set; }
    }

}
