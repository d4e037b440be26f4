/*
 * Sends a push notification to the driver assigned to a sales invoice and records it. It connects
 * to the SAP Business One company through the shared oCompany object and looks up the invoice's
 * customer, remark, due date and ship-to address. It also finds the device ID of the user linked
 * to the invoice's driver, builds a message body, and sends it through Firebase Cloud Messaging to
 * that device token. It then looks up the invoice's card code, DocEntry and sales employee code
 * and passes them with the body to InsertNotification. Every exit disconnects the company and
 * reports through the shared _responseModel, with status 1 for success and 2 for failure.
 */
using DorvoTor.Models.DomainClasses;
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        public async Task<DomainClasses.ResponseModel> DriverAssignmentNotification(DomainClasses.InvoiceAssignment model)
        {
            DomainClasses.InvoiceReceipt IR = new DomainClasses.InvoiceReceipt();
            // The connection helper reports by returning text; anything other than the exact
            // success string counts as failure and is copied into IR.Error.
            string t = DIAPIConnectCompay();
            if (t != "Company Connected Successfully")
            {
                // Disconnect before returning so a partly opened session is not left on the shared
                // company object.
                if (oCompany.Connected) { oCompany.Disconnect(); }
                IR.Error = t;
                _responseModel.ResponseData = IR;
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = DomainClasses.StatusCodes.Failed.ToString();
                return _responseModel;
            }

            try
            {
                SAPbobsCOM.Recordset oRecordSet = (SAPbobsCOM.Recordset)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);

                // Doubles single quotes so the invoice number stays inside the quoted SQL literal,
                // e.g. 12'3 becomes 12''3; a null invoice number becomes an empty string.
                string invoiceNoSql = (model.InvoiceNo ?? string.Empty).Replace("'", "''");

                // The driver is matched by sales employee name, then to an HR employee, then to
                // the user whose user name equals that employee's first name; that user's
                // U_DeviceId is the Firebase token. ShipTo prefers U_ShipTo when it is not blank,
                // otherwise Address2.
                string query = @"SELECT I.""CardName"" as ""CustomerName"", I.""U_Remark"" as ""Remark"", TO_VARCHAR(I.""DocDueDate"", 'DD/MM/YYYY') AS ""DeliveryDate"",
                                 CASE WHEN IFNULL(LTRIM(RTRIM(I.""U_ShipTo"")), '') <> '' THEN I.""U_ShipTo"" ELSE I.""Address2"" END AS ""ShipTo"", 
                                 U.""U_DeviceId"" FROM OINV I INNER JOIN OSLP S ON I.""U_Driver"" = S.""SlpName"" INNER JOIN OHEM E ON S.""SlpCode"" = E.""salesPrson""
                                INNER JOIN OUSR U  ON U.""U_NAME"" = E.""firstName"" WHERE I.""DocNum"" = '" + invoiceNoSql + "'";

                oRecordSet.DoQuery(query);

                if (oRecordSet.RecordCount == 0)
                {
                    // Exceptions thrown here are caught below, so the caller receives this message
                    // in IR.Error with status 2.
                    throw new Exception("Device ID not found for this invoice");
                }

                // Only the first row is read; if several users match, the others are ignored.
                string deviceId = Convert.ToString(oRecordSet.Fields.Item("U_DeviceId").Value)?.Trim();
                string customerName = Convert.ToString(oRecordSet.Fields.Item("CustomerName").Value)?.Trim();
                string remark = Convert.ToString(oRecordSet.Fields.Item("Remark").Value)?.Trim();
                string deliveryDate = Convert.ToString(oRecordSet.Fields.Item("DeliveryDate").Value)?.Trim();
                string shipTo = Convert.ToString(oRecordSet.Fields.Item("ShipTo").Value)?.Trim();
                string invoiceNo = model.InvoiceNo;

                if (string.IsNullOrEmpty(deviceId))
                {
                    throw new Exception("Device ID is empty");
                }

                string serviceAccountPath = ConfigurationManager.AppSettings["AppKeyFilePath"];
                if (!File.Exists(serviceAccountPath))
                {
                    throw new Exception("Firebase JSON file not found");
                }

                // The default Firebase app is created once per process from the key file named by
                // AppKeyFilePath and reused by later calls.
                if (FirebaseAdmin.FirebaseApp.DefaultInstance == null)
                {
                    FirebaseAdmin.FirebaseApp.Create(new FirebaseAdmin.AppOptions()
                    {
                        Credential = Google.Apis.Auth.OAuth2.GoogleCredential.FromFile(serviceAccountPath)
                    });
                }

                // Optional lines are added only when their value is not blank. For an invoice with
                // only a delivery date, the body has three lines: the heading, the assignment line
                // and Delivery Date. Trim then drops the trailing newline.
                StringBuilder bodyBuilder = new StringBuilder();
                bodyBuilder.AppendLine("New Order Assigned!");
                bodyBuilder.AppendLine("Order " + invoiceNo + " for " + customerName + " has been assigned to you.");
                if (!string.IsNullOrWhiteSpace(deliveryDate)) { bodyBuilder.AppendLine("Delivery Date: " + deliveryDate); }
                if (!string.IsNullOrWhiteSpace(shipTo)) { bodyBuilder.AppendLine("Ship To: " + shipTo); }
                if (!string.IsNullOrWhiteSpace(remark)) { bodyBuilder.AppendLine("Instructions: " + remark); }
                string notificationBody = bodyBuilder.ToString().Trim();

                var message = new FirebaseAdmin.Messaging.Message()
                {
                    Token = deviceId,
                    Notification = new FirebaseAdmin.Messaging.Notification()
                    {
                        Title = "Order Assigned",
                        Body = notificationBody
                    },
                };

                // If sending throws, nothing is recorded and the catch returns status 2.
                await FirebaseAdmin.Messaging.FirebaseMessaging.DefaultInstance.SendAsync(message);

                SAPbobsCOM.Recordset oRecordSetCardCode = (SAPbobsCOM.Recordset)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                // This query matches the driver to the HR employee first name directly rather than
                // through the sales employee name, so its result can differ from the first
                // query's; with no row, no record is inserted.
                string queryCardCode = @"SELECT  I.""CardCode"", I.""DocEntry"", S.""SlpCode"" FROM OINV I INNER JOIN OHEM H ON I.""U_Driver"" = H.""firstName"" 
                                      INNER JOIN OSLP S ON H.""salesPrson"" = S.""SlpCode"" WHERE I.""DocNum"" = '" + invoiceNoSql + "'";
                oRecordSetCardCode.DoQuery(queryCardCode);

                if (oRecordSetCardCode.RecordCount > 0)
                {
                    string DocEntry = oRecordSetCardCode.Fields.Item("DocEntry").Value.ToString();
                    string SlpCode = oRecordSetCardCode.Fields.Item("SlpCode").Value.ToString();
                    string Value = oRecordSetCardCode.Fields.Item("CardCode").Value.ToString();
                    InsertNotification(model.InvoiceNo, DocEntry, SlpCode, Value, notificationBody);
                }

                if (oCompany.Connected) { oCompany.Disconnect(); }

                // Success is reported after the notification is sent, whether or not a record was
                // inserted.
                _responseModel.StatusCode = 1;
                _responseModel.StatusMessage = "Driver assignment notification sent successfully";
                return _responseModel;
            }
            catch (Exception ex)
            {
                if (oCompany.Connected) { oCompany.Disconnect(); }
                IR.Error = ex.Message;
                _responseModel.ResponseData = IR;
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = "Error while sending driver notification";
                return _responseModel;
            }
        }
    }
}
