/*
 * Receives a whole list of SPActivity items in one POST and passes the batch, unsplit, to
 * BusinessLogic.postingSalesPersonActivity, returning its ResponseModel.
 */
using DorvoTor.Models.BusinessLayer;
using DorvoTor.Models.DomainClasses;
using System.Collections.Generic;
using System.Web.Http;

namespace DorvoTor.Controllers
{

    public class PostingSalesPersonActivityController : ApiController
    {
        BusinessLogic BL = new BusinessLogic();
        [HttpPost]
        public ResponseModel postingSalesPersonActivity(List<SPActivity> model)
        {
            return BL.postingSalesPersonActivity(model);
        }
    }
}
