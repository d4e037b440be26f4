/*
 * One report row: a product's code, name and decimal Quantity.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class ReportInvByProductDetails
    {
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public decimal Quantity { get; set; }
    }
}
