/*
 * Sales summary for a customer, a user and a string date range, with decimal totals and two lists,
 * CashSales and OtherSales. CashInHand is stored beside CashReceived and Refunded, and no
 * arithmetic links them here.
 */
using System.Collections.Generic;
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class SalesSummary
    {
        public string CustomerCode { get; set; }
        public string ToDate { get; set; }
        public string FromDate { get; set; }
        public string User { get; set; }
        public decimal TotalSales { get; set; }
        public decimal CashReceived { get; set; }
        public decimal Refunded { get; set; }
        public decimal CashInHand { get; set; }
        public List<CashSales> CashSales { get; set; }
        public List<OtherSales> OtherSales { get; set; }
    }
}
