/*
 * Holds a stored settlement header with string identifiers and audit dates, decimal TotalAmount
 * and TotalExpense, and lists of SettlementDetails and SettlementExpensesDetails rows.
 */
using System.Collections.Generic;

namespace DorvoTor.Models.DomainClasses
{
    public class SettlementHeader
    {
        public string CompanyCode { get; set; }
        public string Code { get; set; }
        public string SettlementNo { get; set; }
        public string SettlementDate { get; set; }
        public string User { get; set; }
        public string LocationCode { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TotalExpense { get; set; }
        /// <summary>
        /// Costing is a string here, though PostingSettlementHeader types it as decimal, so moving
        /// values between them needs conversion.
        /// </summary>
        public string Costing { get; set; }
        public string MonthlyPercentage { get; set; }
        public string TotalSales { get; set; }
        public string TotalPurchase { get; set; }
        public string CreateUser { get; set; }
        public string CreateDate { get; set; }
        public string ModifyDate { get; set; }
        public string DocEntry { get; set; }
        /// <summary>
        /// Both lists are null until assigned.
        /// </summary>
        public List<SettlementDetails> SettlementDetails { get; set; }
        public List<SettlementExpensesDetails> SettlementExpensesDetails { get; set; }
    }
}
