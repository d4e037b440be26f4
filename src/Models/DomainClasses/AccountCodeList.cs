/*
 * Plain data holder pairing an account code string with an account name string.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class AccountCodeList
    {
        public string AccountCode { get; set; }
        public string AccountName { get; set; }
    }
}
