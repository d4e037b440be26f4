/*
 * Posts a mobile purchase order to the company database through the DI API (SAPbobsCOM), either as
 * a new A/P invoice or as a rewrite of the lines of an existing one. It connects, opens a
 * transaction unless one is already open, and fills a purchase-invoice Documents object from the
 * model. A new invoice can get a signature bitmap saved as an attachment, and cash invoices get an
 * outgoing vendor payment in the same transaction. Every path that builds a result disconnects the
 * company and reports its outcome through the class-level _responseModel. The COM document and
 * recordset are released in the finally block.
 */
using DorvoTor.Models.DomainClasses;
using SAPbobsCOM;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Picks one of two paths from the model: create a new invoice when VendorCode and PODate
        /// are filled and PONo is empty, or update invoice number PONo when it is filled and
        /// POStatus is "O". If neither matches, or the invoice to update is not found, it returns
        /// _responseModel without setting it here.
        /// </summary>
        internal ResponseModel PostingPurchaseOrder_ToAPInvoice(PurchaseOrderHeader model)
        {
            string Conn_status = DIAPIConnectCompay();
            int lRetCode = -1;
            InvoiceReturn _InvoiceReturn = new InvoiceReturn();

            // Success is recognised only by this exact text; any other return value counts as a
            // failure and is reported as the error at the bottom of the method.
            if (Conn_status == "Company Connected Successfully")
            {

                // An open transaction is reused, so the commits and rollbacks below also end work
                // that was begun before this call.
                if (!oCompany.InTransaction)
                {
                    oCompany.StartTransaction();
                }
                Documents oDocument = null;
                oDocument = (Documents)oCompany.GetBusinessObject(BoObjectTypes.oPurchaseInvoices);
                SAPbobsCOM.Recordset oRecordSet = (SAPbobsCOM.Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                try
                {
                    string query = "";
                    string filePath = "";

                    query = "FilePath";
                    filePath = System.Configuration.ConfigurationSettings.AppSettings.Get(query);

                    System.IO.StreamWriter picStream = null;
                    string ProductCode = "";
                    double quantity = 0;
                    string DocNum = "";
                    string VendorCode = model.VendorCode;
                    string Date = model.PODate;
                    string MobilePONo = model.PONo;

                    if (VendorCode != "" && Date != "" && MobilePONo == "")
                    {
                        // PODate must be an eight-digit year-month-day string; any other format
                        // throws FormatException, which the outer catch turns into a rollback and
                        // a Failed response.
                        DateTime CurrentDate = DateTime.ParseExact(Date, "yyyyMMdd", CultureInfo.InvariantCulture);
                        oDocument.DocDate = Convert.ToDateTime(CurrentDate);
                        oDocument.CardCode = VendorCode;
                        oDocument.Comments = model.Remark;
                        oDocument.NumAtCard = model.CustomerRefNo;
                        oDocument.UserFields.Fields.Item("U_CreatedBy").Value = "Mobile";
                        oDocument.UserFields.Fields.Item("U_InvType").Value = model.InvType;

                        string CC = model.CostCenterCodeAndName;
                        string CCVal = "";
                        if (CC != string.Empty)
                        {
                            // Only the text before the first '|' is kept, trimmed: "OUT01 | Main
                            // Outlet" gives "OUT01". A value with no '|' is used whole. The code
                            // is then also set as each line's COGS costing code.
                            CCVal = CC.Split('|')[0].Trim().ToString();
                            oDocument.UserFields.Fields.Item("U_OutletCode").Value = CCVal;
                        }

                        // A null createUser also enters this block, because null is not equal to
                        // string.Empty; the ?? "" in the query turns it into an empty name.
                        if (model.createUser != string.Empty)
                        {
                            string SalesPrson = string.Empty;
                            string EmployeeName = string.Empty;
                            string EmployeeID = string.Empty;

                            // Single quotes are doubled so a first name such as O'Neil stays
                            // inside the SQL literal. IFNULL turns missing sales-person and
                            // employee ids into 0, so the Convert.ToInt32 calls below never see a
                            // null value.
                            oRecordSet.DoQuery("SELECT top 1 T1.\"Series\", IFNULL(T0.\"salesPrson\",0) as \"salesPrson\",IFNULL(T0.\"empID\",0) as \"EmployeeID\" " +
                                            "FROM OHEM T0 LEFT JOIN NNM2 T1 ON T1.\"UserSign\" = T0.\"userId\"  " +
                                            "WHERE T0.\"firstName\" = '" + (model.createUser ?? "").Replace("'", "''") + "' ");

                            if (oRecordSet.RecordCount > 0)
                            {
                                oRecordSet.MoveFirst();
                                EmployeeName = Convert.ToString(oRecordSet.Fields.Item(0).Value);
                                SalesPrson = Convert.ToString(oRecordSet.Fields.Item(1).Value);
                                EmployeeID = Convert.ToString(oRecordSet.Fields.Item(2).Value);
                                // Zero means "not found", so the document keeps its default sales
                                // person and owner unless a real id comes back.
                                if (Convert.ToInt32(SalesPrson) != 0)
                                {
                                    oDocument.SalesPersonCode = Convert.ToInt32(SalesPrson);
                                }
                                if (Convert.ToInt32(EmployeeID) != 0)
                                {
                                    oDocument.DocumentsOwner = Convert.ToInt32(EmployeeID);
                                }
                            }
                        }
                        string SignStr = model.Signature;
                        string fileName = string.Empty;
                        if (SignStr != string.Empty)
                        {
                            try
                            {
                                // Invalid base64 or bytes that are not an image throw here. The
                                // catch below then clears fileName, so the invoice is still
                                // posted, only without an attachment.
                                byte[] bytes = Convert.FromBase64String(SignStr);
                                Image image = null;
                                // The image is copied into a new Bitmap while the stream is open,
                                // because GDI+ images loaded from a stream need that stream for as
                                // long as they are used; the copy survives after the using block
                                // disposes it.
                                using (var ms = new MemoryStream(bytes))
                                {
                                    // Convert Byte[] to Image
                                    image = new Bitmap(Image.FromStream(ms));
                                }
                                string RDIRPathRS = "";
                                // HANA uses IFNULL and quoted identifiers, while SQL Server uses
                                // ISNULL; both read the attachments folder from OADP as an empty
                                // string when it is not set.
                                if (oCompany.DbServerType == SAPbobsCOM.BoDataServerTypes.dst_HANADB)//for HANA
                                {
                                    RDIRPathRS = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                }
                                else// for MSSQL
                                {
                                    RDIRPathRS = SingleQuery("Select ISNULL(AttachPath,'') as AttachPath from OADP");
                                }

                                string AttachmentPath = SingleBackslashes(RDIRPathRS);

                                // The folder text is joined to the name directly, so it needs a
                                // trailing separator. The MMddyyyyHHmmss stamp has one-second
                                // resolution, so two signatures saved in the same second get the
                                // same name.
                                fileName = AttachmentPath + "Signature_Invoice" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";

                                image.Save(@fileName, System.Drawing.Imaging.ImageFormat.Bmp);
                            }
                            catch (Exception ex)
                            {
                                fileName = "";
                            }
                        }
                        if (fileName != "")
                        {
                            Attachments2 oAttachments = this.oCompany.GetBusinessObject(BoObjectTypes.oAttachments2) as Attachments2;
                            oAttachments.Lines.Add();
                            oAttachments.Lines.FileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
                            // GetExtension returns ".Bmp", and Substring(1) drops the dot, because
                            // the attachment line takes the extension without it.
                            oAttachments.Lines.FileExtension = System.IO.Path.GetExtension(fileName).Substring(1);
                            oAttachments.Lines.SourcePath = System.IO.Path.GetDirectoryName(fileName);
                            oAttachments.Lines.Override = BoYesNoEnum.tYES;

                            int attachmentAbsoluteEntry = -1;

                            // When Add returns 0 the attachment entry key is read straight away,
                            // because GetNewObjectKey reports the last object added; the next Add
                            // would overwrite it. On failure the invoice is still posted, only
                            // without an attachment.
                            if (oAttachments.Add() == 0)
                            {
                                attachmentAbsoluteEntry = int.Parse(this.oCompany.GetNewObjectKey());
                                oDocument.AttachmentEntry = attachmentAbsoluteEntry;
                            }
                            else
                            {
                                string Err = this.oCompany.GetLastErrorDescription().ToString();
                            }
                        }
                        //Adding PO items to Invoice
                        foreach (PurchaseOrderDetails _invItem in model.PurchaseOrderDetails)
                        {
                            // The item fields are written to the current line, and Lines.Add()
                            // then moves on to a fresh line for the next detail.
                            ProductCode = _invItem.ProductCode.ToString();
                            quantity = Convert.ToDouble(_invItem.Qty);

                            oDocument.Lines.ItemCode = ProductCode;
                            oDocument.Lines.Quantity = quantity;
                            oDocument.Lines.TaxCode = _invItem.TaxCode.ToString();
                            oDocument.Lines.VatGroup = _invItem.TaxCode.ToString();
                            // The price is taken as gross, after VAT, so the document derives the
                            // net price from the tax code set just above; the update path below
                            // uses UnitPrice instead.
                            oDocument.Lines.PriceAfterVAT = Convert.ToDouble(_invItem.Price);
                            oDocument.Lines.WarehouseCode = _invItem.WarehouseCode.ToString();
                            oDocument.Lines.DiscountPercent = Convert.ToDouble(_invItem.ItemDiscount);
                            oDocument.Lines.COGSCostingCode = CCVal;
                            oDocument.Lines.Add();
                        }
                        // A failed Add disconnects and returns at once. Double quotes in the DI
                        // API error text are turned into spaces so the message is easier to embed.
                        lRetCode = oDocument.Add();
                        if (lRetCode != 0)
                        {
                            _InvoiceReturn = new InvoiceReturn();
                            string Err = oCompany.GetLastErrorDescription().ToString();
                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }
                            _InvoiceReturn.Error = "Purchase Invoice :" + Err.ToString().Replace('"', ' ').Trim();
                            _responseModel.ResponseData = _InvoiceReturn;
                            _responseModel.StatusCode = (int)StatusCodes.Failed;
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;

                        }
                        else
                        {
                            // GetNewObjectKey returns the new invoice's DocEntry, the internal
                            // key. The query below maps it to the user-visible DocNum and the
                            // posted DocTotal.
                            string key = oCompany.GetNewObjectKey().ToString();

                            query = "Select @DocNum@,@DocTotal@ from OPCH where @DocEntry@='" + key + "'";
                            // The '@' placeholders become double quotes, giving quoted
                            // identifiers: "Select @DocNum@" becomes Select "DocNum".
                            query = query.Replace("@", "\"");
                            oRecordSet = (SAPbobsCOM.Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                            oRecordSet.DoQuery(query);
                            string InvoiceNo = "";
                            double amount = 0;
                            if (oRecordSet.RecordCount > 0)
                            {
                                InvoiceNo = Convert.ToString(oRecordSet.Fields.Item(0).Value);
                                amount = Convert.ToDouble(oRecordSet.Fields.Item(1).Value);
                            }

                            // The total is rounded to two decimals and parsed back further down,
                            // so the applied sum and the cash sum use the same rounded figure:
                            // 123.456 gives "123.46", then 123.46.
                            string balance = amount.ToString("0.00");

                            string PayErr = "";


                            // Only "Cash" invoices are paid here; any other InvType, including
                            // null, takes the plain commit branch below.
                            if (model.InvType == "Cash")
                            {
                                Payments oIncPayment;
                                // An outgoing payment of supplier type for the same vendor,
                                // applied to the invoice just added by its DocEntry key, in the
                                // same transaction as the invoice.
                                oIncPayment = (Payments)oCompany.GetBusinessObject(BoObjectTypes.oVendorPayments);
                                oIncPayment.DocType = BoRcptTypes.rSupplier;
                                oIncPayment.CardCode = VendorCode;
                                oIncPayment.DocDate = System.DateTime.Now;
                                oIncPayment.Reference1 = VendorCode;
                                oIncPayment.CounterReference = VendorCode;
                                oIncPayment.DocObjectCode = BoPaymentsObjectType.bopot_OutgoingPayments;
                                oIncPayment.Remarks = "Autopayment for APInvoice";
                                oIncPayment.UserFields.Fields.Item("U_Employee").Value = model.createUser;

                                string CC1 = model.CostCenterCodeAndName;
                                string CCVal1 = "";
                                if (CC1 != string.Empty)
                                {
                                    CCVal1 = CC1.Split('|')[0].Trim().ToString();
                                }

                                oIncPayment.Invoices.InvoiceType = BoRcptInvTypes.it_PurchaseInvoice;
                                oIncPayment.Invoices.DocEntry = Convert.ToInt32(key);
                                oIncPayment.Invoices.SumApplied = Convert.ToDouble(balance);
                                // The same cost-center code that was derived above is used again
                                // as the distribution rule of the applied invoice row.
                                oIncPayment.Invoices.DistributionRule = CCVal1;
                                oIncPayment.Invoices.Add();

                                // for Cash Amount

                                if (amount > 0)
                                {
                                    // The cash G/L account is read from a user field on the
                                    // profit-center record, with single quotes doubled. An unknown
                                    // code leaves cashaccount empty, and the payment Add then
                                    // decides whether that is accepted.
                                    query = "Select ifnull(\"U_CashAcct\",'') from OPRC Where \"PrcCode\" = '"+ CCVal1.Replace("'", "''") + "' ";
                                    oRecordSet.DoQuery(query);
                                    string cashaccount = "";
                                    if (oRecordSet.RecordCount > 0)
                                    {
                                        cashaccount = Convert.ToString(oRecordSet.Fields.Item(0).Value);
                                    }
                                    oIncPayment.CashSum = Convert.ToDouble(balance);
                                    oIncPayment.CashAccount = cashaccount;
                                    oIncPayment.TaxDate = System.DateTime.Now;
                                }

                                int PaylRetCode = -1;
                                PaylRetCode = oIncPayment.Add();
                                if (PaylRetCode != 0)
                                {
                                    InvoiceReturn invoiceReturn = new InvoiceReturn();
                                    PayErr = " Payment Posting Failed due to " + oCompany.GetLastErrorDescription().ToString();
                                    invoiceReturn.Error = "Purchase Invoice creating but" + PayErr;
                                    // The rollback ends the whole transaction, so when it was
                                    // opened at the top of this method the invoice is undone as
                                    // well as the payment. The response is set here and returned
                                    // at the shared return after the cash/non-cash branches.
                                    if (oCompany.InTransaction)
                                    {
                                        oCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                                    }
                                    if (oCompany.Connected)
                                    {
                                        oCompany.Disconnect();
                                    }

                                    _responseModel.ResponseData = invoiceReturn;
                                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                                    _responseModel.StatusMessage = "Purchase Invoice creating but" + PayErr;
                                    
                                }
                                else
                                {
                                    string inKey = oCompany.GetNewObjectKey();

                                    PayErr = " and Payment Posted Successfully";
                                    if (oCompany.InTransaction)
                                    {
                                        // Committing here makes the invoice and its payment
                                        // permanent together. DocNum reports the invoice number,
                                        // not the payment key.
                                        oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                    }

                                    _InvoiceReturn.DocNum = InvoiceNo;

                                    if (oCompany.Connected)
                                    {
                                        oCompany.Disconnect();
                                    }

                                    _responseModel.ResponseData = _InvoiceReturn;
                                    _responseModel.StatusCode = (int)StatusCodes.Successful;
                                    _responseModel.StatusMessage = "Purchase Invoice Created Successfully" + PayErr;
                                }
                            }
                            else
                            {
                                // Non-cash invoices need no payment, so the invoice alone is
                                // committed.
                                if (oCompany.InTransaction)
                                {
                                    oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                }

                                _InvoiceReturn.DocNum = InvoiceNo;
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                               

                                _responseModel.ResponseData = _InvoiceReturn;
                                _responseModel.StatusCode = (int)StatusCodes.Successful;
                                _responseModel.StatusMessage = "Purchase Invoice Created Successfully";
                            }
                            return _responseModel;
                        }
                    }
                    // Update path: PONo holds the invoice DocNum. It is mapped to DocEntry, and
                    // the current number of lines is counted so they can be removed before the new
                    // ones are written.
                    if (MobilePONo != string.Empty && model.POStatus == "O")
                    {
                        query = "Select @DocEntry@ from OPCH where @DocNum@='" + (MobilePONo ?? "").Replace("'", "''") + "'";
                        query = query.Replace("@", "\"");
                        string lifeid = SingleQuery(query);
                        query = "Select Count(*) as @NoOfLine@ from PCH1 T0 where T0.@DocEntry@ = '" + lifeid + "' ";
                        query = query.Replace("@", "\"");
                        string noline = SingleQuery(query);
                        // If no invoice has that DocNum, lifeid is empty and Convert.ToInt32
                        // throws FormatException, which ends in the rollback in the catch below.
                        int DocEntry = Convert.ToInt32(lifeid);

                        if (oDocument.GetByKey(Convert.ToInt32(lifeid)))
                        {
                            DateTime CurrentDate = DateTime.ParseExact(Date, "yyyyMMdd", CultureInfo.InvariantCulture);
                            oDocument.DocDate = Convert.ToDateTime(CurrentDate);
                            oDocument.DocDueDate = Convert.ToDateTime(CurrentDate);
                            oDocument.Comments = model.Remark;
                            // The raw base64 signature text is stored in a user field here,
                            // instead of being saved as a file attachment as on the create path.
                            oDocument.UserFields.Fields.Item("U_Signature").Value = model.Signature;

                            // Lines.Delete removes the current line, so it is called once for each
                            // existing line, noline times in all.
                            for (int i = 0; i < Convert.ToInt32(noline); i++)
                            {
                                oDocument.Lines.Delete();
                            }
                            int i1 = 0;
                            foreach (PurchaseOrderDetails _invItem in model.PurchaseOrderDetails)
                            {
                                ProductCode = _invItem.ProductCode.ToString();
                                quantity = Convert.ToDouble(_invItem.Qty);
                                // Each detail is written at index i1 and Lines.Add() opens the
                                // next line, so the new lines take positions 0, 1, 2 in model
                                // order.
                                oDocument.Lines.SetCurrentLine(i1);
                                oDocument.Lines.ItemCode = ProductCode;
                                oDocument.Lines.Quantity = quantity;
                                oDocument.Lines.UnitPrice = Convert.ToDouble(_invItem.Price);
                                oDocument.Lines.WarehouseCode = _invItem.WarehouseCode.ToString();
                                oDocument.Lines.DiscountPercent = Convert.ToDouble(_invItem.ItemDiscount);
                                oDocument.Lines.Add();
                                i1++;
                            }

                            int DlRetCode = -1;
                            // Update returns 0 on success. On failure the connection is closed and
                            // the DI API message is returned with double quotes blanked out.
                            DlRetCode = oDocument.Update();
                            if (DlRetCode != 0)
                            {
                                InvoiceReturn invoiceReturn = new InvoiceReturn();
                                string Err = oCompany.GetLastErrorDescription().ToString();
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                invoiceReturn.Error = "Update Purchase order :" + Err.ToString().Replace('"', ' ').Trim();
                                _responseModel.ResponseData = invoiceReturn;
                                _responseModel.StatusCode = (int)StatusCodes.Failed;
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;

                            }
                            else
                            {
                                // The reply echoes the DocNum the caller sent, because the update
                                // keeps the same document number.
                                _InvoiceReturn.DocNum = MobilePONo;
                                if (oCompany.InTransaction)
                                {
                                    oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                }
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }

                                _responseModel.ResponseData = _InvoiceReturn;
                                _responseModel.StatusCode = (int)StatusCodes.Successful;
                                _responseModel.StatusMessage = "Purchase Invoice Updated Successfully";

                                return _responseModel;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception thrown in the try, including parse or lookup failures, rolls
                    // back the open transaction and returns the full exception text, stack trace
                    // included, as the error.
                    if (oCompany.InTransaction)
                    {
                        oCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                    }
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    _InvoiceReturn.Error = ex.ToString();
                    _responseModel.ResponseData = _InvoiceReturn;
                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
                finally
                {
                    // The finally block also runs after each return inside the try, so the COM
                    // references are released on every path that passes through the try.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oDocument);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oRecordSet);
                    oDocument = null;
                    oRecordSet = null;
                }
            }
            else
            {
                // Reached when the connect text is not the success message; that text becomes the
                // error returned to the caller.
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
                _InvoiceReturn.Error = Conn_status.ToString();
                _responseModel.ResponseData = _InvoiceReturn;
                _responseModel.StatusCode = (int)StatusCodes.Failed;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;

            }

            // Reached only when the try finishes without returning, for example when neither
            // path's conditions match or GetByKey finds no invoice.
            return _responseModel;
        }
    }
}
