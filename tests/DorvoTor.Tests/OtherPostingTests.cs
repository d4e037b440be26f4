/*
 * Posts documents through the web API's controllers and then checks, with Api.Query and
 * Api.Scalar, what the company database holds: app and service invoices with their receipts, a
 * service AP invoice with its payment, a journal entry, pick lists, transfer requests and
 * transfers, a goods receipt, van schedules and a driver push notification. Most tests go through
 * Posted, which insists on status 1, and Num, which reads the number the answer reports for the
 * new document. Because the tests share one database, they record a MAX key or a fresh Stamp first
 * and look only at rows after it or carrying it. Refusals answer status 2 with an error text.
 */
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using System;
using System.IO;
using System.Linq;

namespace DorvoTor.Tests
{
    // Postings through the DI API: each checked in what the company database then holds.
    public class OtherPostingTests
    {
        /// <summary>
        /// Posts the body and fails the test unless StatusCode is 1, passing the whole answer as
        /// the assertion message so a refusal shows the server's error; the answer is returned for
        /// Num or further checks.
        /// </summary>
        static JObject Posted(string controller, object body)
        {
            var answer = Api.Post(controller, body);
            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            return answer;
        }

        /// <summary>
        /// Reads ResponseData.DocNum from a successful answer. The tests match this value to
        /// different keys: DocNum for invoices, TransId for the journal entry, DocEntry for the
        /// schedule and AbsEntry for the pick list.
        /// </summary>
        static string Num(JObject answer) => (string)answer["ResponseData"]["DocNum"];

        [Test]
        public void DriverAssignmentPushesTheInvoiceToTheDriversDeviceAndRecordsIt()
        {
            // The push log is read from the web API's own Log folder, five levels up from the test
            // binaries' directory, so pushes are only seen when the API writes into that source
            // tree.
            var log = Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../../../src/HANA_WebAPI/Log/firebase-messages.log");
            // Lines already in the log are counted, zero when no log exists yet, so that Skip
            // below looks only at lines this posting appends.
            int pushed = File.Exists(log) ? File.ReadAllLines(log).Length : 0;
            // The highest notifications id before the posting bounds the later query to rows this
            // test causes.
            var lastId = Convert.ToInt32(Api.Scalar("SELECT MAX(\"id\") FROM \"notifications\""));

            // Invoice 1003 has a driver device; invoice 1004, in the refused cases, answers Device
            // ID not found.
            Posted("DriverAssignmentNotification", new { InvoiceNo = "1003" });

            // Each log line is a JSON object; the trailing space in "Order 1003 " keeps a line for
            // Order 10030 from matching, and Single fails if the push was logged zero times or
            // more than once.
            var push = JObject.Parse(File.ReadAllLines(log).Skip(pushed).Single(l => l.Contains("Order 1003 ")));
            Assert.AreEqual("device-driver1", (string)push["token"]);
            StringAssert.Contains("Instructions: Leave at the back door", (string)push["body"]);
            // Of the new rows, the one for document 1003 must exist once; its doc_entry is 3, the
            // DocEntry the invoice PDF test also expects for invoice 1003, and its message is
            // exactly the pushed body.
            var row = Api.Query("SELECT * FROM \"notifications\" WHERE \"id\" > " + lastId).Rows.Cast<System.Data.DataRow>()
                .Single(r => (string)r["id_doc"] == "1003");
            Assert.AreEqual(3, Convert.ToInt32(row["doc_entry"]));
            Assert.AreEqual(2, Convert.ToInt32(row["user_id"]));
            Assert.AreEqual("C0002", row["BPCode"]);
            Assert.AreEqual((string)push["body"], row["message"]);
        }

        [Test]
        public void InvoiceFromTheAppIsPostedForTheOutletsCustomerAndPaidInCash()
        {
            // The outlet half of CostCenterCodeAndName, Beta Foods, decides the customer, C0002,
            // since the body has no customer code; invoiceNumber is empty so a new invoice is
            // made, and CashAmnt equals netTotal, 21.80, with nothing by bank.
            var answer = Posted("PostingInvoice_App", new
            {
                DBName = "DORVOTOR", Username = "manager", Password = "manager", CostCenterCodeAndName = "CC01|Beta Foods",
                invoiceNumber = "", invoiceDate = "20200115", netTotal = "21.80", CashAmnt = 21.80, BankTransferAmnt = 0.0,
                createUser = "sales1", remark = "app invoice",
                PostingInvoiceDetails = new[] { new { productCode = "I001", price = "21.80", taxCode = "EX", locationCode = "HO", itemDiscount = "0", uomCode = "PCS" } }
            });

            var inv = Api.Query("SELECT * FROM \"OINV\" WHERE \"DocNum\" = " + Num(answer)).Rows[0];
            Assert.AreEqual("C0002", inv["CardCode"]);
            // createUser sales1 comes out as SlpCode 3, the same sales employee the goods receipt
            // test expects for sales1.
            Assert.AreEqual(3, Convert.ToInt32(inv["SlpCode"]));
            Assert.AreEqual(21.80m, Convert.ToDecimal(inv["DocTotal"]));
            // The receipt is found through its lines, joined on DocNum and filtered by InvType and
            // the invoice's DocEntry, so the row read is the payment applied to this invoice.
            var pay = Api.Query("SELECT R.\"CashSum\", R.\"CashAcct\", T.\"SumApplied\" FROM \"ORCT\" R JOIN \"RCT2\" T ON T.\"DocNum\" = R.\"DocNum\" "
                + "WHERE T.\"InvType\" = 13 AND T.\"DocEntry\" = " + inv["DocEntry"]).Rows[0];
            Assert.AreEqual(21.80m, Convert.ToDecimal(pay["CashSum"]));
            Assert.AreEqual(21.80m, Convert.ToDecimal(pay["SumApplied"]));
            // Cash lands on account 100101, the account the journal entry test credits.
            Assert.AreEqual("100101", pay["CashAcct"]);
        }

        [Test]
        public void AppInvoicePaidPartlyByBankIsTakenWhenTheAmountsAddUp()
        {
            // 10.10 + 11.70 is 21.799999999999997 in floating point
            var answer = Posted("PostingInvoice_App", new
            {
                DBName = "DORVOTOR", Username = "manager", Password = "manager", CostCenterCodeAndName = "CC01|Beta Foods",
                invoiceNumber = "", invoiceDate = "20200115", netTotal = "21.80", CashAmnt = 10.10, BankTransferAmnt = 11.70, BankTransferDate = "20200115",
                createUser = "sales1", remark = "app invoice paid in two ways",
                PostingInvoiceDetails = new[] { new { productCode = "I001", price = "21.80", taxCode = "EX", locationCode = "HO", itemDiscount = "0", uomCode = "PCS" } }
            });

            // The amounts 10.10 cash plus 11.70 bank are accepted against netTotal 21.80, whereas
            // the refused case with netTotal 30 and 21.8 cash fails with Total Sales amount is not
            // matching. Joining OINV turns the returned DocNum into the invoice's DocEntry within
            // one query.
            var pay = Api.Query("SELECT R.\"CashSum\", R.\"TrsfrSum\" FROM \"ORCT\" R JOIN \"RCT2\" T ON T.\"DocNum\" = R.\"DocNum\" JOIN \"OINV\" I ON I.\"DocEntry\" = T.\"DocEntry\" "
                + "WHERE T.\"InvType\" = 13 AND I.\"DocNum\" = " + Num(answer)).Rows[0];
            Assert.AreEqual(10.10m, Convert.ToDecimal(pay["CashSum"]));
            Assert.AreEqual(11.70m, Convert.ToDecimal(pay["TrsfrSum"]));
        }

        [Test]
        public void ServiceAPInvoiceIsPostedAndPaidInCash()
        {
            // An empty ProductCode with AccountCode 600102 gives a line without an item, which the
            // test expects to yield DocType S; InvType Cash asks for the payment along with the
            // invoice.
            var answer = Posted("PostingAPInvoiceWithPayment", new
            {
                VendorCode = "V0002", PODate = "20200115", PONo = "", InvType = "Cash", Remark = "delivery charge", CustomerRefNo = "SD-77",
                createUser = "manager", Signature = "",
                PurchaseInvoiceDetails = new[] { new { ProductCode = "", ProductName = "Delivery charge", Qty = 1, AccountCode = "600102", TaxCode = "TX", Price = 10.90 } }
            });

            var inv = Api.Query("SELECT * FROM \"OPCH\" WHERE \"DocNum\" = " + Num(answer)).Rows[0];
            Assert.AreEqual("V0002", inv["CardCode"]);
            Assert.AreEqual("S", inv["DocType"]);
            Assert.AreEqual(10.90m, Convert.ToDecimal(inv["DocTotal"]));
            // The vendor payment is found through its lines for this invoice's DocEntry and must
            // cover the full 10.90.
            var paid = Api.Scalar("SELECT P.\"CashSum\" FROM \"OVPM\" P JOIN \"VPM2\" T ON T.\"DocNum\" = P.\"DocNum\" WHERE T.\"InvType\" = 18 AND T.\"DocEntry\" = " + inv["DocEntry"]);
            Assert.AreEqual(10.90m, Convert.ToDecimal(paid));
        }

        [Test]
        public void JournalEntryDebitsOneAccountAndCreditsTheOther()
        {
            // Amount travels as a string; the refused case with 'seven' shows it is parsed as a
            // number and fails with the .NET format error text.
            var answer = Posted("PostingJournalEntries", new { JournalEntryNo = "", DebitAccount = "600102", CreditAccount = "100101", Amount = "7.35" });

            // Num here is the journal's TransId; lines are ordered by Line_ID so the debit line
            // comes first.
            var lines = Api.Query("SELECT \"Account\", \"Debit\", \"Credit\" FROM \"JDT1\" WHERE \"TransId\" = " + Num(answer) + " ORDER BY \"Line_ID\"").Rows;
            Assert.AreEqual(2, lines.Count);
            // NUnit compares the arrays element by element, so the debit and credit columns are
            // converted to decimal to match the 7.35m and 0m literals.
            Assert.AreEqual(new object[] { "600102", 7.35m, 0m }, new[] { lines[0][0], Convert.ToDecimal(lines[0][1]), Convert.ToDecimal(lines[0][2]) });
            Assert.AreEqual(new object[] { "100101", 0m, 7.35m }, new[] { lines[1][0], Convert.ToDecimal(lines[1][1]), Convert.ToDecimal(lines[1][2]) });
        }

        [Test]
        public void PickingAPickListPicksAllThatWasReleased()
        {
            // An existing pick list number with no details and empty order fields works on pick
            // list 1 instead of creating one.
            Posted("PostingPickList", new { PickListNo = "1", SalesOrderNo = "", SODocStatus = "", PickListDate = "", PostingPickListDetails = new object[0] });

            // Status Y, together with no line whose picked quantity differs from its released
            // quantity, means everything released was picked.
            Assert.AreEqual("Y", Api.Scalar("SELECT \"Status\" FROM \"OPKL\" WHERE \"AbsEntry\" = 1"));
            Assert.AreEqual(0, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM \"PKL1\" WHERE \"AbsEntry\" = 1 AND \"PickQtty\" <> \"RelQtty\"")));
        }

        [Test]
        public void PickListMadeFromASalesOrderReleasesAndPicksTheOrderedLine()
        {
            // The largest AbsEntry is taken first so the query below sees only the pick list this
            // posting creates.
            var last = Convert.ToInt32(Api.Scalar("SELECT MAX(\"AbsEntry\") FROM \"OPKL\""));
            // With no PickListNo, open sales order 5001 is the source (SODocStatus 'C' is refused
            // in the cases below), and the one detail releases 4 of I003 from bin HO-A01.
            var answer = Posted("PostingPickList", new { PickListNo = "", SalesOrderNo = "5001", SODocStatus = "O", PickListDate = "",
                PostingPickListDetails = new[] { new { ItemCode = "I003", ReleaseQty = 4, BinLocationCode = "HO-A01" } } });

            // Single requires exactly one new header-and-line pair, so the posting made one pick
            // list with one line.
            var pick = Api.Query("SELECT H.\"Status\", H.\"PickDate\", L.\"OrderEntry\", L.\"OrderLine\", L.\"RelQtty\", L.\"PickQtty\", H.\"AbsEntry\" FROM \"OPKL\" H "
                + "JOIN \"PKL1\" L ON L.\"AbsEntry\" = H.\"AbsEntry\" WHERE H.\"AbsEntry\" > " + last).Rows.Cast<System.Data.DataRow>().Single();
            var orderDate = Api.Scalar("SELECT \"DocDate\" FROM \"ORDR\" WHERE \"DocNum\" = 5001"); // the pick date when none is given
            // The empty PickListDate becomes the order's DocDate, and the line is released and
            // picked for the full 4.
            Assert.AreEqual(new object[] { "Y", orderDate, 1, 1, 4m, 4m }, new[] { pick[0], pick[1], Convert.ToInt32(pick[2]), Convert.ToInt32(pick[3]), Convert.ToDecimal(pick[4]), Convert.ToDecimal(pick[5]) });
            // The number the answer reports is the new pick list's AbsEntry.
            Assert.AreEqual(pick[6].ToString(), Num(answer));
        }

        /// <summary>
        /// Builds a 12-character value, 'T-' and the first 10 hex digits of a new GUID, so a run's
        /// documents can be found by a field no earlier run used.
        /// </summary>
        static string Stamp() => "T-" + Guid.NewGuid().ToString("N").Substring(0, 10);

        /// <summary>
        /// Builds a transfer request from HO to VAN1 for 4 PCS of one item; an empty no makes a new
        /// request, a number updates that request, and Remarks gets a fresh Stamp on each call.
        /// </summary>
        static object Request(string no, string date, string item) => new
        {
            DocDate = date, FromWhsCode = "HO", ToWhsCode = "VAN1", User = "driver1", Remarks = Stamp(), InvTransNo = "", InvTransReqNo = no, InvTransReqStatus = "O",
            ITItem = new[] { new { ItemCode = item, UomCode = "PCS", Qty = 4, FromWhsCode = "HO", ToWhsCode = "VAN1" } }
        };

        [Test]
        public void InventoryTransferRequestIsUpdatedWithItsNewDateAndLinesButNotWithABadDate()
        {
            // Api.Post is used directly because the update below answers 11, not the 1 Posted
            // demands; here only the new DocNum is read.
            var no = Num(Api.Post("PostingInventoryTransferRequest", Request("", "20250110", "I002")));

            // Updating with a new date and item answers 11; the line query then gives just I003|4,
            // so the update replaced the I002 line instead of adding to it.
            Assert.AreEqual(11, (int)Api.Post("PostingInventoryTransferRequest", Request(no, "20250113", "I003"))["StatusCode"]);
            Assert.AreEqual(new DateTime(2025, 1, 13), Api.Scalar("SELECT \"DocDate\" FROM \"OWTQ\" WHERE \"DocNum\" = " + no));
            Assert.AreEqual("I003|4", Api.Scalar("SELECT STRING_AGG(L.\"ItemCode\" || '|' || ROUND(L.\"Quantity\"), ',') FROM \"WTQ1\" L JOIN \"OWTQ\" H ON H.\"DocEntry\" = L.\"DocEntry\" WHERE H.\"DocNum\" = " + no));
            // A date in dd/MM/yyyy form is refused with status 6 and an error starting Inventory
            // Transfer Request :, unlike the yyyyMMdd dates accepted above.
            var refused = Api.Post("PostingInventoryTransferRequest", Request(no, "13/01/2025", "I001"));
            Assert.AreEqual(6, (int)refused["StatusCode"]);
            StringAssert.StartsWith("Inventory Transfer Request :", (string)refused["ResponseData"]["Error"]);
        }

        /// <summary>
        /// The stamp fills both CurrentDateTime and remark; two PCS of I004 at 1.50 make the
        /// invoice that the tests expect to total 3.27.
        /// </summary>
        static object ServiceInvoice(string stamp, string paymode) => new
        {
            CurrentDateTime = stamp, invoiceNumber = "", invoiceDate = "20250110", soNo = "", doNo = "", customerCode = "C0001", remark = stamp,
            DiscountPercentage = "0", taxType = "E", createUser = "manager", Signature = "", Paymode = paymode,
            PostingInvoiceDetails = new[] { new { productCode = "I004", qty = "2", price = "1.50", itemDiscount = "0", taxCode = "EX", uomCode = "PCS", locationCode = "HO", focQty = "0", returnQty = "0" } }
        };

        [Test]
        public void ServiceInvoiceIsPostedForItsUserAndNotTwiceForOneStamp()
        {
            var stamp = Stamp();
            // The stamp comes back in U_DateTime, and the invoice is expected for C0001 with
            // SlpCode 1, Series 11 and DocTotal 3.27.
            var inv = Api.Query("SELECT * FROM \"OINV\" WHERE \"DocNum\" = " + Num(Posted("PostingServiceInvoice", ServiceInvoice(stamp, "")))).Rows[0];
            Assert.AreEqual(new object[] { "C0001", 1, 11, 3.27m, stamp }, new[] { inv["CardCode"], Convert.ToInt32(inv["SlpCode"]), Convert.ToInt32(inv["Series"]), Convert.ToDecimal(inv["DocTotal"]), inv["U_DateTime"] });
            Assert.AreEqual("I004", Api.Scalar("SELECT \"ItemCode\" FROM \"INV1\" WHERE \"DocEntry\" = " + inv["DocEntry"]));

            // A second posting with the same CurrentDateTime stamp is refused with status 2 and
            // already exist, so one stamp yields at most one invoice.
            var again = Api.Post("PostingServiceInvoice", ServiceInvoice(stamp, ""));
            Assert.AreEqual(2, (int)again["StatusCode"]);
            StringAssert.Contains("already exist", (string)again["ResponseData"]["Error"]);
        }

        // The DI API keeps the date of a receipt taken now, so that today's settlement (DocDate = 'yyyyMMdd') finds it.
        [Test]
        public void CashTakenNowCountsInTodaysSettlementCash()
        {
            var today = new { User = "manager", Date = DateTime.Today.ToString("yyyyMMdd") };
            // Reads the first row's CashSum, counting an answer whose ResponseData is not a
            // non-empty array as zero, so the day's first cash starts from 0.
            Func<decimal> cash = () => Api.Post("SettlementTotalCash", today)["ResponseData"] is JArray rows && rows.Count > 0 ? (decimal)rows[0]["CashSum"] : 0m;
            // The total before posting is kept because earlier runs of this test already add to
            // today's cash.
            var before = cash();

            // Paymode Cash makes this invoice take its payment in cash.
            Posted("PostingServiceInvoice", ServiceInvoice(Stamp(), "Cash"));

            // The settlement rises by exactly the 3.27 that the service invoice test expects as
            // DocTotal.
            Assert.AreEqual(before + 3.27m, cash());
        }

        [Test]
        public void BinToBinTransferMovesTheItemBetweenTheWarehouses()
        {
            var stamp = Stamp();
            // Remarks carries a fresh stamp so the transfer can be matched to this run.
            var answer = Posted("PostingInventoryTransferBinToBin", new
            {
                DocDate = "20250110", FromWhsCode = "HO", ToWhsCode = "VAN1", User = "driver1", Remarks = stamp, InvTransNo = "", InvTransReqNo = "",
                ITItem = new[] { new { ItemCode = "I004", UomCode = "PCS", Qty = 3, FromWhsCode = "HO", ToWhsCode = "VAN1" } }
            });

            var t = Api.Query("SELECT H.\"Filler\", H.\"ToWhsCode\", H.\"SlpCode\", H.\"Comments\", L.\"ItemCode\", L.\"Quantity\" FROM \"OWTR\" H "
                + "JOIN \"WTR1\" L ON L.\"DocEntry\" = H.\"DocEntry\" WHERE H.\"DocNum\" = " + Num(answer)).Rows.Cast<System.Data.DataRow>().Single();
            // Filler holds the source warehouse HO; the user driver1 gives SlpCode 2, and a single
            // line moves 3 of I004.
            Assert.AreEqual(new object[] { "HO", "VAN1", 2, stamp, "I004", 3m }, new[] { t[0], t[1], Convert.ToInt32(t[2]), t[3], t[4], Convert.ToDecimal(t[5]) });
        }

        [Test]
        public void GoodsReceiptFromTheAppIsForTheSalesEmployeeOfItsUser()
        {
            var answer = Posted("PostingGRPO", new
            {
                VendorCode = "V0001", PONo = "", PODate = "20250110", InvType = "Stock", CustomerRefNo = Stamp(), createUser = "sales1", Remark = "", Signature = "",
                PurchaseOrderDetails = new[] { new { ProductCode = "I002", Qty = 10, Price = 2.398, TaxCode = "TX", WarehouseCode = "HO", ItemDiscount = 0 } }
            });

            // Only the sales employee is checked: createUser sales1 gives SlpCode 3, as on the app
            // invoice.
            Assert.AreEqual(3, Convert.ToInt32(Api.Scalar("SELECT \"SlpCode\" FROM \"OPDN\" WHERE \"DocNum\" = " + Num(answer))));
        }

        /// <summary>
        /// One line for customer C0004 where only Area and Monday vary between calls; Thursday
        /// stays Y so the update can show an unchanged field kept.
        /// </summary>
        static object Schedule(string no, string date, string area, string monday) => new
        {
            ScheduleCustomerNo = no, VanCode = "VAN1", DocDate = date,
            PostingScheduleCustomerDetails = new[] { new { CustomerCode = "C0004", CustomerName = "Delta Cafe", Area = area, Status = "Active",
                Monday = monday, Tuesday = "N", Wednesday = "N", Thursday = "Y", Friday = "N", Saturday = "N", Sunday = "N" } }
        };

        [Test]
        public void ScheduleOfAVanIsPostedAndThenReplacedByItsUpdate()
        {
            // An empty ScheduleCustomerNo creates a schedule; Num returns its DocEntry, used both
            // to query and to update it.
            var entry = Num(Posted("PostingScheduleCustomer", Schedule("", "20200106", "North", "Y")));
            Assert.AreEqual("VAN1", Api.Scalar("SELECT \"U_VanCode\" FROM \"@OSCU\" WHERE \"DocEntry\" = " + entry));
            // The line is read as Area|Mon|Thu, North|Y|Y after creation.
            Assert.AreEqual("North|Y|Y", Api.Scalar("SELECT STRING_AGG(\"U_Area\" || '|' || \"U_Mon\" || '|' || \"U_Thu\", ',') FROM \"@SCU1\" WHERE \"DocEntry\" = " + entry));

            // Passing the DocEntry as ScheduleCustomerNo updates that schedule with a new date,
            // area and Monday flag.
            Posted("PostingScheduleCustomer", Schedule(entry, "20200113", "South", "N"));
            Assert.AreEqual(new DateTime(2020, 1, 13), Api.Scalar("SELECT \"U_DocDate\" FROM \"@OSCU\" WHERE \"DocEntry\" = " + entry));
            // The aggregate is a single South|N|Y, not two lines joined by a comma, so the update
            // replaced the line instead of appending one.
            Assert.AreEqual("South|N|Y", Api.Scalar("SELECT STRING_AGG(\"U_Area\" || '|' || \"U_Mon\" || '|' || \"U_Thu\", ',') FROM \"@SCU1\" WHERE \"DocEntry\" = " + entry));
        }

        /// <summary>
        /// Each case gives a controller, a body written as loose JSON with single quotes and
        /// unquoted names, and a text the error must contain; the 'seven' amount yields the .NET
        /// number-format message.
        /// </summary>
        [TestCase("PostingInvoice_App", "{DBName:'DORVOTOR',Username:'manager',Password:'manager',CostCenterCodeAndName:'CC01|Beta Foods',invoiceNumber:'',invoiceDate:'20200115',netTotal:'30',CashAmnt:21.8,"
            + "BankTransferAmnt:0,createUser:'sales1',PostingInvoiceDetails:[]}", "Total Sales amount is not matching")]
        [TestCase("PostingInvoice_App", "{DBName:'DORVOTOR',Username:'manager',Password:'manager',CostCenterCodeAndName:'CC01|Nowhere',invoiceNumber:'',invoiceDate:'20200115',netTotal:'21.8',CashAmnt:21.8,"
            + "BankTransferAmnt:0,createUser:'sales1',PostingInvoiceDetails:[]}", "Customer not found for the outlet")]
        [TestCase("PostingPickList", "{PickListNo:'',SalesOrderNo:'5001',SODocStatus:'C',PostingPickListDetails:[]}", "Sales Order Status must be open")]
        [TestCase("PostingPickList", "{PickListNo:'999',SalesOrderNo:'',SODocStatus:'',PostingPickListDetails:[]}", "PickList '999' not found")]
        [TestCase("PostingInventoryTransferBinToBin", "{DocDate:'20250110',FromWhsCode:'HO',ToWhsCode:'VAN1',User:'driver1',Remarks:'',InvTransReqNo:'',"
            + "ITItem:[{ItemCode:'I999',UomCode:'PCS',Qty:1,FromWhsCode:'HO',ToWhsCode:'VAN1'}]}", "Invalid item code 'I999'")]
        [TestCase("PostingGRPO", "{VendorCode:'V9999',PONo:'',PODate:'20250110',CustomerRefNo:'',createUser:'sales1',Remark:'',"
            + "PurchaseOrderDetails:[{ProductCode:'I002',Qty:1,Price:1,TaxCode:'TX',WarehouseCode:'HO'}]}", "Invalid BP code 'V9999'")]
        [TestCase("DriverAssignmentNotification", "{InvoiceNo:'1004'}", "Device ID not found for this invoice")]
        [TestCase("PostingJournalEntries", "{JournalEntryNo:'',DebitAccount:'600102',CreditAccount:'100101',Amount:'seven'}", "Input string was not in a correct format")]
        public void PostingIsRefused(string controller, string body, string error)
        {
            // JObject.Parse accepts the single-quoted form, so the body is posted as a JSON object
            // with the same fields.
            var answer = Api.Post(controller, JObject.Parse(body));

            // Each case here is refused with status 2, unlike the status 6 of the bad transfer
            // request date.
            Assert.AreEqual(2, (int)answer["StatusCode"]);
            StringAssert.Contains(error, (string)answer["ResponseData"]["Error"]);
        }
    }
}
