/*
 * Describes a pick list tied to a sales order, with one detail row for each item carrying its
 * order, release and pick quantities.
 */
using System.Collections.Generic;
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class PostingPickList
    {
        public string PickListNo { get; set; }
        public string PickListDate { get; set; }
        public string SalesOrderNo { get; set; }
        public string SODocStatus { get; set; }
        public List<PostingPickListDetails> PostingPickListDetails { get; set; }
    }
    public class PostingPickListDetails
    {
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        /// <summary>
        /// These quantities are decimal, unlike the string fields around them, so they hold exact
        /// fractional values with no parsing.
        /// </summary>
        public decimal OrderQty { get; set; }
        public decimal ReleaseQty { get; set; }
        public decimal PickQty { get; set; }
        public string BinLocationCode { get; set; }
    }
}
