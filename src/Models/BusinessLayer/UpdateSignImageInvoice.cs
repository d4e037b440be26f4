/*
 * Records a mobile delivery update against an existing A/R invoice in SAP Business One through the
 * DI API, and can email the customer a PDF of it. The method connects, writes the raw request to a
 * log file, finds the invoice's DocEntry by its number, and copies status, GPS and user fields
 * onto the loaded document. Base64 signature and photo images are saved as files and attached to
 * the invoice's attachment record, which is created or extended. A status of "C" requires at least
 * one such attachment. After a successful update, SendMail "test" exports a Crystal Reports PDF
 * and sends it by SMTP, using a stored mail flag to send only once per invoice.
 */
using System;
using SAPbobsCOM;
using System.Web;
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.LogTracker;
using System.IO;
using System.Linq;
using System.Configuration;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.Net;
using System.Drawing;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using FirebaseAdmin.Messaging;
using Google.Apis.Auth.OAuth2;
using System.Net.Mail;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Every exit writes into the shared _responseModel field and returns that same instance.
        /// The connection opened by DIAPIConnectCompay is disconnected on the failure exits, but
        /// not on the success returns.
        /// </summary>
        public ResponseModel UpdateSignImageInvoice(PostingSignImageInvoice model)
        {
                // Stays -1 unless oDraft.Update runs; zero from Update means success, and any
                // other value leads to the error branch.
                int updateResult = -1;
                // Shared by every path: Error is filled on failures, and MailStatus collects email
                // results that the final fall-through response reports.
                InvoiceReceipt invoiceReceipt = new InvoiceReceipt();
            // Success is detected only by an exact match with this text; any other returned string
            // is treated as the error and handed back in the else branch.
            string totalResult = DIAPIConnectCompay();
                if (totalResult == "Company Connected Successfully")
                {
                    try
                    {
                    // JSON Request log
                    string filepath = "";
                    string logPath = "";
                    filepath = "FilePath";
                    // The configured folder is joined to the file name by plain concatenation, so
                    // the setting must end with a path separator.
                    logPath = ConfigurationSettings.AppSettings.Get(filepath);
                    StreamWriter log = null;
                    // Logging failures are swallowed by the empty catch, so a bad log folder never
                    // stops the invoice update.
                    try
                    {
                        string jsonRequest = JsonConvert.SerializeObject(model);
                        string fileName = "Invoice";
                        // Each request gets its own file, named from a second-resolution
                        // timestamp, for example "Invoice" followed by fourteen digits and ".txt".
                        logPath = logPath + fileName + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        log = File.AppendText(logPath);
                        log.WriteLine(jsonRequest.ToString());
                        log.Close();
                    }
                    catch (Exception)
                    {
                    }
                    // JSON Request log
                    string CustomerCode = model.CustomerCode;
                    string BP_Name = string.Empty;
                    string ContactPerson = string.Empty;
                    string postingDate = model.InvoiceDate;
                    string documentNumber = model.InvoiceNumber;
                    // Doubling single quotes lets the invoice number sit inside the quoted SQL
                    // literals below; for example O'12 becomes O''12. A null number becomes an
                    // empty string.
                    string documentNumberSql = (documentNumber ?? string.Empty).Replace("'", "''");
                    string remarks = string.Empty;
                    string U_remarks = "0";
                    string U_DeliveryCode = string.Empty;
                    string U_DeliveryTrip_Name = string.Empty;
                   
                    Recordset cmpRS = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                    int docEntry = 0;
                    // DocNum is the number users see, while GetByKey needs the internal DocEntry,
                    // so the number is looked up here first.
                    string query = "SELECT \"DocEntry\" FROM OINV WHERE \"DocNum\" = '" + documentNumberSql + "' ";
                    Recordset oRecordSet = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                    oRecordSet.DoQuery(query);
                    // An unknown invoice number fails early, before anything is written.
                    if (oRecordSet.RecordCount == 0)
                    {
                        if (oCompany.Connected) { oCompany.Disconnect(); }
                        invoiceReceipt.Error = "Invoice: Document cannot be found";
                        _responseModel.ResponseData = invoiceReceipt;
                        _responseModel.StatusCode = (int)StatusCodes.Failed;
                        _responseModel.StatusMessage = "Failed";
                        return _responseModel;
                    }

                    // If several rows match, only the first row's DocEntry is used.
                    docEntry = Convert.ToInt32(oRecordSet.Fields.Item("DocEntry").Value);

                    Documents oDraft = (Documents)oCompany.GetBusinessObject(BoObjectTypes.oInvoices);
                    // If the key cannot be loaded, the whole update block is skipped and control
                    // falls to the final response at the end of the method.
                    if (oDraft.GetByKey(docEntry))
                    {
                        // These user-field values are only staged on the object; nothing is saved
                        // until oDraft.Update further down.
                        oDraft.UserFields.Fields.Item("U_CreatedBy").Value = "Mobile";
                        oDraft.UserFields.Fields.Item("U_CreatedBy_MobileUser").Value = model.Username;
                        oDraft.UserFields.Fields.Item("U_OrderStatus").Value = model.Status;
                        oDraft.UserFields.Fields.Item("U_DateTime").Value = model.CurrentDateTime;
                        // A missing latitude or longitude is stored as an empty string rather than
                        // null.
                        if (model.Latitude == null)
                        {
                            oDraft.UserFields.Fields.Item("U_Latitude").Value = "";
                        }
                        else
                        {
                            oDraft.UserFields.Fields.Item("U_Latitude").Value = model.Latitude;
                        }
                        if (model.Longitude == null)
                        {
                            oDraft.UserFields.Fields.Item("U_Longitude").Value = "";
                        }
                        else
                        {
                            oDraft.UserFields.Fields.Item("U_Longitude").Value = model.Longitude;
                        }
                        oDraft.UserFields.Fields.Item("U_CurrentAddress").Value = model.CurrentAddress;
                        oDraft.UserFields.Fields.Item("U_PackStatus").Value = model.PackStatus;
                        oDraft.UserFields.Fields.Item("U_Remark").Value = model.Remark;
                        oDraft.UserFields.Fields.Item("U_Driver").Value = model.Username;

                        string signature = model.Signature;
                        // Handle the image
                        string filePath = string.Empty;

                        // A null signature also enters this block; FromBase64String then throws,
                        // the catch logs it, and filePath stays empty so no signature is attached.
                        if (signature != string.Empty)
                        {
                            // Any decode or write error clears filePath, so a bad signature is
                            // skipped instead of failing the request.
                            try
                            {
                                // Convert the base64 string to byte array
                                byte[] imageBytes = Convert.FromBase64String(signature);

                                // Create a memory stream and load the bytes into it
                                using (MemoryStream memoryStream = new MemoryStream(imageBytes))
                                {
                                    // Create the Bitmap from the memory stream
                                    using (Image.FromStream(memoryStream))
                                    {
                                        // The attachment folder comes from OADP.AttachPath and is
                                        // concatenated directly, so it must end with a separator.
                                        // Image.FromStream is only used to check that the bytes
                                        // form an image; the original bytes are written unchanged,
                                        // so the .Bmp extension does not reflect the real format.
                                        string zpath = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                        filePath = zpath + "Signature_Invoice" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                        ErrorLog.WriteLog("PostingInvoice : Signature FilePath : " + filePath.ToString());
                                        // Save the bytes to the .Bmp file
                                        File.WriteAllBytes(filePath, imageBytes);
                                    }
                                }
                            }
                            catch (Exception Ex)
                            {
                                // Clearing the path after an error keeps a partly written or
                                // rejected file from being added as an attachment line.
                                ErrorLog.WriteLog("PostingInvoice : Signature error : " + Ex.ToString());
                                filePath = "";
                            }

                        }

                        string image = model.Image;
                        // Handle the image
                        string filePath1 = string.Empty;

                        // Unlike the signature check, null and empty are both skipped here, so a
                        // missing photo never reaches the decoder.
                        if (!string.IsNullOrEmpty(image))
                        {
                            try
                            {
                                // Convert the base64 string to byte array
                                byte[] imageBytes = Convert.FromBase64String(image);

                                // Create a memory stream and load the bytes into it
                                using (MemoryStream memoryStream = new MemoryStream(imageBytes))
                                {
                                    // Create the Bitmap from the memory stream
                                    using (Image image1 = Image.FromStream(memoryStream))
                                    {
                                        // Photos go to OADP.BitmapPath, while signatures go to
                                        // AttachPath. Both names carry the same timestamp style,
                                        // and their "Image"/"Signature" prefixes are what the
                                        // later LIKE queries look for.
                                        string pc = SingleQuery("Select IFNULL(\"BitmapPath\",'') as \"BitmapPath\" from OADP");

                                        filePath1 = pc + "Image_Invoice" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                        ErrorLog.WriteLog("PostingInvoice : Image FilePath : " + filePath1);

                                        // Save the bytes to the .Bmp file
                                        File.WriteAllBytes(filePath1, imageBytes);
                                    }
                                }
                            }
                            catch (Exception Ex)
                            {
                                ErrorLog.WriteLog("PostingInvoice : Image error : " + Ex);
                                filePath1 = "";
                            }
                        }

                        // IFNULL makes an invoice with no attachment record return "0", which is
                        // treated below the same as an empty result.
                        string AttachmentId = SingleQuery("SELECT IFNULL(\"AtcEntry\",0) FROM OINV WHERE \"DocNum\" = '" + documentNumberSql + "'");

                        Attachments2 oAttachments = null;
                        oAttachments = oCompany.GetBusinessObject(BoObjectTypes.oAttachments2) as Attachments2;
                        // An existing record is loaded and positioned on its last line, so the
                        // Lines.Add calls below append after the existing files.
                        if (!string.IsNullOrEmpty(AttachmentId) && AttachmentId != "0")
                        {
                            if (oAttachments.GetByKey(int.Parse(AttachmentId)))
                            {
                                oAttachments.Lines.SetCurrentLine(oAttachments.Lines.Count - 1);
                            }
                        }
                        else
                        {
                            // With no existing record, a fresh Attachments2 object is used, and it
                            // will be created with Add instead of Update.
                            oAttachments = oCompany.GetBusinessObject(BoObjectTypes.oAttachments2) as Attachments2;
                        }

                        if (!string.IsNullOrEmpty(filePath))
                        {
                            oAttachments.Lines.Add();
                            oAttachments.Lines.FileName = Path.GetFileNameWithoutExtension(filePath);
                            // Substring(1) drops the leading dot, so ".Bmp" becomes "Bmp". It
                            // assumes every path has an extension, which the fixed ".Bmp" suffix
                            // above guarantees.
                            oAttachments.Lines.FileExtension = Path.GetExtension(filePath).Substring(1);
                            // SourcePath is the folder the file was just written to; FileName and
                            // FileExtension identify the file inside it.
                            oAttachments.Lines.SourcePath = Path.GetDirectoryName(filePath);
                        }

                        if (!string.IsNullOrEmpty(filePath1))
                        {
                            oAttachments.Lines.Add();
                            oAttachments.Lines.FileName = Path.GetFileNameWithoutExtension(filePath1);
                            oAttachments.Lines.FileExtension = Path.GetExtension(filePath1).Substring(1);
                            oAttachments.Lines.SourcePath = Path.GetDirectoryName(filePath1);
                        }

                        int lRetCodeEntry = -1;

                        // The same existence test as above decides between creating the record
                        // with Add and saving it with Update. Either way, success ties the record
                        // to the invoice through AttachmentEntry.
                        if (string.IsNullOrEmpty(AttachmentId) || AttachmentId == "0")
                        {
                            if (oAttachments.Add() == 0)
                            {
                                // GetNewObjectKey returns the key of the record just added, as a
                                // string, so it is parsed into the new AbsEntry.
                                lRetCodeEntry = int.Parse(oCompany.GetNewObjectKey());
                                oDraft.AttachmentEntry = lRetCodeEntry;
                            }
                        }
                        else
                        {
                            if (oAttachments.Update() == 0)
                            {
                                // An updated record keeps its existing key, so the old id is
                                // reused.
                                lRetCodeEntry = int.Parse(AttachmentId);
                                oDraft.AttachmentEntry = lRetCodeEntry;
                            }
                        }

                        // Only true when the record was saved and at least one file was added in
                        // this call. For example, a saved signature, an empty photo and a
                        // successful Add give true; a successful Update with no new files gives
                        // false.
                        bool attachedNow = lRetCodeEntry != -1 && (!string.IsNullOrEmpty(filePath) || !string.IsNullOrEmpty(filePath1));
                        if (attachedNow)
                        {
                            oDraft.UserFields.Fields.Item("U_IsTrackingScanned").Value = "Yes";
                        }

                        // A completed ("C") order must have proof of delivery: either earlier
                        // Image/Signature attachment lines on the invoice or files attached in
                        // this call.
                        if (model.Status == "C")
                        {
                            // The path is rebuilt as trgtPath + '\' + FileName + '.Bmp'. With the
                            // LEFT JOINs, the LIKE filter in WHERE removes invoices with no
                            // matching line, giving zero rows. The invoice row still holds its old
                            // AtcEntry until oDraft.Update runs, so a record created just above is
                            // not visible here, which is why attachedNow is also checked.
                            string attachmentQuery = @" SELECT CONCAT(CONCAT(CONCAT(C.""trgtPath"", '\'), C.""FileName""), '.Bmp') AS ""FullFilePath"" 
                                                FROM OINV A 
                                                LEFT JOIN OATC B ON A.""AtcEntry"" = B.""AbsEntry"" 
                                                LEFT JOIN ATC1 C ON C.""AbsEntry"" = B.""AbsEntry""
                                                WHERE A.""DocNum"" = '" + documentNumberSql + @"' 
                                                AND (C.""FileName"" LIKE '%Image%' OR C.""FileName"" LIKE '%Signature%')";

                            Recordset attachRS = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                            attachRS.DoQuery(attachmentQuery);

                            // Returning here leaves any attachment record added or updated above
                            // in place, while the invoice fields are not saved.
                            if (attachRS.RecordCount == 0 && !attachedNow)
                            {
                                InvoiceReceipt invoiceReceipt1 = new InvoiceReceipt();
                                if (oCompany.Connected) { oCompany.Disconnect(); }
                                invoiceReceipt1.Error = "Cannot complete the order without attachments (Signature or Image).";
                                _responseModel.ResponseData = invoiceReceipt1;
                                _responseModel.StatusCode = (int)StatusCodes.Failed;
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;
                            }
                        }

                        // Update document
                        updateResult = oDraft.Update();
                    if (updateResult != 0)
                    {
                        InvoiceReceipt invoiceReceipt1 = new InvoiceReceipt();
                        // The error text is read before disconnecting, because it comes from the
                        // live company connection.
                        string error = oCompany.GetLastErrorDescription().ToString();
                        if (oCompany.Connected) { oCompany.Disconnect(); }
                        // Double quotes in the SAP message are replaced with spaces so the text
                        // embeds cleanly in the JSON response.
                        invoiceReceipt1.Error = "Invoice :" + error.ToString().Replace('"', ' ').Trim();
                        _responseModel.ResponseData = invoiceReceipt1;
                        _responseModel.StatusCode = (int)StatusCodes.Failed;
                        _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                        return _responseModel;
                    }

                    // Email is only attempted when SendMail is exactly "test"; any other value
                    // returns success right after the update.
                    if (model.SendMail == "test")
                    {


                        // This query runs after the update, so it now sees attachments linked in
                        // this call as well as earlier ones. Mail is only considered when at least
                        // one Image or Signature line exists.
                        string attachmentQuery = @" SELECT CONCAT(CONCAT(CONCAT(C.""trgtPath"", '\'), C.""FileName""), '.Bmp') AS ""FullFilePath"" FROM OINV A LEFT JOIN OATC B ON A.""AtcEntry"" = B.""AbsEntry"" LEFT JOIN ATC1 C ON C.""AbsEntry"" = B.""AbsEntry"" WHERE A.""DocNum"" = '" + documentNumberSql + @"' AND (C.""FileName"" LIKE '%Image%' OR C.""FileName"" LIKE '%Signature%')";

                        Recordset attachRS = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                        attachRS.DoQuery(attachmentQuery);

                        if (attachRS.RecordCount > 0)
                        {
                            // Check mail status first
                            string documentNum = model.InvoiceNumber;
                            // Null or blank U_MailStatus reads as "No", so an invoice is only
                            // skipped once a successful send has stored "Yes".
                            string mailStatusResult = SingleQuery("SELECT CASE WHEN \"U_MailStatus\" IS NULL OR TRIM(\"U_MailStatus\") = '' THEN 'No' ELSE \"U_MailStatus\" END AS \"MailStatusResult\" FROM OINV WHERE \"DocNum\" = '" + documentNumberSql + "'");

                            if (mailStatusResult != "Yes")  // Only send email if not already sent
                            {

                                DownloadPDF downloadPDF = new DownloadPDF();

                                // An empty invoice number skips the whole mail block and falls
                                // through to the final response.
                                if (!string.IsNullOrEmpty(documentNum))
                                {

                                    string filepath1 = ConfigurationSettings.AppSettings.Get("CrystalReportPath_DOReport");
                                    string crystalParameters = ConfigurationSettings.AppSettings.Get("SAPConnect");
                                    // SAPConnect is a semicolon-separated setting, and the
                                    // database user and password are its fifth and sixth parts. A
                                    // value with fewer than six parts throws here and ends in the
                                    // outer catch.
                                    string[] crystalsplittedparm = crystalParameters.Split(';');
                                    string SQLUser = crystalsplittedparm[4];
                                    string SQLPaassword = crystalsplittedparm[5];
                                    ReportDocument oRpt = new ReportDocument();
                                    oRpt.Load(filepath1);
                                    oRpt.SetDatabaseLogon(SQLUser, SQLPaassword);
                                    string documentNumber1 = documentNum;
                                    // The report's "DocKey@" parameter takes the internal
                                    // DocEntry, which is fetched again as a string for
                                    // SetParameterValue.
                                    string docEntry1 = SingleQuery("SELECT \"DocEntry\" FROM OINV WHERE \"DocNum\" = '" + documentNumberSql + "'");
                                    string customerEmail = "";
                                    string CCEmails = "";

                                    Recordset customerEmailRS = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                                    // The recipients come from the business partner's U_To_Email
                                    // and U_CC_Email fields; if no row is found, both stay empty
                                    // and the send is refused below.
                                    string customerEmailQuery = @"SELECT C.""U_To_Email"" AS ""CustomerEmail"", C.""U_CC_Email"" AS ""CCEmail"" FROM OINV I  JOIN OCRD C ON I.""CardCode"" = C.""CardCode"" WHERE I.""DocNum"" = '" + documentNumberSql + @"'";
                                    customerEmailRS.DoQuery(customerEmailQuery);
                                    if (customerEmailRS.RecordCount > 0)
                                    {
                                        customerEmail = 
                                            Convert.ToString(customerEmailRS.Fields.Item("CustomerEmail").Value);
                                        CCEmails =
                                            Convert.ToString(customerEmailRS.Fields.Item("CCEmail").Value);
                                    }


                                    // The export folder is concatenated with the file name, so the
                                    // setting must end with a separator; it is created if it does
                                    // not exist yet.
                                    string pdfpath = ConfigurationSettings.AppSettings.Get("CrystalReportExportPath");
                                    string url = ConfigurationSettings.AppSettings.Get("pdfURL");

                                    oRpt.SetParameterValue("DocKey@", docEntry1);
                                    string exportPath = pdfpath;
                                    if (!Directory.Exists(exportPath))
                                    {
                                        Directory.CreateDirectory(exportPath);
                                    }

                                    // The name depends only on the invoice number, so re-exporting
                                    // the same invoice overwrites the earlier PDF. pdfFilePath is
                                    // the same path that ExportToDisk writes.
                                    string pdfFileName = "InvoiceReport_DocNo_" + documentNumber1 + ".pdf";
                                    string pdfFilePath = exportPath + pdfFileName;

                                    oRpt.ExportToDisk(ExportFormatType.PortableDocFormat, pdfpath + "InvoiceReport_DocNo_" + documentNumber1 + ".pdf");
                                    // The report is closed and disposed before mailing, so its
                                    // resources are released whether or not the email succeeds.
                                    oRpt.Close();
                                    oRpt.Dispose();

                                    // The public URL is built by joining the pdfURL setting with
                                    // the same file name.
                                    downloadPDF.PdfURL = url + "InvoiceReport_DocNo_" + documentNumber1 + ".pdf";

                                    // "@" marks where double-quoted identifiers go, and the
                                    // Replace turns every "@" into a quote. SMTP settings and
                                    // message text come from the company-wide OADM row, with
                                    // IFNULL turning missing values into empty strings.
                                    Query = "SELECT IFNULL(@U_MailID@, '') AS @MailID@, IFNULL(@U_MailPwd@, '') AS @MailPwd@, IFNULL(@U_Server@, '') AS @Server@,IFNULL(@U_UPort@, '') AS @Port@, IFNULL(@U_Subject@, '') AS @Subject@, IFNULL(@U_Msg_Body@, '') AS @MsgBody@ FROM OADM";
                                    Query = Query.Replace("@", "\"");
                                    Recordset rs = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);

                                    rs.DoQuery(Query);
                                    string senderMail = Convert.ToString(rs.Fields.Item("MailID").Value);
                                    string senderPWD = Convert.ToString(rs.Fields.Item("MailPwd").Value);
                                    string senderHost = Convert.ToString(rs.Fields.Item("Server").Value);
                                    int senderPort;
                                    // A missing or non-numeric port leaves senderPort at 0 instead
                                    // of throwing.
                                    int.TryParse(Convert.ToString(rs.Fields.Item("Port").Value), out senderPort);
                                    string subject = Convert.ToString(rs.Fields.Item("Subject").Value);
                                    string body = Convert.ToString(rs.Fields.Item("MsgBody").Value);

                                    string toAddress = customerEmail;

                                    try
                                    {
                                        // Building the sender address first makes a malformed
                                        // sender fail into the catch blocks below before any
                                        // recipient is processed.
                                        MailAddress senderMailAddress = new MailAddress(senderMail);

                                        // Both addresses must be non-empty; otherwise the else
                                        // branch records which one is missing and sets the mail
                                        // flag to "No".
                                        if (!string.IsNullOrEmpty(toAddress) && !string.IsNullOrEmpty(senderMail))
                                        {
                                            MailMessage mail = new MailMessage();
                                            mail.From = senderMailAddress;
                                            // This replaces the From set on the previous line with
                                            // the same address plus a display name.
                                            mail.From = new MailAddress(senderMail, "Northwind Deliveries");

                                            if (!string.IsNullOrWhiteSpace(customerEmail))
                                            {
                                                // Normalize delimiters: replace commas with semicolons
                                                string normalized = customerEmail.Replace(",", ";");
                                                // Commas and semicolons both separate To addresses,
                                                // and empty entries are dropped. For example, "x,
                                                // y;;z" gives three candidates.
                                                string[] toAddresses = normalized.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                                foreach (var addr in toAddresses)
                                                {
                                                    var trimmed = addr.Trim();
                                                    if (!string.IsNullOrEmpty(trimmed))
                                                    {
                                                        try
                                                        {
                                                            // An invalid To address is skipped silently, so the
                                                            // message can still go to the remaining valid ones.
                                                            mail.To.Add(new MailAddress(trimmed));
                                                        }
                                                        catch (FormatException)
                                                        {
                                                        }
                                                    }
                                                }
                                            }

                                            // Add CC emails if available
                                            if (!string.IsNullOrWhiteSpace(CCEmails))
                                            {
                                                // CC addresses are split only on semicolons, and an
                                                // invalid one is not caught here; its
                                                // FormatException aborts the whole send and marks
                                                // the mail status "No".
                                                string[] ccAddresses = CCEmails.Split(';');
                                                foreach (string address in ccAddresses)
                                                {
                                                    string trimmedAddress = address.Trim();
                                                    if (!string.IsNullOrEmpty(trimmedAddress))
                                                    {
                                                        mail.CC.Add(new MailAddress(trimmedAddress));
                                                    }
                                                }
                                            }

                                            mail.Subject = subject;
                                            mail.Body = body;

                                            // The PDF is always the first attachment; if it is
                                            // missing, the constructor throws and the general
                                            // catch records the failure.
                                            mail.Attachments.Add(new System.Net.Mail.Attachment(pdfFilePath));

                                            // Add image attachments last
                                            string attQuery = @" SELECT CONCAT(CONCAT(CONCAT(C.""trgtPath"", '\'), C.""FileName""), '.Bmp') AS ""FullFilePath"" 
                                     FROM OINV A 
                                     LEFT JOIN OATC B ON A.""AtcEntry"" = B.""AbsEntry"" 
                                     LEFT JOIN ATC1 C ON C.""AbsEntry"" = B.""AbsEntry"" 
                                     WHERE A.""DocNum"" = '" + documentNumberSql + @"' AND C.""FileName"" LIKE '%Image%'";
                                            Recordset attRS = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                                            attRS.DoQuery(attQuery);

                                            // Rows whose file no longer exists on disk are
                                            // skipped, so a moved attachment does not block the
                                            // email.
                                            if (!attRS.EoF)
                                            {
                                                while (!attRS.EoF)
                                                {
                                                    string filePath2 = attRS.Fields.Item("FullFilePath").Value.ToString();
                                                    if (!string.IsNullOrWhiteSpace(filePath2) && File.Exists(filePath2))
                                                    {
                                                        try
                                                        {
                                                            System.Net.Mail.Attachment data = new System.Net.Mail.Attachment(filePath2);
                                                            mail.Attachments.Add(data);
                                                        }
                                                        catch (Exception imgAttEx)
                                                        {
                                                            // The failure is appended to MailStatus, but this
                                                            // text is overwritten by the success message once
                                                            // the send completes.
                                                            invoiceReceipt.MailStatus = invoiceReceipt.MailStatus + " | Image attachment failed: " + imgAttEx.Message;
                                                            ErrorLog.WriteLog("Email Send Error : " + imgAttEx.ToString());
                                                        }
                                                    }
                                                    attRS.MoveNext();
                                                }
                                            }

                                            // Update SmtpClient with port
                                            SmtpClient smtpClient = new SmtpClient(senderHost, senderPort);
                                            smtpClient.Credentials = new NetworkCredential(senderMail, senderPWD);
                                            // SSL is always on, so the configured server and port
                                            // must accept a secure SMTP connection.
                                            smtpClient.EnableSsl = true;

                                            smtpClient.Send(mail);
                                            invoiceReceipt.MailStatus = "Email sent successfully";
                                            // Mark as sent in database
                                            UpdateMailStatus(documentNum, "Yes");
                                            _responseModel.StatusCode = (int)StatusCodes.Success;
                                            _responseModel.StatusMessage = "Invoice " + model.InvoiceNumber + " updated and email sent successfully";
                                            // This success return leaves ResponseData as it was
                                            // and does not disconnect the company.
                                            return _responseModel;
                                        }
                                        else
                                        {
                                            // After disconnecting, control leaves the try and
                                            // reaches the final response, which reports MailStatus
                                            // with a Failed status.
                                            if (oCompany.Connected) { oCompany.Disconnect(); }
                                            if (string.IsNullOrEmpty(toAddress)) invoiceReceipt.MailStatus = "Failed to send email: Customer Email is not provided";
                                            else if (string.IsNullOrEmpty(senderMail)) invoiceReceipt.MailStatus = "Failed to send email: Sender Email is not provided";
                                            // Storing "No" keeps the invoice eligible for another
                                            // send attempt on a later call.
                                            UpdateMailStatus(documentNum, "No");
                                        }
                                    }
                                    catch (FormatException fmtEx)
                                    {
                                        // Every mail failure path sets the flag to "No" and then
                                        // falls through to the final Failed response, even though
                                        // the invoice itself was already updated.
                                        invoiceReceipt.MailStatus = "Failed to send email: Invalid email address. Error: " + fmtEx.Message;
                                        UpdateMailStatus(documentNum, "No");
                                        ErrorLog.WriteLog("Email Send Error : " + fmtEx.ToString());
                                    }
                                    catch (Exception ex)
                                    {
                                        invoiceReceipt.MailStatus = "Failed to send email: " + ex.Message;
                                        UpdateMailStatus(documentNum, "No");
                                        ErrorLog.WriteLog("Email Send Error : " + ex.ToString());
                                    }
                                }
                            }
                            else
                            {
                                // The mail was already sent for this invoice, so the update is
                                // reported as successful without resending.
                                _responseModel.StatusCode = (int)StatusCodes.Success;
                                _responseModel.StatusMessage = "Invoice " + model.InvoiceNumber + " updated successfully";
                                return _responseModel;
                            }
                        }
                        else
                        {
                            _responseModel.StatusCode = (int)StatusCodes.Success;
                            _responseModel.StatusMessage = "Invoice " + model.InvoiceNumber + " updated successfully; no attachments found for email.";
                            return _responseModel;
                        }
                    }
                    else
                    {
                        _responseModel.StatusCode = (int)StatusCodes.Success;
                        _responseModel.StatusMessage = "Invoice " + model.InvoiceNumber + " updated successfully";
                        return _responseModel;
                    }
                    }
                    
                }
                    catch (Exception ex)
                    {
                        // Catches failures from the lookup, the attachment and report steps, and
                        // the configuration parsing. Any exception is returned in full in Error.
                        // StatusMessage carries the shared Query field, which this method only
                        // sets when it reaches the mail-settings lookup.
                        if (oCompany.Connected) { oCompany.Disconnect(); }
                        invoiceReceipt.Error = ex.ToString();
                        _responseModel.ResponseData = invoiceReceipt;
                        _responseModel.StatusCode = (int)StatusCodes.Failed;
                        _responseModel.StatusMessage =Query;
                        return _responseModel;
                    }
                }
                else
                {
                    // The connection text returned by DIAPIConnectCompay becomes the error shown
                    // to the caller.
                    if (oCompany.Connected) { oCompany.Disconnect(); }
                    invoiceReceipt.Error = totalResult.ToString();
                    _responseModel.ResponseData = invoiceReceipt;
                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
                // Reached when the invoice key could not be loaded, when the invoice number is
                // empty, or after an email failure. The status is Failed and the message appends
                // MailStatus, which is empty when no email was attempted.
                _responseModel.ResponseData = invoiceReceipt;
                _responseModel.StatusCode = (int)StatusCodes.Failed;
                _responseModel.StatusMessage = "Invoice " + model.InvoiceNumber + " updated; " + invoiceReceipt.MailStatus;
                return _responseModel;
            }
            }
}
