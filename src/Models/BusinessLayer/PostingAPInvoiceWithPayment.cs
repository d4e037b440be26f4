/*
 * Posts a purchase invoice through the SAPbobsCOM business-object API, built from a
 * PurchaseInvoiceHeader, and for "Cash" invoices follows it with an outgoing payment that applies
 * the document total. PostingAPInvoiceWithPayment connects through DIAPIConnectCompay, then picks
 * a path from the header: a new invoice when VendorCode and PODate are set and PONo is empty, or
 * an update of an existing invoice found by PONo as its DocNum when PONo is set and POStatus is
 * "O". Each outcome is written into the shared _responseModel field, with StatusCode 1 for success
 * and 2 for failure, after oCompany is disconnected where it is still connected.
 */
using System;
using System.Configuration;
using DorvoTor.Models.DomainClasses;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Returns the shared _responseModel after filling ResponseData, StatusCode and
        /// StatusMessage; errors are reported through InvoiceReturn.Error rather than thrown, since
        /// the catch below turns any exception into a failure response.
        /// </summary>
        internal ResponseModel PostingAPInvoiceWithPayment(PurchaseInvoiceHeader model)
        {
            // The connect helper reports success only through this exact message text; any other
            // text is treated as a connection error and returned as invReturn.Error by the else
            // branch at the end.
            string strConnETax = DIAPIConnectCompay();
            int result = -1;
            InvoiceReturn invReturn = new InvoiceReturn();
            if (strConnETax == "Company Connected Successfully")
            {
                SAPbobsCOM.Documents oDocument = null;
                // oDocument serves both the add path and the update path, and oDocRs runs the
                // series lookup; both are released in the finally block whatever path is taken.
                oDocument = (SAPbobsCOM.Documents)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oPurchaseInvoices);
                SAPbobsCOM.Recordset oDocRs = (SAPbobsCOM.Recordset)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                try
                {
                    string sPath = "", excelPath = "";
                    sPath = "FilePath";
                    excelPath = ConfigurationSettings.AppSettings.Get(sPath);
                    System.IO.StreamWriter Export = null;
                    string ItemCode = "";
                    double Quantity = 0;
                    string TaxCode = "";
                    string CusCode = model.VendorCode;
                    string PODate = model.PODate;
                    // POType holds PONo, the DocNum of an existing invoice. An empty PONo with a
                    // vendor and date selects the add path; a non-empty PONo with POStatus "O"
                    // selects the update path.
                    string POType = model.PONo;

                    ////Add Invoice
                    if (CusCode != "" && PODate != "" && POType == "")
                    {
                        #region New Purchase Invoice
                        DateTime dt_docDate;
                        // PODate must be exactly yyyyMMdd in the invariant culture; any other
                        // shape throws FormatException, which the outer catch turns into a failure
                        // response.
                        dt_docDate = DateTime.ParseExact(PODate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                        oDocument.DocDate = Convert.ToDateTime(dt_docDate);
                        oDocument.CardCode = CusCode;
                        oDocument.Comments = model.Remark;
                        oDocument.NumAtCard = model.CustomerRefNo;
                        oDocument.UserFields.Fields.Item("U_CreatedBy").Value = "Mobile";
                        // A service-type document takes lines by account code and description
                        // instead of item code, which is why the loop below sets AccountCode and
                        // ItemDescription.
                        oDocument.DocType = SAPbobsCOM.BoDocumentTypes.dDocument_Service;
                        // A null createUser also passes this check; the null-coalescing on the
                        // next line turns it into empty text before it goes into the query.
                        if(model.createUser != string.Empty)
                        {
                            string SeriesCode = string.Empty; string SalesPerson = string.Empty; string SQLQuery_OR = string.Empty;
                            // Single quotes are doubled so the name can sit inside the quoted SQL
                            // literals below.
                            string createUser = (model.createUser ?? string.Empty).Replace("'", "''");
                            // Identifiers are written with @ and swapped for double quotes on the
                            // next line, so T0.@Series@ becomes T0."Series". Each OHEM row whose
                            // firstName matches yields the NNM1 Series linked to the OUSR user
                            // with that USER_CODE (unlocked, not for cancellation, ObjectCode
                            // '18') and the salesPrson, which IFNULL defaults to 0.
                            SQLQuery_OR = "SELECT (SELECT T0.@Series@ FROM NNM1 T0 LEFT OUTER JOIN OUSR T1 ON T1.@Fax@ = T0.@U_UserCode@ WHERE T1.@USER_CODE@ = '" + createUser + "' AND T0.@IsForCncl@ = 'N' AND T0.@ObjectCode@ = '18' AND T0.@Locked@ = 'N') AS @Series@, IFNULL(T0.@salesPrson@, 0) AS @salesPrson@ FROM OHEM T0 WHERE T0.@firstName@ = '" + createUser + "'";
                            SQLQuery_OR = SQLQuery_OR.Replace("@", "\"");
                            oDocRs.DoQuery(SQLQuery_OR);
                            // Only the first returned row is read. An empty Series leaves the
                            // document's default series in place, and a salesPrson of 0 leaves the
                            // sales person unset.
                            if (oDocRs.RecordCount > 0)
                            {
                                oDocRs.MoveFirst();
                                SeriesCode = Convert.ToString(oDocRs.Fields.Item(0).Value);
                                SalesPerson = Convert.ToString(oDocRs.Fields.Item(1).Value);
                                if (SeriesCode != string.Empty)
                                {
                                    oDocument.Series = Convert.ToInt32(SeriesCode);
                                }
                                if (Convert.ToInt32(SalesPerson) != 0)
                                {
                                    oDocument.SalesPersonCode = Convert.ToInt32(SalesPerson);
                                }
                            }
                        }

                        #region signature
                        // When a signature is supplied it is decoded from base64, saved as a BMP
                        // in the attachment folder and linked to the invoice. A null Signature
                        // passes this check, makes FromBase64String throw, and is handled by the
                        // inner catch like any other bad image.
                        string base64Image = model.Signature;
                        string filePath = string.Empty;
                        if (base64Image != string.Empty)
                        {
                            try
                            {
                                byte[] imageBytes = Convert.FromBase64String(base64Image);
                                System.Drawing.Image img;
                                using (var ms = new System.IO.MemoryStream(imageBytes))
                                {
                                    // The image is copied into a new Bitmap while the stream is
                                    // open, so it stays usable after the MemoryStream is disposed
                                    // at the end of the using block.
                                    img = new System.Drawing.Bitmap(System.Drawing.Image.FromStream(ms));
                                }
                                string AttachPath;

                                // Check if the database server is HANA
                                if (oCompany.DbServerType == SAPbobsCOM.BoDataServerTypes.dst_HANADB)
                                {
                                    // HANA needs IFNULL and quoted identifiers; the other branch
                                    // uses ISNULL and bare names for the same OADP lookup.
                                    AttachPath = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                }
                                else
                                {
                                    AttachPath = SingleQuery("Select ISNULL(AttachPath,'') as AttachPath from OADP");
                                }

                                // The file name is appended directly to this folder text with no
                                // separator added, so the stored AttachPath has to end with one.
                                string dir = SingleBackslashes(AttachPath);
                                // The stamp has second resolution, giving names such as
                                // Signature_Invoice followed by 14 digits and .Bmp; two signatures
                                // saved in the same second share a name.
                                filePath = dir + "Signature_Invoice" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";

                                // Save the image
                                img.Save(filePath, System.Drawing.Imaging.ImageFormat.Bmp);
                            }
                            catch (Exception ex)
                            {
                                // Any failure in decoding, the path lookup or saving clears
                                // filePath, so the invoice is still posted, only without an
                                // attachment.
                                filePath = "";
                            }
                        }
                        if (filePath != "")
                        {
                            // The saved path is split into the three attachment fields: the name
                            // without extension, the extension with its leading dot removed by
                            // Substring(1), and the folder.
                            SAPbobsCOM.Attachments2 oAtt = oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oAttachments2) as SAPbobsCOM.Attachments2;
                            oAtt.Lines.Add();

                            oAtt.Lines.FileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
                            oAtt.Lines.FileExtension = System.IO.Path.GetExtension(filePath).Substring(1);
                            oAtt.Lines.SourcePath = System.IO.Path.GetDirectoryName(filePath);

                            // Override set to yes lets a file with the same name already in the
                            // attachment folder be replaced instead of failing the add.
                            oAtt.Lines.Override = SAPbobsCOM.BoYesNoEnum.tYES;
                            var absentryno = -1;

                            // On success the new attachment key is linked to the invoice; on
                            // failure the error text is read but the invoice continues without an
                            // attachment.
                            if (oAtt.Add() == 0)
                            {
                                absentryno = int.Parse(oCompany.GetNewObjectKey());
                                oDocument.AttachmentEntry = absentryno;
                            }
                            else
                            {
                                string Err = oCompany.GetLastErrorDescription().ToString();
                            }
                        }

                        #endregion

                        string TaxVal = string.Empty;
                        string TaxAmt = "0";

                        int j = 0;
                        // Lines starts positioned on its first line, so each detail fills the
                        // current line and Lines.Add then opens the next. PriceAfterVAT makes the
                        // given Price the gross, tax-inclusive price. A null
                        // PurchaseInvoiceDetails throws here and ends in the outer catch.
                        foreach (PurchaseInvoiceDetails item in model.PurchaseInvoiceDetails)
                        {
                            ItemCode = item.ProductCode.ToString();
                            Quantity = Convert.ToDouble(item.Qty);
                            oDocument.Lines.ItemDescription = item.ProductName;
                            oDocument.Lines.AccountCode = item.AccountCode;
                            oDocument.Lines.TaxCode = item.TaxCode.ToString();
                            oDocument.Lines.VatGroup = item.TaxCode.ToString();
                            oDocument.Lines.PriceAfterVAT = Convert.ToDouble(item.Price);
                            oDocument.Lines.Add();
                            j += 1;
                        }
                        // Add returns 0 on success; on failure the last error text, with double
                        // quotes replaced by spaces and trimmed, is returned before any payment is
                        // tried.
                        result = oDocument.Add();
                        if (result != 0)
                        {
                            InvoiceReturn objInvoice = new InvoiceReturn();
                            string strError = oCompany.GetLastErrorDescription().ToString();
                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }
                            objInvoice.Error = "Purchase Invoice :" + strError.ToString().Replace('"', ' ').Trim();
                            _responseModel.ResponseData = objInvoice;
                            _responseModel.StatusCode = 2;
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;
                        }
                        // GetNewObjectKey gives the DocEntry of the invoice just added, so it is
                        // read right after Add. If the OPCH lookup finds no row, DocNum stays
                        // empty and the total stays 0.
                        string NewDocKey = oCompany.GetNewObjectKey().ToString();
                        //Payment Posting
                        string strSQL = "Select @DocNum@,@DocTotal@ from OPCH where @DocEntry@='" + NewDocKey + "'";
                        strSQL = strSQL.Replace("@", "\"");
                        SAPbobsCOM.Recordset oPayRs = (SAPbobsCOM.Recordset)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                        oPayRs.DoQuery(strSQL);
                        string strDocNum = "";
                        double dmlDocTotal = 0.0;
                        if (oPayRs.RecordCount > 0)
                        {
                            strDocNum = Convert.ToString(oPayRs.Fields.Item(0).Value);
                            dmlDocTotal = Convert.ToDouble(oPayRs.Fields.Item(1).Value);
                        }
                        // The total is rounded to two decimals as text, for example 1234.567
                        // becomes "1234.57", and converted back for SumApplied and CashSum so both
                        // use the same rounded amount.
                        string strDocTotal = dmlDocTotal.ToString("0.00");
                        //Payment
                        if (model.InvType == "Cash")
                        {
                            #region MyRegion
                            // For cash invoices an outgoing payment to the same vendor is built
                            // whose single invoice line applies the whole rounded total to the new
                            // invoice's DocEntry.
                            SAPbobsCOM.Payments paymentobj = (SAPbobsCOM.Payments)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oVendorPayments);
                            paymentobj.DocType = SAPbobsCOM.BoRcptTypes.rSupplier;
                            paymentobj.CardCode = CusCode;
                            paymentobj.DocDate = DateTime.Now;
                            paymentobj.Reference1 = CusCode;
                            paymentobj.CounterReference = CusCode;
                            paymentobj.DocObjectCode = SAPbobsCOM.BoPaymentsObjectType.bopot_OutgoingPayments;
                            paymentobj.Remarks = "Autopayment for APInvoice";
                            paymentobj.UserFields.Fields.Item("U_Employee").Value = model.createUser;
                            paymentobj.Invoices.InvoiceType = SAPbobsCOM.BoRcptInvTypes.it_PurchaseInvoice;
                            paymentobj.Invoices.DocEntry = Convert.ToInt32(NewDocKey);
                            paymentobj.Invoices.SumApplied = Convert.ToDouble(strDocTotal);
                            paymentobj.Invoices.Add();

                            // The cash amount and account are only set for a positive total; with
                            // a total of 0 the payment is added with just the invoice line.
                            if (dmlDocTotal > 0)
                            {
                                /// code for find default cash account
                                strSQL = "SELECT Top 1 \"AcctCode\" FROM OACT T0 WHERE T0.\"U_PaymentMode\" <> '' and T0.\"U_PaymentMode\"='Cash'";
                                // Takes the first OACT account whose U_PaymentMode is 'Cash'; if
                                // none exists, CashAccount is set to empty text.
                                oPayRs.DoQuery(strSQL);
                                string strCashAccount = "";
                                if (oPayRs.RecordCount > 0)
                                {
                                    strCashAccount = Convert.ToString(oPayRs.Fields.Item(0).Value);
                                }
                                paymentobj.CashSum = Convert.ToDouble(strDocTotal);
                                paymentobj.CashAccount = strCashAccount;
                                paymentobj.TaxDate = DateTime.Now;
                            }

                            int lRetCode2 = -1;

                            lRetCode2 = paymentobj.Add();

                            // A failed payment does not undo the invoice, which is already added;
                            // the response carries StatusCode 2 with a message saying the invoice
                            // was created, and control reaches the shared return below.
                            if (lRetCode2 != 0)
                            {
                                InvoiceReturn objInvoice = new InvoiceReturn();
                                string strPayError = " Payment Posting Failed due to " + oCompany.GetLastErrorDescription().ToString();
                                objInvoice.Error = "Purchase Invoice creating but" + strPayError;
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                _responseModel.ResponseData = objInvoice;
                                _responseModel.StatusCode = 2;
                                _responseModel.StatusMessage = "Purchase Invoice creating but" + strPayError;

                            }
                            else
                            {
                                string strPayKey = oCompany.GetNewObjectKey();
                                string strPayError = " and Payment Posted Successfully";
                                invReturn.DocNum = strDocNum;
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                _responseModel.ResponseData = invReturn;
                                _responseModel.StatusCode = 1;
                                _responseModel.StatusMessage = "Purchase Invoice Created Successfully" + strPayError;
                            }
                            #endregion
                        }
                        else
                        {
                            // Commits only a transaction already open on oCompany; nothing in this
                            // method begins one.
                            if (oCompany.InTransaction)
                            {
                                oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                            }
                            invReturn.DocNum = strDocNum;
                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }

                            _responseModel.ResponseData = invReturn;
                            _responseModel.StatusCode = 1;
                            _responseModel.StatusMessage = "Purchase Invoice Created Successfully";
                        }
                        // A single return serves the cash success, cash failure and non-cash
                        // outcomes filled in above.
                        return _responseModel;

                        #endregion  

                    }

                    ////Update Invoice
                    if (POType != string.Empty && model.POStatus == "O")
                    {
                        if (POType != string.Empty)
                        {
                            // The PONo is looked up as a DocNum to get the DocEntry, then the
                            // current line count of PCH1 is read for the same entry.
                            string strSQL = "Select @DocEntry@ from OPCH where @DocNum@='" + (POType ?? string.Empty).Replace("'", "''") + "'";
                            strSQL = strSQL.Replace("@", "\"");
                            string POEntry = SingleQuery(strSQL);
                            strSQL = "Select Count(*) as @NoOfLine@ from PCH1 T0 where T0.@DocEntry@ = '" + POEntry + "' ";
                            strSQL = strSQL.Replace("@", "\"");
                            string NoOfLines = SingleQuery(strSQL);
                            // If the lookup yields text that is not a number, Convert.ToInt32
                            // throws and the outer catch returns a failure response.
                            int DocEntry = Convert.ToInt32(POEntry);
                            // If GetByKey finds no document, control falls through to the generic
                            // failure response after this block.
                            if (oDocument.GetByKey(Convert.ToInt32(POEntry)))
                            {
                                /////Update
                                DateTime dt_docDate;
                                dt_docDate = DateTime.ParseExact(PODate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                oDocument.DocDate = Convert.ToDateTime(dt_docDate);
                                oDocument.DocDueDate = Convert.ToDateTime(dt_docDate);
                                oDocument.Comments = model.Remark;
                                // The update path stores the raw Signature text in U_Signature,
                                // unlike the add path, which saves it as an image attachment.
                                oDocument.UserFields.Fields.Item("U_Signature").Value = model.Signature;

                                // Delete is called once per counted line, so a document with 3
                                // lines gets 3 calls; the bound is reconverted from NoOfLines on
                                // each pass.
                                for (int i = 0; i < Convert.ToInt32(NoOfLines); i++)
                                {
                                    oDocument.Lines.Delete();
                                }
                                int lineNum = 0;
                                // Unlike the add path, these lines are filled by item code,
                                // quantity, unit price, warehouse and discount percent, with
                                // SetCurrentLine moving to lineNum before each one is filled.
                                foreach (PurchaseInvoiceDetails item in model.PurchaseInvoiceDetails)
                                {
                                    ItemCode = item.ProductCode.ToString();
                                    Quantity = Convert.ToDouble(item.Qty);
                                    oDocument.Lines.SetCurrentLine(lineNum);
                                    oDocument.Lines.ItemCode = ItemCode;
                                    oDocument.Lines.Quantity = Quantity;
                                    oDocument.Lines.UnitPrice = Convert.ToDouble(item.Price);
                                    oDocument.Lines.WarehouseCode = item.WarehouseCode.ToString();
                                    oDocument.Lines.DiscountPercent = Convert.ToDouble(item.ItemDiscount);
                                    oDocument.Lines.Add();
                                    lineNum++;
                                }
                                int lRetCode = -1;
                                // Update returns 0 on success; on failure the error text is
                                // cleaned of quotes and returned with StatusCode 2.
                                lRetCode = oDocument.Update();
                                if (lRetCode != 0)
                                {
                                    InvoiceReturn objInvoice = new InvoiceReturn();
                                    string strError = oCompany.GetLastErrorDescription().ToString();
                                    if (oCompany.Connected)
                                    {
                                        oCompany.Disconnect();
                                    }
                                    objInvoice.Error = "Update Purchase order :" + strError.ToString().Replace('"', ' ').Trim();
                                    _responseModel.ResponseData = objInvoice;
                                    _responseModel.StatusCode = 2;
                                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                    return _responseModel;
                                }
                                // The DocNum returned is the PONo that was passed in, not a value
                                // read back from the document.
                                invReturn.DocNum = POType;
                                if (oCompany.InTransaction)
                                {
                                    oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                                }
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                _responseModel.ResponseData = invReturn;
                                _responseModel.StatusCode = 1;
                                _responseModel.StatusMessage = "Purchase Invoice Updated Successfully";
                                return _responseModel;
                            }

                        }

                    }
                    // Reached when neither path's conditions match, or when the update path cannot
                    // load the document; it returns StatusCode 2 with an empty invReturn.
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    _responseModel.ResponseData = invReturn;
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
                catch (Exception ex)
                {
                    // Any exception rolls back a transaction that is still open, disconnects, and
                    // returns the full exception text in invReturn.Error.
                    if (oCompany.InTransaction)
                    {
                        oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                    }
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    invReturn.Error = ex.ToString();
                    _responseModel.ResponseData = invReturn;
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
                finally
                {
                    // The finally block runs after each return in the try and catch blocks, so
                    // these two COM objects are released on every path that got past the
                    // connection check.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oDocument);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oDocRs);
                    oDocument = null;
                    oDocRs = null;
                }
            }
            else
            {
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }

                // The connection message itself becomes the error text, so the caller sees why the
                // connection failed.
                invReturn.Error = strConnETax.ToString();
                _responseModel.ResponseData = invReturn;
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
            return _responseModel;
        }
    }
}
