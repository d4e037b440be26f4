/*
 * Holds a decimal Currency, an int Count and a decimal Total.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class PostingSettlementDetails
    {
        public decimal Currency { get; set; }
        public int Count { get; set; }
        public decimal Total { get; set; }
    }
}
