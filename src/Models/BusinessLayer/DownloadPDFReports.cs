/*
 * Builds report PDFs through Crystal Reports. Each public method checks the company connection
 * returned by DIAPIConnectCompay, appends the request as JSON to a log file, and loads a report
 * template whose path comes from appSettings. It then logs the template on to the database with
 * values split out of the SAPConnect setting, fills report parameters from the request, exports a
 * PDF into the CrystalReportExportPath folder, and returns a link built from the pdfURL setting.
 * The methods differ mainly in the template key, the parameters they set, the log prefix and the
 * output file name. All of them fill and return the _responseModel member and read oCompany, both
 * of which belong to the partial BusinessLogic class.
 */
using DorvoTor.Models.DomainClasses;
using System;
using System.IO;
using System.Linq;
using System.Timers;
using System.Web;
using SAPbobsCOM;
using Newtonsoft.Json;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Produces the invoice-by-product PDF. On success it returns StatusCode 1 with a
        /// DownloadPDF whose PdfURL points at the exported file. On any failure it returns
        /// StatusCode 2 with an InvoiceReturn whose Error holds the connection text or the
        /// exception text. The same _responseModel object is filled on every path, so callers get
        /// whatever that member held, overwritten in ResponseData, StatusCode and StatusMessage.
        /// </summary>
        public ResponseModel DownloadPDFInvoiceByProduct(ReportInvByProductRequest model)
        {

            // The connection attempt happens before anything else. Its result is a status string
            // rather than a flag, and every branch below is chosen by comparing that string.
            string ConnectStatus = DIAPIConnectCompay();
            CrystalDecisions.CrystalReports.Engine.ReportDocument cryRpt = null;

            InvoiceReturn resultET = new InvoiceReturn();
            DownloadPDF ObjdownloadPDF = new DownloadPDF();

            // Only this exact text counts as connected; any other text, including a differently
            // worded success message, takes the else branch and is returned as the error.
            if (ConnectStatus == "Company Connected Successfully")
            {
                try
                {
                    //API Log

                    string FilePath, APINamePDF;
                    FilePath = "";
                    APINamePDF = "";
                    FilePath = "FilePath";

                    // NameValueCollection.Get returns null for a missing key. In that case the log
                    // file name below is built from just the prefix and timestamp, relative to the
                    // process working folder.
                    APINamePDF = System.Configuration.ConfigurationSettings.AppSettings.Get(FilePath);

                    // Request logging is best effort. Any exception while serializing or writing
                    // is swallowed so the report is still produced.
                    StreamWriter sw1 = null;
                    try
                    {
                        string stringJson1 = JsonConvert.SerializeObject(model);
                        // The timestamp has fourteen digits: month, day, year, hour, minute and
                        // second. Two calls within the same second share one file name, and
                        // File.AppendText adds to that file instead of replacing it.
                        APINamePDF = APINamePDF + "Settlement" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        sw1 = File.AppendText(APINamePDF);
                        sw1.WriteLine(stringJson1.ToString());
                    }
                    catch (Exception) { }
                    finally
                    {
                        // If AppendText threw, sw1 is still null and Flush raises a
                        // NullReferenceException. The inner empty catch absorbs that, so the
                        // finally block never throws.
                        try
                        {
                            sw1.Flush();
                            sw1.Close();
                            sw1 = null;
                        }
                        catch (Exception) { }
                    }


                    string APIPath, CrystalReportPath = "";
                    double ReciptCount = 0;
                    string sqlquerycustomer = "";

                    // These values are copied from the request as plain strings; no format or
                    // range check is done on the dates here.
                    string User = model.User;
                    ;
                    string CustomerCode = model.CustomerCode;
                    string Warehouse = model.Warehouse;
                    string FromDate = model.FromDate;
                    string ToDate = model.ToDate;
                    string Status = model.Status;


                    APIPath = "";
                    CrystalReportPath = "";


                    APIPath = "CrystalReportPath_InvoiceByProduct";
                    // The template path comes from the CrystalReportPath_InvoiceByProduct key. If
                    // the key is missing or the file cannot be loaded, the exception falls to the
                    // outer catch and a failure response is returned.
                    CrystalReportPath = System.Configuration.ConfigurationSettings.AppSettings.Get(APIPath);

                    string ConnectionString = "SAPConnect";
                    String ServerConnectionString = System.Configuration.ConfigurationSettings.AppSettings.Get(ConnectionString);

                    // The SAPConnect setting is read as a semicolon-separated list, and only its
                    // fifth and sixth segments are used.
                    string[] stringArr = ServerConnectionString.Split(';');

                    // With a setting such as "a;b;c;d;srv;pw", index 4 gives "srv" as the server
                    // and index 5 gives "pw" as the password. Fewer than six segments raise
                    // IndexOutOfRangeException, and a missing setting raises
                    // NullReferenceException at Split; both end in the outer catch.
                    string server = stringArr[4].ToString();
                    string password = stringArr[5].ToString();

                    // Loading must happen before SetDatabaseLogon and SetParameterValue, since
                    // both act on the loaded template. cryRpt is assigned first so the catch block
                    // can close it if Load fails.
                    cryRpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                    cryRpt.Load(CrystalReportPath);
                    cryRpt.SetDatabaseLogon(server, password);

                    string CrystalReportExportPath, pdfURL;

                    CrystalReportExportPath = "CrystalReportExportPath";
                    // This folder is joined to the file name by plain string concatenation, so the
                    // setting needs to end with a directory separator for the PDF to land inside
                    // the folder.
                    CrystalReportExportPath = System.Configuration.ConfigurationSettings.AppSettings.Get(CrystalReportExportPath);


                    pdfURL = "pdfURL";
                    // The returned link is this setting plus the same file name used for the
                    // export, so both settings have to refer to the same place for the link to
                    // reach the file.
                    pdfURL = System.Configuration.ConfigurationSettings.AppSettings.Get(pdfURL);

                    // Parameter names are strings that must match the parameters defined in the
                    // loaded template. Each of the six request values here is passed with the name
                    // DocKey@.
                    cryRpt.SetParameterValue("DocKey@", User);
                    cryRpt.SetParameterValue("DocKey@", CustomerCode);
                    cryRpt.SetParameterValue("DocKey@", Warehouse);
                    cryRpt.SetParameterValue("DocKey@", FromDate);
                    cryRpt.SetParameterValue("DocKey@", ToDate);
                    cryRpt.SetParameterValue("DocKey@", Status);

                    var PathFinal = CrystalReportExportPath;
                    // Creates the export folder on first use; CreateDirectory also creates any
                    // missing parent folders.
                    if (!Directory.Exists(PathFinal))
                    {
                        Directory.CreateDirectory(PathFinal);
                    }

                    // The output name is fixed, so every call writes to the same
                    // InvoiceByProduct.pdf in the export folder.
                    cryRpt.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, PathFinal + "InvoiceByProduct.pdf");
                    // The report is closed and disposed right after export, and the reference is
                    // cleared so the catch block cannot close it a second time.
                    cryRpt.Close();
                    cryRpt.Dispose();
                    cryRpt = null;

                    // No separator is added, so pdfURL needs to end with one, for example
                    // "…/reports/" + "InvoiceByProduct.pdf".
                    ObjdownloadPDF.PdfURL = pdfURL + "InvoiceByProduct.pdf";
                    // On this path oCompany is left connected; only the failure paths below
                    // disconnect it.
                    _responseModel.ResponseData = ObjdownloadPDF;
                    _responseModel.StatusCode = 1;
                    _responseModel.StatusMessage = StatusCodes.Success.ToString();
                    return _responseModel;
                }
                catch (Exception ex)
                {
                    // The report may still be open if the failure came after Load, so it is
                    // released here before the response is built.
                    if (cryRpt != null)
                    {
                        cryRpt.Close();
                        cryRpt.Dispose();
                    }

                    // The company connection is dropped on failure so the next call's
                    // DIAPIConnectCompay starts from a disconnected state.
                    if ((oCompany.Connected == true))
                    {
                        oCompany.Disconnect();
                    }

                    // The full exception text, including the stack trace, goes back to the caller
                    // in Error.
                    resultET.Error = ex.ToString();
                    _responseModel.ResponseData = resultET;
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                // The connect status text itself becomes the error message, and any partial
                // connection is closed first.
                if ((oCompany.Connected == true))
                {
                    oCompany.Disconnect();
                }
                resultET.Error = ConnectStatus.ToString();
                _responseModel.ResponseData = resultET;
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
        }

        /// <summary>
        /// Same flow as DownloadPDFInvoiceByProduct but for the invoice summary template, with
        /// three parameters instead of six and output file InvoiceSummary.pdf.
        /// </summary>
        public ResponseModel DownloadPDFInvoiceSummary(ReportInvByProductRequest model)
        {

            string ConnectStatus = DIAPIConnectCompay();
            CrystalDecisions.CrystalReports.Engine.ReportDocument cryRpt = null;

            InvoiceReturn resultET = new InvoiceReturn();
            DownloadPDF ObjdownloadPDF = new DownloadPDF();

            if (ConnectStatus == "Company Connected Successfully")
            {
                try
                {
                    //API Log

                    string FilePath, APINamePDF;
                    FilePath = "";
                    APINamePDF = "";
                    FilePath = "FilePath";

                    APINamePDF = System.Configuration.ConfigurationSettings.AppSettings.Get(FilePath);

                    StreamWriter sw1 = null;
                    try
                    {
                        string stringJson1 = JsonConvert.SerializeObject(model);
                        // The log prefix matches the method name, so log files for this report can
                        // be told apart by name.
                        APINamePDF = APINamePDF + "DownloadPDFInvoiceSummary" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        sw1 = File.AppendText(APINamePDF);
                        sw1.WriteLine(stringJson1.ToString());
                    }
                    catch (Exception) { }
                    finally
                    {
                        try
                        {
                            sw1.Flush();
                            sw1.Close();
                            sw1 = null;
                        }
                        catch (Exception) { }
                    }


                    string APIPath, CrystalReportPath = "";
                    double ReciptCount = 0;
                    string sqlquerycustomer = "";

                    string User = model.User;
                    ;
                    // The customer value for this report comes from model.CustomerName, not
                    // model.CustomerCode.
                    string CustomerCode = model.CustomerName;
                    string Warehouse = model.Warehouse;
                    string FromDate = model.FromDate;
                    string ToDate = model.ToDate;
                    string Status = model.Status;


                    APIPath = "";
                    CrystalReportPath = "";


                    // The template comes from the CrystalReportPath_InvoiceSummary key, which is
                    // separate from the other reports' keys.
                    APIPath = "CrystalReportPath_InvoiceSummary";
                    CrystalReportPath = System.Configuration.ConfigurationSettings.AppSettings.Get(APIPath);

                    string ConnectionString = "SAPConnect";
                    String ServerConnectionString = System.Configuration.ConfigurationSettings.AppSettings.Get(ConnectionString);

                    string[] stringArr = ServerConnectionString.Split(';');

                    string server = stringArr[4].ToString();
                    string password = stringArr[5].ToString();

                    cryRpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                    cryRpt.Load(CrystalReportPath);
                    cryRpt.SetDatabaseLogon(server, password);

                    string CrystalReportExportPath, pdfURL;

                    CrystalReportExportPath = "CrystalReportExportPath";
                    CrystalReportExportPath = System.Configuration.ConfigurationSettings.AppSettings.Get(CrystalReportExportPath);


                    pdfURL = "pdfURL";
                    pdfURL = System.Configuration.ConfigurationSettings.AppSettings.Get(pdfURL);

                    // The first parameter name is the literal text shown and must equal the name
                    // defined in the summary template. FromDate and ToDate go in as the strings
                    // received in the request.
                    cryRpt.SetParameterValue("@SELECT CARDNAME FROM OCRD", CustomerCode);
                    cryRpt.SetParameterValue("FromDate", FromDate);
                    cryRpt.SetParameterValue("ToDate", ToDate);

                    var PathFinal = CrystalReportExportPath;
                    if (!Directory.Exists(PathFinal))
                    {
                        Directory.CreateDirectory(PathFinal);
                    }

                    // Every call writes to the same InvoiceSummary.pdf, and the link below uses
                    // that same name.
                    cryRpt.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, PathFinal + "InvoiceSummary.pdf");
                    cryRpt.Close();
                    cryRpt.Dispose();

                    ObjdownloadPDF.PdfURL = pdfURL + "InvoiceSummary.pdf";
                    _responseModel.ResponseData = ObjdownloadPDF;
                    _responseModel.StatusCode = 1;
                    _responseModel.StatusMessage = StatusCodes.Success.ToString();
                    return _responseModel;
                }
                catch (Exception ex)
                {
                    if (cryRpt != null)
                    {
                        cryRpt.Close();
                        cryRpt.Dispose();
                    }

                    // As in the other methods, a failure after connecting disconnects oCompany
                    // before returning StatusCode 2.
                    if ((oCompany.Connected == true))
                    {
                        oCompany.Disconnect();
                    }

                    resultET.Error = ex.ToString();
                    _responseModel.ResponseData = resultET;
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                // The connection failure text is returned unchanged as the error.
                if ((oCompany.Connected == true))
                {
                    oCompany.Disconnect();
                }
                resultET.Error = ConnectStatus.ToString();
                _responseModel.ResponseData = resultET;
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
        }

        /// <summary>
        /// Produces the receipt details PDF from a ReportCustomerStatementRequest. It sets four
        /// template parameters and exports ReceiptDetails.pdf, following the same connect, log,
        /// load, export and respond steps as the invoice methods.
        /// </summary>
        public ResponseModel DownloadPDFReceiptDetails(ReportCustomerStatementRequest model)
        {

            string ConnectStatus = DIAPIConnectCompay();
            CrystalDecisions.CrystalReports.Engine.ReportDocument cryRpt = null;

            InvoiceReturn resultET = new InvoiceReturn();
            DownloadPDF ObjdownloadPDF = new DownloadPDF();

            if (ConnectStatus == "Company Connected Successfully")
            {
                try
                {
                    //API Log

                    string FilePath, APINamePDF;
                    FilePath = "";
                    APINamePDF = "";
                    FilePath = "FilePath";

                    APINamePDF = System.Configuration.ConfigurationSettings.AppSettings.Get(FilePath);

                    StreamWriter sw1 = null;
                    try
                    {
                        string stringJson1 = JsonConvert.SerializeObject(model);
                        // The log file for this report is prefixed DownloadPDFReceiptDetails and
                        // stamped to the second.
                        APINamePDF = APINamePDF + "DownloadPDFReceiptDetails" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        sw1 = File.AppendText(APINamePDF);
                        sw1.WriteLine(stringJson1.ToString());
                    }
                    catch (Exception) { }
                    finally
                    {
                        try
                        {
                            sw1.Flush();
                            sw1.Close();
                            sw1 = null;
                        }
                        catch (Exception) { }
                    }


                    string APIPath, CrystalReportPath = "";
                    double ReciptCount = 0;
                    string sqlquerycustomer = "";

                    string User = model.User;
                    // The customer value is taken from model.CustomerName; this request type has
                    // no warehouse value.
                    string CustomerCode = model.CustomerName;
                    string FromDate = model.FromDate;
                    string ToDate = model.ToDate;
                    string Status = model.Status;


                    APIPath = "";
                    CrystalReportPath = "";


                    // The template comes from the CrystalReportPath_ReceiptDetails key.
                    APIPath = "CrystalReportPath_ReceiptDetails";
                    CrystalReportPath = System.Configuration.ConfigurationSettings.AppSettings.Get(APIPath);

                    string ConnectionString = "SAPConnect";
                    String ServerConnectionString = System.Configuration.ConfigurationSettings.AppSettings.Get(ConnectionString);

                    string[] stringArr = ServerConnectionString.Split(';');

                    string server = stringArr[4].ToString();
                    string password = stringArr[5].ToString();

                    cryRpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                    cryRpt.Load(CrystalReportPath);
                    cryRpt.SetDatabaseLogon(server, password);

                    string CrystalReportExportPath, pdfURL;

                    CrystalReportExportPath = "CrystalReportExportPath";
                    CrystalReportExportPath = System.Configuration.ConfigurationSettings.AppSettings.Get(CrystalReportExportPath);


                    pdfURL = "pdfURL";
                    pdfURL = System.Configuration.ConfigurationSettings.AppSettings.Get(pdfURL);

                    // The user goes to DocKey@, and the customer name goes to the parameter
                    // literally named as shown. These names must match the receipt details
                    // template exactly.
                    cryRpt.SetParameterValue("DocKey@", User);
                    cryRpt.SetParameterValue("@Select * from OCRD", CustomerCode);
                    cryRpt.SetParameterValue("FromDate", FromDate);
                    cryRpt.SetParameterValue("ToDate", ToDate);

                    var PathFinal = CrystalReportExportPath;
                    if (!Directory.Exists(PathFinal))
                    {
                        Directory.CreateDirectory(PathFinal);
                    }

                    // Every call writes to the same ReceiptDetails.pdf file name in the export
                    // folder.
                    cryRpt.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, PathFinal + "ReceiptDetails.pdf");
                    cryRpt.Close();
                    cryRpt.Dispose();

                    ObjdownloadPDF.PdfURL = pdfURL + "ReceiptDetails.pdf";
                    _responseModel.ResponseData = ObjdownloadPDF;
                    _responseModel.StatusCode = 1;
                    _responseModel.StatusMessage = StatusCodes.Success.ToString();
                    return _responseModel;
                }
                catch (Exception ex)
                {
                    if (cryRpt != null)
                    {
                        cryRpt.Close();
                        cryRpt.Dispose();
                    }

                    // As in the other methods, a failure after connecting disconnects oCompany
                    // before returning StatusCode 2.
                    if ((oCompany.Connected == true))
                    {
                        oCompany.Disconnect();
                    }

                    resultET.Error = ex.ToString();
                    _responseModel.ResponseData = resultET;
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                // The connection failure text is returned as the error with StatusCode 2.
                if ((oCompany.Connected == true))
                {
                    oCompany.Disconnect();
                }
                resultET.Error = ConnectStatus.ToString();
                _responseModel.ResponseData = resultET;
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
        }


        /// <summary>
        /// Produces the receipt summary PDF. It matches DownloadPDFReceiptDetails except for the
        /// template key, the missing user parameter and the output name ReceiptSummary.pdf.
        /// </summary>
        public ResponseModel DownloadPDFReceiptSummary(ReportCustomerStatementRequest model)
        {

            string ConnectStatus = DIAPIConnectCompay();
            CrystalDecisions.CrystalReports.Engine.ReportDocument cryRpt = null;

            InvoiceReturn resultET = new InvoiceReturn();
            DownloadPDF ObjdownloadPDF = new DownloadPDF();

            if (ConnectStatus == "Company Connected Successfully")
            {
                try
                {
                    //API Log

                    string FilePath, APINamePDF;
                    FilePath = "";
                    APINamePDF = "";
                    FilePath = "FilePath";

                    APINamePDF = System.Configuration.ConfigurationSettings.AppSettings.Get(FilePath);

                    StreamWriter sw1 = null;
                    try
                    {
                        string stringJson1 = JsonConvert.SerializeObject(model);
                        // The log file prefix is DownloadPDFReceiptSummary.
                        APINamePDF = APINamePDF + "DownloadPDFReceiptSummary" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        sw1 = File.AppendText(APINamePDF);
                        sw1.WriteLine(stringJson1.ToString());
                    }
                    catch (Exception) { }
                    finally
                    {
                        try
                        {
                            sw1.Flush();
                            sw1.Close();
                            sw1 = null;
                        }
                        catch (Exception) { }
                    }


                    string APIPath, CrystalReportPath = "";
                    double ReciptCount = 0;
                    string sqlquerycustomer = "";

                    string User = model.User;
                    string CustomerCode = model.CustomerName;
                    string FromDate = model.FromDate;
                    string ToDate = model.ToDate;
                    string Status = model.Status;


                    APIPath = "";
                    CrystalReportPath = "";


                    // The template comes from the CrystalReportPath_ReceiptSummary key.
                    APIPath = "CrystalReportPath_ReceiptSummary";
                    CrystalReportPath = System.Configuration.ConfigurationSettings.AppSettings.Get(APIPath);

                    string ConnectionString = "SAPConnect";
                    String ServerConnectionString = System.Configuration.ConfigurationSettings.AppSettings.Get(ConnectionString);

                    string[] stringArr = ServerConnectionString.Split(';');

                    string server = stringArr[4].ToString();
                    string password = stringArr[5].ToString();

                    cryRpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                    cryRpt.Load(CrystalReportPath);
                    cryRpt.SetDatabaseLogon(server, password);

                    string CrystalReportExportPath, pdfURL;

                    CrystalReportExportPath = "CrystalReportExportPath";
                    CrystalReportExportPath = System.Configuration.ConfigurationSettings.AppSettings.Get(CrystalReportExportPath);


                    pdfURL = "pdfURL";
                    pdfURL = System.Configuration.ConfigurationSettings.AppSettings.Get(pdfURL);

                    // Only the customer name and the two dates are passed; the user value read
                    // above is not sent to this template.
                    cryRpt.SetParameterValue("@Select * from OCRD", CustomerCode);
                    cryRpt.SetParameterValue("FromDate", FromDate);
                    cryRpt.SetParameterValue("ToDate", ToDate);

                    var PathFinal = CrystalReportExportPath;
                    if (!Directory.Exists(PathFinal))
                    {
                        Directory.CreateDirectory(PathFinal);
                    }

                    // Every call writes to the same ReceiptSummary.pdf file name.
                    cryRpt.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, PathFinal + "ReceiptSummary.pdf");
                    cryRpt.Close();
                    cryRpt.Dispose();

                    ObjdownloadPDF.PdfURL = pdfURL + "ReceiptSummary.pdf";
                    _responseModel.ResponseData = ObjdownloadPDF;
                    _responseModel.StatusCode = 1;
                    _responseModel.StatusMessage = StatusCodes.Success.ToString();
                    return _responseModel;
                }
                catch (Exception ex)
                {
                    if (cryRpt != null)
                    {
                        cryRpt.Close();
                        cryRpt.Dispose();
                    }

                    // As in the other methods, a failure after connecting disconnects oCompany
                    // before returning StatusCode 2.
                    if ((oCompany.Connected == true))
                    {
                        oCompany.Disconnect();
                    }

                    resultET.Error = ex.ToString();
                    _responseModel.ResponseData = resultET;
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                // The connection failure text is returned as the error.
                if ((oCompany.Connected == true))
                {
                    oCompany.Disconnect();
                }
                resultET.Error = ConnectStatus.ToString();
                _responseModel.ResponseData = resultET;
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
        }

        public ResponseModel DownloadPDFCustomerStatement(ReportCustomerStatementRequest model)
        {

            string ConnectStatus = DIAPIConnectCompay();
            CrystalDecisions.CrystalReports.Engine.ReportDocument cryRpt = null;

            InvoiceReturn resultET = new InvoiceReturn();
            DownloadPDF ObjdownloadPDF = new DownloadPDF();

            if (ConnectStatus == "Company Connected Successfully")
            {
                try
                {
                    //API Log

                    string FilePath, APINamePDF;
                    FilePath = "";
                    APINamePDF = "";
                    FilePath = "FilePath";

                    APINamePDF = System.Configuration.ConfigurationSettings.AppSettings.Get(FilePath);

                    StreamWriter sw1 = null;
                    try
                    {
                        string stringJson1 = JsonConvert.SerializeObject(model);
                        // The log file prefix is DownloadPDFCustomerStatement.
                        APINamePDF = APINamePDF + "DownloadPDFCustomerStatement" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        sw1 = File.AppendText(APINamePDF);
                        sw1.WriteLine(stringJson1.ToString());
                    }
                    catch (Exception) { }
                    finally
                    {
                        try
                        {
                            sw1.Flush();
                            sw1.Close();
                            sw1 = null;
                        }
                        catch (Exception) { }
                    }


                    string APIPath, CrystalReportPath = "";
                    double ReciptCount = 0;
                    string sqlquerycustomer = "";

                    string User = model.User;
                    string CustomerCode = model.CustomerCode;
                    // A null customer code is written back to the request as an empty string. This
                    // happens after the JSON log line was written, so the log still shows null.
                    if (CustomerCode == null)
                    {
                        model.CustomerCode = "";
                    }
                    string FromDate = model.FromDate;
                    string ToDate = model.ToDate;
                    string Status = model.Status;




                    APIPath = "";
                    CrystalReportPath = "";


                    // The template comes from the CrystalReportPath_CustomerStatement key.
                    APIPath = "CrystalReportPath_CustomerStatement";
                    CrystalReportPath = System.Configuration.ConfigurationSettings.AppSettings.Get(APIPath);

                    string ConnectionString = "SAPConnect";
                    String ServerConnectionString = System.Configuration.ConfigurationSettings.AppSettings.Get(ConnectionString);

                    string[] stringArr = ServerConnectionString.Split(';');

                    string server = stringArr[4].ToString();
                    string password = stringArr[5].ToString();

                    cryRpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                    cryRpt.Load(CrystalReportPath);
                    cryRpt.SetDatabaseLogon(server, password);

                    string CrystalReportExportPath, pdfURL;

                    CrystalReportExportPath = "CrystalReportExportPath";
                    CrystalReportExportPath = System.Configuration.ConfigurationSettings.AppSettings.Get(CrystalReportExportPath);


                    pdfURL = "pdfURL";
                    pdfURL = System.Configuration.ConfigurationSettings.AppSettings.Get(pdfURL);

                    // The date goes to the template exactly as the request sent it; any other
                    // parameters the template defines are not set here.
                    cryRpt.SetParameterValue("@fromdate", FromDate);

                    var PathFinal = CrystalReportExportPath;
                    if (!Directory.Exists(PathFinal))
                    {
                        Directory.CreateDirectory(PathFinal);
                    }

                    // Every call writes to the same CustomerStatement.pdf file name.
                    cryRpt.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, PathFinal + "CustomerStatement.pdf");
                    cryRpt.Close();
                    cryRpt.Dispose();

                    ObjdownloadPDF.PdfURL = pdfURL + "CustomerStatement.pdf";
                    _responseModel.ResponseData = ObjdownloadPDF;
                    _responseModel.StatusCode = 1;
                    _responseModel.StatusMessage = StatusCodes.Success.ToString();
                    return _responseModel;
                }
                catch (Exception ex)
                {
                    if (cryRpt != null)
                    {
                        cryRpt.Close();
                        cryRpt.Dispose();
                    }

                    // As in the other methods, a failure after connecting disconnects oCompany
                    // before returning StatusCode 2.
                    if ((oCompany.Connected == true))
                    {
                        oCompany.Disconnect();
                    }

                    resultET.Error = ex.ToString();
                    _responseModel.ResponseData = resultET;
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                // The connection failure text is returned as the error.
                if ((oCompany.Connected == true))
                {
                    oCompany.Disconnect();
                }
                resultET.Error = ConnectStatus.ToString();
                _responseModel.ResponseData = resultET;
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
        }


        public ResponseModel DownloadPDFSettlementStatement(ReportCustomerStatementRequest model)
        {

            string ConnectStatus = DIAPIConnectCompay();
            CrystalDecisions.CrystalReports.Engine.ReportDocument cryRpt = null;

            InvoiceReturn resultET = new InvoiceReturn();
            DownloadPDF ObjdownloadPDF = new DownloadPDF();

            if (ConnectStatus == "Company Connected Successfully")
            {
                try
                {
                    //API Log

                    string FilePath, APINamePDF;
                    FilePath = "";
                    APINamePDF = "";
                    FilePath = "FilePath";

                    APINamePDF = System.Configuration.ConfigurationSettings.AppSettings.Get(FilePath);

                    StreamWriter sw1 = null;
                    try
                    {
                        string stringJson1 = JsonConvert.SerializeObject(model);
                        // The log file prefix here is DownloadPDFSettlementReport, which differs
                        // from the method name.
                        APINamePDF = APINamePDF + "DownloadPDFSettlementReport" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        sw1 = File.AppendText(APINamePDF);
                        sw1.WriteLine(stringJson1.ToString());
                    }
                    catch (Exception) { }
                    finally
                    {
                        try
                        {
                            sw1.Flush();
                            sw1.Close();
                            sw1 = null;
                        }
                        catch (Exception) { }
                    }


                    string APIPath, CrystalReportPath = "";
                    double ReciptCount = 0;
                    string sqlquerycustomer = "";

                    // FromDate is the only request value this report uses.
                    string FromDate = model.FromDate;





                    APIPath = "";
                    CrystalReportPath = "";


                    // The template comes from the CrystalReportPath_SettlementReport key.
                    APIPath = "CrystalReportPath_SettlementReport";
                    CrystalReportPath = System.Configuration.ConfigurationSettings.AppSettings.Get(APIPath);

                    string ConnectionString = "SAPConnect";
                    String ServerConnectionString = System.Configuration.ConfigurationSettings.AppSettings.Get(ConnectionString);

                    string[] stringArr = ServerConnectionString.Split(';');

                    string server = stringArr[4].ToString();
                    string password = stringArr[5].ToString();

                    cryRpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                    cryRpt.Load(CrystalReportPath);
                    cryRpt.SetDatabaseLogon(server, password);

                    string CrystalReportExportPath, pdfURL;

                    CrystalReportExportPath = "CrystalReportExportPath";
                    CrystalReportExportPath = System.Configuration.ConfigurationSettings.AppSettings.Get(CrystalReportExportPath);


                    pdfURL = "pdfURL";
                    pdfURL = System.Configuration.ConfigurationSettings.AppSettings.Get(pdfURL);

                    // The parameter name must match the one defined in the settlement template.
                    cryRpt.SetParameterValue("@fromdate", FromDate);

                    var PathFinal = CrystalReportExportPath;
                    if (!Directory.Exists(PathFinal))
                    {
                        Directory.CreateDirectory(PathFinal);
                    }

                    // Every call writes to the same SettlementReport.pdf file name in the export
                    // folder.
                    cryRpt.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, PathFinal + "SettlementReport.pdf");
                    cryRpt.Close();
                    cryRpt.Dispose();

                    // The link uses the same file name as the export above, so the two must be
                    // changed together.
                    ObjdownloadPDF.PdfURL = pdfURL + "SettlementReport.pdf";
                    _responseModel.ResponseData = ObjdownloadPDF;
                    _responseModel.StatusCode = 1;
                    _responseModel.StatusMessage = StatusCodes.Success.ToString();
                    return _responseModel;
                }
                catch (Exception ex)
                {
                    if (cryRpt != null)
                    {
                        cryRpt.Close();
                        cryRpt.Dispose();
                    }

                    // As in the other methods, a failure after connecting disconnects oCompany
                    // before returning StatusCode 2.
                    if ((oCompany.Connected == true))
                    {
                        oCompany.Disconnect();
                    }

                    resultET.Error = ex.ToString();
                    _responseModel.ResponseData = resultET;
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                // The connection failure text is returned as the error with StatusCode 2.
                if ((oCompany.Connected == true))
                {
                    oCompany.Disconnect();
                }
                resultET.Error = ConnectStatus.ToString();
                _responseModel.ResponseData = resultET;
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
        }

    }
}
