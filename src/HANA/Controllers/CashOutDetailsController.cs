/*
 * Reads a ReceiptNumber from the POST body and returns the ResponseModel that
 * BusinessLogic.CashOutDetails builds for it, adding no logic of its own.
 */
using DorvoTor.Models.BusinessLayer;
using DorvoTor.Models.DomainClasses;
using System.Web.Http;

namespace DorvoTor.Controllers
{

    public class CashOutDetailsController : ApiController
    {
        BusinessLogic BL = new BusinessLogic();
        [HttpPost]
        public ResponseModel cashoutdetails([FromBody] ReceiptNumber model)
        {
            return BL.CashOutDetails(model);
        }
    }
}
