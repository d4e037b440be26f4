/*
 * Posts customer receipts to SAP Business One as incoming payments through the DI API, and builds
 * SQL queries for stock levels and delivery documents. The payment method validates the request
 * and fills the payment header and user fields. It can store a Base64 signature as a bitmap
 * attachment, then applies each receipt line to an invoice or a credit note while keeping a
 * running total. That total becomes the cheque, cash or bank-transfer amount before Add posts the
 * document. Lookups choose HANA or other SQL syntax from oCompany.DbServerType, while the stock
 * and delivery queries use HANA syntax only. Every method reports through the shared
 * _responseModel, and the query methods also use the shared _stringBuilder and sqlDataAccessLayer.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Globalization;
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.LogTracker;
using DorvoTor.Models.SqlConnections;
using System.Drawing;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Returns _responseModel with the new receipt's DocNum on success, or an error text on
        /// failure. The receipt date is always the current day.
        /// </summary>
        internal ResponseModel PostingIncomingPayment_old1(IncomingPayment model)
        {
            // Only the exact text "Company Connected Successfully" counts as connected. Any other
            // returned text becomes the error in the last else branch.
            var connectJson = DIAPIConnectCompay();
            int output;
            IncomingPaymentReturn jSonList = new IncomingPaymentReturn();

            if (connectJson == "Company Connected Successfully")
            {
                try
                {
                    try
                    {
                        // write_log calls throughout are wrapped so a failing trace never
                        // interrupts posting.
                        write_log("DB Connected");
                    }
                    catch (Exception)
                    { }

                    var cardType = "";
                    double invTotal = 0.0;
                    string cardCodeSP = "";
                    string customerCode = model.CustomerCode;

                    try
                    {
                        write_log("Bind Receipt date as Current date");
                    }
                    catch (Exception)
                    { }

                    DateTime transDate;
                    transDate = DateTime.Now;

                    // Formatting to yyyyMMdd and parsing it back below drops the time of day, so
                    // DocDate is today at midnight.
                    var postingDate = transDate.ToString("yyyyMMdd");
                    var refNo = model.RefNo;
                    var remark = model.Remark;
                    // Customer code and reference number must both be non-empty. Otherwise the
                    // request ends at the "should not be empty" error.
                    if (customerCode != "" & postingDate != string.Empty & refNo !="")
                    {
                        try
                        {
                            write_log("Add mode. Before Create Object");
                        }
                        catch (Exception)
                        { }

                        var paymentCreate = (SAPbobsCOM.Payments)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oIncomingPayments);

                        DateTime parsedDate = DateTime.ParseExact(postingDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                        // rCustomer ties the payment to a business partner, so CardCode must be a
                        // customer code.
                        paymentCreate.DocType = SAPbobsCOM.BoRcptTypes.rCustomer;
                        paymentCreate.CardCode = model.CustomerCode;
                        paymentCreate.DocDate = Convert.ToDateTime(parsedDate);
                        paymentCreate.CounterReference = "Mobile";
                        try
                        {
                            write_log("Bind JournalRemarks");
                        }
                        catch (Exception)
                        { }

                        // JournalRemarks uses the customer name from the request, not a name
                        // looked up in the database.
                        paymentCreate.JournalRemarks = "Receipt - " + model.CustomerName;
                        paymentCreate.Remarks = remark;

                        string paymentType = string.Empty;
                        // A null BankPaymentType is mapped to "" so the ToString check below can't
                        // throw. The U_PaymentType field is only written when a value was
                        // supplied.
                        if (model.BankPaymentType == null)
                        {
                            paymentType = "";
                        }
                        else
                        {
                            paymentType = model.BankPaymentType;
                        }

                        try
                        {
                            write_log("Bind U_PaymentType");
                        }
                        catch (Exception)
                        { }

                        if (paymentType.ToString() != "")
                        {
                            paymentCreate.UserFields.Fields.Item("U_PaymentType").Value = paymentType;
                        }

                        try
                        {
                            write_log("Bind U_Employee");
                        }
                        catch (Exception)
                        { }

                        // U_Employee is always written, even when CreateUser is null or empty.
                        paymentCreate.UserFields.Fields.Item("U_Employee").Value = model.CreateUser;

                        string paymode = string.Empty;
                        if (model.Paymode == null)
                        {
                            paymode = "";
                        }
                        else
                        {
                            paymode = model.Paymode;
                        }

                        try
                        {
                            write_log("Bind U_Paymode");
                        }
                        catch (Exception)
                        { }

                        // U_PayMode is only set for a non-empty Paymode. The same Paymode value
                        // later decides between cheque, cash and bank transfer.
                        if (paymode.ToString() != "")
                        {
                            paymentCreate.UserFields.Fields.Item("U_PayMode").Value = paymode;
                        }

                        string imgString = model.Signature;

                        string savePath = string.Empty;

                        // A null Signature passes this check, but Convert.FromBase64String then
                        // throws, and the catch below leaves savePath empty. Null or invalid
                        // Base64 therefore means the payment is posted without an attachment
                        // rather than failing.
                        if (imgString != string.Empty)
                        {
                            try
                            {
                                byte[] imgByteArray = Convert.FromBase64String(imgString);
                                Image image;
                                using (MemoryStream ms = new MemoryStream(imgByteArray))
                                {
                                    // The image is copied into a new Bitmap because an image from
                                    // Image.FromStream needs its stream kept open, and the
                                    // MemoryStream is disposed at the end of the using block.
                                    image = new Bitmap(Image.FromStream(ms));
                                }
                                var imagePath = "";
                                // The attachment folder comes from OADP.AttachPath. HANA needs
                                // IFNULL with quoted identifiers, while the other server type uses
                                // ISNULL.
                                if (oCompany.DbServerType == SAPbobsCOM.BoDataServerTypes.dst_HANADB)
                                {
                                    imagePath = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                }
                                else
                                {
                                    imagePath = SingleQuery("Select ISNULL(AttachPath,'') as AttachPath from OADP");
                                }

                                var pathToSave = SingleBackslashes(imagePath);
                                // The file name is appended directly to the folder path, so
                                // AttachPath must end with a separator. The seconds-resolution
                                // stamp makes two signatures in the same second share a name.
                                string filenamewPath = pathToSave + @"Signature_Receipt" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                image.Save(filenamewPath, System.Drawing.Imaging.ImageFormat.Bmp);
                                savePath = filenamewPath;
                            }
                            catch (Exception)
                            {
                                savePath = "";
                            }
                        }

                        if (savePath != "")
                        {
                            // Attachments2 takes the file as directory, bare name and extension.
                            // Substring(1) drops the leading dot, turning ".Bmp" into "Bmp".
                            // Override allows an existing file of the same name to be replaced.
                            SAPbobsCOM.Attachments2 attachment = oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oAttachments2) as SAPbobsCOM.Attachments2;
                            attachment.Lines.Add();
                            attachment.Lines.FileName = Path.GetFileNameWithoutExtension(savePath);
                            attachment.Lines.FileExtension = Path.GetExtension(savePath).Substring(1);
                            attachment.Lines.SourcePath = Path.GetDirectoryName(savePath);
                            attachment.Lines.Override = SAPbobsCOM.BoYesNoEnum.tYES;
                            int AttEntry = -1; //new Attachment entry (if Attachments2 Exist)
                            // On success GetNewObjectKey returns the new attachment's key, which
                            // links it to the payment. On failure the error text is read and the
                            // payment goes ahead without an attachment.
                            if (attachment.Add() == 0)
                            {
                                AttEntry = int.Parse(oCompany.GetNewObjectKey());
                                paymentCreate.AttachmentEntry = AttEntry;
                            }
                            else
                            {
                                var err = oCompany.GetLastErrorDescription().ToString();

                            }
                        }

                        // sumPaidAmount collects the amount applied across all lines and later
                        // becomes the cheque, cash or transfer total. Credit-note lines add
                        // negative amounts and lower it.
                        int lineCount = 0;
                        double sumPaidAmount = 0.0;
                        bool ExcessPayment = false;
                        foreach (ReceiptsDetail itemReceiptsDetail in model.ReceiptsDetail)
                        {
                            try
                            {
                                write_log("Entering Receipt Details");
                            }
                            catch (Exception)
                            { }
                            // Lines with an empty Paidamount are skipped entirely, and so are
                            // lines whose paymentType is neither "INV" nor "SR".
                            if (itemReceiptsDetail.Paidamount !="")
                            {
                                // The excess is added to the first line that has an amount, and
                                // only once. For example, ExcessPaidAmount 20 and a first line of
                                // "100" give "120" for that line only.
                                if (model.ExcessPaidAmount > 0 && !(ExcessPayment))
                                {
                                    itemReceiptsDetail.Paidamount = (Convert.ToDouble(itemReceiptsDetail.Paidamount) + Convert.ToDouble(model.ExcessPaidAmount)).ToString();
                                    ExcessPayment = true;
                                }

                                if (itemReceiptsDetail.paymentType == "INV")
                                {
                                    paymentCreate.Invoices.InvoiceType = SAPbobsCOM.BoRcptInvTypes.it_Invoice;
                                    var checkCardCode = "";
                                    if (oCompany.DbServerType == SAPbobsCOM.BoDataServerTypes.dst_HANADB)
                                    {
                                        // The request carries the invoice DocNum, and the payment
                                        // line needs its DocEntry. The @ characters are turned
                                        // into double quotes to form HANA identifiers.
                                        var InvEntry = "Select @DocEntry@ from OINV where @DocNum@ = '" + EscapeSqlValue(Convert.ToString(itemReceiptsDetail.InvoiceNo)) + "'";
                                        InvEntry = InvEntry.Replace("@", "\"");
                                        try
                                        {
                                            write_log("Query Execution about get invoice docentry : " + InvEntry);
                                        }
                                        catch (Exception)
                                        { }
                                        checkCardCode = SingleQuery(InvEntry);
                                    }
                                    else
                                    {
                                        checkCardCode = SingleQuery("Select DocEntry from OINV where DocNum = '" + EscapeSqlValue(Convert.ToString(itemReceiptsDetail.InvoiceNo)) + "'");
                                    }
                                    paymentCreate.Invoices.DocEntry = Convert.ToInt32(checkCardCode);
                                    // The discount is checked for emptiness before it is defaulted
                                    // to "0" below, so an empty discount leaves TotalDiscount
                                    // unset.
                                    if (itemReceiptsDetail.DiscountAmount != "")
                                    {
                                        paymentCreate.Invoices.TotalDiscount = Convert.ToDouble(itemReceiptsDetail.DiscountAmount);
                                    }

                                    var jsonData = "";
                                    if (oCompany.DbServerType == SAPbobsCOM.BoDataServerTypes.dst_HANADB)
                                    {
                                        // The open balance is DocTotal minus PaidToDate of the
                                        // same invoice.
                                        var queryConvert = "Select @DocTotal@ - @PaidToDate@ from OINV where @DocEntry@ = '" + checkCardCode + "'";
                                        queryConvert = queryConvert.Replace("@", "\"");
                                        jsonData = SingleQuery(queryConvert);
                                    }
                                    else
                                    {
                                        jsonData = SingleQuery("Select DocTotal - PaidToDate from OINV where DocEntry = '" + checkCardCode + "'");
                                    }
                                    double receivedamt = Convert.ToDouble(itemReceiptsDetail.Paidamount);

                                    // Only the comparison uses the balance rounded to 2 decimals.
                                    // SumApplied below uses the unrounded value.
                                    decimal invDocTotal = decimal.Round(Convert.ToDecimal(jsonData), 2);
                                    if (itemReceiptsDetail.DiscountAmount == "") { itemReceiptsDetail.DiscountAmount = "0"; }
                                    double balanceAmt = Convert.ToDouble(invDocTotal) - Convert.ToDouble(itemReceiptsDetail.DiscountAmount);
                                    // A line that exactly settles the open amount applies that
                                    // amount. For example, DocTotal 500, PaidToDate 200 and
                                    // discount 10 give a balance of 290. A Paidamount of 290
                                    // applies 290, while 100 applies just 100. The equality is
                                    // exact on doubles.
                                    if (balanceAmt == receivedamt)
                                    {
                                        paymentCreate.Invoices.SumApplied = (Convert.ToDouble(jsonData) - Convert.ToDouble(itemReceiptsDetail.DiscountAmount));
                                        sumPaidAmount = sumPaidAmount + Convert.ToDouble(jsonData) - Convert.ToDouble(itemReceiptsDetail.DiscountAmount);
                                    }
                                    else
                                    {
                                        paymentCreate.Invoices.SumApplied = Convert.ToDouble(itemReceiptsDetail.Paidamount);
                                        sumPaidAmount += Convert.ToDouble(itemReceiptsDetail.Paidamount);
                                    }
                                    // Add moves the Invoices collection to a new line so the next
                                    // receipt line fills fresh fields.
                                    paymentCreate.Invoices.Add();

                                }
                                else if (itemReceiptsDetail.paymentType == "SR")
                                {
                                    // Credit notes are applied with the same steps as invoices,
                                    // but their open balance is negated.
                                    paymentCreate.Invoices.InvoiceType = SAPbobsCOM.BoRcptInvTypes.it_CredItnote;
                                    var checkCardCode = "";
                                    if (oCompany.DbServerType == SAPbobsCOM.BoDataServerTypes.dst_HANADB)
                                    {
                                        var orinEntry = "Select @DocEntry@ from ORIN where @DocNum@ = '" + EscapeSqlValue(Convert.ToString(itemReceiptsDetail.InvoiceNo)) + "'";
                                        orinEntry = orinEntry.Replace("@", "\"");
                                        checkCardCode = SingleQuery(orinEntry);
                                    }
                                    else
                                    {
                                        checkCardCode = SingleQuery("Select DocEntry from ORIN where DocNum = '" + EscapeSqlValue(Convert.ToString(itemReceiptsDetail.InvoiceNo)) + "'");
                                    }
                                    paymentCreate.Invoices.DocEntry = Convert.ToInt32(checkCardCode);
                                    if (itemReceiptsDetail.DiscountAmount != "")
                                    {
                                        paymentCreate.Invoices.TotalDiscount = Convert.ToDouble(itemReceiptsDetail.DiscountAmount);
                                    }
                                    var jsonData = "";
                                    if (oCompany.DbServerType == SAPbobsCOM.BoDataServerTypes.dst_HANADB)
                                    {
                                        // Multiplying by -1 makes a credit note's open amount
                                        // negative. For example, DocTotal 80 and PaidToDate 30
                                        // give -50, so a matching Paidamount of "-50" applies -50
                                        // and lowers sumPaidAmount by 50.
                                        var queryConvert = "Select -1 *(@DocTotal@ - @PaidToDate@) from ORIN where @DocEntry@ = '" + checkCardCode + "'";
                                        queryConvert = queryConvert.Replace("@", "\"");
                                        jsonData = SingleQuery(queryConvert);
                                    }
                                    else
                                    {
                                        jsonData = SingleQuery("Select -1 *(DocTotal - PaidToDate) from ORIN where DocEntry = '" + checkCardCode + "'");
                                    }
                                    double receivedamt = Convert.ToDouble(itemReceiptsDetail.Paidamount);

                                    decimal invDocTotal = decimal.Round(Convert.ToDecimal(jsonData), 2);
                                    if (itemReceiptsDetail.DiscountAmount == "") { itemReceiptsDetail.DiscountAmount = "0"; }
                                    double balanceAmt = Convert.ToDouble(invDocTotal) - Convert.ToDouble(itemReceiptsDetail.DiscountAmount);
                                    if (balanceAmt == receivedamt)
                                    {
                                        paymentCreate.Invoices.SumApplied = (Convert.ToDouble(jsonData) - Convert.ToDouble(itemReceiptsDetail.DiscountAmount));
                                        sumPaidAmount = sumPaidAmount + Convert.ToDouble(jsonData) - Convert.ToDouble(itemReceiptsDetail.DiscountAmount);
                                    }
                                    else
                                    {
                                        paymentCreate.Invoices.SumApplied = Convert.ToDouble(itemReceiptsDetail.Paidamount);
                                        sumPaidAmount += Convert.ToDouble(itemReceiptsDetail.Paidamount);
                                    }
                                    paymentCreate.Invoices.Add();

                                }
                            }
                        }

                        // Paymode chooses the means of payment. Exactly "Cheque" or "Cash" are
                        // matched, and any other value, including null or empty, is posted as a
                        // bank transfer.
                        if (model.Paymode == "Cheque")
                        {
                            // ChequeDateString must be in yyyyMMdd form. Any other form makes
                            // ParseExact throw, and the outer catch reports the exception.
                            DateTime parsedChequeDate = DateTime.ParseExact(model.ChequeDateString, "yyyyMMdd", CultureInfo.InvariantCulture);
                            paymentCreate.Checks.DueDate = Convert.ToDateTime(parsedChequeDate);
                            paymentCreate.Checks.CheckSum = sumPaidAmount;
                            // CountryCode is fixed to "SG" and is only set together with a bank
                            // code.
                            if (model.BankCode != "")
                            {
                                paymentCreate.Checks.CountryCode = "SG";
                                paymentCreate.Checks.BankCode = model.BankCode;
                            }
                            paymentCreate.Checks.AccounttNum = model.AccountNo;
                            if (model.ChequeNo != string.Empty)
                            {
                                // A non-empty ChequeNo must parse as an integer, or
                                // Convert.ToInt32 throws into the outer catch.
                                paymentCreate.Checks.CheckNumber = Convert.ToInt32(model.ChequeNo);
                            }
                            string PayAcctCode = "";
                            if (oCompany.DbServerType == SAPbobsCOM.BoDataServerTypes.dst_HANADB)
                            {
                                // The cheque account is the first OACT account whose U_PaymentMode
                                // is 'Cheque'. When none is found, CheckAccount is left unset.
                                PayAcctCode = SingleQuery("SELECT Top 1 \"AcctCode\" FROM OACT T0 WHERE T0.\"U_PaymentMode\" <> '' and T0.\"U_PaymentMode\" = 'Cheque'");
                            }
                            else
                            {
                                PayAcctCode = SingleQuery("SELECT Top 1 AcctCode FROM OACT T0 WHERE T0.[U_PaymentMode] <> '' and T0.[U_PaymentMode] = 'Cheque'");
                            }

                            if (PayAcctCode != string.Empty)
                            {
                                paymentCreate.Checks.CheckAccount = PayAcctCode;
                            }
                        }
                        else if (model.Paymode == "Cash")
                        {
                            paymentCreate.CashSum = sumPaidAmount;
                            // Cash receipts take the current date and time as their tax date. The
                            // other means of payment leave TaxDate unset.
                            paymentCreate.TaxDate = DateTime.Now;

                            string PayAcctCode = "";
                            if (oCompany.DbServerType == SAPbobsCOM.BoDataServerTypes.dst_HANADB)
                            {
                                // The cash account is the first OACT account tagged 'Cash' in
                                // U_PaymentMode.
                                PayAcctCode = SingleQuery("SELECT Top 1 \"AcctCode\" FROM OACT T0 WHERE T0.\"U_PaymentMode\" <> '' and T0.\"U_PaymentMode\" = 'Cash'");
                            }
                            else
                            {
                                PayAcctCode = SingleQuery("SELECT Top 1 AcctCode FROM OACT T0 WHERE T0.[U_PaymentMode] <> '' and T0.[U_PaymentMode] = 'Cash'");
                            }

                            if (PayAcctCode != string.Empty)
                            {
                                paymentCreate.CashAccount = PayAcctCode;
                            }
                        }
                        else
                        {
                            // BankTransferDate must be yyyyMMdd, otherwise ParseExact throws into
                            // the outer catch.
                            DateTime parsedChequeDate = DateTime.ParseExact(model.BankTransferDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                            paymentCreate.TransferDate = parsedChequeDate;
                            paymentCreate.TransferSum = sumPaidAmount;

                            string PayAcctCode = "";
                            if (oCompany.DbServerType == SAPbobsCOM.BoDataServerTypes.dst_HANADB)
                            {
                                // The transfer account is the first OACT account tagged
                                // 'BankTransfer' in U_PaymentMode.
                                PayAcctCode = SingleQuery("SELECT Top 1 \"AcctCode\" FROM OACT T0 WHERE T0.\"U_PaymentMode\" <> '' and T0.\"U_PaymentMode\" = 'BankTransfer'");
                            }
                            else
                            {
                                PayAcctCode = SingleQuery("SELECT Top 1 AcctCode FROM OACT T0 WHERE T0.[U_PaymentMode] <> '' and T0.[U_PaymentMode] = 'BankTransfer'");
                            }

                            if (PayAcctCode != string.Empty)
                            {
                                paymentCreate.TransferAccount = PayAcctCode;
                            }
                        }

                        // Add returns 0 when the payment is posted. Any other value is an error
                        // code, and its text comes from GetLastErrorDescription.
                        output = paymentCreate.Add();
                        String errMsg;
                        if (output != 0)
                        {
                            errMsg = oCompany.GetLastErrorDescription().ToString();
                            if (oCompany.Connected) { oCompany.Disconnect(); }
                            jSonList.Error = "Incoming Payment:" + errMsg.ToString().Replace('"', ' ').Trim();
                            // Image and Signature are cleared before the model is written to the
                            // error log, so the Base64 payloads stay out of the log.
                            model.Image = "";
                            model.Signature = "";

                            ErrorLog.WriteLog("The Error is : " + jSonList.ToString() + System.Environment.NewLine + "RequestData : " + model?.ToString());
                            _responseModel.ResponseData = jSonList;
                            _responseModel.StatusCode = (int)DorvoTor.Models.DomainClasses.StatusCodes.Failed;
                            _responseModel.StatusMessage = DomainClasses.StatusCodes.Failed.ToString();
                            return _responseModel;
                        }
                        else
                        {
                            // GetNewObjectKey gives the DocEntry of the new payment. ORCT is then
                            // queried for its DocNum, which is the number returned to the caller.
                            var transId = oCompany.GetNewObjectKey().ToString();
                            string AbsEntryValue = "";
                            if (oCompany.DbServerType == SAPbobsCOM.BoDataServerTypes.dst_HANADB)
                            {
                                var queryAbsValue = "Select @DocNum@ from ORCT where @DocEntry@ = '" + transId + "'";
                                queryAbsValue = queryAbsValue.Replace("@", "\"");
                                AbsEntryValue = SingleQueryOrZero(queryAbsValue);
                            }
                            else
                            {
                                AbsEntryValue = SingleQueryOrZero("Select \"DocNum\" from ORCT where \"DocEntry\" = '" + transId + "'");
                            }
                            jSonList.DocNum = AbsEntryValue;
                            if (oCompany.Connected) { oCompany.Disconnect(); }
                            _responseModel.ResponseData = jSonList;
                            // Success uses the Successed status, while CancellationDocument uses
                            // Success.
                            _responseModel.StatusCode = (int)DorvoTor.Models.DomainClasses.StatusCodes.Successed;
                            _responseModel.StatusMessage = "Receipt / Incoming payment saved successfully";
                            return _responseModel;

                        }

                    }
                    else
                    {
                        // No DI API call has been made on this path. The response falls through to
                        // the final return with this validation error.
                        jSonList.Error = "Customer code, Receipt Date and Reference No should not be empty";
                        _responseModel.ResponseData = jSonList;
                        _responseModel.StatusCode = (int)DorvoTor.Models.DomainClasses.StatusCodes.Failed;
                        _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    }
                }
                catch (Exception ex)
                {
                    // ex.ToString() includes the stack trace in the error returned to the caller.
                    if (oCompany.Connected) { oCompany.Disconnect(); }
                    jSonList.Error = ex.ToString();
                    model.Image = "";
                    model.Signature = "";
                    ErrorLog.WriteLog("The Error is : " + jSonList.ToString() + System.Environment.NewLine + "RequestData : " + model?.ToString());
                    _responseModel.ResponseData = jSonList;
                    _responseModel.StatusCode = (int)DorvoTor.Models.DomainClasses.StatusCodes.Failed;
                    _responseModel.StatusMessage = DomainClasses.StatusCodes.Failed.ToString();
                }
            }
            else
            {
                if (oCompany.Connected) { oCompany.Disconnect(); }
                // connectJson holds the failure text from DIAPIConnectCompay.
                jSonList.Error = connectJson.ToString();
                model.Image = "";
                model.Signature = "";
                ErrorLog.WriteLog("The Error is : " + jSonList.ToString() + System.Environment.NewLine + "RequestData : " + model?.ToString());
                _responseModel.ResponseData = jSonList;
                _responseModel.StatusCode = (int)DorvoTor.Models.DomainClasses.StatusCodes.Failed;
                _responseModel.StatusMessage = DomainClasses.StatusCodes.Failed.ToString();
                return _responseModel;
            }

            return _responseModel;
        }

        #region Stock

        /// <summary>
        /// Returns one row per item, warehouse, batch and price-list-2 row, with tax data,
        /// quantities, batch dates and audit fields. Items without a price-list-2 row are excluded
        /// by the WHERE filter.
        /// </summary>
        public ResponseModel GetStockDetails()
        {
            try
            {
                _responseModel = new ResponseModel();
                var query = "";

                // StockInHand is OnHand minus IsCommited, and AvailableQty is OnOrder minus
                // IsCommited plus OnHand. For example, OnHand 100, IsCommited 30 and OnOrder 20
                // give StockInHand 70 and AvailableQty 90. Create and update dates are cast to
                // text and have their dashes removed. Missing expiry or manufacture dates show
                // today's date in DD/MM/YYYY form. havTax is 'Y' whenever a sales VAT group is
                // set.
                _stringBuilder.Append("SELECT T0.\"ItemCode\" as ProductCode, " +
                    " T0.\"ItemName\" as ProductName, " +
                    " T1.\"WhsCode\" as Warehouse, " +
                    " T0.\"InvntryUom\" as UoMName, " + 
                    " IFNULL((Case when T0.\"VatGourpSa\" = 'IN' then 'I' when T0.\"VatGourpSa\" = 'EX' then 'E' when T0.\"VatGourpSa\" = 'ZR' then 'Z' end),'') as TaxType, " + 
                    " (Case when  IFNULL(T0.\"VatGourpSa\",'') = '' then 'N' else 'Y' end) as havTax, " +
                    " T0.\"VatGourpSa\" as TaxCode, " +
                    " (T1.\"OnHand\" - T1.\"IsCommited\") as StockInHand, " +
                    " T1.\"IsCommited\" as SOQty, " +
                    " T1.\"OnOrder\" as POQty, " +
                    " ((T1.\"OnOrder\" - T1.\"IsCommited\") + T1.\"OnHand\") as AvailableQty," +
                    " IFNULL(T5.\"Rate\",0.00) as TaxRate, " +
                    " T0.\"CodeBars\" as BarCode, " +
                    " T0.\"frozenFor\" as IsActive, " +
                    " T0.\"UserSign\" as CreateUser, " +
                    " REPLACE(CAST(T0.\"CreateDate\" AS char(10)), '-', '') as CreateDate, " +
                    " REPLACE(CAST(T0.\"UpdateDate\" AS char(10)), '-', '') as ModifyDate, " +
                    " T0.\"ValidComm\" as Remarks," +
                    "(case when T0.\"ManBtchNum\" = 'Y' then 'Yes' when T0.\"ManSerNum\" = 'Y' then 'Yes' else 'None' end) ManageBatchOrSerial," +
                    "T0.\"ManBtchNum\" as ManageBatchNumber, "  +
                    "T0.\"ManSerNum\" as ManageSerialNumber,"+
                    "T2.\"DistNumber\" as BatchNumber, " +
                    "REPLACE(TO_VARCHAR(IFNULL(T2.\"ExpDate\", CURRENT_DATE), 'DD/MM/YYYY'), '-', '')  as ExpiryDate, " +
                    "REPLACE(TO_VARCHAR(IFNULL(T2.\"MnfDate\", CURRENT_DATE), 'DD/MM/YYYY'), '-', '') as ManufactureDate " +
                    "FROM OITM T0 " +
                    "Left JOIN OITW T1 ON T0.\"ItemCode\" = T1.\"ItemCode\" Left JOIN OBTN T2 ON T0.\"ItemCode\" = T2.\"ItemCode\" "+
                    "LEFT JOIN ITM1 T3 ON T3.\"ItemCode\" = T0.\"ItemCode\" LEFT JOIN OPLN T4 ON T3.\"PriceList\" = T4.\"ListNum\" LEFT JOIN OVTG T5 ON T5.\"Code\" = T0.\"VatGourpSa\" "+
                    "LEFT JOIN OUOM T6 ON T6.\"UomName\" = T0.\"InvntryUom\"  " +
                    "WHERE T3.\"PriceList\" = '2' ");

                sqlDataAccessLayer = new DorvoTor.Models.SqlConnections.SqlConnectionData();
                // Because the text is appended, whatever the shared _stringBuilder already holds
                // becomes part of the query.
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            // The result is labelled "StockDetails".
            return sqlDataAccessLayer.responseData("StockDetails");
        }
        #endregion

        #region Delivery Order
        /// <summary>
        /// Lists delivery documents that are not cancelled, newest DocEntry first, narrowed by
        /// optional customer, date range, sales employee and status filters. Each filter is an SQL
        /// fragment that stays empty when its input is empty.
        /// </summary>
        public ResponseModel DeliveryList(DeliveryOrderList model)
        {

            try
            {
                _responseModel = new ResponseModel();
                var query = "";
                var saleCodeQuery = "";
                var groupCodeQuery = "";
                var customerCode = "";
                var DateRange = "";
                var companyCode = "";
                if(model.CustomerCode != "")
                {
                    // LIKE is used for the customer code, so the caller may pass SQL wildcards
                    // such as "C%".
                    customerCode = " and T0.\"CardCode\" like '" + EscapeSqlValue(model.CustomerCode) + "'";
                }
                // The date range applies only when both ends are given, and BETWEEN includes both
                // end dates.
                if (model.FromDate != string.Empty & model.ToDate != string.Empty)
                {
                    DateRange = " and T0.\"DocDate\" BETWEEN '" + EscapeSqlValue(model.FromDate) + "' AND '" + EscapeSqlValue(model.ToDate) + "'";
                }
                // A specific user narrows the list to the sales employee of the first OHEM row
                // whose firstName equals the user text.
                if (model.User != "" & model.User != "All")
                {
                    saleCodeQuery = " and T0.\"SlpCode\" = (SELECT TOP 1 T0.\"salesPrson\" FROM \"OHEM\" T0 WHERE T0.\"firstName\" = '" + EscapeSqlValue(model.User) + "') ";
                    groupCodeQuery = " and T8.\"GroupCode\" in (select \"U_CardGrp\" from \"GRPAUTH1\" Where \"Code\" = '" + EscapeSqlValue(model.User) + "') ";
                }
                // An empty user or "All" puts no real limit on the sales employee, because SlpCode
                // LIKE '%' matches every value.
                if (model.User == "" | model.User == "All")
                {
                    saleCodeQuery = " and T0.\"SlpCode\" like '%' ";
                    groupCodeQuery = " and  T8.\"GroupCode\" like '%' ";
                }

                String condition;
                // An empty DOStatus returns documents of every status.
                if (model.DOStatus != "")
                {
                    condition = " and T0.\"DocStatus\" = '" + EscapeSqlValue(model.DOStatus) + "'";
                }
                else
                {
                    condition = "";
                }

                // DONumber joins the series name and document number with a dash, for example
                // series "DO" and DocNum 1050 give "DO-1050". Balance is DocTotal minus
                // PaidToDate. Only series rows with ObjectCode '15' are kept.
                _stringBuilder.Append("SELECT T0.\"CardCode\" AS \"CustomerCode\", T0.\"CardName\" AS \"CustomerName\", T0.\"DocNum\" AS \"Code\", CONCAT(T8.\"SeriesName\", CONCAT('-', T0.\"DocNum\")) AS \"DONumber\", " +
                    "T0.\"DocStatus\" AS \"DOStatus\", TO_VARCHAR(T0.\"DocDate\", 'DD/MM/YYYY') AS \"DODate\", T0.\"DocTotal\" AS \"NetTotal\", " +
                    "(\"DocTotal\" - \"PaidToDate\") AS \"Balance\", T0.\"DiscSum\" AS \"TotalDiscount\", T0.\"PaidToDate\" AS \"PaidAmount\", T0.\"CntctCode\" AS \"ContactPersonCode\", " +
                    "REPLACE(CAST(T0.\"CreateDate\" AS char(10)), '-', '') AS \"CreateDate\", REPLACE(CAST(T0.\"UpdateDate\" AS char(10)), '-', '') AS \"UpdateDate\", T0.\"Comments\" AS \"Remark\" " +
                    "FROM ODLN T0 LEFT OUTER JOIN NNM1 T8 ON T0.\"Series\" = T8.\"Series\" " +
                    "WHERE T8.\"ObjectCode\" = '15'   "+ saleCodeQuery+ "   AND T0.CANCELED = 'N'  "+customerCode+" "+DateRange+" "+companyCode+"  "+condition+"  ORDER BY T0.\"DocEntry\" DESC");

                sqlDataAccessLayer = new DorvoTor.Models.SqlConnections.SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            // The result is labelled "DeliveryList".
            return sqlDataAccessLayer.responseData("DeliveryList");
        }
        /// <summary>
        /// Returns the header of the delivery with the given DocNum, with currency, tax, customer
        /// and company details.
        /// </summary>
        public ResponseModel DeliveryOrderDetails(DeliveryOrder model)
        {
            try
            {
                _responseModel = new ResponseModel();
                var query = "";
                if (model.DeliveryOrderNo == "")
                {
                    model.DeliveryOrderNo = "%";
                }
                // SubTotal is DocTotal minus VatSum plus DiscSum, for example 107 minus 7 plus 5
                // gives 105. TaxType is 'Z' when the customer's VAT group rate is 0. Otherwise it
                // is 'I' or 'E' depending on whether the customer's price list is gross.
                // OutstandingAmount is the customer's account balance from OCRD, not this
                // document's balance. CompanyCode is the first company name in OADM.
                _stringBuilder.Append("SELECT T0.\"DocEntry\", " +
                    "T0.\"CardCode\" as CustomerCode, " +
                    "T0.\"CardName\" as CustomerName, " +
                    "T0.\"DocNum\" as Code, " +
                    "CONCAT(T8.\"SeriesName\",CONCAT('-',T0.\"DocNum\")) as DONumber, " +
                    "T0.\"DocStatus\" as DOStatus, " +
                    "TO_VARCHAR(T0.\"DocDate\", 'DD/MM/YYYY') as DODate, " +
                    "T0.\"DocTotal\" as NetTotal, " +
                    "(\"DocTotal\" - \"PaidToDate\") as BalanceAmount, " +
                    "T0.\"DiscSum\" as TotalDiscount, " +
                    "T0.\"PaidToDate\" as PaidAmount, " +
                    "T0.\"CntctCode\" as ContactPersonCode, " +
                    "T0.\"CreateDate\", T0.\"UpdateDate\", " +
                    "T0.\"Comments\" as Remark, " +
                    "T0.\"DocTotalFC\" as FDocTotal, " +
                    "T0.\"VatSumFC\" as FTaxAmount, " +
                    "T0.\"PaidToDate\" as ReceivedAmount, " +
                    "T0.\"DocTotal\" as Total, " +
                    "T0.\"DocTotalFC\" as FTotal, " +
                    "T0.\"DiscSum\" as ITotalDiscount, " +
                    "T0.\"VatSum\" as TaxTotal, " +
                    "T0.\"PaidToDate\" as IPaidAmount, " +
                    "T0.\"CreateDate\", T0.\"UpdateDate\", " +
                    "T0.\"DocCur\" as CurrencyCode, " +
                    "T5.\"CurrName\" as CurrencyName, " +
                    "(Select top 1 \"CompnyName\" from OADM) as CompanyCode," +
                    "T0.\"VatPercent\" as TaxPercentage, " +
                    "T0.\"DiscPrcnt\"  as DiscountPercentage, " +
                    "T0.\"DocTotal\", " +
                    "T0.\"DocRate\",((T0.\"DocTotal\" - T0.\"VatSum\") + T0.\"DiscSum\") as SubTotal, " +
                    "IFNULL((Case When T7.\"Rate\" = 0.0 then 'Z' when(select PLN.\"IsGrossPrc\" from OPLN PLN where PLN.\"ListNum\" = T6.\"ListNum\" ) = 'Y' then 'I' when(select PLN.\"IsGrossPrc\" from OPLN PLN where PLN.\"ListNum\" = T6.\"ListNum\" ) = 'N' then 'E' end),'') as TaxType, " +
                     "IFNULL(T6.\"ECVatGroup\", '') as TaxCode, " +
                     "IFNULL(T7.\"Rate\", 0.00) as TaxPerc, " +
                    "T0.\"DiscSum\" as BillDiscount, " +
                    "(Case when CAST('' AS VARCHAR) NOT IN('') then 'Y' else 'N' end) as SignFlag, " +
                    "'' as Signature, " +
                    "IFNULL(CAST(T0.\"AtcEntry\" as nvarchar), '') as AttachmentEntry, " +
                    "T6.\"Balance\" as OutstandingAmount " +
                    "FROM ODLN  T0 LEFT JOIN OCRN  T5 ON T0.\"DocCur\" = T5.\"CurrCode\" " +
                    "LEFT JOIN OCRD T6 ON T0.\"CardCode\" = T6.\"CardCode\" LEFT JOIN OVTG T7 ON T6.\"ECVatGroup\" = T7.\"Code\" LEFT JOIN NNM1 T8 ON T8.\"Series\" = T0.\"Series\" Where T0.CANCELED = 'N' and T0.\"DocNum\" = '" + EscapeSqlValue(model.DeliveryOrderNo) + "' and T8.\"ObjectCode\" = '15' ORDER BY T0.\"DocNum\" DESC");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                // The same query text is kept in this.Query as well as in the data layer.
                Query = _stringBuilder.ToString();

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            // The result is labelled "DeliveryOrderDetails".
            return sqlDataAccessLayer.responseData("DeliveryOrderDetails");
        }
        #endregion
    }
}
