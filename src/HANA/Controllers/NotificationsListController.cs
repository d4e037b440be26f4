/*
 * Binds a CurrentUser from the POST body and returns whatever ResponseModel
 * BusinessLogic.NotificationsList builds for that user.
 */
using DorvoTor.Models.BusinessLayer;
using DorvoTor.Models.DomainClasses;
using System.Web.Http;

namespace DorvoTor.Controllers
{
    
    public class NotificationsListController : ApiController
    {
        BusinessLogic BL = new BusinessLogic();
        [HttpPost]
        public ResponseModel NotificationsList([FromBody] CurrentUser model)
        {
            return BL.NotificationsList(model);
        }
    }
}
