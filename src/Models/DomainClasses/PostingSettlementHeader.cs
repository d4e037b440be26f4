/*
 * Carries a settlement for posting: DBName, Username and Password strings, identification fields,
 * decimal cash, expense and cost figures, a few string totals, and two lists for the per-currency
 * rows and expense groups.
 */
using System.Collections.Generic;

namespace DorvoTor.Models.DomainClasses
{
    public class PostingSettlementHeader
    {
        public string DBName { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string CostCenterCodeAndName { get; set; }
        public string SettlementNo { get; set; }
        public string SettlementDate { get; set; }
        public string User { get; set; }
        public string LocationCode { get; set; }
        /// <summary>
        /// TotalCash, TotalExpense and the cost fields are decimal, but MonthlyPercentage,
        /// TotalSales and TotalPurchase are strings, so only the former are numeric by type.
        /// </summary>
        public decimal TotalCash { get; set; }
        public decimal TotalExpense { get; set; }
        public decimal Costing { get; set; }
        public decimal WorkingHour { get; set; }
        public decimal ContributionPerHour { get; set; }
        public string MonthlyPercentage { get; set; }
        public string TotalSales { get; set; }
        public string TotalPurchase { get; set; }
        public decimal MiscIncome { get; set; }
        public decimal CostOfSales { get; set; }
        public decimal PurchasesImport { get; set; }
        public decimal PurchasesLocal { get; set; }
        public decimal OpeningStock { get; set; }
        public decimal FreightAndHandlingCharge { get; set; }
        public decimal ImportPermitCharges { get; set; }
        public decimal ChangeInInventories { get; set; }
        public decimal LaboratoryCharges { get; set; }
        /// <summary>
        /// JournalEntryNo is a string that stays null unless set.
        /// </summary>
        public string JournalEntryNo { get; set; }
        /// <summary>
        /// Both lists have no initializer and stay null until assigned.
        /// </summary>
        public List<PostingSettlementDetails> PostingSettlementDetails { get; set; }
        public List<PostingSettlementExpensesDetails> PostingSettlementExpensesDetails { get; set; }
    }
}
