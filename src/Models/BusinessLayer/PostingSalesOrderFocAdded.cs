/*
 * Takes a sales-order request and writes it to the company database through the SAPbobsCOM DI API,
 * either as a new order or as a rewrite of an existing open one. After connecting, it logs the raw
 * request to a text file and an indented JSON copy, then rejects the request if an order with the
 * same U_DateTime already exists for the creating user's sales person. With an empty SONumber it
 * builds a new order: header fields, series, sales person, optional signature and image
 * attachments, and each detail expanded into paid and free rows. With an SONumber and status "O"
 * it loads that order, replaces all its lines and updates it, while status "C" is refused. Most
 * exits fill _responseModel with an InvoiceReturn holding DocNum or Error and disconnect oCompany.
 */
using DorvoTor.Models.LogTracker;
using Newtonsoft.Json;
using SAPbobsCOM;
using System;
using System.Configuration;
using System.IO;
using DorvoTor.Models.DomainClasses;
using System.Drawing;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {

        #region "Post Sales Order FOCADDED"

        /// <summary>
        /// Returns _responseModel, whose ResponseData is an InvoiceReturn carrying DocNum on
        /// success or Error text on failure. soDate and soDeliveryDate are expected as eight-digit
        /// yyyyMMdd strings, and a new order requires both of them.
        /// </summary>
        internal ResponseModel PostingSalesOrder_FOCADDED(PostingSalesOrderHeader model)
        {
            // DIAPIConnectCompay reports its result as text, and only the exact text "Company
            // Connected Successfully" lets processing go on. Any other text is passed back
            // unchanged as the Error in the final else branch.
            string getdata = DIAPIConnectCompay();
            // dataexp is the response payload. The failure branches replace it with a fresh
            // instance before setting Error.
            InvoiceReturn dataexp = new InvoiceReturn();

            if (getdata == "Company Connected Successfully")
            {
                try
                {
                    // The FilePath app setting is joined to the file name by plain concatenation,
                    // so it must already end with a path separator or the name runs into the last
                    // folder name.
                    string path = "";
                    string filepath = "";
                    path = "FilePath";
                    filepath = ConfigurationSettings.AppSettings.Get(path);
                    StreamWriter log = null;
                    // This logging sits in its own try with an empty catch, so a missing folder or
                    // a bad path never stops the order from being posted.
                    try
                    {
                        var ReqData = JsonConvert.SerializeObject(model);
                        // The timestamp has fourteen digits (MMddyyyyHHmmss). Two requests in the
                        // same second get the same name.
                        filepath = filepath + "SalesOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        // File.AppendText creates the file if it is missing, so same-second
                        // requests are appended to one file rather than overwriting each other.
                        log = File.AppendText(filepath);
                        log.WriteLine(ReqData.ToString());
                        log.Close();
                    }
                    catch (Exception logex)
                    {
                    }


                    // A second, indented copy of the request goes to a JSON folder under the
                    // application base directory, and that folder is created on first use.
                    var result = JsonConvert.SerializeObject(model, Formatting.Indented);
                    if (result != "")
                    {
                        string fileName = AppDomain.CurrentDomain.BaseDirectory + "\\";

                        fileName += "JSON\\";

                        if (!Directory.Exists(fileName))
                        {
                            Directory.CreateDirectory(fileName);
                        }

                        // Characters that are invalid in file names act as split points and are
                        // rejoined with "_", so a code "C/001" becomes "C_001". A null customer
                        // code becomes empty, which gives a name with two underscores in a row.
                        string customerFilePart = string.Join("_", (model.customerCode ?? string.Empty).Split(Path.GetInvalidFileNameChars()));
                        // new StreamWriter(path) overwrites an existing file, so a second request
                        // for the same customer in the same second replaces the first JSON copy.
                        var resultPath = string.Format("Doc_Add_PostSaleOrder_{0}_{1:yyyyMMdd_HHmmss}.json", customerFilePart, DateTime.Now);
                        var resultPath1 = fileName + resultPath;
                        ErrorLog.WriteLog("Doc_Add_PostingSalesOrder_FilePath" + "\u00A0" + resultPath1);
                        using (var outputFile = new StreamWriter(resultPath1))
                        {
                            outputFile.Write(result);
                        }
                    }
                    string strItemCode = "";
                    double docQty = 0;
                    string remark = "";
                    string customercode = model.customerCode;
                    string orderDate = model.soDate;
                    string delDate = model.soDeliveryDate;
                    string SONumber = model.SONumber;
                    string status = model.status;
                    // This single Recordset is reused for the duplicate check, the series lookup
                    // and every line's UoM lookup. Each DoQuery replaces the previous results, so
                    // values must be read before the next query runs.
                    Recordset oRS = ((Recordset)(oCompany.GetBusinessObject(BoObjectTypes.BoRecordset)));

                    // Counts orders whose U_DateTime equals the request's CurrentDateTime and
                    // whose SlpCode equals the salesPrson of the first employee whose firstName
                    // equals createUser. Single quotes in both values are doubled so they stay
                    // inside their SQL literals.
                    string strqury = "SELECT COUNT(*) FROM ORDR WHERE @U_DateTime@ = '" + Convert.ToString(model.CurrentDateTime)?.Replace("'", "''") + "'" +
                        " AND @SlpCode@ = (SELECT TOP 1 T0.@salesPrson@ FROM OHEM T0 WHERE T0.@firstName@ = '" + model.createUser?.Replace("'", "''") + "') ";
                    // The @ placeholders become double quotes that quote column names. The replace
                    // runs after the values are embedded, so any @ inside those values is changed
                    // as well.
                    strqury = strqury.Replace("@", "\"");
                    oRS.DoQuery(strqury);

                    // The scalar COUNT(*) always returns one row, so ordercount is the match
                    // count. Any non-zero count falls to the duplicate-entry rejection further
                    // down.
                    int ordercount = 0;
                    if (oRS.RecordCount > 0)
                        ordercount = oRS.Fields.Item(0).Value;

                    if (ordercount == 0)
                    {

                        // An empty SONumber selects the create path, and a non-empty one selects
                        // update or rejection by status.
                        if (SONumber == string.Empty)
                        {
                            // If either customercode or orderDate is empty, no branch here sets a
                            // response and control reaches the final return.
                            if (customercode != "" & orderDate != "")
                            {
                                SAPbobsCOM.Documents oOrder = null;
                                oOrder = ((SAPbobsCOM.Documents)(oCompany.GetBusinessObject(BoObjectTypes.oOrders)));
                                // ParseExact throws FormatException for anything that is not
                                // yyyyMMdd, including an empty or null delivery date. The outer
                                // catch then turns that exception into an error response.
                                DateTime strDatePOT = DateTime.ParseExact(orderDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                DateTime strDatePOTdel = DateTime.ParseExact(delDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                oOrder.DocDate = System.Convert.ToDateTime(strDatePOT);
                                oOrder.DocDueDate = System.Convert.ToDateTime(strDatePOTdel);
                                oOrder.CardCode = model.customerCode;
                                oOrder.Comments = model.remark;
                                oOrder.DiscountPercent = System.Convert.ToDouble(model.DiscountPercentage);
                                // U_DateTime gets the same CurrentDateTime that the duplicate
                                // check compares against, so a resubmission of this request is
                                // refused later.
                                oOrder.UserFields.Fields.Item("U_DateTime").Value = model.CurrentDateTime;
                                // User fields get fallbacks when values are null: U_CreatedBy
                                // defaults to "Mobile", and latitude and longitude default to
                                // empty strings.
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

                                if (model.createUser != string.Empty)
                                {
                                    string Series = string.Empty;
                                    string SalesPerson = string.Empty;

                                    // One-row query. The scalar subquery picks an unlocked,
                                    // non-cancel numbering series with object code '17' whose
                                    // U_UserCode matches the Fax field of the user whose USER_CODE
                                    // is createUser. The outer select reads salesPrson for the
                                    // employee whose firstName is createUser, with IFNULL turning
                                    // a missing value into 0.
                                    strqury = "SELECT (SELECT T0.@Series@ FROM NNM1 T0 LEFT OUTER JOIN OUSR T1 ON T1.@Fax@ = T0.@U_UserCode@ WHERE T1.@USER_CODE@ = '" + model.createUser?.Replace("'", "''") + "' AND T0.@IsForCncl@ = 'N' AND T0.@ObjectCode@ = '17' AND T0.@Locked@ = 'N') AS @Series@, IFNULL(T0.@salesPrson@, 0) AS @salesPrson@ FROM OHEM T0 WHERE T0.@firstName@ = '" + model.createUser?.Replace("'", "''") + "'";
                                    strqury = strqury.Replace("@", "\"");
                                    oRS.DoQuery(strqury);
                                    // If no employee matches createUser there is no row, and the
                                    // order keeps its default series and sales person.
                                    if (oRS.RecordCount > 0)
                                    {

                                        oRS.MoveFirst();
                                        Series = Convert.ToString(oRS.Fields.Item(0).Value);
                                        SalesPerson = Convert.ToString(oRS.Fields.Item(1).Value);
                                        // An empty series keeps the default numbering, and a sales
                                        // person of 0 (no value after IFNULL) leaves
                                        // SalesPersonCode unset.
                                        if (Series != string.Empty)
                                            oOrder.Series = System.Convert.ToInt32(Series);

                                        if (Convert.ToInt32(SalesPerson) != 0)
                                            oOrder.SalesPersonCode = Convert.ToInt32(SalesPerson);
                                    }
                                }

                                // A null Signature passes the empty check, but FromBase64String
                                // then throws inside the try, so the path is cleared and no
                                // attachment line is added.
                                string Signature = model.Signature;
                                string SignatureImagepath = string.Empty;
                                if (Signature != string.Empty)
                                {
                                    try
                                    {
                                        // Image.FromStream is only used to reject data that is not
                                        // a readable image. The decoded bytes are written to disk
                                        // exactly as received, even though the file is named .Bmp.
                                        byte[] Signaturebytes = Convert.FromBase64String(Signature);
                                        using (MemoryStream ms = new MemoryStream(Signaturebytes))
                                        {

                                            using (Image returnImage = Image.FromStream(ms))
                                            {
                                                // The attachment folder comes from AttachPath in
                                                // OADP and is joined by plain concatenation, so it
                                                // must end with a separator.
                                                string pathAvalable = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                                SignatureImagepath = pathAvalable + "Signature_SalesOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                                ErrorLog.WriteLog("PostingSalesOrder : Signature FilePath : " + SignatureImagepath.ToString());
                                                // Any failure here, such as bad base64, an
                                                // unreadable image or a failed write, lands in the
                                                // catch. The cleared path means the signature simply
                                                // does not become an attachment.
                                                File.WriteAllBytes(SignatureImagepath, Signaturebytes);
                                            }
                                        }

                                    }
                                    catch (Exception e)
                                    {
                                        SignatureImagepath = "";
                                    }
                                }

                                // Same steps as the signature, with a different file prefix so
                                // both files can share a timestamp. Unlike the signature, a
                                // failure here is logged with the exception and the request.
                                string imageData = model.Image;
                                string imagepath = string.Empty;
                                if (imageData != string.Empty)
                                {
                                    try
                                    {
                                        byte[] imagebytes = Convert.FromBase64String(imageData);
                                        using (MemoryStream ms = new MemoryStream(imagebytes))
                                        {

                                            using (Image returnImage = Image.FromStream(ms))
                                            {
                                                string pathAvalable = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                                imagepath = pathAvalable + "Image_SalesOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                                ErrorLog.WriteLog("PostingSalesOrder : Image FilePath : " + imagepath.ToString());
                                                File.WriteAllBytes(imagepath, imagebytes);
                                            }
                                        }

                                    }
                                    catch (Exception e)
                                    {
                                        ErrorLog.WriteLog("PostingSalesOrder : Image error : " + e.ToString() + "RequestData : " + model?.ToString());
                                        imagepath = "";
                                    }

                                }

                                // One Attachments2 object gathers both files as separate lines.
                                // Each line is given a name without extension, an extension and a
                                // source directory split from the saved path.
                                SAPbobsCOM.Attachments2 objAttachmentSig = (SAPbobsCOM.Attachments2)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oAttachments2);

                                if (SignatureImagepath != "")
                                {
                                    objAttachmentSig.Lines.Add();
                                    objAttachmentSig.Lines.FileName = Path.GetFileNameWithoutExtension(SignatureImagepath);
                                    // Substring(1) drops the leading dot, so ".Bmp" becomes "Bmp".
                                    objAttachmentSig.Lines.FileExtension = Path.GetExtension(SignatureImagepath).Substring(1);
                                    objAttachmentSig.Lines.SourcePath = Path.GetDirectoryName(SignatureImagepath);
                                }

                                if (imagepath != "")
                                {
                                    objAttachmentSig.Lines.Add();
                                    objAttachmentSig.Lines.FileName = Path.GetFileNameWithoutExtension(imagepath);
                                    objAttachmentSig.Lines.FileExtension = Path.GetExtension(imagepath).Substring(1);
                                    objAttachmentSig.Lines.SourcePath = Path.GetDirectoryName(imagepath);
                                }

                                int iErrCodeSig = -1;
                                // Add runs whether or not any file line was added. On success the
                                // new key is the attachment entry linked to the order, and on
                                // failure the order is still posted without an attachment.
                                if (objAttachmentSig.Add() == 0)
                                {
                                    int AbsEntry = int.Parse(oCompany.GetNewObjectKey());
                                    oOrder.AttachmentEntry = AbsEntry;
                                }
                                else
                                {
                                    string error = oCompany.GetLastErrorDescription().ToString();
                                }

                                // Each request detail can become up to three order lines. With qty
                                // 10, focQty 2 and price 5, it gives a paid line of 10 at 5 with
                                // U_FocQty 2, plus a free line of 2 at price 0 with 100% discount.
                                // With qty 0, focQty 3 and price 0, it gives only a free line
                                // flagged U_FocItem "Yes". With qty 5, focQty 2 and price 0, it
                                // gives only the paid line.
                                foreach (PostingSalesOrderDetails lines in model.PostingSalesOrderDetails)
                                {
                                    strItemCode = lines.productCode.ToString();
                                    docQty = Convert.ToDouble(lines.qty);

                                    #region uom
                                    // The request's UoM code is set on the pending line before any
                                    // branch runs. A free line from this detail keeps that UoM
                                    // whenever the inventory-UoM lookup below returns empty.
                                    Query = " Select \"UomEntry\" from OUOM where \"UomCode\" = '" + lines.uomCode.ToString().Replace("'", "''") + "' ";
                                    int Uomentry = -1;
                                    oRS.DoQuery(Query);
                                    if (oRS.RecordCount > 0)
                                    {
                                        oRS.MoveFirst();
                                        Uomentry = Convert.ToInt32(oRS.Fields.Item(0).Value);
                                        oOrder.Lines.UoMEntry = Uomentry;
                                    }



                                    #endregion

                                    // The paid line is written only for a positive quantity. A
                                    // detail with qty 0 skips straight to the free-goods checks.
                                    if (docQty > 0)
                                    {
                                        oOrder.Lines.ItemCode = strItemCode;
                                        oOrder.Lines.Quantity = docQty;
                                        // For taxType "I" the price is treated as tax-inclusive
                                        // and goes to PriceAfterVAT with UnitPrice zeroed. Any
                                        // other value, null included, uses it as the net
                                        // UnitPrice.
                                        if (model.taxType == "I")
                                        {
                                            oOrder.Lines.UnitPrice = 0;
                                            oOrder.Lines.PriceAfterVAT = Convert.ToDouble(lines.price);
                                        }
                                        else
                                            oOrder.Lines.UnitPrice = Convert.ToDouble(lines.price);
                                        oOrder.Lines.WarehouseCode = lines.locationCode.ToString();
                                        oOrder.Lines.DiscountPercent = Convert.ToDouble(lines.itemDiscount);
                                        oOrder.Lines.TaxCode = lines.taxCode.ToString();
                                        // The paid line records the free quantity in U_FocQty only
                                        // when one exists, which ties the free line that follows
                                        // back to this sale.
                                        if (Convert.ToDouble(lines.focQty) > 0)
                                        {
                                            oOrder.Lines.UserFields.Fields.Item("U_FocQty").Value = Convert.ToDouble(lines.focQty);
                                        }

                                        // Lines.Add is called after filling each line, so the next
                                        // assignments go to a new line.
                                        oOrder.Lines.Add();
                                    }
                                    // This is a non-short-circuit &, so both conversions always
                                    // run. A free line is added alongside priced items only, with
                                    // a 100% discount on a zero price.
                                    if (Convert.ToDouble(lines.focQty) > 0 & Convert.ToDouble(lines.price) > 0)
                                    {
                                        docQty = Convert.ToDouble(lines.focQty);
                                        oOrder.Lines.ItemCode = strItemCode;
                                        oOrder.Lines.Quantity = docQty;
                                        oOrder.Lines.UnitPrice = 0;
                                        oOrder.Lines.WarehouseCode = lines.locationCode.ToString();
                                        oOrder.Lines.DiscountPercent = 100;
                                        oOrder.Lines.TaxCode = lines.taxCode.ToString();
                                        // Free lines use the item's inventory UoM, found by
                                        // joining OITM.InvntryUom to OUOM.UomCode. An empty result
                                        // leaves whatever UoM the line already has.
                                        string UomEntry1 = SingleQuery("SELECT T0.\"UomEntry\" FROM OUOM T0 INNER JOIN OITM T1 ON T0.\"UomCode\" = T1.\"InvntryUom\" WHERE T1.\"ItemCode\" = '" + strItemCode.Replace("'", "''") + "' ");
                                        if (UomEntry1 != string.Empty)
                                            oOrder.Lines.UoMEntry = System.Convert.ToInt32(UomEntry1);
                                        oOrder.Lines.Add();
                                    }
                                    // This case covers a detail that is entirely free: no paid
                                    // quantity and no price. It is the only case that sets
                                    // U_FocItem to "Yes".
                                    if (Convert.ToDouble(lines.focQty) > 0 & Convert.ToDouble(lines.qty) == 0 & Convert.ToDouble(lines.price) == 0)
                                    {
                                        docQty = Convert.ToDouble(lines.focQty);
                                        oOrder.Lines.ItemCode = strItemCode;
                                        oOrder.Lines.Quantity = docQty;
                                        oOrder.Lines.UnitPrice = 0;
                                        oOrder.Lines.WarehouseCode = lines.locationCode.ToString();
                                        oOrder.Lines.DiscountPercent = 100;
                                        oOrder.Lines.TaxCode = lines.taxCode.ToString();
                                        oOrder.Lines.UserFields.Fields.Item("U_FocItem").Value = "Yes";
                                        oOrder.Lines.UserFields.Fields.Item("U_FocQty").Value = Convert.ToDouble(lines.focQty);
                                        string UomEntry1 = SingleQuery("SELECT T0.\"UomEntry\" FROM OUOM T0 INNER JOIN OITM T1 ON T0.\"UomCode\" = T1.\"InvntryUom\" WHERE T1.\"ItemCode\" = '" + strItemCode.Replace("'", "''") + "' ");
                                        if (UomEntry1 != string.Empty)
                                            oOrder.Lines.UoMEntry = System.Convert.ToInt32(UomEntry1);
                                        oOrder.Lines.Add();
                                    }
                                }
                                int la;
                                // oOrder.Add returns 0 on success. Any other value reads the DI
                                // API's last error, disconnects, and returns that message with
                                // double quotes replaced by spaces.
                                la = oOrder.Add();
                                if (la != 0)
                                {
                                    dataexp = new InvoiceReturn();
                                    string sError = oCompany.GetLastErrorDescription().ToString();
                                    if (oCompany.Connected) oCompany.Disconnect();
                                    dataexp.Error = "Sales order :" + sError.ToString().Replace('"', ' ').Trim();
                                    // Image and Signature are blanked before the model is logged,
                                    // so the base64 payloads stay out of the log.
                                    model.Image = "";
                                    model.Signature = "";
                                    ErrorLog.WriteLog("The Error is : " + sError.ToString() + Environment.NewLine + "RequestData : " + model?.ToString());
                                    _responseModel.ResponseData = dataexp;
                                    _responseModel.StatusCode = (int)StatusCodes.ERROR;
                                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                    return _responseModel;
                                }
                                else
                                {
                                    // GetNewObjectKey gives the new order's DocEntry. The DocNum
                                    // for the response is then looked up from ORDR by that
                                    // DocEntry.
                                    var SONo = oCompany.GetNewObjectKey().ToString();
                                    var seriesNumber = SingleQueryOrZero("Select \"DocNum\" from ORDR where \"DocEntry\" = '" + SONo + "'");
                                    dataexp.DocNum = seriesNumber;
                                    // No transaction is started in this method, so this commit
                                    // only acts if one is already open on oCompany.
                                    if (oCompany.InTransaction)
                                    {
                                        oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                                    }
                                    if (oCompany.Connected) oCompany.Disconnect();
                                    _responseModel.ResponseData = dataexp;
                                    _responseModel.StatusCode = (int)StatusCodes.OK;
                                    _responseModel.StatusMessage = "Sales Order Created Successfully";
                                    ErrorLog.WriteLog("Sales Order Created Successfully and  Doc Number is : " + seriesNumber + "Customer is : " + model.customerCode);
                                    return _responseModel;
                                }
                            }
                        }
                        else if (SONumber != string.Empty && status == "O")
                        {
                            // Update path, taken for an existing order number with status "O". The
                            // connection is reopened if it has dropped since the connect at the
                            // start.
                            SAPbobsCOM.Documents oOrder = null;
                            oOrder = ((SAPbobsCOM.Documents)(oCompany.GetBusinessObject(BoObjectTypes.oOrders)));
                            if (!oCompany.Connected)
                            {
                                oCompany.Connect();
                            }

                            // The order is found by DocNum, which is translated to DocEntry. The
                            // current line count is read from RDR1 so the existing lines can be
                            // removed before rebuilding.
                            string DocEntry = SingleQuery("Select \"DocEntry\" from ORDR where \"DocNum\" = '" + SONumber?.Replace("'", "''") + "' ");
                            string NoOfLines = SingleQuery("Select Count(*) as \"NoOfLine\" from RDR1 T0 where T0.\"DocEntry\" = '" + DocEntry + "' ");
                            int docEntry = System.Convert.ToInt32(DocEntry);

                            // If GetByKey finds no order, nothing is changed, no response is set,
                            // and control falls to the final return.
                            if (oOrder.GetByKey(System.Convert.ToInt32(DocEntry)))
                            {
                                DateTime strDatePOT = DateTime.ParseExact(orderDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);

                                oOrder.DocDate = System.Convert.ToDateTime(strDatePOT);
                                // Unlike the create path, an empty delivery date falls back to the
                                // order date here.
                                oOrder.DocDueDate = string.IsNullOrEmpty(delDate) ? System.Convert.ToDateTime(strDatePOT) : DateTime.ParseExact(delDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);

                                oOrder.Comments = model.remark;

                                // Only the signature is handled on update, and a request Image is
                                // ignored. This path re-encodes the picture as a real BMP via
                                // Image.Save instead of copying raw bytes, and the folder text
                                // passes through SingleBackslashes first.
                                string Signature = model.Signature;
                                string SignatureImagepath = string.Empty;

                                if (Signature != string.Empty)
                                {
                                    try
                                    {
                                        byte[] Signaturebytes = Convert.FromBase64String(Signature);

                                        using (MemoryStream ms = new MemoryStream(Signaturebytes))
                                        {

                                            using (Image returnImage = Image.FromStream(ms))
                                            {
                                                string pathAvalable1 = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                                string pathAvalable = SingleBackslashes(pathAvalable1);
                                                SignatureImagepath = pathAvalable + "Signature_SalesOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                                returnImage.Save(SignatureImagepath, System.Drawing.Imaging.ImageFormat.Bmp);
                                            }
                                        }

                                    }
                                    catch (Exception e)
                                    {
                                        SignatureImagepath = "";
                                    }
                                }

                                // A new attachment is created only if the signature was saved.
                                // Otherwise the loaded order's AttachmentEntry is left as it is.
                                if (SignatureImagepath != "")
                                {
                                    SAPbobsCOM.Attachments2 objAttachmentSig = (SAPbobsCOM.Attachments2)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oAttachments2);
                                    objAttachmentSig.Lines.Add();
                                    objAttachmentSig.Lines.FileName = Path.GetFileNameWithoutExtension(SignatureImagepath);
                                    objAttachmentSig.Lines.FileExtension = Path.GetExtension(SignatureImagepath).Substring(1);
                                    objAttachmentSig.Lines.SourcePath = Path.GetDirectoryName(SignatureImagepath);
                                    // Override set to tYES lets this attachment line replace a
                                    // file of the same name in the attachments folder.
                                    objAttachmentSig.Lines.Override = SAPbobsCOM.BoYesNoEnum.tYES;

                                    int iErrCodeSig = -1;

                                    if (objAttachmentSig.Add() == 0)
                                    {
                                        int AbsEntry = int.Parse(oCompany.GetNewObjectKey());
                                        oOrder.AttachmentEntry = AbsEntry;
                                    }
                                    else
                                    {
                                        string error = oCompany.GetLastErrorDescription().ToString();
                                    }
                                }

                                // Lines.Delete is called once for each row counted in RDR1, so an
                                // order with three rows gets three calls. The loop below then
                                // rebuilds the full line set from the request.
                                for (int i = 0; i < System.Convert.ToInt32(NoOfLines); i++)
                                {
                                    oOrder.Lines.Delete();
                                }

                                int lineno = 0;

                                // Details expand into paid and free lines by exactly the same
                                // rules as in the create path.
                                foreach (PostingSalesOrderDetails lines in model.PostingSalesOrderDetails)
                                {
                                    strItemCode = lines.productCode.ToString();
                                    docQty = Convert.ToDouble(lines.qty);

                                    #region uom
                                    Query = " Select \"UomEntry\" from OUOM where \"UomCode\" = '" + lines.uomCode.ToString().Replace("'", "''") + "' ";
                                    int Uomentry = -1;
                                    oRS.DoQuery(Query);
                                    if (oRS.RecordCount > 0)
                                    {
                                        oRS.MoveFirst();
                                        Uomentry = Convert.ToInt32(oRS.Fields.Item(0).Value);
                                        oOrder.Lines.UoMEntry = Uomentry;
                                    }
                                    #endregion

                                    if (docQty > 0)
                                    {

                                        oOrder.Lines.ItemCode = strItemCode;
                                        oOrder.Lines.Quantity = docQty;

                                        if (model.taxType == "I")
                                        {
                                            oOrder.Lines.UnitPrice = 0;
                                            oOrder.Lines.PriceAfterVAT = Convert.ToDouble(lines.price);
                                        }
                                        else
                                            oOrder.Lines.UnitPrice = Convert.ToDouble(lines.price);
                                        oOrder.Lines.WarehouseCode = lines.locationCode.ToString();
                                        oOrder.Lines.DiscountPercent = Convert.ToDouble(lines.itemDiscount);
                                        oOrder.Lines.TaxCode = lines.taxCode.ToString();
                                        if (Convert.ToDouble(lines.focQty) > 0)
                                        {
                                            oOrder.Lines.UserFields.Fields.Item("U_FocQty").Value = Convert.ToDouble(lines.focQty);
                                        }
                                        oOrder.Lines.Add();
                                    }
                                    if (Convert.ToDouble(lines.focQty) > 0 & Convert.ToDouble(lines.price) > 0)
                                    {
                                        docQty = Convert.ToDouble(lines.focQty);
                                        oOrder.Lines.ItemCode = strItemCode;
                                        oOrder.Lines.Quantity = docQty;
                                        oOrder.Lines.UnitPrice = 0;
                                        oOrder.Lines.WarehouseCode = lines.locationCode.ToString();
                                        oOrder.Lines.DiscountPercent = 100;
                                        oOrder.Lines.TaxCode = lines.taxCode.ToString();
                                        string UomEntry1 = SingleQuery("SELECT T0.\"UomEntry\" FROM OUOM T0 INNER JOIN OITM T1 ON T0.\"UomCode\" = T1.\"InvntryUom\" WHERE T1.\"ItemCode\" = '" + strItemCode.Replace("'", "''") + "' ");
                                        if (UomEntry1 != string.Empty)
                                            oOrder.Lines.UoMEntry = System.Convert.ToInt32(UomEntry1);
                                        oOrder.Lines.Add();
                                    }
                                    if (Convert.ToDouble(lines.focQty) > 0 & Convert.ToDouble(lines.qty) == 0 & Convert.ToDouble(lines.price) == 0)
                                    {
                                        docQty = Convert.ToDouble(lines.focQty);
                                        oOrder.Lines.ItemCode = strItemCode;
                                        oOrder.Lines.Quantity = docQty;
                                        oOrder.Lines.UnitPrice = 0;
                                        oOrder.Lines.WarehouseCode = lines.locationCode.ToString();
                                        oOrder.Lines.DiscountPercent = 100;
                                        oOrder.Lines.TaxCode = lines.taxCode.ToString();
                                        oOrder.Lines.UserFields.Fields.Item("U_FocItem").Value = "Yes";
                                        oOrder.Lines.UserFields.Fields.Item("U_FocQty").Value = Convert.ToDouble(lines.focQty);
                                        string UomEntry1 = SingleQuery("SELECT T0.\"UomEntry\" FROM OUOM T0 INNER JOIN OITM T1 ON T0.\"UomCode\" = T1.\"InvntryUom\" WHERE T1.\"ItemCode\" = '" + strItemCode.Replace("'", "''") + "' ");
                                        if (UomEntry1 != string.Empty)
                                            oOrder.Lines.UoMEntry = System.Convert.ToInt32(UomEntry1);
                                        oOrder.Lines.Add();
                                    }
                                    lineno++;
                                }
                                int r = -1;

                                // Update returns 0 on success. A failure reports the DI API's last
                                // error with the same quote handling and payload blanking as the
                                // create path.
                                r = oOrder.Update();
                                if (r != 0)
                                {
                                    dataexp = new InvoiceReturn();
                                    string sError = oCompany.GetLastErrorDescription().ToString();
                                    if (oCompany.Connected) oCompany.Disconnect();
                                    dataexp.Error = "Update Sales order :" + sError.ToString().Replace('"', ' ').Trim();
                                    model.Image = "";
                                    model.Signature = "";
                                    ErrorLog.WriteLog("The Error is : " + sError.ToString() + Environment.NewLine + "RequestData : " + model?.ToString());
                                    _responseModel.ResponseData = dataexp;
                                    _responseModel.StatusCode = (int)StatusCodes.ERROR;
                                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                    return _responseModel;
                                }
                                else
                                {
                                    // The response echoes the request's SONumber, which is the
                                    // DocNum used to find the order.
                                    dataexp.DocNum = SONumber;
                                    if (oCompany.InTransaction)
                                    {
                                        oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                                    }
                                    if (oCompany.Connected) oCompany.Disconnect();
                                    _responseModel.ResponseData = dataexp;
                                    _responseModel.StatusCode = (int)StatusCodes.OK;
                                    _responseModel.StatusMessage = "Sales Order Updated Successfully";
                                    ErrorLog.WriteLog("Sales Order Updated Successfully");
                                    return _responseModel;
                                }
                            }
                        }
                        else if (SONumber != string.Empty && status == "C")
                        {
                            // An order number with status "C" is refused without touching the
                            // order. Any status other than "O" or "C" matches neither branch and
                            // reaches the final return.
                            dataexp = new InvoiceReturn();
                            string sError = "If you want to update SalesOrder, Status must be Open";
                            ErrorLog.WriteLog("Faild " + sError);
                            if (oCompany.Connected) oCompany.Disconnect();
                            dataexp.Error = "Faild :" + sError.ToString().Replace('"', ' ').Trim();
                            _responseModel.ResponseData = dataexp;
                            _responseModel.StatusCode = (int)StatusCodes.ERROR;
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;
                        }
                    }
                    else
                    {
                        // The duplicate check found an existing order with this CurrentDateTime
                        // for this user's sales person, so nothing is posted.
                        if (oCompany.Connected) oCompany.Disconnect();
                        dataexp.Error = "Sales Order : Based on CurrentDateTime This entry already exist for this user";
                        ErrorLog.WriteLog("Sales Order : Based on CurrentDateTime This entry already exist for this user");
                        _responseModel.ResponseData = dataexp;
                        _responseModel.StatusCode = (int)StatusCodes.ERROR;
                        _responseModel.StatusMessage = "Failed";
                        return _responseModel;
                    }
                }

                catch (Exception e)
                {
                    // Any exception in the try lands here, such as a date parse failure, a failed
                    // numeric conversion or a null detail field. The full exception text becomes
                    // Error, and the payloads are blanked before logging.
                    if (oCompany.Connected) oCompany.Disconnect();
                    dataexp.Error = e.ToString();
                    _responseModel.ResponseData = dataexp;
                    model.Image = "";
                    model.Signature = "";
                    ErrorLog.WriteLog("The Error is : " + dataexp.ToString() + Environment.NewLine + "RequestData : " + model?.ToString());
                    _responseModel.StatusCode = (int)StatusCodes.ERROR;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }

            else
            {
                // The connection attempt failed, so the connect message is returned as the error.
                if (oCompany.Connected) oCompany.Disconnect();
                dataexp.Error = getdata.ToString();
                _responseModel.ResponseData = dataexp;
                _responseModel.StatusCode = (int)StatusCodes.ERROR;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
            // Reached only when create lacks a customer code or order date, when GetByKey finds no
            // order, or when an order number comes with a status other than "O" or "C". In these
            // cases _responseModel is returned without being set here, and the company is left
            // connected.
            return _responseModel;
        }

        #endregion 

    }
}
