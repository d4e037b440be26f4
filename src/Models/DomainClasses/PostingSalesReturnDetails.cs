/*
 * Carries one line of a sales return being posted, with its quantities, prices, totals and tax as
 * strings and a nested ReturnDetails list.
 */
using System.Collections.Generic;
namespace DorvoTor.Models.DomainClasses
{
    public class PostingSalesReturnDetails
    {
        public string companyCode { get; set; }
        public string SRDate { get; set; }
        public string slNo { get; set; }
        public string productCode { get; set; }
        public string productName { get; set; }
        public string cartonQty { get; set; }
        public string unitQty { get; set; }
        /// <summary>
        /// qty, cartonQty, unitQty, returnQty and returnLQty are stored independently; none is
        /// computed from another here.
        /// </summary>
        public string qty { get; set; }
        public string pcsPerCarton { get; set; }
        public string price { get; set; }
        public string cartonPrice { get; set; }
        public string retailPrice { get; set; }
        public string total { get; set; }
        public string itemDiscount { get; set; }
        public string totalTax { get; set; }
        public string subTotal { get; set; }
        public string netTotal { get; set; }
        public string taxType { get; set; }
        public string taxPerc { get; set; }
        public string returnLQty { get; set; }
        public string returnQty { get; set; }
        /// <summary>
        /// The only non-string member: a nested list, null until assigned because it has no
        /// initializer.
        /// </summary>
        public List<ReturnDetails> ReturnDetails { get; set; }
        public string focQty { get; set; }
        public string exchangeQty { get; set; }
        public string returnSubTotal { get; set; }
        public string returnNetTotal { get; set; }
        public string taxCode { get; set; }
        public string uomCode { get; set; }
        public string itemRemarks { get; set; }
        public string locationCode { get; set; }
        public string createUser { get; set; }
        public string modifyUser { get; set; }

        /// <summary>
        /// DamageStock and returnReason are free strings; the type limits them to no fixed set of
        /// values.
        /// </summary>
        public string DamageStock { get; set; }

        public string returnReason { get; set; }
    }

}
