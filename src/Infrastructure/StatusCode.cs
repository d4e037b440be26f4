/*
 * Defines two status values numbered as the HTTP codes 200 and 400.
 */
namespace DorvoTor.Infrastructure
{
    public enum StatusCode
    {
        OK = 200,
        BadRequest = 400
    }
}
