/*
 * Holds seven amount figures, all typed as strings, so any formatting or parsing happens outside
 * this type, and none is computed from the others.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class SettlementTotalPayment
    {
        public string PurchaseAmount { get; set; }
        public string SalesAmount { get; set; }
        public string ExpenseAmount { get; set; }
        public string MonthlyGrossProfit { get; set; }
        public string OnlineAmount { get; set; }
        public string CashAmount { get; set; }
        public string DailyCosting { get; set; }
    }
}
