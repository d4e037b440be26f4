/*
 * Takes a CancellationDocument from the POST body and hands it to
 * BusinessLogic.CancellationDocument, whose ResponseModel goes back to the caller as is.
 */
using DorvoTor.Models.BusinessLayer;
using DorvoTor.Models.DomainClasses;
using System.Web.Http;


namespace DorvoTor.Controllers
{
    public class CancellationDocumentController : ApiController
    {
        BusinessLogic BL = new BusinessLogic();
        [HttpPost]
        public ResponseModel cancellationdocument([FromBody] CancellationDocument model)
        {
            return BL.CancellationDocument(model);
        }
    }
}
