/*
 * Two outcomes, numbered 1 and 2; a value of zero matches neither.
 */
namespace DorvoTor.Models.DomainClasses
{
    public enum StatusQueue
    {
        Completed = 1,
        Failed = 2
    }
}
