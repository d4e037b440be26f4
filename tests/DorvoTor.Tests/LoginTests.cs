/*
 * Logs in through the Login controller: correct credentials answer status 1 with the user as the
 * first ResponseData entry, whose DeviceId echoes the one sent. A wrong password answers status 3
 * with the message NotFound.
 */
using NUnit.Framework;

namespace DorvoTor.Tests
{
    public class LoginTests
    {
        [Test]
        public void LoginAnswersTheUserWithItsCompany()
        {
            var answer = Api.Post("Login", new { Username = "manager", Password = "1234", DeviceId = "device-1" });

            Assert.AreEqual(1, (int)answer["StatusCode"]);
            Assert.AreEqual("manager", (string)answer["ResponseData"][0]["UserName"]);
            Assert.AreEqual("device-1", (string)answer["ResponseData"][0]["DeviceId"]);
        }

        [Test]
        public void LoginWithAWrongPasswordIsNotFound()
        {
            var answer = Api.Post("Login", new { Username = "manager", Password = "wrong", DeviceId = "" });

            Assert.AreEqual(3, (int)answer["StatusCode"]);
            Assert.AreEqual("NotFound", (string)answer["StatusMessage"]);
        }
    }
}
