/*
 * Three request types, each adding at most one string filter to the members it inherits.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class BPGroupList : CurrentUser
    {
        public string GroupCode { get; set; }
    }

    public class DeliveryOrderList : CurrentUser
    {
        public string DOStatus { get; set; }
    }

    public class SPActivityList : SPActivity
    {
    }
}
