/*
 * One settlement row keyed by SettlementNo, with Currency and Count as strings and Total as
 * decimal.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class SettlementDetails
    {
        public string SettlementNo { get; set; }
        public string Currency { get; set; }
        public string Count { get; set; }
        public decimal Total { get; set; }
    }
}
