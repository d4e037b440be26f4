/*
 * Posts a DownloadPDFRequest from the body to BusinessLogic.DownloadPDFDeliveryOrder; the
 * controller adds nothing and returns that method's ResponseModel directly.
 */
using DorvoTor.Models.BusinessLayer;
using DorvoTor.Models.DomainClasses;
using System.Web.Http;

namespace DorvoTor.Controllers
{
    public class DownloadPDFDeliveryOrderController : ApiController
    {
        BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel DownloadPDFDeliveryOrder([FromBody]DownloadPDFRequest model)
        {
            return BL.DownloadPDFDeliveryOrder(model);
        }
    }
}
