/*
 * Declares a type that adds nothing to its PostingSettlementExpensesDetails base.
 */
namespace DorvoTor.Models.DomainClasses
{
    public class SettlementExpensesDetails : PostingSettlementExpensesDetails
    {
    }
}
