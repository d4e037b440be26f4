/*
 * Holds one expense group's number, name and Amount, all as strings.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class PostingSettlementExpensesDetails
    {
        public string GroupNo { get; set; }
        public string GroupName { get; set; }
        public string Amount { get; set; }
    }
}
