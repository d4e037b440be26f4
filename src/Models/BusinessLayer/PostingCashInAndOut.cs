/*
 * Posts G/L-account payments to SAP Business One through the DI API. PostingCashIn creates an
 * incoming payment and PostingCashOut creates an outgoing (vendor) payment, each built from a
 * request model. Each method connects with the request's credentials, checks three required
 * fields, and sets header user fields. It then adds one account line per non-blank detail amount
 * and puts the total into the cheque, cash or transfer sum according to Paymode. After calling Add
 * it reads back the DocNum. Both methods share the class's oCompany connection and _responseModel.
 * PostingCashOut also writes the request, without its password, to a JSON text file before
 * posting.
 */
using DorvoTor.Models.DomainClasses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SAPbobsCOM;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Returns _responseModel holding an IncomingPaymentReturn that carries either DocNum or
        /// Error. StatusCode is OK only when the DI API Add call returns 0.
        /// </summary>
        internal ResponseModel PostingCashIn(CashIn model)
        {
            // DIAPIConnectCompay returns a status string. Only this exact success text lets
            // posting continue; any other text is treated as the error message and returned by the
            // else branch at the end of the method.
            string str = DIAPIConnectCompay(model.DBName, model.Username, model.Password);
            if (str == "Company Connected Successfully")
            {
                int maxCode;
                // Created before the try so that the validation branch and the catch block fill
                // the same return object.
                IncomingPaymentReturn objIncomingPaymentReturn = new IncomingPaymentReturn();
                try
                {
                    string cardCode, postingDate, refNo, remark;
                    cardCode = model.CustomerCode;
                    postingDate = model.ReceiptDateString;
                    refNo = model.RefNo;
                    remark = model.Remark;

                    // Only empty strings fail this check. A null value passes it; a null date then
                    // makes ParseExact throw, and the catch block reports the exception text.
                    if ((cardCode != "" && postingDate != string.Empty && refNo != ""))
                    {
                        SAPbobsCOM.Payments oIncomingPayment;
                        // oIncomingPayments makes this a customer receipt. PostingCashOut makes
                        // the same assignments on an oVendorPayments object.
                        oIncomingPayment = (SAPbobsCOM.Payments)oCompany.GetBusinessObject(BoObjectTypes.oIncomingPayments);
                        // The date must be exactly eight digits in year-month-day order. Any other
                        // layout throws FormatException, which the catch block handles before
                        // anything is posted.
                        DateTime transactionDate = DateTime.ParseExact(postingDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                        // rAccount makes the payment post against G/L accounts instead of
                        // invoices, so the amounts go into AccountPayments lines.
                        oIncomingPayment.DocType = SAPbobsCOM.BoRcptTypes.rAccount;
                        oIncomingPayment.DocDate = Convert.ToDateTime(transactionDate);
                        oIncomingPayment.CounterReference = "Mobile";
                        oIncomingPayment.JournalRemarks = "Incoming Payments - " + model.CustomerName;
                        oIncomingPayment.Remarks = remark;

                        // For example, "OUT01 | Main Outlet" splits on '|' and trims to "OUT01".
                        // Text without '|' is used whole. An empty value leaves strProfitCenter as
                        // "", and U_OutletCode is not written.
                        string processCode = model.CostCenterCodeAndName;
                        string strProfitCenter = "";
                        if (processCode != string.Empty)
                        {
                            strProfitCenter = processCode.Split('|')[0].Trim().ToString();
                            oIncomingPayment.UserFields.Fields.Item("U_OutletCode").Value = strProfitCenter;
                        }

                        var bankpaytype = string.Empty;
                        // Null is mapped to "" so the following != "" test works. The user field
                        // is written only when it has a value.
                        if (model.BankPaymentType == null) { bankpaytype = ""; } else { bankpaytype = model.BankPaymentType; }
                        if (bankpaytype.ToString() != "")
                        {
                            oIncomingPayment.UserFields.Fields.Item("U_PaymentType").Value = bankpaytype;
                        }
                        if (model.CustomerCode.ToString() != "")
                        {
                            oIncomingPayment.UserFields.Fields.Item("U_CardCode").Value = cardCode;
                        }
                        oIncomingPayment.UserFields.Fields.Item("U_Employee").Value = model.CreateUser;

                        // Paymode is normalised here only for the U_PayMode user field. The branch
                        // choice below reads model.Paymode directly.
                        var paymode = string.Empty;
                        if (model.Paymode == null) { paymode = ""; } else { paymode = model.Paymode; }
                        if (paymode.ToString() != "")
                        {
                            oIncomingPayment.UserFields.Fields.Item("U_PayMode").Value = paymode;
                        }
                        // Running total of all detail amounts. It becomes the single cheque, cash
                        // or transfer amount so the payment means match the sum of the account
                        // lines. For example, amounts "100.50", "" and "20" give 120.5; the blank
                        // one is skipped and gets no line.
                        double cashsum = 0;
                        foreach (var data in model.CashInDetails)
                        {
                            if (data.PaidAmount != "")
                            {
                                cashsum = cashsum + Convert.ToDouble(data.PaidAmount);
                                // These fields go on the current line. Add then appends a new line
                                // and makes it current for the next detail. Every line gets the
                                // same header profit center.
                                oIncomingPayment.AccountPayments.AccountCode = data.AccountCode;
                                oIncomingPayment.AccountPayments.Decription = data.Description;
                                oIncomingPayment.AccountPayments.VatGroup = data.TaxCode;
                                oIncomingPayment.AccountPayments.GrossAmount = Convert.ToDouble(data.PaidAmount);
                                oIncomingPayment.AccountPayments.ProfitCenter = strProfitCenter;
                                oIncomingPayment.AccountPayments.UserFields.Fields.Item("U_VendorName").Value = data.VendorName;
                                oIncomingPayment.AccountPayments.Add();
                            }
                        }

                        // The comparisons are case-sensitive. Any value other than "Cheque" or
                        // "Cash", including null or empty, falls to the bank transfer branch,
                        // which then requires BankTransferDate.
                        if (model.Paymode == "Cheque")
                        {
                            // ChequeDateString must also be in yyyyMMdd form; otherwise ParseExact
                            // throws.
                            DateTime ChequeDate = DateTime.ParseExact(model.ChequeDateString, "yyyyMMdd", CultureInfo.InvariantCulture);
                            oIncomingPayment.Checks.DueDate = Convert.ToDateTime(ChequeDate);
                            // The whole total goes on this one cheque.
                            oIncomingPayment.Checks.CheckSum = cashsum;
                            if (model.BankCode != "")
                            {
                                oIncomingPayment.Checks.CountryCode = "SG";
                                oIncomingPayment.Checks.BankCode = model.BankCode;
                            }
                            oIncomingPayment.Checks.AccounttNum = model.AccountNo;
                            // ChequeNo must parse as Int32, or FormatException ends the call. Null
                            // is not equal to Empty, and Convert.ToInt32 turns null into 0.
                            if (model.ChequeNo != string.Empty)
                            {
                                oIncomingPayment.Checks.CheckNumber = Convert.ToInt32(model.ChequeNo);
                            }
                            // The cheque account is not taken from the request. It is the first
                            // OACT account whose U_PaymentMode is 'Cheque'. If the query yields an
                            // empty string, CheckAccount is left unset.
                            string AccountCode = "";
                            // HANA needs double-quoted identifiers and the other server form uses
                            // brackets. The query is otherwise the same.
                            if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                            {
                                AccountCode = SingleQuery("SELECT Top 1 \"AcctCode\" FROM OACT T0 WHERE T0.\"U_PaymentMode\" <> '' and T0.\"U_PaymentMode\" = 'Cheque'");
                            }
                            else
                            {
                                AccountCode = SingleQuery("SELECT Top 1 AcctCode FROM OACT T0 WHERE T0.[U_PaymentMode] <> '' and T0.[U_PaymentMode] = 'Cheque'");
                            }
                            if (AccountCode != string.Empty)
                            {
                                oIncomingPayment.Checks.CheckAccount = AccountCode;
                            }
                        }
                        else if (model.Paymode == "Cash")
                        {
                            // CashSum and TaxDate are set only for cash payments. The tax date is
                            // the same date as the posting date.
                            oIncomingPayment.CashSum = cashsum;
                            oIncomingPayment.TaxDate = Convert.ToDateTime(transactionDate);

                            String CashAccCode = "";
                            // Recomputes the same code held in strProfitCenter, using the same
                            // split-and-trim rule.
                            string ProcessCode = model.CostCenterCodeAndName;
                            string Strprofitcenter = "";
                            if (ProcessCode != string.Empty)
                            {
                                Strprofitcenter = ProcessCode.Split('|')[0].Trim().ToString();
                            }
                            // Doubles each single quote so that the code stays inside the quoted
                            // SQL literal. For example, O'X becomes O''X.
                            string safeProfitCenter = Strprofitcenter.Replace("'", "''");
                            if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                            {
                                // Each '@' stands for a double quote and is replaced on the next
                                // line. The cash account is the profit center's U_CashAcct in
                                // OPRC, and ifnull turns a null value into ''.
                                string one = "Select ifnull(@U_CashAcct@,'') from OPRC Where @PrcCode@ = '" + safeProfitCenter + "' ";
                                one = one.Replace("@", "\"");
                                CashAccCode = SingleQuery(one);
                            }
                            else
                            {
                                CashAccCode = SingleQuery("Select isnull(U_CashAcct,'') from OPRC Where PrcCode = '" + safeProfitCenter + "' ");
                            }
                            // If no account is found, CashAccount is left unset.
                            if (CashAccCode != string.Empty)
                            {
                                oIncomingPayment.CashAccount = CashAccCode;
                            }
                        }
                        else
                        {
                            // This branch needs BankTransferDate in yyyyMMdd form. A null or
                            // differently laid-out value throws and is caught below.
                            DateTime BankTransferDate = DateTime.ParseExact(model.BankTransferDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                            oIncomingPayment.TransferDate = BankTransferDate;
                            oIncomingPayment.TransferSum = cashsum;

                            // The transfer account is the first OACT account marked 'BankTransfer'
                            // in U_PaymentMode, chosen the same way as the cheque account.
                            string BankAccCode = "";
                            if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                            {
                                BankAccCode = SingleQuery("SELECT Top 1 \"AcctCode\" FROM OACT T0 WHERE T0.\"U_PaymentMode\" <> '' and T0.\"U_PaymentMode\" = 'BankTransfer'");
                            }
                            else
                            {
                                BankAccCode = SingleQuery("SELECT Top 1 AcctCode FROM OACT T0 WHERE T0.[U_PaymentMode] <> '' and T0.[U_PaymentMode] = 'BankTransfer'");
                            }
                            if (BankAccCode != string.Empty)
                            {
                                oIncomingPayment.TransferAccount = BankAccCode;
                            }
                        }
                        // Add returns 0 on success and a nonzero error code otherwise. maxCode is
                        // only compared with zero.
                        maxCode = oIncomingPayment.Add();
                        if (maxCode != 0)
                        {
                            // The description is read before Disconnect, while the connection that
                            // produced the error is still open.
                            string errMsg = oCompany.GetLastErrorDescription().ToString();
                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }
                            // Double quotes in the DI API message become spaces, and the text is
                            // trimmed before the prefix is added.
                            objIncomingPaymentReturn.Error = "Incoming Payment:" + errMsg.ToString().Replace('"', ' ').Trim();
                            _responseModel.ResponseData = objIncomingPaymentReturn;
                            _responseModel.StatusCode = (int)StatusCodes.Failed;
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;
                        }
                        else
                        {
                            // GetNewObjectKey gives the DocEntry of the payment just added. The
                            // user-facing DocNum is a separate value, so it is looked up in ORCT.
                            string newEntry = oCompany.GetNewObjectKey().ToString();

                            string strSQLSeriesName = "";
                            if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                            {
                                // The key is compared as a quoted string literal. '@' again stands
                                // for a double quote.
                                strSQLSeriesName = "Select @DocNum@ from ORCT where @DocEntry@ ='" + newEntry + "'";
                                strSQLSeriesName = strSQLSeriesName.Replace("@", "\"");
                            }
                            else
                            {
                                strSQLSeriesName = "Select DocNum from ORCT where DocEntry='" + newEntry + "'";
                            }
                            // Whatever SingleQueryOrZero returns is passed through unchanged as
                            // the DocNum string.
                            string orderNumber = SingleQueryOrZero(strSQLSeriesName);
                            objIncomingPaymentReturn.DocNum = orderNumber;

                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }

                            _responseModel.ResponseData = objIncomingPaymentReturn;
                            _responseModel.StatusCode = (int)StatusCodes.OK;
                            _responseModel.StatusMessage = "Receipt / Incoming payment saved successfully";
                            return _responseModel;
                        }
                    }
                    else
                    {
                        // Reached when any of the three fields is an empty string. No payment
                        // object has been created at this point.
                        objIncomingPaymentReturn.Error = "Customer code, Receipt Date and Reference No should not be empty";
                        _responseModel.ResponseData = objIncomingPaymentReturn;
                        _responseModel.StatusCode = (int)StatusCodes.Failed;
                        _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                        return _responseModel;
                    }
                }
                catch (Exception ex)
                {
                    // Catches exceptions from date and number parsing, user-field access, the
                    // queries and Add. The full ex.ToString(), including the stack trace, is
                    // returned as Error.
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    objIncomingPaymentReturn.Error = ex.ToString();
                    _responseModel.ResponseData = objIncomingPaymentReturn;
                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                // str holds the message from DIAPIConnectCompay, and it is returned as Error with
                // a Failed status.
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
                IncomingPaymentReturn objIncomingPaymentReturn = new IncomingPaymentReturn();
                objIncomingPaymentReturn.Error = str.ToString();
                _responseModel.ResponseData = objIncomingPaymentReturn;
                _responseModel.StatusCode = (int)StatusCodes.Failed;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
        }

        /// <summary>
        /// Follows the same flow as PostingCashIn, with three differences: it posts an
        /// oVendorPayments object, reads the DocNum from OVPM, and logs the request to a file
        /// first. The response still uses IncomingPaymentReturn.
        /// </summary>
        internal ResponseModel PostingCashOut(CashOut model)
        {
            string str = DIAPIConnectCompay(model.DBName, model.Username, model.Password);
            if (str == "Company Connected Successfully")
            {
                int maxCode;
                IncomingPaymentReturn objIncomingPaymentReturn = new IncomingPaymentReturn();
                string key = "", filePath = "";
                key = "FilePath";
                // The FilePath setting is joined directly to the file name, so it must include any
                // trailing separator. A missing key gives null, which concatenates as empty and
                // produces a relative file name.
                filePath = System.Configuration.ConfigurationSettings.AppSettings.Get(key);
                StreamWriter writer = null;
                try
                {
                    // The model is turned into a JObject so the Password property can be removed
                    // before writing. All other request fields are logged as compact JSON.
                    var logged = JObject.FromObject(model);
                    logged.Remove("Password");
                    var data = logged.ToString(Formatting.None);
                    // The timestamp goes down to seconds. Two requests in the same second share
                    // one file name, and AppendText adds to that file instead of replacing it.
                    filePath = filePath + "Outgoing Payment" + System.DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                    writer = File.AppendText(filePath);
                    writer.WriteLine(data.ToString());
                    writer.Close();
                }
                catch (Exception)
                {

                }
                try
                {
                    string cardCode, postingDate, refNo, remark;
                    cardCode = model.CustomerCode;
                    postingDate = model.ReceiptDateString;
                    refNo = model.RefNo;
                    remark = model.Remark;

                    // Same rule as in PostingCashIn: only empty strings are rejected, and a null
                    // date throws in ParseExact and is caught below.
                    if ((cardCode != "" && postingDate != string.Empty && refNo != ""))
                    {
                        SAPbobsCOM.Payments oOutGoingPayment;
                        // oVendorPayments makes this an outgoing payment. Every header field and
                        // user field matches the incoming version.
                        oOutGoingPayment = (SAPbobsCOM.Payments)oCompany.GetBusinessObject(BoObjectTypes.oVendorPayments);
                        DateTime transactionDate = DateTime.ParseExact(postingDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                        oOutGoingPayment.DocType = SAPbobsCOM.BoRcptTypes.rAccount;
                        oOutGoingPayment.DocDate = Convert.ToDateTime(transactionDate);
                        oOutGoingPayment.CounterReference = "Mobile";
                        oOutGoingPayment.JournalRemarks = "Outgoing Payments - " + model.CustomerName;
                        oOutGoingPayment.Remarks = remark;
                        string processCode = model.CostCenterCodeAndName;
                        string strProfitCenter = "";
                        if (processCode != string.Empty)
                        {
                            // Same split-and-trim rule as in PostingCashIn; for example, "OUT01 |
                            // Main Outlet" gives "OUT01".
                            strProfitCenter = processCode.Split('|')[0].Trim().ToString();
                            oOutGoingPayment.UserFields.Fields.Item("U_OutletCode").Value = strProfitCenter;
                        }

                        var bankpaytype = string.Empty;
                        if (model.BankPaymentType == null) { bankpaytype = ""; } else { bankpaytype = model.BankPaymentType; }
                        if (bankpaytype.ToString() != "")
                        {
                            oOutGoingPayment.UserFields.Fields.Item("U_PaymentType").Value = bankpaytype;
                        }
                        if (model.CustomerCode.ToString() != "")
                        {
                            oOutGoingPayment.UserFields.Fields.Item("U_CardCode").Value = cardCode;
                        }

                        oOutGoingPayment.UserFields.Fields.Item("U_Employee").Value = model.CreateUser;

                        var paymode = string.Empty;
                        if (model.Paymode == null) { paymode = ""; } else { paymode = model.Paymode; }
                        if (paymode.ToString() != "")
                        {
                            oOutGoingPayment.UserFields.Fields.Item("U_PayMode").Value = paymode;
                        }
                        // Sums the CashOutDetails amounts in the same way. Blank amounts are
                        // skipped and add no line.
                        double cashsum = 0;
                        foreach (var data in model.CashOutDetails)
                        {
                            if (data.PaidAmount != "")
                            {
                                cashsum = cashsum + Convert.ToDouble(data.PaidAmount);
                                oOutGoingPayment.AccountPayments.AccountCode = data.AccountCode;
                                oOutGoingPayment.AccountPayments.Decription = data.Description;
                                oOutGoingPayment.AccountPayments.VatGroup = data.TaxCode;
                                oOutGoingPayment.AccountPayments.GrossAmount = Convert.ToDouble(data.PaidAmount);
                                oOutGoingPayment.AccountPayments.ProfitCenter = strProfitCenter;
                                oOutGoingPayment.AccountPayments.UserFields.Fields.Item("U_VendorName").Value = data.VendorName;
                                // Appends a new current line for the next detail, as in
                                // PostingCashIn.
                                oOutGoingPayment.AccountPayments.Add();
                            }
                        }

                        // Any value other than "Cheque" or "Cash" again selects the bank transfer
                        // branch.
                        if (model.Paymode == "Cheque")
                        {
                            DateTime ChequeDate = DateTime.ParseExact(model.ChequeDateString, "yyyyMMdd", CultureInfo.InvariantCulture);
                            oOutGoingPayment.Checks.DueDate = Convert.ToDateTime(ChequeDate);
                            oOutGoingPayment.Checks.CheckSum = cashsum;
                            if (model.BankCode != "")
                            {
                                oOutGoingPayment.Checks.CountryCode = "SG";
                                oOutGoingPayment.Checks.BankCode = model.BankCode;
                            }
                            oOutGoingPayment.Checks.AccounttNum = model.AccountNo;
                            if (model.ChequeNo != string.Empty)
                            {
                                oOutGoingPayment.Checks.CheckNumber = Convert.ToInt32(model.ChequeNo);
                            }
                            string AccountCode = "";
                            // Uses the same 'Cheque' account lookup as PostingCashIn.
                            if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                            {
                                AccountCode = SingleQuery("SELECT Top 1 \"AcctCode\" FROM OACT T0 WHERE T0.\"U_PaymentMode\" <> '' and T0.\"U_PaymentMode\" = 'Cheque'");
                            }
                            else
                            {
                                AccountCode = SingleQuery("SELECT Top 1 AcctCode FROM OACT T0 WHERE T0.[U_PaymentMode] <> '' and T0.[U_PaymentMode] = 'Cheque'");
                            }
                            if (AccountCode != string.Empty)
                            {
                                oOutGoingPayment.Checks.CheckAccount = AccountCode;
                            }
                        }
                        else if (model.Paymode == "Cash")
                        {
                            oOutGoingPayment.CashSum = cashsum;
                            oOutGoingPayment.TaxDate = Convert.ToDateTime(transactionDate);

                            String CashAccCode = "";
                            string ProcessCode = model.CostCenterCodeAndName;
                            string Strprofitcenter = "";
                            if (ProcessCode != string.Empty)
                            {
                                Strprofitcenter = ProcessCode.Split('|')[0].Trim().ToString();
                            }
                            // Doubles single quotes so that the code stays inside the SQL literal.
                            string safeProfitCenter = Strprofitcenter.Replace("'", "''");
                            if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                            {
                                string one = "Select ifnull(@U_CashAcct@,'') from OPRC Where @PrcCode@ = '" + safeProfitCenter + "' ";
                                one = one.Replace("@", "\"");
                                CashAccCode = SingleQuery(one);
                            }
                            else
                            {
                                CashAccCode = SingleQuery("Select isnull(U_CashAcct,'') from OPRC Where PrcCode = '" + safeProfitCenter + "' ");
                            }
                            if (CashAccCode != string.Empty)
                            {
                                oOutGoingPayment.CashAccount = CashAccCode;
                            }
                        }
                        else
                        {
                            // Requires BankTransferDate in yyyyMMdd form, the same as for incoming
                            // payments.
                            DateTime BankTransferDate = DateTime.ParseExact(model.BankTransferDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                            oOutGoingPayment.TransferDate = BankTransferDate;
                            oOutGoingPayment.TransferSum = cashsum;

                            string BankAccCode = "";
                            if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                            {
                                BankAccCode = SingleQuery("SELECT Top 1 \"AcctCode\" FROM OACT T0 WHERE T0.\"U_PaymentMode\" <> '' and T0.\"U_PaymentMode\" = 'BankTransfer'");
                            }
                            else
                            {
                                BankAccCode = SingleQuery("SELECT Top 1 AcctCode FROM OACT T0 WHERE T0.[U_PaymentMode] <> '' and T0.[U_PaymentMode] = 'BankTransfer'");
                            }
                            if (BankAccCode != string.Empty)
                            {
                                oOutGoingPayment.TransferAccount = BankAccCode;
                            }
                        }
                        // Returns 0 on success. On a nonzero code, the error text is read before
                        // disconnecting.
                        maxCode = oOutGoingPayment.Add();
                        if (maxCode != 0)
                        {
                            string errMsg = oCompany.GetLastErrorDescription().ToString();
                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }
                            // The prefix names the outgoing document so callers can tell the two
                            // error sources apart.
                            objIncomingPaymentReturn.Error = "Cash Out / Outgoing Payment: " + errMsg.ToString().Replace('"', ' ').Trim();
                            _responseModel.ResponseData = objIncomingPaymentReturn;
                            _responseModel.StatusCode = (int)StatusCodes.Failed;
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;
                        }
                        else
                        {
                            // The new DocEntry is looked up in OVPM, the outgoing payment table,
                            // to get its DocNum.
                            string newEntry = oCompany.GetNewObjectKey().ToString();

                            string strSQLSeriesName = "";
                            if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                            {
                                strSQLSeriesName = "Select @DocNum@ from OVPM where @DocEntry@ ='" + newEntry + "'";
                                strSQLSeriesName = strSQLSeriesName.Replace("@", "\"");
                            }
                            else
                            {
                                strSQLSeriesName = "Select DocNum from OVPM where DocEntry='" + newEntry + "'";
                            }
                            string orderNumber = SingleQueryOrZero(strSQLSeriesName);
                            objIncomingPaymentReturn.DocNum = orderNumber;

                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }

                            _responseModel.ResponseData = objIncomingPaymentReturn;
                            _responseModel.StatusCode = (int)StatusCodes.OK;
                            _responseModel.StatusMessage = "Cash Out / Outgoing payment saved successfully";
                            return _responseModel;
                        }
                    }
                    else
                    {
                        // Uses the same message as PostingCashIn, even though this model is an
                        // outgoing payment.
                        objIncomingPaymentReturn.Error = "Customer code, Receipt Date and Reference No should not be empty";
                        _responseModel.ResponseData = objIncomingPaymentReturn;
                        _responseModel.StatusCode = (int)StatusCodes.Failed;
                        _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                        return _responseModel;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from parsing, user fields, queries or Add end here with the full
                    // exception text.
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    objIncomingPaymentReturn.Error = ex.ToString();
                    _responseModel.ResponseData = objIncomingPaymentReturn;
                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                // The connection failed, and the message from DIAPIConnectCompay is returned as
                // Error.
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
                IncomingPaymentReturn objIncomingPaymentReturn = new IncomingPaymentReturn();
                objIncomingPaymentReturn.Error = str.ToString();
                _responseModel.ResponseData = objIncomingPaymentReturn;
                _responseModel.StatusCode = (int)StatusCodes.Failed;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
        }
    }
}
