/*
 * Hands the posted PostingSignImageInvoice model to BusinessLogic.UpdateSignImageInvoice and
 * returns its ResponseModel, with no checks in the controller.
 */
using DorvoTor.Models.BusinessLayer;
using DorvoTor.Models.DomainClasses;
using System.Web.Http;

namespace DorvoTor.Controllers
{

    public class PostingSignImageInvoiceController : ApiController
    {
        BusinessLogic BL = new BusinessLogic();
        [HttpPost]
        public ResponseModel PostingSignImageInvoice(PostingSignImageInvoice model)
        {
            return BL.UpdateSignImageInvoice(model);
        }
    }
}
