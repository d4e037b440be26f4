/*
 * Request and result records for item bin lookups, plus filter records for document and stock
 * transfer lists keyed by user, dates and status.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class ItemBinLocRequest
    {
        public string ItemCode { get; set; }
        /// <summary>
        /// The request uses the name WarehouseCode while the result uses WhsCode, so mapping code
        /// has to pair them explicitly.
        /// </summary>
        public string WarehouseCode { get; set; }
    }
    public class GetItemBinLocation
    {
        public string ItemCode { get; set; }
        public string WhsCode { get; set; }
        /// <summary>
        /// OnHandQty is the only decimal; every other field in these records is a string.
        /// </summary>
        public decimal OnHandQty { get; set; }
        public string BinLocationCode { get; set; }
    }
    public class AvailableBin
    {
        public string BinLocationCode { get; set; }
    }
    public class CurrentUser
    {
        public string User { get; set; }
        public string DocType { get; set; }
        public string DocNo { get; set; }
        public string CustomerCode { get; set; }
        public string VendorCode { get; set; }
        /// <summary>
        /// The date bounds are plain strings, so neither their format nor their order is checked
        /// here.
        /// </summary>
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public string DocStatus { get; set; }
        public string DBName { get; set; }
        public string CostCenterCodeAndName { get; set; }
        public string LocationCode { get; set; }
        public string Priority { get; set; }
    }
    public class StockTransferListRequest
    {
        public string User { get; set; }
        public string CustomerCode { get; set; }
        public string VendorCode { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public string DocStatus { get; set; }
        /// <summary>
        /// InorOut is a free string, and its accepted values are not fixed by this type.
        /// </summary>
        public string InorOut { get; set; }
        public string WarehouseCode { get; set; }
    }
}
