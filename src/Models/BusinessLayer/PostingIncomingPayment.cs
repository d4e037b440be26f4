/*
 * Posts a customer receipt (incoming payment) to the SAP Business One company through the DI API.
 * It connects, saves the request as a JSON file, writes the optional Base64 signature and image
 * into the folder named in OADP and links them as attachments. It then adds one payment line per
 * invoice or credit note and sets a cheque, cash or transfer total equal to the sum applied.
 * Document numbers become internal keys through SQL lookups whose identifier quoting depends on
 * whether the server is HANA. Each outcome is returned through the shared _responseModel field.
 */
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.LogTracker;
using SAPbobsCOM;
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Web;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Fills and returns the class-level _responseModel, so the same instance is reused across
        /// calls on this object. StatusCode is Success only when the payment document was added,
        /// and ResponseData then carries the receipt's DocNum.
        /// </summary>
        internal ResponseModel PostingIncomingPayment(IncomingPayment model)
        {
            // DIAPIConnectCompay prepares oCompany. Its status text is compared by exact string,
            // so any other message takes the final else branch and is returned as the Error.
            string strStatus = DIAPIConnectCompay();
            IncomingPaymentReturn incomingPaymentReturn = new IncomingPaymentReturn();
            if (strStatus == "Company Connected Successfully")
            {
                try
                {
                    // Indented JSON of the whole request, Base64 image strings included, is
                    // written to disk before any field is validated.
                    string requestData = Newtonsoft.Json.JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented);                  

                    if (requestData != "")
                    {
                        // Request copies go into a JSON folder under the application base
                        // directory, which is created on first use.
                        string logFile = AppDomain.CurrentDomain.BaseDirectory + @"\";
                        logFile = logFile + @"JSON\";
                        if (!Directory.Exists(logFile))
                        {
                            Directory.CreateDirectory(logFile);
                        }
                        // The name joins the customer code and the local time to the second;
                        // customer C001 gives Doc_Add_PostingReceipt_C001_yyyyMMdd_HHmmss.json
                        // with the digits filled in. Path.GetFileName keeps only the text after
                        // the last directory separator, should the code contain one.
                        string fileName = Path.GetFileName(string.Format("Doc_Add_PostingReceipt_{0}_{1:yyyyMMdd_HHmmss}.json", model.CustomerCode, DateTime.Now));
                        string path = logFile + fileName;
                        ErrorLog.WriteLog("Doc_Add_PostingReceipt_FilePath\u00A0" + path);
                        // StreamWriter replaces any existing file of the same name, so two
                        // requests for one customer in the same second leave only the later copy.
                        using (StreamWriter sw = new StreamWriter(path))
                        {
                            sw.Write(requestData);
                        }
                    }

                    // directpost receives the new receipt's key and okcurr the last DI API error
                    // text.
                    string directpost = "";
                    double okamt = 0;
                    string okcurr = "";
                    string CustCode = model.CustomerCode;
                    // The posting date is always the server's current date. It is formatted and
                    // parsed back, so DocDate gets today at midnight with no time part.
                    string doctdate = DateTime.Now.ToString("yyyyMMdd");
                    string refNo = model.RefNo;
                    string remarks = model.Remark;

                    // The non-short-circuit & evaluates all three tests. Only values equal to ""
                    // are rejected, so a null CustCode or RefNo passes.
                    if (CustCode != "" & doctdate != string.Empty & refNo != "")
                    {
                        // A new, unsaved Payments object. Nothing reaches the database until
                        // docAddPayment.Add further down.
                        Payments docAddPayment = (Payments)oCompany.GetBusinessObject(BoObjectTypes.oIncomingPayments);//Create Object for Incoming Payment

                        DateTime postingdate = DateTime.ParseExact(doctdate, "yyyyMMdd", CultureInfo.InvariantCulture);
                        // rCustomer makes CardCode a customer account, and the lines below then
                        // refer to A/R invoices and credit notes.
                        docAddPayment.DocType = BoRcptTypes.rCustomer;//Receipt Type
                        docAddPayment.CardCode = model.CustomerCode;//Customer Code
                        docAddPayment.DocDate = Convert.ToDateTime(postingdate);
                        docAddPayment.CounterReference = "Mobile";
                        docAddPayment.JournalRemarks = "Receipt - " + model.CustomerName;
                        docAddPayment.Remarks = remarks;
                        string schemes = string.Empty;
                        // A null BankPaymentType or Paymode becomes "", so U_PaymentType and
                        // U_PayMode are set only when a value was sent, while U_Employee is set on
                        // every request.
                        if (model.BankPaymentType == null)
                        {
                            schemes = "";
                        }
                        else
                        {
                            schemes = model.BankPaymentType;
                        }
                        if (schemes.ToString() != "")
                        {
                            docAddPayment.UserFields.Fields.Item("U_PaymentType").Value = schemes;
                        }
                        docAddPayment.UserFields.Fields.Item("U_Employee").Value = model.CreateUser;
                        string paymode = string.Empty;
                        if (model.Paymode == null)
                        {
                            paymode = "";
                        }
                        else
                        {
                            paymode = model.Paymode;
                        }
                        if (paymode.ToString() != "")
                        {
                            docAddPayment.UserFields.Fields.Item("U_PayMode").Value = paymode;
                        }
                        
                        #region Signature Posting
                        // The bytes are loaded into System.Drawing.Image only to check that they
                        // decode as an image, and the original bytes are what gets written. A null
                        // Signature passes the != test, FromBase64String then throws, and the
                        // catch leaves the path empty, so no attachment line is made.
                        string strSignature = model.Signature;
                        string sigNature = string.Empty;
                        if (strSignature != string.Empty)
                        {
                            try
                            {
                                byte[] signature = Convert.FromBase64String(strSignature);
                                using (var memoryStream = new MemoryStream(signature))
                                using (var image = System.Drawing.Image.FromStream(memoryStream))
                                {
                                    // The folder string from OADP.AttachPath is concatenated
                                    // without adding a separator, so it must already end with one
                                    // for the file to land inside that folder.
                                    string attachmentPath = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                    // The file name is Signature_Receipt, then the time as
                                    // MMddyyyyHHmmss, then .Bmp, regardless of the actual image
                                    // format.
                                    string attachpath = string.Concat(attachmentPath, "Signature_Receipt", DateTime.Now.ToString("MMddyyyyHHmmss"), ".Bmp");
                                    sigNature = attachpath;
                                    ErrorLog.WriteLog("PostingReceipt : Signature FilePath : " + sigNature.ToString());
                                    File.WriteAllBytes(sigNature, signature);
                                }
                            }
                            catch (Exception)
                            {
                                sigNature = "";

                            }
                        }
                        #endregion 
                        #region Image Posting 
                        // The image follows the same steps as the signature with the Image_Receipt
                        // prefix, except that a failure is logged before the path is cleared.
                        string strImage = model.Image;
                        string ReceiptImage = string.Empty;
                        if (strImage != string.Empty)
                        {                          
                            try
                            {

                                byte[] imageArr = Convert.FromBase64String(strImage);
                                using (var memoryStream = new MemoryStream(imageArr))
                                using (var image = System.Drawing.Image.FromStream(memoryStream))
                                {
                                    string attachmentPath = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                    string attachpath = string.Concat(attachmentPath, "Image_Receipt", DateTime.Now.ToString("MMddyyyyHHmmss"), ".Bmp");
                                    ReceiptImage = attachpath;
                                    ErrorLog.WriteLog("PostingReceipt : Image FilePath : " + ReceiptImage.ToString());
                                    File.WriteAllBytes(ReceiptImage, imageArr);

                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLog.WriteLog("PostingReceipt : Image error : " + ex.ToString());
                                ReceiptImage = "";
                            }

                        }
                        #endregion 

                        // One Attachments2 record holds both files. Each line takes the file name
                        // without its extension, the extension without its dot via Substring(1),
                        // and the directory as SourcePath. D:\Attach\Image_Receipt123.Bmp gives
                        // Image_Receipt123, Bmp and D:\Attach.
                        Attachments2 attachment = oCompany.GetBusinessObject(BoObjectTypes.oAttachments2) as Attachments2;

                        if (sigNature != "")
                        {
                            attachment.Lines.Add();
                            attachment.Lines.FileName = Path.GetFileNameWithoutExtension(sigNature);
                            attachment.Lines.FileExtension = Path.GetExtension(sigNature).Substring(1);
                            attachment.Lines.SourcePath = Path.GetDirectoryName(sigNature);
                        }
                        if (ReceiptImage != "")
                        {
                            attachment.Lines.Add();
                            attachment.Lines.FileName = Path.GetFileNameWithoutExtension(ReceiptImage);
                            attachment.Lines.FileExtension = Path.GetExtension(ReceiptImage).Substring(1);
                            attachment.Lines.SourcePath = Path.GetDirectoryName(ReceiptImage);
                        }

                        int ID = -1;

                        // On success the new attachment key is linked to the payment. On failure
                        // the error text is stored in okcurr, and the payment still goes ahead
                        // without an AttachmentEntry.
                        if (attachment.Add() == 0)
                        {
                            
                            ID = int.Parse(oCompany.GetNewObjectKey());
                            docAddPayment.AttachmentEntry = ID;
                        }
                        else
                        {
                            okcurr = oCompany.GetLastErrorDescription().ToString();
                        }


                        // amount totals each line's SumApplied and later becomes the cheque, cash
                        // or transfer sum, so the payment means match the applied lines.
                        int i = 0;
                        double amount = 0;
                        foreach (var objResult in model.ReceiptsDetail)
                        {
                            // Rows with an empty Paidamount are skipped, and so are payment types
                            // other than INV and SR.
                            if (objResult.Paidamount != "")
                            {
                                // InvoiceNo holds a document number, not a key. Its single quotes
                                // are doubled so the value can sit inside a quoted SQL literal.
                                string invoiceNo = objResult.InvoiceNo == null ? null : objResult.InvoiceNo.Replace("'", "''");
                                if (objResult.paymentType == "INV")
                                {
                                    docAddPayment.Invoices.InvoiceType = BoRcptInvTypes.it_Invoice;
                                    string a = "";
                                    if (oCompany.DbServerType == SAPbobsCOM.BoDataServerTypes.dst_HANADB)
                                    {
                                        // HANA needs quoted identifiers. The @ placeholders are
                                        // replaced with double quotes, giving Select "DocEntry"
                                        // from OINV where "DocNum" = '...'.
                                        string sql = @"Select @DocEntry@ from OINV where @DocNum@ = '" + invoiceNo + "'";//InvoiceDocEntry
                                        sql = sql.Replace("@", "\"");
                                        a = SingleQuery(sql);
                                    }
                                    else
                                        a = SingleQuery("Select DocEntry from OINV where DocNum = '" + invoiceNo + "'");//InvoiceDocEntry

                                    // DocEntry is the internal key the payment line needs. A
                                    // lookup result that is not an integer makes Convert.ToInt32
                                    // throw, which ends in the outer catch.
                                    docAddPayment.Invoices.DocEntry = Convert.ToInt32(a);

                                    if (objResult.DiscountAmount != "")
                                    {
                                        docAddPayment.Invoices.TotalDiscount = Convert.ToDouble(objResult.DiscountAmount);
                                    }
                                    

                                    // The open balance is DocTotal minus PaidToDate for the entry
                                    // just found.
                                    string InvoiceOkBal = "";
                                    if (oCompany.DbServerType == SAPbobsCOM.BoDataServerTypes.dst_HANADB)
                                    {
                                        string sql = @"Select @DocTotal@ - @PaidToDate@ from OINV where @DocEntry@ = '" + a + "'";
                                        sql = sql.Replace("@", "\"");
                                        InvoiceOkBal = SingleQuery(sql);//InvoiceOkBal
                                    }
                                    else
                                        InvoiceOkBal = SingleQuery("Select DocTotal - PaidToDate from OINV where DocEntry = '" + a + "'");//InvoiceOkBal

                                    double Paidamount = Convert.ToDouble(objResult.Paidamount);
                                    double discountAmount = objResult.DiscountAmount != "" ? Convert.ToDouble(objResult.DiscountAmount) : 0;
                                    // Worked example: an open balance of 100.004 rounds to 100.00,
                                    // and a discount of 5 gives a total of 95. A Paidamount of
                                    // "95" matches exactly, so SumApplied uses the unrounded
                                    // 100.004 - 5 = 95.004 and clears the invoice. A Paidamount of
                                    // 90 would be applied as 90, leaving a balance.
                                    decimal rInvoiceOkBal = decimal.Round(Convert.ToDecimal(InvoiceOkBal), 2);
                                    double total = Convert.ToDouble(rInvoiceOkBal) - discountAmount;
                                    if (total == Paidamount)
                                    {
                                        docAddPayment.Invoices.SumApplied = Convert.ToDouble(InvoiceOkBal) - discountAmount;//InvoiceOkBal
                                        amount = amount + Convert.ToDouble(InvoiceOkBal) - discountAmount;
                                    }
                                    else
                                    {
                                        docAddPayment.Invoices.SumApplied = Convert.ToDouble(objResult.Paidamount);
                                        amount = amount + Convert.ToDouble(objResult.Paidamount);
                                    }
                                    
                                    // Invoices.Add keeps the current line and opens a blank one,
                                    // so the next row does not overwrite it.
                                    docAddPayment.Invoices.Add();
                                }
                                else if (objResult.paymentType == "SR")
                                {
                                    // Credit notes go through the same steps against ORIN, with
                                    // the credit-note line type.
                                    docAddPayment.Invoices.InvoiceType = BoRcptInvTypes.it_CredItnote;
                                    string a = "";
                                    if (oCompany.DbServerType == SAPbobsCOM.BoDataServerTypes.dst_HANADB)
                                    {
                                        string sql = @"Select @DocEntry@ from ORIN where @DocNum@ = '" + invoiceNo + "'";
                                        sql = sql.Replace("@", "\"");
                                        a = SingleQuery(sql);//CreditDocEntry
                                    }
                                    else
                                        a = SingleQuery("Select DocEntry from ORIN where DocNum = '" + invoiceNo + "'");//CreditDocEntry

                                    docAddPayment.Invoices.DocEntry = Convert.ToInt32(a);

                                    if (objResult.DiscountAmount != "")
                                    {
                                        docAddPayment.Invoices.TotalDiscount = Convert.ToDouble(objResult.DiscountAmount);
                                    }
                                    
                                    string ReturnOkBal = "";
                                    if (oCompany.DbServerType == SAPbobsCOM.BoDataServerTypes.dst_HANADB)
                                    {
                                        // The balance is negated. A credit note with DocTotal 50
                                        // and PaidToDate 0 gives -50, and with no discount a
                                        // Paidamount of "-50" matches, so SumApplied is -50 and
                                        // amount drops by 50.
                                        string sql = @"Select -1 *(@DocTotal@ - @PaidToDate@) from ORIN where @DocEntry@ = '" + a + "'";
                                        sql = sql.Replace("@", "\"");
                                        ReturnOkBal = SingleQuery(sql);//ReturnOkBal
                                    }
                                    else
                                        ReturnOkBal = SingleQuery("Select -1 *(DocTotal - PaidToDate) from ORIN where DocEntry = '" + a + "'");//ReturnOkBal

                                    double Paidamount = Convert.ToDouble(objResult.Paidamount);
                                    double discountAmount = objResult.DiscountAmount != "" ? Convert.ToDouble(objResult.DiscountAmount) : 0;
                                    decimal RReturnOkBal = decimal.Round(Convert.ToDecimal(ReturnOkBal), 2);
                                    double total1 = Convert.ToDouble(RReturnOkBal) - discountAmount;
                                    if (total1 == Paidamount)
                                    {
                                        docAddPayment.Invoices.SumApplied = Convert.ToDouble(ReturnOkBal) - discountAmount;//ReturnOkBal
                                        amount = amount + Convert.ToDouble(ReturnOkBal) - discountAmount;
                                    }
                                    else
                                    {
                                        docAddPayment.Invoices.SumApplied = Convert.ToDouble(objResult.Paidamount);
                                        amount += Convert.ToDouble(objResult.Paidamount);
                                    }
                                    docAddPayment.Invoices.Add();
                                }
                            }
                        }

                        // Paymode selects the means of payment by exact text. "Cheque" and "Cash"
                        // have their own branches, and any other value, empty included, is treated
                        // as a bank transfer.
                        if (model.Paymode == "Cheque")
                        {
                            // ChequeDateString must be in yyyyMMdd form. Otherwise ParseExact
                            // throws and the outer catch returns the error.
                            DateTime checkdate = DateTime.ParseExact(model.ChequeDateString, "yyyyMMdd", CultureInfo.InvariantCulture);
                            docAddPayment.Checks.DueDate = Convert.ToDateTime(checkdate);// Cheque Date
                            docAddPayment.Checks.CheckSum = amount;//Amount
                            // CountryCode "SG" is set only together with a bank code.
                            if (model.BankCode != "")
                            {
                                docAddPayment.Checks.CountryCode = "SG";
                                docAddPayment.Checks.BankCode = model.BankCode;//Bank
                            }
                            docAddPayment.Checks.AccounttNum = model.AccountNo;//Account no
                            if (model.ChequeNo != string.Empty)
                            {
                                // A non-empty ChequeNo must parse as an Int32, or the request
                                // fails in the outer catch.
                                docAddPayment.Checks.CheckNumber = Convert.ToInt32(model.ChequeNo);//Cheque No
                            }

                            // The cheque account is the first OACT account whose U_PaymentMode is
                            // 'Cheque'. If the lookup returns empty, CheckAccount is left unset.
                            string paymentMode = "";
                            if (oCompany.DbServerType == SAPbobsCOM.BoDataServerTypes.dst_HANADB)
                            {
                                paymentMode = SingleQuery("SELECT Top 1 \"AcctCode\" FROM OACT T0 WHERE T0.\"U_PaymentMode\" <> '' and T0.\"U_PaymentMode\" = 'Cheque'");
                            }
                            else
                                paymentMode = SingleQuery("SELECT Top 1 AcctCode FROM OACT T0 WHERE T0.[U_PaymentMode] <> '' and T0.[U_PaymentMode] = 'Cheque'");

                            if (paymentMode != string.Empty)
                            {
                                docAddPayment.Checks.CheckAccount = paymentMode;
                            }

                        }
                        else if (model.Paymode == "Cash")
                        {
                            // TaxDate carries the full current time, while DocDate was set to
                            // today's midnight.
                            docAddPayment.CashSum = amount;
                            docAddPayment.TaxDate = DateTime.Now;

                            // The cash account comes first from the OUDG row whose Code equals
                            // CreateUser, with quotes doubled. If that is null or empty, it falls
                            // back to the first OACT account marked 'Cash'.
                            string createUser = model.CreateUser == null ? null : model.CreateUser.Replace("'", "''");
                            string paymentMode = "";
                            if (oCompany.DbServerType == SAPbobsCOM.BoDataServerTypes.dst_HANADB)
                            {
                                paymentMode = SingleQuery(@"SELECT  ""CashAcct"" FROM OUDG T0 WHERE T0.""Code"" ='" + createUser + "' ");
                            }
                            else
                                paymentMode = SingleQuery("SELECT  \"CashAcct\" FROM OUDG T0 WHERE T0.\"Code\" ='" + createUser + "' ");

                            if (string.IsNullOrEmpty(paymentMode))
                            {
                                paymentMode = SingleQuery("SELECT Top 1 \"AcctCode\" FROM OACT T0 WHERE T0.\"U_PaymentMode\" <> '' and T0.\"U_PaymentMode\" = 'Cash'");
                            }
                            docAddPayment.CashAccount = paymentMode;
                        }
                        else
                        {
                            // The transfer branch requires BankTransferDate in yyyyMMdd form. A
                            // null or different format throws into the outer catch.
                            DateTime transdate = DateTime.ParseExact(model.BankTransferDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                            docAddPayment.TransferDate = transdate;//Transfer Date
                            docAddPayment.TransferSum = amount;// Transfer amount
                            string paymentMode = "";
                            if (oCompany.DbServerType == SAPbobsCOM.BoDataServerTypes.dst_HANADB)
                            {
                                // The transfer account is the first OACT account whose
                                // U_PaymentMode is 'BankTransfer', and it is assigned only when
                                // found.
                                paymentMode = SingleQuery("SELECT Top 1 \"AcctCode\" FROM OACT T0 WHERE T0.\"U_PaymentMode\" <> '' and T0.\"U_PaymentMode\" = 'BankTransfer'");
                            }
                            else
                                paymentMode = SingleQuery("SELECT Top 1 AcctCode FROM OACT T0 WHERE T0.[U_PaymentMode] <> '' and T0.[U_PaymentMode] = 'BankTransfer'");

                            if (paymentMode != string.Empty)
                            {
                                docAddPayment.TransferAccount = paymentMode;
                            }
                        }

                        // Add returns 0 on success. On failure the error description is read
                        // before Disconnect so it comes from the same session.
                        i = docAddPayment.Add();
                        if (i != 0)
                        {
                            okcurr = oCompany.GetLastErrorDescription().ToString();
                            if (oCompany.Connected)
                                oCompany.Disconnect();

                            // Double quotes in the DI API message are replaced with spaces and the
                            // text is trimmed before it goes into Error.
                            incomingPaymentReturn.Error = "Incoming Payment:" + okcurr.ToString().Replace('"', ' ').Trim();
                            // Image and Signature are cleared so the log line does not carry the
                            // Base64 strings. This changes the caller's model object as well.
                            model.Image = "";
                            model.Signature = "";
                            ErrorLog.WriteLog("The Error is : " + okcurr.ToString() + System.Environment.NewLine + "RequestData : " + model);
                            _responseModel.ResponseData = incomingPaymentReturn;
                            _responseModel.StatusCode = (int)StatusCodes.Failed;
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;
                        }
                        else
                        {
                            // GetNewObjectKey gives the new receipt's DocEntry, and the
                            // user-facing DocNum is looked up from ORCT with it.
                            directpost = oCompany.GetNewObjectKey().ToString();
                            string hanadocno = "";
                            if (oCompany.DbServerType == SAPbobsCOM.BoDataServerTypes.dst_HANADB)
                            {
                                string sql = @"Select @DocNum@ from ORCT where @DocEntry@ = '" + directpost + "'";
                                sql = sql.Replace("@", "\"");
                                hanadocno = SingleQueryOrZero(sql);
                            }
                            else
                                hanadocno = SingleQueryOrZero("Select \"DocNum\" from ORCT where \"DocEntry\" = '" + directpost + "'");

                            incomingPaymentReturn.DocNum = hanadocno;
                            if (oCompany.Connected)
                                oCompany.Disconnect();
                            _responseModel.ResponseData = incomingPaymentReturn;
                            _responseModel.StatusCode = (int)StatusCodes.Success;
                            _responseModel.StatusMessage = "Receipt / Incoming payment saved successfully";

                            return _responseModel;
                        }

                    }
                    else
                    {

                        // The validation failure returns before any DI API object is created.
                        incomingPaymentReturn.Error = "Customer code, Receipt Date and Reference No should not be empty";
                        _responseModel.ResponseData = incomingPaymentReturn;
                        _responseModel.StatusCode = (int)StatusCodes.Failed;
                        _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                        return _responseModel;

                    }


                }

                catch (Exception ex)
                {
                    // Any exception thrown inside the try ends here, whether from date parsing,
                    // number conversion, file writing or the DI API. The full exception text,
                    // stack trace included, is returned as the Error.
                    if (oCompany.Connected)
                        oCompany.Disconnect();
                    incomingPaymentReturn.Error = ex.ToString();
                    model.Image = "";
                    model.Signature = "";
                    ErrorLog.WriteLog("The Error is : " + ex.ToString() + System.Environment.NewLine + "RequestData : " + model);
                    _responseModel.ResponseData = incomingPaymentReturn;
                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                // The connection failed, so the status text from DIAPIConnectCompay is returned as
                // the Error.
                if (oCompany.Connected)
                    oCompany.Disconnect();
                incomingPaymentReturn.Error = strStatus.ToString();
                _responseModel.ResponseData = incomingPaymentReturn;
                _responseModel.StatusCode = (int)StatusCodes.Failed;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;

            }
        }

    }
}
