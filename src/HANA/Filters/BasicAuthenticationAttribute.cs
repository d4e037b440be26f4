/*
 * Checks HTTP Basic credentials before a Web API action runs. The header's Base64 payload is
 * decoded as UTF-8, split into a name and a password, and checked by BusinessLogic.Login. Any
 * failure ends the request with 401.
 */
using DorvoTor.Models.BusinessLayer;
using DorvoTor.Models.DomainClasses;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace DorvoTor
{
    // Admits a request whose "Authorization: Basic" header holds a user name and password that the Login job accepts.
    public class BasicAuthenticationAttribute : AuthorizationFilterAttribute
    {
        public override void OnAuthorization(HttpActionContext actionContext)
        {
            var header = actionContext.Request.Headers.Authorization;
            if (header != null && header.Scheme == "Basic" && header.Parameter != null)
            {
                try
                {
                    // The split is at the first colon only, so user:pa:ss gives the name user and
                    // the password pa:ss. A payload with no colon yields one part and is refused.
                    string[] credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Parameter)).Split(new[] { ':' }, 2);
                    if (credentials.Length == 2 && new BusinessLogic().Login(new Login { Username = credentials[0], Password = credentials[1], DeviceId = "" }).StatusCode == (int)StatusCodes.Success)
                    {
                        return;
                    }
                }
                catch (FormatException)
                {
                }
            }
            // Reached when the header is missing or not Basic, the Base64 is bad, there is no
            // colon, or Login returns anything but Success. Setting Response stops the request
            // before the action runs.
            actionContext.Response = actionContext.Request.CreateResponse(HttpStatusCode.Unauthorized);
            actionContext.Response.Headers.Add("WWW-Authenticate", "Basic");
        }
    }
}
