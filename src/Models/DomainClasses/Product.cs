/*
 * Holds six settable string values for a product, with no checks, so any of them may be null.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class Product
    {
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string CardCode { get; set; }
        public string ItemGroupCode { get; set; }
        public string WhsCode { get; set; }
        public string User { get; set; }
    }
}
