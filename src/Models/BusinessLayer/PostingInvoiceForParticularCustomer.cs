/*
 * Posts one customer's sales request from a mobile client into SAP Business One through the DI
 * API, once DIAPIConnectCompay has connected the shared oCompany object. The request model is
 * first written as JSON to a timestamped log file. The customer's U_NonInv flag then picks the
 * document: customers whose flag is empty or "No" get an A/R invoice, and customers flagged "Yes"
 * get a goods issue instead. An invoice can take its series and sales person from the creating
 * user, attach a signature image, and link its lines to a sales order or delivery. Every outcome
 * is written into the shared _responseModel field, which is then returned.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using DorvoTor.Models.DomainClasses;
using System.Drawing;
using Newtonsoft.Json;
namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Only creates documents: the invoice number must be empty, and the customer code and an
        /// invoiceDate in yyyyMMdd form are required. Otherwise a failed response explains the
        /// rule.
        /// </summary>
        internal ResponseModel PostingInvoiceForParticularCustomer(PostingInvoiceHeader model)
        {
            string oCompResp;
            oCompResp = DIAPIConnectCompay();
            InvoiceReturn ioj = new InvoiceReturn();
            // The connect result must match this exact text. Any other text is returned to the
            // caller as the error in the else branch.
            if ((oCompResp == "Company Connected Successfully"))
            {
                SAPbobsCOM.Documents oInvoice = null;
                // The invoice, recordset and goods issue objects are all created up front, before
                // the branch is chosen, so both branches can use them. Only the one the branch
                // needs is ever filled.
                oInvoice = (SAPbobsCOM.Documents)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oInvoices);
                SAPbobsCOM.Recordset oRecordSet;
                oRecordSet = oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                SAPbobsCOM.Documents oGoodsIssue = oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oInventoryGenExit);
                try
                {
                    string filepath = "";
                    string filename = "";
                    filepath = "FilePath";
                    // The "FilePath" setting is used as a raw prefix, so it needs a trailing
                    // directory separator. For example "C:\logs\" + "InvoiceForParticularCustomer"
                    // + a 14-digit MMddyyyyHHmmss stamp + ".txt".
                    filename = ConfigurationSettings.AppSettings.Get(filepath);
                    StreamWriter log = null;
                    try
                    {
                        string jsonData = JsonConvert.SerializeObject(model);
                        filename = filename + "InvoiceForParticularCustomer" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        log = System.IO.File.AppendText(filename);
                        log.WriteLine(jsonData.ToString());
                    }
                    catch (Exception e)
                    {
                        // silence is golden
                    }
                    finally
                    {
                        // If AppendText threw, log is still null, so Flush throws here. This inner
                        // catch absorbs that, which means logging can never stop the posting.
                        try
                        {
                            log.Flush();
                            log.Close();
                            log = null;
                        }
                        catch (Exception e)
                        {
                            // silence is golden
                        }
                    }
                    string ItemCode = "";
                    double Qty = 0;
                    string docnum = "";
                    string CardCode = model.customerCode;
                    string InvoiceDate = model.invoiceDate;
                    string invNum = model.invoiceNumber;
                    // The customer code has its quotes doubled before it is put into the SQL text.
                    // A null code is queried as an empty string.
                    string UserNonInvct = SingleQuery("Select \"U_NonInv\" from OCRD where \"CardCode\" = '" + (CardCode ?? "").Replace("'", "''") + "' ");
                    // The single & and | operators evaluate every operand, with no short-circuit.
                    // A U_NonInv value of "Yes" skips this branch for the goods issue branch. Any
                    // other value, such as "Y", reaches neither branch and falls through to the
                    // validation error.
                    if (CardCode != "" & InvoiceDate != "" & invNum == "" & (UserNonInvct == "" | UserNonInvct == "No"))// insert
                    {
                        // ParseExact throws FormatException for any layout other than eight digits
                        // year-month-day. The outer catch then returns the full exception text.
                        DateTime date = DateTime.ParseExact(InvoiceDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                        oInvoice.DocDate = Convert.ToDateTime(date);
                        oInvoice.CardCode = model.customerCode;
                        oInvoice.Comments = model.remark;
                        oInvoice.UserFields.Fields.Item("U_CreatedBy").Value = "Mobile";
                        // Only an empty string skips the lookup. A null createUser still runs the
                        // query, where ?? turns it into an empty name.
                        if (model.createUser != string.Empty)
                        {
                            string salePersoncode = string.Empty;
                            string cyrirexSeries = string.Empty;
                            // Finds the numbering series that belongs to the employee's user for
                            // object code 13, which is the A/R invoice object, plus the employee's
                            // sales person. Employees are matched by first name, and only the
                            // first returned row is used.
                            oRecordSet.DoQuery("SELECT T1.\"Series\", IFNULL(T0.\"salesPrson\",0) as salesPrson FROM OHEM T0 LEFT JOIN NNM2 T1 ON T1.\"UserSign\" = T0.\"userId\"  WHERE T0.\"firstName\" = '" + (model.createUser ?? "").Replace("'", "''") + "' and T1.\"ObjectCode\" = '13'");
                            if ((oRecordSet.RecordCount > 0))
                            {
                                oRecordSet.MoveFirst();
                                cyrirexSeries = Convert.ToString(oRecordSet.Fields.Item(0).Value.ToString());
                                salePersoncode = Convert.ToString(oRecordSet.Fields.Item(1).Value.ToString());

                                if (cyrirexSeries != string.Empty)
                                {
                                    oInvoice.Series = Convert.ToInt32(cyrirexSeries);
                                }
                                // IFNULL turns a missing sales person into 0. In that case the
                                // invoice keeps its default sales person.
                                if (Convert.ToInt32(salePersoncode) != 0)
                                {
                                    oInvoice.SalesPersonCode = Convert.ToInt32(salePersoncode);
                                }
                            }
                        }

                        string signaturevalue = model.Signature;
                        string signaturepath = string.Empty;
                        // A null Signature also enters this block. FromBase64String then throws,
                        // and the catch clears the path. Any bad base64 or image data therefore
                        // only drops the attachment; it never fails the invoice.
                        if (signaturevalue != string.Empty)
                        {
                            try
                            {

                                byte[] byteBuffer = Convert.FromBase64String(signaturevalue);
                                Image images;
                                using (MemoryStream memoryStream = new MemoryStream(byteBuffer))
                                {
                                    // Copying the image into a new Bitmap lets the memory stream
                                    // be disposed before Save. Saving an image still tied to a
                                    // closed stream could fail.
                                    images = new Bitmap(Image.FromStream(memoryStream));
                                }
                                // The configured attachments folder from OADP is used, after
                                // SingleBackslashes, as a raw prefix for the saved file name.
                                string filePath = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                string att = SingleBackslashes(filePath);
                                signaturepath = att + "Signature_Invoice" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp"; //der einfachheit: bmp hard-coded
                                images.Save(signaturepath, System.Drawing.Imaging.ImageFormat.Bmp);
                            }
                            catch (Exception e)
                            {
                                signaturepath = "";
                            }
                        }
                        // The signature is registered as a separate attachment object. Its new key
                        // links it to the invoice only if Add returns 0. On failure the error text
                        // is read into Test1, and the invoice is posted without an attachment.
                        if (signaturepath != "")
                        {
                            SAPbobsCOM.Attachments2 atts = oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oAttachments2) as SAPbobsCOM.Attachments2;
                            atts.Lines.Add();
                            atts.Lines.FileName = System.IO.Path.GetFileNameWithoutExtension(signaturepath);
                            // Substring(1) removes the leading dot, so ".Bmp" becomes "Bmp", the
                            // form FileExtension expects.
                            atts.Lines.FileExtension = System.IO.Path.GetExtension(signaturepath).Substring(1);
                            atts.Lines.SourcePath = System.IO.Path.GetDirectoryName(signaturepath);
                            atts.Lines.Override = SAPbobsCOM.BoYesNoEnum.tYES;
                            int addresult = -1;
                            addresult = atts.Add();
                            if (addresult == 0)
                            {
                                int docEntryInt = int.Parse(oCompany.GetNewObjectKey());
                                oInvoice.AttachmentEntry = docEntryInt;
                            }
                            else
                            {
                                string Test1 = oCompany.GetLastErrorDescription().ToString();
                            }
                        }
                        // soentrynumber holds the base document's DocEntry, and dorowscount holds
                        // how many rows its line query returned. A sales order number wins when
                        // both soNo and doNo are given.
                        string soentrynumber = string.Empty;
                        string dorowscount = "0";
                        if (model.soNo != "")
                        {
                            oRecordSet.DoQuery("Select T0.\"DocEntry\", T1.\"LineNum\" from ORDR T0 LEFT JOIN RDR1 T1 ON T1.\"DocEntry\" = T0.\"DocEntry\" where  T0.\"DocNum\" = '" + (model.soNo ?? "").Replace("'", "''") + "'");
                            if ((oRecordSet.RecordCount > 0))
                            {
                                oRecordSet.MoveFirst();
                                soentrynumber = Convert.ToString(oRecordSet.Fields.Item(0).Value.ToString());
                                // Because of the LEFT JOIN, a header with no lines still returns
                                // one row. RecordCount is therefore at least 1 when the document
                                // exists.
                                dorowscount = Convert.ToString(oRecordSet.RecordCount);
                            }
                        }
                        else if (model.doNo != "")
                        {
                            oRecordSet.DoQuery("Select T0.\"DocEntry\", T1.\"LineNum\" from ODLN T0 LEFT JOIN DLN1 T1 ON T1.\"DocEntry\" = T0.\"DocEntry\" where  T0.\"DocNum\" = '" + (model.doNo ?? "").Replace("'", "''") + "'");
                            if ((oRecordSet.RecordCount > 0))
                            {
                                oRecordSet.MoveFirst();
                                soentrynumber = Convert.ToString(oRecordSet.Fields.Item(0).Value.ToString());
                                dorowscount = Convert.ToString(oRecordSet.RecordCount);
                            }
                        }
                        // Items are linked to base lines by position, not by item code. For
                        // example, an order with 3 lines and 5 posted items links items 1–3 to the
                        // rows in the order the query returned them. Items 4–5 are posted without
                        // a base document.
                        int basecount = 0;
                        foreach (var item in model.PostingInvoiceDetails)
                        {
                            ItemCode = item.productCode.ToString();
                            Qty = Convert.ToDouble(item.qty);
                            if ((soentrynumber != "" && basecount < Convert.ToInt32(dorowscount)))
                            {
                                if (model.soNo != "")
                                {
                                    // The recordset cursor moves one row for each linked item.
                                    // This works only because oRecordSet is not queried again
                                    // inside this loop.
                                    string rowline = Convert.ToString(oRecordSet.Fields.Item(1).Value.ToString());
                                    oInvoice.Lines.BaseType = (int)SAPbobsCOM.BoObjectTypes.oOrders;
                                    oInvoice.Lines.BaseEntry = Convert.ToInt32(soentrynumber);
                                    oInvoice.Lines.BaseLine = Convert.ToInt32(rowline);
                                    oRecordSet.MoveNext();
                                }
                                else if (model.doNo != "")
                                {
                                    string rowline1 = Convert.ToString(oRecordSet.Fields.Item(1).Value.ToString());
                                    oInvoice.Lines.BaseType = Convert.ToInt32(SAPbobsCOM.BoObjectTypes.oDeliveryNotes);
                                    oInvoice.Lines.BaseEntry = Convert.ToInt32(soentrynumber);
                                    oInvoice.Lines.BaseLine = Convert.ToInt32(rowline1);
                                    oRecordSet.MoveNext();
                                }
                            }
                            oInvoice.Lines.ItemCode = ItemCode;
                            oInvoice.Lines.Quantity = Qty;
                            oInvoice.Lines.UnitPrice = Convert.ToDouble(item.price);
                            oInvoice.Lines.WarehouseCode = item.locationCode.ToString();
                            oInvoice.Lines.DiscountPercent = Convert.ToDouble(item.itemDiscount);
                            oInvoice.Lines.TaxCode = item.taxCode.ToString();
                            oInvoice.Lines.UserFields.Fields.Item("U_Price").Value = item.retailPrice;
                            // Each item's values are set on the current line first. Lines.Add then
                            // moves on to a fresh line for the next item.
                            oInvoice.Lines.Add();
                            basecount++;
                        }
                        // Add returns 0 on success. A non-zero code sends control to the branch
                        // that reads the last DI API error.
                        long RES = oInvoice.Add();
                        if (RES != 0)
                        {
                            InvoiceReturn ior = new InvoiceReturn();
                            string Err1 = oCompany.GetLastErrorDescription().ToString();

                            if ((oCompany.Connected == true))
                            {
                                oCompany.Disconnect();
                            }
                            // Double quotes in the DI API message are replaced by spaces so the
                            // error text carries no quote marks.
                            ior.Error = "Invoice :" + Err1.ToString().Replace('"', ' ').Trim();
                            _responseModel.ResponseData = ior;
                            _responseModel.StatusCode = (int)StatusCodes.Failed;
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;
                        }
                        else
                        {
                            // GetNewObjectKey gives the new invoice's DocEntry. The caller
                            // receives the user-facing DocNum that is looked up from it.
                            string invnum = oCompany.GetNewObjectKey().ToString();
                            string binreq = SingleQueryOrZero("Select \"DocNum\" from OINV where \"DocEntry\"='" + invnum + "'");
                            ioj.DocNum = binreq;
                            // No transaction is started in this method. The commit runs only if
                            // oCompany already has one open.
                            if ((oCompany.InTransaction == true))
                            {
                                oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                            }

                            if ((oCompany.Connected == true))
                            {
                                oCompany.Disconnect();
                            }
                            _responseModel.ResponseData = ioj;
                            _responseModel.StatusCode = (int)StatusCodes.Success;
                            _responseModel.StatusMessage = "Invoice Created Successfully";
                            return _responseModel;
                        }
                    }

                    // This branch is taken only for the exact value "Yes". The goods issue is
                    // dated now, not invoiceDate. The customer code appears only in its comment
                    // text, and no invoice series, signature or base document is used.
                    if (CardCode != "" & InvoiceDate != "" & invNum == "" & UserNonInvct == "Yes")// insert for non Invoice Customers thro Goods Issue
                    {
                        oGoodsIssue.DocDate = DateTime.Now;
                        oGoodsIssue.Comments = model.customerCode + " : Instead of A/R Invoice";
                        foreach (var item in model.PostingInvoiceDetails)
                        {
                            ItemCode = item.productCode.ToString();
                            Qty = Convert.ToDouble(item.qty);
                            oGoodsIssue.Lines.ItemCode = ItemCode;
                            oGoodsIssue.Lines.Quantity = Qty;
                            oGoodsIssue.Lines.UnitPrice = Convert.ToDouble(item.price);
                            oGoodsIssue.Lines.WarehouseCode = item.locationCode;
                            oGoodsIssue.Lines.DiscountPercent = Convert.ToDouble(item.itemDiscount);
                            oGoodsIssue.Lines.TaxCode = item.taxCode.ToString();
                            oGoodsIssue.Lines.Add();
                        }
                        int giResult = -1;
                        giResult = oGoodsIssue.Add();
                        // On success and on failure this branch returns without calling
                        // Disconnect, unlike the invoice branch.
                        if (giResult == 0)
                        {
                            string giEntry = oCompany.GetNewObjectKey().ToString();
                            // The new goods issue's DocEntry is turned into its DocNum in the same
                            // way as for invoices, but from OIGE.
                            string giNum = SingleQueryOrZero("Select \"DocNum\" from OIGE where \"DocEntry\"='" + giEntry + "'");
                            InvoiceReturn gir = new InvoiceReturn();
                            gir.DocNum = giNum;
                            _responseModel.ResponseData = gir;
                            _responseModel.StatusCode = (int)StatusCodes.Success;
                            _responseModel.StatusMessage = "Non Invoice Customer : Goods Issue Created Successfully";
                            return _responseModel;
                        }
                        else
                        {
                            InvoiceReturn gie = new InvoiceReturn();
                            string Err2 = oCompany.GetLastErrorDescription().ToString();
                            // The DI API error is prefixed and its double quotes are replaced,
                            // matching the invoice error format.
                            gie.Error = "Problem in Goods Issue :" + Err2.ToString().Replace('"', ' ').Trim();
                            _responseModel.ResponseData = gie;
                            _responseModel.StatusCode = (int)StatusCodes.Failed;
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;
                        }
                    }
                    // This point is reached when the inputs break the insert rule or U_NonInv
                    // holds a value neither branch accepts. The message covers only the first of
                    // these cases.
                    if ((oCompany.Connected == true))
                    {
                        oCompany.Disconnect();
                    }
                    ioj.Error = "Invoice : Customer code and invoice date are required and invoice number must be empty";
                    _responseModel.ResponseData = ioj;
                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
                catch (Exception ex)
                {
                    if ((oCompany.Connected == true))
                    {
                        oCompany.Disconnect();
                    }
                    // ex.ToString() returns the exception type, message and stack trace to the
                    // caller. This covers date parsing and numeric conversion failures in the item
                    // data.
                    ioj.Error = ex.ToString();
                    _responseModel.ResponseData = ioj;
                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                if ((oCompany.Connected == true))
                {
                    oCompany.Disconnect();
                }
                // When the connection fails, the text from DIAPIConnectCompay is passed back
                // unchanged as the error.
                ioj.Error = oCompResp.ToString();
                _responseModel.ResponseData = ioj;
                _responseModel.StatusCode = (int)StatusCodes.Failed;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }

            return _responseModel;
        }
    }
}
