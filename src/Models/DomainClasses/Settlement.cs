/*
 * Pairs a settlement number with a DBName string.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class Settlement
    {
        public string SettlementNo { get; set; }
        public string DBName { get; set; }
    }
}
