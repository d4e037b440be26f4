/*
 * Awaits BusinessLogic.DriverAssignmentNotification for the posted InvoiceAssignment and returns
 * its ResponseModel; the action is asynchronous because that business method returns a Task.
 */
using DorvoTor.Models.BusinessLayer;
using DorvoTor.Models.DomainClasses;
using System.Threading.Tasks;
using System.Web.Http;

namespace DorvoTor.Controllers
{
    public class DriverAssignmentNotificationController : ApiController
    {
        BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public async Task<ResponseModel> DriverAssignmentNotification(InvoiceAssignment model)
        {
            return await BL.DriverAssignmentNotification(model);
        }
    }
}
