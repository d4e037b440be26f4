/*
 * Describes a stock movement as a header, which inherits ITHeader's members, plus a list of ITItem
 * lines. Each line holds an item, a unit, a quantity, source and target warehouse codes, and two
 * lists of per-bin quantities.
 */
using System.Collections.Generic;

namespace DorvoTor.Models.DomainClasses
{
    public class InventoryTransfer : ITHeader
    {
        public string User { get; set; }
        public string Remarks { get; set; }
        public string InvTransNo { get; set; }
        public string InvTransReqNo { get; set; }
        public string InvTransReqStatus { get; set; }
        public List<ITItem> ITItem { get; set; }
    }

    /// <summary>
    /// Adds no members, so it carries exactly the same data under a separate type.
    /// </summary>
    public class InventoryTransReq : InventoryTransfer
    {
    }

    public class ITItem
    {
        public string ItemCode { get; set; }
        public string UomCode { get; set; }
        public double Qty { get; set; }
        public string FromWhsCode { get; set; }
        public string ToWhsCode { get; set; }
        public List<ITBinLocation> FromBinLocation { get; set; }
        public List<ITBinLocation> ToBinLocation { get; set; }
    }

    public class ITBinLocation
    {
        public string BinCode { get; set; }
        public double Qty { get; set; }
    }
}
