/*
 * Forwards a DownloadPDFRequest from the POST body to BusinessLogic.DownloadPDFSalesReturn and
 * returns its ResponseModel, using the same request shape as the other PDF downloads.
 */
using DorvoTor.Models.BusinessLayer;
using DorvoTor.Models.DomainClasses;
using System.Web.Http;

namespace DorvoTor.Controllers
{
    public class DownloadPDFSalesReturnController : ApiController
    {
        BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel downloadpdfSalesReturn([FromBody]DownloadPDFRequest model)
        {
            return BL.DownloadPDFSalesReturn(model);
        }
    }
}
