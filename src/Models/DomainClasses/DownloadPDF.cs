/*
 * Holds one string property, PdfURL, and nothing else.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class DownloadPDF
    {
        public string PdfURL { get; set; }
    }
}
