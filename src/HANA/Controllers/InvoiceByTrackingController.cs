/*
 * Takes an Invoice from the POST body and returns the ResponseModel that
 * BusinessLogic.GetInvoiceByTrackingNum produces for it.
 */
using DorvoTor.Models.BusinessLayer;
using DorvoTor.Models.DomainClasses;
using System.Web.Http;
namespace DorvoTor.Controllers
{
    public class InvoiceByTrackingController : ApiController
    {
        BusinessLogic BL = new BusinessLogic();
        [HttpPost]
        public ResponseModel invoice([FromBody] Invoice model)
        {
            return BL.GetInvoiceByTrackingNum(model);
        }
    }
}
