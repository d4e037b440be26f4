/*
 * Builds SAP Business One payment reports and posts incoming payments through the DI API. The two
 * list methods turn the CurrentUser filters into one SQL string, hand it to a new
 * SqlConnectionData and return that layer's responseData under the key "ReceiptList".
 * PostingIncomingPayment_Old connects the shared oCompany and builds a Payments object from the
 * IncomingPayment model. It can attach a signature image, adds one invoice or credit-note line per
 * receipt detail, and uses Paymode to choose cheque, cash or transfer before calling Add. All
 * three methods use fields shared across the BusinessLogic partial class (_responseModel,
 * _stringBuilder, Query, sqlDataAccessLayer, oCompany). The posting method disconnects oCompany on
 * each path it returns from.
 */
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.LogTracker;
using DorvoTor.Models.SqlConnections;
using SAPbobsCOM;
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using Attachments2 = SAPbobsCOM.Attachments2;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Returns payment rows from OVPM filtered by employee, card code and an optional date
        /// range. VPM1 and VPM2 are both joined on DocNum, so each combination of their matching
        /// lines gives its own row. Filters are applied as SQL LIKE patterns, so a value containing
        /// % or _ acts as a wildcard.
        /// </summary>
        public ResponseModel OutgoingPaymentList(CurrentUser model)
        {
            try
            {
                _responseModel = new ResponseModel();

                string SQuery1 = "";

                // An empty user and the literal "All" both go to the wildcard branch below. Any
                // other value is matched with LIKE against U_Employee, with null read as an empty
                // string. A null User also passes this test; the ?. then yields null, which
                // concatenates as an empty pattern.
                if (model.User != "" && model.User != "All")
                {
                    SQuery1 = " and IFNULL(T0.\"U_Employee\",'') like '" + model.User?.Replace("'", "''") + "' ";
                }

                if (model.User == "" || model.User == "All")
                {
                    // Here U_Employee is compared without IFNULL, so rows whose employee field is
                    // null do not match '%'.
                    SQuery1 = " and T0.\"U_Employee\" like '%' ";
                }

                string SQuery2;

                // An empty customer code becomes "%", so the CardCode LIKE filter accepts every
                // code. A non-empty code matches exactly unless it contains wildcard characters.
                if (model.CustomerCode != "")
                {
                    SQuery2 = model.CustomerCode;
                }
                else
                {
                    SQuery2 = "%";
                }
                // The date clause is rebuilt only when both bounds are given. The strings are
                // inserted as quoted literals, so they must be in a format the database accepts
                // for DocDate. BETWEEN includes both ends.
                if (model.FromDate != string.Empty && model.ToDate != string.Empty)
                {
                    Query = " and T0.\"DocDate\" BETWEEN '" + model.FromDate?.Replace("'", "''") + "' AND '" + model.ToDate?.Replace("'", "''") + "'";
                }

                // PayMode checks the sums in the order cheque, cash, transfer, so a payment with
                // both cheque and cash sums reports CHEQUE. PaidAmount takes the one sum that is
                // non-zero while the other three are zero. For example, CreditSum 250 with the
                // rest 0 gives 250, but CashSum 30 with TrsfrSum 20 matches no branch and yields
                // NULL. NNM1 is left-joined, but the WHERE test on T8.ObjectCode drops rows with
                // no series match. PaymentStatus is OnAccount when no OPCH row joined.
                string SQ = "SELECT (CASE WHEN T0.\"CheckSum\" <> 0 THEN 'CHEQUE' WHEN T0.\"CashSum\" <> 0 THEN 'CASH' WHEN T0.\"TrsfrSum\" <> 0 THEN 'BankTransfer' ELSE '' END) AS \"PayMode\", T0.\"DocNum\" AS \"Code\", CONCAT(T8.\"SeriesName\", CONCAT('-', T0.\"DocNum\")) AS \"ReceiptNo\", TO_CHAR(T0.\"DocDate\", 'DD/MM/YYYY') AS \"ReceiptDate\", T0.\"CardCode\" AS \"CustomerCode\", T0.\"CardName\" AS \"CustomerName\", T1.\"BankCode\", T3.\"BankName\", CASE WHEN T0.\"CheckSum\" = 0 AND T0.\"TrsfrSum\" = 0 AND T0.\"CashSum\" = 0 THEN T0.\"CreditSum\" WHEN T0.\"CheckSum\" = 0 AND T0.\"TrsfrSum\" = 0 AND T0.\"CreditSum\" = 0 THEN T0.\"CashSum\" WHEN T0.\"CheckSum\" = 0 AND T0.\"CreditSum\" = 0 AND T0.\"CashSum\" = 0 THEN T0.\"TrsfrSum\" WHEN T0.\"CreditSum\" = 0 AND T0.\"TrsfrSum\" = 0 AND T0.\"CashSum\" = 0 THEN T0.\"CheckSum\"  END AS \"PaidAmount\", T5.\"DocNum\" AS \"ReceiptNumber\", T4.\"DcntSum\" AS \"DiscountAmount\", REPLACE(CAST(T5.\"DocDate\" AS char(10)), '-', '') AS \"InvoiceDate\", CASE WHEN T5.\"DocNum\" IS NULL THEN 'OnAccount' ELSE 'PaidForInvoice' END AS \"PaymentStatus\",  IFNULL((CASE WHEN T5.\"DocStatus\" = 'O' THEN 'Open' ELSE 'Closed' END), '') AS \"ReceiptStatus\",  IFNULL((CASE WHEN T4.\"InvType\" = 13 THEN 'INV' END), '') AS \"PaymentType\", T4.\"SumApplied\" AS \"AmountPaidonInvoice\",   T5.\"DocCur\" AS \"CurrencyCode\", T6.\"CurrName\" AS \"CurrencyName\", T0.\"CreditSum\" AS \"CreditAmount\", T1.\"DueDate\" AS \"ChequeDate\",   T0.\"CheckAcct\" AS \"ChequeAccount\", T0.\"CheckSum\" AS \"ChequeAmount\", T2.\"DflAccount\" AS \"CustomerAccountNo\",   T0.\"CredSumFC\" AS \"FCreditAmount\", T4.\"AppliedFC\" AS \"FPaidAmount\", T0.\"CreateDate\", T0.\"UpdateDate\" AS \"ModifiedDate\",   T0.\"UserSign\" AS \"CreatedUserCode\" FROM OVPM T0 LEFT OUTER JOIN \"VPM1\" T1 ON T0.\"DocNum\" = T1.\"DocNum\" LEFT OUTER JOIN \"OCRD\" T2 ON T2.\"CardCode\" = T0.\"CardCode\" LEFT OUTER JOIN ODSC T3 ON T3.\"BankCode\" = T0.\"BankCode\"    LEFT OUTER JOIN VPM2 T4 ON T0.\"DocNum\" = T4.\"DocNum\" LEFT OUTER JOIN OPCH T5 ON T4.\"DocEntry\" = T5.\"DocEntry\"    LEFT OUTER JOIN OCRN T6 ON T6.\"CurrCode\" = T5.\"DocCur\"  LEFT OUTER JOIN NNM1 T8 ON T0.\"Series\" = T8.\"Series\" Where T8.\"ObjectCode\" = '46'  " + SQuery1 + " and T0.\"CardCode\" like '" + SQuery2?.Replace("'", "''") + "'" + Query + " ORDER BY T0.\"DocNum\" DESC";

                // The query text read by SqlConnectionData is the whole content of _stringBuilder
                // after this append. Query is then overwritten with that same text, so the date
                // clause it held does not outlast the call.
                _stringBuilder.Append(SQ);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                // Exceptions are only logged. Execution then reaches the return below with
                // whatever sqlDataAccessLayer currently refers to.
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }


            // The result of responseData is returned as it comes, with "ReceiptList" passed as the
            // key.
            return sqlDataAccessLayer.responseData("ReceiptList");
        }

        /// <summary>
        /// Lists payment documents filtered by employee, card code, an optional date range and a
        /// cost-centre code. Customer code and name come from the U_CardCode user field, not from
        /// the CardCode column used in the filter. Unlike OutgoingPaymentList, the invoice-related
        /// columns are constants (0 or empty), and VPM2 and OPCH are not joined.
        /// </summary>
        public ResponseModel CashOutList(CurrentUser model)
        {
            try
            {
                _responseModel = new ResponseModel();

                string SQuery1;
                // Only an empty user maps to "%". "All" is passed through here as a literal
                // pattern.
                if (model.User != "")
                {
                    SQuery1 = model.User;
                }
                else
                {
                    SQuery1 = "%";
                }

                string SQuery2;
                if (model.CustomerCode != "")
                {
                    SQuery2 = model.CustomerCode;
                }
                else
                {
                    SQuery2 = "%";
                }

                if (model.FromDate != string.Empty && model.ToDate != string.Empty)
                {
                    Query = " and T0.\"DocDate\" BETWEEN '" + model.FromDate?.Replace("'", "''") + "' AND '" + model.ToDate?.Replace("'", "''") + "'";
                }

                // CostCenterCodeAndName is split on '|' and only the trimmed first part is used,
                // e.g. "CC01 | Sales" gives "CC01". A value with no '|' is used whole after
                // trimming.
                string SCC = model.CostCenterCodeAndName;
                string SCCCode = "%";
                if (SCC != string.Empty)
                {
                    SCCCode = SCC.Split('|')[0].Trim().ToString();
                }


                // The VPM4 subquery keeps only payments whose DocEntry appears as a DocNum in VPM4
                // with a matching OcrCode. With the default "%", every payment with at least one
                // VPM4 row passes, and payments with none are excluded. U_Employee is wrapped in
                // IFNULL here, so "%" also matches null employees. PayMode and PaidAmount follow
                // the same rules as in OutgoingPaymentList.
                string SQ = "SELECT (CASE WHEN T0.\"CheckSum\" <> 0 THEN 'CHEQUE' WHEN T0.\"CashSum\" <> 0 THEN 'CASH' WHEN T0.\"TrsfrSum\" <> 0 THEN 'BankTransfer' ELSE '' END) AS \"PayMode\", T0.\"DocNum\" AS \"Code\", CONCAT(T8.\"SeriesName\", CONCAT('-', T0.\"DocNum\")) AS \"ReceiptNo\", REPLACE(CAST(T0.\"DocDate\" AS char(10)), '-', '') AS \"ReceiptDate\", IFNULL(T0.\"U_CardCode\",'') AS \"CustomerCode\", IFNULL((Select \"CardName\" from OCRD Where \"CardCode\" =  IFNULL(T0.\"U_CardCode\",'')), '') AS \"CustomerName\", T1.\"BankCode\", T3.\"BankName\", CASE WHEN T0.\"CheckSum\" = 0 AND T0.\"TrsfrSum\" = 0 AND T0.\"CashSum\" = 0 THEN T0.\"CreditSum\" WHEN T0.\"CheckSum\" = 0 AND T0.\"TrsfrSum\" = 0 AND T0.\"CreditSum\" = 0 THEN T0.\"CashSum\" WHEN T0.\"CheckSum\" = 0 AND T0.\"CreditSum\" = 0 AND T0.\"CashSum\" = 0 THEN T0.\"TrsfrSum\" WHEN T0.\"CreditSum\" = 0 AND T0.\"TrsfrSum\" = 0 AND T0.\"CashSum\" = 0 THEN T0.\"CheckSum\" END AS \"PaidAmount\", T0.\"DocNum\" AS \"ReceiptNumber\", 0 AS \"DiscountAmount\", REPLACE(CAST(T0.\"DocDate\" AS char(10)), '-', '') AS \"InvoiceDate\", '' AS \"PaymentStatus\", IFNULL((CASE WHEN T0.\"Status\" = 'O' THEN 'Open' ELSE 'Closed' END), '') AS \"ReceiptStatus\", '' AS \"PaymentType\", 0 AS \"AmountPaidonInvoice\", T0.\"DocCurr\" AS \"CurrencyCode\", T6.\"CurrName\" AS \"CurrencyName\", T0.\"CreditSum\" AS \"CreditAmount\", T1.\"DueDate\" AS \"ChequeDate\", T0.\"CheckAcct\" AS \"ChequeAccount\", T0.\"CheckSum\" AS \"ChequeAmount\", T2.\"DflAccount\" AS \"CustomerAccountNo\", T0.\"CredSumFC\" AS \"FCreditAmount\", 0 AS \"FPaidAmount\", T0.\"CreateDate\", T0.\"UpdateDate\" AS \"ModifiedDate\", T0.\"UserSign\" AS \"CreatedUserCode\" FROM OVPM T0 LEFT OUTER JOIN VPM1 T1 ON T0.\"DocNum\" = T1.\"DocNum\" LEFT OUTER JOIN \"OCRD\" T2 ON T2.\"CardCode\" = T0.\"CardCode\" LEFT OUTER JOIN ODSC T3 ON T3.\"BankCode\" = T0.\"BankCode\" LEFT OUTER JOIN NNM1 T8 ON T0.\"Series\" = T8.\"Series\" LEFT OUTER JOIN OCRN T6 ON T6.\"CurrCode\" = T0.\"DocCurr\" Where T8.\"ObjectCode\" = '46' and IFNULL(T0.\"U_Employee\",'') Like '" + SQuery1?.Replace("'", "''") + "' and T0.\"CardCode\" like '" + SQuery2?.Replace("'", "''") + "'" + Query + " and T0.\"DocEntry\" in (select DISTINCT \"DocNum\" from VPM4 where IFNULL(\"OcrCode\",'') like '" + SCCCode.Replace("'", "''") + "') ORDER BY T0.\"DocNum\" DESC";

                _stringBuilder.Append(SQ);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
                // DBName is taken from the model, so the list runs against the database the caller
                // names. A null DBName leaves the property null rather than empty.
                sqlDataAccessLayer.DBName = "";
                sqlDataAccessLayer.DBName = model.DBName;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }


            return sqlDataAccessLayer.responseData("ReceiptList");
        }

        /// <summary>
        /// Posts one incoming payment for a customer through the DI API and returns a
        /// ResponseModel. StatusCode is 1 with the new DocNum on success, or 2 with an error text
        /// otherwise. The payment date is always the current server date. ReceiptsDetail lines
        /// supply the applied amounts, and their sum becomes the cheque, cash or transfer total.
        /// </summary>
        internal ResponseModel PostingIncomingPayment_Old(IncomingPayment model)
        {
            string DIAPIResult = DIAPIConnectCompay();
            IncomingPaymentReturn incomingPaymentReturn = new IncomingPaymentReturn();
            // Success is recognised only by this exact message text. Any other string from
            // DIAPIConnectCompay is returned as the error in the else branch.
            if (DIAPIResult == "Company Connected Successfully")
            {
                try
                {
                    write_log("DB Connected");

                    int payment;

                    string CustomerCode = model.CustomerCode;

                    write_log("Bind Receipt date as Current date");
                    // The date is formatted as yyyyMMdd and parsed back below, which yields today
                    // at midnight. The PaymentDate empty check therefore never fails, so only
                    // CustomerCode and RefNo decide whether the payment is built.
                    DateTime CurrentDate = DateTime.Now;
                    string PaymentDate = CurrentDate.ToString("yyyyMMdd");

                    string RefNo = model.RefNo;
                    string Remarks = model.Remark;

                    if (CustomerCode != "" && PaymentDate != string.Empty && RefNo != "")
                    {
                        //Document Creation

                        write_log("Add mode. Before Create Object");
                        // The payment itself is not stored until the single oPayments.Add call
                        // further down. Every field below is set on this object before that call.
                        Payments oPayments = (Payments)oCompany.GetBusinessObject(BoObjectTypes.oIncomingPayments);

                        DateTime ParsedDocdate = DateTime.ParseExact(PaymentDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);

                        oPayments.DocType = BoRcptTypes.rCustomer;
                        oPayments.CardCode = model.CustomerCode;
                        oPayments.DocDate = Convert.ToDateTime(ParsedDocdate);
                        oPayments.CounterReference = "Mobile";

                        write_log("Bind JournalRemarks");
                        oPayments.JournalRemarks = "Receipt - " + model.CustomerName;
                        oPayments.Remarks = Remarks;

                        string PaymentType = string.Empty;
                        // Null BankPaymentType and Paymode become empty strings so the != ""
                        // checks can guard the user-field writes. Those fields are left untouched
                        // when empty, while U_Employee is always written from CreateUser.
                        if (model.BankPaymentType == null) PaymentType = "";
                        else PaymentType = model.BankPaymentType;

                        write_log("Bind U_PaymentType");
                        if (PaymentType.ToString() != "")
                        {
                            oPayments.UserFields.Fields.Item("U_PaymentType").Value = PaymentType;
                        }

                        write_log("Bind U_Employee");
                        oPayments.UserFields.Fields.Item("U_Employee").Value = model.CreateUser;

                        string Paymode = string.Empty;
                        if (model.Paymode == null) Paymode = "";
                        else Paymode = model.Paymode;

                        write_log("Bind U_Paymode");
                        if (Paymode.ToString() != "")
                        {
                            oPayments.UserFields.Fields.Item("U_PayMode").Value = Paymode;
                        }

                        string signature = model.Signature;
                        string SignaturePath = string.Empty;

                        // A null Signature also passes this test. Convert.FromBase64String then
                        // throws, and the catch below clears SignaturePath so the payment
                        // continues without an attachment.
                        if (signature != string.Empty)
                        {
                            try
                            {
                                byte[] bytes = Convert.FromBase64String(signature);
                                System.Drawing.Image image;
                                using (MemoryStream ms = new MemoryStream(bytes))
                                {
                                    // Image.FromStream needs its stream to stay open for the
                                    // image's lifetime. Copying it into a new Bitmap lets the
                                    // MemoryStream be disposed before the image is saved.
                                    image = new System.Drawing.Bitmap(System.Drawing.Image.FromStream(ms));
                                }

                                string filepath = "";

                                // The attachment folder is read from OADP, using IFNULL on HANA
                                // and ISNULL otherwise to turn null into an empty string.
                                if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                                {
                                    filepath = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                }
                                else
                                {
                                    filepath = SingleQuery("Select ISNULL(AttachPath,'') as AttachPath from OADP");
                                }

                                string SigPath = SingleBackslashes(filepath);
                                // The name carries a timestamp down to the second, so two
                                // signatures saved in the same second get the same path.
                                SignaturePath = SigPath + "Signature_Receipt" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                image.Save(SignaturePath, System.Drawing.Imaging.ImageFormat.Bmp);
                            }
                            catch (Exception)
                            {
                                // Any failure while decoding or saving ends here. An empty path
                                // means no attachment is created.
                                SignaturePath = "";
                            }
                        }

                        if (SignaturePath != "")
                        {
                            Attachments2 oAtt = oCompany.GetBusinessObject(BoObjectTypes.oAttachments2) as Attachments2;
                            oAtt.Lines.Add();
                            oAtt.Lines.FileName = Path.GetFileNameWithoutExtension(SignaturePath);
                            // FileExtension is stored without its leading dot, e.g. ".Bmp" becomes
                            // "Bmp".
                            oAtt.Lines.FileExtension = Path.GetExtension(SignaturePath).Substring(1);
                            oAtt.Lines.SourcePath = Path.GetDirectoryName(SignaturePath);
                            oAtt.Lines.Override = BoYesNoEnum.tYES;
                            // On success, the key from GetNewObjectKey links the attachment to the
                            // payment. On failure, the error text is read but not reported, and
                            // the payment is still posted without an attachment.
                            if (oAtt.Add() == 0)//Add success, storage it DB
                            {
                                int newEntry = int.Parse(oCompany.GetNewObjectKey());
                                oPayments.AttachmentEntry = newEntry;
                            }
                            else
                            {
                                string err = oCompany.GetLastErrorDescription().ToString();
                            }
                        }

                        // Amount accumulates the sum applied across all lines. After the loop it
                        // becomes the total of whichever payment means is chosen.
                        double Amount = 0;

                        foreach (ReceiptsDetail ride in model.ReceiptsDetail)
                        {
                            write_log("Entering Receipt Details");
                            // Lines with an empty Paidamount are skipped. Only paymentType "INV"
                            // and "SR" add a line; any other type is ignored without error.
                            if (ride.Paidamount != "")
                            {
                                //INVOICE
                                if (ride.paymentType == "INV")
                                {
                                    oPayments.Invoices.InvoiceType = BoRcptInvTypes.it_Invoice;

                                    string InvEntry = "";
                                    if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                                    {
                                        string QryInvEntry = "Select \"DocEntry\" from OINV where \"DocNum\" = '" + Convert.ToString(ride.InvoiceNo)?.Replace("'", "''") + "'";
                                        QryInvEntry = QryInvEntry.Replace("@", "\"");
                                        write_log("Query Execution about get invoice docentry : " + QryInvEntry);
                                        InvEntry = SingleQuery(QryInvEntry);
                                    }
                                    else
                                    {
                                        // The invoice is found by DocNum and its DocEntry is used.
                                        // If the lookup does not return a number, Convert.ToInt32
                                        // throws and the outer catch returns the exception text.
                                        InvEntry = SingleQuery("Select DocEntry from OINV where DocNum = '" + Convert.ToString(ride.InvoiceNo)?.Replace("'", "''") + "'");
                                    }

                                    oPayments.Invoices.DocEntry = Convert.ToInt32(InvEntry);

                                    if (ride.DiscountAmount != "")
                                    {
                                        oPayments.Invoices.TotalDiscount = Convert.ToDouble(ride.DiscountAmount);
                                    }

                                    // Balance is the open amount, DocTotal minus PaidToDate, read
                                    // as text from the database.
                                    string Balance = "";
                                    if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                                    {
                                        string Query10 = "Select \"DocTotal\" - \"PaidToDate\" from OINV where \"DocEntry\" = '" + InvEntry + "'";
                                        Query10 = Query10.Replace("@", "\"");
                                        write_log("Query Execution about get InvoiceBalance : " + Query10);
                                        Balance = SingleQuery(Query10);
                                    }
                                    else
                                    {
                                        Balance = SingleQuery("Select DocTotal - PaidToDate from OINV where DocEntry = '" + InvEntry + "'");
                                    }

                                    double Paid = Convert.ToDouble(ride.Paidamount);
                                    decimal Balance2 = Decimal.Round(Convert.ToDecimal(Balance), 2);
                                    // An empty discount is set to "0" here, after the
                                    // TotalDiscount check above, so the arithmetic below can
                                    // convert it.
                                    if (ride.DiscountAmount == "") { ride.DiscountAmount = "0"; }
                                    double Balance3 = Convert.ToDouble(Balance2) - Convert.ToDouble(ride.DiscountAmount);

                                    // If the rounded balance less discount equals the paid amount
                                    // exactly, the unrounded balance less discount is applied and
                                    // the invoice is settled in full. For example, balance
                                    // 100.004, discount 5 and paid 95 give Balance3 95, a match,
                                    // so SumApplied is 95.004. Otherwise the paid amount is
                                    // applied as sent, e.g. paid 50 applies 50.
                                    if (Balance3 == Paid)
                                    {
                                        oPayments.Invoices.SumApplied = Convert.ToDouble(Balance) - Convert.ToDouble(ride.DiscountAmount);
                                        Amount = Amount + Convert.ToDouble(Balance) - Convert.ToDouble(ride.DiscountAmount);
                                    }
                                    else
                                    {
                                        oPayments.Invoices.SumApplied = Convert.ToDouble(ride.Paidamount);
                                        Amount += Convert.ToDouble(ride.Paidamount);
                                    }

                                    // Add appends the current line and moves to a fresh one, so
                                    // each receipt detail fills its own Invoices line.
                                    oPayments.Invoices.Add();
                                }
                                //CREDIT ADVICE
                                else if (ride.paymentType == "SR")
                                {
                                    // Credit notes are read from ORIN and their open amount is
                                    // negated. The paid amount therefore matches only when sent as
                                    // a negative value: an open amount of 40 gives -40, so
                                    // Paidamount "-40" applies -40 and lowers Amount by 40.
                                    oPayments.Invoices.InvoiceType = BoRcptInvTypes.it_CredItnote;

                                    string InvEntry2 = "";
                                    if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                                    {
                                        string QryInvEntry2 = "Select \"DocEntry\" from ORIN where \"DocNum\" = '" + Convert.ToString(ride.InvoiceNo)?.Replace("'", "''") + "'";
                                        QryInvEntry2 = QryInvEntry2.Replace("@", "\"");
                                        InvEntry2 = SingleQuery(QryInvEntry2);
                                    }
                                    else
                                    {
                                        InvEntry2 = SingleQuery("Select DocEntry from ORIN where DocNum = '" + Convert.ToString(ride.InvoiceNo)?.Replace("'", "''") + "'");
                                    }

                                    oPayments.Invoices.DocEntry = Convert.ToInt32(InvEntry2);

                                    if (ride.DiscountAmount != "")
                                    {
                                        oPayments.Invoices.TotalDiscount = Convert.ToDouble(ride.DiscountAmount);
                                    }

                                    string Balance2 = "";
                                    if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                                    {
                                        string Query10 = "Select -1 *(\"DocTotal\" - \"PaidToDate\") from ORIN where \"DocEntry\" = '" + InvEntry2 + "'";
                                        Query10 = Query10.Replace("@", "\"");
                                        Balance2 = SingleQuery(Query10);
                                    }
                                    else
                                    {
                                        Balance2 = SingleQuery("Select -1 *(DocTotal - PaidToDate) from ORIN where DocEntry = '" + InvEntry2 + "'");
                                    }

                                    double Paid = Convert.ToDouble(ride.Paidamount);
                                    decimal Balance3 = Decimal.Round(Convert.ToDecimal(Balance2), 2);
                                    if (ride.DiscountAmount == "") { ride.DiscountAmount = "0"; }
                                    double Balance4 = Convert.ToDouble(Balance3) - Convert.ToDouble(ride.DiscountAmount);

                                    if (Balance4 == Paid)
                                    {
                                        oPayments.Invoices.SumApplied = Convert.ToDouble(Balance2) - Convert.ToDouble(ride.DiscountAmount);
                                        Amount = Amount + Convert.ToDouble(Balance2) - Convert.ToDouble(ride.DiscountAmount);
                                    }
                                    else
                                    {
                                        oPayments.Invoices.SumApplied = Convert.ToDouble(ride.Paidamount);
                                        Amount += Convert.ToDouble(ride.Paidamount);
                                    }

                                    oPayments.Invoices.Add();

                                }
                            }
                        }


                        //CHEQUE
                        if (model.Paymode == "Cheque")
                        {
                            // Paymode is compared case-sensitively. "Cheque" and "Cash" select
                            // those branches, and any other value, including empty, falls to bank
                            // transfer. ChequeDateString must be exactly in yyyyMMdd form, or
                            // ParseExact throws into the outer catch.
                            DateTime DueDate = DateTime.ParseExact(model.ChequeDateString, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                            oPayments.Checks.DueDate = Convert.ToDateTime(DueDate);
                            oPayments.Checks.CheckSum = Amount;
                            // CountryCode is fixed to "SG" and is set only together with a bank
                            // code.
                            if (model.BankCode != "")
                            {
                                oPayments.Checks.CountryCode = "SG";
                                oPayments.Checks.BankCode = model.BankCode;
                            }
                            oPayments.Checks.AccounttNum = model.AccountNo;
                            if (model.ChequeNo != string.Empty)
                            {
                                // A non-empty ChequeNo must parse as an Int32. An empty value
                                // leaves CheckNumber unset.
                                oPayments.Checks.CheckNumber = Convert.ToInt32(model.ChequeNo);
                            }
                            string Account = "";
                            if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                            {
                                // The GL account is the first OACT row whose U_PaymentMode equals
                                // the mode name. With no ORDER BY, the database decides which row
                                // wins among several. When none matches, the account is left
                                // unset; the cash and transfer branches work the same way.
                                Account = SingleQuery("SELECT Top 1 \"AcctCode\" FROM OACT T0 WHERE T0.\"U_PaymentMode\" <> '' and T0.\"U_PaymentMode\" = 'Cheque'");
                            }
                            else
                            {
                                Account = SingleQuery("SELECT Top 1 AcctCode FROM OACT T0 WHERE T0.[U_PaymentMode] <> '' and T0.[U_PaymentMode] = 'Cheque'");
                            }


                            if (Account != string.Empty)
                            {
                                oPayments.Checks.CheckAccount = Account;
                            }
                        }



                        //CASH
                        else if (model.Paymode == "Cash")
                        {
                            oPayments.CashSum = Amount;
                            // Only the cash branch sets TaxDate, to the current time.
                            oPayments.TaxDate = DateTime.Now;

                            string Account = "";
                            if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                            {
                                Account = SingleQuery("SELECT Top 1 \"AcctCode\" FROM OACT T0 WHERE T0.\"U_PaymentMode\" <> '' and T0.\"U_PaymentMode\" = 'Cash'");
                            }
                            else
                            {
                                Account = SingleQuery("SELECT Top 1 AcctCode FROM OACT T0 WHERE T0.[U_PaymentMode] <> '' and T0.[U_PaymentMode] = 'Cash'");
                            }


                            if (Account != string.Empty)
                            {
                                oPayments.CashAccount = Account;

                            }


                        }

                        //DIRECTBANK
                        else
                        {
                            // BankTransferDate must be in yyyyMMdd form, or ParseExact throws and
                            // the outer catch returns the exception.
                            DateTime BankDate = DateTime.ParseExact(model.BankTransferDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                            oPayments.TransferDate = BankDate;

                            oPayments.TransferSum = Amount;

                            string Account = "";
                            if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                            {
                                Account = SingleQuery("SELECT Top 1 \"AcctCode\" FROM OACT T0 WHERE T0.\"U_PaymentMode\" <> '' and T0.\"U_PaymentMode\" = 'BankTransfer'");
                            }
                            else
                            {
                                Account = SingleQuery("SELECT Top 1 AcctCode FROM OACT T0 WHERE T0.[U_PaymentMode] <> '' and T0.[U_PaymentMode] = 'BankTransfer'");
                            }


                            if (Account != string.Empty)
                            {
                                oPayments.TransferAccount = Account;
                            }

                        }

                        // Add returns 0 on success and a non-zero code otherwise. On failure the
                        // error text is fetched from the company before it is disconnected.
                        payment = oPayments.Add();

                        if (payment != 0)
                        {
                            string errorPayment = oCompany.GetLastErrorDescription().ToString();

                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }
                            // Double quotes in the DI API message are replaced by spaces, and the
                            // result is trimmed.
                            incomingPaymentReturn.Error = "Incoming Payment:" + errorPayment.ToString().Replace('"', ' ').Trim();

                            _responseModel.ResponseData = incomingPaymentReturn;
                            _responseModel.StatusCode = 2;
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;


                        }
                        else
                        {
                            // GetNewObjectKey gives the DocEntry of the stored payment. The DocNum
                            // returned to the caller is then read from ORCT by that key through
                            // SingleQueryOrZero.
                            string NewIncomingPaymentDocEntry = oCompany.GetNewObjectKey().ToString();
                            string NewIncomingPaymentDocNum = "";

                            if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                            {
                                string QryNewIncomingPaymentDocNum = "Select \"DocNum\" from ORCT where \"DocEntry\" = '" + NewIncomingPaymentDocEntry + "'";
                                QryNewIncomingPaymentDocNum = QryNewIncomingPaymentDocNum.Replace("@", "\"");
                                NewIncomingPaymentDocNum = SingleQueryOrZero(QryNewIncomingPaymentDocNum);
                            }
                            else
                            {
                                NewIncomingPaymentDocNum = SingleQueryOrZero("Select \"DocNum\" from ORCT where \"DocEntry\" = '" + NewIncomingPaymentDocEntry + "'");
                            }

                            incomingPaymentReturn.DocNum = NewIncomingPaymentDocNum;

                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }
                            _responseModel.ResponseData = incomingPaymentReturn;
                            _responseModel.StatusCode = 1;
                            _responseModel.StatusMessage = "Receipt / Incoming payment saved successfully";
                            return _responseModel;
                        }
                    }
                    else
                    {
                        // Reached when CustomerCode or RefNo is empty. Nothing has been added to
                        // the company database at this point.
                        incomingPaymentReturn.Error = "Customer code, Receipt Date and Reference No should not be empty";

                        _responseModel.ResponseData = incomingPaymentReturn;
                        _responseModel.StatusCode = 2;
                        _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                        return _responseModel;
                    }


                }
                catch (Exception ex)
                {
                    // Any exception after connecting, including parse failures in the lines or
                    // dates, disconnects the company and returns the full exception text as the
                    // error.
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }

                    incomingPaymentReturn.Error = ex.ToString();

                    _responseModel.ResponseData = incomingPaymentReturn;
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                // Even when connecting failed, the company is disconnected if it reports itself as
                // connected.
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }

                incomingPaymentReturn.Error = DIAPIResult.ToString();

                _responseModel.ResponseData = incomingPaymentReturn;
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
        }
    }
}
