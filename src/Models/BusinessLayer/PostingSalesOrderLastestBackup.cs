/*
 * Creates or updates a sales order through the SAPbobsCOM company connection from a request model,
 * and answers with StatusCode 1 on success or 2 on failure. After connecting, it writes the
 * request to a text log and a JSON file. It then counts orders that already carry the same
 * U_DateTime for the requesting user, so a repeated post is refused. An empty SONumber adds a new
 * order with series, salesperson, attachments and priced and free lines. A given SONumber with
 * status O rewrites that order's dates, remark, signature and every line, while status C is
 * refused.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Web;
using DorvoTor.Models.DomainClasses;
using Newtonsoft.Json;
using System.Data.SqlTypes;
using DorvoTor.Models.LogTracker;
using SAPbobsCOM;
using System.Globalization;
using System.Data.OleDb;
using System.Data.SqlClient;

using FirebaseAdmin.Messaging;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {       
        /// <summary>
        /// Both the add and update branches share oRs, the class-level Query field and
        /// _responseModel. The same _responseModel instance is filled and returned on every path,
        /// so callers read StatusCode 1 for success and 2 for failure. ResponseData holds an
        /// InvoiceReturn with either DocNum or Error set.
        /// </summary>
        internal ResponseModel PostingSalesOrderLASTESTBACKUP(PostingSalesOrderHeader model)
        {
            #region Add Sales Order
            // Only this exact text counts as a connection. Any other message returned here is
            // passed back unchanged as the Error of a StatusCode 2 response in the else branch at
            // the bottom.
            string ReturnMessage = DIAPIConnectCompay();
            if (ReturnMessage == "Company Connected Successfully")
            {
                // entity carries DocNum on success and Error in the repeat and exception paths. It
                // is created before the try so the catch block can fill it as well.
                InvoiceReturn entity = new InvoiceReturn();

                try
                {
                    #region ADD TXT Logs

                    string SectionName = "";
                    string UploadPath = "";

                    SectionName = "FilePath";
                    // The configured FilePath is joined to the file name by plain concatenation,
                    // so it has to end with a directory separator for the log to land inside that
                    // folder.
                    UploadPath = System.Configuration.ConfigurationSettings.AppSettings.Get(SectionName);

                    System.IO.StreamWriter file = null;
                    try
                    {
                        // The whole request, including any base64 signature and image, is
                        // serialized as one line. Any failure here, such as a missing FilePath or
                        // an unwritable folder, is swallowed, so logging never stops the posting.
                        var datavalue = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                        // The name is stamped to the second with the MMddyyyyHHmmss pattern. Two
                        // requests in the same second go to the same file, because AppendText
                        // opens an existing file for appending.
                        UploadPath = UploadPath + "SalesOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        file = System.IO.File.AppendText(UploadPath);
                        file.WriteLine(datavalue.ToString());
                    }
                    catch (Exception)
                    {

                    }

                    #endregion

                    #region Add Json File
                    // A second, indented copy of the request goes to a JSON folder under the
                    // application base directory, and that folder is created on first use.
                    string json = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented);
                    if (json != "")
                    {
                        string baseDirectory = AppDomain.CurrentDomain.BaseDirectory + @"\";
                        baseDirectory += "JSON\\";
                        // Ensure the JSON directory exists
                        if (!Directory.Exists(baseDirectory))
                        {
                            Directory.CreateDirectory(baseDirectory);
                        }
                        // Create a unique file name based on the current date and time
                        string fileName = string.Format("Doc_Add_PostSaleOrder_{0}_{1:yyyyMMdd_HHmmss}.json", Path.GetFileName(model.customerCode), DateTime.Now);
                        string filePath = baseDirectory + fileName;

                        // This StreamWriter constructor replaces an existing file, so two requests
                        // for the same customer in the same second keep only the later JSON.
                        // Path.GetFileName in the name keeps only the last segment of
                        // customerCode, so separators in the code add no subfolders.
                        using (System.IO.StreamWriter sw = new System.IO.StreamWriter(filePath))
                        {
                            sw.Write(json);
                        }
                    }
                    #endregion

                    #region Declaration

                    // docNo and qty are reused across iterations of both detail loops. They hold
                    // the item code and the quantity of the line currently being written.
                    int RetVal = 0;
                    string docNo = "";
                    double qty = 0;
                    string dscription = "";
                    string customerCode = model.customerCode;
                    string soDate = model.soDate;
                    string soDeliveryDate = model.soDeliveryDate;
                    string SONumber = model.SONumber;
                    string status = model.status;
                    #endregion

                    // This one recordset is reused for the repeat check, the series lookup and
                    // every UoM lookup, so each DoQuery replaces the previous result.
                    Recordset oRs = oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                    // The repeat guard counts orders whose U_DateTime equals the request's
                    // CurrentDateTime and whose salesperson is the one found through createUser's
                    // first name in OHEM. Single quotes are doubled so each value stays inside its
                    // SQL literal, for example ab'c becomes ab''c.
                    string strSearch = @"SELECT COUNT(*) FROM ORDR WHERE ""U_DateTime"" = '" + Convert.ToString(model.CurrentDateTime)?.Replace("'", "''") + @"' AND ""SlpCode"" = (SELECT TOP 1 T0.""salesPrson"" FROM OHEM T0 WHERE T0.""firstName"" = '" + model.createUser?.Replace("'", "''") + "') ";
                    strSearch = strSearch.Replace("\"", "\"");
                    oRs.DoQuery(strSearch);

                    int count = 0;
                    if (oRs.RecordCount > 0)
                    {
                        // Field 0 is the COUNT(*) column. With no rows, count stays 0 and the
                        // request is treated as new.
                        count = Convert.ToInt32(oRs.Fields.Item(0).Value);
                    }

                    // A non-zero count means this user already posted an order carrying the same
                    // CurrentDateTime. The else branch at the end refuses it with StatusCode 2
                    // before anything is created or changed. Because the add branch stores the
                    // same value in U_DateTime, a resent request is caught here.
                    if (count == 0)
                    {
                        #region ADD Sales Order : - Customer Code And Sales Order Date Available Condition

                        // A null SONumber does not equal string.Empty, so it goes to the update
                        // and close checks below instead of this add branch. When customerCode or
                        // soDate is empty, nothing is posted and control reaches the final return
                        // with _responseModel as it stood.
                        if (SONumber == string.Empty)
                        {
                            if (customerCode != "" && soDate != "")
                            {
                                Documents oDoc = (Documents)oCompany.GetBusinessObject(BoObjectTypes.oOrders);
                                // In the add branch both dates must be exact yyyyMMdd text. A
                                // missing or malformed delivery date throws here, and the outer
                                // catch returns StatusCode 2 with the exception text.
                                var docDate = DateTime.ParseExact(soDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                                var docDueDate = DateTime.ParseExact(soDeliveryDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                                oDoc.DocDate = Convert.ToDateTime(docDate);
                                oDoc.DocDueDate = Convert.ToDateTime(docDueDate);
                                oDoc.CardCode = model.customerCode;
                                oDoc.Comments = model.remark;
                                oDoc.DiscountPercent = Convert.ToDouble(model.DiscountPercentage);
                                // U_DateTime is the value the repeat guard searches for, which is
                                // why it is stored on every new order.
                                oDoc.UserFields.Fields.Item("U_DateTime").Value = model.CurrentDateTime;
                                // A missing creator, latitude or longitude gets the default
                                // Mobile, empty or empty respectively, so these user fields are
                                // always assigned a value.
                                if (model.CreatedBy == null)
                                {
                                    oDoc.UserFields.Fields.Item("U_CreatedBy").Value = "Mobile";
                                }
                                else
                                {
                                    oDoc.UserFields.Fields.Item("U_CreatedBy").Value = model.CreatedBy;
                                }
                                if (model.latitude == null)
                                {
                                    oDoc.UserFields.Fields.Item("U_Latitude").Value = "";
                                }
                                else
                                {
                                    oDoc.UserFields.Fields.Item("U_Latitude").Value = model.latitude;
                                }
                                if (model.longitude == null)
                                {
                                    oDoc.UserFields.Fields.Item("U_Longitude").Value = "";
                                }
                                else
                                {
                                    oDoc.UserFields.Fields.Item("U_Longitude").Value = model.longitude;
                                }
                                oDoc.UserFields.Fields.Item("U_CurrentAddress").Value = model.CurrentAddress;

                                #region Series Key & Sales Person Code

                                // A null createUser also passes this test. The query then searches
                                // for an empty literal, because the null-conditional Replace
                                // yields null and concatenation turns it into nothing.
                                if (model.createUser != string.Empty)
                                {
                                    string seriesKey = string.Empty;
                                    string slpCode = string.Empty;
                                    // One query returns two columns. The first is the numbering
                                    // series from NNM1, linked to the user through OUSR.Fax
                                    // matching U_UserCode and limited to unlocked,
                                    // non-cancellation series with ObjectCode '17'. The second is
                                    // the employee's salesperson, with IFNULL giving 0. The series
                                    // is a scalar subquery, so more than one matching series makes
                                    // the query fail and the outer catch report it.
                                    string queryrecord = @"SELECT (SELECT T0.""Series"" FROM NNM1 T0 LEFT OUTER JOIN OUSR T1 ON T1.""Fax"" = T0.""U_UserCode"" WHERE T1.""USER_CODE"" = '" + model.createUser?.Replace("'", "''") + @"' AND T0.""IsForCncl"" = 'N' AND T0.""ObjectCode"" = '17' AND T0.""Locked"" = 'N') AS ""Series"", IFNULL(T0.""salesPrson"", 0) AS ""salesPrson"" FROM OHEM T0 WHERE T0.""firstName"" = '" + model.createUser?.Replace("'", "''") + @"'";
                                    queryrecord = queryrecord.Replace("\"", "\"");
                                    oRs.DoQuery(queryrecord);
                                    // If no OHEM row matches that first name, the document keeps
                                    // its default series and salesperson.
                                    if (oRs.RecordCount > 0)
                                    {
                                        oRs.MoveFirst();
                                        // A salesperson value of 0 means none. For example,
                                        // slpCode "0" skips the assignment, while "7" sets
                                        // SalesPersonCode to 7.
                                        seriesKey = Convert.ToString(oRs.Fields.Item(0).Value); slpCode = Convert.ToString(oRs.Fields.Item(1).Value);
                                        if (seriesKey != string.Empty)
                                        {
                                            oDoc.Series = Convert.ToInt32(seriesKey);
                                        }
                                        if (Convert.ToInt32(slpCode) != 0)
                                        {
                                            oDoc.SalesPersonCode = Convert.ToInt32(slpCode);
                                        }
                                    }
                                }

                                #endregion

                                #region Attachment

                                string Signature = model.Signature;
                                string pathSignature = string.Empty;
                                // A null Signature passes this test but makes FromBase64String
                                // throw. It then ends in the catch with an empty path, so no
                                // signature attachment is made.
                                if (Signature != string.Empty)
                                {
                                    try
                                    {
                                        byte[] bt = Convert.FromBase64String(Signature);
                                        using (MemoryStream ms = new MemoryStream(bt))
                                        {
                                            // Image.FromStream only checks that the bytes decode
                                            // as an image. The original bytes are then written
                                            // unchanged under a .Bmp name, whatever their real
                                            // format.
                                            using (System.Drawing.Image img = System.Drawing.Image.FromStream(ms))
                                            {
                                                // AttachPath from OADP is joined by plain
                                                // concatenation, so the configured attachment folder
                                                // must end with a separator.
                                                string AttachPath = SingleQuery(@"Select IFNULL(""AttachPath"",'') as ""AttachPath"" from OADP");
                                                // The signature and image names differ by prefix, so
                                                // both can be saved within the same second without
                                                // clashing.
                                                pathSignature = AttachPath + "Signature_SalesOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                                ErrorLog.WriteLog("PostingSalesOrder : Signature FilePath : " + pathSignature.ToString());
                                                File.WriteAllBytes(pathSignature, bt);
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        // Any failure here, whether bad base64, non-image data or
                                        // a write error, is dropped without a log entry. Its only
                                        // effect is that the signature is left out of the
                                        // attachment.
                                        pathSignature = "";
                                    }
                                }

                                string Image = model.Image;
                                string pathImage = string.Empty;
                                if (Image != string.Empty)
                                {
                                    try
                                    {
                                        byte[] bts = Convert.FromBase64String(Image);

                                        using (MemoryStream ms = new MemoryStream(bts))
                                        {
                                            using (System.Drawing.Image img = System.Drawing.Image.FromStream(ms))
                                            {
                                                string AttachPath = SingleQuery(@"Select IFNULL(""AttachPath"",'') as ""AttachPath"" from OADP");
                                                pathImage = AttachPath + "Image_SalesOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                                ErrorLog.WriteLog("PostingSalesOrder : Image FilePath : " + pathImage.ToString());
                                                File.WriteAllBytes(pathImage, bts);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Unlike the signature, an image failure is logged
                                        // together with the request before the path is cleared.
                                        ErrorLog.WriteLog("PostingSalesOrder : Image error : " + ex.ToString() + "RequestData : " + model?.ToString());
                                        pathImage = "";
                                    }
                                }

                                // The attachment object is built even when neither file was saved.
                                // Only an Add result of 0 links it to the order through
                                // AttachmentEntry; otherwise the order is posted without
                                // attachments.
                                Attachments2 oAttachment = oCompany.GetBusinessObject(BoObjectTypes.oAttachments2) as Attachments2;
                                if (pathSignature != "")
                                {
                                    oAttachment.Lines.Add();
                                    oAttachment.Lines.FileName = Path.GetFileNameWithoutExtension(pathSignature);
                                    // Substring(1) drops the leading dot, so .Bmp becomes Bmp.
                                    // SourcePath receives the folder and FileName the bare name.
                                    oAttachment.Lines.FileExtension = Path.GetExtension(pathSignature).Substring(1);
                                    oAttachment.Lines.SourcePath = Path.GetDirectoryName(pathSignature);
                                }
                                if (pathImage != "")
                                {
                                    oAttachment.Lines.Add();
                                    oAttachment.Lines.FileName = Path.GetFileNameWithoutExtension(pathImage);
                                    oAttachment.Lines.FileExtension = Path.GetExtension(pathImage).Substring(1);
                                    oAttachment.Lines.SourcePath = Path.GetDirectoryName(pathImage);
                                }
                                int RetAttchVal = -1;
                                if (oAttachment.Add() == 0)
                                {
                                    // GetNewObjectKey returns the key of the object just added. It
                                    // is therefore read straight after the attachment's Add,
                                    // before the order's own Add changes it.
                                    RetAttchVal = Int32.Parse(oCompany.GetNewObjectKey());
                                    oDoc.AttachmentEntry = (int)RetAttchVal;
                                }
                                else
                                {
                                    string ErrMsg1 = oCompany.GetLastErrorDescription().ToString();
                                }

                                #endregion

                                #region Detail Lines

                                // Each detail can yield up to two order lines: a priced line when
                                // qty is above 0 and a free line when focQty is above 0. For qty 5
                                // and focQty 2, the order gets a line of 5 at the sent price and
                                // discount. It also gets a line of 2 at price 0 with 100 percent
                                // discount and U_FocQty 2.
                                foreach (var item in model.PostingSalesOrderDetails)
                                {
                                    docNo = item.productCode.ToString();
                                    qty = Convert.ToDouble(item.qty);
                                    // The requested UoM is looked up before the quantity test.
                                    // With qty 0, its UoMEntry stays on the pending line and is
                                    // then replaced by the inventory UoM in the free-line branch,
                                    // if that lookup returns a value.
                                    Query = " Select \"UomEntry\" from OUOM where \"UomCode\" = '" + item.uomCode.ToString().Replace("'", "''") + @"' ";
                                    int UomEntry = -1;
                                    oRs.DoQuery(Query);
                                    if (oRs.RecordCount > 0)
                                    {
                                        oRs.MoveFirst();
                                        UomEntry = Convert.ToInt32(oRs.Fields.Item(0).Value);
                                        oDoc.Lines.UoMEntry = UomEntry;
                                    }
                                    if (qty > 0)
                                    {
                                        oDoc.Lines.ItemCode = docNo;
                                        oDoc.Lines.Quantity = qty;
                                        if (model.taxType == "I")
                                        {
                                            oDoc.Lines.UnitPrice = 0;
                                            oDoc.Lines.PriceAfterVAT = Convert.ToDouble(item.price);
                                        }
                                        else
                                        {
                                            oDoc.Lines.UnitPrice = Convert.ToDouble(item.price);
                                        }
                                        oDoc.Lines.WarehouseCode = item.locationCode.ToString();
                                        oDoc.Lines.DiscountPercent = Convert.ToDouble(item.itemDiscount);
                                        oDoc.Lines.TaxCode = item.taxCode.ToString();
                                        // Lines.Add closes the line just filled and moves to a new
                                        // empty line, which the next assignments then fill.
                                        oDoc.Lines.Add();
                                    }
                                    // For FOC Items
                                    if (Convert.ToDouble(item.focQty) > 0)
                                    {
                                        // The free line reuses the item, warehouse and tax code
                                        // but is priced 0 with 100 percent discount. It takes the
                                        // item's inventory UoM from OITM instead of the requested
                                        // uomCode, and stores the free quantity in U_FocQty.
                                        qty = Convert.ToDouble(item.focQty);
                                        oDoc.Lines.ItemCode = docNo;
                                        oDoc.Lines.Quantity = qty;
                                        oDoc.Lines.UnitPrice = 0;
                                        oDoc.Lines.WarehouseCode = item.locationCode.ToString();
                                        oDoc.Lines.DiscountPercent = 100;
                                        oDoc.Lines.TaxCode = item.taxCode.ToString();
                                        string strUOMEntry = SingleQuery(@"SELECT T0.""UomEntry"" FROM OUOM T0 INNER JOIN OITM T1 ON T0.""UomCode"" = T1.""InvntryUom"" WHERE T1.""ItemCode"" = '" + docNo.Replace("'", "''") + "' " + "");
                                        if (strUOMEntry != string.Empty)
                                        {
                                            UomEntry = Convert.ToInt32(strUOMEntry);
                                            oDoc.Lines.UoMEntry = UomEntry;
                                        }
                                        oDoc.Lines.UserFields.Fields.Item("U_FocQty").Value = Convert.ToDouble(item.focQty);
                                        oDoc.Lines.Add();
                                    }
                                }

                                #endregion

                                // Add returns 0 on success. The header, attachment entry and all
                                // lines assembled above are sent in this single call.
                                RetVal = oDoc.Add();

                                #region Handle Errors on completion

                                if (RetVal != 0)
                                {
                                    //Save BO Error result in model available for status 2 and 3
                                    InvoiceReturn entityerr = new InvoiceReturn();
                                    // The error text is read before Disconnect so that it still
                                    // describes the failed Add.
                                    string ErrMsg = oCompany.GetLastErrorDescription().ToString();
                                    if (oCompany.Connected == true)
                                    {
                                        oCompany.Disconnect();
                                    }

                                    // Double quotes become spaces and only the ends are trimmed. A
                                    // message that quotes an item code therefore keeps spaces
                                    // where the quotes were.
                                    entityerr.Error = "Sales order :" + ErrMsg.ToString().Replace('"', ' ').Trim();
                                    // Image and Signature are emptied before the request is
                                    // logged, so the logged request has empty values for both.
                                    model.Image = "";
                                    model.Signature = "";
                                    ErrorLog.WriteLog("The Error is : " + ErrMsg.ToString() + Environment.NewLine + "RequestData : " + model?.ToString());
                                    _responseModel.ResponseData = entityerr;
                                    _responseModel.StatusCode = 2;
                                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                    return _responseModel;
                                }
                                else
                                {

                                    // The new object key is the order's DocEntry. The DocNum
                                    // returned to the caller is read from ORDR using that key.
                                    string newObjectKey = oCompany.GetNewObjectKey().ToString();
                                    string DocNum = SingleQueryOrZero(@"Select ""DocNum"" from ORDR where ""DocEntry"" = '" + newObjectKey + @"'");
                                    entity.DocNum = DocNum;
                                    // This method starts no transaction itself, so the commit runs
                                    // only if one is already open on oCompany.
                                    if (oCompany.InTransaction == true)
                                    {
                                        oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                    }
                                    if (oCompany.Connected == true)
                                    {
                                        oCompany.Disconnect();
                                    }
                                    _responseModel.ResponseData = entity;
                                    _responseModel.StatusCode = 1;
                                    _responseModel.StatusMessage = "Sales Order Created Successfully";
                                    ErrorLog.WriteLog("Sales Order Created Successfully and  Doc Number is : " + DocNum + "Customer is : " + model.customerCode);
                                    return _responseModel;
                                }

                                #endregion
                            }
                        }
                        else if (SONumber != string.Empty && status == "O")
                        {
                            #region UPDATE Sales Order : - SON Available And Status Open
                            // The update branch fetches the order by its DocNum, so SONumber must
                            // be an existing order number.
                            Documents oDoc = null;
                            oDoc = (Documents)oCompany.GetBusinessObject(BoObjectTypes.oOrders);

                            // Connect runs only when oCompany reports that it is no longer
                            // connected at this point.
                            if (!oCompany.Connected)
                                oCompany.Connect();

                            // DocEntry is looked up from DocNum, and the current line count is
                            // read from RDR1. A DocEntry that is not numeric text makes
                            // Convert.ToInt32 throw, and the outer catch reports it.
                            string DocEntry = SingleQuery(@"Select ""DocEntry"" from ORDR where ""DocNum"" = '" + SONumber?.Replace("'", "''") + "' ");
                            string Records = SingleQuery(@"Select Count(*) as ""NoOfLine"" from RDR1 T0 where T0.""DocEntry"" = '" + DocEntry + @"' ");
                            int SO_DocKey = Convert.ToInt32(DocEntry);

                            // If GetByKey finds no order, nothing is changed and control reaches
                            // the final return with _responseModel as it stood.
                            if (oDoc.GetByKey(Convert.ToInt32(DocEntry)))
                            {
                                var docDate = DateTime.ParseExact(soDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                                oDoc.DocDate = Convert.ToDateTime(docDate);
                                // Unlike the add branch, an empty delivery date falls back to the
                                // document date here.
                                oDoc.DocDueDate = string.IsNullOrEmpty(soDeliveryDate) ? Convert.ToDateTime(docDate) : DateTime.ParseExact(soDeliveryDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                                oDoc.Comments = model.remark;

                                #region Update Attachment

                                // On update only the signature is replaced; the request's Image is
                                // not used in this branch.
                                string signatureData = model.Signature;
                                string signatureFilePath = string.Empty;
                                if (signatureData != string.Empty)
                                {
                                    try
                                    {
                                        byte[] imageBytes = Convert.FromBase64String(signatureData);
                                        using (MemoryStream ms = new MemoryStream(imageBytes))
                                        {
                                            // Here the decoded image is re-encoded and saved as a
                                            // real bitmap, whereas the add branch writes the
                                            // original bytes.
                                            Image signatureImage = Image.FromStream(ms);
                                            string AttachPath = SingleQuery(@"Select IFNULL(""AttachPath"",'') as ""AttachPath"" from OADP");
                                            string correctedPath = SingleBackslashes(AttachPath); // Ensure single backslashes
                                            signatureFilePath = correctedPath + "Signature_SalesOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                            signatureImage.Save(signatureFilePath, System.Drawing.Imaging.ImageFormat.Bmp);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        signatureFilePath = "";
                                    }
                                }

                                if (signatureFilePath != "")
                                {
                                    // Handle the attachment logic here
                                    Attachments2 oAttachment = oCompany.GetBusinessObject(BoObjectTypes.oAttachments2) as Attachments2;
                                    oAttachment.Lines.Add();
                                    oAttachment.Lines.FileName = Path.GetFileNameWithoutExtension(signatureFilePath);
                                    oAttachment.Lines.FileExtension = Path.GetExtension(signatureFilePath).Substring(1);
                                    oAttachment.Lines.SourcePath = Path.GetDirectoryName(signatureFilePath);
                                    oAttachment.Lines.Override = BoYesNoEnum.tYES;

                                    int retAttchVal = -1;
                                    // On success, the new attachment entry replaces the order's
                                    // AttachmentEntry. On failure, the order keeps its previous
                                    // attachment.
                                    if (oAttachment.Add() == 0)
                                    {
                                        retAttchVal = int.Parse(oCompany.GetNewObjectKey());
                                        oDoc.AttachmentEntry = retAttchVal;
                                    }
                                    else
                                    {
                                        string errMsg1 = oCompany.GetLastErrorDescription().ToString();
                                    }
                                }

                                #endregion
                                // Records is the line count read from RDR1 before any change.
                                // Delete is called that many times, for example three times for a
                                // three-line order, so the old lines are gone before the new ones
                                // are written.
                                for (int i = 0; i < Convert.ToInt32(Records); i++)
                                {
                                    oDoc.Lines.Delete();
                                }
                                // k counts the lines written so far and rises after every Add in
                                // both the priced and free branches. SetCurrentLine(k) uses it to
                                // place each priced line at that index.
                                int k = 0;
                                foreach (var item in model.PostingSalesOrderDetails)
                                {
                                    docNo = item.productCode.ToString();
                                    qty = Convert.ToDouble(item.qty);
                                    if (qty > 0)
                                    {
                                        oDoc.Lines.SetCurrentLine(k);
                                        oDoc.Lines.ItemCode = docNo;
                                        oDoc.Lines.Quantity = qty;
                                        if (model.taxType == "I")
                                        {
                                            oDoc.Lines.UnitPrice = 0;
                                            oDoc.Lines.PriceAfterVAT = Convert.ToDouble(item.price);
                                        }
                                        else
                                        {
                                            oDoc.Lines.UnitPrice = Convert.ToDouble(item.price);
                                        }
                                        oDoc.Lines.WarehouseCode = item.locationCode.ToString();
                                        oDoc.Lines.DiscountPercent = Convert.ToDouble(item.itemDiscount);
                                        oDoc.Lines.TaxCode = item.taxCode.ToString();
                                        // In this branch the requested UoM is looked up only for
                                        // priced lines, after the price fields are set.
                                        Query = " Select \"UomEntry\" from OUOM where \"UomCode\" = '" + item.uomCode.ToString().Replace("'", "''") + @"' ";
                                        oRs.DoQuery(Query);
                                        if (oRs.RecordCount > 0)
                                        {
                                            oRs.MoveFirst();
                                            int UomEntry = Convert.ToInt32(oRs.Fields.Item(0).Value);
                                            oDoc.Lines.UoMEntry = UomEntry;
                                        }
                                        oDoc.Lines.Add();
                                        k++;
                                    }

                                    // The free line is written at the position the previous Add
                                    // left, without SetCurrentLine. As in the add branch, it uses
                                    // the item's inventory UoM and stores U_FocQty.
                                    if (Convert.ToDouble(item.focQty) > 0)
                                    {
                                        qty = Convert.ToDouble(item.focQty);
                                        oDoc.Lines.ItemCode = docNo;
                                        oDoc.Lines.Quantity = qty;
                                        oDoc.Lines.UnitPrice = 0;
                                        oDoc.Lines.WarehouseCode = item.locationCode.ToString();
                                        oDoc.Lines.DiscountPercent = 100;
                                        oDoc.Lines.TaxCode = item.taxCode.ToString();
                                        Query = @"SELECT T0.""UomEntry"" FROM OUOM T0 INNER JOIN OITM T1 ON T0.""UomCode"" = T1.""InvntryUom"" WHERE T1.""ItemCode"" = '" + docNo.Replace("'", "''") + "' " + "";
                                        oRs.DoQuery(Query);
                                        if (oRs.RecordCount > 0)
                                        {
                                            oRs.MoveFirst();
                                            int UomEntry = Convert.ToInt32(oRs.Fields.Item(0).Value);
                                            oDoc.Lines.UoMEntry = UomEntry;
                                        }

                                        oDoc.Lines.UserFields.Fields.Item("U_FocQty").Value = Convert.ToDouble(item.focQty);
                                        oDoc.Lines.Add();
                                        k++;
                                    }
                                }
                                int lErrCode = -1;
                                // Update returns 0 on success. The header, attachment entry and
                                // rewritten lines are saved together in this call.
                                lErrCode = (int)oDoc.Update();
                                if (lErrCode != 0)
                                {
                                    //Save BO Error result in model available for status 2 and 3
                                    InvoiceReturn entityerr = new InvoiceReturn();
                                    string ErrMsg = oCompany.GetLastErrorDescription().ToString();
                                    if (oCompany.Connected == true)
                                    {
                                        oCompany.Disconnect();
                                    }

                                    entityerr.Error = "Update Sales order :" + ErrMsg.ToString().Replace('"', ' ').Trim();
                                    model.Image = "";
                                    model.Signature = "";
                                    ErrorLog.WriteLog("The Error is : " + ErrMsg.ToString() + Environment.NewLine + "RequestData : " + model?.ToString());
                                    _responseModel.ResponseData = entityerr;
                                    _responseModel.StatusCode = 2;
                                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                    return _responseModel;
                                }
                                else
                                {
                                    // The DocNum in the reply is the SONumber that was sent; it is
                                    // not re-read from the database.
                                    entity.DocNum = SONumber;
                                    if (oCompany.InTransaction == true)
                                    {
                                        oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                    }
                                    if (oCompany.Connected == true)
                                    {
                                        oCompany.Disconnect();
                                    }
                                    _responseModel.ResponseData = entity;
                                    _responseModel.StatusCode = 1;
                                    _responseModel.StatusMessage = "Sales Order Updated Successfully";
                                    ErrorLog.WriteLog("Sales Order Updated Successfully");
                                    return _responseModel;
                                }
                            }
                            #endregion
                        }
                        else if (SONumber != string.Empty && status == "C")
                        {
                            // Status C is refused before the order is fetched, so nothing is read
                            // or changed.
                            InvoiceReturn entityerr = new InvoiceReturn();
                            #region status must be open
                            string erroer = "If you want to update SalesOrder, Status must be Open";
                            ErrorLog.WriteLog("Faild " + erroer);
                            if (oCompany.Connected == true)
                            {
                                oCompany.Disconnect();
                            }
                            entityerr.Error = "Faild :" + erroer.ToString().Replace('"', ' ').Trim();

                            _responseModel.ResponseData = entityerr;
                            _responseModel.StatusCode = 2;
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;
                            #endregion
                        }
                        #endregion
                    }
                    else
                    {
                        // Reached when the repeat guard counted an existing order. Nothing has
                        // been added or updated at this point.
                        if (oCompany.Connected == true)
                        {
                            oCompany.Disconnect();
                        }
                        entity.Error = "Sales Order : Based on CurrentDateTime This entry already exist for this user";
                        ErrorLog.WriteLog("Sales Order : Based on CurrentDateTime This entry already exist for this user");
                        _responseModel.ResponseData = entity;
                        _responseModel.StatusCode = 2;
                        _responseModel.StatusMessage = "Failed";
                        return _responseModel;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception in the try ends here, such as a date or number that fails to
                    // parse or a failing SAPbobsCOM call. Error receives the full exception text,
                    // including its stack trace.
                    if (oCompany.Connected == true)
                    {
                        oCompany.Disconnect();
                    }
                    entity.Error = ex.ToString();
                    _responseModel.ResponseData = entity;
                    model.Image = "";
                    model.Signature = "";
                    ErrorLog.WriteLog("The Error is : " + entity.ToString() + Environment.NewLine + "RequestData : " + model?.ToString());
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
                // Reached only when no branch returned. That happens with an empty customerCode or
                // soDate on add, a status other than O or C alongside a SONumber, or an order that
                // GetByKey could not find.
                return _responseModel;
            }
            else
            {
                // The connection attempt failed, and the message from DIAPIConnectCompay becomes
                // the Error of a StatusCode 2 response.
                if (oCompany.Connected == true)
                {
                    oCompany.Disconnect();
                }
                InvoiceReturn entityerr = new InvoiceReturn();
                string ErrMsg = ReturnMessage;
                entityerr.Error = ErrMsg.ToString();
                _responseModel.ResponseData = entityerr;
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
            #endregion
        }
    }
}
