/*
 * At application start, runs WebApiConfig.Register once to install the Web API route.
 */
using System.Web.Http;

namespace DorvoTor
{
    public class WebApiApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(WebApiConfig.Register);
        }
    }
}
