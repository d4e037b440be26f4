/*
 * Groups a list of PostingScheduleCustomerDetails under one ScheduleCustomerNo, VanCode and
 * DocDate, all strings; the list is null until set.
 */
using System.Collections.Generic;
namespace DorvoTor.Models.DomainClasses
{
    public class PostingScheduleCustomerHeader
    {
        public string ScheduleCustomerNo { get; set; }
        public string VanCode { get; set; }
        public string DocDate { get; set; }
        public List<PostingScheduleCustomerDetails> PostingScheduleCustomerDetails { get; set; }
    }
}
