/*
 * Holds a customer's code, name, area and status, with one free-text string per weekday. The
 * derived type adds nothing, so both types carry identical data.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class PostingScheduleCustomerDetails
    {
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public string Area { get; set; }
        public string Monday { get; set; }
        public string Tuesday { get; set; }
        public string Wednesday { get; set; }
        public string Thursday { get; set; }
        public string Friday { get; set; }
        public string Saturday { get; set; }
        public string Sunday { get; set; }
        public string Status { get; set; }
    }

    public class ScheduleCustomerDetails : PostingScheduleCustomerDetails
    {
    }
}
