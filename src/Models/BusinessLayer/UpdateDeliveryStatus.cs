/*
 * Sets a user-defined delivery status on an SAP Business One sales order through the DI API. The
 * method connects the shared company object, logs the request as JSON to a timestamped file, finds
 * the order's internal key from its document number, loads the order, sets the field and saves it.
 * Each outcome is written into the shared _responseModel, with status code 1 for success and 2 for
 * failure. Failure paths disconnect the company before returning.
 */
using DorvoTor.Models.DomainClasses;
using SAPbobsCOM;
using System;
using System.Configuration;
using System.IO;

using Newtonsoft.Json;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        internal ResponseModel UpdateDeliveryStatus(UpdateDeliveryStatus model)
        {
            int errCode = -1;
            InvoiceReceipt errorModel = new InvoiceReceipt();
            // The connection helper reports success only through this exact text; any other text
            // is treated as a connection error and returned as the error.
            string errorMessage = DIAPIConnectCompay();
            if (errorMessage == "Company Connected Successfully")
            {
                try
                {
                    String strFilePath = "";
                    String strPath = "";
                    strFilePath = "FilePath";
                    // The configured folder is joined to the file name with no separator, so the
                    // setting must end with one.
                    strPath = ConfigurationSettings.AppSettings.Get(strFilePath);
                    StreamWriter log = null;
                    // Logging is best effort: an exception while writing the log is caught and
                    // ignored, and the update still runs.
                    try
                    {
                        string logdata = JsonConvert.SerializeObject(model);
                        // The suffix is a 14-digit month, day, year, hour, minute and second
                        // stamp. Each request gets its own file unless two arrive in the same
                        // second, in which case AppendText adds to the same file.
                        strPath = strPath + "UpdateDeliveryStatus" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        log = File.AppendText(strPath);
                        log.WriteLine(logdata.ToString());
                        log.Close();
                    }
                    catch (Exception ex)
                    { }

                    string SalesOrder = model.SalesOrderNo;
                    string innercondition = string.Empty;
                    SAPbobsCOM.Recordset oRecordset = (SAPbobsCOM.Recordset)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                    int DocEntry = 0;

                    // Single quotes in the order number are doubled so it stays inside the SQL
                    // literal, so A'1 becomes A''1. A null number becomes an empty string and
                    // matches no order.
                    string GetItem = "SELECT \"DocEntry\" FROM ORDR WHERE \"DocNum\" = '" + (SalesOrder ?? string.Empty).Replace("'", "''") + "'";
                    oRecordset = (SAPbobsCOM.Recordset)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                    oRecordset.DoQuery(GetItem);
                    if (oRecordset.RecordCount == 0)
                    {
                        if (oCompany.Connected)
                        {
                            oCompany.Disconnect();
                        }
                        errorModel.Error = "SalesOrder: Document cannot be found";
                        _responseModel.ResponseData = errorModel;
                        _responseModel.StatusCode = 2;
                        _responseModel.StatusMessage = "Failed";
                        return _responseModel;
                    }
                    else
                    {
                        // The user-visible DocNum is turned into DocEntry because GetByKey on the
                        // Documents object takes the internal key.
                        DocEntry = Convert.ToInt32(oRecordset.Fields.Item("DocEntry").Value);
                    }
                    SAPbobsCOM.Documents SalesOrderTransaction = (SAPbobsCOM.Documents)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oOrders);
                    if (SalesOrderTransaction.GetByKey(DocEntry))
                    {
                        SalesOrderTransaction.UserFields.Fields.Item("U_DeliveryStatus").Value = model.DeliveryStatus;
                        // Update returns 0 on success. Any other code means the change was
                        // rejected, and the company's last error description gives the reason.
                        errCode = SalesOrderTransaction.Update();
                        if (errCode != 0)
                        {
                            InvoiceReceipt _errorModel = new InvoiceReceipt();
                            var udoCreationErrorDesc = oCompany.GetLastErrorDescription();
                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }
                            // Double quotes in the SAP message are replaced by spaces and the
                            // result is trimmed.
                            _errorModel.Error = "UpdateDeliveryStatus :" + udoCreationErrorDesc.ToString().Replace('"', ' ').Trim();
                            _responseModel.ResponseData = _errorModel;
                            _responseModel.StatusCode = 2;
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;
                        }
                        _responseModel.StatusCode = 1;
                        _responseModel.StatusMessage = "Delivery Status of " + model.SalesOrderNo + " updated successfully";
                        return _responseModel;
                    }
                }
                catch (Exception ex)
                {
                    // An exception from the lookup or the update ends here, and the full exception
                    // text becomes the error.
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    errorModel.Error = ex.ToString();
                    _responseModel.ResponseData = errorModel;
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = Query;
                    return _responseModel;
                }
            }
            else
            {
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
                errorModel.Error = errorMessage.ToString();
                _responseModel.ResponseData = errorModel;
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
            // Reached when GetByKey finds no order for the DocEntry, so _responseModel is returned
            // without being set in this call.
            return _responseModel;
        }
    }
}
