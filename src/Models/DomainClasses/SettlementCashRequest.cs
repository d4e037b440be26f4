/*
 * Carries a user and a date, both as strings.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class SettlementCashRequest
    {
        public string User { get; set; }
        public string Date { get; set; }
    }
}
