/*
 * Wraps a result as an int status, a message and an untyped payload. Callers store a StatusCodes
 * value cast to int, so it is the number, not the name, that travels.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class ResponseModel
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public object ResponseData { get; set; }
    }

    public enum StatusCodes
    {
        Success = 1,
        Failed = 2,
        NotFound = 3,
        Exception = 4,
        ERROR = 5,
        InvalidPost = 6,
        OK = 7,
        Ok = 8,
        Successed = 9,
        Successful = 10,
        SuccessfullPost = 11,
        Status200OK = 200,
        Status422UnprocessableEntity = 422
    }

    public enum Postings
    {
    }
}
