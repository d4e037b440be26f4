/*
 * Tests the read-only endpoints by calling Api.Get or Api.Post with an endpoint name and a body,
 * then checking the returned rows against the values the test database holds. Success checks go
 * through Rows, which requires StatusCode 1 before handing back the ResponseData array. Col and
 * Row then pick columns and single rows out of that array. Period supplies the empty filter fields
 * that the period-based list endpoints expect, so each test states only the filter it cares about.
 * The final parameterised test sends bodies that match nothing and expects StatusCode 3 rather
 * than an empty success.
 */
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using System;
using System.Linq;

namespace DorvoTor.Tests
{
    // The list and detail jobs of API_Secondary.cs, read against the seed.
    public class ListJobsTests
    {
        /// <summary>
        /// Unwraps a successful answer. The StatusMessage is passed as the assertion message, so a
        /// failing endpoint reports its own text. The cast throws InvalidCastException when
        /// ResponseData is not a JSON array.
        /// </summary>
        static JArray Rows(JObject answer)
        {
            // Any status other than 1 fails here, before a column is read.
            Assert.AreEqual(1, (int)answer["StatusCode"], (string)answer["StatusMessage"]);
            return (JArray)answer["ResponseData"];
        }

        // the column as named in the query (unquoted aliases come back in the database's case)
        static string Col(JToken row, string name) => (string)((JObject)row).GetValue(name, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Returns the one row whose key column equals value. Single throws when there is no such
        /// row or when there are several, so the lookup also asserts that the key is unique in the
        /// answer.
        /// </summary>
        static JToken Row(JObject answer, string key, string value) => Rows(answer).Single(r => Col(r, key) == value);

        /// <summary>
        /// Builds a body for the list endpoints that filter by user, customer, status and a date
        /// range. The five fields start empty, and Merge overwrites them with the properties of
        /// more. For example, new { CustomerCode = "C0004" } gives a body with that customer and
        /// the other four fields still empty.
        /// </summary>
        static object Period(object more)
        {
            // The defaults must exist before the merge so the endpoint receives every filter key
            // even when the test names only one.
            var body = JObject.FromObject(new { User = "", CustomerCode = "", DocStatus = "", FromDate = "", ToDate = "" });
            body.Merge(JObject.FromObject(more));
            return body;
        }

        [Test]
        public void AccountCodeListListsTheExpenseAccountsShownInTheApp()
        {
            // The codes are sorted before an ordered comparison, so the database's row order does
            // not matter. Any extra account in the answer still fails the test.
            CollectionAssert.AreEqual(new[] { "600101", "600102" }, Rows(Api.Get("AccountCodeList")).Select(r => Col(r, "AcctCode")).OrderBy(c => c));
        }

        [Test]
        public void AvailableBinInWarehouseGivesTheWarehousesBins()
        {
            // AreEquivalent ignores order but still needs exactly these two bins, each once.
            CollectionAssert.AreEquivalent(new[] { "HO-SYSTEM-BIN-LOCATION", "HO-A01" }, Rows(Api.Post("AvailableBinInWarehouse", new { WarehouseCode = "HO" })).Select(r => Col(r, "BinCode")));
        }

        /// <summary>
        /// The three product-list endpoints are fed one body, and each is expected to give the same
        /// first row for customer C0001 in warehouse HO.
        /// </summary>
        [TestCase("BPCustomerProductList")]
        [TestCase("CustomerProductList")]
        [TestCase("CustomerProductListHistory")]
        public void CustomerProductListsCountTheCustomersItemCodes(string job)
        {
            // Only the first row is checked. The unused filters are sent as empty strings.
            var row = Rows(Api.Post(job, new { CardCode = "C0001", WhsCode = "HO", ProductCode = "", ProductName = "", User = "manager", ItemGroupCode = "" }))[0];

            Assert.AreEqual("C0001", Col(row, "CardCode"));
            // Count is compared as the string "1" because Col reads every column through a string
            // cast.
            Assert.AreEqual("1", Col(row, "Count"));
        }

        [Test]
        public void BPGroupListGivesTheGroupsTheUserMaySee()
        {
            CollectionAssert.AreEqual(new[] { "Retail" }, Rows(Api.Post("BPGroupList", new { User = "sales1" })).Select(r => Col(r, "GroupName")));
        }

        [Test]
        public void BPSalesOrderListGivesTheCustomersWebsiteOrders()
        {
            // Period fills the other filters with empty strings, so only the customer narrows the
            // list.
            var row = Rows(Api.Post("BPSalesOrderList", Period(new { CustomerCode = "C0004" })))[0];

            Assert.AreEqual("SO-4901", Col(row, "SONumber"));
            // NetTotal is cast straight to decimal because this endpoint gives it as a JSON
            // number.
            Assert.AreEqual(10.9m, (decimal)row["NetTotal"]);
        }

        [Test]
        public void CheckColumnRunsTheQueryItIsSentAndAnswersItsError()
        {
            // The endpoint runs the SQL text it is given in _String. A valid query comes back as
            // ordinary rows.
            var answer = Api.Post("CheckColumn", new { _String = "SELECT \"CardName\" FROM OCRD WHERE \"CardCode\" = 'C0001'" });
            Assert.AreEqual("Alpha Mart", Col(Rows(answer)[0], "CardName"));

            // A query naming an unknown column is expected to answer StatusCode 2 with the
            // database error in StatusMessage. That is why the name NoSuchColumn can be found in
            // the message.
            answer = Api.Post("CheckColumn", new { _String = "SELECT \"NoSuchColumn\" FROM OCRD" });
            // Rows is not used here because it would fail on any status other than 1.
            Assert.AreEqual(2, (int)answer["StatusCode"]);
            StringAssert.Contains("NoSuchColumn", (string)answer["StatusMessage"]);
        }

        [Test]
        public void CustomerAddressGivesEachAddressOfTheCustomer()
        {
            var answer = Api.Post("CustomerAddress", new { CustomerCode = "C0001" });

            // Row picks each address by its Address value, so the SHIP and BILL entries must each
            // appear exactly once.
            Assert.AreEqual("12 Alpha Street", Col(Row(answer, "Address", "SHIP"), "Street"));
            Assert.AreEqual("10 Alpha Street", Col(Row(answer, "Address", "BILL"), "Street"));
        }

        [Test]
        public void DuplicateInvoiceDetailsGivesTheInvoiceWithItsBalance()
        {
            // InvoiceNo is the document number without the prefix that InvoiceNumber shows in the
            // answer.
            var row = Rows(Api.Post("DuplicateInvoiceDetails", new { InvoiceNo = "1002" }))[0];

            Assert.AreEqual("INV-1002", Col(row, "InvoiceNumber"));
            Assert.AreEqual(146.2m, (decimal)row["BalanceAmount"]);
            Assert.AreEqual("Yes", Col(row, "AllowFOC"));
        }

        [Test]
        public void FilterCategoryGivesTheGroupsItemsFromTheLetters()
        {
            var rows = Rows(Api.Post("FilterCategory", new { CategoryCode = "101", AlphaValue = "P" }));

            CollectionAssert.AreEqual(new[] { "I003" }, rows.Select(r => Col(r, "ProductCode")).Distinct());
            // StockInHand arrives as text and is parsed, and exactly one row may be for warehouse
            // HO. The item can appear once per warehouse, which is why the codes are de-duplicated
            // above.
            Assert.AreEqual(250m, decimal.Parse(Col(rows.Single(r => Col(r, "Warehouse") == "HO"), "StockInHand")));
            // an empty category is every category
            CollectionAssert.Contains(Rows(Api.Post("FilterCategory", new { CategoryCode = "", AlphaValue = "P" })).Select(r => Col(r, "ProductCode")), "I003");
        }

        /// <summary>
        /// Three order-detail endpoints are expected to agree on the header of order 5001.
        /// </summary>
        [TestCase("EditSODetails")]
        [TestCase("EditSODetailsWithFOC")]
        [TestCase("GetSalesOrderDetails")]
        public void SalesOrderDetailJobsGiveTheOrder(string job)
        {
            var row = Rows(Api.Post(job, new { SalesOrderNo = "5001" }))[0];

            Assert.AreEqual("SO-5001", Col(row, "SONumber"));
            Assert.AreEqual("C0001", Col(row, "CustomerCode"));
            Assert.AreEqual(76.3m, (decimal)row["NetTotal"]);
        }

        [Test]
        public void GetAPInvoiceDetailsGivesTheVendorInvoice()
        {
            var row = Rows(Api.Post("GetAPInvoiceDetails", new { InvoiceNo = "8201" }))[0];

            Assert.AreEqual("APINV-8201", Col(row, "InvoiceNumber"));
            Assert.AreEqual("V0001", Col(row, "CustomerCode"));
            Assert.AreEqual(156.96m, (decimal)row["NetTotal"]);
        }

        [Test]
        public void GetItemBinLocationGivesTheBinHoldingTheItem()
        {
            // Single demands exactly one bin row for this item in HO.
            var row = Rows(Api.Post("GetItemBinLocation", new { ItemCode = "I002", WarehouseCode = "HO" })).Single();

            Assert.AreEqual("HO-A01", Col(row, "BinLocationCode"));
            Assert.AreEqual(90m, decimal.Parse(Col(row, "OnHandQty")));
        }

        [Test]
        public void GetPurchaseOrderDetailsGivesThePurchaseOrder()
        {
            var row = Rows(Api.Post("GetPurchaseOrderDetails", new { PurchaseOrderNo = "8002" }))[0];

            Assert.AreEqual("PO-8002", Col(row, "SONumber"));
            Assert.AreEqual("SD-Q-200", Col(row, "CustomerRefNo"));
        }

        [Test]
        public void GetSalesPersonActivityFindsTheVisitsBySalesPersonAlone()
        {
            // User is empty, so only the SalesPerson filter selects the visits.
            var row = Rows(Api.Post("GetSalesPersonActivity", new { User = "", SalesPerson = "sales1" }))[0];

            Assert.AreEqual("C0002", Col(row, "U_CustCode"));
            // The expected date is yesterday in dd-MM-yyyy, so the database row must carry the day
            // before the run.
            Assert.AreEqual(DateTime.Today.AddDays(-1).ToString("dd-MM-yyyy"), Col(row, "FormattedDate"));
        }

        [Test]
        public void GetStockDetailsGivesEachBatchOfTheItemInTheWarehouse()
        {
            // The whole stock list is fetched and filtered client-side to item I004 in HO.
            var rows = Rows(Api.Get("GetStockDetails")).Where(r => Col(r, "ProductCode") == "I004" && Col(r, "Warehouse") == "HO").ToList();

            CollectionAssert.AreEquivalent(new[] { "B2501", "B2502" }, rows.Select(r => Col(r, "BatchNumber")));
            // AvailableQty is read from the first of the two batch rows only.
            Assert.AreEqual(182m, decimal.Parse(Col(rows[0], "AvailableQty")));
            // This endpoint formats expiry dates as dd/MM/yyyy, unlike the dash format used by
            // GetSalesPersonActivity.
            Assert.AreEqual(DateTime.Today.AddDays(180).ToString("dd/MM/yyyy"), Col(rows.Single(r => Col(r, "BatchNumber") == "B2501"), "ExpiryDate"));
        }

        [Test]
        public void GetStringDetailsGivesTheCompanyConnection()
        {
            // The first row's CompanyDB is expected to name the test database.
            Assert.AreEqual("DORVOTOR", Col(Rows(Api.Get("GetStringDetails"))[0], "CompanyDB"));
        }

        [Test]
        public void GRPOListGivesTheGoodsReceiptsOfTheUsersSalesEmployee()
        {
            // VendorCode is an extra filter that Period does not supply, so it is added by the
            // merge.
            var rows = Rows(Api.Post("GRPOList", Period(new { User = "sales1", VendorCode = "" })));

            CollectionAssert.AreEqual(new[] { "GRPO-8091" }, rows.Select(r => Col(r, "SONumber")));
            // NetTotal comes back as text here and is parsed, while other endpoints give a JSON
            // number.
            Assert.AreEqual(31.39m, decimal.Parse(Col(rows[0], "NetTotal")));
            // The goods receipt is expected to be dated eight days before the run.
            Assert.AreEqual(DateTime.Today.AddDays(-8).ToString("dd/MM/yyyy"), Col(rows[0], "SODate"));
        }

        [TestCase("InvoiceList")]
        [TestCase("ScannedInvoiceList")]
        public void InvoiceListsCountTheInvoicesLines(string job)
        {
            // User "All" lifts the user filter, and DocNo 1003 narrows the answer to one invoice.
            // Single then requires exactly one row.
            var row = Rows(Api.Post(job, new { User = "All", CustomerCode = "", FromDate = "", ToDate = "", DocStatus = "", DocNo = "1003", Priority = "" })).Single();

            // NoOfItemCount is the invoice's line count, read as text.
            Assert.AreEqual("2", Col(row, "NoOfItemCount"));
        }

        [Test]
        public void InvoiceListAppGivesOnlyTheUsersInvoices()
        {
            // Only invoices of sales1 are expected, so one code alone must come back.
            var rows = Rows(Api.Post("InvoiceList_App", Period(new { User = "sales1" })));

            CollectionAssert.AreEqual(new[] { "1004" }, rows.Select(r => Col(r, "Code")));
            // InvoiceNumber here holds a customer reference rather than a prefixed document
            // number.
            Assert.AreEqual("PO-G-77", Col(rows[0], "InvoiceNumber"));
        }

        [Test]
        public void ItemGroupListGivesTheGroups()
        {
            CollectionAssert.AreEquivalent(new[] { "Beverages", "Snacks" }, Rows(Api.Get("ItemGroupList")).Select(r => Col(r, "ItemGroupName")));
        }

        [Test]
        public void ItemUOMDetailsGivesThePiecesPerCarton()
        {
            var answer = Api.Post("ItemUOMDetails", new { CustomerCode = "C0001", ItemCode = "I001" });

            // The PCS row's AltQty gives the carton's piece count for this customer and item.
            Assert.AreEqual(12m, (decimal)Row(answer, "UomCode", "PCS")["AltQty"]);
        }

        [Test]
        public void OutgoingPaymentDetailsAndListGiveTheCashOut()
        {
            var row = Rows(Api.Post("OutgoingPaymentDetails", new { ReceiptNo = "7501" }))[0];
            Assert.AreEqual("Fuel for van 1", Col(row, "CustomerName"));
            Assert.AreEqual(30m, (decimal)row["NetTotal"]);

            row = Row(Api.Post("OutgoingPaymentList", Period(new { User = "manager" })), "ReceiptNo", "PAY-7501");
            Assert.AreEqual("CASH", Col(row, "PayMode"));
        }

        [Test]
        public void OutstandingInvoiceListAppGivesOpenCreditNotesNegativeAndOpenInvoices()
        {
            // The answer is expected to contain just the open credit note and the open invoice, in
            // any order.
            var rows = Rows(Api.Post("OutstandingInvoiceList_App", new { CustomerCode = "C0001" }));

            CollectionAssert.AreEquivalent(new[] { "CN-3001", "INV-1002" }, rows.Select(r => Col(r, "InvoiceNo")));
            // A credit note's balance is given as a negative amount, so summing the balances nets
            // credits against invoices.
            Assert.AreEqual(-21.8m, (decimal)rows.Single(r => Col(r, "InvoiceNo") == "CN-3001")["BalanceAmount"]);
            Assert.AreEqual(146.2m, (decimal)rows.Single(r => Col(r, "InvoiceNo") == "INV-1002")["BalanceAmount"]);
        }

        [Test]
        public void ProductGivesTheItemWithItsOwnCartonAndPiecePrice()
        {
            // Single requires one row per item.
            var row = Rows(Api.Post("Product", new { ProductCode = "I002" })).Single();

            Assert.AreEqual(40m, decimal.Parse(Col(row, "CartonPrice")));
            Assert.AreEqual(3.5m, decimal.Parse(Col(row, "PiecePrice")));
            // The text columns are parsed, and Price is expected to equal the piece price.
            Assert.AreEqual(3.5m, decimal.Parse(Col(row, "Price")));
            Assert.AreEqual(90m, decimal.Parse(Col(row, "StockInHand")));
        }

        [Test]
        public void ProductListForTransferGivesTheWarehouseStock()
        {
            // Only the I001 row of the VAN1 stock list is checked.
            var row = Row(Api.Post("ProductListForTransfer", new { WarehouseCode = "VAN1" }), "ProductCode", "I001");

            Assert.AreEqual(50m, (decimal)row["StockInHand"]);
            Assert.AreEqual(1.0m, (decimal)row["Price"]);
        }

        [Test]
        public void PurchaseInvoiceListGivesTheVendorsInvoices()
        {
            // The vendor, status and empty date filters are spelled out because this endpoint is
            // not called through Period.
            var rows = Rows(Api.Post("PurchaseInvoiceList", new { User = "All", VendorCode = "V0001", DocStatus = "O", FromDate = "", ToDate = "" }));

            Assert.AreEqual(156.96m, (decimal)rows.Single(r => Col(r, "SONumber") == "APINV-8201")["NetTotal"]);
        }

        [Test]
        public void PurchaseOrderListFiltersByStatus()
        {
            // Only open purchase orders should remain, and there must be exactly one.
            var rows = Rows(Api.Post("PurchaseOrderList", Period(new { VendorCode = "", DocStatus = "O" })));

            CollectionAssert.AreEqual(new[] { "PO-8002" }, rows.Select(r => Col(r, "SONumber")));
        }

        [Test]
        public void ReceiptBankTransferPayTypeGivesThePaymentTypesWithTheirBank()
        {
            // A GET without a body. The PAYNOW row must carry its bank in U_Bank.
            Assert.AreEqual("DBS", Col(Row(Api.Get("ReceiptBankTransferPayType"), "Code", "PAYNOW"), "U_Bank"));
        }

        [Test]
        public void ReceiptDetailsGivesTheChequeOfTheReceipt()
        {
            // ReceiptNo is the bare document number of a cheque receipt.
            var row = Rows(Api.Post("ReceiptDetails", new { ReceiptNo = "7003" }))[0];

            Assert.AreEqual("100123", Col(row, "CheckNumber"));
            Assert.AreEqual("OCBC Bank", Col(row, "BankName"));
        }

        [Test]
        public void ReceiptListGivesTheCustomersReceipts()
        {
            var rows = Rows(Api.Post("ReceiptList", Period(new { CustomerCode = "C0002" })));

            CollectionAssert.AreEqual(new[] { "RCPT-7003" }, rows.Select(r => Col(r, "ReceiptNo")));
            Assert.AreEqual("CHEQUE", Col(rows[0], "PayMode"));
        }

        [Test]
        public void RouteSchedulerListGivesTheReceiptOfADayWithoutOrdersOrInvoices()
        {
            // FromDate and ToDate are the same yyyyMMdd day, fifteen days before the run.
            var day = DateTime.Today.AddDays(-15).ToString("yyyyMMdd");
            // Single requires that day of driver1 to hold exactly one document.
            var row = Rows(Api.Post("RouteSchedulerList", new { User = "driver1", FromDate = day, ToDate = day })).Single();

            // The answer must not include orders or invoices, only the incoming payment.
            Assert.AreEqual("Incoming Payment", Col(row, "Type"));
            Assert.AreEqual("6951", Col(row, "DocNum"));
            // DatePart echoes the day in the same yyyyMMdd form as the request.
            Assert.AreEqual(day, Col(row, "DatePart"));
            // The latitude comes back as text with four decimals, so it is compared as a string.
            Assert.AreEqual("1.3100", Col(row, "U_Latitude"));
        }

        [Test]
        public void VendorDetailsGivesTheVendorWithItsAddress()
        {
            var row = Rows(Api.Post("VendorDetails", new { VendorCode = "V0001" })).Single();

            Assert.AreEqual("Fresh Supplies Pte Ltd", Col(row, "CustomerName"));
            Assert.AreEqual("1 Supplier Way", Col(row, "Street"));
            Assert.AreEqual("Singapore Dollar", Col(row, "CurrencyName"));
        }

        /// <summary>
        /// Each case pairs an endpoint with a JSON body that names nothing or matches nothing.
        /// Newtonsoft's parser accepts the unquoted names and single quotes.
        /// </summary>
        [TestCase("CustomerAddress", "{CustomerCode:'C9999'}")]
        [TestCase("DuplicateInvoiceDetails", "{InvoiceNo:'9999'}")]
        [TestCase("EditSODetails", "{SalesOrderNo:'9999'}")]
        [TestCase("GetAPInvoiceDetails", "{InvoiceNo:'9999'}")]
        [TestCase("GetPurchaseOrderDetails", "{PurchaseOrderNo:'9999'}")]
        [TestCase("ReceiptDetails", "{ReceiptNo:'9999'}")]
        [TestCase("OutgoingPaymentDetails", "{ReceiptNo:'7001'}")] // an incoming payment
        [TestCase("OutstandingInvoiceList_App", "{CustomerCode:'C0004'}")] // nothing open
        [TestCase("BPSalesOrderList", "{CustomerCode:'C0001',DocStatus:'',FromDate:'',ToDate:''}")] // only mobile orders
        [TestCase("OutgoingPaymentList", "{User:'driver1',CustomerCode:'',FromDate:'',ToDate:''}")] // paid out by manager
        [TestCase("Product", "{ProductCode:'X999'}")]
        [TestCase("FilterCategory", "{CategoryCode:'100',AlphaValue:'Z'}")]
        [TestCase("VendorDetails", "{VendorCode:'C0001'}")] // a customer
        [TestCase("AvailableBinInWarehouse", "{WarehouseCode:'VAN1'}")] // no bins
        [TestCase("GetItemBinLocation", "{ItemCode:'I002',WarehouseCode:'VAN1'}")]
        [TestCase("GRPOList", "{User:'nobody',VendorCode:'',DocStatus:'',FromDate:'',ToDate:''}")]
        public void UnknownOrUnmatchedDocumentIsNotFound(string job, string body)
        {
            // JObject.Parse turns the text into the body that Api.Post sends.
            var answer = Api.Post(job, JObject.Parse(body));

            // The not-found answer is StatusCode 3, not a success with an empty array. The message
            // is shown when another code comes back.
            Assert.AreEqual(3, (int)answer["StatusCode"], (string)answer["StatusMessage"]);
        }
    }
}
