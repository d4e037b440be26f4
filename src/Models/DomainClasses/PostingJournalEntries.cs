/*
 * Holds an entry number, two account codes and an amount, all as unparsed strings.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class PostingJournalEntries
    {
        public string JournalEntryNo { get; set; }
        public string DebitAccount { get; set; }
        public string CreditAccount { get; set; }
        public string Amount { get; set; }
    }
}
