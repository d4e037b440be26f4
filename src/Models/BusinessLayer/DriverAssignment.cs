/*
 * Assigns a driver and a mobile user to a batch of SAP Business One A/R invoices through the DI
 * API, and separately stamps an invoice's mail status. DriverAssignment connects via
 * DIAPIConnectCompay, writes the request as JSON to a file, and checks each invoice by DocNum
 * before updating its driver field. It fills the shared _responseModel, and disconnects oCompany
 * on every path that follows the connection attempt. UpdateMailStatus uses the shared oCompany but
 * does not connect or disconnect, so the caller must already hold a connection.
 */
using DorvoTor.Models.DomainClasses;
using Newtonsoft.Json;
using SAPbobsCOM;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Fg = DorvoTor.Models.DomainClasses;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Writes status and the current local time as "dd/MM/yyyy HH:mm:ss" text into the OINV row
        /// whose DocNum matches, doubling single quotes in both values.
        /// </summary>
        void UpdateMailStatus(string docNum, string status)
        {
            // The local is named DateTime and its scope covers its own initializer, so the type
            // must be written as System.DateTime here.
            string DateTime = System.DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
            string strUpdateQuery = "UPDATE OINV SET \"U_MailStatus\" = '" + (status ?? "").Replace("'", "''") + "' , \"U_EmailDateTime\" = '" + DateTime + "' WHERE \"DocNum\" = '" + (docNum ?? "").Replace("'", "''") + "'";
            SAPbobsCOM.Recordset Rs = (SAPbobsCOM.Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
            Rs.DoQuery(strUpdateQuery);
        }

        public ResponseModel DriverAssignment(DriverAssign model)
        {
            Fg.InvoiceReceipt inv = new Fg.InvoiceReceipt();

            string strCompany = DIAPIConnectCompay();
            // Success is detected only by an exact match on the returned message; any other text
            // is treated as the connection error.
            if (strCompany == "Company Connected Successfully")
            {
                try
                {
                    #region Logging with Date
                    // Any failure while writing the log file is swallowed, so a bad FilePath
                    // setting never blocks the assignment.
                    try
                    {
                        string filePath = ConfigurationSettings.AppSettings["FilePath"];
                        // The name is stamped to the second, so two requests in the same second
                        // append to one file.
                        string fileName = "DriverAssign_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".txt";
                        string fullPath = Path.Combine(filePath, fileName);
                        string json = JsonConvert.SerializeObject(model);
                        File.AppendAllText(fullPath, json);
                    }
                    catch { }
                    #endregion

                    SAPbobsCOM.Recordset rs = (SAPbobsCOM.Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                    int count = 0;
                    List<string> logs = new List<string>();

                    // The checks run in order: not found, then already assigned, then closed or
                    // canceled; an invoice failing several is logged once, under the first.
                    foreach (var invoice in model.Invoices)
                    {
                        string checkQuery =
                            "SELECT \"DocEntry\", \"U_Driver\", \"DocStatus\", \"CANCELED\" " +
                            "FROM OINV WHERE \"DocNum\" = '" + (invoice.InvoiceNo ?? "").Replace("'", "''") + "'";

                        rs.DoQuery(checkQuery);

                        if (rs.RecordCount == 0)
                        {
                            logs.Add(invoice.InvoiceNo + " - Invoice not found");
                            continue;
                        }

                        // Trim makes a whitespace-only driver count as unassigned.
                        string existingDriver = Convert.ToString(rs.Fields.Item("U_Driver").Value ?? "").Trim();
                        string docStatus = Convert.ToString(rs.Fields.Item("DocStatus").Value ?? "");
                        string canceled = Convert.ToString(rs.Fields.Item("CANCELED").Value ?? "");

                        if (!string.IsNullOrEmpty(existingDriver))
                        {
                            logs.Add(invoice.InvoiceNo + " - Already assigned to " + existingDriver);
                            continue;
                        }

                        if (docStatus == "C" || canceled == "Y")
                        {
                            logs.Add(invoice.InvoiceNo + " - Invoice closed or canceled");
                            continue;
                        }

                        int docEntry = Convert.ToInt32(rs.Fields.Item("DocEntry").Value);
                        SAPbobsCOM.Documents doc =
                            (SAPbobsCOM.Documents)oCompany.GetBusinessObject(BoObjectTypes.oInvoices);

                        // If GetByKey fails, the invoice is neither counted nor added to logs.
                        if (doc.GetByKey(docEntry))
                        {
                            doc.UserFields.Fields.Item("U_Driver").Value = model.Driver;
                            doc.UserFields.Fields.Item("U_CreatedBy_MobileUser").Value = model.User;
                            // Update returns 0 on success; otherwise the DI API's last error text
                            // is logged against the invoice number.
                            int retVal = doc.Update();
                            if (retVal == 0)
                            {
                                count++;
                            }
                            else
                            {
                                string error = oCompany.GetLastErrorDescription();
                                logs.Add(invoice.InvoiceNo + " - " + error);
                            }
                        }
                    }

                    if (oCompany.Connected)
                        oCompany.Disconnect();

                    _responseModel.StatusCode = 1;
                    _responseModel.StatusMessage = "Driver assignment completed";
                    // TotalInvoices is the request count, so with 5 invoices and 3 updated,
                    // SuccessCount is 3 and the other 2 appear in Logs or were dropped at
                    // GetByKey.
                    _responseModel.ResponseData = new
                    {
                        DriverEmpID = model.Driver,
                        TotalInvoices = model.Invoices.Count,
                        SuccessCount = count,
                        Logs = logs
                    };
                }
                catch (Exception ex)
                {
                    // An exception discards count and logs, but invoices already updated stay
                    // updated.
                    if (oCompany.Connected) oCompany.Disconnect();
                    inv.Error = ex.Message;
                    _responseModel.ResponseData = inv;
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = "Error while assigning driver";
                }
            }
            else
            {
                if (oCompany.Connected) oCompany.Disconnect();
                inv.Error = strCompany.ToString();
                _responseModel.ResponseData = inv;
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }

            return _responseModel;
        }
    }
}
