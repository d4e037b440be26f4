/*
 * Adds to the partial BusinessLogic class a nested enum naming three XML file kinds, valued 0, 1
 * and 2 in declaration order.
 */
using DorvoTor.Models.DomainClasses;
using SAPbobsCOM;
using System.Drawing.Imaging;
using System.Net.Http;
using System.Security.Cryptography;
using System.Web;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        public enum EnumofXMLFiles
        {
            XMLDDT,
            XMLINVDraft,
            XMLInvoice
        }
    }
}
