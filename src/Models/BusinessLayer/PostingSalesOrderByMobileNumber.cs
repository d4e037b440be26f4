/*
 * Creates or updates a sales order in SAP Business One through the DI API from a mobile request.
 * The method first connects and writes the request JSON to a log file. It then resolves the
 * customer by mobile number and refuses the request if an order with the same CurrentDateTime
 * already exists for the creating user's sales person. An empty SONumber creates a new order with
 * optional signature and image attachments. A non-empty one rewrites the dates, remarks, signature
 * and all lines of an open order, and every outcome is written into the shared _responseModel
 * field after the company object is disconnected.
 */
using DorvoTor.Models.DomainClasses;
using SAPbobsCOM;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DorvoTor.Models.LogTracker;
using System.Linq;
using System.Web;


namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Returns the class-level _responseModel after filling ResponseData, StatusCode and
        /// StatusMessage, so one object is reused across calls. Branch order is: connection check,
        /// request log, customer lookup, duplicate check, then create when SONumber is empty or
        /// update otherwise. A null SONumber also takes the update path, since null is not equal to
        /// string.Empty.
        /// </summary>
        internal ResponseModel PostingSalesOrderByMobileNumber(Models.DomainClasses.PostingSalesOrderHeader model)
        {

            // Only the exact text "Company Connected Successfully" counts as success. Any other
            // returned text is passed back to the caller as the error in the final else branch.
            string strcompanyname = DIAPIConnectCompay();
            InvoiceReturn salesOrderResponse = new InvoiceReturn();
            if (strcompanyname == "Company Connected Successfully")
            {
                try
                {
                    Int32 lRetCode;
                    string blnaprovalflage = "", fileName = "";
                    // The FilePath appSetting is used as a plain prefix for the log file name, so
                    // it needs a trailing directory separator for the file to land inside that
                    // folder.
                    blnaprovalflage = "FilePath";
                    fileName = System.Configuration.ConfigurationSettings.AppSettings.Get(blnaprovalflage);
                    System.IO.StreamWriter myCreatedFile = null;
                    // Logging failures are swallowed, so a missing or unwritable log folder does
                    // not stop the order from being posted. The name carries a second-precision
                    // timestamp, and File.AppendText makes two requests in the same second append
                    // to one file.
                    try
                    {
                        var serializeObject = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                        fileName = fileName + "SalesOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        myCreatedFile = File.AppendText(fileName);
                        myCreatedFile.WriteLine(serializeObject.ToString());
                        myCreatedFile.Close();
                    }
                    catch (Exception ex)
                    { }

                    var mobilenumber = model.delPhoneNo;
                    Recordset oRecordset = null;
                    // This one recordset is reused for every later query in the method, so each
                    // DoQuery replaces the previous result.
                    oRecordset = oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                    // Looks up the business partner whose Cellular field equals delPhoneNo. TOP 1
                    // picks a single partner when several share the number, and a null number is
                    // searched as an empty string. Single quotes are doubled so they stay inside
                    // the SQL literal.
                    var MobileNumber = "SELECT TOP 1 \"CardCode\" FROM OCRD WHERE \"Cellular\" = '" + (mobilenumber ?? "").Replace("'", "''") + "'";
                    MobileNumber = MobileNumber.Replace("\"", "\"");
                    oRecordset.DoQuery(MobileNumber);
                    var CardCode = string.Empty;
                    // With no match, CardCode stays empty. A create request then skips posting and
                    // ends in the no-matching-customer response.
                    if (!oRecordset.EoF)
                    {
                        CardCode = oRecordset.Fields.Item("CardCode").Value;
                    }
                    string itemcode = "";
                    Double Quantity = 0;
                    var soDate = model.soDate;
                    var SONumber = model.SONumber;
                    var status = model.status;
                    // Duplicate guard that counts orders whose U_DateTime equals the request's
                    // CurrentDateTime and whose sales person belongs to the employee whose first
                    // name is createUser. If no employee matches, the comparison with a null sales
                    // person matches no rows. It runs before the create/update split, so updates
                    // are checked too.
                    var querysyyntcheck = "SELECT COUNT(*) FROM ORDR WHERE \"U_DateTime\" = '" + Convert.ToString((object)model.CurrentDateTime).Replace("'", "''") + "' AND \"SlpCode\" = (SELECT TOP 1 T0.\"salesPrson\" FROM OHEM T0 WHERE T0.\"firstName\" = '" + (model.createUser ?? "").Replace("'", "''") + "') ";
                    querysyyntcheck = querysyyntcheck.Replace("\"", "\"");
                    oRecordset.DoQuery(querysyyntcheck);
                    int CntAlreadyExist = 0;
                    // COUNT(*) always yields one row, so this reads the count. Any non-zero value
                    // skips straight to the already-exists response near the end.
                    if (oRecordset.RecordCount > 0)
                    {
                        CntAlreadyExist = oRecordset.Fields.Item(0).Value;
                    }
                    if (CntAlreadyExist == 0)
                    {
                        if (SONumber == string.Empty)
                        {
                            // Both a resolved customer and a date are required. If either is
                            // empty, nothing is created and control falls through to the generic
                            // failure response.
                            if (CardCode != "" && soDate != "")
                            {
                                Documents odoc;
                                odoc = (Documents)oCompany.GetBusinessObject(BoObjectTypes.oOrders);
                                // soDate must be exactly eight digits in yyyyMMdd order. Any other
                                // shape throws FormatException, which the outer catch turns into a
                                // failed response carrying the exception text. Document date and
                                // due date are both set to this day.
                                DateTime DocDate = DateTime.ParseExact(soDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                odoc.DocDate = Convert.ToDateTime(DocDate);
                                odoc.DocDueDate = Convert.ToDateTime(DocDate);
                                odoc.CardCode = CardCode;
                                odoc.Comments = model.remark;
                                odoc.DiscountPercent = Convert.ToDouble(model.DiscountPercentage);
                                odoc.UserFields.Fields.Item("U_DateTime").Value = model.CurrentDateTime;
                                // A null CreatedBy is recorded as "Mobile", and null coordinates
                                // are stored as empty strings instead of being left unset.
                                if (model.CreatedBy == null)
                                    odoc.UserFields.Fields.Item("U_CreatedBy").Value = "Mobile";
                                else
                                    odoc.UserFields.Fields.Item("U_CreatedBy").Value = model.CreatedBy;
                                if (model.latitude == null)
                                    odoc.UserFields.Fields.Item("U_Latitude").Value = "";
                                else
                                    odoc.UserFields.Fields.Item("U_Latitude").Value = model.latitude;
                                if (model.longitude == null)
                                    odoc.UserFields.Fields.Item("U_Longitude").Value = "";
                                else
                                    odoc.UserFields.Fields.Item("U_Longitude").Value = model.longitude;
                                odoc.UserFields.Fields.Item("U_CurrentAddress").Value = model.CurrentAddress;
                                // A null createUser also passes this check and is queried as an
                                // empty string. The subquery picks the unlocked, non-cancellation
                                // NNM1 series for object code '17' whose U_UserCode matches the
                                // Fax of the OUSR user whose USER_CODE is createUser. The outer
                                // query reads that employee's salesPrson, with IFNULL giving 0
                                // when unset.
                                if (model.createUser != string.Empty)
                                {
                                    string seriesCode = string.Empty, SalesPersonCode = string.Empty;
                                    var queryString = "SELECT (SELECT T0.\"Series\" FROM NNM1 T0 LEFT OUTER JOIN OUSR T1 ON T1.\"Fax\" = T0.\"U_UserCode\" WHERE T1.\"USER_CODE\" = '" + (model.createUser ?? "").Replace("'", "''") + "' AND T0.\"IsForCncl\" = 'N' AND T0.\"ObjectCode\" = '17' AND T0.\"Locked\" = 'N') AS \"Series\", IFNULL(T0.\"salesPrson\", 0) AS \"salesPrson\" FROM OHEM T0 WHERE T0.\"firstName\" = '" + (model.createUser ?? "").Replace("'", "''") + "'";
                                    queryString = queryString.Replace("\"", "\"");
                                    oRecordset.DoQuery(queryString);
                                    // If no employee row matches, the order keeps its default
                                    // series and sales person.
                                    if (oRecordset.RecordCount > 0)
                                    {
                                        oRecordset.MoveFirst();
                                        seriesCode = Convert.ToString(oRecordset.Fields.Item(0).Value.ToString());
                                        SalesPersonCode = Convert.ToString(oRecordset.Fields.Item(1).Value.ToString());
                                        // An empty series leaves Series unset. A sales person of
                                        // 0, the IFNULL default, leaves SalesPersonCode unset.
                                        if (seriesCode != string.Empty)
                                        {
                                            odoc.Series = Convert.ToInt32(seriesCode);
                                        }
                                        if (Convert.ToInt32(SalesPersonCode) != 0)
                                        {
                                            odoc.SalesPersonCode = Convert.ToInt32(SalesPersonCode);
                                        }
                                    }
                                }

                                // Signature and Image arrive as base64 text. An empty string skips
                                // them; null reaches FromBase64String, throws, and is caught,
                                // which leaves the path empty.
                                var signatureImage = model.Signature;
                                string filePathSignature = string.Empty;
                                if (signatureImage != string.Empty)
                                {
                                    try
                                    {
                                        // Image.FromStream only checks that the bytes form a
                                        // readable image. The decoded bytes are then written
                                        // unchanged to the OADP attachment folder under a .Bmp
                                        // name. Any failure, such as bad base64, an unreadable
                                        // image or a write error, clears the path so no attachment
                                        // line is added.
                                        byte[] imgBytes_signature = System.Convert.FromBase64String(signatureImage);
                                        using (MemoryStream ms_sig = new MemoryStream(imgBytes_signature))
                                        {
                                            using (System.Drawing.Image i_sig = System.Drawing.Image.FromStream(ms_sig))
                                            {
                                                var attachpathqry1 = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                                filePathSignature = attachpathqry1 + "Signature_SalesOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                                ErrorLog.WriteLog("PostingSalesOrder : Signature FilePath : " + filePathSignature.ToString());
                                                System.IO.File.WriteAllBytes(filePathSignature, imgBytes_signature);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        filePathSignature = "";
                                    }
                                }
                                var imageTxt = model.Image;
                                string filePath = string.Empty;
                                if (imageTxt != string.Empty)
                                {
                                    try
                                    {
                                        byte[] imgBytes_image = System.Convert.FromBase64String(imageTxt);
                                        using (MemoryStream ms = new MemoryStream(imgBytes_image))
                                        {
                                            using (System.Drawing.Image i = System.Drawing.Image.FromStream(ms))
                                            {
                                                var attachpathqry = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                                filePath = attachpathqry + "Image_SalesOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                                ErrorLog.WriteLog("PostingSalesOrder : Image FilePath : " + filePath.ToString());
                                                System.IO.File.WriteAllBytes(filePath, imgBytes_image);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Unlike the signature, an image failure is logged with
                                        // the exception before the path is cleared.
                                        ErrorLog.WriteLog("PostingSalesOrder : Image error : " + ex.ToString());
                                        filePath = "";
                                    }
                                }

                                // One attachment entry holds the signature and image as separate
                                // lines, signature first. Add() is called even when both paths are
                                // empty. On success the new key links the entry to the order;
                                // otherwise the order is posted without an AttachmentEntry.
                                SAPbobsCOM.Attachments2 fileatt = oCompany.GetBusinessObject(BoObjectTypes.oAttachments2) as SAPbobsCOM.Attachments2;
                                if (filePathSignature != "")
                                {
                                    fileatt.Lines.Add();
                                    fileatt.Lines.FileName = Path.GetFileNameWithoutExtension(filePathSignature);
                                    // Path.GetExtension returns ".Bmp" here, so Substring(1)
                                    // stores "Bmp". The attachment line takes the folder, base
                                    // name and extension as separate fields.
                                    fileatt.Lines.FileExtension = Path.GetExtension(filePathSignature).Substring(1);
                                    fileatt.Lines.SourcePath = Path.GetDirectoryName(filePathSignature);
                                }
                                if (filePath != "")
                                {
                                    fileatt.Lines.Add();
                                    fileatt.Lines.FileName = Path.GetFileNameWithoutExtension(filePath);
                                    fileatt.Lines.FileExtension = Path.GetExtension(filePath).Substring(1);
                                    fileatt.Lines.SourcePath = Path.GetDirectoryName(filePath);
                                }
                                Int32 code = -1;
                                if (fileatt.Add() == 0)
                                {
                                    code = int.Parse(oCompany.GetNewObjectKey());
                                    odoc.AttachmentEntry = code;
                                }
                                else
                                {
                                    string str_Sql2 = oCompany.GetLastErrorDescription().ToString();
                                }
                                // Each detail can produce two document lines: a priced line when
                                // qty is above 0 and a free line when focQty is above 0. A detail
                                // with both at zero adds nothing. A null detail list throws and is
                                // reported through the outer catch.
                                foreach (PostingSalesOrderDetails lines in model.PostingSalesOrderDetails)
                                {
                                    itemcode = lines.productCode.ToString();
                                    Quantity = Convert.ToDouble(lines.qty);
                                    // Resolves the unit code to its UomEntry through the shared
                                    // Query field. The entry is set on the current line before the
                                    // qty check and kept in uomcode for the free line below.
                                    Query = " Select \"UomEntry\" from OUOM where \"UomCode\" = '" + lines.uomCode.ToString().Replace("'", "''") + "' ";
                                    var uomcode = -1;
                                    oRecordset.DoQuery(Query);
                                    if (oRecordset.RecordCount > 0)
                                    {
                                        oRecordset.MoveFirst();
                                        uomcode = Convert.ToInt32(Convert.ToString(oRecordset.Fields.Item(0).Value.ToString()));
                                        odoc.Lines.UoMEntry = uomcode;
                                    }
                                    if (Quantity > 0)
                                    {
                                        odoc.Lines.ItemCode = itemcode;
                                        odoc.Lines.Quantity = Quantity;
                                        // With taxType "I", the incoming price is taken as the
                                        // gross price after VAT, so UnitPrice is zeroed and
                                        // PriceAfterVAT carries it. Any other taxType sends the
                                        // price as the net UnitPrice.
                                        if (model.taxType == "I")
                                        {
                                            odoc.Lines.UnitPrice = 0;
                                            odoc.Lines.PriceAfterVAT = Convert.ToDouble(lines.price);
                                        }
                                        else
                                        {
                                            odoc.Lines.UnitPrice = Convert.ToDouble(lines.price);
                                        }
                                        odoc.Lines.WarehouseCode = lines.locationCode.ToString();
                                        odoc.Lines.DiscountPercent = Convert.ToDouble(lines.itemDiscount);
                                        odoc.Lines.TaxCode = lines.taxCode.ToString();
                                        // Add() commits the filled line and opens a fresh current
                                        // line, which the next assignments write into.
                                        odoc.Lines.Add();
                                    }
                                    // The free line repeats the item, warehouse and tax code with
                                    // price 0 and a 100% discount, and stores the free quantity in
                                    // U_FocQty. For example, qty 5 with focQty 2 gives one priced
                                    // line of 5 and one free line of 2.
                                    if (Convert.ToDouble(lines.focQty) > 0)
                                    {
                                        Quantity = Convert.ToDouble(lines.focQty);
                                        odoc.Lines.ItemCode = itemcode;
                                        odoc.Lines.Quantity = Quantity;
                                        odoc.Lines.UnitPrice = 0;
                                        odoc.Lines.WarehouseCode = lines.locationCode.ToString();
                                        odoc.Lines.DiscountPercent = 100;
                                        odoc.Lines.TaxCode = lines.taxCode.ToString();
                                        odoc.Lines.UoMEntry = uomcode;
                                        odoc.Lines.UserFields.Fields.Item("U_FocQty").Value = Convert.ToDouble(lines.focQty);
                                        odoc.Lines.Add();
                                    }
                                }
                                // Add() returns 0 on success. Any other code reads the DI API's
                                // last error description.
                                lRetCode = odoc.Add();
                                if (lRetCode != 0)
                                {
                                    InvoiceReturn _model = new InvoiceReturn();
                                    string str_Sql = oCompany.GetLastErrorDescription().ToString();
                                    if (oCompany.Connected)
                                    {
                                        oCompany.Disconnect();
                                    }
                                    // Double quotes in the error text become spaces, the result is
                                    // trimmed, and the message gets the prefix "Sales order :".
                                    _model.Error = "Sales order :" + str_Sql.ToString().Replace('"', ' ').Trim();
                                    _responseModel.ResponseData = _model;
                                    _responseModel.StatusCode = (int)DorvoTor.Models.DomainClasses.StatusQueue.Failed;
                                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                    return _responseModel;
                                }
                                else
                                {
                                    // GetNewObjectKey gives the new order's DocEntry. The caller
                                    // receives the DocNum, which is looked up from ORDR through
                                    // SingleQueryOrZero.
                                    string NewObject_Key = oCompany.GetNewObjectKey().ToString();
                                    var queryString1 = "Select \"DocNum\" from ORDR where \"DocEntry\" = '" + NewObject_Key + "'";
                                    string str_Sql2 = SingleQueryOrZero(queryString1);
                                    salesOrderResponse.DocNum = str_Sql2;
                                    // Commits any transaction still open on the company object
                                    // before disconnecting. Each return path in this method
                                    // disconnects the company object when it is connected.
                                    if (oCompany.InTransaction)
                                    {
                                        oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                    }
                                    if (oCompany.Connected)
                                    {
                                        oCompany.Disconnect();
                                    }
                                    _responseModel.ResponseData = salesOrderResponse;
                                    _responseModel.StatusCode = (int)DorvoTor.Models.DomainClasses.StatusQueue.Completed;
                                    _responseModel.StatusMessage = "Sales Order" + ' ' + "Created Successfully";
                                    return _responseModel;
                                }
                            }
                        }
                        // Update path. Only status "O" updates; "C" returns an explicit error, and
                        // any other status falls through to the generic failure.
                        if (SONumber != string.Empty)
                        {
                            if (status == "O")
                            {
                                Documents _odocs = null;
                                _odocs = (Documents)oCompany.GetBusinessObject(BoObjectTypes.oOrders);
                                if (!oCompany.Connected) { oCompany.Connect(); }
                                // Resolves the order's DocEntry from its DocNum and counts its
                                // current RDR1 rows. That count later drives how many lines are
                                // deleted. If GetByKey returns false, control reaches the generic
                                // failure below.
                                var _queryDocEntry = "Select \"DocEntry\" from ORDR where \"DocNum\" = '" + (SONumber ?? "").Replace("'", "''") + "' ";
                                var _docentry = SingleQuery(_queryDocEntry);
                                var _queryGetLine = "Select Count(*) as \"NoOfLine\" from RDR1 T0 where T0.\"DocEntry\" = '" + _docentry + "' ";
                                var _noOfLine = SingleQuery(_queryGetLine);
                                int docentry = Convert.ToInt32(_docentry);
                                if (_odocs.GetByKey(Convert.ToInt32(_docentry)))
                                {
                                    // Only the dates, comments, signature attachment and lines are
                                    // rewritten. The request's customer, header discount and user
                                    // fields are not applied on update.
                                    DateTime DocDate = DateTime.ParseExact(soDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                    _odocs.DocDate = Convert.ToDateTime(DocDate);
                                    _odocs.DocDueDate = Convert.ToDateTime(DocDate);
                                    _odocs.Comments = model.remark;
                                    var signatureImage = model.Signature;
                                    string filePathSignature = string.Empty;
                                    if (signatureImage != string.Empty)
                                    {
                                        try
                                        {
                                            // Unlike the create path, the image is re-encoded and
                                            // saved as a bitmap with Image.Save, and the
                                            // attachment folder passes through SingleBackslashes
                                            // first. Only the signature is attached in this
                                            // branch.
                                            byte[] imgBytes_signature = System.Convert.FromBase64String(signatureImage);
                                            using (MemoryStream ms = new MemoryStream(imgBytes_signature))
                                            {
                                                Image i = Image.FromStream(ms);
                                                var attachpathqry = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                                var replaceattachpath = SingleBackslashes(attachpathqry);
                                                filePathSignature = replaceattachpath + "Signature_SalesOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                                i.Save(filePathSignature, ImageFormat.Bmp);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            filePathSignature = "";
                                        }
                                    }
                                    if (filePathSignature != "")
                                    {
                                        SAPbobsCOM.Attachments2 fileatt = oCompany.GetBusinessObject(BoObjectTypes.oAttachments2) as SAPbobsCOM.Attachments2;
                                        fileatt.Lines.Add();
                                        fileatt.Lines.FileName = Path.GetFileNameWithoutExtension(filePathSignature);
                                        fileatt.Lines.FileExtension = Path.GetExtension(filePathSignature).Substring(1);
                                        fileatt.Lines.SourcePath = Path.GetDirectoryName(filePathSignature);
                                        // Override tYES lets this file replace an existing one of
                                        // the same name. The order's AttachmentEntry changes only
                                        // when Add() succeeds.
                                        fileatt.Lines.Override = BoYesNoEnum.tYES;
                                        Int32 coded = -1;
                                        if (fileatt.Add() == 0)
                                        {
                                            coded = int.Parse(oCompany.GetNewObjectKey());
                                            _odocs.AttachmentEntry = coded;
                                        }
                                        else
                                        {
                                            string str_Sql = oCompany.GetLastErrorDescription().ToString();
                                        }
                                    }

                                    // Deletes as many lines as RDR1 held for the order, so the
                                    // request's details replace the old lines.
                                    for (int rowcount = 0; rowcount < Convert.ToInt32(_noOfLine); rowcount++)
                                    {
                                        _odocs.Lines.Delete();
                                    }
                                    // _rowCounts is the line index passed to SetCurrentLine for
                                    // priced lines. Trace: qty 5 with focQty 2 writes index 0 plus
                                    // a free line and ends at 2. Qty 0 with focQty 3 writes only
                                    // the free line and increments once. Qty 4 with focQty 0 also
                                    // increments once.
                                    int _rowCounts = 0;
                                    foreach (PostingSalesOrderDetails _lines in model.PostingSalesOrderDetails)
                                    {
                                        itemcode = _lines.productCode.ToString();
                                        Quantity = Convert.ToDouble(_lines.qty);
                                        if (Quantity > 0)
                                        {
                                            _odocs.Lines.SetCurrentLine(_rowCounts);
                                            _odocs.Lines.ItemCode = itemcode;
                                            _odocs.Lines.Quantity = Quantity;
                                            if (model.taxType == "I")
                                            {
                                                _odocs.Lines.UnitPrice = 0;
                                                _odocs.Lines.PriceAfterVAT = Convert.ToDouble(_lines.price);
                                            }
                                            else
                                            {
                                                _odocs.Lines.UnitPrice = Convert.ToDouble(_lines.price);
                                            }
                                            _odocs.Lines.WarehouseCode = _lines.locationCode.ToString();
                                            _odocs.Lines.DiscountPercent = Convert.ToDouble(_lines.itemDiscount);
                                            _odocs.Lines.TaxCode = _lines.taxCode.ToString();
                                            // Each line here runs its own UomEntry lookup, so a
                                            // line gets an entry only when its unit code is found.
                                            Query = " Select \"UomEntry\" from OUOM where \"UomCode\" = '" + _lines.uomCode.ToString().Replace("'", "''") + "' ";
                                            oRecordset.DoQuery(Query);
                                            if (oRecordset.RecordCount > 0)
                                            {
                                                oRecordset.MoveFirst();
                                                var uom = Convert.ToInt32(Convert.ToString(oRecordset.Fields.Item(0).Value.ToString()));
                                                _odocs.Lines.UoMEntry = uom;
                                            }
                                            _odocs.Lines.Add();
                                        }
                                        if (Convert.ToDouble(_lines.focQty) > 0)
                                        {
                                            Quantity = Convert.ToDouble(_lines.focQty);
                                            _odocs.Lines.ItemCode = itemcode;
                                            _odocs.Lines.Quantity = Quantity;
                                            _odocs.Lines.UnitPrice = 0;
                                            _odocs.Lines.WarehouseCode = _lines.locationCode.ToString();
                                            _odocs.Lines.DiscountPercent = 100;
                                            _odocs.Lines.TaxCode = _lines.taxCode.ToString();
                                            Query = " Select \"UomEntry\" from OUOM where \"UomCode\" = '" + _lines.uomCode.ToString().Replace("'", "''") + "' ";
                                            oRecordset.DoQuery(Query);
                                            if (oRecordset.RecordCount > 0)
                                            {
                                                oRecordset.MoveFirst();
                                                var uom = Convert.ToInt32(Convert.ToString(oRecordset.Fields.Item(0).Value.ToString()));
                                                _odocs.Lines.UoMEntry = uom;
                                            }
                                            // As on create, the free quantity is kept in U_FocQty
                                            // next to the zero price and 100% discount.
                                            _odocs.Lines.UserFields.Fields.Item("U_FocQty").Value = Convert.ToDouble(_lines.focQty);
                                            _odocs.Lines.Add();
                                            if (Convert.ToDouble(_lines.qty) > 0)
                                            {
                                                _rowCounts++;
                                            }
                                        }
                                        _rowCounts++;
                                    }
                                    var _lRetCode = -1;
                                    // Update() returns 0 on success. On failure the last DI API
                                    // error is returned with the prefix "Update Sales order :".
                                    _lRetCode = _odocs.Update();
                                    if (_lRetCode != 0)
                                    {
                                        InvoiceReturn _model = new InvoiceReturn();
                                        string str_Sql2 = oCompany.GetLastErrorDescription().ToString();
                                        if (oCompany.Connected)
                                        {
                                            oCompany.Disconnect();
                                        }
                                        _model.Error = "Update Sales order :" + str_Sql2.ToString().Replace('"', ' ').Trim();
                                        _responseModel.ResponseData = _model;
                                        _responseModel.StatusCode = (int)DorvoTor.Models.DomainClasses.StatusQueue.Failed;
                                        _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                        return _responseModel;
                                    }
                                    else
                                    {
                                        // On success the caller gets back the DocNum it sent, not
                                        // a value read again from the database.
                                        salesOrderResponse.DocNum = SONumber;
                                        if (oCompany.InTransaction)
                                        {
                                            oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                        }
                                        if (oCompany.Connected)
                                        {
                                            oCompany.Disconnect();
                                        }
                                        _responseModel.ResponseData = salesOrderResponse;
                                        _responseModel.StatusCode = (int)DorvoTor.Models.DomainClasses.StatusQueue.Completed;
                                        _responseModel.StatusMessage = "Sales Order" + ' ' + "Updated Successfully";
                                        return _responseModel;
                                    }
                                }
                            }
                            else if (status == "C")
                            {
                                // Closed orders are refused with a fixed message before any change
                                // is written.
                                InvoiceReturn _model = new InvoiceReturn();
                                string str_Sql = "If you want to update SalesOrder, Status must be Open";
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                _model.Error = "Faild :" + str_Sql.ToString().Replace('"', ' ').Trim();
                                _responseModel.ResponseData = _model;
                                _responseModel.StatusCode = (int)DorvoTor.Models.DomainClasses.StatusQueue.Failed;
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;
                            }
                        }
                        // Reached when the create path lacks a customer or date, when the update
                        // status is neither "O" nor "C", or when GetByKey finds no order.
                        if (oCompany.Connected)
                        {
                            oCompany.Disconnect();
                        }
                        salesOrderResponse.Error = "Sales Order : No matching customer, date, open order or status found";
                        _responseModel.ResponseData = salesOrderResponse;
                        _responseModel.StatusCode = (int)DorvoTor.Models.DomainClasses.StatusQueue.Failed;
                        _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                        return _responseModel;
                    }
                    // Reached only when the duplicate count is non-zero.
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    salesOrderResponse.Error = "Sales Order : Based on CurrentDateTime This entry already exist for this user";
                    _responseModel.ResponseData = salesOrderResponse;
                    _responseModel.StatusCode = (int)DorvoTor.Models.DomainClasses.StatusQueue.Failed;
                    _responseModel.StatusMessage = "Failed";
                    return _responseModel;
                }
                catch (Exception ex)
                {
                    // Any exception, including a bad date format or a failed numeric conversion,
                    // disconnects and returns the full exception text in Error.
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    salesOrderResponse.Error = ex.ToString();
                    _responseModel.ResponseData = salesOrderResponse;
                    _responseModel.StatusCode = (int)DorvoTor.Models.DomainClasses.StatusQueue.Failed;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                // Connection failed, so the text returned by DIAPIConnectCompay is passed back as
                // the error.
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
                salesOrderResponse.Error = strcompanyname.ToString();
                _responseModel.ResponseData = salesOrderResponse;
                _responseModel.StatusCode = (int)DorvoTor.Models.DomainClasses.StatusQueue.Failed;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
        }
    }
}
