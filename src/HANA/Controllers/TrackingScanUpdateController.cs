/*
 * Reuses the PostingSignImageInvoice model but routes it to
 * BusinessLogic.UpdateInvoiceTrackingStatus instead, returning that ResponseModel.
 */
using DorvoTor.Models.BusinessLayer;
using DorvoTor.Models.DomainClasses;
using System.Web.Http;

namespace DorvoTor.Controllers
{

    public class TrackingScanUpdateController : ApiController
	{
		BusinessLogic BL = new BusinessLogic();
		[HttpPost]
		public ResponseModel TrackingScanUpdate(PostingSignImageInvoice model)
		{
			return BL.UpdateInvoiceTrackingStatus(model);
		}
	}
}
