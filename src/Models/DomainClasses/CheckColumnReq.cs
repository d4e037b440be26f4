/*
 * Carries a single string value in a property named _String and has no logic.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class CheckColumnReq
    {
        public string _String { get; set; }
    }
}
