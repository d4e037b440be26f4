/*
 * Turns one mobile sales request into documents in the company database through the DI API
 * connection held in oCompany. After logging the request JSON to two files, it reads the creating
 * user's document series and sales employee, and refuses a request whose CurrentDateTime is
 * already stored on an invoice of that sales employee. Each detail row can add sold, free and
 * exchange lines to one invoice, each split across stock batches, and return lines to one credit
 * note. The invoice is added first, then the credit note linked to it, then an optional payment
 * and emailed PDF; oCompany is disconnected before _responseModel is returned.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Data.Entity;
using System.Configuration;
using SAPbobsCOM;
using Newtonsoft.Json;
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.LogTracker;
using DorvoTor;
using System.IO;
using System.Web;
using System.Web.Http;
using System.Web.Security;
using System.Net.Http;
using System.Data.SqlTypes;
using CrystalDecisions.CrystalReports.Engine;
using System.Net.Mail;
using System.Security.Cryptography.X509Certificates;
using System.Net;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Returns the shared _responseModel. Success is reported once the invoice step passes,
        /// even when the credit note, payment or email fail afterwards; those outcomes only change
        /// StatusMessage and the InvoiceReceipt fields. Failed is returned for a failed connection,
        /// a duplicate CurrentDateTime, missing header values, an invoice the DI API refuses, or
        /// any exception, with the reason placed in the InvoiceReceipt Error.
        /// </summary>
        internal ResponseModel PostingInvoice(PostingInvoiceHeader model)
        {
            // Holds the return code of the latest DI Add call; zero means the document was added,
            // and any other value sends the code to GetLastErrorDescription for the reason.
            int lRetCode = -1;
            // Response payload filled as the steps succeed: DocNum after the invoice, ReceiptNo
            // after the payment, MailStatus after the email attempt, or Error on a failed path.
            InvoiceReceipt newInvoice = new InvoiceReceipt();
            // The connection status is compared with one exact success text; any other returned
            // text is treated as the failure reason and copied into Error at the bottom of the
            // method.
            string sts = DIAPIConnectCompay();
            if (sts == "Company Connected Successfully")
            {
                try
                {
                    string query = "", urlString = "";
                    urlString = "FilePath";
                    // The FilePath setting is a folder prefix joined to the file name by plain
                    // concatenation, so it has to end with a directory separator for the log to
                    // land inside that folder.
                    urlString = ConfigurationSettings.AppSettings.Get(urlString);
                    StreamWriter writer = null;
                    // The raw request log is best effort: any exception here is swallowed, so a
                    // missing folder or locked file does not stop the posting.
                    try
                    {
                        string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                        // The stamp is month, day, four-digit year, hours, minutes and seconds;
                        // AppendText appends, so two requests within the same second share one log
                        // file instead of overwriting it.
                        urlString = urlString + "Invoice" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        writer = File.AppendText(urlString);
                        writer.WriteLine(jsonString.ToString());
                        writer.Close();
                    }
                    catch (Exception)
                    { }
                    // A second, indented copy of the request goes to a JSON folder under the
                    // application base directory; unlike the raw log, a failure while writing it
                    // is not swallowed and ends in the outer catch as a Failed response.
                    string json = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented);
                    if(json != "")
                    {
                        // The folder is created on first use, so a fresh deployment needs no JSON
                        // folder in advance.
                        string path = AppDomain.CurrentDomain.BaseDirectory + "\\";
                        path += @"JSON\";
                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }

                        // Path.GetFileName keeps only the last path segment of the customer code,
                        // so separators inside it do not create subfolders; a customer code of
                        // C001 gives Doc_Add_PostingInvoice_C001_ followed by the yyyyMMdd_HHmmss
                        // stamp and .json.
                        string strFileName = string.Format("Doc_Add_PostingInvoice_{0}_{1:yyyyMMdd_HHmmss}.json", Path.GetFileName(model.customerCode), DateTime.Now);
                        string strFilePath = path + strFileName;
                        ErrorLog.WriteLog("Doc_Add_PostingInvoice_FilePath " + strFilePath);
                        // This StreamWriter constructor truncates an existing file, so a second
                        // request for the same customer within the same second replaces the
                        // earlier JSON copy.
                        using (StreamWriter streamWriter = new StreamWriter(strFilePath))
                        {
                            streamWriter.Write(json);
                        }
                    }

                    // Results carried between the document steps: sPIDocEntry and PIDocTotal
                    // describe the added invoice, sCRDocEntry and dReceiptDocTotal the added
                    // credit note, and DocTotal their difference used as the payment amount. Empty
                    // keys and zero totals mean that step was skipped or refused.
                    string sPIDocEntry = "";
                    double PIDocTotal = 0;
                    string sCRDocEntry = "";
                    // Despite its name, sCustomerCode receives the invoice DocNum once the invoice
                    // is added; it then feeds the response DocNum, the credit note's invoice
                    // number field and the emailed report.
                    string sCustomerCode = string.Empty;
                    double dReceiptDocTotal = 0;
                    double DocTotal = 0;

                    string CustomerCode = model.customerCode;
                    string InvoiceDate = model.invoiceDate;
                    string InvoiceNumber = model.invoiceNumber;
                    // Defaults to the text 0 so the later Convert.ToInt32 still succeeds when no
                    // employee row matches, and a sales person of 0 is treated as none.
                    string sSalesPerson = "0";
                    string sSeries = string.Empty;
                    string CR_series = string.Empty;
                    string IP_Series = string.Empty;                    

                    // This one recordset is reused for the series lookup, the duplicate check and
                    // the per-return UoM lookups; it is replaced by a new recordset only after the
                    // invoice is added.
                    Recordset RecordSet = oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                    // Reads, for the employee whose first name equals createUser, the numbering
                    // series for object codes 13, 14 and 24 (invoices, credit notes and incoming
                    // payments) belonging to the user whose USER_CODE is createUser and whose Fax
                    // matches the series' U_UserCode, skipping cancellation and locked series,
                    // plus the employee's sales person. IFNULL returns 0 wherever no series or
                    // sales person exists.
                    Query = @"SELECT IFNULL((SELECT T0.""Series"" FROM NNM1 T0 
                    LEFT OUTER JOIN OUSR T1 ON T1.""Fax"" = T0.""U_UserCode"" WHERE T1.USER_CODE = '{0}' AND T0.""IsForCncl"" = 'N' AND T0.""Locked"" = 'N' AND T0.""ObjectCode"" = '13'),0) AS ""Series"",IFNULL((SELECT T0.""Series"" 
                    FROM NNM1 T0 LEFT OUTER JOIN OUSR T1 ON T1.""Fax"" = T0.""U_UserCode"" WHERE T1.USER_CODE = '{0}' AND T0.""IsForCncl"" = 'N' AND T0.""Locked"" = 'N' AND T0.""ObjectCode"" = '14'),0) AS ""SR_Series"",
                    IFNULL(T0.""salesPrson"", 0) AS ""salesPrson"", IFNULL((SELECT T0.""Series"" FROM NNM1 T0 LEFT OUTER JOIN OUSR T1 ON T1.""Fax"" = T0.""U_UserCode""
                    WHERE T1.USER_CODE = '{0}' AND T0.""IsForCncl"" = 'N' AND T0.""Locked"" = 'N' AND T0.""ObjectCode"" = '24'),0) AS ""IP_Series"" FROM OHEM T0 WHERE T0.""firstName"" = '{0}'";

                    // All four {0} placeholders, in the three series subqueries and in the
                    // employee filter, receive the same escaped createUser value.
                    Query = string.Format(Query, EscapeSqlLiteral(model.createUser));

                    RecordSet.DoQuery(Query);
                    // When no employee row matches, the defaults stand: empty series text and
                    // sales person 0, so the documents keep their own default series and sales
                    // employee.
                    if (RecordSet.RecordCount > 0)
                    {
                        RecordSet.MoveFirst();

                        // Columns are read by position: 0 is the invoice series, 1 the credit note
                        // series, 2 the sales person and 3 the incoming payment series.
                        sSeries = Convert.ToString(RecordSet.Fields.Item(0).Value);
                        CR_series = Convert.ToString(RecordSet.Fields.Item(1).Value);
                        IP_Series = Convert.ToString(RecordSet.Fields.Item(3).Value);
                        sSalesPerson = Convert.ToString(RecordSet.Fields.Item(2).Value);
                    }

                    // Duplicate guard: counts invoices whose U_DateTime equals the request's
                    // CurrentDateTime and whose sales employee is the creating user's. The invoice
                    // step writes the same CurrentDateTime into U_DateTime, so resending an
                    // already posted request finds a count above zero. With no matching employee
                    // the subquery yields no value, the comparison never holds and the count is 0.
                    string cQRY = @"SELECT Count(*) from OINV Where ""U_DateTime"" = '" + EscapeSqlLiteral(model.CurrentDateTime) + @"' and ""SlpCode"" = (SELECT TOP 1 T0.""salesPrson"" FROM OHEM T0 WHERE T0.""firstName"" = '" + EscapeSqlLiteral(model.createUser) + @"') ";
                    cQRY = cQRY.Replace("@", "\"");
                    RecordSet.DoQuery(cQRY);
                    int Cnt = 0;
                    if (RecordSet.RecordCount > 0)
                    {
                        Cnt = RecordSet.Fields.Item(0).Value;
                    }

                    // Only a count of zero lets posting continue; any earlier invoice with the
                    // same stamp and sales employee returns Failed with the already-exist message.
                    if (Cnt == 0)
                    {
                        #region Invoice and Credit Note
                        // The header must carry a customer code and an invoice date and no invoice
                        // number; the non-short-circuit & evaluates all three comparisons, and
                        // failing any of them falls through to the Failed response after the
                        // region.
                        if (CustomerCode != "" & InvoiceDate != "" & InvoiceNumber == "")
                        {
                            Documents oinvoice = null;
                            oinvoice = (Documents)oCompany.GetBusinessObject(BoObjectTypes.oInvoices);

                            // The raw date text and the parsed value are both logged so a date
                            // that parses to an unexpected day can be traced.
                            ErrorLog.WriteLog("PostingInvoice : Date format : " + InvoiceDate);
                            // InvoiceDate must be exactly eight digits in year, month, day order;
                            // any other text throws FormatException, which the outer catch turns
                            // into a Failed response before any document is added.
                            DateTime date = DateTime.ParseExact(InvoiceDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                            ErrorLog.WriteLog("PostingInvoice : DateTime : " + Convert.ToString(date));
                            oinvoice.DocDate = Convert.ToDateTime(date);
                            oinvoice.CardCode = model.customerCode;
                            oinvoice.Comments = model.remark;
                            oinvoice.DiscountPercent = Convert.ToDouble(model.DiscountPercentage);
                            oinvoice.ShipToCode = model.ShipCode;
                            // U_DateTime stores the request's CurrentDateTime, which is the value
                            // the duplicate check looks for on later requests.
                            oinvoice.UserFields.Fields.Item("U_CreatedBy").Value = "Mobile";
                            oinvoice.UserFields.Fields.Item("U_DateTime").Value = model.CurrentDateTime;
                            // Null coordinates are written as empty text so the user field always
                            // receives a string value.
                            if (model.latitude == null)
                                oinvoice.UserFields.Fields.Item("U_Latitude").Value = "";
                            else
                                oinvoice.UserFields.Fields.Item("U_Latitude").Value = model.latitude;
                            if (model.longitude == null)
                                oinvoice.UserFields.Fields.Item("U_Longitude").Value = "";
                            else
                                oinvoice.UserFields.Fields.Item("U_Longitude").Value = model.longitude;
                            oinvoice.UserFields.Fields.Item("U_CurrentAddress").Value = model.CurrentAddress;
                            // Series and sales employee from the lookup are applied only when a
                            // creating user is given; a sales person of 0 leaves the document
                            // default in place.
                            if (model.createUser != string.Empty)
                            {
                                if (sSeries != string.Empty)
                                    oinvoice.Series = Convert.ToInt32(sSeries);

                                if (Convert.ToInt32(sSalesPerson) != 0)
                                    oinvoice.SalesPersonCode = Convert.ToInt32(sSalesPerson);
                            }

                            ///Added for Mobile Oncall Signature and Picture
                            string encodedString = model.Signature;
                            string SignatureFileName = string.Empty;
                            // Only an empty string skips decoding; a null value reaches
                            // Convert.FromBase64String, which throws ArgumentNullException, and
                            // the catch below then leaves SignatureFileName empty.
                            if (encodedString != string.Empty)
                            {
                                try
                                {
                                    byte[] decodedBytes = Convert.FromBase64String(encodedString);
                                    using (MemoryStream memoryStream = new MemoryStream(decodedBytes))
                                    {
                                        // The decoded bytes are opened as an image only to check
                                        // they form a readable picture; invalid data throws and is
                                        // caught. The file written is the decoded bytes unchanged,
                                        // under a .Bmp name.
                                        using (System.Drawing.Image image = System.Drawing.Image.FromStream(memoryStream))
                                        {

                                            // The folder comes from the AttachPath column of OADP
                                            // and is joined by concatenation, so it needs a
                                            // trailing separator; the stamp uses the same format
                                            // as the raw request log.
                                            string sFilePath = SingleQuery(@"Select IFNULL(""AttachPath"",'') as ""AttachPath"" from OADP");
                                            SignatureFileName = sFilePath + "Signature_Invoice" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                            ErrorLog.WriteLog("PostingInvoice : Signature FilePath : " + SignatureFileName.ToString());
                                            // Save the image to a file
                                            System.IO.File.WriteAllBytes(SignatureFileName, decodedBytes);
                                        }
                                    }

                                }
                                catch (Exception ex)
                                {
                                    ErrorLog.WriteLog("PostingInvoice : Signature error : " + ex.ToString());
                                    // An empty name marks the signature as missing, so no
                                    // attachment line is created for it.
                                    SignatureFileName = "";
                                }
                            }

                            string Pictureencodedstring = model.Image;
                            string PictureFileName = string.Empty;
                            if (Pictureencodedstring != string.Empty)
                            {
                                try
                                {
                                    byte[] decodedBytes = Convert.FromBase64String(Pictureencodedstring);
                                    using (MemoryStream memoryStream = new MemoryStream(decodedBytes))
                                    {
                                        using (System.Drawing.Image image = System.Drawing.Image.FromStream(memoryStream))
                                        {

                                            // The picture goes to the BitmapPath folder rather
                                            // than AttachPath; otherwise it follows the same
                                            // decode, check and write steps as the signature.
                                            string sFilePath = SingleQuery(@"Select IFNULL(""BitmapPath"",'') as ""BitmapPath"" from OADP");
                                            PictureFileName = sFilePath + "Image_Invoice" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                            ErrorLog.WriteLog("PostingInvoice : Image FilePath : " + PictureFileName.ToString());
                                            // Save the image to a file
                                            System.IO.File.WriteAllBytes(PictureFileName, decodedBytes);
                                        }
                                    }

                                }
                                catch (Exception ex)
                                {
                                    ErrorLog.WriteLog("PostingInvoice : Image error : " + ex.ToString());
                                    PictureFileName = "";
                                }
                            }

                            // One attachment record collects the signature and picture files that
                            // were written; it is added before the invoice so its key can be set
                            // on the invoice.
                            Attachments2 oAttachment = oCompany.GetBusinessObject(BoObjectTypes.oAttachments2) as Attachments2;

                            if (SignatureFileName != "")
                            {
                                // Each file is described by name, extension and folder: a path
                                // ending in Signature_Invoice<stamp>.Bmp gives FileName
                                // Signature_Invoice<stamp>, FileExtension Bmp once Substring(1)
                                // drops the dot, and its directory as SourcePath.
                                oAttachment.Lines.Add();
                                oAttachment.Lines.FileName = System.IO.Path.GetFileNameWithoutExtension(SignatureFileName);
                                oAttachment.Lines.FileExtension = System.IO.Path.GetExtension(SignatureFileName).Substring(1);
                                oAttachment.Lines.SourcePath = System.IO.Path.GetDirectoryName(SignatureFileName);
                            }
                            if (PictureFileName != "")
                            {
                                oAttachment.Lines.Add();
                                oAttachment.Lines.FileName = System.IO.Path.GetFileNameWithoutExtension(PictureFileName);
                                oAttachment.Lines.FileExtension = System.IO.Path.GetExtension(PictureFileName).Substring(1);
                                oAttachment.Lines.SourcePath = System.IO.Path.GetDirectoryName(PictureFileName);
                            }

                            int lAttEntry = -1;
                            // When the attachment record is added, GetNewObjectKey returns its key
                            // and the invoice is linked through AttachmentEntry; when it is
                            // refused, the error text is read and the invoice is posted without
                            // attachments.
                            if (oAttachment.Add() == 0)
                            {
                                lAttEntry = int.Parse(oCompany.GetNewObjectKey());
                                oinvoice.AttachmentEntry = lAttEntry;
                            }
                            else
                            {
                                string sErr = oCompany.GetLastErrorDescription().ToString();
                            }

                            string sBaseEntry = string.Empty;
                            string SlpCode = "0";
                            int iBaseEntry = 0;
                            Recordset rsBaseDoc = oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                            // The sales order number takes precedence over the delivery number;
                            // each query returns one row per line of the matching document, found
                            // by DocNum, through the LEFT JOIN on its line table.
                            if (model.soNo != "")
                            {
                                Query = @"Select T0.""DocEntry"", T1.""LineNum"" from ORDR T0 LEFT JOIN RDR1 T1 ON T1.""DocEntry"" = T0.""DocEntry"" where  T0.""DocNum"" = '" + EscapeSqlLiteral(model.soNo) + "'";
                                Query = Query.Replace("@", "\"");

                                rsBaseDoc.DoQuery(Query);
                                if (rsBaseDoc.RecordCount > 0)
                                {
                                    rsBaseDoc.MoveFirst();

                                    // The first row gives the base document's DocEntry and the
                                    // LineNum of its first line; from here on iBaseEntry holds the
                                    // LineNum of the next base line to link.
                                    sBaseEntry = Convert.ToString(rsBaseDoc.Fields.Item("DocEntry").Value);
                                    iBaseEntry = Convert.ToInt32(rsBaseDoc.Fields.Item("LineNum").Value);
                                    // SlpCode is set to the row count, that is the number of base
                                    // document lines, and serves as the bound on how many detail
                                    // rows are linked; an order with three lines gives 3.
                                    SlpCode = Convert.ToString(rsBaseDoc.RecordCount);
                                }
                            }
                            else if (model.doNo != "")
                            {
                                Query = @"Select T0.""DocEntry"", T1.""LineNum"" from ODLN T0 LEFT JOIN DLN1 T1 ON T1.""DocEntry"" = T0.""DocEntry"" where  T0.""DocNum"" = '" + EscapeSqlLiteral(model.doNo) + "'";
                                Query = Query.Replace("@", "\"");

                                rsBaseDoc.DoQuery(Query);
                                if (rsBaseDoc.RecordCount > 0)
                                {
                                    rsBaseDoc.MoveFirst();

                                    sBaseEntry = Convert.ToString(rsBaseDoc.Fields.Item("DocEntry").Value);
                                    iBaseEntry = Convert.ToInt32(rsBaseDoc.Fields.Item("LineNum").Value);
                                    SlpCode = Convert.ToString(rsBaseDoc.RecordCount);
                                }
                            }

                            // The credit note is built alongside the invoice from the return
                            // details and is added only if at least one detail has a return
                            // quantity.
                            Documents oCRNote = null;
                            oCRNote = (Documents)oCompany.GetBusinessObject(BoObjectTypes.oCreditNotes);

                            // idi stays 0 while cri counts credit note lines, so idi == cri holds
                            // only before the first return line and the credit note header is
                            // filled once. i is the position of the current detail row, and
                            // iQtyLine counts invoice lines closed with Lines.Add so free and
                            // exchange lines can be placed on the next open line.
                            int idi = 0;
                            int cri = 0;
                            bool bINV = false;
                            bool bCR = false;
                            int i = 0;
                            int iQtyLine = 0;

                            // Each detail row may add up to three invoice lines, for sold, free
                            // and exchange quantity in that order, and one credit note line for
                            // each of its return details.
                            foreach (PostingInvoiceDetails pc in model.PostingInvoiceDetails)
                            {
                                string itemcode = pc.productCode.ToString();
                                // A sold quantity above zero produces one invoice line; two paths
                                // follow, one linked to a base document and one standalone, both
                                // with the same batch allocation.
                                if (Convert.ToDouble(pc.qty) > 0)
                                {
                                    bINV = true;
                                    double  qty = Convert.ToDouble(pc.qty);

                                    // A non-empty sBaseEntry means the sales order or delivery
                                    // number was found, so lines can be tied to that base
                                    // document.
                                    if (sBaseEntry != "")
                                    {
                                        // a product beyond the base document's lines gets a line of its own
                                        {
                                            // Each linked line sets the invoice Series to -1 and,
                                            // when a sales order number is given, the invoice
                                            // DocNum to that number, replacing the series chosen
                                            // from the user lookup; a non-numeric soNo throws
                                            // FormatException into the outer catch.
                                            oinvoice.Series = -1;
                                            if (model.soNo != "")
                                                oinvoice.DocNum = Convert.ToInt32(model.soNo);
                                            // The detail at position i is linked to base line i
                                            // while i is below the base line count. With a
                                            // three-line order and five details, details 0 to 2
                                            // are linked and details 3 and 4 become plain lines. i
                                            // advances for every detail, including ones with no
                                            // sold quantity, while the base recordset advances
                                            // only when a line is linked.
                                            if (model.soNo != "" && i < Convert.ToInt32(SlpCode))
                                            {
                                                string BINE = Convert.ToString(iBaseEntry);
                                                oinvoice.Lines.BaseType = Convert.ToInt32(BoObjectTypes.oOrders);
                                                oinvoice.Lines.BaseEntry = Convert.ToInt32(sBaseEntry);
                                                oinvoice.Lines.BaseLine = Convert.ToInt32(BINE);

                                                // Looks one row ahead: the recordset moves only if a
                                                // further base line exists, so iBaseEntry is ready
                                                // for the next linked detail and the cursor never
                                                // passes the last row.
                                                int j = i + 1;
                                                if (j < Convert.ToInt32(SlpCode))
                                                {
                                                    rsBaseDoc.MoveNext();
                                                    iBaseEntry = Convert.ToInt32(rsBaseDoc.Fields.Item("LineNum").Value);
                                                }
                                            }
                                            else if (model.doNo != "" && i < Convert.ToInt32(SlpCode))
                                            {
                                                string BINE = Convert.ToString(iBaseEntry);
                                                oinvoice.Lines.BaseType = Convert.ToInt32(BoObjectTypes.oDeliveryNotes);
                                                oinvoice.Lines.BaseEntry = Convert.ToInt32(sBaseEntry);
                                                oinvoice.Lines.BaseLine = Convert.ToInt32(BINE);

                                                int j = i + 1;
                                                if (j < Convert.ToInt32(SlpCode))
                                                {
                                                    rsBaseDoc.MoveNext();
                                                    iBaseEntry = Convert.ToInt32(rsBaseDoc.Fields.Item("LineNum").Value);
                                                }
                                            }
                                            oinvoice.Lines.ItemCode = itemcode;
                                            oinvoice.Lines.Quantity = qty;
                                            if (model.taxType == "I")
                                            {
                                                if (model.soNo == "")
                                                {
                                                    oinvoice.Lines.UnitPrice = 0;
                                                    oinvoice.Lines.PriceAfterVAT = Convert.ToDouble(pc.price);
                                                }
                                            }
                                            else
                                            {
                                                oinvoice.Lines.UnitPrice = Convert.ToDouble(pc.price);
                                            }
                                            // The free, exchange and return quantities are also
                                            // recorded on the sold line in user fields;
                                            // Convert.ToInt32 rounds fractional values to the
                                            // nearest integer with halves going to the even
                                            // number, so 2.5 is stored as 2.
                                            if (Convert.ToDouble(pc.focQty) > 0)
                                            {
                                                oinvoice.Lines.UserFields.Fields.Item("U_FocQty").Value = Convert.ToInt32(pc.focQty);
                                            }
                                            /// to include Exch and Return in customers portal
                                            if (Convert.ToDouble(pc.ExcQty) > 0)
                                            {
                                                oinvoice.Lines.UserFields.Fields.Item("U_ExcQty").Value = Convert.ToInt32(pc.ExcQty);
                                            }
                                            // U_ReturnQty is always written, as 0 when there is no
                                            // return, while U_FocQty and U_ExcQty are written only
                                            // when positive.
                                            if (Convert.ToDouble(pc.returnQty) > 0)
                                            {
                                                oinvoice.Lines.UserFields.Fields.Item("U_ReturnQty").Value = Convert.ToInt32(pc.returnQty);
                                            }
                                            else
                                            {
                                                oinvoice.Lines.UserFields.Fields.Item("U_ReturnQty").Value = 0;
                                            }
                                            oinvoice.Lines.WarehouseCode = pc.locationCode.ToString();
                                            oinvoice.Lines.DiscountPercent = Convert.ToDouble(pc.itemDiscount);
                                            oinvoice.Lines.TaxCode = pc.taxCode.ToString();

                                            // UomEntry is looked up from the UoM code and applied
                                            // only when found; UgpEntry, the item's UoM group, is
                                            // used only to choose the PCS query variant for group
                                            // 37.
                                            string Uom_Entry = SingleQuery(@"Select ""UomEntry"" from OUOM where ""UomCode"" = '" + EscapeSqlLiteral(pc.uomCode.ToString()) + "'");

                                            string UgpEntry = SingleQuery(@"Select ""UgpEntry"" from OITM where ""ItemCode"" = '" + EscapeSqlLiteral(itemcode.Trim()) + "'");
                                            if (Uom_Entry != string.Empty)
                                            {
                                                oinvoice.Lines.UoMEntry = Convert.ToInt32(Uom_Entry);
                                            }
                                            string Whscode = pc.locationCode.ToString().Trim();
                                            string Uomcode = pc.uomCode.ToString();
                                            string innerquery = "";
                                            // Each variant lists the item's batches in the line's
                                            // warehouse with available quantity, OBTQ Quantity
                                            // minus CommitQty, keeping those whose available
                                            // quantity divided by the BaseQty of the requested UoM
                                            // is above zero; it adds the batch number from OBTN
                                            // and PcsPerCarton as the BaseQty of the UoM named in
                                            // the variant, sorted by available quantity, largest
                                            // first.
                                            if (Uomcode == "INNER CTN")
                                            {
                                                innerquery = @" With CTE as (Select (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM 
                                                            where @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"')
                                                            and @UomEntry@= (Select @UomEntry@ from OUOM Where 
                                                            @UomCode@ = 'INNER CTN')) as @PcsPerCarton@,
                                                            (select @DistNumber@ from OBTN where @SysNumber@ = q.@SysNumber@ and @ItemCode@ = q.@ItemCode@ and @WhsCode@ = q.@WhsCode@)
                                                            @BatchNum@, 
                                                            (IFNULL(q.@Quantity@, 0) - IFNULL(q.@CommitQty@, 0)) 
                                                            AS @AvlQty@,  'N' as @AlreadySelected@ from OBTQ q  where @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"' and 
                                                            @WhsCode@ = '{0}' and (IFNULL(q.@Quantity@, 0) - IFNULL(q.@CommitQty@, 0)) / 
                                                            (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where
                                                            @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"') and @UomEntry@ =
                                                            (Select @UomEntry@ from OUOM Where @UomCode@ = '" + EscapeSqlLiteral(pc.uomCode.Trim()) + @"')) > 0)
                                                            Select @PcsPerCarton@, 
                                                            CASE WHEN 'INNER CTN' = '" + EscapeSqlLiteral(itemcode.Trim()) + @"'  THEN
                                                              @AvlQty@ 
                                                            ELSE
                                                              @AvlQty@ / @PcsPerCarton@
                                                            END as @AvlQty@,
                                                            @BatchNum@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC";
                                            }
                                            else if (Uomcode == "CTN")
                                            {
                                                // On this branch the CASE compares CTN with the
                                                // requested UoM, which is CTN here, so AvlQty stays
                                                // in base units and the allocation loop converts the
                                                // carton quantity to pieces before comparing.
                                                innerquery = @" With CTE as (Select (Select @BaseQty@ from UGP1 
                                                                where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ =
                                                                '" + EscapeSqlLiteral(itemcode.Trim()) + @"') and @UomEntry@ = (Select @UomEntry@ 
                                                                from OUOM Where @UomCode@ = 'CTN')) as @PcsPerCarton@,
                                                                (select @DistNumber@ from OBTN where @SysNumber@=q.@SysNumber@ 
                                                                and @ItemCode@=q.@ItemCode@ and @WhsCode@=q.@WhsCode@) @BatchNum@,
                                                                (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) AS @AvlQty@, 
                                                                'N' as @AlreadySelected@, q.@SysNumber@ from OBTQ q  where 
                                                                @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"' and @WhsCode@='{0}' 
                                                                and (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) / (Select 
                                                                @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from 
                                                                OITM where @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"') and @UomEntry@ 
                                                                = (Select @UomEntry@ from OUOM Where @UomCode@ = '" + EscapeSqlLiteral(pc.uomCode.Trim()) + @"')) > 0)
                                                            Select @PcsPerCarton@, 
                                                            CASE WHEN 'CTN' = '" + EscapeSqlLiteral(pc.uomCode.ToString()) + @"' THEN
                                                              @AvlQty@ 
                                                            ELSE
                                                              @AvlQty@ / @PcsPerCarton@
                                                            END as @AvlQty@,
                                                            @BatchNum@, @SysNumber@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC";
                                            }
                                            else if (Uomcode == "PCS" && UgpEntry == "37")
                                            {
                                                //for PCS only Others
                                                innerquery = @" With CTE as (Select (Select @BaseQty@ from UGP1 where 
                                                                @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = 
                                                                '" + EscapeSqlLiteral(itemcode.Trim()) + @"') and @UomEntry@ = (Select @UomEntry@ 
                                                                from OUOM Where @UomCode@ = 'PCS')) as @PcsPerCarton@,
                                                                (select @DistNumber@ from OBTN where @SysNumber@=q.@SysNumber@ 
                                                                and @ItemCode@=q.@ItemCode@ and @WhsCode@=q.@WhsCode@) @BatchNum@,
                                                                (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) AS @AvlQty@, 
                                                                'N' as @AlreadySelected@, q.@SysNumber@ from OBTQ q  where @ItemCode@ = 
                                                                '" + EscapeSqlLiteral(itemcode.Trim()) + @"' and @WhsCode@='{0}' and 
                                                                (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) / 
                                                                (Select @BaseQty@ from UGP1 where @UgpEntry@ = 
                                                                (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"') and 
                                                                @UomEntry@ = (Select @UomEntry@ from OUOM Where 
                                                                @UomCode@ = '" + EscapeSqlLiteral(pc.uomCode.Trim()) + @"')) > 0)
                                                            Select @PcsPerCarton@, 
                                                            CASE WHEN 'PCS' = '" + EscapeSqlLiteral(pc.uomCode.ToString()) + @"' THEN
                                                              @AvlQty@ 
                                                            ELSE
                                                              @AvlQty@ / @PcsPerCarton@
                                                            END as @AvlQty@,
                                                            @BatchNum@, @SysNumber@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC";
                                            }
                                            else
                                            {
                                                //else No Conversion Needed
                                                innerquery = @" With CTE as (Select (Select @BaseQty@ from UGP1 where 
                                                                @UgpEntry@ = (select @UgpEntry@ from OITM where 
                                                                @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"') and @UomEntry@ 
                                                                = (Select @UomEntry@ from OUOM Where @UomCode@ = 'CTN')) as @PcsPerCarton@,
                                                                (select @DistNumber@ from OBTN where @SysNumber@=q.@SysNumber@ 
                                                                and @ItemCode@=q.@ItemCode@ and @WhsCode@=q.@WhsCode@) @BatchNum@,
                                                                (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) AS @AvlQty@, 
                                                                'N' as @AlreadySelected@, q.@SysNumber@ from OBTQ q  where @ItemCode@ = 
                                                                '" + EscapeSqlLiteral(itemcode.Trim()) + @"' and @WhsCode@='{0}' and 
                                                                (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) / 
                                                                (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select
                                                                @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"') 
                                                                and @UomEntry@ = (Select @UomEntry@ from OUOM Where 
                                                                @UomCode@ = '" + EscapeSqlLiteral(pc.uomCode.Trim()) + @"')) > 0)
                                                            Select @PcsPerCarton@, 
                                                            CASE WHEN 'PCS' = '" + EscapeSqlLiteral(pc.uomCode.ToString()) + @"' THEN
                                                              @AvlQty@ 
                                                            ELSE
                                                              @AvlQty@ / @PcsPerCarton@
                                                            END as @AvlQty@,
                                                            @BatchNum@, @SysNumber@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC";
                                            }
                                            // The @ signs in the templates become double quotes
                                            // that quote column names; the item and UoM values
                                            // concatenated into the template pass through the same
                                            // replacement, while the warehouse code, filled into
                                            // {0} afterwards, does not.
                                            innerquery = innerquery.Replace("@", "\"");
                                            innerquery = string.Format(innerquery, EscapeSqlLiteral(Whscode.Trim()));

                                            // The final query text is logged before it runs so an
                                            // allocation can be traced to the SQL actually sent.
                                            ErrorLog.WriteLog("PostingInvoice Qty Batch Query : " + innerquery);

                                            Recordset rsbatch = oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);

                                            rsbatch.DoQuery(innerquery);
                                            string batchnum = string.Empty;
                                            double qtyfromdb = 0;
                                            double batch = 0;
                                            double pcsperqty = 0;
                                            // batch holds the quantity still to allocate, in the
                                            // line's UoM, and shrinks after each batch row.
                                            batch = qty;

                                            if (rsbatch.RecordCount > 0)
                                            {
                                                rsbatch.MoveFirst();
                                                // Greedy allocation over batches, largest first. For
                                                // cartons the need is converted to pieces: 3 CTN
                                                // with PcsPerCarton 12 against batches of 20 and 40
                                                // first takes all 20, leaving 3 - 20/12, about 1.33
                                                // cartons, then takes 1.33 × 12 = 16 from the second
                                                // batch and stops. Other UoMs compare quantities
                                                // directly. If the batches run out first, the rest
                                                // of the quantity stays unassigned.
                                                for (int k = 0; k < rsbatch.RecordCount; k++)
                                                {
                                                    batchnum = Convert.ToString(rsbatch.Fields.Item("BatchNum").Value);
                                                    qtyfromdb = Convert.ToDouble(rsbatch.Fields.Item("AvlQty").Value);
                                                    pcsperqty = Convert.ToDouble(rsbatch.Fields.Item("PcsPerCarton").Value);
                                                    double pcsqty = pc.uomCode.ToString() != "CTN" ? batch : batch * pcsperqty;

                                                    if (pcsqty <= qtyfromdb)
                                                    {
                                                        oinvoice.Lines.BatchNumbers.BatchNumber = batchnum;
                                                        if (pc.uomCode.ToString() != "CTN")
                                                        {
                                                            oinvoice.Lines.BatchNumbers.Quantity = batch;
                                                        }
                                                        else
                                                        {
                                                            oinvoice.Lines.BatchNumbers.Quantity = batch * pcsperqty;
                                                        }
                                                        // BatchNumbers.Add closes the current batch row so
                                                        // the next assignment writes a new one; setting
                                                        // batch to 0 ends the loop at the check below.
                                                        oinvoice.Lines.BatchNumbers.Add();
                                                        batch = 0;
                                                    }
                                                    else
                                                    {
                                                        oinvoice.Lines.BatchNumbers.BatchNumber = batchnum;
                                                        oinvoice.Lines.BatchNumbers.Quantity = qtyfromdb;
                                                        oinvoice.Lines.BatchNumbers.Add();
                                                        // A partial take assigns the whole available
                                                        // quantity of this batch and lowers the remaining
                                                        // need; for cartons the pieces taken are divided
                                                        // back into cartons.
                                                        batch = pc.uomCode.ToString() != "CTN" ? batch - qtyfromdb : batch - qtyfromdb / pcsperqty;
                                                    }
                                                    if (batch <= 0)
                                                        break;

                                                    rsbatch.MoveNext();
                                                }
                                            }                                           
                                        }
                                        // Lines.Add closes the invoice line and opens an empty
                                        // one; iQtyLine is incremented so it indexes that open
                                        // line for the free and exchange steps.
                                        oinvoice.Lines.Add();
                                        iQtyLine++;
                                    }
                                    else
                                    {
                                        oinvoice.Lines.ItemCode = itemcode;
                                        oinvoice.Lines.Quantity = qty;
                                        if (model.taxType == "I")
                                        {
                                            oinvoice.Lines.UnitPrice = 0;
                                            oinvoice.Lines.PriceAfterVAT = Convert.ToDouble(pc.price);
                                        }
                                        else
                                        {
                                            oinvoice.Lines.UnitPrice = Convert.ToDouble(pc.price);
                                        }
                                        if (Convert.ToDouble(pc.focQty) > 0)
                                        {
                                            oinvoice.Lines.UserFields.Fields.Item("U_FocQty").Value = Convert.ToInt32(pc.focQty);
                                        }
                                        /// to include Exch and Return in customers portal
                                        if (Convert.ToDouble(pc.ExcQty) > 0)
                                        {
                                            oinvoice.Lines.UserFields.Fields.Item("U_ExcQty").Value = Convert.ToInt32(pc.ExcQty);
                                        }
                                        if (Convert.ToDouble(pc.returnQty) > 0)
                                        {
                                            oinvoice.Lines.UserFields.Fields.Item("U_ReturnQty").Value = Convert.ToInt32(pc.returnQty);
                                        }
                                        else
                                        {
                                            oinvoice.Lines.UserFields.Fields.Item("U_ReturnQty").Value = 0;
                                        }
                                        oinvoice.Lines.WarehouseCode = pc.locationCode.ToString();
                                        oinvoice.Lines.DiscountPercent = Convert.ToDouble(pc.itemDiscount);
                                        oinvoice.Lines.TaxCode = pc.taxCode.ToString();

                                        // Same UoM and group lookups as the linked path; an
                                        // unknown UoM code leaves the item's default UoM on the
                                        // line.
                                        string Uom_Entry = SingleQuery(@"Select ""UomEntry"" from OUOM where ""UomCode"" = '" + EscapeSqlLiteral(pc.uomCode.ToString()) + "'");

                                        string UgpEntry = SingleQuery(@"Select ""UgpEntry"" from OITM where ""ItemCode"" = '" + EscapeSqlLiteral(itemcode.Trim()) + "'");

                                        if (Uom_Entry != string.Empty)
                                        {
                                            oinvoice.Lines.UoMEntry = Convert.ToInt32(Uom_Entry);
                                        }

                                        string Whscode = pc.locationCode.ToString().Trim();

                                        string Uomcode = pc.uomCode.ToString();
                                        string innerquery = "";
                                        if (Uomcode == "INNER CTN")
                                        {
                                            innerquery = @" With CTE as (Select (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM 
                                                            where @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"')
                                                            and @UomEntry@= (Select @UomEntry@ from OUOM Where 
                                                            @UomCode@ = 'INNER CTN')) as @PcsPerCarton@,
                                                            (select @DistNumber@ from OBTN where @SysNumber@ = q.@SysNumber@ and @ItemCode@ = q.@ItemCode@ and @WhsCode@ = q.@WhsCode@)
                                                            @BatchNum@, 
                                                            (IFNULL(q.@Quantity@, 0) - IFNULL(q.@CommitQty@, 0)) 
                                                            AS @AvlQty@,  'N' as @AlreadySelected@ from OBTQ q  where @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"' and 
                                                            @WhsCode@ = '{0}' and (IFNULL(q.@Quantity@, 0) - IFNULL(q.@CommitQty@, 0)) / 
                                                            (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where
                                                            @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"') and @UomEntry@ =
                                                            (Select @UomEntry@ from OUOM Where @UomCode@ = '" + EscapeSqlLiteral(pc.uomCode.Trim()) + @"')) > 0)
                                                            Select @PcsPerCarton@, 
                                                            CASE WHEN 'INNER CTN' = '" + EscapeSqlLiteral(itemcode.Trim()) + @"'  THEN
                                                              @AvlQty@ 
                                                            ELSE
                                                              @AvlQty@ / @PcsPerCarton@
                                                            END as @AvlQty@,
                                                            @BatchNum@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC";
                                        }
                                        else if (Uomcode == "CTN")
                                        {
                                            innerquery = @" With CTE as (Select (Select @BaseQty@ from UGP1 
                                                                where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ =
                                                                '" + EscapeSqlLiteral(itemcode.Trim()) + @"') and @UomEntry@ = (Select @UomEntry@ 
                                                                from OUOM Where @UomCode@ = 'CTN')) as @PcsPerCarton@,
                                                                (select @DistNumber@ from OBTN where @SysNumber@=q.@SysNumber@ 
                                                                and @ItemCode@=q.@ItemCode@ and @WhsCode@=q.@WhsCode@) @BatchNum@,
                                                                (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) AS @AvlQty@, 
                                                                'N' as @AlreadySelected@, q.@SysNumber@ from OBTQ q  where 
                                                                @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"' and @WhsCode@='{0}' 
                                                                and (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) / (Select 
                                                                @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from 
                                                                OITM where @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"') and @UomEntry@ 
                                                                = (Select @UomEntry@ from OUOM Where @UomCode@ = '" + EscapeSqlLiteral(pc.uomCode.Trim()) + @"')) > 0)
                                                            Select @PcsPerCarton@, 
                                                            CASE WHEN 'CTN' = '" + EscapeSqlLiteral(pc.uomCode.ToString()) + @"' THEN
                                                              @AvlQty@ 
                                                            ELSE
                                                              @AvlQty@ / @PcsPerCarton@
                                                            END as @AvlQty@,
                                                            @BatchNum@, @SysNumber@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC";
                                        }
                                        else if (Uomcode == "PCS" && UgpEntry == "37")
                                        {
                                            //for PCS only Others
                                            innerquery = @" With CTE as (Select (Select @BaseQty@ from UGP1 where 
                                                                @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = 
                                                                '" + EscapeSqlLiteral(itemcode.Trim()) + @"') and @UomEntry@ = (Select @UomEntry@ 
                                                                from OUOM Where @UomCode@ = 'PCS')) as @PcsPerCarton@,
                                                                (select @DistNumber@ from OBTN where @SysNumber@=q.@SysNumber@ 
                                                                and @ItemCode@=q.@ItemCode@ and @WhsCode@=q.@WhsCode@) @BatchNum@,
                                                                (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) AS @AvlQty@, 
                                                                'N' as @AlreadySelected@, q.@SysNumber@ from OBTQ q  where @ItemCode@ = 
                                                                '" + EscapeSqlLiteral(itemcode.Trim()) + @"' and @WhsCode@='{0}' and 
                                                                (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) / 
                                                                (Select @BaseQty@ from UGP1 where @UgpEntry@ = 
                                                                (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"') and 
                                                                @UomEntry@ = (Select @UomEntry@ from OUOM Where 
                                                                @UomCode@ = '" + EscapeSqlLiteral(pc.uomCode.Trim()) + @"')) > 0)
                                                            Select @PcsPerCarton@, 
                                                            CASE WHEN 'PCS' = '" + EscapeSqlLiteral(pc.uomCode.ToString()) + @"' THEN
                                                              @AvlQty@ 
                                                            ELSE
                                                              @AvlQty@ / @PcsPerCarton@
                                                            END as @AvlQty@,
                                                            @BatchNum@, @SysNumber@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC";
                                        }
                                        else
                                        {
                                            //else No Conversion Needed
                                            innerquery = @" With CTE as (Select (Select @BaseQty@ from UGP1 where 
                                                                @UgpEntry@ = (select @UgpEntry@ from OITM where 
                                                                @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"') and @UomEntry@ 
                                                                = (Select @UomEntry@ from OUOM Where @UomCode@ = 'CTN')) as @PcsPerCarton@,
                                                                (select @DistNumber@ from OBTN where @SysNumber@=q.@SysNumber@ 
                                                                and @ItemCode@=q.@ItemCode@ and @WhsCode@=q.@WhsCode@) @BatchNum@,
                                                                (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) AS @AvlQty@, 
                                                                'N' as @AlreadySelected@, q.@SysNumber@ from OBTQ q  where @ItemCode@ = 
                                                                '" + EscapeSqlLiteral(itemcode.Trim()) + @"' and @WhsCode@='{0}' and 
                                                                (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) / 
                                                                (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select
                                                                @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"') 
                                                                and @UomEntry@ = (Select @UomEntry@ from OUOM Where 
                                                                @UomCode@ = '" + EscapeSqlLiteral(pc.uomCode.Trim()) + @"')) > 0)
                                                            Select @PcsPerCarton@, 
                                                            CASE WHEN 'PCS' = '" + EscapeSqlLiteral(pc.uomCode.ToString()) + @"' THEN
                                                              @AvlQty@ 
                                                            ELSE
                                                              @AvlQty@ / @PcsPerCarton@
                                                            END as @AvlQty@,
                                                            @BatchNum@, @SysNumber@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC";
                                        }
                                        innerquery = innerquery.Replace("@", "\"");
                                        innerquery = string.Format(innerquery, EscapeSqlLiteral(Whscode.Trim()));

                                        ErrorLog.WriteLog("PostingInvoice Qty Batch Query : " + innerquery);

                                        Recordset rsbatch = oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);

                                        rsbatch.DoQuery(innerquery);
                                        string batchnum = string.Empty;
                                        double qtyfromdb = 0;
                                        double batch = 0;
                                        double pcsperqty = 0;
                                        int SysNumber = 0;
                                        batch = qty;

                                        if (rsbatch.RecordCount > 0)
                                        {
                                            rsbatch.MoveFirst();
                                            // Same greedy allocation as the linked path, taking
                                            // batches in descending available quantity until the
                                            // need reaches zero or the rows run out.
                                            for (int k = 0; k < rsbatch.RecordCount; k++)
                                            {
                                                batchnum = Convert.ToString(rsbatch.Fields.Item("BatchNum").Value);
                                                qtyfromdb = Convert.ToDouble(rsbatch.Fields.Item("AvlQty").Value);
                                                pcsperqty = Convert.ToDouble(rsbatch.Fields.Item("PcsPerCarton").Value);
                                                double pcsqty = pc.uomCode.ToString() != "CTN" ? batch : batch * pcsperqty;

                                                if (pcsqty <= qtyfromdb)
                                                {
                                                    oinvoice.Lines.BatchNumbers.BatchNumber = batchnum;
                                                    if (pc.uomCode.ToString() != "CTN")
                                                    {
                                                        oinvoice.Lines.BatchNumbers.Quantity = batch;
                                                    }
                                                    else
                                                    {
                                                        oinvoice.Lines.BatchNumbers.Quantity = batch * pcsperqty;
                                                    }
                                                    oinvoice.Lines.BatchNumbers.Add();
                                                    batch = 0;
                                                }
                                                else
                                                {
                                                    oinvoice.Lines.BatchNumbers.SetCurrentLine(k); // To select another BatchNumbers line 
                                                    oinvoice.Lines.BatchNumbers.BatchNumber = batchnum;
                                                    oinvoice.Lines.BatchNumbers.Quantity = qtyfromdb;
                                                    oinvoice.Lines.BatchNumbers.Add();
                                                    batch = pc.uomCode.ToString() != "CTN" ? batch - qtyfromdb : batch - qtyfromdb / pcsperqty;
                                                }
                                                if (batch <= 0)
                                                {
                                                    break;
                                                }
                                                rsbatch.MoveNext();
                                            }
                                        }
                                        oinvoice.Lines.Add();
                                        iQtyLine++;
                                    }
                                }
                                if (Convert.ToDouble(pc.focQty) > 0)
                                {
                                    bINV = true;
                                    itemcode = pc.productCode.ToString();
                                    double FOCQty = Convert.ToDouble(pc.focQty);

                                    oinvoice.Lines.SetCurrentLine(iQtyLine);
                                    oinvoice.Lines.ItemCode = itemcode;
                                    oinvoice.Lines.Quantity = FOCQty;
                                    oinvoice.Lines.UnitPrice = 0;
                                    oinvoice.Lines.WarehouseCode = pc.locationCode.ToString();
                                    oinvoice.Lines.DiscountPercent = 100;
                                    oinvoice.Lines.TaxCode = pc.taxCode.ToString();
                                    string Uom_Entry = SingleQuery(@"Select ""UomEntry"" from OUOM where ""UomCode"" = 'PCS'");
                                    if (Uom_Entry != string.Empty)
                                    {
                                        oinvoice.Lines.UoMEntry = Convert.ToInt32(Uom_Entry);
                                    }
                                    string Whscode = pc.locationCode.ToString().Trim();

                                    ///Different Query. Because..CTN TO PCS Conversion.
                                    ///It is a single line. So giving direct CTN to PCS BaseQty Calc.
                                    string innerquery = @" With CTE as (Select (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM 
                                                            where @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"')
                                                            and @UomEntry@= (Select @UomEntry@ from OUOM Where 
                                                            @UomCode@ = 'CTN')) as @PcsPerCarton@,
                                                            (select @DistNumber@ from OBTN where @SysNumber@ = q.@SysNumber@ and @ItemCode@ = q.@ItemCode@ and @WhsCode@ = q.@WhsCode@)
                                                            @BatchNum@, 
                                                            (IFNULL(q.@Quantity@, 0) - IFNULL(q.@CommitQty@, 0)) 
                                                            AS @AvlQty@,  'N' as @AlreadySelected@,  q.@SysNumber@ from OBTQ q  where @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"' and 
                                                            @WhsCode@ = '{0}' and (IFNULL(q.@Quantity@, 0) - IFNULL(q.@CommitQty@, 0)) / 
                                                            (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where
                                                            @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"') and @UomEntry@ =
                                                            (Select @UomEntry@ from OUOM Where @UomCode@ = 'PCS')) > 0)
                                                            Select @PcsPerCarton@, 
                                                            CASE WHEN 'PCS' = 'PCS' THEN
                                                                @AvlQty@
                                                                ELSE
                                                                @AvlQty@ / @PcsPerCarton@
                                                            END as @AvlQty@,
                                                            @BatchNum@, @SysNumber@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC";
                                    innerquery = innerquery.Replace("@", "\"");
                                    innerquery = string.Format(innerquery, EscapeSqlLiteral(Whscode.Trim()));

                                    Recordset rsbatch = oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);

                                    rsbatch.DoQuery(innerquery);
                                    string batchnum = string.Empty;
                                    double qtyfromdb = 0;
                                    double batch = 0;
                                    double pcsperqty = 0;
                                    // The free quantity is in pieces and this query's CASE always
                                    // returns AvlQty in base units, so batches are compared
                                    // directly without carton conversion.
                                    batch = FOCQty;

                                    if (rsbatch.RecordCount > 0)
                                    {
                                        rsbatch.MoveFirst();
                                        for (int k = 0; k < rsbatch.RecordCount; k++)
                                        {
                                            batchnum = Convert.ToString(rsbatch.Fields.Item("BatchNum").Value);
                                            qtyfromdb = Convert.ToDouble(rsbatch.Fields.Item("AvlQty").Value);
                                            pcsperqty = Convert.ToDouble(rsbatch.Fields.Item("PcsPerCarton").Value);

                                            if (batch <= qtyfromdb)
                                            {
                                                oinvoice.Lines.BatchNumbers.BatchNumber = batchnum;
                                                oinvoice.Lines.BatchNumbers.Quantity = batch;
                                                oinvoice.Lines.BatchNumbers.Add();
                                                batch = 0;
                                            }
                                            else
                                            {
                                                oinvoice.Lines.BatchNumbers.BatchNumber = batchnum;
                                                oinvoice.Lines.BatchNumbers.Quantity = qtyfromdb;
                                                oinvoice.Lines.BatchNumbers.Add();
                                                batch = batch - qtyfromdb;
                                            }
                                            if (batch <= 0)
                                                break;

                                            rsbatch.MoveNext();
                                        }
                                    }

                                    oinvoice.Lines.Add();
                                    iQtyLine++;
                                }
                                // An exchange quantity adds a further zero-priced, fully
                                // discounted PCS line after any free line, with its own batch
                                // allocation logged under the exchange label.
                                if (Convert.ToDouble(pc.ExcQty) > 0)
                                {
                                    bINV = true;
                                    itemcode = pc.productCode.ToString();
                                    double ExcQty = Convert.ToDouble(pc.ExcQty);

                                    oinvoice.Lines.SetCurrentLine(iQtyLine);
                                    oinvoice.Lines.ItemCode = itemcode;
                                    oinvoice.Lines.Quantity = ExcQty;
                                    oinvoice.Lines.UnitPrice = 0;
                                    oinvoice.Lines.WarehouseCode = pc.locationCode.ToString();
                                    oinvoice.Lines.DiscountPercent = 100;
                                    oinvoice.Lines.TaxCode = pc.taxCode.ToString();
                                    string Uom_Entry = SingleQuery(@"Select ""UomEntry"" from OUOM where ""UomCode"" = 'PCS'");
                                    if (Uom_Entry != string.Empty)
                                    {
                                        oinvoice.Lines.UoMEntry = Convert.ToInt32(Uom_Entry);
                                    }
                                    string Whscode = pc.locationCode.ToString().Trim();

                                    ///Different Query. Because..CTN TO PCS Conversion.
                                    ///It is a single line. So giving direct CTN to PCS BaseQty Calc.
                                    string innerquery = @" With CTE as (Select (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM 
                                                            where @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"')
                                                            and @UomEntry@= (Select @UomEntry@ from OUOM Where 
                                                            @UomCode@ = 'CTN')) as @PcsPerCarton@,
                                                            (select @DistNumber@ from OBTN where @SysNumber@=q.@SysNumber@  and @ItemCode@=q.@ItemCode@ and @WhsCode@=q.@WhsCode@) @BatchNum@,
                                                            (IFNULL(q.@Quantity@, 0) - IFNULL(q.@CommitQty@, 0)) 
                                                            AS @AvlQty@,  'N' as @AlreadySelected@, q.@SysNumber@ from OBTQ q  where @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"' and 
                                                            @WhsCode@ = '{0}' and (IFNULL(q.@Quantity@, 0) - IFNULL(q.@CommitQty@, 0)) / 
                                                            (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where
                                                            @ItemCode@ = '" + EscapeSqlLiteral(itemcode.Trim()) + @"') and @UomEntry@ =
                                                            (Select @UomEntry@ from OUOM Where @UomCode@ = 'PCS')) > 0)
                                                            Select @PcsPerCarton@, 
                                                            CASE WHEN 'PCS' = 'PCS' THEN
                                                                @AvlQty@
                                                                ELSE
                                                                @AvlQty@ / @PcsPerCarton@
                                                            END as @AvlQty@,
                                                            @BatchNum@, @SysNumber@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC";

                                    innerquery = innerquery.Replace("@", "\"");
                                    innerquery = string.Format(innerquery, EscapeSqlLiteral(Whscode.Trim()));

                                    ErrorLog.WriteLog("PostingInvoice Exchange Batch Query : " + innerquery);

                                    Recordset rsbatch = oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);

                                    rsbatch.DoQuery(innerquery);
                                    string batchnum = string.Empty;
                                    double qtyfromdb = 0;
                                    double batch = 0;
                                    double pcsperqty = 0;
                                    batch = ExcQty;
                                    int SysNumber = 0;
                                    // Same direct allocation as the free line: each batch gives
                                    // either the remaining need or its whole available quantity,
                                    // largest batch first.
                                    if (rsbatch.RecordCount > 0)
                                    {
                                        rsbatch.MoveFirst();
                                        for (int k = 0; k < rsbatch.RecordCount; k++)
                                        {
                                            batchnum = Convert.ToString(rsbatch.Fields.Item("BatchNum").Value);
                                            qtyfromdb = Convert.ToDouble(rsbatch.Fields.Item("AvlQty").Value);
                                            SysNumber = rsbatch.Fields.Item("SysNumber").Value;

                                            if (batch <= qtyfromdb)
                                            {
                                                oinvoice.Lines.BatchNumbers.BatchNumber = batchnum;
                                                oinvoice.Lines.BatchNumbers.Quantity = batch;
                                                oinvoice.Lines.BatchNumbers.Add();
                                                batch = 0;
                                            }
                                            else
                                            {
                                                oinvoice.Lines.BatchNumbers.BatchNumber = batchnum;
                                                oinvoice.Lines.BatchNumbers.Quantity = qtyfromdb;
                                                oinvoice.Lines.BatchNumbers.Add();
                                                batch = batch - qtyfromdb;
                                            }
                                            if (batch <= 0)
                                                break;

                                            rsbatch.MoveNext();
                                        }
                                    }

                                    oinvoice.Lines.Add();
                                    iQtyLine++;
                                }
                                // Return quantities go to the credit note, not the invoice; bCR
                                // marks that the credit note must be added after the invoice.
                                if (Convert.ToDouble(pc.returnQty) > 0)
                                {
                                    bCR = true;

                                    // Filled only before the first credit note line: document and
                                    // due date both take the invoice date, the card is the same
                                    // customer, and the credit note series from the lookup applies
                                    // when a creating user is given.
                                    if (idi == cri)
                                    {
                                        DateTime docdate = DateTime.ParseExact(InvoiceDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                        oCRNote.DocDate = Convert.ToDateTime(docdate);
                                        oCRNote.DocDueDate = Convert.ToDateTime(docdate);
                                        oCRNote.DocType = BoDocumentTypes.dDocument_Items;
                                        oCRNote.CardCode = model.customerCode;
                                        oCRNote.Comments = model.remark;
                                        if (model.createUser != string.Empty)
                                        {
                                            if (CR_series != string.Empty)
                                                oCRNote.Series = Convert.ToInt32(CR_series);

                                            if (Convert.ToInt32(sSalesPerson) != 0)
                                                oCRNote.SalesPersonCode = Convert.ToInt32(sSalesPerson);
                                        }
                                    }
                                    // Each return detail becomes one credit note line with its own
                                    // quantity and reason; product, price, discount and tax code
                                    // come from the parent detail, and U_InvLineNum receives the
                                    // parent's total return quantity.
                                    foreach (ReturnDetails pcd in pc.ReturnDetails)
                                    {
                                        itemcode = pc.productCode.ToString();
                                        double qty = Convert.ToDouble(pcd.ReturnQty);
                                        oCRNote.Lines.ItemCode = itemcode;
                                        oCRNote.Lines.Quantity = qty;
                                        if (model.taxType == "I")
                                        {
                                            oCRNote.Lines.UnitPrice = 0;
                                            oCRNote.Lines.PriceAfterVAT = Convert.ToDouble(pc.price);
                                        }
                                        else
                                        {
                                            oCRNote.Lines.UnitPrice = Convert.ToDouble(pc.price);
                                        }
                                        bool IsDamaged = false;
                                        // Returns with reason Damaged/Expired go to warehouse DM
                                        // and are never given a batch; every other reason goes
                                        // back to the detail's warehouse.
                                        if (pcd.ReturnReason == "Damaged/Expired")
                                        {
                                            oCRNote.Lines.WarehouseCode = "DM";
                                            IsDamaged = true;
                                        }
                                        else
                                        {
                                            oCRNote.Lines.WarehouseCode = pc.locationCode.ToString();
                                            IsDamaged = false;
                                        }
                                        oCRNote.Lines.DiscountPercent = Convert.ToDouble(pc.itemDiscount);
                                        oCRNote.Lines.TaxCode = pc.taxCode.ToString();
                                        oCRNote.Lines.UserFields.Fields.Item("U_InvLineNum").Value = pc.returnQty;

                                        // One query returns UomEntry, the item's ManBtchNum flag
                                        // (N when null) and the tax group's Rate joined by
                                        // hyphens, for example 3-Y-5, which the Split calls below
                                        // break into those three parts by position.
                                        string UomQuery = @"Select Concat(Concat(@UomEntry@, Concat('-', (SELECT IFNULL(@ManBtchNum@, 'N')  FROM OITM WHERE @ItemCode@ = '" + EscapeSqlLiteral(pc.productCode.ToString()) + @"'))),Concat('-', (Select @Rate@ from OVTG Where @Code@ = '" + EscapeSqlLiteral(pc.taxCode.ToString()) + @"'))) from OUOM where @UomCode@ = '" + EscapeSqlLiteral(pc.uomCode.ToString()) + "' ";
                                        UomQuery = UomQuery.Replace("@", "\"");
                                        // This runs on the shared recordset from the start of the
                                        // method, so its earlier series result is no longer held
                                        // there after the first return line.
                                        RecordSet.DoQuery(UomQuery);
                                        string UomDetails = RecordSet.Fields.Item(0).Value;
                                        string Uom_Entry = UomDetails.Split('-')[0];
                                        string ManBtchNum = UomDetails.Split('-')[1];
                                        string TaxRate = UomDetails.Split('-')[2];
                                        oCRNote.Lines.UoMEntry = Convert.ToInt32(Uom_Entry);

                                        // Batch-managed items returned to a normal warehouse get
                                        // one batch row numbered SR plus customer code plus
                                        // today's date as yyyyMMdd; customer C001 gives SRC001
                                        // followed by eight date digits, so all such returns for
                                        // one customer on one day share a batch number. The date
                                        // is today's, not the invoice date.
                                        if (ManBtchNum.Trim() == "Y" & !IsDamaged)
                                        {
                                            int j = 0;
                                            BatchNumbers oCRbatch = oCRNote.Lines.BatchNumbers;
                                            oCRbatch.SetCurrentLine(j);

                                            // Get Current Date.
                                            DateTime today = DateTime.Now;
                                            DateTime dateTime = today.Date;
                                            string dates = dateTime.ToString("yyyyMMdd");
                                            oCRbatch.BatchNumber = "SR" + model.customerCode + Convert.ToString(dates);
                                            oCRbatch.Quantity = qty;
                                            j++;
                                        }

                                        // Closing the line and counting it in cri makes idi == cri
                                        // false for every later return, so the header is written
                                        // only once.
                                        oCRNote.Lines.Add();
                                        cri++;
                                    }
                                }
                                // i advances for every detail, whatever quantities it had, which
                                // keeps it equal to the detail position used for base line
                                // linking.
                                i++;
                            }

                            // sMsg gathers the parts that were posted or refused and becomes the
                            // StatusMessage prefix.
                            string sMsg = string.Empty;
                            // The invoice is added only when some detail had sold, free or
                            // exchange quantity; with returns only, no invoice is added,
                            // sPIDocEntry stays empty and the credit note carries empty invoice
                            // links.
                            if (bINV)
                            {
                                // A refused invoice ends the request at once: the connection is
                                // closed, double quotes in the DI error are replaced with spaces,
                                // and the credit note and payment are never attempted.
                                lRetCode = oinvoice.Add();
                                if (lRetCode != 0)
                                {
                                    InvoiceReceipt _err = new InvoiceReceipt();
                                    string sErrMsg = oCompany.GetLastErrorDescription().ToString();
                                    if (oCompany.Connected)
                                    {
                                        oCompany.Disconnect();
                                    }
                                    _err.Error = "Invoice :" + sErrMsg.ToString().Replace('"', ' ').Trim();

                                    // The encoded signature and picture are cleared on the model
                                    // before it is written to the log, as on the other failure
                                    // paths below.
                                    model.Image = "";
                                    model.Signature = "";
                                    ErrorLog.WriteLog("The Error is : " + sErrMsg.ToString() + Environment.NewLine + "RequestData : " + model);
                                    _responseModel.ResponseData = _err;
                                    _responseModel.StatusCode = Convert.ToInt32(StatusCodes.Failed);
                                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                    return _responseModel;
                                }
                                else
                                {
                                    // GetNewObjectKey returns the DocEntry of the invoice just
                                    // added; its DocNum and DocTotal are then read from OINV for
                                    // the response, the credit note link and the payment.
                                    sPIDocEntry = oCompany.GetNewObjectKey().ToString();
                                    
                                    Query = @"Select ""DocNum"",""DocTotal"" from OINV where ""DocEntry"" = '" + sPIDocEntry + @"' ";
                                    Query = Query.Replace("@", "\"");

                                    // A new recordset replaces the shared one from here on; it is
                                    // reused for the credit note total.
                                    RecordSet = oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                                    RecordSet.DoQuery(Query);
                                    // Field 0 is DocNum and field 1 is DocTotal, in the order of
                                    // the select list.
                                    sCustomerCode = Convert.ToString(RecordSet.Fields.Item(0).Value);
                                    PIDocTotal = RecordSet.Fields.Item(1).Value;

                                    newInvoice.DocNum = sCustomerCode;
                                    sMsg = sMsg + " Invoice ";
                                }
                            }
                            // A refused credit note does not undo the invoice or fail the request:
                            // its error text is appended to sMsg and dReceiptDocTotal stays 0, so
                            // any payment covers the invoice alone.
                            if (bCR)
                            {
                                // U_InvDocE and U_InvNo tie the credit note to the invoice's
                                // DocEntry and DocNum; both are empty when no invoice was added.
                                oCRNote.UserFields.Fields.Item("U_InvDocE").Value = sPIDocEntry;
                                oCRNote.UserFields.Fields.Item("U_InvNo").Value = sCustomerCode;
                                lRetCode = oCRNote.Add();
                                if (lRetCode != 0)
                                {
                                    sMsg = sMsg + " & Sales Return Failed due to : " + oCompany.GetLastErrorDescription().ToString();
                                    model.Image = "";
                                    model.Signature = "";
                                    ErrorLog.WriteLog("The Error is : " + sMsg.ToString() + Environment.NewLine + "RequestData : " + model);
                                }
                                else
                                {
                                    // The credit note's DocTotal is read as a positive amount and
                                    // later subtracted from the invoice total for the payment.
                                    sCRDocEntry = oCompany.GetNewObjectKey().ToString();
                                    sMsg = sMsg + " & Sales Return ";
                                    Query = @"Select ""DocNum"",""DocTotal"" from ORIN where ""DocEntry"" = '" + sCRDocEntry + "'";
                                    Query = Query.Replace("@", "\"");

                                    RecordSet.DoQuery(Query);
                                    dReceiptDocTotal = Convert.ToDouble(RecordSet.Fields.Item(1).Value);
                                }
                            }
                            // Net amount to collect: an invoice of 500 and a credit note of 120
                            // give 380. A payment is attempted only when a pay mode is given and
                            // this is above zero, so a credit note equal to or larger than the
                            // invoice, or returns without an invoice, never create a payment.
                            DocTotal = -1 * dReceiptDocTotal + PIDocTotal;
                            if (model.Paymode != "" & DocTotal > 0)
                            {
                                Payments oPayment = null;
                                oPayment = (Payments)oCompany.GetBusinessObject(BoObjectTypes.oIncomingPayments);
                                oPayment.DocType = BoRcptTypes.rCustomer;
                                oPayment.CardCode = CustomerCode;
                                // The payment date is the current date, not the invoice date, and
                                // both references carry the customer code.
                                oPayment.DocDate = DateTime.Now;
                                oPayment.Reference1 = CustomerCode;
                                oPayment.CounterReference = CustomerCode;
                                oPayment.Remarks = "Adding payments from Mobile";
                                // U_Employee records the creating user on the payment.
                                oPayment.UserFields.Fields.Item("U_Employee").Value = model.createUser;
                                oPayment.Invoices.InvoiceType = BoRcptInvTypes.it_Invoice;
                                // The invoice is applied in full; a positive net total means an
                                // invoice was added, so sPIDocEntry holds a numeric key here.
                                oPayment.Invoices.DocEntry = Convert.ToInt32(sPIDocEntry);
                                oPayment.Invoices.SumApplied = PIDocTotal;
                                oPayment.Invoices.Add();

                                // The credit note is applied with a negative sum so the applied
                                // amounts add up to the net total: 500 on the invoice and -120 on
                                // the credit note leave 380 to be paid in cash or by transfer.
                                if (sCRDocEntry != "")
                                {
                                    oPayment.Invoices.InvoiceType = BoRcptInvTypes.it_CredItnote;
                                    oPayment.Invoices.DocEntry = Convert.ToInt32(sCRDocEntry);
                                    oPayment.Invoices.SumApplied = -1 * dReceiptDocTotal;
                                    oPayment.Invoices.Add();
                                }

                                DocTotal = -1 * dReceiptDocTotal + PIDocTotal;
                                // Only the exact text Cash is paid in cash; any other non-empty
                                // pay mode is posted as a bank transfer.
                                if (model.Paymode == "Cash")
                                {
                                    oPayment.CashSum = DocTotal;
                                    oPayment.TaxDate = DateTime.Now;
                                    // Fetch Cash User Account code
                                    string sCashAccount = "";

                                    // The cash account is the CashAcct of the OUDG row whose Code
                                    // equals the creating user, looked up with the same query on
                                    // either server type.
                                    if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                                    {
                                        sCashAccount = SingleQuery(@"SELECT  ""CashAcct"" FROM OUDG T0 WHERE T0.""Code"" ='" + EscapeSqlLiteral(model.createUser) + @"' ");
                                    }
                                    else
                                    {
                                        sCashAccount = SingleQuery(@"SELECT  ""CashAcct"" FROM OUDG T0 WHERE T0.""Code"" ='" + EscapeSqlLiteral(model.createUser) + @"' ");
                                    }

                                    // With no user-specific cash account, the first account marked
                                    // with payment mode Cash in OACT is used.
                                    if (string.IsNullOrEmpty(sCashAccount))
                                    {
                                        sCashAccount = SingleQuery(@"SELECT Top 1 ""AcctCode"" FROM OACT T0 WHERE T0.""U_PaymentMode"" <> '' and T0.""U_PaymentMode"" = 'Cash'");
                                    }

                                    oPayment.CashAccount = sCashAccount;

                                    string sPayMode = string.Empty;
                                    if (model.Paymode == null)
                                        sPayMode = "";
                                    else
                                        sPayMode = model.Paymode;
                                    // U_PayMode is written only when a pay mode text exists; on
                                    // this branch it holds Cash.
                                    if (sPayMode.ToString() != "")
                                    {
                                        oPayment.UserFields.Fields.Item("U_PayMode").Value = sPayMode;
                                    }
                                }
                                else
                                {
                                    // BankTransferDate must be eight digits in year, month, day
                                    // order; anything else throws into the outer catch, which
                                    // returns Failed although the invoice and any credit note have
                                    // already been added.
                                    DateTime BankTransferDate = DateTime.ParseExact(model.BankTransferDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                    oPayment.TransferDate = BankTransferDate;
                                    oPayment.TransferSum = DocTotal;
                                    string sTransferAccount = string.Empty;
                                    // The transfer account is the first OACT account marked with
                                    // payment mode BankTransfer; when none exists, TransferAccount
                                    // is left unset.
                                    sTransferAccount = SingleQuery(@"SELECT Top 1 ""AcctCode"" FROM OACT T0 WHERE T0.""U_PaymentMode"" <> '' and T0.""U_PaymentMode"" = 'BankTransfer'");
                                    if (sTransferAccount != string.Empty)
                                    {
                                        oPayment.TransferAccount = sTransferAccount;
                                    }
                                }

                                int iPayment = -1;
                                // A refused payment is reported in sMsg only; the request still
                                // returns Success with the invoice and credit note in place.
                                iPayment = oPayment.Add();
                                if (iPayment != 0)
                                {
                                    string sErrMsg = oCompany.GetLastErrorDescription().ToString();
                                    sMsg = sMsg + " and Payment Posting Failed due to " + sErrMsg;
                                    model.Image = "";
                                    model.Signature = "";
                                    ErrorLog.WriteLog("The Error is : " + sMsg.ToString() + Environment.NewLine + "RequestData : " + model);
                                }
                                else
                                {
                                    // The receipt's DocNum from ORCT becomes the response
                                    // ReceiptNo.
                                    string sReceiptDEntry = oCompany.GetNewObjectKey().ToString();
                                    Query = @"Select ""DocNum"" from ORCT where ""DocEntry"" = '" + sReceiptDEntry + @"'";
                                    Query = Query.Replace("@", "\"");

                                    RecordSet = oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                                    RecordSet.DoQuery(Query);
                                    string sReceiptDocNum = Convert.ToString(RecordSet.Fields.Item(0).Value);

                                    newInvoice.ReceiptNo = sReceiptDocNum;
                                }

                            }
                            // Email is attempted only for the exact text Yes and only when an
                            // invoice was added, since sCustomerCode holds its DocNum.
                            if (model.SendMail == "Yes")
                            {
                                DownloadPDF _downloadPDF = new DownloadPDF();
                                if (!string.IsNullOrEmpty(sCustomerCode))
                                {
                                    string PDFPath = ConfigurationSettings.AppSettings.Get("CrystalReportPathEmail");

                                    // The fifth and sixth semicolon-separated parts of the
                                    // SAPConnect setting serve as the report's database logon; a
                                    // value with fewer parts throws IndexOutOfRangeException into
                                    // the outer catch.
                                    string conmpanydetails = ConfigurationSettings.AppSettings.Get("SAPConnect");
                                    string[] connectionvalues = conmpanydetails.Split(';');
                                    string crysusername = connectionvalues[4];
                                    string crysuserpwd = connectionvalues[5];

                                    // The report is loaded from the CrystalReportPathEmail file
                                    // and closed and disposed right after the export.
                                    ReportDocument OBJ = new ReportDocument();
                                    OBJ.Load(PDFPath);
                                    OBJ.SetDatabaseLogon(crysusername, crysuserpwd);
                                    string InvoiceNo = sCustomerCode;
                                    // The invoice DocEntry and the customer's E_Mail from OCRD are
                                    // both looked up by the invoice DocNum.
                                    Query = "SELECT \"DocEntry\" FROM OINV WHERE \"DocNum\" = '" + InvoiceNo + "'";
                                    string DocEntry = SingleQuery(Query);

                                    Query = "SELECT C.\"E_Mail\" AS \"CustomerEmail\" FROM OINV I JOIN OCRD C ON I.\"CardCode\" = C.\"CardCode\" WHERE I.\"DocNum\" = '" + InvoiceNo + "'";
                                    string strResult = SingleQuery(Query);

                                    string strPath = @ConfigurationSettings.AppSettings.Get("CrystalReportExportPath");
                                    string pdfURL = @ConfigurationSettings.AppSettings.Get("pdfURL");
                                    // DocKey@ is the report parameter that selects the invoice to
                                    // print.
                                    OBJ.SetParameterValue("DocKey@", DocEntry);
                                    string FolderPath = strPath;
                                    if (!Directory.Exists(FolderPath))
                                    {
                                        Directory.CreateDirectory(FolderPath);
                                    }

                                    // The PDF is named after the invoice DocNum, for example
                                    // MailInvoiceNo_1045.pdf, and placed in the
                                    // CrystalReportExportPath folder by concatenation, so that
                                    // setting needs a trailing separator.
                                    string CustomerCode1 = "MailInvoiceNo_" + InvoiceNo + ".pdf";
                                    string FullFileName = FolderPath + CustomerCode1;

                                    OBJ.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, FolderPath + @"MailInvoiceNo_" + InvoiceNo + ".pdf");
                                    OBJ.Close();
                                    OBJ.Dispose();
                                    // The download address is the pdfURL setting followed by the
                                    // same file name.
                                    _downloadPDF.PdfURL = pdfURL + @"MailInvoiceNo_" + InvoiceNo + ".pdf";

                                    // Sender address, password, SMTP server and port come from
                                    // OADM user fields, each defaulting to empty text.
                                    Query = @"SELECT IFNULL(""U_MailID"", '') AS ""MailID"", IFNULL(""U_MailPwd"", '') AS ""MailPwd"", IFNULL(""U_Server"", '') AS ""Server"",IFNULL(""U_UPort"", '') AS ""Port"" FROM OADM";
                                    Query = Query.Replace("@", "\"");

                                    RecordSet = oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                                    RecordSet.DoQuery(Query);

                                    string SenderMail = Convert.ToString(RecordSet.Fields.Item("MailID").Value);
                                    string Password = Convert.ToString(RecordSet.Fields.Item("MailPwd").Value);
                                    string Server = Convert.ToString(RecordSet.Fields.Item("Server").Value);
                                    int Port;
                                    // A port that is empty or not numeric leaves Port at 0.
                                    int.TryParse(Convert.ToString(RecordSet.Fields.Item("Port").Value), out Port);
                                    string ToMail = strResult;

                                    // Mail problems never fail the request: a malformed address
                                    // throws FormatException from MailAddress, other errors reach
                                    // the general handler, and each only sets MailStatus.
                                    try
                                    {
                                        var strToMail = new MailAddress(ToMail);
                                        var strFromMail = new MailAddress(SenderMail);

                                        if (!string.IsNullOrEmpty(ToMail) && !string.IsNullOrEmpty(SenderMail))
                                        {
                                            MailMessage mail = new MailMessage();
                                            mail.From = strFromMail;
                                            mail.To.Add(strToMail);
                                            mail.Subject = "";
                                            mail.Body = "";

                                            // The attachment is the exported PDF by its full path;
                                            // subject and body are empty.
                                            mail.Attachments.Add(new Attachment(FullFileName));

                                            // SmtpClient sends over SSL with the OADM sender
                                            // address and password as credentials, and Send blocks
                                            // until the server accepts the message or throws.
                                            SmtpClient smtp = new SmtpClient(Server, Port);
                                            smtp.Credentials = new NetworkCredential(SenderMail, Password);
                                            smtp.EnableSsl = true;
                                            smtp.Send(mail);
                                            newInvoice.MailStatus = "Email sent successfully";
                                        }
                                        else
                                        {
                                            // The connection is closed early here; the Connected
                                            // check before the final return keeps it from being
                                            // closed twice.
                                            if (oCompany.Connected)
                                            {
                                                oCompany.Disconnect();
                                            }
                                            if (string.IsNullOrEmpty(ToMail))
                                            {
                                                newInvoice.MailStatus = "Failed to send email: Customer Email is not provided";
                                            }
                                            else if (string.IsNullOrEmpty(SenderMail))
                                            {
                                                newInvoice.MailStatus = "Failed to send email: Sender Email is not provided";
                                            }
                                        }
                                    }
                                    catch (FormatException ex)
                                    {
                                        newInvoice.MailStatus = "Failed to send email: Invalid email address. Error: " + ex.Message;

                                    }
                                    catch (Exception mailEx)
                                    {
                                        newInvoice.MailStatus = "Failed to send email: " + mailEx.Message;
                                        model.Image = "";
                                        model.Signature = "";
                                        ErrorLog.WriteLog("The Error is : " + mailEx.Message.ToString() + Environment.NewLine + "RequestData : " + model);
                                    }
                                }
                            }

                            // Closes the DI connection before success is returned; an sMsg of "
                            // Invoice " plus " & Sales Return " gives the StatusMessage " Invoice
                            // & Sales Return  Created Successfully".
                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }

                            _responseModel.ResponseData = newInvoice;
                            _responseModel.StatusCode = Convert.ToInt32(StatusCodes.Success);
                            _responseModel.StatusMessage = sMsg + " Created Successfully";
                            return _responseModel;
                        }
                        #endregion
                        // Reached when the header check fails: no document has been added yet, so
                        // the request fails with the required-fields message.
                        if (oCompany.Connected)
                        {
                            oCompany.Disconnect();
                        }
                        newInvoice.Error = "Invoice : Customer code and invoice date are required and invoice number must be empty";
                        _responseModel.ResponseData = newInvoice;
                        _responseModel.StatusCode = Convert.ToInt32(StatusCodes.Failed);
                        _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                        return _responseModel;
                    }
                    else
                    {
                        // A duplicate CurrentDateTime for this sales employee: nothing is posted
                        // and the request fails.
                        if (oCompany.Connected)
                        {
                            oCompany.Disconnect();
                        }
                        newInvoice.Error = "Invoice : Based on CurrentDateTime this entry already exist for this user";
                        _responseModel.ResponseData = newInvoice;
                        _responseModel.StatusCode = Convert.ToInt32(StatusCodes.Failed);
                        _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                        return _responseModel;
                    }
                }
                catch (Exception ex)
                {
                    // Any unhandled exception returns Failed with the full exception text in
                    // Error; documents added before the exception, such as an invoice followed by
                    // a bad transfer date, remain in the database.
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    newInvoice.Error = ex.ToString();
                    _responseModel.ResponseData = newInvoice;
                    model.Image = "";
                    model.Signature = "";
                    ErrorLog.WriteLog("The Error is : " + newInvoice.ToString() + Environment.NewLine + "RequestData : " + model);
                    _responseModel.StatusCode = Convert.ToInt32(StatusCodes.Failed);
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }

            else
            {
                // The connection attempt failed: its status text becomes Error and the model is
                // logged with images cleared.
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
                newInvoice.Error = sts.ToString();
                _responseModel.ResponseData = newInvoice;
                model.Image = "";
                model.Signature = "";
                ErrorLog.WriteLog("The Error is : " + newInvoice.ToString() + Environment.NewLine + "RequestData : " + model);
                _responseModel.StatusCode = Convert.ToInt32(StatusCodes.Failed);
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
            return _responseModel;
        }
    }
}
