/*
 * Creates a sales order in the company database through the SAPbobsCOM DI API, or updates an open
 * one. It connects first and writes the request as JSON to a log file. It then refuses the request
 * if an order with the same CurrentDateTime already exists for the requesting user's salesperson.
 * An empty SONumber creates a new order; a SONumber with status "O" rewrites that order's header
 * and all of its lines; status "C" is rejected. Base64 signature and image payloads are written to
 * the attachment folder and linked through an Attachments2 record. The method shares oCompany,
 * _responseModel and the Query field with the rest of BusinessLogic, and disconnects the company
 * before each return.
 */
using Google.Apis.Auth.OAuth2;
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Web.Http;
using System.IO;
using System.Drawing;
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.BusinessLayer;
using DorvoTor.Models.LogTracker;
using Newtonsoft.Json;
using System.Drawing.Imaging;
using System.Data.Common;
using SAPbobsCOM;
using System.Data.OleDb;
using System.Net.Mail;
using System.Data.Odbc;
using static DorvoTor.Models.BusinessLayer.BusinessLogic;
namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        internal ResponseModel PostingSalesOrderBackup(PostingSalesOrderHeader model)
        {
            // The connect helper reports its outcome as text, and only this exact success message
            // counts as connected. Any other text is returned to the caller as the error in the
            // else branch at the bottom.
            string sResult = DIAPIConnectCompay();
            int sCode;
            // objResult carries the DocNum on success and the error text on the duplicate,
            // exception and connect-failure paths.
            InvoiceReturn objResult = new InvoiceReturn();
            if (sResult == "Company Connected Successfully")
            {
                try
                {
                    #region Request Log File
                    string fileLog = "";
                    string filePath = "";
                    fileLog = "FilePath";
                    // The log folder comes from the "FilePath" app setting. The file name is
                    // appended directly, so the setting has to end with a path separator.
                    filePath = ConfigurationManager.AppSettings.Get(fileLog);
                    StreamWriter fileValue = null;

                    // Logging failures are swallowed on purpose, so a missing folder or an
                    // unwritable file never stops the order from being posted.
                    try
                    {
                        string ss = JsonConvert.SerializeObject(model);
                        // The stamp uses month, day, four-digit year, hour, minute and second.
                        // AppendText means two requests within the same second append to one file
                        // rather than overwriting it.
                        filePath += "SalesOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        fileValue = File.AppendText(filePath);
                        fileValue.WriteLine(ss.ToString());
                        fileValue.Close();
                    }
                    catch (Exception ex)
                    {
                    }
                    #endregion

                    // itemCode and sQty are reused for every detail line, and sQty is overwritten
                    // with the free quantity when a free-of-charge line is built.
                    string itemCode = "";
                    Double sQty = 0;

                    string customerCode = "";
                    string invoiceDate = "";
                    string deliveryDate = "";                  
                    string Docnum = "";
                    customerCode = model.customerCode;
                    invoiceDate = model.soDate;
                    deliveryDate = model.soDeliveryDate;                    
                    Docnum = model.SONumber;
                    // status is consulted only when SONumber is present: "O" allows an update and
                    // "C" is refused.
                    string status = model.status;
                    #region Verification for Duplicate Entry for Same DateTime and User

                    SAPbobsCOM.Recordset rs;
                    // This one recordset is reused for the duplicate check, the series/salesperson
                    // lookup and every unit-of-measure lookup below, so each DoQuery replaces the
                    // previous result.
                    rs = oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                    // Counts orders whose U_DateTime equals the request's CurrentDateTime and
                    // whose salesperson is the one linked to the employee whose first name matches
                    // createUser. Prefixing with "" turns a null CurrentDateTime into an empty
                    // string, and doubling single quotes keeps the values inside the SQL literals.
                    string StrQuery = "SELECT COUNT(*) FROM ORDR WHERE @U_DateTime@ = '" + ("" + model.CurrentDateTime).Replace("'", "''") + "' AND @SlpCode@ = (SELECT TOP 1 T0.@salesPrson@ FROM OHEM T0 WHERE T0.@firstName@ = '" + (model.createUser ?? "").Replace("'", "''") + "') ";

                    // Identifiers are written with @ markers and turned into double quotes here,
                    // which produces quoted column names such as "SlpCode".
                    StrQuery = StrQuery.Replace("@", "\"");
                    rs.DoQuery(StrQuery);
                    int isExist = 0;
                    // COUNT(*) returns one row even when nothing matches, so field 0 holds the
                    // match count: 0 for a new entry, 1 or more for a repeat.
                    if (rs.RecordCount > 0)
                    {
                        isExist = rs.Fields.Item(0).Value;
                    }
                    #endregion

                    // Only a zero count lets the request continue. Any match goes to the else
                    // branch, which disconnects and reports the entry as already existing.
                    if (isExist == 0)
                    {
                        if (Docnum == string.Empty)
                        {
                            // Creation needs both a customer and an order date. If either is
                            // empty, nothing is posted and control falls through to the generic
                            // Failed response at the end of the method.
                            if (customerCode != "" && invoiceDate != "")
                            {
                               
                                #region Sales Order
                                {
                                    #region Posting SalesOrder

                                    SAPbobsCOM.Documents oOrder = null;
                                    oOrder = (SAPbobsCOM.Documents)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oOrders);

                                    // Both dates must be eight-digit year-month-day strings. Any
                                    // other shape, or a null delivery date, throws and ends in the
                                    // outer catch. On this path the delivery date is required,
                                    // unlike the update path, which falls back to the order date.
                                    DateTime dt = System.DateTime.ParseExact(invoiceDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                    DateTime dt1 = System.DateTime.ParseExact(deliveryDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                    oOrder.DocDate = Convert.ToDateTime(dt);
                                    oOrder.DocDueDate = Convert.ToDateTime(dt1);
                                    oOrder.CardCode = model.customerCode;
                                    oOrder.Comments = model.remark;
                                    oOrder.DiscountPercent = Convert.ToDouble(model.DiscountPercentage);
                                    // U_DateTime is the value the duplicate check at the start
                                    // compares against, so storing it here is what makes a
                                    // repeated submission detectable.
                                    oOrder.UserFields.Fields.Item("U_DateTime").Value = model.CurrentDateTime;
                                    // Requests without CreatedBy are tagged "Mobile". Null
                                    // latitude and longitude below are stored as empty strings.
                                    if (model.CreatedBy == null)
                                    {
                                        oOrder.UserFields.Fields.Item("U_CreatedBy").Value = "Mobile";
                                    }
                                    else
                                    {
                                        oOrder.UserFields.Fields.Item("U_CreatedBy").Value = model.CreatedBy;
                                    }
                                    if (model.latitude == null)
                                    {
                                        oOrder.UserFields.Fields.Item("U_Latitude").Value = "";
                                    }
                                    else
                                    {
                                        oOrder.UserFields.Fields.Item("U_Latitude").Value = model.latitude;
                                    }
                                    if (model.longitude == null)
                                    {
                                        oOrder.UserFields.Fields.Item("U_Longitude").Value = "";
                                    }
                                    else
                                    {
                                        oOrder.UserFields.Fields.Item("U_Longitude").Value = model.longitude;
                                    }
                                    oOrder.UserFields.Fields.Item("U_CurrentAddress").Value = model.CurrentAddress;

                                    // A null createUser also passes this test; the ?? "" in the
                                    // query then matches on an empty name.
                                    if (model.createUser != string.Empty)
                                    {
                                        string _series = string.Empty;
                                        string _slpCode = string.Empty;
                                        // In one row, returns the unlocked, non-cancellation
                                        // numbering series for object code 17 (sales orders) whose
                                        // U_UserCode matches the Fax field of the OUSR user named
                                        // createUser, plus the salesperson code of the OHEM
                                        // employee with that first name. IFNULL turns a missing
                                        // salesperson into 0.
                                        string _strQuery = "SELECT (SELECT T0.@Series@ FROM NNM1 T0 LEFT OUTER JOIN OUSR T1 ON T1.@Fax@ = T0.@U_UserCode@ WHERE T1.@USER_CODE@ = '" + (model.createUser ?? "").Replace("'", "''") + "' AND T0.@IsForCncl@ = 'N' AND T0.@ObjectCode@ = '17' AND T0.@Locked@ = 'N') AS @Series@, IFNULL(T0.@salesPrson@, 0) AS @salesPrson@ FROM OHEM T0 WHERE T0.@firstName@ = '" + (model.createUser ?? "").Replace("'", "''") + "'";

                                        _strQuery = _strQuery.Replace("@", "\"");
                                        rs.DoQuery(_strQuery);
                                        // When no OHEM row matches, neither value is set and the
                                        // order keeps the DI API defaults for series and
                                        // salesperson.
                                        if (rs.RecordCount > 0)
                                        {
                                            
                                            rs.MoveFirst();
                                            _series = Convert.ToString(rs.Fields.Item(0).Value);
                                            _slpCode = Convert.ToString(rs.Fields.Item(1).Value);
                                            
                                            // An empty series string leaves the default series in
                                            // place; otherwise the text is converted to the series
                                            // number.
                                            if (_series != string.Empty)
                                            {                                                
                                                oOrder.Series = Convert.ToInt32(_series);
                                                
                                            }
                                            // The 0 produced by IFNULL means the employee has no
                                            // salesperson, so the order keeps its default sales
                                            // employee.
                                            if (Convert.ToInt32(_slpCode) != 0)
                                            {
                                                oOrder.SalesPersonCode = Convert.ToInt32(_slpCode);
                                            }
                                        }
                                    }

                                    string Base64 = model.Signature;
                                    string filePath1 = string.Empty;
                                    // A null Signature also enters this block; FromBase64String
                                    // then throws, and the catch leaves filePath1 empty, so no
                                    // signature attachment is added.
                                    if (Base64 != string.Empty)
                                    {
                                        try
                                        {

                                            byte[] imageBytes = Convert.FromBase64String(Base64); //Convert base64 to Byte array
                                            using (MemoryStream memoryStream = new MemoryStream(imageBytes, 0, imageBytes.Length))
                                            {
                                                // Image.FromStream is used only to check that the
                                                // bytes decode as an image. A payload that is not an
                                                // image throws and is skipped.
                                                using (Image image = Image.FromStream(memoryStream))
                                                {
                                                    // Reads the attachment folder from OADP. The file is
                                                    // written there so that the attachment line can
                                                    // point its SourcePath at it.
                                                    string strFilePath = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                                    filePath1 = strFilePath + "Signature_SalesOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                                    ErrorLog.WriteLog("PostingSalesOrder : Signature FilePath : " + filePath1.ToString());
                                                    // The raw decoded bytes are written unchanged, so
                                                    // the file holds the original encoding under a .Bmp
                                                    // name.
                                                    File.WriteAllBytes(filePath1, imageBytes);
                                                }
                                            }
                                        }
                                        
                                        catch (Exception ex)
                                        {
                                            // Clearing the path is what tells the attachment step
                                            // below to skip the signature.
                                            filePath1 = "";
                                        }
                                    }
                                   

                                    string Base641 = model.Image;
                                    string filePath2 = string.Empty;
                                    // Follows the same steps as the signature, with an "Image_"
                                    // prefix, so both files can be written in the same second
                                    // without clashing. Unlike the signature block, this one logs
                                    // the decoding error.
                                    if (Base641 != string.Empty)
                                    {
                                        try
                                        {

                                            byte[] imageBytes = Convert.FromBase64String(Base641); //Convert base64 to Byte array
                                            using (MemoryStream memoryStream = new MemoryStream(imageBytes, 0, imageBytes.Length))
                                            {
                                                using (Image image = Image.FromStream(memoryStream))
                                                {
                                                    string strFilePath = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                                    filePath2 = strFilePath + "Image_SalesOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                                    ErrorLog.WriteLog("PostingSalesOrder : Image FilePath : " + filePath2.ToString());
                                                    File.WriteAllBytes(filePath2, imageBytes);
                                                }
                                            }
                                        }
                                        
                                        catch (Exception ex)
                                        {
                                            ErrorLog.WriteLog("PostingSalesOrder : Image error : " + ex.ToString() + "RequestData : " + model);
                                            filePath2 = "";
                                        }
                                    }
                                   


                                    // A single attachment record collects both files; each
                                    // non-empty path adds one line to it.
                                    Attachments2 oAtt = (Attachments2)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oAttachments2);
                                    if (filePath1 != "")
                                    {
                                        oAtt.Lines.Add();
                                        oAtt.Lines.FileName = System.IO.Path.GetFileNameWithoutExtension(filePath1);
                                        // GetExtension returns the extension with its leading dot,
                                        // so Substring(1) turns ".Bmp" into "Bmp", the form
                                        // FileExtension takes.
                                        oAtt.Lines.FileExtension = System.IO.Path.GetExtension(filePath1).Substring(1);
                                        oAtt.Lines.SourcePath = System.IO.Path.GetDirectoryName(filePath1);
                                    }

                                    if (filePath2 != "")
                                    {
                                        oAtt.Lines.Add();
                                        oAtt.Lines.FileName = System.IO.Path.GetFileNameWithoutExtension(filePath2);
                                        oAtt.Lines.FileExtension = System.IO.Path.GetExtension(filePath2).Substring(1);
                                        oAtt.Lines.SourcePath = System.IO.Path.GetDirectoryName(filePath2);
                                    }

                                    int result = -1;
                                    // Add runs even when no file was added. On success, the new
                                    // key is the attachment entry linked to the order. On failure,
                                    // the error text is read but the order is still posted, just
                                    // without an attachment.
                                    if (oAtt.Add() == 0) // Success
                                    {
                                        result = int.Parse(oCompany.GetNewObjectKey());
                                        oOrder.AttachmentEntry = result;
                                    }
                                    else
                                    {
                                        string errMsg = oCompany.GetLastErrorDescription().ToString();
                                    }
                                    #endregion

                                    // Each detail can produce up to two order lines, a priced line
                                    // when qty > 0 and a free line when focQty > 0. For example,
                                    // qty 10 with focQty 2 gives one line of 10 at the item price
                                    // and one line of 2 at 100% discount.
                                    foreach (PostingSalesOrderDetails item in model.PostingSalesOrderDetails)
                                    {
                                        itemCode = item.productCode.ToString();
                                        sQty = Convert.ToDouble(item.qty);
                                        // Query is a class-level field, not a local. The UoM code
                                        // is looked up once per detail and shared by both lines
                                        // that detail may produce.
                                        Query = " Select \"UomEntry\" from OUOM where \"UomCode\" = '" + item.uomCode.ToString().Replace("'", "''") + "' ";
                                        int basisPriceListEntry1 = -1;
                                        rs.DoQuery(Query);
                                        if (rs.RecordCount > 0)
                                        {
                                            rs.MoveFirst();
                                            basisPriceListEntry1 = Convert.ToInt32(rs.Fields.Item(0).Value);
                                            // The UoM entry is set on the pending line before the
                                            // quantity checks. If the detail yields no line at
                                            // all, the value stays on that pending line until the
                                            // next detail overwrites it.
                                            oOrder.Lines.UoMEntry = basisPriceListEntry1;
                                        }

                                        // Details with zero or negative qty add no priced line;
                                        // the free quantity below is checked separately.
                                        if (sQty > 0)
                                        {
                                            oOrder.Lines.ItemCode = itemCode;
                                            oOrder.Lines.Quantity = sQty;

                                            // For taxType "I", the supplied price already includes
                                            // tax. UnitPrice is zeroed and PriceAfterVAT is set,
                                            // so the net price is derived from the gross. Any
                                            // other taxType treats the price as net.
                                            if (model.taxType == "I")
                                            {
                                                oOrder.Lines.UnitPrice = 0;
                                                oOrder.Lines.PriceAfterVAT = Convert.ToDouble(item.price);
                                            }
                                            else
                                            {
                                                oOrder.Lines.UnitPrice = Convert.ToDouble(item.price);
                                            }
                                            oOrder.Lines.WarehouseCode = item.locationCode.ToString();
                                            oOrder.Lines.DiscountPercent = Convert.ToDouble(item.itemDiscount);
                                            oOrder.Lines.TaxCode = item.taxCode.ToString();
                                            // Lines.Add commits the values just set as a line and
                                            // moves to a new blank line for the next assignment.
                                            oOrder.Lines.Add();
                                        }
                                       

                                        // A free-of-charge line repeats the item and warehouse
                                        // with price 0 and a 100% discount. U_FocQty records the
                                        // free quantity on the line itself.
                                        if (Convert.ToDouble(item.focQty) > 0)
                                        {
                                            sQty = Convert.ToDouble(item.focQty);

                                            oOrder.Lines.ItemCode = itemCode;
                                            oOrder.Lines.Quantity = sQty;
                                            oOrder.Lines.UnitPrice = 0;
                                            oOrder.Lines.WarehouseCode = item.locationCode.ToString();
                                            oOrder.Lines.DiscountPercent = 100;
                                            oOrder.Lines.TaxCode = item.taxCode.ToString();
                                            // Reuses the entry looked up above, which is still -1
                                            // when the UoM code was not found.
                                            oOrder.Lines.UoMEntry = basisPriceListEntry1;

                                            oOrder.Lines.UserFields.Fields.Item("U_FocQty").Value = Convert.ToDouble(item.focQty);
                                            oOrder.Lines.Add();
                                        }

                                       
                                    }

                                    // Add returns 0 on success; any other value is an error code
                                    // whose text comes from GetLastErrorDescription.
                                    sCode = oOrder.Add();

                                    if (sCode != 0)
                                    {
                                        InvoiceReturn objinv = new InvoiceReturn();
                                        string sErrorDescription = oCompany.GetLastErrorDescription().ToString();

                                        if (oCompany.Connected)
                                        {
                                            oCompany.Disconnect();
                                        }
                                        objinv.Error = "Sales order :" + sErrorDescription.ToString().Replace('"', ' ').Trim();

                                        // The base64 payloads are blanked so the error log does
                                        // not carry the full image data. The model is then written
                                        // through its ToString.
                                        model.Image = "";
                                        model.Signature = "";
                                        ErrorLog.WriteLog("The Error is : " + sErrorDescription.ToString() + System.Environment.NewLine + "RequestData : " + model);
                                        _responseModel.ResponseData = objinv;
                                        _responseModel.StatusCode = Convert.ToInt32(StatusCodes.Failed);
                                        _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                        return _responseModel;
                                    }


                                    else
                                    {
                                        // GetNewObjectKey returns the new DocEntry. The caller
                                        // gets the DocNum instead, so it is read back from ORDR.
                                        string key = oCompany.GetNewObjectKey().ToString();

                                        string DocNum = SingleQueryOrZero(@"Select ""DocNum"" from ORDR where ""DocEntry"" = '" + key + "'");
                                        objResult.DocNum = DocNum;

                                        // This method never starts a transaction; the commit runs
                                        // only if one is already open on the shared company
                                        // object.
                                        if (oCompany.InTransaction)
                                        {
                                            oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                                        }

                                        if (oCompany.Connected)
                                        {
                                            oCompany.Disconnect();
                                        }

                                        _responseModel.ResponseData = objResult;
                                        _responseModel.StatusCode = Convert.ToInt32(StatusCodes.OK);
                                        _responseModel.StatusMessage = "Sales Order Created Successfully";
                                        return _responseModel;
                                    }
                                }
                                #endregion
                            }
                        }
                        // Updating needs an existing SONumber and status "O". A SONumber with any
                        // status other than "O" or "C" falls through to the generic Failed
                        // response.
                        if (Docnum != string.Empty && status == "O")
                        {
                            #region SalesOrder Update
                            {

                                SAPbobsCOM.Documents oOrder = null;
                                oOrder = (SAPbobsCOM.Documents)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oOrders);

                                // Reconnects when the session dropped, so the lookups and GetByKey
                                // below run against a live company.
                                if (!oCompany.Connected)
                                {
                                    oCompany.Connect();

                                }
                                // The request identifies the order by DocNum, but GetByKey needs
                                // the DocEntry, so it is looked up first. The current line count
                                // is then read so that every existing line can be removed.
                                string Entry = SingleQuery("Select \"DocEntry\" from ORDR where \"DocNum\" = '" + (Docnum ?? "").Replace("'", "''") + "' ");

                                string NoOfLine = SingleQuery(@"Select Count(*) as ""NoOfLine"" from RDR1 T0 where T0.""DocEntry"" = '" + Entry + "' ");
                                int docKey = Convert.ToInt32(Entry);

                                // When no order has that key, the block is skipped and the method
                                // ends in the generic Failed response at the bottom.
                                if (oOrder.GetByKey(Convert.ToInt32(Entry)))
                                {

                                    DateTime dt = System.DateTime.ParseExact(invoiceDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                    oOrder.DocDate = Convert.ToDateTime(dt);
                                    // An empty delivery date falls back to the order date, so the
                                    // due date is never left unset on update.
                                    oOrder.DocDueDate = string.IsNullOrEmpty(deliveryDate) ? Convert.ToDateTime(dt) : Convert.ToDateTime(System.DateTime.ParseExact(deliveryDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture));
                                    oOrder.Comments = model.remark;

                                    // Only the signature is handled on update; model.Image is not
                                    // read on this path.
                                    string Base64 = model.Signature;
                                    string filePath1 = string.Empty;


                                    if (Base64 != string.Empty)
                                    {
                                        try
                                        {

                                            byte[] imageBytes = Convert.FromBase64String(Base64); //Convert base64 to Byte array
                                            using (MemoryStream memoryStream = new MemoryStream(imageBytes, 0, imageBytes.Length))
                                            {
                                                // Unlike the create path, the decoded image is
                                                // re-encoded with Save as a real BMP file. The
                                                // folder path first passes through
                                                // SingleBackslashes.
                                                Image image = Image.FromStream(memoryStream);
                                                string strFilePath = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                                string strFilePath1 = SingleBackslashes(strFilePath);
                                                filePath1 = strFilePath1 + "Signature_SalesOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                                image.Save(filePath1, ImageFormat.Bmp);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            filePath1 = "";
                                        }
                                    }

                                    if (filePath1 != "")
                                    {
                                        Attachments2 oAtt = (Attachments2)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oAttachments2);

                                        oAtt.Lines.Add();
                                        oAtt.Lines.FileName = System.IO.Path.GetFileNameWithoutExtension(filePath1);
                                        oAtt.Lines.FileExtension = System.IO.Path.GetExtension(filePath1).Substring(1);
                                        oAtt.Lines.SourcePath = System.IO.Path.GetDirectoryName(filePath1);
                                        // Override lets this file replace an existing attachment
                                        // file of the same name instead of failing the Add.
                                        oAtt.Lines.Override = SAPbobsCOM.BoYesNoEnum.tYES;

                                        int result = -1;
                                        if (oAtt.Add() == 0) // Success
                                        {
                                            result = int.Parse(oCompany.GetNewObjectKey());
                                            // The new attachment record replaces whatever
                                            // attachment entry the order had before.
                                            oOrder.AttachmentEntry = result;

                                        }
                                        else
                                        {
                                            string errMsg = oCompany.GetLastErrorDescription().ToString();
                                        }
                                    }

                                    // Each Delete removes the current line. Calling it once per
                                    // existing line, for example three times for a three-line
                                    // order, empties the order before the request's lines are
                                    // written.
                                    for (int i = 0; i < Convert.ToInt32(NoOfLine); i++)
                                    {
                                        oOrder.Lines.Delete();
                                    }


                                    // Linenum counts the lines written so far. SetCurrentLine
                                    // positions the priced line at that index, while the free line
                                    // relies on the previous Add having moved to a fresh line.
                                    int Linenum = 0;
                                    foreach (PostingSalesOrderDetails item in model.PostingSalesOrderDetails)
                                    {
                                        itemCode = item.productCode.ToString();
                                        sQty = Convert.ToDouble(item.qty);

                                        if (sQty > 0)
                                        {
                                            oOrder.Lines.SetCurrentLine(Linenum);
                                            oOrder.Lines.ItemCode = itemCode;
                                            oOrder.Lines.Quantity = sQty;

                                            if (model.taxType == "I")
                                            {
                                                oOrder.Lines.UnitPrice = 0;
                                                oOrder.Lines.PriceAfterVAT = Convert.ToDouble(item.price);
                                            }
                                            else
                                            {
                                                oOrder.Lines.UnitPrice = Convert.ToDouble(item.price);
                                            }
                                            oOrder.Lines.WarehouseCode = item.locationCode.ToString();
                                            oOrder.Lines.DiscountPercent = Convert.ToDouble(item.itemDiscount);
                                            oOrder.Lines.TaxCode = item.taxCode.ToString();


                                            // On this path the UoM is looked up after the other
                                            // fields, and again separately for the free line.
                                            Query = " Select \"UomEntry\" from OUOM where \"UomCode\" = '" + item.uomCode.ToString().Replace("'", "''") + "' ";
                                            int basisPriceListEntry1 = -1;
                                            rs.DoQuery(Query);
                                            if (rs.RecordCount > 0)
                                            {
                                                rs.MoveFirst();
                                                basisPriceListEntry1 = Convert.ToInt32(rs.Fields.Item(0).Value);
                                                oOrder.Lines.UoMEntry = basisPriceListEntry1;
                                            }
                                            oOrder.Lines.Add();
                                            Linenum++;
                                        }
                                       

                                        if (Convert.ToDouble(item.focQty) > 0)
                                        {
                                            sQty = Convert.ToDouble(item.focQty);

                                            oOrder.Lines.ItemCode = itemCode;
                                            oOrder.Lines.Quantity = sQty;
                                            oOrder.Lines.UnitPrice = 0;

                                            oOrder.Lines.WarehouseCode = item.locationCode.ToString();
                                            oOrder.Lines.DiscountPercent = 100;
                                            oOrder.Lines.TaxCode = item.taxCode.ToString();

                                            Query = " Select \"UomEntry\" from OUOM where \"UomCode\" = '" + item.uomCode.ToString().Replace("'", "''") + "' ";
                                            int basisPriceListEntry1 = -1;
                                            rs.DoQuery(Query);
                                            if (rs.RecordCount > 0)
                                            {
                                                rs.MoveFirst();
                                                basisPriceListEntry1 = Convert.ToInt32(rs.Fields.Item(0).Value);
                                                oOrder.Lines.UoMEntry = basisPriceListEntry1;
                                            }

                                            oOrder.Lines.UserFields.Fields.Item("U_FocQty").Value = Convert.ToDouble(item.focQty);

                                            oOrder.Lines.Add();
                                            Linenum++;
                                        }
                                    }

                                    int finalKey = -1;

                                    // Update returns 0 on success; any non-zero value is treated
                                    // as a failure and reported with the DI API error text.
                                    finalKey = oOrder.Update();

                                    if (finalKey != 0)
                                    {
                                        InvoiceReturn objinv = new InvoiceReturn();
                                        string sErrorDescription = oCompany.GetLastErrorDescription().ToString();

                                        if (oCompany.Connected)
                                        {
                                            oCompany.Disconnect();
                                        }
                                        objinv.Error = "Update Sales order :" + sErrorDescription.ToString().Replace('"', ' ').Trim();

                                        model.Image = "";
                                        model.Signature = "";
                                        ErrorLog.WriteLog("The Error is : " + sErrorDescription.ToString() + System.Environment.NewLine + "RequestData : " + model);
                                        _responseModel.ResponseData = objinv;
                                        _responseModel.StatusCode = Convert.ToInt32(StatusCodes.Failed);
                                        _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                        return _responseModel;
                                    }

                                    // An update keeps the document number, so the SONumber from
                                    // the request is returned unchanged.
                                    objResult.DocNum = Docnum;

                                    if (oCompany.InTransaction)
                                    {
                                        oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                                    }
                                    if (oCompany.Connected)
                                    {
                                        oCompany.Disconnect();
                                    }

                                    _responseModel.ResponseData = objResult;
                                    _responseModel.StatusCode = Convert.ToInt32(StatusCodes.OK);
                                    _responseModel.StatusMessage = "Sales Order Updated Successfully";
                                    return _responseModel;

                                }

                            }
                            #endregion
                        }
                        // Closed orders are refused without loading or changing the document.
                        if (Docnum != string.Empty && status == "C")
                        {
                            #region SalesOrder Update 
                            {
                                InvoiceReturn objinv = new InvoiceReturn();
                                string sErrorDescription = "If you want to update SalesOrder, Status must be Open";

                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                objinv.Error = "Faild :" + sErrorDescription.ToString().Replace('"', ' ').Trim();
                                _responseModel.ResponseData = objinv;
                                _responseModel.StatusCode = Convert.ToInt32(StatusCodes.Failed);
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;
                            }
                            #endregion

                        }
                    }

                    else
                    {
                        // Reached when the CurrentDateTime check found an existing order for this
                        // user's salesperson; nothing is posted.
                        if (oCompany.Connected)
                        {
                            oCompany.Disconnect();
                        }

                        objResult.Error = "Sales Order : Based on CurrentDateTime This entry already exist for this user";
                        _responseModel.ResponseData = objResult;
                        _responseModel.StatusCode = Convert.ToInt32(StatusCodes.Failed);
                        _responseModel.StatusMessage = "Failed";
                        return _responseModel;
                    }
                }

                catch (Exception ex)
                {
                    // Catches parse, conversion and DI API exceptions from any branch. The full
                    // exception text is returned in Error after disconnecting.
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }

                    objResult.Error = ex.ToString();
                    _responseModel.ResponseData = objResult;

                    model.Image = "";
                    model.Signature = "";
                    ErrorLog.WriteLog("The Error is : " + objResult.ToString() + System.Environment.NewLine + "RequestData : " + model);
                    _responseModel.StatusCode = Convert.ToInt32(StatusCodes.Failed);
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();

                    return _responseModel;

                }
            }

            else
            {
                // Connecting failed, so the text from the connect helper becomes the error.
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }

                objResult.Error = sResult.ToString();
                _responseModel.ResponseData = objResult;

                _responseModel.StatusCode = Convert.ToInt32(StatusCodes.Failed);
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();

                return _responseModel;

            }
            // Reached only when no branch returned: creation with an empty customer or date, an
            // update whose order was not found, or a SONumber whose status is neither "O" nor "C".
            if (oCompany.Connected)
            {
                oCompany.Disconnect();
            }
            _responseModel.ResponseData = objResult;
            _responseModel.StatusCode = Convert.ToInt32(StatusCodes.Failed);
            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
            return _responseModel;
        }
    }
}
