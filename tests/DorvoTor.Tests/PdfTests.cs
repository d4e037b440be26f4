/*
 * Asks each PDF download controller for a document or report, downloads the PdfURL it answers, and
 * checks that the PDF names the expected report file and carries the expected parameter values as
 * text. FetchPdf does the posting, the status 1 check and the download for the two table-driven
 * tests, while a third test checks that names which would leave the export folder answer status 2.
 */
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using System.Text;

namespace DorvoTor.Tests
{
    // The PDF downloads: each answers the URL of a PDF exported by the report named in Web.config, fed with the request.
    public class PdfTests
    {
        /// <summary>
        /// The bytes are read as ASCII so that the report name and parameters, written as plain
        /// text in the PDF, can be found with string checks; the %PDF- header shows that a PDF came
        /// back and not some other content.
        /// </summary>
        static string FetchPdf(string controller, string body)
        {
            var answer = Api.Post(controller, JObject.Parse(body));
            Assert.AreEqual(1, (int)answer["StatusCode"], answer.ToString());
            var pdf = Encoding.ASCII.GetString(Api.Download((string)answer["ResponseData"]["PdfURL"]));
            StringAssert.StartsWith("%PDF-", pdf);
            return pdf;
        }

        // The report of one document, given the DocEntry of the document with the number asked for and its object type.
        [TestCase("DownloadPDFSalesQuotation", "DocNo", "4001", "SalesQuotation.rpt", 1, 23)]
        [TestCase("DownloadPDFSalesOrder", "SONo", "5002", "SalesOrder.rpt", 2, 17)]
        [TestCase("DownloadPDFDeliveryOrder", "DocNo", "6001", "DeliveryOrder.rpt", 1, 15)]
        [TestCase("DownloadPDFInvoice", "InvoiceNo", "1003", "Invoice.rpt", 3, 13)]
        [TestCase("DownloadPDFReceipt", "ReceiptNo", "7002", "Receipt.rpt", 7002, 24)]
        [TestCase("DownloadPDFSalesReturn", "SalesReturnNo", "3501", "SalesReturn.rpt", 1, 16)]
        public void DocumentPdfIsTheReportOfTheDocumentWithThatNumber(string controller, string field, string number, string report, int docEntry, int objectId)
        {
            // The body holds one field, named per case, carrying the document number.
            var pdf = FetchPdf(controller, new JObject { [field] = number }.ToString());

            StringAssert.Contains("(Report: " + report + ")", pdf);
            // DocKey@ gets the DocEntry, not the number asked for: invoice 1003 resolves to
            // DocEntry 3, as in the driver notification test, while receipt 7002 keeps 7002.
            // OBJECTID@ gets the case's object type.
            StringAssert.Contains("(Parameter DocKey@ = " + docEntry + ")", pdf);
            StringAssert.Contains("(Parameter OBJECTID@ = " + objectId + ")", pdf);
        }

        // The reports over a period: the request's customer, user, dates and status reach the report's parameters.
        [TestCase("DownloadPDFCustomerStatement", "{CustomerCode:'C0001',FromDate:'20250101',ToDate:'20250131'}",
            "CustomerStatement.rpt", "@fromdate = 20250101")]
        [TestCase("DownloadPDFInvoiceSummary", "{CustomerName:'Alpha Mart',FromDate:'20250201',ToDate:'20250228'}",
            "InvoiceSummary.rpt", "@SELECT CARDNAME FROM OCRD = Alpha Mart|FromDate = 20250201|ToDate = 20250228")]
        [TestCase("DownloadPDFReceiptDetails", "{User:'sales1',CustomerName:'Beta Foods',FromDate:'20250301',ToDate:'20250331'}",
            "ReceiptDetails.rpt", "DocKey@ = sales1|@Select * from OCRD = Beta Foods|FromDate = 20250301|ToDate = 20250331")]
        [TestCase("DownloadPDFReceiptSummary", "{CustomerName:'Gamma Retail',FromDate:'20250401',ToDate:'20250430'}",
            "ReceiptSummary.rpt", "@Select * from OCRD = Gamma Retail|FromDate = 20250401|ToDate = 20250430")]
        [TestCase("DownloadPDFSettlementReport", "{User:'manager',FromDate:'20250505'}",
            "SettlementReport.rpt", "@fromdate = 20250505")]
        [TestCase("DownloadPDFCustomerStatementToDateWhatsapp", "{CustomerCode:'C0002',ToDate:'20250615'}",
            "CustomerStatementToDate.rpt", "ToDate@ = 2025-06-15|cus@ \"CardCode\",\"CardName\" from ocrd where \"CardType\" = 'C' = C0002")]
        [TestCase("DownloadPDFCustomerStatementWhatsapp", "{CustomerCode:'C0003',FromDate:'20250701',ToDate:'20250731'}",
            "CustomerStatement.rpt", "Select CardCode,CardName from OCRD = C0003|FromDate@ = 2025-07-01|ToDate@ = 2025-07-31")]
        [TestCase("DownloadPDFInvoiceByProduct", "{User:'manager',CustomerCode:'C0001',Warehouse:'HO',FromDate:'20250801',ToDate:'20250831',Status:'Open'}",
            "InvoiceByProduct.rpt", "DocKey@ = Open")]
        [TestCase("EmployeeWiseSalesOrderReportWhatsapp", "{User:'sales1',FromDate:'20250901',ToDate:'20250930'}",
            "EmployeeWiseSalesOrder.rpt", "FromDate = 2025-09-01|ToDate = 2025-09-30|SalesEmp = 'sales1'")]
        public void ReportPdfCarriesTheRequestIntoItsParameters(string controller, string body, string report, string parameters)
        {
            // Dates arrive as yyyyMMdd; some reports get them as given while others, such as the
            // WhatsApp statements, get yyyy-MM-dd, so 20250615 becomes 2025-06-15.
            var pdf = FetchPdf(controller, body);

            StringAssert.Contains("(Report: " + report + ")", pdf);
            // Expected parameters are joined by '|' in the case, and each must appear on its own
            // as (Parameter name = value).
            foreach (var parameter in parameters.Split('|'))
                StringAssert.Contains("(Parameter " + parameter + ")", pdf);
        }

        // A name from the request that would lead the PDF out of the export folder is refused.
        [TestCase("DownloadPDFInvoice", "{InvoiceNo:'1002/x'}", "Invalid document number.")]
        [TestCase("DownloadPDFCustomerStatementWhatsapp", "{CustomerCode:'../C0001',FromDate:'20250101',ToDate:'20250131'}",
            "Invalid export file name")]
        public void PdfNamedOutsideTheExportFolderIsRefused(string controller, string body, string error)
        {
            // An invoice number with a slash and a customer code starting with ../ are both
            // refused with status 2, each controller giving its own message.
            var answer = Api.Post(controller, JObject.Parse(body));

            Assert.AreEqual(2, (int)answer["StatusCode"]);
            StringAssert.Contains(error, (string)answer["ResponseData"]["Error"]);
        }
    }
}
