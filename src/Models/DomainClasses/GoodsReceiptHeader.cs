/*
 * Pairs a receipt number and string date with a list of GoodsReceiptDetails lines that is null
 * until assigned.
 */
using System.Collections.Generic;
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class GoodsReceiptHeader
    {
        public string GoodsReceiptNo { get; set; }
        public string DocDate { get; set; }

        public List<GoodsReceiptDetails> GoodsReceiptDetails { get; set; }
    }
}
