/*
 * Binds a CurrentUser from the POST body and returns the ResponseModel that
 * BusinessLogic.ScannedInvoiceList builds for that user.
 */
using DorvoTor.Models.BusinessLayer;
using DorvoTor.Models.DomainClasses;
using System.Web.Http;

namespace DorvoTor.Controllers
{

    public class ScannedInvoiceListController : ApiController
    {
        BusinessLogic BL = new BusinessLogic();
        [HttpPost]
        public ResponseModel ScannedInvoiceList([FromBody] CurrentUser model)
        {
            return BL.ScannedInvoiceList(model);
        }
    }
}
