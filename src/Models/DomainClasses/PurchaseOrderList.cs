/*
 * Holds one summary row of a purchase order list with vendor, PO number, status, date, type and
 * amounts, as plain properties without logic.
 */
using System;
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class PurchaseOrderList
    {
        public string VendorCode { get; set; }
        public string VendorName { get; set; }
        public string Code { get; set; }
        public string PONumber { get; set; }
        public string POStatus { get; set; }
        public string PODate { get; set; }
        public string InvType { get; set; }
        /// <summary>
        /// NetTotal is text, while Balance, TotalDiscount and PaidAmount are decimal and read zero
        /// when unset.
        /// </summary>
        public string NetTotal { get; set; }
        public Decimal Balance { get; set; }
        public Decimal TotalDiscount { get; set; }
        public Decimal PaidAmount { get; set; }
        public string ContactPersonCode { get; set; }
        public string CreateDate { get; set; }
        public string UpdateDate { get; set; }
        public string Remark { get; set; }
        public string VendorRefNo { get; set; }

        public string DocType { get; set; }
    }
}
