/*
 * Pairs a customer code with an item code; both are plain strings.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class ItemUOMDetails
    {
        public string CustomerCode { get; set; }
        public string ItemCode { get; set; }
    }
}
