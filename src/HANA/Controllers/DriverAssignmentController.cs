/*
 * Passes a DriverAssign model to BusinessLogic.DriverAssignment; with no [FromBody], Web API still
 * binds this complex type from the request body by default.
 */
using DorvoTor.Models.BusinessLayer;
using DorvoTor.Models.DomainClasses;
using System.Web.Http;

namespace DorvoTor.Controllers
{
    public class DriverAssignmentController : ApiController
    {
        BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel DriverAssignment(DriverAssign model)
        {
            return BL.DriverAssignment(model);
        }
    }
}
