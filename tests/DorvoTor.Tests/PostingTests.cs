/*
 * Tests the write endpoints by posting bodies shaped the way the app sends them, then reading back
 * either through the detail endpoints or by querying the company tables through Api.Scalar and
 * Api.Query. The Order, InvoiceBody, Purchase, Transfer, Delivery and Schedule builders return a
 * default body that tests alter, mostly through a callback or optional arguments. The Stamp values
 * these builders take let the follow-up queries find the new document by its remark or comments.
 * No pulls the posted document's number out of the answer and links each post to its checks.
 * Refused is enumerated by NUnit to feed the rejection cases, along with the status code and error
 * text each endpoint is expected to return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace DorvoTor.Tests
{
    // The postings, each through its endpoint as the app sends it, then what the company database holds. Every test
    // posts its own documents (stamped with a unique CurrentDateTime or remark), so the seed rows stay as they are.
    public class PostingTests
    {
        /// <summary>
        /// Fixed posting day in the yyyyMMdd form the endpoints parse.
        /// </summary>
        const string Day = "20250110";
        /// <summary>
        /// "T-" plus the first 10 of the 32 hex digits of a new GUID in "N" format, so a stamp is
        /// 12 characters long and differs between calls.
        /// </summary>
        static string Stamp() => "T-" + Guid.NewGuid().ToString("N").Substring(0, 10);
        /// <summary>
        /// Reads ResponseData.DocNum as text, since most posting answers report the new or updated
        /// document number there.
        /// </summary>
        static string No(JObject answer) => (string)answer["ResponseData"]["DocNum"];
        /// <summary>
        /// Convert.ToDecimal turns a null scalar into 0, and Convert.ToString turns it into an
        /// empty string, so a missing row shows up as a wrong value rather than an exception.
        /// </summary>
        static decimal Dec(string sql) => Convert.ToDecimal(Api.Scalar(sql));
        static string Str(string sql) => Convert.ToString(Api.Scalar(sql));

        /// <summary>
        /// Default sales order: customer C0001, one line of 5 PCS of I001 at 1.00 from HO. The
        /// stamp is both CurrentDateTime and remark. The optional change runs on the built JObject
        /// before it is returned, so a test can alter any field or line.
        /// </summary>
        static JObject Order(string stamp, Action<JObject> change = null)
        {
            var o = JObject.FromObject(new
            {
                CurrentDateTime = stamp, SONumber = "", soDate = Day, soDeliveryDate = Day, customerCode = "C0001", remark = stamp,
                DiscountPercentage = "0", taxType = "E", status = "O", createUser = "manager", Signature = "", Image = "", CurrentAddress = "",
                PostingSalesOrderDetails = new[] { new { productCode = "I001", qty = "5", price = "1.00", itemDiscount = "0", taxCode = "EX", uomCode = "PCS", locationCode = "HO", focQty = "0" } }
            });
            change?.Invoke(o);
            return o;
        }

        /// <summary>
        /// Default A/R invoice: customer C0001, one line of 2 PCS of I001 at 1.00 from HO, ship-to
        /// SHIP and no mail. focQty and ExcQty are JSON numbers here while the other quantities are
        /// strings.
        /// </summary>
        static JObject InvoiceBody(string stamp, Action<JObject> change = null)
        {
            var i = JObject.FromObject(new
            {
                CurrentDateTime = stamp, invoiceNumber = "", invoiceDate = Day, soNo = "", doNo = "", customerCode = "C0001", remark = stamp,
                DiscountPercentage = "0", ShipCode = "SHIP", taxType = "E", createUser = "manager", Signature = "", Image = "", Paymode = "", SendMail = "No",
                PostingInvoiceDetails = new[] { new { productCode = "I001", qty = "2", price = "1.00", itemDiscount = "0", taxCode = "EX", uomCode = "PCS", locationCode = "HO", focQty = 0, ExcQty = 0, returnQty = "0" } }
            });
            change?.Invoke(i);
            return i;
        }

        /// <summary>
        /// Posts an invoice with a fresh stamp. Tests that only need some invoice use it and read
        /// its number with No.
        /// </summary>
        static JObject Invoice(Action<JObject> change = null) => Api.Post("PostingInvoice", InvoiceBody(Stamp(), change));

        /// <summary>
        /// Purchase body for vendor V0001: 10 of I002 at 2.398, so the line is worth 23.98. InvType
        /// is chosen by the caller, and the stamp doubles as the customer reference and remark.
        /// </summary>
        static object Purchase(string stamp, string type) => new
        {
            CostCenterCodeAndName = "CC01 | Main Outlet", VendorCode = "V0001", PONo = "", PODate = Day, InvType = type, CustomerRefNo = stamp,
            createUser = "manager", Remark = stamp, Signature = "",
            PurchaseOrderDetails = new[] { new { ProductCode = "I002", Qty = 10, Price = 2.398, TaxCode = "TX", WarehouseCode = "HO", ItemDiscount = 0 } }
        };

        /// <summary>
        /// Transfer body moving 6 PCS of I002 from HO to the given warehouse. The warehouses appear
        /// in both the header and the line. request is empty unless the transfer is drawn on an
        /// existing transfer request.
        /// </summary>
        static object Transfer(string stamp, string to = "VAN1", string request = "") => new
        {
            DocDate = Day, FromWhsCode = "HO", ToWhsCode = to, User = "driver1", Remarks = stamp, InvTransNo = "", InvTransReqNo = request,
            ITItem = new[] { new { ItemCode = "I002", UomCode = "PCS", Qty = 6, FromWhsCode = "HO", ToWhsCode = to } }
        };

        [Test]
        public void SalesOrderIsPostedWithItsFreeLineAndNotTwiceForOneStamp()
        {
            var s = Stamp();
            // A free quantity of 1 is added to the single line.
            var answer = Api.Post("PostingSalesOrder", Order(s, o => o["PostingSalesOrderDetails"][0]["focQty"] = "1"));

            // This endpoint answers 200 on success, where most others here answer 1.
            Assert.AreEqual(200, (int)answer["StatusCode"], answer.ToString());
            var so = Api.Post("GetSalesOrderDetails", new { SalesOrderNo = No(answer) })["ResponseData"][0];
            Assert.AreEqual("C0001", (string)so["CustomerCode"]);
            // 5 × 1.00 = 5.00 of paid goods. The asserted 5.45 is that amount × 1.09, the same
            // ratio the other postings here show, and the free line adds nothing.
            Assert.AreEqual(5.45m, (decimal)so["NetTotal"]);
            // the free quantity goes on a line of its own at 100 % discount
            Assert.AreEqual(100m, Dec($"SELECT l.\"DiscPrcnt\" FROM \"RDR1\" l JOIN \"ORDR\" o ON o.\"DocEntry\" = l.\"DocEntry\" WHERE o.\"DocNum\" = {No(answer)} AND l.\"Quantity\" = 1"));
            // A second post with the same stamp is refused as already existing, even though the
            // lines differ.
            var again = Api.Post("PostingSalesOrder", Order(s));
            StringAssert.Contains("already exist", (string)again["ResponseData"]["Error"]);
        }

        [Test]
        public void SalesOrderUpdateTakesTheDeliveryDateAndTheLinesTaxCode()
        {
            var no = No(Api.Post("PostingSalesOrder", Order(Stamp())));
            // Sending the existing number in SONumber updates that order. A new stamp is needed so
            // the update is not refused as a duplicate.
            var answer = Api.Post("PostingSalesOrder", Order(Stamp(), o => { o["SONumber"] = no; o["soDeliveryDate"] = "20250117"; }));

            Assert.AreEqual(200, (int)answer["StatusCode"], answer.ToString());
            // The scalar comes back as a DateTime, and the new delivery date must land in the
            // order's due date.
            Assert.AreEqual(new DateTime(2025, 1, 17), Api.Scalar($"SELECT \"DocDueDate\" FROM \"ORDR\" WHERE \"DocNum\" = {no}"));
            Assert.AreEqual("EX", Str($"SELECT l.\"TaxCode\" FROM \"RDR1\" l JOIN \"ORDR\" o ON o.\"DocEntry\" = l.\"DocEntry\" WHERE o.\"DocNum\" = {no}"));
        }

        [Test]
        public void SalesOrderByMobileNumberIsForTheCustomerWithThatMobile()
        {
            // With no customer code, the order is matched to a customer through delPhoneNo. This
            // endpoint answers 1, not the 200 of PostingSalesOrder.
            var answer = Api.Post("PostingSalesOrderByMobileNumber", Order(Stamp(), o => { o["customerCode"] = ""; o["delPhoneNo"] = "+65 9100 0002"; }));

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            var so = Api.Post("GetSalesOrderDetails", new { SalesOrderNo = No(answer) })["ResponseData"][0];
            Assert.AreEqual("C0002", (string)so["CustomerCode"]);
        }

        /// <summary>
        /// Each pay mode is paired with the receipt column it fills and the account code expected
        /// there.
        /// </summary>
        [TestCase("Cash", "CashAcct", "100101")]
        [TestCase("BankTransfer", "TrsfrAcct", "100201")]
        public void InvoicePaidOnTheSpotIsClosedByItsReceipt(string paymode, string account, string code)
        {
            // BankTransferDate is set for both pay modes, so one body serves both cases.
            var answer = Invoice(i => { i["Paymode"] = paymode; i["BankTransferDate"] = Day; });

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            var inv = Api.Post("InvoiceDetails", new { InvoiceNo = No(answer) })["ResponseData"][0];
            Assert.AreEqual("C", (string)inv["InvoiceStatus"]);
            // The receipt covers the whole 2 × 1.00 × 1.09 = 2.18, which is why the invoice is
            // already closed.
            Assert.AreEqual(2.18m, (decimal)inv["PaidAmount"]);
            // The receipt created with the invoice is reported beside DocNum in
            // ResponseData.ReceiptNo.
            var receipt = (string)answer["ResponseData"]["ReceiptNo"];
            Assert.AreEqual(code, Str($"SELECT \"{account}\" FROM \"ORCT\" WHERE \"DocNum\" = {receipt}"));
        }

        [Test]
        public void InvoiceIsMailedToTheCustomerWithItsPdf()
        {
            var answer = Invoice(i => i["SendMail"] = "Yes");

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            Assert.AreEqual("Email sent successfully", (string)answer["ResponseData"]["MailStatus"]);
            // The mail log is read from a .run folder five directories above the test output
            // directory.
            var mail = System.IO.File.ReadAllText(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../../../.run/mail.log"));
            // The attachment name is expected to be MailInvoiceNo_ followed by the invoice number
            // and .pdf.
            StringAssert.Contains("MailInvoiceNo_" + No(answer) + ".pdf", mail);
        }

        [Test]
        public void InvoiceFromASalesOrderTakesItsNumberAndClosesIt()
        {
            // An order of 5 I001 is posted first so the invoice can be drawn on it.
            var so = No(Api.Post("PostingSalesOrder", Order(Stamp())));
            var answer = Invoice(i =>
            {
                // The quantity is raised to 5 to match the order's line.
                i["soNo"] = so; i["PostingInvoiceDetails"][0]["qty"] = "5";
                // a product that the order does not hold gets a line of its own
                var extra = i["PostingInvoiceDetails"][0].DeepClone(); extra["productCode"] = "I002";
                ((JArray)i["PostingInvoiceDetails"]).Add(extra);
            });

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            // The invoice is expected to carry the order's number as its own DocNum.
            Assert.AreEqual(so, No(answer));
            // Invoicing the order is expected to close it.
            Assert.AreEqual("C", Str($"SELECT \"DocStatus\" FROM \"ORDR\" WHERE \"DocNum\" = {so}"));
            // STRING_AGG ordered by LineNum shows the order's line first and the added I002 line
            // after it.
            Assert.AreEqual("I001,I002", Str($"SELECT STRING_AGG(l.\"ItemCode\", ',' ORDER BY l.\"LineNum\") FROM \"INV1\" l JOIN \"OINV\" o ON o.\"DocEntry\" = l.\"DocEntry\" WHERE o.\"DocNum\" = {so}"));
        }

        /// <summary>
        /// Delivery order for C0002 with 2 PCS of I004 at 1.50. An empty DONumber creates a new
        /// delivery, while a number and a status ask for an update. status is left null unless
        /// given.
        /// </summary>
        static object Delivery(string stamp, string number = "", string status = null) => new
        {
            DONumber = number, status, DODate = Day, customerCode = "C0002", remark = stamp, DiscountPercentage = "0", createUser = "manager", Signature = "", Image = "",
            PostingDeliveryOrderDetails = new[] { new { productCode = "I004", qty = "2", price = "1.50", itemDiscount = "0", taxCode = "EX", uomCode = "PCS", locationCode = "HO" } }
        };

        /// <summary>
        /// Route schedule for van VAN1 with one customer visited on Mondays only. An empty number
        /// creates a schedule, and an existing number updates it.
        /// </summary>
        static object Schedule(string number, string code, string name) => new
        {
            ScheduleCustomerNo = number, VanCode = "VAN1", DocDate = Day,
            PostingScheduleCustomerDetails = new[] { new { CustomerCode = code, CustomerName = name, Area = "North", Status = "Active",
                Monday = "Y", Tuesday = "N", Wednesday = "N", Thursday = "N", Friday = "N", Saturday = "N", Sunday = "N" } }
        };

        [Test]
        public void DeliveryOrderIsPosted()
        {
            var s = Stamp();
            var answer = Api.Post("PostingDeliveryOrder", Delivery(s));

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            var d = Api.Post("DeliveryOrderDetails", new { DeliveryOrderNo = No(answer) })["ResponseData"][0];
            Assert.AreEqual("C0002", (string)d["CustomerCode"]);
            Assert.AreEqual(s, (string)d["Remark"]);
            // 2 × 1.50 = 3.00, and 3.00 × 1.09 = 3.27.
            Assert.AreEqual(3.27m, (decimal)d["NetTotal"]);
        }

        [Test]
        public void SalesReturnTakesDamagedGoodsIntoTheDamagedWarehouse()
        {
            var s = Stamp();
            // The return line of 4 is split by reason into 3 Good and 1 Damaged/Expired.
            var answer = Api.Post("PostingSalesReturn", new
            {
                CurrentDateTime = s, SRNumber = "", SRDate = Day, customerCode = "C0002", remark = s, CustomerReference = s, taxType = "E", createUser = "manager", Signature = "", Image = "",
                PostingSalesReturnDetails = new[] { new { productCode = "I001", price = "1.00", itemDiscount = "0", taxCode = "EX", uomCode = "PCS", locationCode = "HO", returnQty = "4",
                    ReturnDetails = new[] { new { ReturnReason = "Good", ReturnQty = "3" }, new { ReturnReason = "Damaged/Expired", ReturnQty = "1" } } } }
            });

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            var sr = Api.Post("SalesReturnDetails", new { SalesReturnNo = No(answer) })["ResponseData"][0];
            Assert.AreEqual(s, (string)sr["CustomerReference"]);
            // 4 × 1.00 × 1.09 = 4.36.
            Assert.AreEqual(4.36m, (decimal)sr["NetTotal"]);
            var lines = Api.Query($"SELECT l.\"WhsCode\" FROM \"RIN1\" l JOIN \"ORIN\" h ON h.\"DocEntry\" = l.\"DocEntry\" WHERE h.\"DocNum\" = {No(answer)} ORDER BY l.\"LineNum\"");
            // The split gives two credit lines in line order: the good quantity back into HO, the
            // damaged one into DM.
            CollectionAssert.AreEqual(new[] { "HO", "DM" }, lines.Rows.Cast<System.Data.DataRow>().Select(r => (string)r[0]));
        }

        [Test]
        public void ReceiptByChequePaysPartOfAnInvoice()
        {
            // A fresh invoice of 2.18 is posted so the cheque can pay part of it.
            var inv = No(Invoice());
            var answer = Api.Post("PostingReceipt", new
            {
                CustomerCode = "C0001", CustomerName = "Alpha Mart", CreateUser = "manager", Paymode = "Cheque", BankPaymentType = "CHEQUE", BankCode = "OCBC",
                AccountNo = "5550001", ChequeNo = "100200", ChequeDateString = "20250115", RefNo = "R1", Remark = "", Image = "", Signature = "",
                ReceiptsDetail = new[] { new { InvoiceNo = inv, Paidamount = "1.00", DiscountAmount = "0", paymentType = "INV" } }
            });

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            var r = Api.Post("ReceiptDetails", new { ReceiptNo = No(answer) })["ResponseData"][0];
            Assert.AreEqual("Cheque", (string)r["PayMode"]);
            Assert.AreEqual(1m, (decimal)r["NetTotal"]);
            // Paying 1.00 of the 2.18 leaves the invoice open with 1.00 paid to date.
            Assert.AreEqual(1m, Dec($"SELECT \"PaidToDate\" FROM \"OINV\" WHERE \"DocNum\" = {inv}"));
            // The cheque number is kept as a number, so it is converted before comparing.
            Assert.AreEqual(100200, Convert.ToInt32(Api.Scalar($"SELECT \"CheckNum\" FROM \"RCT1\" WHERE \"DocNum\" = {No(answer)}")));
        }

        /// <summary>
        /// The two cases differ in the endpoint, the name of the lines array, the detail endpoint
        /// and the header and line tables read back.
        /// </summary>
        [TestCase("PostingCashIn", "CashInDetails", "ReceiptDetails", "ORCT", "RCT4")]
        [TestCase("PostingCashOut", "CashOutDetails", "CashOutDetails", "OVPM", "VPM4")]
        public void CashInAndOutPayAnAccountFromTheOutletCashAccount(string controller, string lines, string details, string header, string accounts)
        {
            var s = Stamp();
            // Login fields and the cost centre text "code | name" are part of the body these
            // endpoints take.
            var body = JObject.FromObject(new
            {
                DBName = "DORVOTOR", Username = "manager", Password = "manager", CostCenterCodeAndName = "CC01 | Main Outlet", ReceiptDateString = Day,
                RefNo = s, Remark = s, CustomerCode = "C0001", CustomerName = "Alpha Mart", Paymode = "Cash", CreateUser = "manager"
            });
            // The lines array is set by index because its property name depends on the test case.
            body[lines] = JArray.FromObject(new[] { new { AccountCode = "600101", Description = "Fuel", PaidAmount = "12.50", VendorName = "Shell", TaxCode = "ZR" } });
            var answer = Api.Post(controller, body);

            // Both endpoints answer 7 on success.
            Assert.AreEqual(7, (int)answer["StatusCode"], answer.ToString());
            Assert.AreEqual(12.5m, (decimal)Api.Post(details, new { ReceiptNo = No(answer) })["ResponseData"][0]["NetTotal"]);
            // The account lines are joined on their DocNum to the header's DocEntry.
            var row = Api.Query($"SELECT h.\"CashAcct\", l.\"AcctCode\", l.\"OcrCode\" FROM \"{header}\" h JOIN \"{accounts}\" l ON l.\"DocNum\" = h.\"DocEntry\" WHERE h.\"DocNum\" = {No(answer)}").Rows[0];
            // The cash account, the expense account 600101 and the cost centre code taken from
            // before the " | " separator are expected.
            CollectionAssert.AreEqual(new object[] { "100101", "600101", "CC01" }, row.ItemArray);
        }

        [Test]
        public void SettlementIsSavedAndItsExpensesJournalised()
        {
            // Cash counted by denomination: 3 × 50 + 1 × 0.5 = 150.5. One expense group of 20 is
            // included.
            var answer = Api.Post("PostingSettlement", new
            {
                SettlementNo = "", SettlementDate = "20240305", User = "manager", LocationCode = "HO", TotalCash = 150.5, TotalExpense = 20, JournalEntryNo = "",
                PostingSettlementDetails = new[] { new { Currency = 50.0, Count = 3, Total = 150.0 }, new { Currency = 0.5, Count = 1, Total = 0.5 } },
                PostingSettlementExpensesDetails = new[] { new { GroupNo = "E01", GroupName = "Fuel", Amount = "20" } }
            });

            Assert.AreEqual(200, (int)answer["StatusCode"], answer.ToString());
            var st = Api.Post("SettlementDetails", new { SettlementNo = No(answer) })["ResponseData"][0];
            // TotalAmount is the counted 150.5.
            Assert.AreEqual(150.5m, (decimal)st["TotalAmount"]);
            // the expense group's accounts: debit fuel expense, credit cash
            var je = Api.Query($"SELECT l.\"Account\", l.\"Debit\" FROM \"JDT1\" l JOIN \"@OSET\" s ON CAST(s.\"U_JENo\" AS int) = l.\"TransId\" WHERE s.\"DocNum\" = {No(answer)} ORDER BY l.\"Line_ID\"");
            // Lines in Line_ID order: 600101 debited 20, then 100101 with a 0 debit, which makes
            // it the credit side of the entry.
            CollectionAssert.AreEqual(new object[] { "600101", 20m, "100101", 0m }, je.Rows.Cast<System.Data.DataRow>().SelectMany(r => new[] { r[0], r[1] }));
        }

        [Test]
        public void PurchaseOrderPostsAPurchaseInvoicePaidInCash()
        {
            // Posting a purchase order of type Cash answers 10, and its DocNum is the number of
            // the resulting A/P invoice.
            var answer = Api.Post("PostingPurchaseOrder", Purchase(Stamp(), "Cash"));

            Assert.AreEqual(10, (int)answer["StatusCode"], answer.ToString());
            var inv = Api.Post("GetAPInvoiceDetails", new { InvoiceNo = No(answer) })["ResponseData"][0];
            Assert.AreEqual("V0001", (string)inv["CustomerCode"]);
            Assert.AreEqual("C", (string)inv["InvoiceStatus"]);
            // Paid 10 × 2.398 = 23.98 in full, so the invoice is closed.
            Assert.AreEqual(23.98m, (decimal)inv["PaidAmount"]);
        }

        [Test]
        public void GoodsReceiptPOIsPosted()
        {
            var s = Stamp();
            // Type Stock is sent to the goods receipt endpoint instead.
            var answer = Api.Post("PostingGRPO", Purchase(s, "Stock"));

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            var g = Api.Post("GRPODetails", new { GRPONo = No(answer) })["ResponseData"][0];
            Assert.AreEqual("V0001", (string)g["VendorCode"]);
            // The stamp sent as CustomerRefNo is returned as NumAtCard.
            Assert.AreEqual(s, (string)g["NumAtCard"]);
            Assert.AreEqual("I002", (string)g["ItemCode"]);
            Assert.AreEqual(10m, (decimal)g["Quantity"]);
        }

        [Test]
        public void InventoryTransferRequestIsPosted()
        {
            // This endpoint answers 11 on success, and the new request stays open.
            var answer = Api.Post("PostingInventoryTransferRequest", Transfer(Stamp()));

            Assert.AreEqual(11, (int)answer["StatusCode"], answer.ToString());
            var r = Api.Post("InventoryTransferRequestDetails", new { InvTransReqNo = No(answer) })["ResponseData"][0];
            Assert.AreEqual("HO", (string)r["FromWhsCode"]);
            Assert.AreEqual("VAN1", (string)r["ToWhsCode"]);
            Assert.AreEqual("O", (string)r["DocStatus"]);
        }

        [Test]
        public void InventoryTransferDrawnOnARequestClosesIt()
        {
            var request = No(Api.Post("PostingInventoryTransferRequest", Transfer(Stamp())));
            // The request's number is passed in InvTransReqNo so the transfer is drawn on it.
            var answer = Api.Post("PostingInventoryTransfer", Transfer(Stamp(), request: request));

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            var t = Api.Post("InventoryTransferDetails", new { InvTransNo = No(answer) })["ResponseData"][0];
            Assert.AreEqual("VAN1", (string)t["ToWhsCode"]);
            // The transfer request is expected to be closed afterwards.
            Assert.AreEqual("C", Str($"SELECT \"DocStatus\" FROM \"OWTQ\" WHERE \"DocNum\" = {request}"));
        }

        [Test]
        public void TransferToTheDamagedWarehouseIsAGoodsIssueOnItsAccount()
        {
            var s = Stamp();
            // A transfer to DM is expected to come back as a goods issue, so the DocNum read below
            // belongs to that goods issue.
            var answer = Api.Post("PostingInventoryTransfer", Transfer(s, "DM"));

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            StringAssert.Contains("Goods issue", (string)answer["StatusMessage"]);
            var row = Api.Query($"SELECT h.\"Comments\", l.\"WhsCode\", l.\"AcctCode\" FROM \"OIGE\" h JOIN \"IGE1\" l ON l.\"DocEntry\" = h.\"DocEntry\" WHERE h.\"DocNum\" = {No(answer)}").Rows[0];
            // The issue keeps the stamp as its comment and takes stock out of HO on account
            // 600201.
            CollectionAssert.AreEqual(new object[] { s, "HO", "600201" }, row.ItemArray);
        }

        [Test]
        public void NewCustomerIsAddedOnceForAMobileNumber()
        {
            // "+65 8" plus a random seven-digit number gives a mobile number unlikely to exist
            // yet, so the first post creates a customer.
            var body = new
            {
                customerName = "Epsilon Bakery", CompanyName = "Epsilon Pte Ltd", CustType = "Wholesale", MobileNumber = "+65 8" + new Random().Next(1000000, 9999999),
                MailID = "eps@customer.example", Fin = "+65 6100 0777", Saddress1 = "50 Eps Road", Saddress2 = "Unit 1", Saddress3 = "", FloorNo = "1", RoomNo = "01", SPostalCode = "500050"
            };
            var answer = Api.Post("PostingBPCustomer", body);

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            var code = (string)answer["ResponseData"];
            var c = Api.Post("Customer", new { CustomerCode = code })["ResponseData"][0];
            Assert.AreEqual("Epsilon Bakery", (string)c["CustomerName"]);
            // A new customer is expected in group 101.
            Assert.AreEqual(101, (int)c["GroupCode"]);
            // Posting the same mobile again answers 2 and returns the customer already created,
            // not a second one.
            var again = Api.Post("PostingBPCustomer", body);
            Assert.AreEqual(2, (int)again["StatusCode"]);
            Assert.AreEqual(code, (string)again["ResponseData"]);
        }

        [Test]
        public void CancellingAnInvoiceCancelsItsReturnUnlessTheDayIsSettled()
        {
            // An invoice of 5 with 2 returned as Good, so the posting is expected to create a
            // linked return as well.
            var no = No(Invoice(i =>
            {
                var line = i["PostingInvoiceDetails"][0];
                line["qty"] = "5"; line["returnQty"] = "2";
                line["ReturnDetails"] = JArray.FromObject(new[] { new { ReturnReason = "Good", ReturnQty = "2" } });
            }));
            // The invoice's DocEntry is what the return stores in U_InvDocE.
            var entry = Str($"SELECT \"DocEntry\" FROM \"OINV\" WHERE \"DocNum\" = {no}");
            // The earliest settlement date in yyyyMMdd. Cancelling with that InvoiceDate must be
            // refused because the day is already settled.
            var settledDay = Convert.ToDateTime(Api.Scalar("SELECT MIN(\"U_DocDate\") FROM \"@OSET\"")).ToString("yyyyMMdd");
            var settled = Api.Post("CancellationDocument", new { InvoiceNo = no, InvoiceStatus = "O", InvoiceDate = settledDay, User = "manager" });
            StringAssert.Contains("Settlement already Created", (string)settled["ResponseData"]["Error"]);
            // The same cancellation with another date, on which the test expects no settlement,
            // must succeed.
            var answer = Api.Post("CancellationDocument", new { InvoiceNo = no, InvoiceStatus = "O", InvoiceDate = "20240306", User = "manager" });

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            Assert.AreEqual("Y", Str($"SELECT \"CANCELED\" FROM \"OINV\" WHERE \"DocNum\" = {no}"));
            // The first return linked to the invoice, taken by DocEntry, must be cancelled too.
            Assert.AreEqual("Y", Str($"SELECT \"CANCELED\" FROM \"ORIN\" WHERE \"U_InvDocE\" = '{entry}' ORDER BY \"DocEntry\" LIMIT 1"));
        }

        [Test]
        public void CancellingAnInvoiceWithoutAReturnTakesTheUsersCancellationSeries()
        {
            var no = No(Invoice());
            var answer = Api.Post("CancellationDocument", new { InvoiceNo = no, InvoiceStatus = "O", InvoiceDate = "20240306", User = "manager" });

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            // The invoice's comments are the stamp, and the cancellation document is found by the
            // same comments with CANCELED = 'C'.
            var remark = Str($"SELECT \"Comments\" FROM \"OINV\" WHERE \"DocNum\" = {no}");
            // The cancellation is expected in series 29.
            Assert.AreEqual("29", Str($"SELECT \"Series\" FROM \"OINV\" WHERE \"CANCELED\" = 'C' AND \"Comments\" = '{remark}'"));
        }

        [Test]
        public void DriverIsAssignedToAnInvoiceThatHasNone()
        {
            var no = No(Invoice());
            // One real invoice and one unknown number are sent. The unknown one is logged and
            // skipped rather than failing the call.
            var answer = Api.Post("DriverAssignment", new { Driver = "driver1", User = "manager", Invoices = new[] { new { InvoiceNo = no }, new { InvoiceNo = "99999" } } });

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            Assert.AreEqual(1, (int)answer["ResponseData"]["SuccessCount"]);
            Assert.AreEqual("99999 - Invoice not found", (string)answer["ResponseData"]["Logs"][0]);
            Assert.AreEqual("driver1", Str($"SELECT \"U_Driver\" FROM \"OINV\" WHERE \"DocNum\" = {no}"));
            var again = Api.Post("DriverAssignment", new { Driver = "driver2", User = "manager", Invoices = new[] { new { InvoiceNo = no } } });
            // An invoice that already has a driver is not reassigned, and the log names the
            // current driver.
            Assert.AreEqual(no + " - Already assigned to driver1", (string)again["ResponseData"]["Logs"][0]);
        }

        [Test]
        public void DeliveryStatusOfASalesOrderIsUpdated()
        {
            var so = No(Api.Post("PostingSalesOrder", Order(Stamp())));
            var answer = Api.Post("UpdateDeliveryStatusSO", new { SalesOrderNo = so, DeliveryStatus = "Delivered" });

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            Assert.AreEqual("Delivered", Str($"SELECT \"U_DeliveryStatus\" FROM \"ORDR\" WHERE \"DocNum\" = {so}"));
        }

        [Test]
        public void TrackingScanMarksTheInvoiceScanned()
        {
            var no = No(Invoice());
            var answer = Api.Post("TrackingScanUpdate", new { InvoiceNumber = no });

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            Assert.AreEqual("Yes", Str($"SELECT \"U_IsTrackingScanned\" FROM \"OINV\" WHERE \"DocNum\" = {no}"));
        }

        [Test]
        public void SignedDeliveryUpdatesTheInvoiceButCompletesItOnlyWithAnAttachment()
        {
            var no = No(Invoice());
            var s = Stamp();
            // Status O with PackStatus and a remark updates driver, pack status and remark, and
            // leaves the invoice open.
            var answer = Api.Post("PostingSignImageInvoice", new { InvoiceNumber = no, CurrentDateTime = s, Username = "driver1", Status = "O", PackStatus = "Packed", Remark = s, Signature = "", Image = "", SendMail = "No" });

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            var row = Api.Query($"SELECT \"U_Driver\", \"U_PackStatus\", \"U_Remark\" FROM \"OINV\" WHERE \"DocNum\" = {no}").Rows[0];
            CollectionAssert.AreEqual(new object[] { "driver1", "Packed", s }, row.ItemArray);
            // Asking for status C with empty signature and image is refused, and U_OrderStatus
            // stays O.
            var done = Api.Post("PostingSignImageInvoice", new { InvoiceNumber = no, CurrentDateTime = s, Username = "driver1", Status = "C", Signature = "", Image = "", SendMail = "No" });
            StringAssert.Contains("without attachments", (string)done["ResponseData"]["Error"]);
            Assert.AreEqual("O", Str($"SELECT \"U_OrderStatus\" FROM \"OINV\" WHERE \"DocNum\" = {no}"));
        }

        [Test]
        public void SalesPersonActivityIsSavedWithItsProducts()
        {
            var s = Stamp();
            // The body is an array of activities, and ProdctDetails and ProdctCode are spelled as
            // the endpoint reads them. The row is found again by the stamp in U_Remark.
            var answer = Api.Post("PostingSalesPersonActivity", new[] { new { SalesPerson = "sales1", SCDate = Day, DeliveryDate = "20250111", Van = "VAN1", CustomerCode = "C0004",
                CustomerName = "Delta Cafe", Remark = s, User = "sales1", Status = "Visited", ProdctDetails = new[] { new { ProdctCode = "I003", ProdctName = "Potato Chips 150g", Quantity = 4.0, UOM = "PCS" } } } });

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            var row = Api.Query($"SELECT a.\"U_CustCode\", l.\"U_Product\", l.\"U_Qty\" FROM \"@SCPATY\" a JOIN \"@SCACTIVITY1\" l ON l.\"DocEntry\" = a.\"DocEntry\" WHERE a.\"U_Remark\" = '{s}'").Rows[0];
            // The visit header and its product line both have to hold the sent values, with the
            // quantity as a decimal 4.
            CollectionAssert.AreEqual(new object[] { "C0004", "I003", 4m }, row.ItemArray);
        }

        [Test]
        public void InvoiceForAParticularCustomerIsPostedInTheUsersSeries()
        {
            var s = Stamp();
            var answer = Api.Post("PostingInvoiceForParticularCustomer", InvoiceBody(s));

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            // The query matches both the returned number and the stamp in Comments, so a number
            // reused in another series cannot match.
            var row = Api.Query($"SELECT \"CardCode\", \"Series\", \"SlpCode\" FROM \"OINV\" WHERE \"DocNum\" = {No(answer)} AND \"Comments\" = '{s}'").Rows[0];
            // This user's invoice is expected in series 11 with sales employee 1.
            CollectionAssert.AreEqual(new object[] { "C0001", 11, 1 }, row.ItemArray);
        }

        [Test]
        public void SaleToANonInvoiceCustomerLeavesStockByGoodsIssue()
        {
            // For customer C0003 the same endpoint is expected to issue stock instead of
            // invoicing.
            var answer = Api.Post("PostingInvoiceForParticularCustomer", InvoiceBody(Stamp(), i => i["customerCode"] = "C0003"));

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            StringAssert.Contains("Goods Issue Created", (string)answer["StatusMessage"]);
            var row = Api.Query($"SELECT h.\"Comments\", l.\"ItemCode\", l.\"Quantity\" FROM \"OIGE\" h JOIN \"IGE1\" l ON l.\"DocEntry\" = h.\"DocEntry\" WHERE h.\"DocNum\" = {No(answer)}").Rows[0];
            // The issue's comment names the customer, and its line takes out the 2 I001 of the
            // invoice body.
            CollectionAssert.AreEqual(new object[] { "C0003 : Instead of A/R Invoice", "I001", 2m }, row.ItemArray);
        }

        [Test]
        public void DraftInvoiceIsNumberedAndThenConvertedIntoAnInvoice()
        {
            var s = Stamp();
            // The draft endpoint answers 8. Its DocNum is the number written into the draft's
            // U_InvNo.
            var draft = Api.Post("PostingDraftInvoice", InvoiceBody(s));

            Assert.AreEqual(8, (int)draft["StatusCode"], draft.ToString());
            Assert.AreEqual(s, Str($"SELECT \"Comments\" FROM \"ODRF\" WHERE \"U_InvNo\" = '{No(draft)}'"));
            // Converting by that number also answers 8, and its DocNum is the number of the new
            // A/R invoice.
            var answer = Api.Post("ConvertInvoiceFromDraft", new { InvoiceNo = No(draft) });
            Assert.AreEqual(8, (int)answer["StatusCode"], answer.ToString());
            var row = Api.Query($"SELECT h.\"CardCode\", h.\"Comments\", l.\"ItemCode\", l.\"Quantity\" FROM \"OINV\" h JOIN \"INV1\" l ON l.\"DocEntry\" = h.\"DocEntry\" WHERE h.\"DocNum\" = {No(answer)} AND h.\"Comments\" = '{s}'").Rows[0];
            CollectionAssert.AreEqual(new object[] { "C0001", s, "I001", 2m }, row.ItemArray);
        }

        [Test]
        public void APInvoiceIsPostedOnceAndAnswersItsNumber()
        {
            var s = Stamp();
            // The invoice body is reused for a vendor bill: VendorCode added, item I002 and tax
            // code TX.
            var answer = Api.Post("PostingAPInvoice", InvoiceBody(s, i => { i["VendorCode"] = "V0001"; i["PostingInvoiceDetails"][0]["productCode"] = "I002"; i["PostingInvoiceDetails"][0]["taxCode"] = "TX"; }));

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            // Single on the stamp proves exactly one A/P invoice was written for this post.
            var row = Api.Query($"SELECT h.\"DocNum\", h.\"CardCode\", l.\"ItemCode\", l.\"Quantity\" FROM \"OPCH\" h JOIN \"PCH1\" l ON l.\"DocEntry\" = h.\"DocEntry\" WHERE h.\"Comments\" = '{s}'").Rows.Cast<System.Data.DataRow>().Single();
            CollectionAssert.AreEqual(new object[] { Convert.ToInt32(No(answer)), "V0001", "I002", 2m }, row.ItemArray);
        }

        [Test]
        public void DeliveryOrderIsUpdatedWhileOpen()
        {
            var no = No(Api.Post("PostingDeliveryOrder", Delivery(Stamp())));
            var s = Stamp();
            // An existing number with status O is sent as an update.
            var answer = Api.Post("PostingDeliveryOrder", Delivery(s, no, "O"));

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            // The update answers with the same number and replaces the comments with the new
            // stamp.
            Assert.AreEqual(no, No(answer));
            Assert.AreEqual(s, Str($"SELECT \"Comments\" FROM \"ODLN\" WHERE \"DocNum\" = {no}"));
        }

        [Test]
        public void SalesReturnIsUpdatedWhileOpen()
        {
            var s = Stamp();
            // Return 3501's own due date is sent back as SRDate, in yyyyMMdd.
            var due = Convert.ToDateTime(Api.Scalar("SELECT \"DocDueDate\" FROM \"ORDN\" WHERE \"DocNum\" = 3501")).ToString("yyyyMMdd");
            // Status O with the existing SRNumber updates that return's comments.
            var answer = Api.Post("PostingSalesReturn", new { SRNumber = "3501", status = "O", SRDate = due, customerCode = "C0002", remark = s, createUser = "manager", Signature = "", Image = "" });

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            Assert.AreEqual("3501", No(answer));
            Assert.AreEqual(s, Str("SELECT \"Comments\" FROM \"ORDN\" WHERE \"DocNum\" = 3501"));
        }

        [Test]
        public void ScheduleLinesHoldTheCustomersCodeAndName()
        {
            // Reads one schedule line as code|name by DocEntry, which is the number the create
            // answer gives.
            const string line = "SELECT \"U_CardCode\" || '|' || \"U_CardName\" FROM \"@SCU1\" WHERE \"DocEntry\" = ";
            var created = Api.Post("PostingScheduleCustomer", Schedule("", "C0004", "Delta Cafe"));
            Assert.AreEqual(1, (int)created["StatusCode"], created.ToString());
            Assert.AreEqual("C0004|Delta Cafe", Str(line + No(created)));
            // Updating with the created number replaces the line's customer, so the same query now
            // returns the new pair.
            var answer = Api.Post("PostingScheduleCustomer", Schedule(No(created), "C0002", "Beta Foods"));

            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            Assert.AreEqual("C0002|Beta Foods", Str(line + No(created)));
        }

        /// <summary>
        /// Each case carries the endpoint, the body, the expected StatusCode and a fragment of
        /// ResponseData.Error, and SetName gives the case a readable name. The bodies and their
        /// stamps are built when NUnit enumerates this source.
        /// </summary>
        static IEnumerable<TestCaseData> Refused()
        {
            // The sales order endpoint refuses with 422, while the other endpoints below refuse
            // with 2.
            yield return new TestCaseData("PostingSalesOrder", Order(Stamp(), o => o["customerCode"] = "NOPE"), 422, "Invalid BP code").SetName("RefusedSalesOrderForAnUnknownCustomer");
            yield return new TestCaseData("PostingSalesOrder", Order(Stamp(), o => o["PostingSalesOrderDetails"][0]["productCode"] = "NOPE"), 422, "Invalid item code").SetName("RefusedSalesOrderForAnUnknownItem");
            yield return new TestCaseData("PostingSalesOrder", Order(Stamp(), o => o["PostingSalesOrderDetails"] = new JArray()), 422, "without lines").SetName("RefusedSalesOrderWithoutLines");
            yield return new TestCaseData("PostingInvoice", InvoiceBody(Stamp(), i => i["customerCode"] = "NOPE"), 2, "Invalid BP code").SetName("RefusedInvoiceForAnUnknownCustomer");
            yield return new TestCaseData("PostingInvoice", InvoiceBody(Stamp(), i => i["invoiceNumber"] = "1001"), 2, "invoice number must be empty").SetName("RefusedInvoiceThatHasANumber");
            yield return new TestCaseData("PostingInvoiceForParticularCustomer", InvoiceBody(Stamp(), i => i["invoiceNumber"] = "1001"), 2, "invoice number must be empty").SetName("RefusedInvoiceForAParticularCustomerThatHasANumber");
            yield return new TestCaseData("PostingReceipt", JObject.FromObject(new { CustomerCode = "C0001", RefNo = "", ReceiptsDetail = new object[0] }), 2, "Reference No should not be empty").SetName("RefusedReceiptWithoutReference");
            yield return new TestCaseData("UpdateDeliveryStatusSO", JObject.FromObject(new { SalesOrderNo = "99999", DeliveryStatus = "Delivered" }), 2, "cannot be found").SetName("RefusedDeliveryStatusOfAnUnknownOrder");
            yield return new TestCaseData("TrackingScanUpdate", JObject.FromObject(new { InvoiceNumber = "99999" }), 2, "cannot be found").SetName("RefusedTrackingScanOfAnUnknownInvoice");
            yield return new TestCaseData("PostingInvoiceForParticularCustomer", InvoiceBody(Stamp(), i => i["customerCode"] = "NOPE"), 2, "Invalid BP code").SetName("RefusedInvoiceForAParticularCustomerUnknown");
            yield return new TestCaseData("PostingDraftInvoice", InvoiceBody(Stamp(), i => i["customerCode"] = "NOPE"), 2, "Invalid BP code").SetName("RefusedDraftInvoiceForAnUnknownCustomer");
            // An empty customer on a draft is refused with an invalid document number message
            // rather than an unknown BP.
            yield return new TestCaseData("PostingDraftInvoice", InvoiceBody(Stamp(), i => i["customerCode"] = ""), 2, "Invalid document Number").SetName("RefusedDraftInvoiceWithoutACustomer");
            // An unknown draft number is reported as a document without lines.
            yield return new TestCaseData("ConvertInvoiceFromDraft", JObject.FromObject(new { InvoiceNo = "99999" }), 2, "Invoice :Document without lines").SetName("RefusedConversionOfAnUnknownDraft");
            yield return new TestCaseData("PostingAPInvoice", InvoiceBody(Stamp(), i => i["VendorCode"] = "NOPE"), 2, "Invalid BP code").SetName("RefusedAPInvoiceForAnUnknownVendor");
            // Update refusals send the existing number with status C.
            yield return new TestCaseData("PostingDeliveryOrder", JObject.FromObject(Delivery(Stamp(), "6001", "C")), 2, "Status must be Open").SetName("RefusedUpdateOfAClosedDeliveryOrder");
            yield return new TestCaseData("PostingSalesReturn", JObject.FromObject(new { SRNumber = "3501", status = "C", SRDate = Day, customerCode = "C0002" }), 2, "Status must be Open").SetName("RefusedUpdateOfAClosedSalesReturn");
            // An unknown schedule number is refused when updating.
            yield return new TestCaseData("PostingScheduleCustomer", JObject.FromObject(Schedule("99999", "C0004", "Delta Cafe")), 2, "No matching records found").SetName("RefusedUpdateOfAnUnknownSchedule");
        }

        [TestCaseSource(nameof(Refused))]
        public void PostingsThatTheCodeRefuses(string controller, JObject body, int status, string error)
        {
            var answer = Api.Post(controller, body);

            Assert.AreEqual(status, (int)answer["StatusCode"], answer.ToString());
            // Refusals carry their text in ResponseData.Error, not in StatusMessage.
            StringAssert.Contains(error, (string)answer["ResponseData"]["Error"]);
        }
    }
}
