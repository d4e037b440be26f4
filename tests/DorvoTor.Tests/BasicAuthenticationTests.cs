/*
 * Builds each request itself and sends it through Api.Send so that the tests control the
 * Authorization header, then expects 200 with the service's greeting for a Login user and 401
 * otherwise.
 */
using NUnit.Framework;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace DorvoTor.Tests
{
    // GET api/BasicAuthentication: admitted only with the user name and password of a Login user in a Basic header.
    public class BasicAuthenticationTests
    {
        /// <summary>
        /// null leaves the Authorization header out altogether; any other string is sent as it
        /// stands, as user:password encoded in UTF-8 and then Base64.
        /// </summary>
        static HttpResponseMessage Get(string credentials)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, Api.Url + "BasicAuthentication");
            if (credentials != null)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials)));
            }
            return Api.Send(request);
        }

        [Test]
        public void ALoginUserIsAdmitted()
        {
            var response = Get("manager:1234");

            Assert.AreEqual(HttpStatusCode.OK, response.StatusCode);
            StringAssert.Contains("Basic Authentication Called", response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Covers both ways of being refused: no header at all, and a known user with the wrong
        /// password.
        /// </summary>
        [TestCase(null)]
        [TestCase("manager:wrong")]
        public void NoHeaderOrAWrongPasswordIsRefused(string credentials)
        {
            Assert.AreEqual(HttpStatusCode.Unauthorized, Get(credentials).StatusCode);
        }
    }
}
