/*
 * Creates or updates a sales order through the DI API connection held in oCompany, using a
 * PostingSalesOrderHeader sent by a client, and returns the outcome in the shared _responseModel.
 * After connecting, it writes the request to two log files. It then refuses the request if an
 * order with the same CurrentDateTime already exists for the requesting user's salesperson. An
 * empty SONum with a customer and date creates a new order; a SONum with status "O" loads that
 * order, replaces its lines and updates it; status "C" is refused. Both paths decode base64
 * pictures into files in the attachment folder, register them as an attachment, and turn each
 * detail into a priced line plus an optional free-of-charge line.
 */
using DorvoTor.Models.BusinessLayer;
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.LogTracker;
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Purpose : Using this service we can Create and Update Sales Order
        /// FileName : SalesOrderController.cs 
        /// </summary>
        /// <returns></returns>

        #region Sales Order..
        internal ResponseModel PostingSalesOrder(PostingSalesOrderHeader model)
        {
            // The connect helper reports success only through the text it returns. The exact
            // string compared below decides whether any DI API work happens, and any other text is
            // passed back to the caller as the error.
            string Result = DIAPIConnectCompay(); //Connect DI Api
            int ErrorCode;
            // objresponse carries DocNum on success and Error on the duplicate and exception
            // paths; the other failure paths build their own InvoiceReturn.
            InvoiceReturn objresponse = new InvoiceReturn();

            if (Result == "Company Connected Successfully")
            {
                // Everything up to the final response sits inside this try. A throw from file
                // logging, SQL, date parsing or the DI API lands in the catch below, which
                // disconnects and reports status 422 with the exception text.
                try
                {
                    #region FilePath
                    // First copy of the request: the raw JSON is appended to a file whose path is
                    // the FilePath app setting followed by "SalesOrder", a 14-digit MMddyyyyHHmmss
                    // stamp and .txt. The setting is used as a plain prefix, so it needs its own
                    // trailing separator to act as a folder. Any failure here is swallowed by the
                    // empty catch and does not stop the order.
                    string attribute = ""; string value = ""; attribute = "FilePath";
                    value = System.Configuration.ConfigurationSettings.AppSettings.Get(attribute);
                    StreamWriter objreqfile = null;
                    try
                    {
                        string resjson = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                        value += "SalesOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        objreqfile = File.AppendText(value); objreqfile.WriteLine(resjson.ToString());
                        objreqfile.Close();
                    }
                    catch (Exception ex)
                    { }
                    #endregion

                    #region
                    // Second copy, indented, goes into a JSON folder under the application base
                    // directory, which is created on first use. Unlike the first copy, this block
                    // has no local catch, so a write failure aborts the whole request through the
                    // outer catch.
                    string result = Newtonsoft.Json.JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented);
                    if (result != "")
                    {
                        string tempPath = AppDomain.CurrentDomain.BaseDirectory + "\\";
                        tempPath += @"JSON\";
                        if (!System.IO.Directory.Exists(tempPath))
                        {
                            System.IO.Directory.CreateDirectory(tempPath);
                        }
                        // Invalid file-name characters in customerCode are cut out and the pieces
                        // rejoined with underscores, so on Windows "C/001" becomes "C_001". A null
                        // code gives an empty segment, as in Doc_Add_PostSaleOrder__ followed by
                        // the stamp.
                        var fileCustomerCode = string.Join("_", (model.customerCode ?? "").Split(Path.GetInvalidFileNameChars()));
                        var fileName = string.Format("Doc_Add_PostSaleOrder_{0}_{1:yyyyMMdd_HHmmss}.json", fileCustomerCode, DateTime.Now);
                        var filePath = tempPath + fileName;
                        ErrorLog.WriteLog("Doc_Add_PostingSalesOrder_FilePath\u00A0" + filePath);
                        using (var streamWriter = new StreamWriter(filePath))
                        {
                            streamWriter.Write(result);
                        }
                    }
                    #endregion

                    #region Method
                    // itemcode and itemqty are reused across loop iterations in both branches;
                    // itemqty is overwritten with focQty whenever a free line is built.
                    double itemqty = 0.0;
                    string itemcode = "";
                    var custrFromModel = model.customerCode;
                    var DocDateFrmModel = model.soDate;
                    var DocDueDateFrmModel = model.soDeliveryDate;
                    var SONum = model.SONumber;
                    var status = model.status;
                    // One Recordset is shared by the duplicate check, the series lookup and the
                    // per-line UoM lookups, so each DoQuery replaces the previous result.
                    SAPbobsCOM.Recordset oRecordSet = (SAPbobsCOM.Recordset)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                    // Queries here are written with @ in place of double quotes and converted
                    // afterwards, so identifiers come out as quoted names. The Replace touches the
                    // whole text, including the embedded createUser and CurrentDateTime values.
                    // Single quotes in those values are doubled so they stay inside the SQL string
                    // literals. If no employee's firstName matches createUser, the subquery is
                    // NULL and nothing is counted.
                    var DuplicateQuery = "SELECT COUNT(*) FROM ORDR WHERE @U_DateTime@ = '" + string.Concat(model.CurrentDateTime).Replace("'", "''") + "' AND @SlpCode@ = (SELECT TOP 1 T0.@salesPrson@ FROM OHEM T0 WHERE T0.@firstName@ = '" + (model.createUser ?? "").Replace("'", "''") + "') " + ""; DuplicateQuery = DuplicateQuery.Replace("@", "\"");
                    oRecordSet.DoQuery(DuplicateQuery);
                    int Row_Count = 0;
                    // COUNT(*) without grouping returns one row, and RecordCount is still checked
                    // before the first field is read.
                    if (oRecordSet.RecordCount > 0)
                        Row_Count = oRecordSet.Fields.Item(0).Value;

                    // The duplicate check sits in front of both create and update. An update
                    // carrying a CurrentDateTime that already matches an order for this user's
                    // salesperson is therefore refused at the end of the method as well.
                    if (Row_Count == 0)
                    {
                        //********** Create SO ***********//
                        if (SONum == string.Empty && custrFromModel != "" && DocDateFrmModel != "")
                        {
                            // Creation needs SONum to equal the empty string and needs a non-empty
                            // customer and date. A null SONum skips this branch, and with status
                            // "O" it falls into the update branch.
                            SAPbobsCOM.Documents oDoc = (SAPbobsCOM.Documents)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oOrders);
                            // Both dates must be exactly eight digits in year, month, day order.
                            // Anything else, including a null due date, makes ParseExact throw,
                            // and the request ends in the outer catch. Convert.ToDateTime on a
                            // DateTime returns the same value.
                            DateTime parsedDocDateValue = DateTime.ParseExact(DocDateFrmModel, "yyyyMMdd", CultureInfo.InvariantCulture);
                            DateTime parsedDocDateValue1 = DateTime.ParseExact(DocDueDateFrmModel, "yyyyMMdd", CultureInfo.InvariantCulture);

                            oDoc.DocDate = Convert.ToDateTime(parsedDocDateValue);
                            oDoc.DocDueDate = Convert.ToDateTime(parsedDocDateValue1);
                            oDoc.CardCode = model.customerCode;

                            oDoc.Comments = model.remark;
                            // A null DiscountPercentage converts to 0, leaving no header discount.
                            oDoc.DiscountPercent = Convert.ToDouble(model.DiscountPercentage);

                            // U_DateTime stores the same CurrentDateTime value that the duplicate
                            // check searches for, so a repeat of this request is caught on the
                            // next call.
                            oDoc.UserFields.Fields.Item("U_DateTime").Value = model.CurrentDateTime;

                            // Missing optional values get defaults: CreatedBy falls back to
                            // "Mobile", and null coordinates become empty strings; CurrentAddress
                            // is written as given.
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

                            // A null createUser also passes this test; the ?? in the query then
                            // searches for an empty name.
                            if (model.createUser != string.Empty)
                            {
                                string Series = string.Empty, salesPrson = string.Empty;
                                // Returns one row per OHEM employee whose firstName equals
                                // createUser. Each row holds the numbering series tied to the OUSR
                                // user with that USER_CODE (via Fax = U_UserCode, not for
                                // cancellation, object code '17', unlocked) and the employee's
                                // salesperson, or 0 when that is null. Only the first row is read,
                                // and as a scalar subquery the series part must yield at most one
                                // row.
                                var Query1 = "SELECT (SELECT T0.@Series@ FROM NNM1 T0 LEFT OUTER JOIN OUSR T1 ON T1.@Fax@ = T0.@U_UserCode@ WHERE T1.@USER_CODE@ = '" + (model.createUser ?? "").Replace("'", "''") + "' AND T0.@IsForCncl@ = 'N' AND T0.@ObjectCode@ = '17' AND T0.@Locked@ = 'N') AS @Series@, IFNULL(T0.@salesPrson@, 0) AS @salesPrson@ FROM OHEM T0 WHERE T0.@firstName@ = '" + (model.createUser ?? "").Replace("'", "''") + "'";
                                Query1 = Query1.Replace("@", "\"");
                                oRecordSet.DoQuery(Query1);
                                if (oRecordSet.RecordCount > 0)
                                {
                                    oRecordSet.MoveFirst();
                                    Series = Convert.ToString(oRecordSet.Fields.Item(0).Value);
                                    salesPrson = Convert.ToString(oRecordSet.Fields.Item(1).Value);
                                    // An empty series leaves the document's default numbering, and
                                    // a salesperson of 0 leaves SalesPersonCode unset.
                                    if (Series != string.Empty)
                                        oDoc.Series = Convert.ToInt32(Series);
                                    if (Convert.ToInt32(salesPrson) != 0)
                                        oDoc.SalesPersonCode = Convert.ToInt32(salesPrson);
                                }
                            }
                            // The signature arrives as base64, and an empty string skips it.
                            // Decoding into an Image only confirms the bytes form a readable
                            // picture. The original bytes are then written unchanged, so the .Bmp
                            // file keeps whatever encoding the client sent.
                            string imagePath = model.Signature; //string request for base64 string.
                            string fileName = string.Empty;
                            if (imagePath != string.Empty)
                            {
                                try
                                {
                                    byte[] imageBytes = System.Convert.FromBase64String(imagePath);
                                    using (var ms = new MemoryStream(imageBytes))
                                    {
                                        using (var img = System.Drawing.Image.FromStream(ms))
                                        {
                                            // The file goes into the attachment folder read from
                                            // OADP, named with a 14-digit stamp of the current
                                            // time.
                                            string sPath = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                            fileName = sPath + "Signature_SalesOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                            ErrorLog.WriteLog("PostingSalesOrder : Signature FilePath : " + fileName.ToString());
                                            File.WriteAllBytes(fileName, imageBytes);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Any decode, image or write failure clears fileName, so no
                                    // attachment line is built for it; this catch logs nothing,
                                    // unlike the image one below.
                                    fileName = "";
                                }
                            }

                            // The optional photo goes through the same steps under an
                            // Image_SalesOrder name, and its failures are logged together with the
                            // request text.
                            string imagePath1 = model.Image; //string request for base64 string.
                            string fileName1 = string.Empty;
                            if (imagePath1 != string.Empty)
                            {
                                try
                                {
                                    byte[] imageBytes1 = System.Convert.FromBase64String(imagePath1);
                                    using (var ms = new MemoryStream(imageBytes1))
                                    {
                                        using (var img = System.Drawing.Image.FromStream(ms))
                                        {
                                            string sPath = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                            fileName1 = sPath + "Image_SalesOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                            ErrorLog.WriteLog("PostingSalesOrder : Image FilePath : " + fileName1.ToString());
                                            File.WriteAllBytes(fileName1, imageBytes1);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ErrorLog.WriteLog("PostingSalesOrder : Image error : " + ex.ToString() + "RequestData : " + model);
                                    fileName1 = "";
                                }
                            }

                            // One attachment record collects both files, each line split into
                            // name, extension without the dot, and folder. Add() is called even
                            // when neither file was written. Only on success is the new key read
                            // and linked to the order; otherwise the order is added without
                            // AttachmentEntry.
                            SAPbobsCOM.Attachments2 oAttachment = oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oAttachments2) as SAPbobsCOM.Attachments2;
                            if (fileName != "")
                            {
                                oAttachment.Lines.Add();
                                oAttachment.Lines.FileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
                                oAttachment.Lines.FileExtension = System.IO.Path.GetExtension(fileName).Substring(1);
                                oAttachment.Lines.SourcePath = System.IO.Path.GetDirectoryName(fileName);

                            }
                            if (fileName1 != "")
                            {
                                oAttachment.Lines.Add();
                                oAttachment.Lines.FileName = System.IO.Path.GetFileNameWithoutExtension(fileName1);
                                oAttachment.Lines.FileExtension = System.IO.Path.GetExtension(fileName1).Substring(1);
                                oAttachment.Lines.SourcePath = System.IO.Path.GetDirectoryName(fileName1);
                            }
                            int attachmentEntry = -1;
                            if (oAttachment.Add() == 0)
                            {
                                attachmentEntry = int.Parse(oCompany.GetNewObjectKey());
                                oDoc.AttachmentEntry = attachmentEntry;
                            }
                            else
                            {
                                string error = oCompany.GetLastErrorDescription().ToString();
                            }

                            // Each detail can produce up to two order lines. For example, qty 10,
                            // price 5, focQty 2 gives a paid line of 10 at 5 and a free line of 2
                            // at price 0 with 100% discount. qty 0, price 5, focQty 3 gives only
                            // the free line. qty 4, price 0, focQty 4 gives one line of 4 at 0
                            // whose U_FocQty is 4.
                            foreach (var item in model.PostingSalesOrderDetails)
                            {
                                itemcode = item.productCode.ToString();
                                itemqty = Convert.ToDouble(item.qty);

                                // The UoM from uomCode is set on the current line before the
                                // quantity check. When qty is 0 it stays on that line, and the
                                // free line built next either replaces it with the item's
                                // inventory UoM or keeps it.
                                Query = @" Select ""UomEntry"" from OUOM where ""UomCode"" = '" + item.uomCode.ToString().Replace("'", "''") + "' ";
                                int UOMEntry = -1;
                                oRecordSet.DoQuery(Query);
                                if (oRecordSet.RecordCount > 0)
                                {
                                    oRecordSet.MoveFirst();
                                    UOMEntry = Convert.ToInt32(oRecordSet.Fields.Item(0).Value);
                                    oDoc.Lines.UoMEntry = UOMEntry;
                                }
                                if (itemqty > 0)
                                {
                                    oDoc.Lines.ItemCode = itemcode;
                                    oDoc.Lines.Quantity = itemqty;
                                    // For taxType "I", the price goes to PriceAfterVAT, the price
                                    // including tax, with UnitPrice set to 0; any other value puts
                                    // the price in UnitPrice.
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
                                    if (Convert.ToDouble(item.price) == 0)
                                    {
                                        oDoc.Lines.UserFields.Fields.Item("U_FocQty").Value = Convert.ToDouble(item.focQty);
                                    }
                                    // Lines.Add() moves to a fresh line, so the next assignments
                                    // fill a new row.
                                    oDoc.Lines.Add();
                                }
                                // A free line is added only for a priced item; for a zero-price
                                // item, the free quantity was already recorded on the paid line
                                // when that line was built.
                                if (Convert.ToDouble(item.focQty) > 0 && Convert.ToDouble(item.price) > 0)
                                {
                                    itemqty = Convert.ToDouble(item.focQty);
                                    oDoc.Lines.ItemCode = itemcode;
                                    oDoc.Lines.Quantity = itemqty;
                                    oDoc.Lines.UnitPrice = 0;
                                    oDoc.Lines.WarehouseCode = item.locationCode.ToString();
                                    oDoc.Lines.DiscountPercent = 100;
                                    oDoc.Lines.TaxCode = item.taxCode.ToString();
                                    // Free lines take the item's inventory UoM from OITM rather
                                    // than the requested uomCode; if none is found, the UoM
                                    // already on the line is kept.
                                    string uomEntry = SingleQuery("SELECT T0.\"UomEntry\" FROM OUOM T0 INNER JOIN OITM T1 ON T0.\"UomCode\" = T1.\"InvntryUom\" WHERE T1.\"ItemCode\" = '" + itemcode.Replace("'", "''") + "' ");
                                    if (uomEntry != string.Empty)
                                    {
                                        oDoc.Lines.UoMEntry = Convert.ToInt32(uomEntry);
                                    }
                                    oDoc.Lines.UserFields.Fields.Item("U_FocQty").Value = Convert.ToDouble(item.focQty);
                                    oDoc.Lines.Add();
                                }
                            }
                            // Add() returns 0 on success; any other value leads to the DI API's
                            // last error text being returned with status 422.
                            ErrorCode = oDoc.Add();
                            if (ErrorCode != 0)
                            {
                                InvoiceReturn objskuresponse = new InvoiceReturn();
                                string errMsg = oCompany.GetLastErrorDescription().ToString();
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                // Double quotes in the error text become spaces and the ends are
                                // trimmed.
                                objskuresponse.Error = "Sales order :" + errMsg.ToString().Replace('"', ' ').Trim();
                                // Image and Signature are blanked before the model is logged,
                                // keeping the base64 strings out of the logged request.
                                model.Image = ""; model.Signature = "";
                                ErrorLog.WriteLog("The Error is : " + errMsg.ToString() + Environment.NewLine + "RequestData : " + model);
                                _responseModel.ResponseData = objskuresponse;
                                _responseModel.StatusCode = (int)StatusCodes.Status422UnprocessableEntity;
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;
                            }
                            else
                            {
                                // GetNewObjectKey gives the new order's DocEntry, and DocNum is
                                // looked up from ORDR and returned to the caller.
                                string docummnetno = oCompany.GetNewObjectKey().ToString();
                                string maxcode = SingleQueryOrZero("Select \"DocNum\" from ORDR where \"DocEntry\" = '" + docummnetno + "'");
                                objresponse.DocNum = maxcode;
                                // Any transaction still open on the connection is committed before
                                // disconnecting.
                                if (oCompany.InTransaction)
                                {
                                    oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                                }
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                _responseModel.ResponseData = objresponse;
                                _responseModel.StatusCode = (int)StatusCodes.Status200OK;
                                _responseModel.StatusMessage = "Sales Order Created Successfully";
                                ErrorLog.WriteLog("Sales Order Created Successfully and  Doc Number is : " + maxcode + "Customer is : " + model.customerCode);
                                return _responseModel;
                            }
                        }
                        //********** Update SO ***********//
                        else if (SONum != string.Empty && status == "O")
                        {
                            // Update path: the order is found by its DocNum and loaded by
                            // DocEntry, then its dates, comments, optional signature attachment
                            // and lines are replaced. Customer, header discount and user fields
                            // keep their stored values.
                            SAPbobsCOM.Documents oDoc = null;
                            oDoc = (SAPbobsCOM.Documents)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oOrders);
                            // Reconnects if the connection dropped, before the lookups below.
                            if (!oCompany.Connected)
                            {
                                oCompany.Connect();
                            }
                            string entry = SingleQuery("Select \"DocEntry\" from ORDR where \"DocNum\" = '" + (SONum ?? "").Replace("'", "''") + "' ");
                            // maxline counts the stored order's rows in RDR1 and is used below to
                            // clear them.
                            string maxline = SingleQuery("Select Count(*) as \"NoOfLine\" from RDR1 T0 where T0.\"DocEntry\" = '" + entry + "' ");
                            int entryNo = Convert.ToInt32(entry);
                            // If the key does not load, _responseModel is returned as it stands,
                            // without setting a status or disconnecting.
                            if (!oDoc.GetByKey(Convert.ToInt32(entry)))
                            { return _responseModel; }
                            else
                            {
                                // Dates follow the same eight-digit rule as on creation.
                                DateTime parsedDocDateValue = DateTime.ParseExact(DocDateFrmModel, "yyyyMMdd", CultureInfo.InvariantCulture);
                                DateTime parsedDocDateValue1 = DateTime.ParseExact(DocDueDateFrmModel, "yyyyMMdd", CultureInfo.InvariantCulture);
                                oDoc.DocDate = Convert.ToDateTime(parsedDocDateValue);
                                oDoc.DocDueDate = Convert.ToDateTime(parsedDocDateValue1);
                                oDoc.Comments = model.remark;
                                // Only the signature is handled on update. Here the decoded image
                                // is re-saved as a bitmap through Image.Save, after
                                // SingleBackslashes is applied to the folder path, instead of
                                // writing the raw bytes as the create path does.
                                string imagePath = model.Signature; //string request for base64 string.
                                string fileName = string.Empty;
                                if (imagePath != string.Empty)
                                {
                                    try
                                    {
                                        byte[] imageBytes = System.Convert.FromBase64String(imagePath);
                                        using (var ms = new MemoryStream(imageBytes))
                                        {
                                            var img = System.Drawing.Image.FromStream(ms);
                                            string sPath = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                            sPath = SingleBackslashes(sPath);
                                            fileName = sPath + "Signature_SalesOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                            img.Save(fileName, System.Drawing.Imaging.ImageFormat.Bmp);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        fileName = "";
                                    }
                                }

                                if (fileName != "")
                                {
                                    SAPbobsCOM.Attachments2 oAttachment = oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oAttachments2) as SAPbobsCOM.Attachments2;
                                    oAttachment.Lines.Add();
                                    oAttachment.Lines.FileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
                                    oAttachment.Lines.FileExtension = System.IO.Path.GetExtension(fileName).Substring(1);
                                    oAttachment.Lines.SourcePath = System.IO.Path.GetDirectoryName(fileName);
                                    // Override is set to yes so that a file already present under
                                    // the same name in the attachment folder is replaced.
                                    oAttachment.Lines.Override = SAPbobsCOM.BoYesNoEnum.tYES;
                                    int attachmentEntry = -1;
                                    if (oAttachment.Add() == 0)
                                    {
                                        attachmentEntry = int.Parse(oCompany.GetNewObjectKey());
                                        oDoc.AttachmentEntry = attachmentEntry;
                                    }
                                    else
                                    {
                                        string error = oCompany.GetLastErrorDescription().ToString();
                                    }
                                }
                                // Removes as many lines as RDR1 held for this order, so the
                                // request's lines replace the old ones rather than being appended;
                                // maxline is converted on every pass of the test.
                                for (int i = 0; i < Convert.ToInt32(maxline); i++)
                                {
                                    oDoc.Lines.Delete();
                                }
                                // rowCount is the index of the next line to fill, and
                                // SetCurrentLine moves to it before each paid or free line is
                                // written.
                                int rowCount = 0;
                                foreach (var docItem in model.PostingSalesOrderDetails)
                                {
                                    itemcode = docItem.productCode.ToString();
                                    itemqty = Convert.ToDouble(docItem.qty);
                                    if (itemqty > 0)
                                    {
                                        oDoc.Lines.SetCurrentLine(rowCount);
                                        oDoc.Lines.ItemCode = itemcode;
                                        oDoc.Lines.Quantity = itemqty;
                                        if (model.taxType == "I")
                                        {
                                            oDoc.Lines.UnitPrice = 0;
                                            oDoc.Lines.PriceAfterVAT = Convert.ToDouble(docItem.price);
                                        }
                                        else
                                        {
                                            oDoc.Lines.UnitPrice = Convert.ToDouble(docItem.price);
                                        }
                                        oDoc.Lines.WarehouseCode = docItem.locationCode.ToString();
                                        oDoc.Lines.DiscountPercent = Convert.ToDouble(docItem.itemDiscount);
                                        oDoc.Lines.TaxCode = docItem.taxCode.ToString();

                                        // Unlike creation, the UoM lookup here runs only for a
                                        // positive quantity, after the other line fields are set.
                                        Query = @" Select ""UomEntry"" from OUOM where ""UomCode"" = '" + docItem.uomCode.ToString().Replace("'", "''") + "' ";
                                        oRecordSet.DoQuery(Query);
                                        if (oRecordSet.RecordCount > 0)
                                        {
                                            oRecordSet.MoveFirst();
                                            int UOMEntry = Convert.ToInt32(oRecordSet.Fields.Item(0).Value);
                                            oDoc.Lines.UoMEntry = UOMEntry;
                                        }

                                        // Zero-price lines carry focQty in U_FocQty, as on
                                        // creation.
                                        if (Convert.ToDouble(docItem.price) == 0)
                                        {
                                            oDoc.Lines.UserFields.Fields.Item("U_FocQty").Value = Convert.ToDouble(docItem.focQty);
                                        }
                                        oDoc.Lines.Add();
                                        rowCount = rowCount + 1;
                                    }
                                    // The free line is built as on creation, with 100% discount
                                    // and the item's inventory UoM. Here the lookup reuses the
                                    // shared Recordset instead of SingleQuery, and a missing UoM
                                    // leaves the one already on the line.
                                    if (Convert.ToDouble(docItem.focQty) > 0 && Convert.ToDouble(docItem.price) > 0)
                                    {
                                        itemqty = Convert.ToDouble(docItem.focQty);

                                        oDoc.Lines.SetCurrentLine(rowCount);
                                        oDoc.Lines.ItemCode = itemcode;
                                        oDoc.Lines.Quantity = itemqty;
                                        oDoc.Lines.UnitPrice = 0;
                                        oDoc.Lines.WarehouseCode = docItem.locationCode.ToString();
                                        oDoc.Lines.DiscountPercent = 100;
                                        oDoc.Lines.TaxCode = docItem.taxCode.ToString();

                                        Query = "SELECT T0.\"UomEntry\" FROM OUOM T0 INNER JOIN OITM T1 ON T0.\"UomCode\" = T1.\"InvntryUom\" WHERE T1.\"ItemCode\" = '" + itemcode.Replace("'", "''") + "' ";
                                        oRecordSet.DoQuery(Query);
                                        if (oRecordSet.RecordCount > 0)
                                        {
                                            oRecordSet.MoveFirst();
                                            int UOMEntry = Convert.ToInt32(oRecordSet.Fields.Item(0).Value);
                                            oDoc.Lines.UoMEntry = UOMEntry;
                                        }

                                        oDoc.Lines.UserFields.Fields.Item("U_FocQty").Value = Convert.ToDouble(docItem.focQty);
                                        oDoc.Lines.Add();
                                        rowCount++;
                                    }
                                }
                                int Success = -1;
                                // Update() returns 0 on success; failures report the DI API error
                                // with status 422, in the same shape as creation.
                                Success = oDoc.Update();
                                if (Success != 0)
                                {
                                    InvoiceReturn objskuresponse = new InvoiceReturn();
                                    string errMsg = oCompany.GetLastErrorDescription().ToString();
                                    if (oCompany.Connected)
                                    {
                                        oCompany.Disconnect();
                                    }
                                    objskuresponse.Error = "Update Sales order :" + errMsg.ToString().Replace('"', ' ').Trim();
                                    model.Image = "";
                                    model.Signature = "";
                                    ErrorLog.WriteLog("The Error is : " + errMsg.ToString() + Environment.NewLine + "RequestData : " + model);
                                    _responseModel.ResponseData = objskuresponse;
                                    _responseModel.StatusCode = (int)StatusCodes.Status422UnprocessableEntity;
                                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                    return _responseModel;
                                }
                                // The caller gets back the SONum it sent as the DocNum.
                                objresponse.DocNum = SONum;
                                if (oCompany.InTransaction)
                                {
                                    oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                                }
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                _responseModel.ResponseData = objresponse;
                                _responseModel.StatusCode = (int)StatusCodes.Status200OK;
                                _responseModel.StatusMessage = "Sales Order Updated Successfully";
                                ErrorLog.WriteLog("Sales Order Updated Successfully");
                                return _responseModel;
                            }
                        }
                        else if (SONum != string.Empty && status == "C")
                        {
                            {
                                // Status "C" with a SONum is refused without loading the order.
                                InvoiceReturn objskuresponse = new InvoiceReturn();
                                string error = "If you want to update SalesOrder, Status must be Open";
                                ErrorLog.WriteLog("Faild " + error);
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                objskuresponse.Error = "Faild :" + error.ToString().Replace('"', ' ').Trim();
                                _responseModel.ResponseData = objskuresponse;
                                _responseModel.StatusCode = (int)StatusCodes.Status422UnprocessableEntity;
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;
                            }
                        }
                        // Reached when no branch matches, such as an empty SONum with an empty
                        // customer or date, or a SONum whose status is neither "O" nor "C".
                        // _responseModel is returned without setting a status or disconnecting.
                        return _responseModel;
                    }

                    // Only reached when the duplicate count is above zero.
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    objresponse.Error = "Sales Order : Based on CurrentDateTime This entry already exist for this user";
                    ErrorLog.WriteLog("Sales Order : Based on CurrentDateTime This entry already exist for this user");
                    _responseModel.ResponseData = objresponse;
                    _responseModel.StatusCode = (int)StatusCodes.Status422UnprocessableEntity;
                    _responseModel.StatusMessage = "Failed";
                    return _responseModel;
                    #endregion
                }
                catch (Exception ex)
                {
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    // The caller receives the full exception text, stack trace included, in Error.
                    objresponse.Error = ex.ToString();
                    _responseModel.ResponseData = objresponse;
                    model.Image = "";
                    model.Signature = "";
                    // The log line uses objresponse.ToString() and the model with its base64
                    // fields blanked.
                    ErrorLog.WriteLog("The Error is : " + objresponse.ToString() + Environment.NewLine + "RequestData : " + model);
                    _responseModel.StatusCode = (int)StatusCodes.Status422UnprocessableEntity;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                //Disconnected the D-I-API Connection
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
                // The connect helper's text is returned as the error, whatever it says.
                objresponse.Error = Result.ToString();
                _responseModel.ResponseData = objresponse;
                _responseModel.StatusCode = (int)StatusCodes.Status422UnprocessableEntity;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
        }
        #endregion
    }
}
