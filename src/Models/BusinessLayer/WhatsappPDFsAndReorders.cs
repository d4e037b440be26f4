/*
 * Turns ERP sales data into files and rows for a messaging client. Three methods open a DI API
 * company session, fill a Crystal Report from settings and request values, export it as a PDF to a
 * configured folder, and return the matching public URL in the shared _responseModel. The
 * remaining methods build HANA-style SQL text for one sales order, delivery or invoice, or for a
 * customer's list of them. Each hands that text to a new SqlConnectionData through the shared
 * _stringBuilder, sqlDataAccessLayer and Query fields. ExportFilePath guards the two
 * customer-keyed exports so a customer code cannot move the file out of its folder.
 */
using System;
using System.Linq;
using System.Web;
using CrystalDecisions.CrystalReports.Engine;
using System.Net.Http;
using DorvoTor.Models.DomainClasses;
using CrystalDecisions.Shared;
using System.IO;
using DorvoTor.Models.SqlConnections;
using DorvoTor.Models.LogTracker;
using System.Net.Mime;
using static DorvoTor.Models.LogTracker.ErrorLog;
using SAPbobsCOM;
using Newtonsoft.Json;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Configuration;
using Newtonsoft.Json.Linq;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Builds a customer statement PDF for a date range. It goes through connection check,
        /// settings lookup, report load and logon, parameters, export, then URL. Success returns a
        /// DownloadPDF with StatusCode 1. Any failure returns an InvoiceReturn holding the error
        /// text with StatusCode 2.
        /// </summary>
        public ResponseModel DownloadPDFCustomerStatementWhatsapp(PDFRequest model)
        {
            // The reply text from the connection attempt decides the branch below. It is also
            // returned as the error when it is not the expected success message.
            string strResponse = DIAPIConnectCompay();
            ReportDocument crystalReport = null;
            InvoiceReturn returnObject = new InvoiceReturn();

            // Only this exact string counts as connected. Any other wording, including a success
            // message with different text, goes to the failure branch.
            if (strResponse == "Company Connected Successfully")
            {
                try
                {
                    
                    DownloadPDF dPDF = new DownloadPDF();

                    string result = "";
                    string resultstring = "";
                    result = "FilePath";
                    resultstring = System.Configuration.ConfigurationSettings.AppSettings.Get(result);
                    System.IO.StreamWriter writer = null;


                    var CustomerCode = model.CustomerCode;
                    var fromdate = model.FromDate;
                    var todate = model.ToDate;
                    string reportpath = "";
                    string reportResult = "";
                    reportpath = "CrystalReportPath_CustomerStatementWhatsapp";//tag name
                    reportResult = System.Configuration.ConfigurationSettings.AppSettings.Get(reportpath);

                    //Database Credentials
                    string str2 = "SAPConnect";
                    // SAPConnect is read as a semicolon-separated list. Index 4 and 5, the fifth
                    // and sixth fields, are used as the report database user and password. With
                    // fewer than six fields the indexing throws, and the catch below turns that
                    // into a Failed response.
                    string str3 = System.Configuration.ConfigurationSettings.AppSettings.Get(str2);
                    string[] strsplit = str3.Split(';');
                    string UserID = strsplit[4].ToString();
                    string Password = strsplit[5].ToString();

                    //pdf method
                    crystalReport = new ReportDocument();
                    // The .rpt path comes from the CrystalReportPath_CustomerStatementWhatsapp
                    // setting. A missing or wrong path makes Load throw into the catch.
                    crystalReport.Load(reportResult);
                    
                    // Logon must be applied after Load, because it acts on the report's own data
                    // connections.
                    crystalReport.SetDatabaseLogon(UserID, Password);
                    string p1 = "CrystalReportExportPathCS";
                    string p2 = System.Configuration.ConfigurationSettings.AppSettings.Get(p1);
                    string q1 = "pdfURLCS";
                    string q2 = System.Configuration.ConfigurationSettings.AppSettings.Get(q1);

                    // The first argument is the report parameter's name, matched literally against
                    // the .rpt. It receives the customer code.
                    crystalReport.SetParameterValue(("Select CardCode,CardName from OCRD"), CustomerCode);
                    // Both dates must be exactly eight digits in year, month, day order. Anything
                    // else, or null, throws FormatException and yields a Failed response.
                    DateTime fromdat = DateTime.ParseExact(fromdate, "yyyyMMdd", null);
                    DateTime todat = DateTime.ParseExact(todate, "yyyyMMdd", null);
                    crystalReport.SetParameterValue("FromDate@", fromdat);
                    crystalReport.SetParameterValue("ToDate@", todat);

                    // For pdf
                    String errorLog;
                    errorLog = p2;
                    // The export folder is created on demand, so the first export after deployment
                    // does not fail on a missing directory.
                    if (!Directory.Exists(errorLog))
                    {
                        Directory.CreateDirectory(errorLog);
                    }
                    // The file name uses only the customer code. A later statement for the same
                    // customer replaces the earlier file, and code C001 gives
                    // ReportCustomerStatement_C001.pdf.
                    crystalReport.ExportToDisk(ExportFormatType.PortableDocFormat, ExportFilePath(p2, "ReportCustomerStatement_" + CustomerCode + ".pdf"));
                    // The URL prefix comes from the pdfURLCS setting and is joined to the same
                    // file name. The prefix must point at the folder the file was written to.
                    dPDF.PdfURL = q2 + "ReportCustomerStatement_" + CustomerCode + ".pdf";

                    // The result goes into the shared _responseModel field, which the method also
                    // returns. The company connection is left open on this path.
                    _responseModel.ResponseData = dPDF;
                    _responseModel.StatusCode = 1;
                    _responseModel.StatusMessage = StatusCodes.Success.ToString();


                }
                catch (Exception ex)
                {
                    // Failure paths disconnect the company session only if it is still connected.
                    // This avoids calling Disconnect on a closed session.
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }

                    // The full exception text, including the stack trace, goes back to the caller
                    // in InvoiceReturn.Error.
                    returnObject.Error = ex.ToString();

                    _responseModel.ResponseData = returnObject;
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();

                }
                finally
                {
                    // Runs on success and failure alike. It releases the report engine's resources
                    // only when a ReportDocument was actually created.
                    if (crystalReport != null)
                    {
                        crystalReport.Close();
                        crystalReport.Dispose();
                    }
                }

            }
            else
            {
                // The connection attempt did not report success, so the same cleanup and Failed
                // response as the catch are produced. The connection message is used as the error.
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }

                returnObject.Error = strResponse.ToString();

                _responseModel.ResponseData = returnObject;
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }

            return _responseModel;
        }

        /// <summary>
        /// Produces a statement up to a single end date, using the same flow as the range statement
        /// above. It uses its own report, folder (CrystalReportExportPathCOS) and URL prefix
        /// (pdfURLCOS) settings. FromDate is read from the request but not passed to the report.
        /// </summary>
        public ResponseModel DownloadPDFCustomerStatementToDateWhatsapp(PDFRequest model)
        {
            string strResponse = DIAPIConnectCompay();
            ReportDocument crystalReport = null;
            InvoiceReturn returnObject = new InvoiceReturn();

            if (strResponse == "Company Connected Successfully")
            {
                try
                {
                    DownloadPDF dPDF = new DownloadPDF();

                    string result = "";
                    string resultstring = "";
                    result = "FilePath";
                    resultstring = System.Configuration.ConfigurationSettings.AppSettings.Get(result);
                    System.IO.StreamWriter writer = null;


                    var CustomerCode = model.CustomerCode;
                    var fromdate = model.FromDate;
                    var todate = model.ToDate;


                    string reportpath = "";
                    string reportResult = "";
                    reportpath = "CrystalReportPath_CustomerStatementToDateWhatsapp";//tag name
                    reportResult = System.Configuration.ConfigurationSettings.AppSettings.Get(reportpath);

                    //Database Credentials
                    string str2 = "SAPConnect";
                    string str3 = System.Configuration.ConfigurationSettings.AppSettings.Get(str2);
                    string[] strsplit = str3.Split(';');
                    string UserID = strsplit[4].ToString();
                    string Password = strsplit[5].ToString();

                    //pdf method
                    crystalReport = new ReportDocument();
                    crystalReport.Load(reportResult);
                    
                    crystalReport.SetDatabaseLogon(UserID, Password);
                    
                    string p1 = "CrystalReportExportPathCOS";
                    string p2 = System.Configuration.ConfigurationSettings.AppSettings.Get(p1);
                    string q1 = "pdfURLCOS";
                    string q2 = System.Configuration.ConfigurationSettings.AppSettings.Get(q1);

                    // Only ToDate is parsed, so only it must be in yyyyMMdd form here.
                    DateTime todat = DateTime.ParseExact(todate, "yyyyMMdd", null);
                    crystalReport.SetParameterValue("ToDate@", todat);

                    // The parameter name is the literal text defined in this report, so it must
                    // stay identical to the .rpt for SetParameterValue to find it.
                    crystalReport.SetParameterValue(("cus@ \"CardCode\",\"CardName\" from ocrd where \"CardType\" = 'C'"), CustomerCode);

                    // For pdf
                    String errorLog;
                    errorLog = p2;
                    if (!Directory.Exists(errorLog))
                    {
                        Directory.CreateDirectory(errorLog);
                    }
                    // The name prefix ReportCustomerStatementToDate_ keeps these files apart from
                    // the range statements, even if both settings point at one folder.
                    crystalReport.ExportToDisk(ExportFormatType.PortableDocFormat, ExportFilePath(p2, "ReportCustomerStatementToDate_" + CustomerCode + ".pdf"));
                    dPDF.PdfURL = q2 + "ReportCustomerStatementToDate_" + CustomerCode + ".pdf";

                    _responseModel.ResponseData = dPDF;
                    _responseModel.StatusCode = 1;
                    _responseModel.StatusMessage = StatusCodes.Success.ToString();

                }
                catch (Exception ex)
                {
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }

                    returnObject.Error = ex.ToString();

                    _responseModel.ResponseData = returnObject;
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();

                }
                finally
                {
                    if (crystalReport != null)
                    {
                        crystalReport.Close();
                        crystalReport.Dispose();
                    }
                }

            }
            else
            {
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }

                returnObject.Error = strResponse.ToString();

                _responseModel.ResponseData = returnObject;
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }

            return _responseModel;
        }

        /// <summary>
        /// Builds the sales-order-by-employee PDF for a date range and one sales employee. Its
        /// files are named by timestamp instead of by customer and are written without the
        /// ExportFilePath check.
        /// </summary>
        public ResponseModel EmployeeWiseSalesOrderReportWhatsapp(PDFRequest model)
        {
            string strResponse = DIAPIConnectCompay();
            ReportDocument crystalReport = null;
            InvoiceReturn returnObject = new InvoiceReturn();

            if (strResponse == "Company Connected Successfully")
            {
                try
                {
                    
                    DownloadPDF dPDF = new DownloadPDF();

                    string result = "";
                    string resultstring = "";
                    result = "FilePath";
                    resultstring = System.Configuration.ConfigurationSettings.AppSettings.Get(result);
                    System.IO.StreamWriter writer = null;


                    var user = model.User;
                    var fromdate = model.FromDate;
                    var todate = model.ToDate;
                    string reportpath = "";
                    string reportResult = "";
                    // This report's parameters are named FromDate, ToDate and SalesEmp, without
                    // the @ suffix the statement reports use.
                    reportpath = "CrystalReportPath_EmployeeWiseSalesOrderWhatsapp";//tag name
                    reportResult = System.Configuration.ConfigurationSettings.AppSettings.Get(reportpath);

                    //Database Credentials
                    string str2 = "SAPConnect";
                    string str3 = System.Configuration.ConfigurationSettings.AppSettings.Get(str2);
                    string[] strsplit = str3.Split(';');
                    string UserID = strsplit[4].ToString();
                    string Password = strsplit[5].ToString();

                    //pdf method
                    crystalReport = new ReportDocument();
                    crystalReport.Load(reportResult);
                    
                    crystalReport.SetDatabaseLogon(UserID, Password);
                    // The export folder (CrystalReportExportPathSO) and URL prefix (pdfURL) must
                    // refer to the same location so the returned link resolves.
                    string p1 = "CrystalReportExportPathSO";
                    string p2 = System.Configuration.ConfigurationSettings.AppSettings.Get(p1);
                    string q1 = "pdfURL";
                    string q2 = System.Configuration.ConfigurationSettings.AppSettings.Get(q1);
                    
                    DateTime fromdat = DateTime.ParseExact(fromdate, "yyyyMMdd", null);
                    DateTime todat = DateTime.ParseExact(todate, "yyyyMMdd", null);
                    crystalReport.SetParameterValue("FromDate", fromdat);
                    crystalReport.SetParameterValue("ToDate", todat);
                    string codes = "";
                    // SalesEmp receives a quoted literal. User E01 becomes 'E01' after passing
                    // through EscapeSqlLiteral.
                    if(!string.IsNullOrEmpty(user))
                    {
                        codes = "'" + EscapeSqlLiteral(user) + "'";
                    }
                    else
                    {
                        // A null or empty user still sends two quote characters, never an empty
                        // string, so the report always gets a quoted value.
                        codes = "''";
                    }
                    crystalReport.SetParameterValue("SalesEmp", codes);
                    var dateandtime = DateTime.Now;
                    // The stamp has second resolution, for example 14 digits such as
                    // yyyyMMddHHmmss. Two requests in the same second produce the same file name.
                    var time = dateandtime.ToString("yyyyMMddHHmmss");
                    // For pdf
                    String errorLog;
                    errorLog = p2;
                    if (!Directory.Exists(errorLog))
                    {
                        Directory.CreateDirectory(errorLog);
                    }
                    // The folder setting is joined directly to the file name, so it needs a
                    // trailing separator for the file to land inside the folder.
                    crystalReport.ExportToDisk(ExportFormatType.PortableDocFormat, p2 + "ReportEmployeeWiseSalesorder_" + time + ".pdf");
                    dPDF.PdfURL = q2 + "ReportEmployeeWiseSalesorder_" + time + ".pdf";

                    _responseModel.ResponseData = dPDF;
                    _responseModel.StatusCode = 1;
                    _responseModel.StatusMessage = StatusCodes.Success.ToString();

                }
                catch (Exception ex)
                {
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }

                    returnObject.Error = ex.ToString();

                    _responseModel.ResponseData = returnObject;
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();

                }
                finally
                {
                    if (crystalReport != null)
                    {
                        crystalReport.Close();
                        crystalReport.Dispose();
                    }
                }

            }
            else
            {
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }

                returnObject.Error = strResponse.ToString();

                _responseModel.ResponseData = returnObject;
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }

            return _responseModel;
        }
        /// <summary>
        /// Fetches one sales order by its document number for a reorder. It returns header totals,
        /// tax, currency, series-prefixed number and signature fields through
        /// sqlDataAccessLayer.responseData.
        /// </summary>
        public ResponseModel ReOrderSO(SalesOrder model)
        {
            try
            {
                // Replaces the shared _responseModel, but the value returned comes from
                // responseData, not this object.
                _responseModel = new ResponseModel();
                string strResponse = "";


                // An empty number is turned into "%" before it is placed in the query. A null
                // number is left unchanged.
                if (model.SalesOrderNo == "")
                {
                    model.SalesOrderNo = "%";
                }

                // BalanceAmount is DocTotal minus PaidToDate, so 1000 total with 400 paid gives
                // 600. SubTotal adds the discount back to the net of tax: 1070 - 70 + 50 = 1050.
                // TaxType maps the customer's ECVatGroup IN, EX and ZR to I, E and Z, and anything
                // else to an empty string. SignFlag is Y when U_Signature is non-empty. The
                // ObjectCode filter keeps only the series row for this document type, which is
                // what SONumber is built from.
                _stringBuilder.Append("SELECT T0.\"DocEntry\", T0.\"CardCode\" as CustomerCode, T0.\"CardName\" as CustomerName, T0.\"DocNum\" as Code, CONCAT(T8.\"SeriesName\",CONCAT('-',T0.\"DocNum\")) as SONumber, T0.\"DocStatus\" as SOStatus, REPLACE(TO_VARCHAR(T0.\"DocDate\", 'DD/MM/YYYY'), '-', '') as SODate, T0.\"DocTotal\" as NetTotal, (\"DocTotal\" - \"PaidToDate\") as BalanceAmount,  T0.\"DiscSum\" as TotalDiscount, T0.\"PaidToDate\" as PaidAmount, T0.\"CntctCode\" as ContactPersonCode, T0.\"CreateDate\", T0.\"UpdateDate\", T0.\"Comments\" as Remark, T0.\"DocTotalFC\" as FDocTotal, T0.\"VatSumFC\" as FTaxAmount, T0.\"PaidToDate\" as ReceivedAmount, T0.\"DocTotal\" as Total, T0.\"DocTotalFC\" as FTotal, T0.\"DiscSum\" as ITotalDiscount, T0.\"VatSum\" as TaxTotal, T0.\"PaidToDate\" as IPaidAmount, T0.\"CreateDate\", T0.\"UpdateDate\", T0.\"DocCur\" as CurrencyCode, T5.\"CurrName\" as CurrencyName, (Select top 1 \"CompnyName\" from OADM) as CompanyCode, T0.\"VatPercent\" as TaxPercentage, T0.\"DiscPrcnt\" as DiscountPercentage,T0.\"DocTotal\", T0.\"DocRate\",((T0.\"DocTotal\" - T0.\"VatSum\") + T0.\"DiscSum\") as SubTotal, IFNULL((Case when T6.\"ECVatGroup\" = 'IN' then 'I' when T6.\"ECVatGroup\" = 'EX' then 'E' when T6.\"ECVatGroup\" = 'ZR' then 'Z' end),'') as TaxType, T6.\"ECVatGroup\" as TaxCode,T7.\"Rate\" as TaxPerc, T0.\"DiscSum\" as BillDiscount, (Case when CAST(T0.\"U_Signature\" AS VARCHAR) NOT IN ('') then 'Y' else 'N' end) as SignFlag, IFNULL(T0.\"U_Signature\",'') as Signature FROM \"ORDR\"  T0 LEFT JOIN \"OCRN\"  T5 ON T0.\"DocCur\" = T5.\"CurrCode\"  LEFT JOIN OCRD T6 ON T0.\"CardCode\" = T6.\"CardCode\" LEFT JOIN OVTG T7 ON T6.\"ECVatGroup\" = T7.\"Code\" LEFT JOIN NNM1 T8 ON T8.\"Series\" = T0.\"Series\" Where T0.\"DocNum\" = '" + EscapeSqlLiteral(model.SalesOrderNo) + "' and T8.\"ObjectCode\" = '17' ORDER BY T0.\"DocNum\" DESC");
                
                // A fresh data-access object receives the complete query text each call.
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();

                // The same text is kept in the shared Query field, where other members of the
                // class can read it.
                Query = _stringBuilder.ToString();



            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());

            }
            // If building the query throws, the error is only logged and execution still reaches
            // this return.
            return sqlDataAccessLayer.responseData("GetSalesOrderDetails");
        }

        /// <summary>
        /// Fetches one delivery by document number with the same columns as the sales order lookup.
        /// It adds AttachmentEntry, and DO-named number, status and date columns.
        /// </summary>
        public ResponseModel ReOrderDO(DeliveryOrder model)
        {



            try
            {
                _responseModel = new ResponseModel();
                string strResponse = "";


                // An empty delivery number is replaced by "%" before it is placed in the query.
                if (model.DeliveryOrderNo == "")
                {
                    model.DeliveryOrderNo = "%";
                }

                // Same derived columns as the sales order query: BalanceAmount, SubTotal, TaxType
                // and SignFlag. The ObjectCode filter limits the series join to the delivery
                // series, and rows are ordered by DocEntry.
                _stringBuilder.Append("SELECT T0.\"DocEntry\", T0.\"CardCode\" as CustomerCode, T0.\"CardName\" as CustomerName, T0.\"DocNum\" as Code, CONCAT(T8.\"SeriesName\",CONCAT('-',T0.\"DocNum\")) as DONumber, T0.\"DocStatus\" as DOStatus, REPLACE(TO_VARCHAR(T0.\"DocDate\", 'DD/MM/YYYY'), '-', '') as DODate, T0.\"DocTotal\" as NetTotal, (\"DocTotal\" - \"PaidToDate\") as BalanceAmount,  T0.\"DiscSum\" as TotalDiscount, T0.\"PaidToDate\" as PaidAmount, T0.\"CntctCode\" as ContactPersonCode, T0.\"CreateDate\", T0.\"UpdateDate\", T0.\"Comments\" as Remark, T0.\"DocTotalFC\" as FDocTotal, T0.\"VatSumFC\" as FTaxAmount, T0.\"PaidToDate\" as ReceivedAmount, T0.\"DocTotal\" as Total, T0.\"DocTotalFC\" as FTotal, T0.\"DiscSum\" as ITotalDiscount, T0.\"VatSum\" as TaxTotal, T0.\"PaidToDate\" as IPaidAmount, T0.\"CreateDate\", T0.\"UpdateDate\", T0.\"DocCur\" as CurrencyCode, T5.\"CurrName\" as CurrencyName, (Select top 1 \"CompnyName\" from OADM) as CompanyCode, T0.\"VatPercent\" as TaxPercentage, T0.\"DiscPrcnt\" as DiscountPercentage,T0.\"DocTotal\", T0.\"DocRate\",((T0.\"DocTotal\" - T0.\"VatSum\") + T0.\"DiscSum\") as SubTotal, IFNULL((Case when T6.\"ECVatGroup\" = 'IN' then 'I' when T6.\"ECVatGroup\" = 'EX' then 'E' when T6.\"ECVatGroup\" = 'ZR' then 'Z' end),'') as TaxType, T6.\"ECVatGroup\" as TaxCode,T7.\"Rate\" as TaxPerc, T0.\"DiscSum\" as BillDiscount, (Case when CAST(T0.\"U_Signature\" AS VARCHAR) NOT IN ('') then 'Y' else 'N' end) as SignFlag, IFNULL(T0.\"U_Signature\",'') as Signature, T0.\"AtcEntry\" as AttachmentEntry FROM \"ODLN\"  T0 LEFT JOIN \"OCRN\"  T5 ON T0.\"DocCur\" = T5.\"CurrCode\"  LEFT JOIN OCRD T6 ON T0.\"CardCode\" = T6.\"CardCode\" LEFT JOIN OVTG T7 ON T6.\"ECVatGroup\" = T7.\"Code\" LEFT JOIN NNM1 T8 ON T0.\"Series\" = T8.\"Series\"  WHERE T8.\"ObjectCode\" = '15' and T0.\"DocNum\" = '" + EscapeSqlLiteral(model.DeliveryOrderNo) + "' ORDER BY T0.\"DocEntry\" DESC");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();

                Query = _stringBuilder.ToString();



            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());

            }

            // The label passed to responseData differs per method and is the only thing that
            // distinguishes how this result is handed back.
            return sqlDataAccessLayer.responseData("DeliveryOrderDetails");

        }

        /// <summary>
        /// Fetches one non-cancelled invoice by document number. It includes the customer's
        /// U_AllowFOC flag, defaulting to No, and the attachment entry.
        /// </summary>
        public ResponseModel ReInvoice(Invoice model)
        {



            try
            {
                _responseModel = new ResponseModel();

                string strResponse = "";


                // An empty invoice number is replaced by "%" before use.
                if (model.InvoiceNo == "")
                {
                    model.InvoiceNo = "%";
                }

                // InvoiceNumber prefers the customer reference NumAtCard when it is non-empty.
                // Otherwise it falls back to the series name and number, such as INV-125.
                // InvoiceDate prefers U_OldInvDate over DocDate when the former is set. Cancelled
                // invoices are excluded by CANCELED = 'N'.
                _stringBuilder.Append("SELECT T0.\"DocEntry\", T0.\"CardCode\" as CustomerCode, T0.\"CardName\" as CustomerName,  IFNULL(T6.\"U_AllowFOC\", 'No') AS AllowFOC, (Case when T0.\"NumAtCard\" NOT IN ('') then T0.\"NumAtCard\" else CONCAT(T8.\"SeriesName\",CONCAT('-',T0.\"DocNum\")) end) as InvoiceNumber, T0.\"DocStatus\" as InvoiceStatus, (Case when T0.\"U_OldInvDate\" IS NOT NULL then REPLACE(TO_VARCHAR(T0.\"U_OldInvDate\", 'DD/MM/YYYY'), '-', '') else REPLACE(TO_VARCHAR(T0.\"DocDate\", 'DD/MM/YYYY'), '-', '') end) as InvoiceDate, T0.\"DocTotal\" as NetTotal, (\"DocTotal\" - \"PaidToDate\") as BalanceAmount,  T0.\"DiscSum\" as TotalDiscount, T0.\"PaidToDate\" as PaidAmount, T0.\"CntctCode\" as ContactPersonCode, T0.\"CreateDate\", T0.\"UpdateDate\", T0.\"Comments\" as Remark, T0.\"DocTotalFC\" as FDocTotal, T0.\"VatSumFC\" as FTaxAmount, T0.\"PaidToDate\" as ReceivedAmount, T0.\"DocTotal\" as Total, T0.\"DocTotalFC\" as FTotal, T0.\"DiscSum\" as ITotalDiscount, T0.\"VatSum\" as TaxTotal, T0.\"PaidToDate\" as IPaidAmount, T0.\"CreateDate\", T0.\"UpdateDate\", T0.\"DocCur\" as CurrencyCode, T5.\"CurrName\" as CurrencyName, (Select top 1 \"CompnyName\" from OADM) as CompanyCode, T0.\"DocTotal\", T0.\"DocRate\",((T0.\"DocTotal\" - T0.\"VatSum\") + T0.\"DiscSum\") as SubTotal, IFNULL((Case when T6.\"ECVatGroup\" = 'IN' then 'I' when T6.\"ECVatGroup\" = 'EX' then 'E' when T6.\"ECVatGroup\" = 'ZR' then 'Z' end),'') as TaxType, T6.\"ECVatGroup\" as TaxCode, T7.\"Rate\" as TaxPerc, T0.\"DiscSum\" as BillDiscount, T0.\"AtcEntry\" as AttachmentEntry FROM \"OINV\"  T0 LEFT JOIN \"OCRN\"  T5 ON T0.\"DocCur\" = T5.\"CurrCode\" LEFT JOIN OCRD T6 ON T0.\"CardCode\" = T6.\"CardCode\" LEFT JOIN OVTG T7 ON T6.\"ECVatGroup\" = T7.\"Code\" LEFT JOIN NNM1 T8 ON T0.\"Series\" = T8.\"Series\" Where T0.CANCELED = 'N' and T0.\"DocNum\" = '" + EscapeSqlLiteral(model.InvoiceNo) + "' and T8.\"ObjectCode\" = '13' ");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();

                Query = _stringBuilder.ToString();



            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());

            }
            return sqlDataAccessLayer.responseData("GetInvoiceDetails");
        }

        /// <summary>
        /// Lists a customer's non-cancelled invoices, newest DocEntry first, with dates rendered as
        /// text.
        /// </summary>
        public ResponseModel ReInvoiceList(Customer model)
        {
            try
            {
                _responseModel = new ResponseModel();


                string strResponse = "";


                string customercode;
                // An empty customer code becomes "%". With the LIKE filter below, that matches
                // every customer's invoices.
                if (model.CustomerCode != "")
                {
                    customercode = model.CustomerCode;
                }
                else
                {
                    customercode = "%";
                }


                // LIKE also treats any % or _ inside a supplied customer code as a pattern
                // character. The date columns use the same DD/MM/YYYY rendering as the
                // single-invoice query.
                _stringBuilder.Append("SELECT T0.\"CardCode\" as CustomerCode, T0.\"CardName\" as CustomerName, T0.\"DocNum\" as Code, (Case when T0.\"NumAtCard\" NOT IN ('') then T0.\"NumAtCard\" else CONCAT(T8.\"SeriesName\",CONCAT('-',T0.\"DocNum\")) end) as InvoiceNumber, T0.\"DocStatus\" as InvoiceStatus, (Case when T0.\"U_OldInvDate\" IS NOT NULL then REPLACE(TO_VARCHAR(T0.\"U_OldInvDate\", 'DD/MM/YYYY'), '-', '') else REPLACE(TO_VARCHAR(T0.\"DocDate\", 'DD/MM/YYYY'), '-', '') end) as InvoiceDate, T0.\"DocTotal\" as NetTotal, (\"DocTotal\" - \"PaidToDate\") as Balance,  T0.\"DiscSum\" as TotalDiscount, T0.\"PaidToDate\" as PaidAmount, T0.\"CntctCode\" as ContactPersonCode, REPLACE(TO_VARCHAR(T0.\"CreateDate\", 'DD/MM/YYYY'), '-', '') as CreateDate, REPLACE(TO_VARCHAR(T0.\"UpdateDate\", 'DD/MM/YYYY'), '-', '') as UpdateDate, T0.\"Comments\" as Remark FROM OINV T0 LEFT JOIN NNM1 T8 ON T0.\"Series\" = T8.\"Series\" WHERE T8.\"ObjectCode\" = '13' and T0.CANCELED = 'N' and T0.\"CardCode\" like '" + EscapeSqlLiteral(customercode) + "' ORDER BY T0.\"DocEntry\" DESC ");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();

                Query = _stringBuilder.ToString();



            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());

            }
            return sqlDataAccessLayer.responseData("InvoiceList");
            

        }


        /// <summary>
        /// Lists a customer's non-cancelled sales orders, ordered by DocNum descending, with the
        /// series-prefixed SONumber.
        /// </summary>
        public ResponseModel ReOrderSOList(Customer model)
        {



            try
            {
                _responseModel = new ResponseModel();

                string strResponse = "";


                string customercode;
                // An empty customer code becomes "%", so the LIKE filter returns orders for all
                // customers.
                if (model.CustomerCode != "")
                {
                    customercode = model.CustomerCode;
                }
                else
                {
                    customercode = "%";
                }


                // The series table is aliased T1 here rather than T8. Its ObjectCode filter
                // restricts the join to sales order series.
                _stringBuilder.Append("SELECT T0.\"CardCode\" as CustomerCode, T0.\"CardName\" as CustomerName, T0.\"DocNum\" as Code, CONCAT(T1.\"SeriesName\",CONCAT('-',T0.\"DocNum\")) as SONumber, T0.\"DocStatus\" as SOStatus, REPLACE(TO_VARCHAR(T0.\"DocDate\", 'DD/MM/YYYY'), '-', '') as SODate, T0.\"DocTotal\" as NetTotal, (\"DocTotal\" - \"PaidToDate\") as Balance,  T0.\"DiscSum\" as TotalDiscount, T0.\"PaidToDate\" as PaidAmount, T0.\"CntctCode\" as ContactPersonCode, REPLACE(TO_VARCHAR(T0.\"CreateDate\", 'DD/MM/YYYY'), '-', '') as CreateDate, REPLACE(TO_VARCHAR(T0.\"UpdateDate\", 'DD/MM/YYYY'), '-', '') as UpdateDate, T0.\"Comments\" as Remark FROM ORDR T0 LEFT JOIN NNM1 T1 ON T1.\"Series\" = T0.\"Series\" WHERE T0.CANCELED = 'N' and T1.\"ObjectCode\" = '17' and T0.\"CardCode\" like '" + EscapeSqlLiteral(customercode) + "' ORDER BY T0.\"DocNum\" DESC");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();

                Query = _stringBuilder.ToString();



            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());

            }
            return sqlDataAccessLayer.responseData("SalesOrderList");


        }


        /// <summary>
        /// Lists a customer's non-cancelled deliveries, ordered by DocNum descending, with the
        /// series-prefixed DONumber.
        /// </summary>
        public ResponseModel ReOrderDOList(Customer model)
        {



            try
            {
                _responseModel = new ResponseModel();

                string strResponse = "";


                string customercode;
                // An empty customer code becomes "%", so all customers' deliveries are listed.
                if (model.CustomerCode != "")
                {
                    customercode = model.CustomerCode;
                }
                else
                {
                    customercode = "%";
                }


                _stringBuilder.Append("SELECT T0.\"CardCode\" as CustomerCode, T0.\"CardName\" as CustomerName, T0.\"DocNum\" as Code, CONCAT(T8.\"SeriesName\",CONCAT('-',T0.\"DocNum\")) as DONumber, T0.\"DocStatus\" as DOStatus, REPLACE(TO_VARCHAR(T0.\"DocDate\", 'DD/MM/YYYY'), '-', '') as DODate, T0.\"DocTotal\" as NetTotal, (\"DocTotal\" - \"PaidToDate\") as Balance,  T0.\"DiscSum\" as TotalDiscount, T0.\"PaidToDate\" as PaidAmount, T0.\"CntctCode\" as ContactPersonCode, REPLACE(TO_VARCHAR(T0.\"CreateDate\", 'DD/MM/YYYY'), '-', '') as CreateDate, REPLACE(TO_VARCHAR(T0.\"UpdateDate\", 'DD/MM/YYYY'), '-', '') as UpdateDate, T0.\"Comments\" as Remark FROM ODLN T0 LEFT JOIN NNM1 T8 ON T0.\"Series\" = T8.\"Series\"  WHERE T8.\"ObjectCode\" = '15' and T0.CANCELED = 'N' and T0.\"CardCode\" like '" + EscapeSqlLiteral(customercode) + "' ORDER BY T0.\"DocNum\" DESC");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();

                Query = _stringBuilder.ToString();



            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());

            }
            return sqlDataAccessLayer.responseData("DeliveryList");

        }

        /// <summary>
        /// Joins folder and file name and throws ArgumentException if the result would not sit
        /// directly in that folder. This happens when the name contains path segments such as ..\
        /// taken from the customer code.
        /// </summary>
        private static string ExportFilePath(string folder, string fileName)
        {
            // Appending _ gives a dummy file inside the folder, so GetDirectoryName yields the
            // folder itself. D:\Exports\ becomes D:\Exports\_ and then D:\Exports.
            string expectedDir = Path.GetDirectoryName(Path.GetFullPath(folder + "_"));
            string target = folder + fileName;
            string actualDir = Path.GetDirectoryName(Path.GetFullPath(target));
            // D:\Exports\ReportCustomerStatement_C001.pdf resolves to D:\Exports and passes. A
            // code of ..\x resolves to D:\ and is rejected. The comparison ignores case.
            if (!string.Equals(actualDir, expectedDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Invalid export file name: " + fileName);
            }
            // The joined path, not the normalised full path, is returned, so the caller exports to
            // exactly the string that was checked.
            return target;
        }


    }



}
