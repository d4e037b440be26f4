/*
 * Exports one sales order, delivery, invoice, receipt or sales return to PDF through a Crystal
 * Reports template and returns a URL built from the pdfURL setting. Each public method passes
 * DownloadPDFDocument its document number, the setting key of its report, its table, an object id
 * and a file prefix. DownloadPDFDocument calls DIAPIConnectCompay, finds the DocEntry for the
 * number, sets the report parameters and writes the PDF. Any failure disconnects and returns an
 * InvoiceReturn holding the error text.
 */
using System;
using System.Configuration;
using System.IO;
using CrystalDecisions.CrystalReports.Engine;
using DorvoTor.Models.DomainClasses;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        public ResponseModel DownloadPDFSalesorder(DownloadPDFRequest model)
        {
            return DownloadPDFDocument(model.SONo, "CrystalReportPathSO", "ORDR", "17", "SONo_");
        }

        public ResponseModel DownloadPDFDeliveryOrder(DownloadPDFRequest model)
        {
            return DownloadPDFDocument(model.DocNo, "CrystalReportPath_DOReport", "ODLN", "15", "DONo_");
        }

        public ResponseModel DownloadPDFInvoice(DownloadPDFRequest model)
        {
            return DownloadPDFDocument(model.InvoiceNo, "CrystalReportPathEmail", "OINV", "13", "INVNo_");
        }

        public ResponseModel DownloadPDFReceipt(DownloadPDFRequest model)
        {
            return DownloadPDFDocument(model.ReceiptNo, "CrystalReportPathRCT", "ORCT", "24", "RCTNo_");
        }

        public ResponseModel DownloadPDFSalesReturn(DownloadPDFRequest model)
        {
            return DownloadPDFDocument(model.SalesReturnNo, "CrystalReportPathSR", "ORDN", "16", "SRNo_");
        }

        // As DownloadPDFSalesQuotation: the report of one document, found by its number, exported to PDF.
        private ResponseModel DownloadPDFDocument(string documentNum, string reportKey, string table, string objectId, string prefix)
        {
            // Only this exact message counts as connected. Any other text is kept as the error
            // returned below.
            string error = DIAPIConnectCompay();

            if (error == "Company Connected Successfully")
            {
                try
                {
                    // The number becomes part of the exported file name, so any character that is
                    // invalid in file names is rejected. The exception is caught below and its
                    // text returned. A null number passes this check.
                    if (documentNum != null && documentNum.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    {
                        throw new ArgumentException("Invalid document number.");
                    }

                    // The SAPConnect setting is split on ';', and its fifth and sixth parts serve
                    // as the report's database logon. A setting with fewer than six parts throws,
                    // and the catch reports it.
                    string[] DbName = ConfigurationManager.AppSettings.Get("SAPConnect").Split(';');

                    using (ReportDocument cryRpt = new ReportDocument())
                    {
                        cryRpt.Load(ConfigurationManager.AppSettings.Get(reportKey));
                        cryRpt.SetDatabaseLogon(DbName[4], DbName[5]);

                        // The report takes the internal DocEntry, so it is looked up here from
                        // DocNum in the given table.
                        string ID = SingleQuery(@"Select ""DocEntry"" from " + table + @" where ""DocNum"" = '" + EscapeSqlLiteral(documentNum) + "' ");

                        string exportpath = ConfigurationManager.AppSettings.Get("CrystalReportExportPath");

                        cryRpt.SetParameterValue("DocKey@", ID);
                        cryRpt.SetParameterValue("OBJECTID@", objectId);

                        if (!Directory.Exists(exportpath))
                        {
                            Directory.CreateDirectory(exportpath);
                        }

                        // The path is built by plain concatenation, so the export path must end
                        // with a separator. "Exports/" with prefix "SONo_" and number "1052" gives
                        // "Exports/SONo_1052.pdf".
                        cryRpt.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, exportpath + prefix + documentNum + ".pdf");

                        DownloadPDF downloadPDF = new DownloadPDF();
                        downloadPDF.PdfURL = ConfigurationManager.AppSettings.Get("pdfURL") + prefix + documentNum + ".pdf";

                        _responseModel.ResponseData = downloadPDF;
                        _responseModel.StatusCode = 1;
                        _responseModel.StatusMessage = StatusCodes.Success.ToString();
                        return _responseModel;
                    }
                }
                catch (Exception ex)
                {
                    error = ex.ToString();
                }
            }

            // the connection or the export failed
            if (oCompany.Connected)
            {
                oCompany.Disconnect();
            }
            InvoiceReturn res = new InvoiceReturn();
            res.Error = error;
            _responseModel.ResponseData = res;
            _responseModel.StatusCode = Convert.ToInt32(StatusCodes.Failed);
            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
            return _responseModel;
        }
    }
}
