/*
 * Returns a fixed string from an action marked with BasicAuthenticationAttribute, so a call
 * exercises only that attribute's handling of the request.
 */
using System.Web.Http;

namespace DorvoTor.Controllers
{
    public class BasicAuthenticationController : ApiController
    {
        [BasicAuthenticationAttribute]
        public string GetData()
        {
            return "Basic Authentication Called";
        }
    }
}
