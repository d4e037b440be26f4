/*
 * Describes one item line of a pick list, keeping its quantities, Balance and StockInHand as
 * decimal and its codes and status as strings.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class PickListDetails
    {
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string UomCode { get; set; }
        public decimal PickedQuantity { get; set; }
        public decimal ReleaseQuantity { get; set; }
        public decimal OrderQty { get; set; }
        public decimal Balance { get; set; }
        public string DocStatus { get; set; }
        public decimal StockInHand { get; set; }
    }
}
