/*
 * Binds a DownloadPDFRequest from the POST body and forwards it to
 * BusinessLogic.DownloadPDFSalesQuotation, returning the resulting ResponseModel without change.
 */
using DorvoTor.Models.BusinessLayer;
using DorvoTor.Models.DomainClasses;
using System.Web.Http;

namespace DorvoTor.Controllers
{
    public class DownloadPDFSalesQuotationController : ApiController
    {
        BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel DownloadPDFSalesQuotation([FromBody]DownloadPDFRequest model)
        {
            return BL.DownloadPDFSalesQuotation(model);
        }
    }
}
