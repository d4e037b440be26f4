/*
 * Calls the report, settlement and small list jobs and checks figures in their answers against the
 * seed. Most bodies come from Range, whose window runs from thirty days ago to yesterday as
 * yyyyMMdd strings. Api.Post is handed anonymous objects as well as a JObject. Rows checks for
 * StatusCode 1, Row takes the first row whose field matches, and F reads a field without regard to
 * case. The last two tests expect StatusCode 3 for keys the seed lacks.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace DorvoTor.Tests
{
    // Reports, settlements and the small lists of API_Secondary.cs, against the seed. Date ranges end yesterday so that
    // documents other tests post today don't change what the reports find.
    public class ReportJobsTests
    {
        /// <summary>
        /// These are static readonly, so they are computed once when the class is first used. A run
        /// that crosses midnight keeps the earlier day.
        /// </summary>
        static readonly string From = Day(-30), Yesterday = Day(-1);

        /// <summary>
        /// Formats today shifted by offset days as yyyyMMdd, the form the date fields are sent in.
        /// </summary>
        static string Day(int offset) => DateTime.Today.AddDays(offset).ToString("yyyyMMdd");

        /// <summary>
        /// Fails the test with the server's StatusMessage unless StatusCode is 1, then returns
        /// ResponseData as an array.
        /// </summary>
        static JArray Rows(JObject answer)
        {
            Assert.AreEqual(1, (int)answer["StatusCode"], (string)answer["StatusMessage"]);
            return (JArray)answer["ResponseData"];
        }

        // Unquoted aliases come back in the database's own case, so fields are looked up without regard to case.
        static JToken F(JToken row, string name) => ((JObject)row).GetValue(name, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// FirstOrDefault gives null when no row matches. Indexing that null throws
        /// NullReferenceException rather than failing an assertion; the IsNotNull checks test the
        /// null directly.
        /// </summary>
        static JToken Row(JObject answer, string key, string value) => Rows(answer).FirstOrDefault(r => (string)F(r, key) == value);

        /// <summary>
        /// The one status value fills both Status and DocStatus, since jobs read one name or the
        /// other. Warehouse and Reason are always empty, and the dates always span From to
        /// Yesterday.
        /// </summary>
        static object Range(string user = "", string customer = "", string status = "") =>
            new { User = user, CustomerCode = customer, Status = status, DocStatus = status, Warehouse = "", Reason = "", FromDate = From, ToDate = Yesterday };

        [Test]
        public void CustomerCreditTermsListHasOnlyTheCustomerOverItsCreditLine()
        {
            // A GET report: C0003 is listed with a balance of 228.90.
            var rows = Rows(Api.Get("ReportCustomerCreditTermsList"));
            Assert.AreEqual(228.90m, (decimal)rows.Single(r => (string)r["CardCode"] == "C0003")["Balance"]);
            // C0001 must not appear at all.
            Assert.IsFalse(rows.Any(r => (string)r["CardCode"] == "C0001"));
        }

        [Test]
        public void CustomerOutstandingInvoiceListsTheOpenInvoice()
        {
            // The open invoice 1004 of C0003, whose net total is 228.90.
            var row = Row(Api.Post("ReportCustomerOutstandingInvoice", new { CustomerCode = "C0003" }), "InvoiceNo", "1004");
            Assert.AreEqual(228.90m, (decimal)F(row, "NetTotal"));
        }

        [Test]
        public void CustomerStatementNamesInvoicesBySeries()
        {
            // The statement names the invoice by series and number, INV-1002, not by the bare
            // 1002.
            var row = Row(Api.Post("ReportCustomerStatement", Range(customer: "C0001")), "InvoiceNo", "INV-1002");
            Assert.AreEqual(196.20m, (decimal)F(row, "NetTotal"));
            Assert.AreEqual("Alpha Mart", (string)F(row, "CustomerName"));
        }

        [Test]
        public void CustomerStatementToDateNamesAnInvoiceByTheCustomerReference()
        {
            // C0003's single row names its invoice by the customer's reference PO-G-77.
            var row = Rows(Api.Post("ReportCustomerStatementToDate", Range(customer: "C0003"))).Single();
            Assert.AreEqual("PO-G-77", (string)F(row, "InvoiceNo"));
            Assert.AreEqual(228.90m, (decimal)F(row, "Balance"));
        }

        [Test]
        public void InvByProductCountsOnlyTheSalesEmployeesInvoices()
        {
            // For sales1, only I002 is counted, with a quantity of 60.
            var row = Rows(Api.Post("ReportInvByProduct", Range(user: "sales1"))).Single();
            Assert.AreEqual("I002", (string)F(row, "ProductCode"));
            Assert.AreEqual(60m, (decimal)F(row, "Quantity"));
        }

        [Test]
        public void InvoiceSummaryListsEachInvoiceOnceWithItsWarehouse()
        {
            // AreEqual compares sequences, so exactly 1001 then 1002 must come back, each once and
            // in that order.
            var rows = Rows(Api.Post("ReportInvoiceSummary", Range("manager", "C0001")));
            CollectionAssert.AreEqual(new[] { "1001", "1002" }, rows.Select(r => (string)F(r, "DocNum")));
            // rows[1] is 1002 because the line above fixed the order.
            Assert.AreEqual("Head Office", (string)F(rows[1], "WarehouseName"));
            Assert.AreEqual(146.20m, (decimal)F(rows[1], "Balance"));
            // without a user the summary is of every user's invoices
            Assert.IsNotNull(Row(Api.Post("ReportInvoiceSummary", Range("", "C0001")), "DocNum", "1002"));
        }

        [Test]
        public void ReceiptReportsTheCashReceipt()
        {
            // The cash receipt 7001 with a pay-mode total of 109.
            var row = Row(Api.Post("ReportReceipt", Range("manager", "C0001")), "ReceiptNo", "7001");
            Assert.AreEqual("Cash", (string)F(row, "PayMode"));
            Assert.AreEqual(109m, (decimal)F(row, "PaymodeTotal"));
            // With an empty user, the receipt is still found.
            Assert.IsNotNull(Row(Api.Post("ReportReceipt", Range("", "C0001")), "ReceiptNo", "7001"));
        }

        [Test]
        public void ReceiptSummaryTakesTheChequeFromItsLine()
        {
            // Receipt 7003 is listed as a cheque of 20.
            var row = Row(Api.Post("ReportReceiptSummary", Range("manager")), "ReceiptNo", "7003");
            Assert.AreEqual("Cheque", (string)F(row, "PayMode"));
            Assert.AreEqual(20m, (decimal)F(row, "PaidAmount"));
        }

        [Test]
        public void SavedReceiptSummaryGivesTheChequeReceipt()
        {
            // Exactly one row for receipt 7003, for user manager and again for an empty user.
            var row = Rows(Api.Post("ReportSavedReceiptSummary", new { User = "manager", ReceiptNo = "7003" })).Single();
            Assert.AreEqual(20m, (decimal)F(row, "PaidAmount"));
            // The cheque number is read as an int.
            Assert.AreEqual(100123, (int)F(row, "CheckNumber"));
            Assert.AreEqual(1, Rows(Api.Post("ReportSavedReceiptSummary", new { User = "", ReceiptNo = "7003" })).Count);
        }

        [Test]
        public void SalesReturnReportsTheCreditNote()
        {
            // Credit note 3001 with a total of 21.80. DocTotal uses the exact-case indexer, while
            // Date is read through F.
            var row = Row(Api.Post("ReportSalesReturn", Range("manager")), "DocNum", "3001");
            Assert.AreEqual(21.80m, (decimal)row["DocTotal"]);
            // Dated yesterday, in day/month/year form.
            Assert.AreEqual(DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"), (string)F(row, "Date"));
        }

        [Test]
        public void SalesSummaryEchoesItsPeriod()
        {
            // The summary is one row that echoes its period.
            var row = Rows(Api.Post("ReportSalesSummary", Range("manager"))).Single();
            Assert.AreEqual(DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"), (string)F(row, "ToDateFormat"));
            // An empty customer code is echoed back as "%".
            Assert.AreEqual("%", (string)F(row, "CustomerCode"));
        }

        [Test]
        public void SettlementReportListsTheCustomersCashReceipt()
        {
            // The settlement report lists receipt 7001 paid in cash, totalling 109.
            var row = Row(Api.Post("ReportSettlement", Range("manager", "C0001")), "ReceiptNo", "7001");
            Assert.AreEqual("Cash", (string)F(row, "PayMode"));
            Assert.AreEqual(109m, (decimal)F(row, "PaymodeTotal"));
        }

        [Test]
        public void SettlementWithReceiptForAllUsersListsTheDaysCheque()
        {
            // A single Date, yesterday, with User 'All', finds cheque receipt 7003.
            var row = Row(Api.Post("ReportSettlementWithReceipt", new { User = "All", Date = Yesterday }), "ReceiptNo", "7003");
            Assert.AreEqual(100123, (int)F(row, "CheckNumber"));
            Assert.AreEqual("Cheque", (string)F(row, "PayMode"));
        }

        [Test]
        public void StockMovementRunsTheBalance()
        {
            // Rows come in movement order: the goods receipt first, then invoice 1001 with a
            // quantity of 400.
            var rows = Rows(Api.Post("ReportStockMovement", new { ItemCode = "I001", WarehouseCode = "HO", ToDate = Yesterday }));
            Assert.AreEqual("Goods Receipt", (string)rows[0]["TranType"]);
            Assert.AreEqual("1001", (string)rows[1]["TranNo"]);
            Assert.AreEqual(400m, (decimal)rows[1]["Qty"]);
        }

        [Test]
        public void StockSummarySplitsSalesAndReturnsAfterTheOpening()
        {
            // Window of the last five days up to yesterday, in warehouse HO.
            var row = Row(Api.Post("ReportStockSummary", new { WarehouseCode = "HO", FromDate = Day(-5), ToDate = Yesterday }), "ItemCode", "I001");
            Assert.AreEqual(20m, (decimal)row["SalesQty"]);
            Assert.AreEqual(20m, (decimal)row["ReturnQty"]);
            // with no free goods: sales and returns less what went out
            Assert.AreEqual(-30m, (decimal)row["OtherInOrOut"]);
            Assert.AreEqual(400m, (decimal)row["OpeningQty"]);
            // Opening 400 and closing 590: the five days move the stock by +190.
            Assert.AreEqual(590m, (decimal)row["Balance"]);

            // from before the item's first movement there is no opening, and the balance is in less out
            row = Row(Api.Post("ReportStockSummary", new { WarehouseCode = "HO", FromDate = Day(-31), ToDate = Yesterday }), "ItemCode", "I001");
            // From thirty-one days back, the opening is 0, and 0 + 760 - 170 = 590. This is the
            // same closing as the five-day window.
            Assert.AreEqual(new[] { 0m, 760m, 170m, 590m }, new[] { (decimal)row["OpeningQty"], (decimal)row["In1"], (decimal)row["Out1"], (decimal)row["Balance"] });
        }

        [Test]
        public void StockSummaryAllItemOpensAtTheFromDateAndMovesToTheClosing()
        {
            // This job takes the key Warehouse, not WarehouseCode.
            var body = new { Warehouse = "HO", FromDate = Day(-5), ToDate = Yesterday };
            var row = Row(Api.Post("ReportStockSummaryAllItem", body), "ItemCode", "I001");
            // Column names contain spaces, so they are read with the exact-case indexer.
            Assert.AreEqual(400m, (decimal)row["Opening Qty"]);
            Assert.AreEqual(590m, (decimal)row["Closing Qty"]);
            // Opening plus inward plus outward must equal 590, so the outward quantity is carried
            // as a negative number and added.
            Assert.AreEqual(590m, (decimal)row["Opening Qty"] + (decimal)row["Inward Qty"] + (decimal)row["Outward Qty"]);
        }

        [Test]
        public void SupplierStatementListsTheAPInvoice()
        {
            // Vendor V0001 has a single invoice, named by its own number FS-INV-100, with a net
            // total of 156.96.
            var row = Rows(Api.Post("ReportSupplierStatement", new { VendorCode = "V0001", Status = "", FromDate = From, ToDate = Yesterday })).Single();
            Assert.AreEqual("FS-INV-100", (string)F(row, "InvoiceNo"));
            Assert.AreEqual(156.96m, (decimal)F(row, "NetTotal"));
        }

        [Test]
        public void SupplierStatementToDateForAllVendorsLeavesTheVendorOut()
        {
            // With an empty VendorCode, all vendors are reported and the CustomerCode column comes
            // back empty.
            var row = Row(Api.Post("ReportSupplierStatementToDate", new { VendorCode = "", Status = "", ToDate = Yesterday }), "InvoiceNo", "FS-INV-100");
            Assert.AreEqual("", (string)F(row, "CustomerCode"));
        }

        /// <summary>
        /// manager gets sale order 5002, while sales1 gets invoice 1004 with its Type "Sale
        /// Invoice". Single requires exactly one row each time.
        /// </summary>
        [TestCase("manager", "Sale Order", "5002")]
        [TestCase("sales1", "Sale Invoice", "1004")]
        public void RouteSchedulerFallsBackFromOrdersToInvoices(string user, string type, string docNum)
        {
            var row = Rows(Api.Post("RouteSchedulerList", new { User = user, FromDate = From, ToDate = Yesterday })).Single();
            Assert.AreEqual(type, (string)row["Type"]);
            Assert.AreEqual(docNum, (string)row["DocNum"]);
        }

        [Test]
        public void SalesOrderListFiltersByStatus()
        {
            // Status O lists 5001 under SONumber SO-5001 and leaves 5002 out.
            var rows = Rows(Api.Post("SalesOrderList", Range("manager", status: "O")));
            Assert.AreEqual("SO-5001", (string)rows.Single(r => (string)r["Code"] == "5001")["SONumber"]);
            Assert.IsFalse(rows.Any(r => (string)r["Code"] == "5002"));
        }

        [Test]
        public void SalesReturnListAndDetailsShowTheCreditNote()
        {
            // The list gives CN-3001 for credit note 3001. The details give tax 1.80 and the
            // currency's full name.
            Assert.AreEqual("CN-3001", (string)Row(Api.Post("SalesReturnList", Range("manager")), "Code", "3001")["SRNumber"]);
            var details = Rows(Api.Post("SalesReturnDetails", new { SalesReturnNo = "3001" })).Single();
            Assert.AreEqual(1.80m, (decimal)details["TaxTotal"]);
            Assert.AreEqual("Singapore Dollar", (string)details["CurrencyName"]);
        }

        [Test]
        public void ScheduleCustomerListAndDetailsShowTheVan()
        {
            // The list (GET) and the details (POST) both give van VAN1 for schedule 1.
            Assert.AreEqual("VAN1", (string)Row(Api.Get("ScheduleCustomerList"), "DocNum", "1")["U_VanCode"]);
            Assert.AreEqual("VAN1", (string)Rows(Api.Post("ScheduleCustomerDetails", new { ScheduleCustomerNo = "1" })).Single()["VanCode"]);
        }

        [Test]
        public void SettlementByDateCountsTodaysSettlementsOfTheUser()
        {
            // The expected count comes from the database itself. Settlements posted today by other
            // tests are then counted on both sides, whatever ran before.
            var today = Api.Scalar("SELECT COUNT(*) FROM \"@OSET\" WHERE \"U_DocDate\" = CURRENT_DATE AND \"U_User\" = 'manager'");
            var row = Rows(Api.Post("SettlementByDate", new { User = "manager", FromDate = "", ToDate = "" })).Single();
            // Convert.ToInt32 copes with whichever numeric type the scalar query returns.
            Assert.AreEqual(Convert.ToInt32(today), (int)row["Result"]);
        }

        [Test]
        public void SettlementDenominationsRunFromHighestToLowest()
        {
            // Denominations run from 100 first down to 0.5 last.
            var rows = Rows(Api.Get("SettlementDenomination"));
            Assert.AreEqual("100", (string)rows.First()["Name"]);
            Assert.AreEqual("0.5", (string)rows.Last()["Name"]);
        }

        [Test]
        public void SettlementExpensesListTheExpenseGroups()
        {
            // Expense group E01 debits account 600101.
            Assert.AreEqual("600101", (string)Row(Api.Get("SettlementExpenses"), "Code", "E01")["U_DebitAccount"]);
        }

        [Test]
        public void SettlementListAndDetailsShowTheSettlement()
        {
            // A one-day window on yesterday lists settlement 1 totalling 109, and its details show
            // 30 of expenses.
            var listed = Row(Api.Post("SettlementList", new { User = "manager", FromDate = Yesterday, ToDate = Yesterday }), "SettlementNo", "1");
            Assert.AreEqual(109m, (decimal)listed["TotalAmount"]);
            var details = Rows(Api.Post("SettlementDetails", new { SettlementNo = "1" })).Single();
            Assert.AreEqual(30m, (decimal)F(details, "TotalExpense"));
        }

        [Test]
        public void SettlementTotalCashTakesTheSettledCashAndTheCashReceipts()
        {
            // Six days ago the settled cash sum is 109. Yesterday's cash receipts total 109 as
            // well, and that total comes back as a string to parse.
            var row = Rows(Api.Post("SettlementTotalCash", new { User = "manager", Date = Day(-6) })).Single();
            Assert.AreEqual(109m, (decimal)row["CashSum"]);
            row = Rows(Api.Post("SettlementTotalCash", new { User = "manager", Date = Yesterday })).Single();
            Assert.AreEqual(109m, decimal.Parse((string)row["TotalPaidAmount"]));
        }

        [Test]
        public void SettlementTotalPaymentTakesTheDaysSalesAndCostFromTheJournal()
        {
            // The day before yesterday, cost centre CC01, and a DBName naming the company
            // database.
            var body = new { ToDate = Day(-2), CostCenterCodeAndName = "CC01 | Main Outlet", DBName = "DORVOTOR" };
            var row = Rows(Api.Post("SettlementTotalPayment", body)).Single();
            // Sales of 180 and cost of 112 are returned as strings and parsed with the current
            // culture.
            Assert.AreEqual(180m, decimal.Parse((string)F(row, "SalesAmount")));
            Assert.AreEqual(112m, decimal.Parse((string)F(row, "PurchaseAmount")));
        }

        [Test]
        public void UomDetailListHasTheCarton()
        {
            // Unit CTN is named Carton.
            Assert.AreEqual("Carton", (string)Row(Api.Get("UomDetailList"), "UomCode", "CTN")["UomName"]);
        }

        [Test]
        public void UserListAndSettingFlagsComeFromTheUser()
        {
            // manager's InventoryPermission is Y. sales1's flags give 5 for DisAmtValT and No for
            // EditBillDiscount.
            Assert.AreEqual("Y", (string)Rows(Api.Post("UserList", new { User = "manager" })).Single()["InventoryPermission"]);
            var flags = Rows(Api.Post("UserSettingFlag", new { User = "sales1" })).Single();
            Assert.AreEqual(5m, (decimal)F(flags, "DisAmtValT"));
            Assert.AreEqual("No", (string)F(flags, "EditBillDiscount"));
        }

        [Test]
        public void VendorListJoinsTheBillingAddress()
        {
            // V0001 carries its billing street and its tax name.
            var row = Row(Api.Get("VendorList"), "CustomerCode", "V0001");
            Assert.AreEqual("1 Supplier Way", (string)row["Street"]);
            Assert.AreEqual("Input GST 9%", (string)row["TaxName"]);
        }

        [Test]
        public void WarehouseListLeavesOutHiddenWarehouses()
        {
            // VAN1 is listed while DM is not.
            var codes = Rows(Api.Get("WarehouseList")).Select(r => (string)r["WhsCode"]).ToList();
            CollectionAssert.Contains(codes, "VAN1");
            CollectionAssert.DoesNotContain(codes, "DM");
        }

        [TestCase("ReportCustomerOutstandingInvoice", "CustomerCode", "C9999")]
        [TestCase("SalesReturnDetails", "SalesReturnNo", "9999")]
        [TestCase("SettlementDetails", "SettlementNo", "99")]
        [TestCase("ScheduleCustomerDetails", "ScheduleCustomerNo", "99")]
        [TestCase("UserSettingFlag", "User", "nobody")]
        [TestCase("UserList", "User", "nobody")]
        public void UnknownCustomerDocumentOrUserIsNotFound(string controller, string field, string value)
        {
            // The index initializer builds a body with the single field the case names.
            var answer = Api.Post(controller, new JObject { [field] = value });
            Assert.AreEqual(3, (int)answer["StatusCode"], (string)answer["StatusMessage"]);
        }

        [TestCase("ReportInvoiceSummary")]
        [TestCase("ReportSettlement")]
        [TestCase("ReportSavedReceiptSummary")]
        public void ReportOfAnUnknownCustomerOrReceiptIsNotFound(string controller)
        {
            // One body carries every key the three jobs read, with an unknown customer C9999 and
            // an unknown receipt 9999.
            var body = new { User = "manager", CustomerCode = "C9999", Status = "", Warehouse = "", FromDate = From, ToDate = Yesterday, ReceiptNo = "9999" };
            var answer = Api.Post(controller, body);
            Assert.AreEqual(3, (int)answer["StatusCode"], (string)answer["StatusMessage"]);
        }
    }
}
