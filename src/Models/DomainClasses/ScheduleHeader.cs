/*
 * Groups ScheduleCustomerDetails under one ScheduleCustomerNo, VanCode and DocDate; the list stays
 * null until set.
 */
using System.Collections.Generic;
namespace DorvoTor.Models.DomainClasses
{
    public class ScheduleCustomerHeader
    {
        public string ScheduleCustomerNo { get; set; }
        public string VanCode { get; set; }
        public string DocDate { get; set; }
        public List<ScheduleCustomerDetails> ScheduleCustomerDetails { get; set; }
    }
}
