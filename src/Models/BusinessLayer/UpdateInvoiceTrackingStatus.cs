/*
 * Marks a sales invoice as tracking-scanned. Once the DI API company connection succeeds, it logs
 * the request as JSON to a timestamped text file, looks up the invoice's DocEntry from its DocNum
 * in OINV, loads the document and sets its U_IsTrackingScanned user field to "Yes". Status and
 * errors go into the shared _responseModel field, which every branch returns.
 */
using FirebaseAdmin.Messaging;
using DorvoTor.Controllers;
using DorvoTor.Models.DomainClasses;
using Newtonsoft.Json;
using SAPbobsCOM;
using System;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.Configuration;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// This method is to update tracking status
        /// </summary>
        public ResponseModel UpdateInvoiceTrackingStatus(PostingSignImageInvoice model)
        {
            int retCode;
            InvoiceReceipt resource = new InvoiceReceipt();
            // The connection result is checked by exact string comparison, so any other text takes
            // the failure branch, and that text becomes the error.
            string Result = DIAPIConnectCompay();
            if (Result == "Company Connected Successfully")
            {
                try
                {
                    string nodeName = string.Empty;
                    string filepath = string.Empty;
                    nodeName = "FilePath";
                    // The configured folder is joined to the file name with no separator, so the
                    // setting must end with a path separator.
                    filepath = ConfigurationSettings.AppSettings.Get(nodeName);
                    StreamWriter oXMLWriter = null;
                    // Errors while logging are caught and ignored, so a folder that can't be
                    // written to never stops the invoice update.
                    try
                    {
                        var RequestParam = JsonConvert.SerializeObject(model);
                        // The name is "Invoice" followed by month, day, year, hour, minute and
                        // second, and AppendText creates the file if it is missing. Two requests
                        // in the same second therefore append to one file.
                        filepath = filepath + "Invoice" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        oXMLWriter = System.IO.File.AppendText(filepath);
                        oXMLWriter.WriteLine(RequestParam.ToString());
                        oXMLWriter.Close();
                    }
                    catch (Exception ex)
                    {
                    }
                    string invoiceId = model.InvoiceNumber;
                    string invoiceNumber = string.Empty;
                    //DocEntry
                    Recordset oInvoiceRS = oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                    int Invoice = 0;
                    // Single quotes are doubled and null becomes empty, so an invoice number of
                    // 12'3 is queried as '12''3'.
                    string InvoiceQuery = "SELECT \"DocEntry\" FROM OINV WHERE \"DocNum\" = '" + (invoiceId ?? string.Empty).Replace("'", "''") + "' ";
                    oInvoiceRS.DoQuery(InvoiceQuery);
                    // No matching DocNum ends the call here: the method disconnects and returns a
                    // failure without touching any document.
                    if (oInvoiceRS.RecordCount == 0)
                    {
                        if (oCompany.Connected)
                        {
                            oCompany.Disconnect();
                        }
                        resource.Error = "Invoice: " + "Document cannot be found";
                        _responseModel.ResponseData = resource;
                        _responseModel.StatusCode = (int)StatusCodes.Failed;
                        _responseModel.StatusMessage = "Failed";
                        return _responseModel;

                    }
                    // DocEntry is taken from the current (first) row and is the key GetByKey
                    // needs, rather than the DocNum the caller sent.
                    Invoice = Convert.ToInt32(oInvoiceRS.Fields.Item("DocEntry").Value);
                    Documents oInvoices = (Documents)oCompany.GetBusinessObject(BoObjectTypes.oInvoices);
                    if (oInvoices.GetByKey(Invoice))
                    {
                        oInvoices.UserFields.Fields.Item("U_IsTrackingScanned").Value = "Yes";
                        // Update returns 0 on success. Any other code is explained by the
                        // company's last error description.
                        retCode = oInvoices.Update();
                        if (retCode != 0)
                        {
                            InvoiceReceipt resource1 = new InvoiceReceipt();
                            var Error = oCompany.GetLastErrorDescription().ToString();
                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }
                            // Double quotes become spaces before trimming, so "Field" invalid is
                            // returned as Field  invalid.
                            resource1.Error = "Invoice :" + Error.ToString().Replace('"', ' ').Trim();
                            _responseModel.ResponseData = resource1;
                            _responseModel.StatusCode = (int)StatusCodes.Failed;
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;
                        }
                        else
                        {
                            // This branch sets only the status and leaves the company connected;
                            // ResponseData keeps whatever value the shared field already held.
                            _responseModel.StatusCode = (int)StatusCodes.Success;
                            _responseModel.StatusMessage = "Invoice " + model.InvoiceNumber + " updated successfully";
                            return _responseModel;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the lookup, load or update disconnects the company and
                    // returns the full exception text.
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    resource.Error = ex.ToString();
                    _responseModel.ResponseData = resource;
                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                    _responseModel.StatusMessage = Query;
                    return _responseModel;
                }
            }
            else
            {
                // Disconnects if the failed connect attempt left the company connected.
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
                resource.Error = Result.ToString();
                _responseModel.ResponseData = resource;
                _responseModel.StatusCode = (int)StatusCodes.Failed;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
            return _responseModel;
        }


    }
}
