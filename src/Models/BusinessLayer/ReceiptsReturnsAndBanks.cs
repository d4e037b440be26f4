/*
 * Builds read-only SQL queries against an SAP Business One company database and creates customer
 * business partners through the DI API. Payment, cash-out, sales-return and bank lookups share one
 * pattern: they append SQL to the shared _stringBuilder, create a new SqlConnectionData, give it
 * the text and, where the model carries one, the database name, then return that object's
 * responseData with a tag naming the result. PostingBPCustomer instead uses the shared oCompany
 * connection. It opens the connection first, runs the duplicate check and the creation through
 * that connection, and disconnects in its finally block. Success is reported as StatusCode 1 and
 * failure as StatusCode 2.
 */
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.LogTracker;
using DorvoTor.Models.SqlConnections;
using Newtonsoft.Json;
using SAPbobsCOM;
using System.Configuration;
using System.Linq;
using System;
using System.IO;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Returns one non-cancelled receipt by its document number. The row is built from the ORCT
        /// header joined to the partner, its VAT group, the RCT1 cheque lines and the bank names.
        /// The cheque join is LEFT OUTER on RCT1.DocNum = ORCT.DocEntry, so there is one row per
        /// cheque line: a receipt with two cheques gives two rows, and one with none gives a single
        /// row where IFNULL sets CheckSum and CheckNumber to 0 and BankCode, Branch and BankName to
        /// ''.
        /// </summary>
        public ResponseModel ReceiptDetails(ReceiptNumber model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string query = "";
                if (model.ReceiptNo == "")
                {
                    model.ReceiptNo = "%";
                }
                // TaxType turns the partner's VAT group into a single letter: 'IN' becomes 'I',
                // 'EX' becomes 'E' and 'ZR' becomes 'Z'. Any other group, or a missing partner,
                // leaves the CASE without a match, so it yields NULL and IFNULL turns that into
                // ''. Dates come back as DD/MM/YYYY text, and the receipt number is passed through
                // EscapeSqlValue before it is placed inside the quoted literal.
                _stringBuilder.Append("SELECT T0.\"DocEntry\", T0.\"CardCode\" AS \"CustomerCode\", T0.\"CardName\" AS \"CustomerName\", T0.\"DocNum\" AS \"Code\", T0.\"DocNum\" AS \"ReceiptNo\",\r\n                             " +
                    "TO_VARCHAR(T0.\"DocDate\", 'DD/MM/YYYY') AS \"ReceiptDate\", T0.\"DocTotal\" AS \"NetTotal\", T0.\"CntctCode\" AS \"ContactPersonCode\", T0.\"CreateDate\", T0.\"UpdateDate\", T0.\"Comments\" AS \"Remark\", T0.\"DocTotalFC\" AS \"FDocTotal\", T0.\"VatSumFC\" AS \"FTaxAmount\", T0.\"DocTotal\" AS \"Total\", T0.\"DocTotalFC\" AS \"FTotal\", T0.\"VatSum\" AS \"TaxTotal\", T0.\"CreateDate\", T0.\"UpdateDate\", (SELECT TOP 1 \"CompnyName\" FROM OADM) AS \"CompanyCode\", T0.\"DocTotal\", T0.\"DocRate\", " +
                    "IFNULL((CASE WHEN T6.\"ECVatGroup\" = 'IN' THEN 'I' WHEN T6.\"ECVatGroup\" = 'EX' THEN 'E' WHEN T6.\"ECVatGroup\" = 'ZR' THEN 'Z' END), '') AS \"TaxType\", T6.\"ECVatGroup\" AS \"TaxCode\", T7.\"Rate\" AS \"TaxPerc\", T0.\"U_PaymentType\" AS \"PaymentType\", T0.\"U_PayMode\" AS \"PayMode\", IFNULL(T5.\"CheckSum\", 0) AS \"CheckSum\", TO_VARCHAR(T5.\"DueDate\", 'DD/MM/YYYY') AS \"CheckDueDate\", IFNULL(T5.\"CheckNum\", 0) AS \"CheckNumber\", IFNULL(T5.\"BankCode\", '') AS \"BankCode\", IFNULL(T5.\"Branch\", '') AS \"Branch\", IFNULL(T4.\"BankName\", '') AS \"BankName\", IFNULL(CAST(T0.\"TrsfrDate\" AS varchar(23)), '') AS \"BankTransferDate\", T0.\"AtcEntry\" AS \"AttachmentEntry\",T0.\"NoDocSum\" AS \"NoDocSum\"    FROM " +
                    "\"ORCT\" T0 LEFT OUTER JOIN OCRD T6 ON T0.\"CardCode\" = T6.\"CardCode\" LEFT OUTER JOIN OVTG T7 ON T6.\"ECVatGroup\" = T7.\"Code\" LEFT OUTER JOIN RCT1 T5 ON T5.\"DocNum\" = T0.\"DocEntry\" LEFT OUTER JOIN ODSC T4 ON T4.\"BankCode\" = T5.\"BankCode\" Where T0.\"Canceled\" = 'N' and T0.\"DocNum\" = '" + EscapeSqlValue(model.ReceiptNo) + "' ");
                // A fresh data-access object is created for every call. Query is also copied into
                // the class field so the last SQL text stays readable after the call.
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
                sqlDataAccessLayer.DBName = "";
                // The target database comes from the caller's model, so the same query runs
                // against whichever company database the request names.
                sqlDataAccessLayer.DBName = model.DBName;
            }
            catch (Exception ex)
            {
                // Errors raised while the SQL is being built are logged and not rethrown.
                // Execution still falls through to responseData on sqlDataAccessLayer.
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("ReceiptDetails");
        }
        /// <summary>
        /// Gives the same result shape as ReceiptDetails, but reads an outgoing payment from OVPM
        /// and its cheque lines from VPM1 instead of the receipt tables. Column aliases such as
        /// CustomerCode and ReceiptNo are kept the same, so callers can read either result with the
        /// same field names.
        /// </summary>
        public ResponseModel OutgoingPaymentDetails(ReceiptNumber model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string query = "";
                if (model.ReceiptNo == "")
                {
                    model.ReceiptNo = "%";
                }
                // Only the source tables differ from the receipt query. The TaxType mapping, the
                // IFNULL defaults for payments without cheques and the DD/MM/YYYY date formatting
                // are the same.
                _stringBuilder.Append("SELECT T0.\"DocEntry\", T0.\"CardCode\" AS \"CustomerCode\", T0.\"CardName\" AS \"CustomerName\", T0.\"DocNum\" AS \"Code\", T0.\"DocNum\" AS \"ReceiptNo\",\r\n                             " +
                    "TO_VARCHAR(T0.\"DocDate\", 'DD/MM/YYYY') AS \"ReceiptDate\", T0.\"DocTotal\" AS \"NetTotal\", T0.\"CntctCode\" AS \"ContactPersonCode\", T0.\"CreateDate\", T0.\"UpdateDate\", \r\n                                      " +
                    "T0.\"Comments\" AS \"Remark\", T0.\"DocTotalFC\" AS \"FDocTotal\", T0.\"VatSumFC\" AS \"FTaxAmount\", T0.\"DocTotal\" AS \"Total\", T0.\"DocTotalFC\" AS \"FTotal\",\r\n                              T0.\"VatSum\" AS \"TaxTotal\", T0.\"CreateDate\", T0.\"UpdateDate\", (SELECT TOP 1 \"CompnyName\" FROM OADM) AS \"CompanyCode\", T0.\"DocTotal\", T0.\"DocRate\", \r\n" +
                    "                           IFNULL((CASE WHEN T6.\"ECVatGroup\" = 'IN' THEN 'I' WHEN T6.\"ECVatGroup\" = 'EX' THEN 'E' WHEN T6.\"ECVatGroup\" = 'ZR' THEN 'Z' END), '') AS \"TaxType\", T6.\"ECVatGroup\" \r\n                          AS \"TaxCode\", T7.\"Rate\" AS \"TaxPerc\", T0.\"U_PaymentType\" AS \"PaymentType\", T0.\"U_PayMode\" AS \"PayMode\", IFNULL(T5.\"CheckSum\", 0) AS \"CheckSum\", " +
                    "TO_VARCHAR(T5.\"DueDate\", 'DD/MM/YYYY') AS \"CheckDueDate\", IFNULL(T5.\"CheckNum\", 0) AS \"CheckNumber\", IFNULL(T5.\"BankCode\", '') AS \"BankCode\", IFNULL(T5.\"Branch\", '') AS \"Branch\", IFNULL(T4.\"BankName\", '') AS \"BankName\", IFNULL(CAST(T0.\"TrsfrDate\" AS varchar(23)), '') AS \"BankTransferDate\", T0.\"AtcEntry\" AS \"AttachmentEntry\",T0.\"NoDocSum\" AS \"NoDocSum\"    FROM " +
                    "\"OVPM\" T0 LEFT OUTER JOIN OCRD T6 ON T0.\"CardCode\" = T6.\"CardCode\" LEFT OUTER JOIN OVTG T7 ON T6.\"ECVatGroup\" = T7.\"Code\" LEFT OUTER JOIN VPM1 T5 ON T5.\"DocNum\" = T0.\"DocEntry\" LEFT OUTER JOIN ODSC T4 ON T4.\"BankCode\" = T5.\"BankCode\" Where T0.\"Canceled\" = 'N' and T0.\"DocNum\" = '" + EscapeSqlValue(model.ReceiptNo) + "' ");
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
                sqlDataAccessLayer.DBName = "";
                sqlDataAccessLayer.DBName = model.DBName;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            // The tag "OutgoingPaymentDetails" is passed to responseData alongside the query built
            // above.
            return sqlDataAccessLayer.responseData("OutgoingPaymentDetails");
        }

        /// <summary>
        /// Reads the same OVPM and VPM1 document as OutgoingPaymentDetails, but formats dates
        /// differently and has no NoDocSum column. ReceiptDate is cast to char(10) with its dashes
        /// removed, so a YYYY-MM-DD value becomes the eight digits YYYYMMDD. CheckDueDate is the
        /// raw value cast to varchar(23), or '' when there is no cheque line.
        /// </summary>
        public ResponseModel CashOutDetails(ReceiptNumber model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string query = "";
                if (model.ReceiptNo == "")
                {
                    model.ReceiptNo = "%";
                }
                _stringBuilder.Append("SELECT T0.\"DocEntry\", T0.\"CardCode\" AS \"CustomerCode\", T0.\"CardName\" AS \"CustomerName\", T0.\"DocNum\" AS \"Code\", T0.\"DocNum\" AS \"ReceiptNo\", " +
                    "REPLACE(CAST(T0.\"DocDate\" AS char(10)), '-', '') AS \"ReceiptDate\", T0.\"DocTotal\" AS \"NetTotal\", T0.\"CntctCode\" AS \"ContactPersonCode\", T0.\"CreateDate\", T0.\"UpdateDate\", " +
                    "T0.\"Comments\" AS \"Remark\", T0.\"DocTotalFC\" AS \"FDocTotal\", T0.\"VatSumFC\" AS \"FTaxAmount\", T0.\"DocTotal\" AS \"Total\", T0.\"DocTotalFC\" AS \"FTotal\", T0.\"VatSum\" AS \"TaxTotal\", " +
                    "T0.\"CreateDate\", T0.\"UpdateDate\", (SELECT TOP 1 \"CompnyName\" FROM OADM) AS \"CompanyCode\", T0.\"DocTotal\", T0.\"DocRate\", IFNULL((CASE WHEN T6.\"ECVatGroup\" = 'IN' THEN 'I' WHEN T6.\"ECVatGroup\" = 'EX' THEN 'E' WHEN T6.\"ECVatGroup\" = 'ZR' THEN 'Z' END), '') AS \"TaxType\", " +
                    "T6.\"ECVatGroup\" AS \"TaxCode\", T7.\"Rate\" AS \"TaxPerc\", T0.\"U_PaymentType\" AS \"PaymentType\", T0.\"U_PayMode\" AS \"PayMode\", IFNULL(T5.\"CheckSum\", 0) AS \"CheckSum\", " +
                    "IFNULL(CAST(T5.\"DueDate\" AS varchar(23)), '') AS \"CheckDueDate\", " +
                    "IFNULL(T5.\"CheckNum\", 0) AS \"CheckNumber\", IFNULL(T5.\"BankCode\", '') AS \"BankCode\", IFNULL(T5.\"Branch\", '') AS \"Branch\", " +
                    "IFNULL(T4.\"BankName\", '') AS \"BankName\", IFNULL(CAST(T0.\"TrsfrDate\" AS varchar(23)), '') AS \"BankTransferDate\", " +
                    "T0.\"AtcEntry\" AS \"AttachmentEntry\" FROM \"OVPM\" T0 LEFT OUTER JOIN OCRD T6 ON T0.\"CardCode\" = T6.\"CardCode\" LEFT OUTER JOIN " +
                    "OVTG T7 ON T6.\"ECVatGroup\" = T7.\"Code\" LEFT OUTER JOIN VPM1 T5 ON T5.\"DocNum\" = T0.\"DocEntry\" LEFT OUTER JOIN " +
                    "ODSC T4 ON T4.\"BankCode\" = T5.\"BankCode\" Where T0.\"Canceled\" = 'N' and " +
                    "T0.\"DocNum\" = '" + EscapeSqlValue(model.ReceiptNo) + "' ");
                // The filter values were escaped inside the SQL text above. The data-access object
                // only receives the finished string and the model's database name.
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
                sqlDataAccessLayer.DBName = "";
                sqlDataAccessLayer.DBName = model.DBName;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("CashOutDetails");
        }
        /// <summary>
        /// Lists non-cancelled sales returns from ORIN that belong to the salesperson linked to the
        /// given user, newest first by DocEntry. The user is resolved through an OHEM subquery: the
        /// first employee whose firstName equals the user name gives its salesPrson value, which is
        /// then compared with the document's SlpCode.
        /// </summary>
        public ResponseModel SalesReturnList(CurrentUser model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string query = "";
                string User;
                // An empty User, CustomerCode or DocStatus becomes "%". DocStatus and CardCode are
                // compared with LIKE, so for those two a "%" matches every value.
                if (model.User != "")
                {
                    User = EscapeSqlValue(model.User);
                }
                else
                {
                    User = "%";
                }
                string CustomerCode;
                if (model.CustomerCode != "")
                {
                    CustomerCode = EscapeSqlValue(model.CustomerCode);
                }
                else
                {
                    CustomerCode = "%";
                }
                string DocStatus;
                if (model.DocStatus != "")
                {
                    DocStatus = EscapeSqlValue(model.DocStatus);
                }
                else
                {
                    DocStatus = "%";
                }
                // The date range is added only when both FromDate and ToDate are non-empty. The
                // clause is kept in the Query field and inserted just before the ORDER BY.
                if (model.FromDate != string.Empty && model.ToDate != string.Empty)
                {
                    Query = " and T0.$DocDate$ BETWEEN '" + EscapeSqlValue(model.FromDate) + "' AND '" + EscapeSqlValue(model.ToDate) + "'";
                }
                // The SQL is written with $ in place of double quotes around identifiers, which
                // avoids escaping every quote inside the C# literal. SRNumber joins the NNM1
                // series name and the document number with a dash, so series "SR" with DocNum 57
                // gives "SR-57". Balance is DocTotal minus PaidToDate, so a total of 500 with 200
                // paid gives 300.
                string querys = "SELECT T0.$CardCode$ AS $CustomerCode$, T0.$CardName$ AS $CustomerName$, " +
                    "T0.$DocNum$ AS $Code$, CONCAT(T8.$SeriesName$, CONCAT('-', T0.$DocNum$)) AS $SRNumber$, T0.$NumAtCard$ as $CustomerReference$, " +
                    "T0.$DocStatus$ AS $SRStatus$,   TO_CHAR(T0.$DocDate$, 'DD/MM/YYYY') AS $SRDate$, T0.$DocTotal$ AS $NetTotal$, " +
                    "($DocTotal$ - $PaidToDate$) AS $Balance$, T0.$DiscSum$ AS $TotalDiscount$, T0.$PaidToDate$ AS $PaidAmount$, " +
                    "T0.$CntctCode$ AS $ContactPersonCode$, REPLACE(CAST(T0.$CreateDate$ AS char(10)), '-', '') AS $CreateDate$, " +
                    "REPLACE(CAST(T0.$UpdateDate$ AS char(10)), '-', '') AS $UpdateDate$, T0.$Comments$ AS $Remark$ FROM ORIN T0 LEFT OUTER JOIN NNM1 T8 ON " +
                    "T8.$Series$ = T0.$Series$ WHERE T8.$ObjectCode$ = '14' AND T0.CANCELED = 'N' AND T0.$SlpCode$ = " +
                    "(SELECT TOP 1 T0.$salesPrson$ FROM OHEM T0 WHERE T0.$firstName$ = '" + User + "')" +
                    " AND T0.$DocStatus$ like '" + DocStatus + "' and T0.$CardCode$ like '" + CustomerCode + "'" + Query + " ORDER BY T0.$DocEntry$ DESC";
                // Every $ in the text becomes a double quote, including any $ inside the filter
                // values appended above.
                querys = querys.Replace("$", "\"");
                _stringBuilder.Append(querys);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("SalesReturnList");
        }
        /// <summary>
        /// Returns the header of one non-cancelled sales return by document number, with its
        /// currency name, partner VAT group and tax rate. SubTotal rebuilds the pre-tax amount
        /// before the bill discount as (DocTotal - VatSum) + DiscSum. For example, a total of 1070
        /// with VAT of 70 and a discount of 50 gives 1050.
        /// </summary>
        public ResponseModel SalesReturnDetails(SalesReturn model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string query = "";
                if (model.SalesReturnNo == "")
                {
                    model.SalesReturnNo = "%";
                }
                // TaxCode falls back to '' and TaxPerc falls back to 0.00 when the partner has no
                // VAT group. SignFlag and Signature are built from literals, not from table
                // columns.
                string q = "SELECT T0.\"DocEntry\", T0.\"CardCode\" AS \"CustomerCode\", T0.\"CardName\" AS \"CustomerName\", T0.\"DocNum\" AS \"SRNumber\", " +
                    "T0.\"DocStatus\" AS \"SRStatus\", TO_VARCHAR(T0.\"DocDate\", 'DD/MM/YYYY') AS \"SRDate\", " +
                    "T0.\"DocTotal\" AS \"NetTotal\", (\"DocTotal\" - \"PaidToDate\") AS \"BalanceAmount\", T0.\"DiscSum\" AS \"TotalDiscount\", " +
                    "T0.\"PaidToDate\" AS \"PaidAmount\", T0.\"CntctCode\" AS \"ContactPersonCode\",  T0.\"NumAtCard\" as \"CustomerReference\", T0.\"CreateDate\", T0.\"UpdateDate\", " +
                    "T0.\"Comments\" AS \"Remark\", T0.\"DocTotalFC\" AS \"FDocTotal\", T0.\"VatSumFC\" AS \"FTaxAmount\", T0.\"PaidToDate\" AS \"ReceivedAmount\", T0.\"DocTotal\" AS \"Total\", T0.\"DocTotalFC\" AS \"FTotal\", T0.\"DiscSum\" AS \"ITotalDiscount\", T0.\"VatSum\" AS \"TaxTotal\", T0.\"PaidToDate\" AS \"IPaidAmount\", T0.\"CreateDate\", T0.\"UpdateDate\", T0.\"DocCur\" AS \"CurrencyCode\", T5.\"CurrName\" AS \"CurrencyName\", (SELECT TOP 1 \"CompnyName\" FROM OADM) AS \"CompanyCode\", T0.\"VatPercent\" AS \"TaxPercentage\", T0.\"DiscPrcnt\" AS \"DiscountPercentage\", T0.\"DocTotal\", T0.\"DocRate\", ((T0.\"DocTotal\" - T0.\"VatSum\") + T0.\"DiscSum\") AS \"SubTotal\", " +
                    "IFNULL((CASE WHEN T6.\"ECVatGroup\" = 'IN' THEN 'I' WHEN T6.\"ECVatGroup\" = 'EX' THEN 'E' WHEN T6.\"ECVatGroup\" = 'ZR' THEN 'Z' END), '') AS \"TaxType\", " +
                    "IFNULL(T6.\"ECVatGroup\", '') AS \"TaxCode\", IFNULL(T7.\"Rate\", 0.00) AS \"TaxPerc\", T0.\"DiscSum\" AS \"BillDiscount\", (CASE WHEN CAST('' AS varchar) NOT IN ('') THEN 'Y' ELSE 'N' END) AS \"SignFlag\", '' AS \"Signature\", T0.\"AtcEntry\" AS \"AttachmentEntry\" FROM \"ORIN\" T0 LEFT OUTER JOIN " +
                    "\"OCRN\" T5 ON T0.\"DocCur\" = T5.\"CurrCode\" LEFT OUTER JOIN OCRD T6 ON T0.\"CardCode\" = T6.\"CardCode\" LEFT OUTER JOIN " +
                    "OVTG T7 ON T6.\"ECVatGroup\" = T7.\"Code\" WHERE T0.CANCELED = 'N' AND T0.\"DocNum\" = '{0}' ORDER BY T0.\"DocNum\" DESC";
                // The escaped return number fills the {0} placeholder inside the quoted DocNum
                // comparison.
                q = string.Format(q, EscapeSqlValue(model.SalesReturnNo));
                _stringBuilder.Append(q) ;
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
              
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("SalesReturnDetails");
        }



        /// <summary>
        /// Returns the code, name and UserSign of every bank in ODSC, with no filter. No database
        /// name is set here.
        /// </summary>
        public ResponseModel BankList()
        {
            try
            {
                _responseModel = new ResponseModel();
                string query = "";
                _stringBuilder.Append("SELECT \"BankCode\",\"BankName\",\"UserSign\"  FROM ODSC T0");
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("BankList");
        }

        /// <summary>
        /// Creates a customer business partner through the DI API, unless a partner with the same
        /// mobile number already exists. The connection must succeed first. The exact success text
        /// returned by DIAPIConnectCompay is compared, and any other text is returned to the caller
        /// as the failure message with StatusCode 2. A half-open connection is closed before that
        /// early return.
        /// </summary>
        internal ResponseModel PostingBPCustomer(BPCustomer model)
        {
            string res = DIAPIConnectCompay();
            if (res != "Company Connected Successfully")
            {
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = res;
                return _responseModel;
            }

            InvoiceReturn invoiceReturn = new InvoiceReturn();
            try
            {
                // Log request model to text file
                string logFilePath = ConfigurationSettings.AppSettings["FilePath"];
                // The log file is named down to the second and opened in append mode. Two requests
                // within the same second write to the same file, one JSON line each.
                string logFileName = Path.Combine(logFilePath, $"BP_Master_Creation_{DateTime.Now:MMddyyyyHHmmss}.txt");
                using (StreamWriter writer = new StreamWriter(logFileName, true))
                {
                    string logData = JsonConvert.SerializeObject(model);
                    writer.WriteLine(logData);
                }

                // The query groups by CardCode, so each existing partner with this mobile number
                // gives a row with a count of at least 1. Only the first row is read, and its
                // CardCode is returned as ResponseData, so the caller gets the existing partner
                // instead of a duplicate.
                string Query = "SELECT COUNT(*) AS \"Count\",\"CardCode\" FROM \"OCRD\" WHERE \"Cellular\" = '" + EscapeSqlValue(model.MobileNumber) + "' group by \"CardCode\"";
                SAPbobsCOM.Recordset oRecordSet = (SAPbobsCOM.Recordset)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                oRecordSet.DoQuery(Query);
                int Count = Convert.ToInt32(oRecordSet.Fields.Item("Count").Value);
                if (Count > 0)
                {
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = "Business Partner already exists.";
                    _responseModel.ResponseData = oRecordSet.Fields.Item("CardCode").Value;
                    return _responseModel;
                }
                else
                {
                    // code for Get Customer group code based on customer group name.
                    Query = "SELECT \"GroupCode\" FROM \"OCRG\" WHERE \"GroupName\" = '" + EscapeSqlValue(model.CustType) + "'";
                    // The customer group is looked up by its name from CustType. The numeric
                    // GroupCode of the first matching row becomes the new partner's group.
                    oRecordSet.DoQuery(Query);
                    int sGroupID = oRecordSet.Fields.Item("GroupCode").Value;
                    // code for create new business partners
                    BusinessPartners oopp = null;
                    oopp = (BusinessPartners)(oCompany.GetBusinessObject(BoObjectTypes.oBusinessPartners));
                    oopp.CardType = BoCardTypes.cCustomer;
                    // The numbering series is the first NNM1 series for object code '2' that is
                    // not named 'Manual'. Convert.ToInt32 turns SingleQuery's result into the
                    // series number.
                    oopp.Series = Convert.ToInt32(SingleQuery("SELECT \"Series\" FROM NNM1 WHERE \"ObjectCode\" = '2' AND \"SeriesName\" != 'Manual'"));
                    oopp.CardName = model.customerName;
                    oopp.CardForeignName = model.CompanyName;
                    oopp.GroupCode = sGroupID;
                    oopp.Cellular = model.MobileNumber;
                    oopp.EmailAddress = model.MailID;
                    oopp.Phone1 = model.Fin; //phone 1
                    oopp.Address = model.Saddress1;
                    oopp.Addresses.AddressName2 = model.Saddress2;
                    oopp.Addresses.AddressName3 = model.Saddress3;
                    oopp.Block = model.FloorNo;
                    oopp.BillToBuildingFloorRoom = model.RoomNo;
                    oopp.ZipCode = model.SPostalCode;
                    oopp.ShipToBuildingFloorRoom = model.RoomNo;
                    string sCardCode = "";
                    // Add returns 0 on success. Any other value means the DI API rejected the
                    // partner, and GetLastErrorDescription then holds the reason, which is logged
                    // and returned.
                    int res1 = oopp.Add();
                    if (res1 != 0)
                    {
                        string error = oCompany.GetLastErrorDescription();

                        // Log error message to text file
                        ErrorLog.WriteLog("Error while adding BP: " + error);

                        _responseModel.StatusCode = 2;
                        _responseModel.StatusMessage = error;
                        return _responseModel;
                    }
                    else
                    {
                        _responseModel.StatusCode = 1;
                        _responseModel.StatusMessage = "Business Partner added successfully.";
                        //code for Get Customer Code
                        sCardCode = SingleQuery("Select \"CardCode\" from \"OCRD\" where \"Cellular\" = '" + EscapeSqlValue(model.MobileNumber) + "'");
                        _responseModel.ResponseData = sCardCode;


                    }
                }
            }
            catch (Exception e)
            {
                // Log exceptions to text file
                ErrorLog.WriteLog("Exception: " + e.Message);
                // Any exception, including one from writing the log file or from the lookup
                // queries, becomes StatusCode 2 with the exception message.
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = e.Message;
            }
            finally
            {
                // This finally block disconnects on every path once the connection succeeded,
                // including the early returns inside the try for a duplicate or a failed Add.
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
            }
            return _responseModel;
        }
    }
}
