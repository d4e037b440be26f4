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
        static JObject Posted(string controller, object body)
        {
            var answer = Api.Post(controller, body);
            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            return answer;
        }

        static string Num(JObject answer) => (string)answer["ResponseData"]["DocNum"];

        [Test]
        public void DriverAssignmentPushesTheInvoiceToTheDriversDeviceAndRecordsIt()
        {
            var log = Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../../../src/HANA_WebAPI/Log/firebase-messages.log");
            int pushed = File.Exists(log) ? File.ReadAllLines(log).Length : 0;
            var lastId = Convert.ToInt32(Api.Scalar("SELECT MAX(\"id\") FROM \"notifications\""));

            Posted("DriverAssignmentNotification", new { InvoiceNo = "1003" });

            var push = JObject.Parse(File.ReadAllLines(log).Skip(pushed).Single(l => l.Contains("Order 1003 ")));
            Assert.AreEqual("device-driver1", (string)push["token"]);
            StringAssert.Contains("Instructions: Leave at the back door", (string)push["body"]);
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
            var answer = Posted("PostingInvoice_App", new
            {
                DBName = "DORVOTOR", Username = "manager", Password = "manager", CostCenterCodeAndName = "CC01|Beta Foods",
                invoiceNumber = "", invoiceDate = "20200115", netTotal = "21.80", CashAmnt = 21.80, BankTransferAmnt = 0.0,
                createUser = "sales1", remark = "app invoice",
                PostingInvoiceDetails = new[] { new { productCode = "I001", price = "21.80", taxCode = "EX", locationCode = "HO", itemDiscount = "0", uomCode = "PCS" } }
            });

            var inv = Api.Query("SELECT * FROM \"OINV\" WHERE \"DocNum\" = " + Num(answer)).Rows[0];
            Assert.AreEqual("C0002", inv["CardCode"]);
            Assert.AreEqual(3, Convert.ToInt32(inv["SlpCode"]));
            Assert.AreEqual(21.80m, Convert.ToDecimal(inv["DocTotal"]));
            var pay = Api.Query("SELECT R.\"CashSum\", R.\"CashAcct\", T.\"SumApplied\" FROM \"ORCT\" R JOIN \"RCT2\" T ON T.\"DocNum\" = R.\"DocNum\" "
                + "WHERE T.\"InvType\" = 13 AND T.\"DocEntry\" = " + inv["DocEntry"]).Rows[0];
            Assert.AreEqual(21.80m, Convert.ToDecimal(pay["CashSum"]));
            Assert.AreEqual(21.80m, Convert.ToDecimal(pay["SumApplied"]));
            Assert.AreEqual("100101", pay["CashAcct"]);
        }

        [Test]
        public void ServiceAPInvoiceIsPostedAndPaidInCash()
        {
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
            var paid = Api.Scalar("SELECT P.\"CashSum\" FROM \"OVPM\" P JOIN \"VPM2\" T ON T.\"DocNum\" = P.\"DocNum\" WHERE T.\"InvType\" = 18 AND T.\"DocEntry\" = " + inv["DocEntry"]);
            Assert.AreEqual(10.90m, Convert.ToDecimal(paid));
        }

        [Test]
        public void JournalEntryDebitsOneAccountAndCreditsTheOther()
        {
            var answer = Posted("PostingJournalEntries", new { JournalEntryNo = "", DebitAccount = "600102", CreditAccount = "100101", Amount = "7.35" });

            var lines = Api.Query("SELECT \"Account\", \"Debit\", \"Credit\" FROM \"JDT1\" WHERE \"TransId\" = " + Num(answer) + " ORDER BY \"Line_ID\"").Rows;
            Assert.AreEqual(2, lines.Count);
            Assert.AreEqual(new object[] { "600102", 7.35m, 0m }, new[] { lines[0][0], Convert.ToDecimal(lines[0][1]), Convert.ToDecimal(lines[0][2]) });
            Assert.AreEqual(new object[] { "100101", 0m, 7.35m }, new[] { lines[1][0], Convert.ToDecimal(lines[1][1]), Convert.ToDecimal(lines[1][2]) });
        }

        [Test]
        public void PickingAPickListPicksAllThatWasReleased()
        {
            var answer = Api.Post("PostingPickList", new { PickListNo = "1", SalesOrderNo = "", SODocStatus = "", PickListDate = "", PostingPickListDetails = new object[0] });

            Assert.AreNotEqual(2, (int)answer["StatusCode"], answer.ToString());
            Assert.AreEqual("Y", Api.Scalar("SELECT \"Status\" FROM \"OPKL\" WHERE \"AbsEntry\" = 1"));
            Assert.AreEqual(0, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM \"PKL1\" WHERE \"AbsEntry\" = 1 AND \"PickQtty\" <> \"RelQtty\"")));
        }

        static object Schedule(string no, string date, string area, string monday) => new
        {
            ScheduleCustomerNo = no, VanCode = "VAN1", DocDate = date,
            PostingScheduleCustomerDetails = new[] { new { CustomerCode = "C0004", CustomerName = "Delta Cafe", Area = area, Status = "Active",
                Monday = monday, Tuesday = "N", Wednesday = "N", Thursday = "Y", Friday = "N", Saturday = "N", Sunday = "N" } }
        };

        [Test]
        public void ScheduleOfAVanIsPostedAndThenReplacedByItsUpdate()
        {
            var entry = Num(Posted("PostingScheduleCustomer", Schedule("", "20200106", "North", "Y")));
            Assert.AreEqual("VAN1", Api.Scalar("SELECT \"U_VanCode\" FROM \"@OSCU\" WHERE \"DocEntry\" = " + entry));
            Assert.AreEqual("North|Y|Y", Api.Scalar("SELECT STRING_AGG(\"U_Area\" || '|' || \"U_Mon\" || '|' || \"U_Thu\", ',') FROM \"@SCU1\" WHERE \"DocEntry\" = " + entry));

            Posted("PostingScheduleCustomer", Schedule(entry, "20200113", "South", "N"));
            Assert.AreEqual(new DateTime(2020, 1, 13), Api.Scalar("SELECT \"U_DocDate\" FROM \"@OSCU\" WHERE \"DocEntry\" = " + entry));
            Assert.AreEqual("South|N|Y", Api.Scalar("SELECT STRING_AGG(\"U_Area\" || '|' || \"U_Mon\" || '|' || \"U_Thu\", ',') FROM \"@SCU1\" WHERE \"DocEntry\" = " + entry));
        }

        [TestCase("PostingInvoice_App", "{DBName:'DORVOTOR',Username:'manager',Password:'manager',CostCenterCodeAndName:'CC01|Beta Foods',invoiceNumber:'',invoiceDate:'20200115',netTotal:'30',CashAmnt:21.8,"
            + "BankTransferAmnt:0,createUser:'sales1',PostingInvoiceDetails:[]}", "Total Sales amount is not matching")]
        [TestCase("PostingPickList", "{PickListNo:'',SalesOrderNo:'5001',SODocStatus:'C',PostingPickListDetails:[]}", "Sales Order Status must be open")]
        [TestCase("DriverAssignmentNotification", "{InvoiceNo:'1004'}", "Device ID not found for this invoice")]
        [TestCase("PostingJournalEntries", "{JournalEntryNo:'',DebitAccount:'600102',CreditAccount:'100101',Amount:'seven'}", "Input string was not in a correct format")]
        public void PostingIsRefused(string controller, string body, string error)
        {
            var answer = Api.Post(controller, JObject.Parse(body));

            Assert.AreEqual(2, (int)answer["StatusCode"]);
            StringAssert.Contains(error, (string)answer["ResponseData"]["Error"]);
        }
    }
}
