/*
 * Posts a period name to each dashboard job, checks chosen seed documents by their code, and then
 * checks that the summary row agrees with the list it heads; GRPODetails is looked up by document
 * number instead.
 */
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using System.Linq;

namespace DorvoTor.Tests
{
    // The dashboards (documents of the last week, month or year) and the GRPO details, against the seed.
    public class DashboardTests
    {
        /// <summary>
        /// Fails the test unless StatusCode is 1, showing the service's message, and hands back
        /// ResponseData, where each list and each summary is an array.
        /// </summary>
        static JObject Details(string job, string filterBy)
        {
            var answer = Api.Post(job, new { FilterBy = filterBy });
            Assert.AreEqual(1, (int)answer["StatusCode"], (string)answer["StatusMessage"]);
            return (JObject)answer["ResponseData"];
        }

        /// <summary>
        /// Single throws when no row, or more than one row, has the code, so a missing seed
        /// document fails the test here.
        /// </summary>
        static JToken Doc(JToken list, string code) => list.Single(r => (string)r["Code"] == code);

        // the counts agree with the list of the period they head
        static void AssertCounts(JToken count, JToken list, string number, string total)
        {
            // The count must equal the number of rows and the total must equal the sum of their
            // Amount: two rows at 10 and 20 need a count of 2 and a total of 30.
            Assert.AreEqual(list.Count(), (int)count[number]);
            Assert.AreEqual(list.Sum(r => (decimal)r["Amount"]), (decimal)count[total]);
        }

        [Test]
        public void SalesDashboardCountsTheWeeksSalesOrdersAndReturns()
        {
            var details = Details("DashboardSalesDetails", "Weekly");
            var count = details["DashboardSalesDetailsCount"][0];

            Assert.AreEqual("Open", (string)Doc(details["DashboardSalesOrderDetails"], "5001")["Status"]);
            Assert.AreEqual("Closed", (string)Doc(details["DashboardSalesOrderDetails"], "5002")["Status"]);
            AssertCounts(count, details["DashboardSalesOrderDetails"], "NoOfSales", "TotalSales");
            // Only a lower bound on the week's return amount is checked.
            Assert.GreaterOrEqual((decimal)count["SalesReturnAmount"], 3.27m);
        }

        /// <summary>
        /// Invoice 1004 is ten days old, so it shows in the monthly list and not in the weekly one,
        /// while 1003 has to be in both.
        /// </summary>
        [TestCase("Weekly", false)]
        [TestCase("Monthly", true)]
        public void InvoiceDashboardTakesTheInvoicesOfThePeriod(string filterBy, bool tenDaysOld)
        {
            var details = Details("DashboardInvoiceDetails", filterBy);
            var list = details["DashboardInvoiceCustomerDetails"];

            Assert.AreEqual("Pending", (string)Doc(list, "1003")["Status"]);
            Assert.AreEqual(tenDaysOld, list.Any(r => (string)r["Code"] == "1004"));
            AssertCounts(details["DashboardInvoiceDetailsCount"][0], list, "NoOfInvoice", "InvoiceAmount");
        }

        [Test]
        public void CollectionDashboardListsTheReceiptsWithTheirPayMode()
        {
            var details = Details("DashboardCollectionDetails", "Yearly");
            var list = details["DashboardCollectionInvoiceDetails"];

            Assert.AreEqual("CASH", (string)Doc(list, "7001")["PayMode"]);
            Assert.AreEqual("BankTransfer", (string)Doc(list, "7002")["PayMode"]);
            Assert.AreEqual("CHEQUE", (string)Doc(list, "7003")["PayMode"]);
            AssertCounts(details["DashboardCollectionDetailsCount"][0], list, "NoOfReceipts", "TotalCashSum");
        }

        [Test]
        public void PurchaseDashboardListsTheWeeksAPInvoicesBySeries()
        {
            var details = Details("DashboardPurchaseDetails", "Weekly");
            var list = details["DashboardPurchaseOrderDetails"];

            Assert.AreEqual("APINV-8201", (string)Doc(list, "8201")["GRANo"]);
            Assert.AreEqual("Pending", (string)Doc(list, "8201")["Status"]);
            AssertCounts(details["DashboardPurchaseDetailsCount"][0], list, "NoOfGRA", "PurchaseAmount");
        }

        [Test]
        public void GRPODetailsGivesTheReceiptLinesAndNotFoundForAnUnknownNumber()
        {
            var answer = Api.Post("GRPODetails", new { GRPONo = "8101" });
            Assert.AreEqual(1, (int)answer["StatusCode"], (string)answer["StatusMessage"]);
            var line = answer["ResponseData"].Single();

            Assert.AreEqual("V0001", (string)line["VendorCode"]);
            Assert.AreEqual("I001", (string)line["ItemCode"]);
            Assert.AreEqual(240m, (decimal)line["Quantity"]);
            // An unknown number answers StatusCode 3 rather than an empty list, which is how the
            // list jobs report not found as well.
            Assert.AreEqual(3, (int)Api.Post("GRPODetails", new { GRPONo = "8999" })["StatusCode"]);
        }
    }
}
