/*
 * Answers an HTTP GET with the driver list returned by BusinessLogic.GetDriverList, taking no
 * input from the request.
 */
using DorvoTor.Models.BusinessLayer;
using DorvoTor.Models.DomainClasses;
using System.Web.Http;

namespace DorvoTor.Controllers
{
    public class DriverListController : ApiController
    {
        BusinessLogic BL = new BusinessLogic();

        [HttpGet]
        public ResponseModel DriverList()
        {
            return BL.GetDriverList();
        }
    }
}
