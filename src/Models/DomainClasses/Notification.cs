/*
 * Holds one notification record in which every field, including the timestamps and the read and
 * sent flags, is an unparsed string.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class NotificationList
    {
        public string Id { get; set; }
        public string CreatedAt { get; set; }
        public string DocType { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string IsRead { get; set; }
        public string UpdatedAt { get; set; }
        public string NotifSent { get; set; }
    }
}
