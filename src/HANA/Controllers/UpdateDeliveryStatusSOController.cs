/*
 * Takes an UpdateDeliveryStatus model from the POST body and returns the ResponseModel of
 * BusinessLogic.UpdateDeliveryStatus, unchanged.
 */
using DorvoTor.Models.BusinessLayer;
using DorvoTor.Models.DomainClasses;
using System.Web.Http;

namespace DorvoTor.Controllers
{

    public class UpdateDeliveryStatusSOController : ApiController
    {
        BusinessLogic BL = new BusinessLogic();
        [HttpPost]
        public ResponseModel updateDeliveryStatusSO([FromBody]UpdateDeliveryStatus model)
        {
            return BL.UpdateDeliveryStatus(model);
        }
    }
}
