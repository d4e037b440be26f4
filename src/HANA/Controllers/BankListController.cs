/*
 * Answers an HTTP GET with the bank list, passing the call to BusinessLogic.BankList and returning
 * its ResponseModel unchanged.
 */
using DorvoTor.Models.BusinessLayer;
using DorvoTor.Models.DomainClasses;
using System.Web.Http;

namespace DorvoTor.Controllers
{

    public class BankListController : ApiController
    {
        BusinessLogic BL = new BusinessLogic();
        [HttpGet]
        public ResponseModel banklist()
        {
            return BL.BankList();
        }
    }
}
