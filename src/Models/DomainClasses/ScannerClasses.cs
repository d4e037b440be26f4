/*
 * Two single-field records: an instrument code and a brand name.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class Instrument
    {
        public string Code { get; set; }
    }
    public class Brands
    {
        public string Brand { get; set; }
    }
}
