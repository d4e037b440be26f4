/*
 * Runs the app's read jobs through Api.Post and Api.Get and checks that each answers with known
 * seed rows, or with status 3 for unknown keys. Each test writes its body as a loose JSON string
 * and sends it. Rows fails the test unless StatusCode is 1, then returns ResponseData. Col and
 * Codes then read columns without regard to case, so the assertions hold whatever case the
 * database gives the aliases.
 */
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using System;
using System.Linq;

namespace DorvoTor.Tests
{
    // The read jobs of the app (logins, customers, products, invoices, deliveries, transfers, cash out, notifications), against the seed.
    public class ReadJobsTests
    {
        // the empty filters the app sends with a list request
        const string All = "CustomerCode:'',FromDate:'',ToDate:'',DocStatus:'',DocNo:'',Priority:'',DOStatus:''";
        /// <summary>
        /// The shorter empty filter set for the inventory transfer and transfer-request lists. It
        /// goes after the User, InorOut and WarehouseCode keys that each test writes itself.
        /// </summary>
        const string Whs = "FromDate:'',ToDate:'',DocStatus:''";

        /// <summary>
        /// Fails the test unless StatusCode is 1, using the server's StatusMessage as the failure
        /// text, then casts ResponseData to an array. An answer whose ResponseData is not an array
        /// throws InvalidCastException here instead.
        /// </summary>
        static JArray Rows(JObject answer)
        {
            Assert.AreEqual(1, (int)answer["StatusCode"], (string)answer["StatusMessage"]);
            return (JArray)answer["ResponseData"];
        }

        /// <summary>
        /// Newtonsoft's JObject.Parse accepts unquoted names and single-quoted strings. That lets
        /// the cases write bodies like {User:'manager'} without escaping.
        /// </summary>
        static JArray Rows(string job, string body) => Rows(Api.Post(job, JObject.Parse(body)));

        /// <summary>
        /// Looks the column up ignoring case and gives null when it is absent. Numbers come back in
        /// their string form, so NetTotal 54.5 is compared as "54.5".
        /// </summary>
        static string Col(JToken row, string name) => (string)((JObject)row).GetValue(name, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Projects one column out of every row, giving the array the collection asserts search.
        /// </summary>
        static string[] Codes(JArray rows, string name) => rows.Select(r => Col(r, name)).ToArray();

        /// <summary>
        /// Each case gives the job, its body, and a column and value expected on the first row
        /// returned. The two CategoryDetails cases show that an empty CategoryCode still gives
        /// rows, with Beverages first.
        /// </summary>
        [TestCase("LocationBasedLogin", "{User:'manager'}", "U_CCCode", "CC01")]
        [TestCase("BPLogin", "{Username:'C0001',Password:'alpha123'}", "BPPaymentTerm", "Net 30")]
        [TestCase("Customer", "{CustomerCode:'C0002'}", "CustomerName", "Beta Foods")]
        [TestCase("CategoryDetails", "{CategoryCode:'101',LocationCode:'HO'}", "ItmsGrpNam", "Snacks")]
        [TestCase("CategoryDetails", "{CategoryCode:'',LocationCode:'HO'}", "ItmsGrpNam", "Beverages")]
        [TestCase("InvoiceDetails", "{InvoiceNo:'1003'}", "NetTotal", "54.5")]
        [TestCase("DeliveryOrderDetails", "{DeliveryOrderNo:'6001'}", "CustomerCode", "C0002")]
        [TestCase("InventoryTransferDetails", "{InvTransNo:'9001'}", "DocStatus", "C")]
        [TestCase("InventoryTransferRequestDetails", "{InvTransReqNo:'9101'}", "DocStatus", "O")]
        [TestCase("CashOutDetails", "{ReceiptNo:'7501'}", "Remark", "Fuel")]
        [TestCase("InvoiceByTracking", "{TrackingNo:'TRK1003'}", "InvoiceCode", "1003")]
        public void ReadAnswersTheSeedRow(string job, string body, string column, string value)
        {
            // Only row 0 is checked, so when several rows match, a case relies on the order the
            // job returns them in.
            Assert.AreEqual(value, Col(Rows(job, body)[0], column));
        }

        /// <summary>
        /// These are GET jobs with no body. Only membership is asserted, so further entries in a
        /// list don't break the case.
        /// </summary>
        [TestCase("BankList", "BankName", "DBS Bank")]
        [TestCase("CategoryList", "ItmsGrpNam", "Snacks")]
        [TestCase("DriverList", "Name", "Driver One")]
        public void SetupListHoldsTheSeedEntry(string job, string column, string value)
        {
            CollectionAssert.Contains(Codes(Rows(Api.Get(job)), column), value);
        }

        [Test]
        public void CustomerListGivesASalesmanOnlyHisCustomers()
        {
            // With User 'All', each of the four seed customers must be present, and others may be
            // too. With 'sales1', C0003 is in and C0001 is out, which shows the list is narrowed
            // by the user.
            CollectionAssert.IsSubsetOf(new[] { "C0001", "C0002", "C0003", "C0004" }, Codes(Rows("CustomerList", "{GroupCode:'All',User:'All'}"), "CustomerCode"));
            var mine = Codes(Rows("CustomerList", "{GroupCode:'All',User:'sales1'}"), "CustomerCode");
            CollectionAssert.Contains(mine, "C0003");
            CollectionAssert.DoesNotContain(mine, "C0001");
        }

        [Test]
        public void ProductListGivesTheGroupsItemsInTheWarehouseAtSalesPrice()
        {
            // Item group 101 in warehouse VAN1.
            var rows = Rows("ProductList", "{ItemGroupCode:'101',WarehouseCode:'VAN1'}");

            // AreEquivalent demands exactly I003 and I004, in any order.
            CollectionAssert.AreEquivalent(new[] { "I003", "I004" }, Codes(rows, "ProductCode"));
            // Decimal equality ignores scale, so 2, 2.0 and 2.00 all pass.
            Assert.AreEqual(2.0m, (decimal)rows.First(r => Col(r, "ProductCode") == "I003")["Price"]);
            // without a group the warehouse's items of every group
            CollectionAssert.IsSupersetOf(Codes(Rows("ProductList", "{WarehouseCode:'VAN1'}"), "ProductCode"), new[] { "I003", "I004" });
        }

        [Test]
        public void InvoiceListGivesTheDriversInvoicesLeavingPickedOnesOut()
        {
            // Codes of the invoices the job lists for driver1.
            var driver = Codes(Rows("InvoiceList", "{User:'driver1'," + All + "}"), "Code");
            // driver1's list holds 1002 and 1003 but not 1004.
            CollectionAssert.IsSubsetOf(new[] { "1002", "1003" }, driver);
            CollectionAssert.DoesNotContain(driver, "1004");
            // 1001 is missing even with User 'All', so it is left out by something other than the
            // user filter.
            CollectionAssert.DoesNotContain(Codes(Rows("InvoiceList", "{User:'All'," + All + "}"), "Code"), "1001");
        }

        [Test]
        public void OutstandingInvoiceListGivesOpenInvoicesAndCreditNotesAsNegative()
        {
            var rows = Rows("OutstandingInvoiceList", "{CustomerCode:'C0001'}");

            // Single also asserts that credit note 3001 appears exactly once.
            var note = rows.Single(r => Col(r, "Code") == "3001");
            Assert.AreEqual("SR", Col(note, "TransactionType"));
            // The credit note's 21.8 comes back negated, which sets it against the open invoices.
            Assert.AreEqual(-21.8m, (decimal)note["BalanceAmount"]);
            Assert.AreEqual("INV", Col(rows.Single(r => Col(r, "Code") == "1002"), "TransactionType"));
        }

        [Test]
        public void DeliveryOrderListGivesTheSalesEmployeesDeliveries()
        {
            // Exactly one row must carry code 6001.
            var row = Rows("DeliveryOrderList", "{User:'manager'," + All + "}").Single(r => Col(r, "Code") == "6001");

            Assert.AreEqual("DO-6001", Col(row, "DONumber"));
        }

        [Test]
        public void InventoryTransferListFiltersByWarehouseUnlessTheUserMaySeeAll()
        {
            // driver1 sees 9001 when asking for VAN1, the warehouse it is in.
            CollectionAssert.Contains(Codes(Rows("InventoryTransferList", "{User:'driver1',InorOut:'In',WarehouseCode:'VAN1'," + Whs + "}"), "DocNum"), "9001");
            // manager has U_Invent = 'Y': every transfer, whatever the warehouse
            CollectionAssert.Contains(Codes(Rows("InventoryTransferList", "{User:'manager',InorOut:'In',WarehouseCode:'XX'," + Whs + "}"), "DocNum"), "9001");
        }

        [Test]
        public void InventoryTransferRequestListGivesTheRequestsIntoTheWarehouse()
        {
            // Request 9101 into VAN1 must be listed once, and its User column names driver1.
            var row = Rows("InventoryTransferRequestList", "{User:'driver1',InorOut:'In',WarehouseCode:'VAN1'," + Whs + "}").Single(r => Col(r, "DocNum") == "9101");

            Assert.AreEqual("driver1", Col(row, "User"));
        }

        [Test]
        public void CashOutListGivesTheUsersPaymentsOfTheCostCentre()
        {
            // The cost centre is sent as one "code | name" string.
            var row = Rows("CashOutList", "{User:'manager',CustomerCode:'',FromDate:'',ToDate:'',CostCenterCodeAndName:'CC01 | Main Outlet'}").Single(r => Col(r, "Code") == "7501");

            Assert.AreEqual("CASH", Col(row, "PayMode"));
            Assert.AreEqual(30m, (decimal)row["PaidAmount"]);
            // without a cost centre the user's payments of every one
            CollectionAssert.Contains(Codes(Rows("CashOutList", "{User:'manager',CustomerCode:'',FromDate:'',ToDate:'',CostCenterCodeAndName:''}"), "Code"), "7501");
        }

        [Test]
        public void NotificationsListGivesTheUsersNotificationsNewestFirst()
        {
            // The notification ids in the order the job returns them.
            var ids = Codes(Rows("NotificationsList", "{User:'driver1'}"), "id");

            // IndexOf gives -1 for a missing id. So this alone passes when "2" is absent, and the
            // next line is what makes it present. If "1" is missing, its -1 makes this assertion
            // fail.
            Assert.Less(Array.IndexOf(ids, "2"), Array.IndexOf(ids, "1"));
            Assert.GreaterOrEqual(Array.IndexOf(ids, "2"), 0);
        }

        [Test]
        public void ScannedInvoiceListGivesOnlyScannedInvoices()
        {
            // The scanned list, asked for every user with empty filters.
            var codes = Codes(Rows("ScannedInvoiceList", "{User:'All'," + All + "}"), "Code");

            CollectionAssert.Contains(codes, "1003");
            CollectionAssert.DoesNotContain(codes, "1004");
        }

        [Test]
        public void InvoiceDetailsAllGivesEveryInvoiceWithItsDate()
        {
            // A GET job: the invoice to check is picked out of the full list.
            var row = Rows(Api.Get("InvoiceDetailsAll")).Single(r => Col(r, "InvoiceNumber") == "1003");

            Assert.AreEqual("C0002", Col(row, "CustomerCode"));
            // Expected is yesterday's date written day/month/year, two digits each, with a
            // four-digit year.
            Assert.AreEqual(DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"), Col(row, "InvoiceDate"));
        }

        [Test]
        public void SalesOrderDetailsAllFlagsTheSignedOrder()
        {
            // A GET job listing every sales order.
            var rows = Rows(Api.Get("GetSalesOrderDetailsAll"));

            // 4902 carries SignFlag Y and 5001 carries N.
            Assert.AreEqual("Y", Col(rows.Single(r => Col(r, "SONumber") == "4902"), "SignFlag"));
            Assert.AreEqual("N", Col(rows.Single(r => Col(r, "SONumber") == "5001"), "SignFlag"));
        }

        [Test]
        public void InvoiceForIncomingPaymentGivesTheCustomersOpenInvoices()
        {
            // The open invoices of C0003, from which 1004 is picked.
            var row = Rows("GetInvoiceForIncomingPayment", "{CustomerCode:'C0003'}").Single(r => Col(r, "InvoiceNo") == "1004");

            Assert.AreEqual("PO-G-77", Col(row, "ReferenceNo"));
            // Invoice 1004 is dated ten days before today, in the same day/month/year form.
            Assert.AreEqual(DateTime.Today.AddDays(-10).ToString("dd/MM/yyyy"), Col(row, "InvoiceDate"));
        }

        // 4902 has I001 on two lines: still one row, counting its three lines
        [TestCase("", "")]
        [TestCase("2000-01-01", "2100-12-31")]
        public void PickListGivesAnOrderOnceWithItsNumberOfLines(string from, string to)
        {
            // Both cases, empty dates and a range wide enough for any seed date, must give the one
            // row. Single fails if the two I001 lines of 4902 produce two rows.
            var row = Rows("PickList", "{DocType:'SO',DocNo:'4902',FromDate:'" + from + "',ToDate:'" + to + "'}").Single();

            // "3" counts lines, not distinct items: there are two I001 lines and one other.
            Assert.AreEqual("3", Col(row, "NoOfItem"));
            Assert.AreEqual("R", Col(row, "PickListStatus"));
        }

        [Test]
        public void PickListDetailsGivesTheOrdersReleasedLines()
        {
            // The lines of order 4902 for the pick list.
            var rows = Rows("PickListDetails", "{SalesOrderNo:'4902'}");

            // One row per order line, both I001 lines included.
            Assert.AreEqual(3, rows.Count);
            // The key ends in a dot and is read with the case-sensitive indexer, so it must match
            // exactly.
            Assert.AreEqual(6m, (decimal)rows.Single(r => Col(r, "ItemCode") == "I003")["RELEASE_QTY."]);
        }

        /// <summary>
        /// Each case expects the value somewhere in the column, not on a particular row.
        /// </summary>
        [TestCase("ReOrderSO", "{SalesOrderNo:'5001'}", "SONumber", "SO-5001")]
        [TestCase("ReOrderDO", "{DeliveryOrderNo:'6001'}", "DONumber", "DO-6001")]
        [TestCase("ReInvoice", "{InvoiceNo:'1004'}", "InvoiceDate", "15/03/2024")] // its old system's date
        [TestCase("ReInvoiceList", "{CustomerCode:'C0002'}", "InvoiceNumber", "INV-1003")]
        [TestCase("ReOrderSOList", "{CustomerCode:'C0001'}", "SONumber", "SO-5001")]
        [TestCase("ReOrderDOList", "{CustomerCode:'C0002'}", "DONumber", "DO-6001")]
        public void ReorderJobsGiveTheDocumentToRepeat(string job, string body, string column, string value)
        {
            CollectionAssert.Contains(Codes(Rows(job, body), column), value);
        }

        /// <summary>
        /// Every case names a user, customer or document the seed lacks, or a filter that excludes
        /// it, and expects StatusCode 3.
        /// </summary>
        [TestCase("LocationBasedLogin", "{User:'nobody'}")]
        [TestCase("BPLogin", "{Username:'C0001',Password:'wrong'}")]
        [TestCase("CustomerList", "{GroupCode:'999',User:'All'}")]
        [TestCase("Customer", "{CustomerCode:'C9999'}")]
        [TestCase("ProductList", "{ItemGroupCode:'All',WarehouseCode:'XX'}")]
        [TestCase("CategoryDetails", "{CategoryCode:'999'}")]
        [TestCase("InvoiceList", "{User:'nobody'," + All + "}")]
        [TestCase("InvoiceDetails", "{InvoiceNo:'9999'}")]
        [TestCase("OutstandingInvoiceList", "{CustomerCode:'C9999'}")]
        [TestCase("DeliveryOrderList", "{User:'driver1'," + All + "}")] // 6001 is sales employee 1's
        [TestCase("DeliveryOrderDetails", "{DeliveryOrderNo:'6999'}")]
        [TestCase("InventoryTransferList", "{User:'driver1',InorOut:'In',WarehouseCode:'XX'," + Whs + "}")] // driver1 has no U_Invent
        [TestCase("InventoryTransferDetails", "{InvTransNo:'9999'}")]
        [TestCase("InventoryTransferRequestList", "{User:'driver1',InorOut:'In',WarehouseCode:'XX'," + Whs + "}")]
        [TestCase("InventoryTransferRequestDetails", "{InvTransReqNo:'9999'}")]
        [TestCase("CashOutList", "{User:'manager',CustomerCode:'',FromDate:'',ToDate:'',CostCenterCodeAndName:'CC99 | None'}")]
        [TestCase("CashOutDetails", "{ReceiptNo:'7999'}")]
        [TestCase("NotificationsList", "{User:'nobody'}")]
        [TestCase("ScannedInvoiceList", "{User:'nobody'," + All + "}")]
        [TestCase("InvoiceByTracking", "{TrackingNo:'TRK9999'}")]
        [TestCase("GetInvoiceForIncomingPayment", "{CustomerCode:'C9999'}")]
        [TestCase("PickList", "{DocType:'SO',DocNo:'9999',FromDate:'',ToDate:''}")]
        [TestCase("PickList", "{DocType:'INV',DocNo:'1003',FromDate:'',ToDate:''}")] // open, but not a reserve invoice
        [TestCase("PickListDetails", "{SalesOrderNo:'9999'}")]
        [TestCase("ReOrderSO", "{SalesOrderNo:'9999'}")]
        [TestCase("ReOrderDO", "{DeliveryOrderNo:'9999'}")]
        [TestCase("ReInvoice", "{InvoiceNo:'9999'}")]
        [TestCase("ReInvoiceList", "{CustomerCode:'C9999'}")]
        [TestCase("ReOrderSOList", "{CustomerCode:'C9999'}")]
        [TestCase("ReOrderDOList", "{CustomerCode:'C9999'}")]
        public void UnknownUserCustomerOrDocumentIsNotFound(string job, string body)
        {
            // Api.Post is called directly because Rows would fail the test on any status other
            // than 1.
            var answer = Api.Post(job, JObject.Parse(body));

            // StatusMessage is the failure text, so an unexpected status shows the server's
            // explanation.
            Assert.AreEqual(3, (int)answer["StatusCode"], (string)answer["StatusMessage"]);
        }
    }
}
