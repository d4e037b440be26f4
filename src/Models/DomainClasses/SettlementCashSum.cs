/*
 * Pairs a decimal CashSum with a sales employee string.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class SettlementCashSum
    {
        public decimal CashSum { get; set; }
        public string SalesEmployee { get; set; }

    }
}
