/*
 * Describes one unit of measure with its code, name and int UomEntry, and AltQty, BaseQty and
 * Price as double, so a value such as 0.1 is stored inexactly.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class UomDetails
    {
        public string UomCode { get; set; }
        public string UomName { get; set; }
        public int UomEntry { get; set; }
        public double AltQty { get; set; }
        public double BaseQty { get; set; }
        public double Price { get; set; }
    }
}
