/*
 * Holds a username, a password and a device id as settable strings.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class Login
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string DeviceId { get; set; }
    }
}
