/*
 * Holds one bank entry as three string properties: code, name and UserSign.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class BankList
    {
        public string BankCode { get; set; }
        public string BankName { get; set; }
        public string UserSign { get; set; }
    }
}
