/*
 * Declares two empty classes that carry no data or behaviour.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class CashSales
    {
    }

    public class OtherSales
    {
    }
}
