/*
 * Posts mobile-app requests into the company database through the SAPbobsCOM DI API and reports
 * each outcome through the shared _responseModel. Each method first calls DIAPIConnectCompay and
 * goes on only when the returned text exactly matches the success message. It then writes the
 * incoming model as JSON to a timestamped log file under the configured FilePath folder, builds
 * and saves the business objects, and disconnects the shared oCompany on the paths that end
 * through the catch blocks or after a save is attempted. The purchase invoice path can also save a
 * base64 signature as a bitmap in the attachments folder and link it to the invoice. Sales person
 * activity is written either as raw SQL inserts into user tables, with codes derived from row
 * counts, or through the "SCPATY" general service with child product rows.
 */
using DorvoTor.Models.DomainClasses;
using SAPbobsCOM;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        #region AP Invoice Creation
        /// <summary>
        /// Builds one purchase invoice from the header and its detail lines and returns
        /// _responseModel. On success ResponseData holds an InvoiceReturn with the new DocNum; on
        /// failure it holds an InvoiceReturn whose Error carries the DI API message or the
        /// exception text.
        /// </summary>
        internal ResponseModel PostingAPInvoice(PostingInvoiceHeader model)
        {
            // The connection result is a message string, not a flag, so any change to the success
            // wording in DIAPIConnectCompay must be matched here.
            string companyConnectionStatus = DIAPIConnectCompay();
            int lRetCode = -1;
            InvoiceReturn objInvoiceReturn = new InvoiceReturn();
            if (companyConnectionStatus == "Company Connected Successfully")
            {
                SAPbobsCOM.Documents oInvoice = null;
                // Both COM objects are created before the try block so that the finally block can
                // release them on every path that enters the try.
                oInvoice = oCompany.GetBusinessObject(BoObjectTypes.oPurchaseInvoices);
                SAPbobsCOM.Recordset oRec;
                oRec = oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                try
                {
                    string sPath = "";
                    string filePath = "";                    
                    sPath = "FilePath";
                    // The configured value is joined directly to the file name below, so it must
                    // end with a path separator to name a folder.
                    filePath = ConfigurationSettings.AppSettings.Get(sPath);
                    StreamWriter objSW = null;
                    try
                    {
                        string logScv = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                        // The timestamp resolves only to the second. Two requests logged within
                        // the same second share a file, and AppendText adds to that file instead
                        // of replacing it.
                        filePath = filePath + "Purchase Invoice" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        objSW = File.AppendText(filePath);
                        objSW.WriteLine(logScv.ToString());
                    }
                    catch (Exception) { }
                    finally
                    {
                        // Logging is best effort. If AppendText failed, objSW is still null and
                        // Flush throws, which this inner catch absorbs so that posting continues.
                        try
                        {
                            objSW.Flush();
                            objSW.Close();
                            objSW = null;
                        }
                        catch (Exception ex) { }
                    }
                    string strItemCode = "";
                    double qty = 0;
                    string grn = "";

                    string cardcode = model.VendorCode;
                    string invoicedate = model.invoiceDate;
                    string invoiceno = model.invoiceNumber;
                    // Posting happens only when vendor and date are present and the invoice number
                    // is empty. Any other request skips to the final return and leaves
                    // _responseModel as it stands.
                    if (cardcode != "" && invoicedate != "" && invoiceno=="")
                    {
                        // The date must be exactly eight digits with the year first. Any other
                        // text throws a FormatException, which the outer catch reports as a
                        // failure.
                        DateTime creDate = DateTime.ParseExact(invoicedate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                        oInvoice.DocDate = Convert.ToDateTime(creDate);
                        oInvoice.CardCode = cardcode;
                        oInvoice.Comments = model.remark;
                        // Marks the document as created from the mobile channel through a
                        // user-defined field on the invoice header.
                        oInvoice.UserFields.Fields.Item("U_CreatedBy").Value = "Mobile";
                        // A null coordinate is stored as an empty string, because the user field
                        // is given a string in either case.
                        if (model.latitude == null)
                        {
                            oInvoice.UserFields.Fields.Item("U_Latitude").Value = "";
                        }
                        else
                        {
                            oInvoice.UserFields.Fields.Item("U_Latitude").Value = model.latitude;
                        }
                        if (model.longitude == null)
                        {
                            oInvoice.UserFields.Fields.Item("U_Longitude").Value = "";
                        }
                        else
                        {
                            oInvoice.UserFields.Fields.Item("U_Longitude").Value = model.longitude;
                        }
                        //Signature
                        string base64Str = model.Signature;
                        string filePathSign = string.Empty;
                        // A null Signature also passes this test. Convert.FromBase64String(null)
                        // then throws, the catch below clears the path, and no attachment is made.
                        if (base64Str != string.Empty)
                        {

                            try
                            {
                                byte[] bytes = Convert.FromBase64String(base64Str);
                                using (MemoryStream ms = new MemoryStream(bytes))
                                {
                                    // Image.FromStream also rejects bytes that decode from base64
                                    // but are not an image. That exception is caught below, so the
                                    // invoice is posted without a signature.
                                    Image img = Image.FromStream(ms);
                                    // The target folder comes from the attachments path stored in
                                    // OADP. A missing value becomes an empty string, which leaves
                                    // a relative file name.
                                    string pathSign = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                    var replaceSign = SingleBackslashes(pathSign);
                                    // The file name carries the same second-resolution timestamp
                                    // as the log file, so two signatures saved in the same second
                                    // share one name.
                                    filePathSign = replaceSign + "Signature_Invoice" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                    img.Save(filePathSign, ImageFormat.Bmp);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure while decoding or saving clears the path, which
                                // skips the attachment block and does not stop the invoice.
                                filePathSign = "";
                            }
                        }

                        if (filePathSign != "")
                        {
                            // The signature becomes its own attachment record first, and the
                            // invoice is then pointed at that record's key.
                            SAPbobsCOM.Attachments2 oAttachment = oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oAttachments2) as SAPbobsCOM.Attachments2;
                            oAttachment.Lines.Add();
                            oAttachment.Lines.FileName = System.IO.Path.GetFileNameWithoutExtension(filePathSign);
                            // Path.GetExtension returns the extension with its leading dot, ".Bmp"
                            // here. Substring(1) strips the dot, giving "Bmp", the form this field
                            // is given here.
                            oAttachment.Lines.FileExtension = System.IO.Path.GetExtension(filePathSign).Substring(1);
                            oAttachment.Lines.SourcePath = System.IO.Path.GetDirectoryName(filePathSign);
                            // With Override set, a file of the same name already in the
                            // attachments folder is replaced instead of causing an error.
                            oAttachment.Lines.Override = SAPbobsCOM.BoYesNoEnum.tYES;

                            string error = "";
                            int fileEntry = -1;

                            // Add returns 0 on success, and GetNewObjectKey must be read right
                            // after it, before another object is added, to get this record's key.
                            if (oAttachment.Add() == 0)
                            {
                                fileEntry = int.Parse(oCompany.GetNewObjectKey());
                                oInvoice.AttachmentEntry = fileEntry;
                            }
                            else
                            {
                                // On a failed attachment the message is kept only in this local,
                                // and the invoice goes ahead without AttachmentEntry.
                                error = oCompany.GetLastErrorDescription().ToString();
                            }
                        }

                        //Signature

                        grn = string.Empty;
                        string so = "0";
                        int iterate = 0;
                        // Each detail becomes one invoice line. The line counter is kept for the
                        // base-document linking test below.
                        foreach (var item in model.PostingInvoiceDetails)
                        {
                            strItemCode = item.productCode.ToString();
                            qty = Convert.ToDouble(item.qty);

                            if (grn != "" && iterate < Convert.ToInt32(so))
                            {

                                if (model.soNo != "")
                                {

                                    string Linenum = oRec.Fields.Item(1).Value.ToString();
                                    oInvoice.Lines.BaseType = (int)BoObjectTypes.oOrders;
                                    oInvoice.Lines.BaseEntry = Convert.ToInt32(grn);
                                    oInvoice.Lines.BaseLine = Convert.ToInt32(Linenum);
                                    oRec.MoveNext();
                                }
                                else if (model.doNo != "")
                                {
                                    string Linenum = oRec.Fields.Item(1).Value.ToString();
                                    oInvoice.Lines.BaseType = Convert.ToInt32(BoObjectTypes.oDeliveryNotes);
                                    oInvoice.Lines.BaseEntry = Convert.ToInt32(grn);
                                    oInvoice.Lines.BaseLine = Convert.ToInt32(Linenum);
                                    oRec.MoveNext();
                                }




                            }

                            // Fields are set on the current line before Lines.Add moves to a new
                            // one. Setting them after Add would put each item on the following
                            // line.
                            oInvoice.Lines.ItemCode = strItemCode;
                            oInvoice.Lines.Quantity = qty;
                            // The same tax code is written to both TaxCode and VatGroup, so one
                            // value in the request covers both fields.
                            oInvoice.Lines.TaxCode = item.taxCode.ToString();
                            oInvoice.Lines.VatGroup = item.taxCode.ToString();
                            // The price is taken as gross of VAT, and the line discount is a
                            // percentage. For example, 10 becomes DiscountPercent 10.0.
                            oInvoice.Lines.PriceAfterVAT = Convert.ToDouble(item.price);
                            oInvoice.Lines.WarehouseCode = item.locationCode.ToString();
                            oInvoice.Lines.DiscountPercent = Convert.ToDouble(item.itemDiscount);
                            // The retail price is stored on each line in the U_Price user field,
                            // separate from the posting price.
                            oInvoice.Lines.UserFields.Fields.Item("U_Price").Value = item.retailPrice;
                            oInvoice.Lines.Add();
                            iterate++;
                        }

                        // Add returns 0 on success. Any other code means the document was not
                        // created, and the reason is read from the company object.
                        lRetCode = oInvoice.Add();

                        if (lRetCode != 0)
                        {
                            InvoiceReturn error = new InvoiceReturn();
                            // The error description is read before Disconnect, while the session
                            // that produced it is still open.
                            string lastError = oCompany.GetLastErrorDescription().ToString();
                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }
                            // Double quotes are replaced by spaces and the ends trimmed. For
                            // example, Item "A1" missing becomes Item  A1  missing, which avoids
                            // embedded quotes in the response text.
                            error.Error = "Purchase Invoice :" + lastError.ToString().Replace('"', ' ').Trim();
                            _responseModel.ResponseData = error;
                            _responseModel.StatusCode = (int)StatusCodes.Failed;
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;
                        }
                        else
                        {
                            // GetNewObjectKey gives the internal DocEntry. The user-facing DocNum
                            // is then looked up in OPCH by that entry, and SingleQueryOrZero
                            // decides what is returned when no row matches.
                            string invEntry = oCompany.GetNewObjectKey().ToString();
                            string docNumber = SingleQueryOrZero("Select \"DocNum\" from OPCH where \"DocEntry\"='" + invEntry + "'");
                            objInvoiceReturn.DocNum = docNumber;
                            // This method never starts a transaction, so the commit applies only
                            // when one is already open on the shared connection.
                            if (oCompany.InTransaction)
                            {
                                oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                            }
                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }
                            _responseModel.ResponseData = objInvoiceReturn;
                            _responseModel.StatusCode = (int)StatusCodes.Success;
                            _responseModel.StatusMessage = "Purchase Invoice Created Successfully";
                            return _responseModel;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception inside the try ends here. ex.ToString() puts the full
                    // exception text, including the stack trace, into the response.
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    objInvoiceReturn.Error = ex.ToString();
                    _responseModel.ResponseData = objInvoiceReturn;
                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
                finally
                {
                    // This finally runs after the returns inside the try and the catch, so both
                    // COM objects are released on every path that got past the connection check.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oInvoice);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oRec);
                    oInvoice = null;
                    oRec = null;
                }
            }
            else
            {
                // On a failed connection the status text itself is returned as the error, after
                // disconnecting in case the session is partly open.
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
                objInvoiceReturn.Error = companyConnectionStatus.ToString();
                _responseModel.ResponseData = objInvoiceReturn;
                _responseModel.StatusCode = (int)StatusCodes.Failed;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
            // Reached only when the guard on vendor, date and invoice number fails, so the
            // response is whatever _responseModel already held.
            return _responseModel;
        }
        #endregion

        #region Backup Posting Sales Person Activity
        internal ResponseModel postingSalesPersonActivityBackup(Cre_SalesPerson model)
        {
            string companyConnectionStatus = DIAPIConnectCompay();
            int lRetCode = -1;
            if (companyConnectionStatus == "Company Connected Successfully")
            {
                try
                {
                    string sPath = "";
                    string filePath = "";
                    sPath = "FilePath";
                    // The log folder comes from the same FilePath setting as the invoice log,
                    // under a different file-name prefix.
                    filePath = ConfigurationSettings.AppSettings.Get(sPath);
                    StreamWriter objSW = null;
                    try
                    {
                        string logScv = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                        filePath = filePath + "Sales Person Activity" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        objSW = File.AppendText(filePath);
                        objSW.WriteLine(logScv.ToString());
                        // Close is called inside the try, so the writer is closed only when the
                        // write succeeds.
                        objSW.Close();
                    }
                    catch (Exception) { }

                    SAPbobsCOM.Recordset oRec;
                    // One recordset is reused for every insert in the loop.
                    oRec = oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);

                    foreach (var item in model.SPActivity)
                    {
                        // The new Code is the current row count plus one, so a table with 4 rows
                        // gives "5". Because it is read again for each item, each insert sees the
                        // rows added by the earlier items.
                        string Code = GetSingleValue("select count(\"Code\") + 1 from \"@SALESPERSONLIST\"");
                        if (Code == "")
                        {
                            // An empty result from GetSingleValue falls back to "1", the code for
                            // an empty table.
                            Code = "1";
                        }
                        string SalesPerson = item.SalesPerson;
                        string SCDate = item.SCDate;
                        string Van = item.Van;
                        string CustomerCode = item.CustomerCode;
                        string CustomerName = item.CustomerName;
                        string Remark = item.Remark;
                        string User = item.User;

                        // Code is used as both Code and Name. All request values go through
                        // EscapeSqlLiteral before being placed inside the quoted literals, while
                        // Code comes from the count query.
                        string qry = @"INSERT INTO ""@SALESPERSONLIST""(""Code"", ""Name"", ""U_User"", ""U_SalPer"", ""U_SCDate"", ""U_Van"", ""U_CustCode"", ""U_CustName"", ""U_Remark"") 
                                                            VALUES('" + Code + "', '" + Code + "', '" + EscapeSqlLiteral(User) + "', '" + EscapeSqlLiteral(SalesPerson) + "', '" + EscapeSqlLiteral(SCDate) + "', '" + EscapeSqlLiteral(Van) + "', '" + EscapeSqlLiteral(CustomerCode) + "', '" + EscapeSqlLiteral(CustomerName) + "', '" + EscapeSqlLiteral(Remark) + "')";
                        // Each insert runs on its own without a transaction, so rows written for
                        // earlier items stay if a later insert throws.
                        oRec.DoQuery(qry);
                    }
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    _responseModel.StatusCode = (int)StatusCodes.Success;
                    _responseModel.StatusMessage = "Sales Person Activity saved successfully";
                    return _responseModel;
                }
                catch (Exception ex)
                {
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    var lErrMsg = ex.ToString();
                    _responseModel.ResponseData = lErrMsg;
                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
                var lErrMsg = companyConnectionStatus.ToString();
                _responseModel.ResponseData = lErrMsg;
                _responseModel.StatusCode = (int)StatusCodes.Failed;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
        }
        #endregion

        #region Earlier Posting Sales Person Activity

        internal ResponseModel postingSalesPersonActivity_OLD(List<SPActivity> model)
        {
            string companyConnectionStatus = DIAPIConnectCompay();
            int lRetCode = -1;
            if (companyConnectionStatus == "Company Connected Successfully")
            {
                try
                {
                    string sPath = "";
                    string filePath = "";
                    sPath = "FilePath";
                    filePath = ConfigurationSettings.AppSettings.Get(sPath);
                    StreamWriter objSW = null;
                    try
                    {
                        // The whole list is serialized into a single log file, not one file per
                        // activity.
                        string logScv = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                        filePath = filePath + "Sales Person Activity" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        objSW = File.AppendText(filePath);
                        objSW.WriteLine(logScv.ToString());
                        objSW.Close();
                    }
                    catch (Exception) { }

                    SAPbobsCOM.Recordset oRec;
                    oRec = oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);

                    foreach (var item in model)
                    {
                        string Code = GetSingleValue("select count(\"Code\") + 1 from \"@SALESPERSONLIST\"");
                        if (Code == "")
                        {
                            Code = "1";
                        }
                        string SalesPerson = item.SalesPerson;
                        string SCDate = item.SCDate;
                        string DeliveryDate = item.DeliveryDate;
                        string Van = item.Van;
                        string CustomerCode = item.CustomerCode;
                        string CustomerName = item.CustomerName;
                        string Remark = item.Remark;
                        string User = item.User;

                        // Same insert as the single-table variant, with the delivery date added as
                        // U_DDate between the order date and the van.
                        string qry = @"INSERT INTO ""@SALESPERSONLIST""(""Code"", ""Name"", ""U_User"", ""U_SalPer"", ""U_SCDate"", ""U_DDate"", ""U_Van"", ""U_CustCode"", ""U_CustName"", ""U_Remark"") VALUES('" + Code + "', '" + Code + "', '" + EscapeSqlLiteral(User) + "', '" + EscapeSqlLiteral(SalesPerson) + "', '" + EscapeSqlLiteral(SCDate) + "','" + EscapeSqlLiteral(DeliveryDate) + "', '" + EscapeSqlLiteral(Van) + "', '" + EscapeSqlLiteral(CustomerCode) + "', '" + EscapeSqlLiteral(CustomerName) + "', '" + EscapeSqlLiteral(Remark) + "')";
                        oRec.DoQuery(qry);

                        foreach (var itemProducts in item.ProdctDetails)
                        {
                            // Product codes follow the same count-plus-one rule within their own
                            // table, read again for each product.
                            string Code2 = GetSingleValue("select count(\"Code\") + 1 from \"@SALPERPRODUCTLIST\"");
                            if (Code2 == "")
                            {
                                Code2 = "1";
                            }
                            string ProdctCode = itemProducts.ProdctCode;
                            string ProdctName = itemProducts.ProdctName;
                            double Quantity = itemProducts.Quantity;
                            // The price is always stored as zero, and U_SOCrate is set to the
                            // literal 'NO' for every product row.
                            double Price = 0.0;
                            // The product rows repeat the order date and customer of their parent
                            // activity, which is how they relate to it. No activity Code is stored
                            // on them.
                            string QRY = string.Format(@"INSERT INTO ""@SALPERPRODUCTLIST""(""Code"", ""Name"", ""U_SCDate"", ""U_CustCode"", ""U_CustName"", ""U_Product"",""U_ProdNme"", ""U_Qty"",""U_Price"", ""U_SOCrate"") VALUES('{0}', '{1}', '{2}', '{3}', '{4}', '{5}','{6}', '{7}','{8}', 'NO')", Code2, Code2, EscapeSqlLiteral(SCDate), EscapeSqlLiteral(CustomerCode), EscapeSqlLiteral(CustomerName), EscapeSqlLiteral(ProdctCode), EscapeSqlLiteral(ProdctName), Quantity, Price);
                            // A failing product insert throws to the catch, leaving the activity
                            // row and any earlier product rows already written.
                            oRec.DoQuery(QRY);
                        }
                    }
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    _responseModel.StatusCode = (int)StatusCodes.Success;
                    _responseModel.StatusMessage = "Sales Person Activity saved successfully";
                    return _responseModel;
                }
                catch (Exception ex)
                {
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    var lErrMsg = ex.ToString();
                    _responseModel.ResponseData = lErrMsg;
                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
                var lErrMsg = companyConnectionStatus.ToString();
                _responseModel.ResponseData = lErrMsg;
                _responseModel.StatusCode = (int)StatusCodes.Failed;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
        }
        #endregion

        #region Posting Sales Person Activity
        /// <summary>
        /// Saves each activity as one record of the "SCPATY" general service, with its products as
        /// rows of the "SCACTIVITY1" child table, so header and lines are added in a single call.
        /// </summary>
        internal ResponseModel postingSalesPersonActivity(List<SPActivity> model)
        {
            string companyConnectionStatus = DIAPIConnectCompay();
            int lRetCode = -1;
            if (companyConnectionStatus == "Company Connected Successfully")
            {
                try
                {
                    string sPath = "";
                    string filePath = "";
                    sPath = "FilePath";
                    filePath = ConfigurationSettings.AppSettings.Get(sPath);
                    StreamWriter objSW = null;
                    try
                    {
                        string logScv = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                        filePath = filePath + "Sales Person Activity" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        objSW = File.AppendText(filePath);
                        objSW.WriteLine(logScv.ToString());
                        objSW.Close();
                    }
                    catch (Exception) { }

                    SAPbobsCOM.Recordset oRec;
                    oRec = oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);

                    foreach (var item in model)
                    {
                        string SalesPerson = item.SalesPerson;
                        string SCDate = item.SCDate;
                        string DeliveryDate = item.DeliveryDate;
                        string Van = item.Van;
                        string CustomerCode = item.CustomerCode;
                        string CustomerName = item.CustomerName;
                        string Remark = item.Remark;
                        string Status = item.Status;
                        string User = item.User;

                        // Getting Table and Fields info.
                        SAPbobsCOM.CompanyService oCompanyService;
                        SAPbobsCOM.GeneralService oGeneralService;
                        SAPbobsCOM.GeneralData oGeneralData, oChild;
                        SAPbobsCOM.GeneralDataCollection oChildren;
                        // The company service and general service are fetched again for each
                        // activity. A new GeneralData is requested each time, so no values carry
                        // over between activities.
                        oCompanyService = oCompany.GetCompanyService();

                        oGeneralService = oCompanyService.GetGeneralService("SCPATY");
                        oGeneralData = (SAPbobsCOM.GeneralData)oGeneralService.GetDataInterface(SAPbobsCOM.GeneralServiceDataInterfaces.gsGeneralData);

                        DateTime SCDateNew;
                        DateTime DeliveryDateNew;
                        // TryParseExact expects eight digits with the year first. On failure it
                        // sets DateTime.MinValue instead of throwing, so a bad date is saved as
                        // that minimum value and not rejected.
                        DateTime.TryParseExact(SCDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out SCDateNew);
                        DateTime.TryParseExact(DeliveryDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DeliveryDateNew);

                        // Each SetProperty name must match a field defined on the "SCPATY" object.
                        // A name that does not exist there throws and fails the whole request.
                        oGeneralData.SetProperty("U_SalPer", SalesPerson);
                        // The order date is stored under U_CDate here, while the SQL variants
                        // above use U_SCDate, so the two storage paths use different field names.
                        oGeneralData.SetProperty("U_CDate", SCDateNew);
                        oGeneralData.SetProperty("U_DevDte", DeliveryDateNew);
                        oGeneralData.SetProperty("U_Van", Van);
                        oGeneralData.SetProperty("U_CustCode", CustomerCode);
                        oGeneralData.SetProperty("U_CustName", CustomerName);
                        oGeneralData.SetProperty("U_Status", Status);
                        oGeneralData.SetProperty("U_Remark", Remark);
                        oGeneralData.SetProperty("U_User", User);

                        foreach (var itemProducts in item.ProdctDetails)
                        {
                            // Child returns the child-row collection of this header, and each Add
                            // appends an empty row that is then filled. Re-reading the collection
                            // on each pass gives the same table.
                            oChildren = oGeneralData.Child("SCACTIVITY1");
                            oChild = oChildren.Add();
                            oChild.SetProperty("U_Product", itemProducts.ProdctCode);
                            oChild.SetProperty("U_ProdNme", itemProducts.ProdctName);
                            // Quantity is passed as the request's numeric value, and the unit of
                            // measure is stored with it in U_UOM.
                            oChild.SetProperty("U_Qty", itemProducts.Quantity);
                            oChild.SetProperty("U_UOM", itemProducts.UOM);
                        }
                        // Adding new Data to DB
                        oGeneralService.Add(oGeneralData);

                        lRetCode = 1;
                    }


                    // The success response carries no record keys, only the status code and
                    // message.
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    _responseModel.StatusCode = (int)StatusCodes.Success;
                    _responseModel.StatusMessage = "Sales Person Activity saved successfully";
                    return _responseModel;
                }
                catch (Exception ex)
                {
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    var lErrMsg = ex.ToString();
                    _responseModel.ResponseData = lErrMsg;
                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
                // As in the other methods, the connection status text is returned as the error
                // message.
                var lErrMsg = companyConnectionStatus.ToString();
                _responseModel.ResponseData = lErrMsg;
                _responseModel.StatusCode = (int)StatusCodes.Failed;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
        }
        #endregion
    }
}
