/*
 * Wraps a single SalesReturnNo string in an object.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class SalesReturn
    {
        public string SalesReturnNo { get; set; }
    }
}
