/*
 * One customer row in which Balance and CreditLine are strings, so any numeric comparison needs
 * parsing first.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class ReportCustomerCreditTermsList
    {
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public string Balance { get; set; }
        public string CreditLine { get; set; }
    }
}
