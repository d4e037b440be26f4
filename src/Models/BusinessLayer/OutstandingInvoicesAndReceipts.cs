/*
 * Builds SQL text for sales-order lookups, open invoices awaiting payment, outstanding invoice and
 * credit-note balances, and receipt lists, and hands each text to a fresh SqlConnectionData whose
 * responseData call runs it and returns the ResponseModel. Every method escapes caller values with
 * SqlLiteral and splices them into the text. It then appends the text to the shared _stringBuilder
 * and copies the builder's whole contents into both the data-access object and this.Query, so the
 * builder must be empty beforehand. Some queries are written with @ or $ in place of double
 * quotes, which are swapped in afterwards. Failures are logged through ErrorLog, and the method
 * still calls responseData with its result key.
 */
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.LogTracker;
using DorvoTor.Models.SqlConnections;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Web;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Edits the order details
        /// </summary>
        /// <param name="model">The sales order.</param>
        /// <returns></returns>
        public ResponseModel EditSODetails(SalesOrder model)
        {
            try
            {
                // Resets the shared _responseModel field; the value returned comes from
                // responseData, not from this object.
                _responseModel = new ResponseModel();

                // An empty number is replaced with % on the caller's own model, and that % is then
                // placed in the DocNum = '{0}' comparison. A null number is not caught here;
                // string.Format renders a null argument as empty text.
                if (model.SalesOrderNo == "")
                {
                    model.SalesOrderNo = "%";
                }
                string Query = "SELECT T0.\"DocEntry\", T0.\"CardCode\" AS \"CustomerCode\", T0.\"CardName\" AS \"CustomerName\", T0.\"DocNum\" AS \"Code\", CONCAT(T8.\"SeriesName\", CONCAT('-', T0.\"DocNum\")) AS \"SONumber\", T0.\"DocStatus\" AS \"SOStatus\", REPLACE(CAST(T0.\"DocDate\" AS char(10)), '-', '') AS \"SODate\", T0.\"DocTotal\" AS \"NetTotal\", (\"DocTotal\" - \"PaidToDate\") AS \"BalanceAmount\", T0.\"DiscSum\" AS \"TotalDiscount\", T0.\"PaidToDate\" AS \"PaidAmount\", T0.\"CntctCode\" AS \"ContactPersonCode\", T0.\"CreateDate\", T0.\"UpdateDate\", T0.\"Comments\" AS \"Remark\", T0.\"DocTotalFC\" AS \"FDocTotal\", T0.\"VatSumFC\" AS \"FTaxAmount\", T0.\"PaidToDate\" AS \"ReceivedAmount\", T0.\"DocTotal\" AS \"Total\", T0.\"DocTotalFC\" AS \"FTotal\", T0.\"DiscSum\" AS \"ITotalDiscount\", IFNULL(T0.\"VatSum\", 0) AS \"TaxTotal\", T0.\"PaidToDate\" AS \"IPaidAmount\", T0.\"CreateDate\", T0.\"UpdateDate\", T0.\"DocCur\" AS \"CurrencyCode\", T5.\"CurrName\" AS \"CurrencyName\", (SELECT TOP 1 \"CompnyName\" FROM OADM) AS \"CompanyCode\", IFNULL(T0.\"VatPercent\", 0) AS \"TaxPercentage\", T0.\"DiscPrcnt\" AS \"DiscountPercentage\", T0.\"DocTotal\", T0.\"DocRate\", ((T0.\"DocTotal\" - T0.\"VatSum\") + T0.\"DiscSum\") AS \"SubTotal\", IFNULL((CASE WHEN T7.\"Rate\" = 0.0 THEN 'Z' WHEN (SELECT PLN.\"IsGrossPrc\" FROM OPLN PLN WHERE PLN.\"ListNum\" = T6.\"ListNum\") = 'Y' THEN 'I' WHEN (SELECT PLN.\"IsGrossPrc\" FROM OPLN PLN WHERE PLN.\"ListNum\" = T6.\"ListNum\") = 'N' THEN 'E' END), '') AS \"TaxType\", IFNULL(T6.\"ECVatGroup\", '') AS \"TaxCode\", IFNULL(T7.\"Rate\", 0) AS \"TaxPerc\", T0.\"DiscSum\" AS \"BillDiscount\", (CASE WHEN CAST('' AS varchar) NOT IN ('') THEN 'Y' ELSE 'N' END) AS \"SignFlag\", '' AS \"Signature\", T0.\"AtcEntry\" AS \"AttachmentEntry\", T6.\"Balance\" AS \"OutstandingAmount\" FROM \"ORDR\" T0 LEFT OUTER JOIN \"OCRN\" T5 ON T0.\"DocCur\" = T5.\"CurrCode\" LEFT OUTER JOIN OCRD T6 ON T0.\"CardCode\" = T6.\"CardCode\" LEFT OUTER JOIN OVTG T7 ON T6.\"ECVatGroup\" = T7.\"Code\" LEFT OUTER JOIN NNM1 T8 ON T8.\"Series\" = T0.\"Series\" WHERE T0.CANCELED = 'N' AND T0.\"DocNum\" = '{0}' AND T8.\"ObjectCode\" = '17' ORDER BY T0.\"DocNum\" DESC";
                // The text goes through string.Format, so any literal brace added to it must be
                // doubled or Format throws FormatException; SqlLiteral doubles quotes in the
                // number before it is inserted.
                Query = string.Format(Query, SqlLiteral(model.SalesOrderNo));
                // Appending rather than assigning means any text already in _stringBuilder would
                // precede this query in what is sent.
                _stringBuilder.Append(Query);
                // A new data-access object per call; the query is attached through its Query
                // property before responseData runs it.
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : "+ex.ToString());
            }
            // This line also runs after the catch, so a logged failure still calls responseData on
            // whatever object sqlDataAccessLayer holds at that point.
            return sqlDataAccessLayer.responseData("EditSODetails");
        }
        /// <summary>
        /// Edits the sod details with foc.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        public ResponseModel EditSODetailsWithFOC(SalesOrder model)
        {
            try
            {
                _responseModel = new ResponseModel();

                if (model.SalesOrderNo == "")
                {
                    model.SalesOrderNo = "%";
                }
                // Same selection as EditSODetails with one more column, the customer's Discount
                // from OCRD; the embedded CRLF breaks only split the SQL text and do not change
                // the result.
                string Query = "SELECT T0.\"DocEntry\", T0.\"CardCode\" AS \"CustomerCode\", T0.\"CardName\" AS \"CustomerName\", T0.\"DocNum\" AS \"Code\", CONCAT(T8.\"SeriesName\", CONCAT('-', T0.\"DocNum\")) AS \"SONumber\", T0.\"DocStatus\" AS \"SOStatus\", REPLACE(CAST(T0.\"DocDate\" AS char(10)), '-', '') AS \"SODate\", T0.\"DocTotal\" AS \"NetTotal\", (\"DocTotal\" - \"PaidToDate\") AS \"BalanceAmount\", T0.\"DiscSum\" AS \"TotalDiscount\", T0.\"PaidToDate\" AS \"PaidAmount\", T0.\"CntctCode\" AS \"ContactPersonCode\", T0.\"CreateDate\", T0.\"UpdateDate\", T0.\"Comments\" AS \"Remark\", T0.\"DocTotalFC\" AS \"FDocTotal\", T0.\"VatSumFC\" AS \"FTaxAmount\", T0.\"PaidToDate\" AS \"ReceivedAmount\", T0.\"DocTotal\" AS \"Total\", T0.\"DocTotalFC\" AS \"FTotal\", T0.\"DiscSum\" AS \"ITotalDiscount\", IFNULL(T0.\"VatSum\", 0) AS \"TaxTotal\", T0.\"PaidToDate\" AS \"IPaidAmount\", T0.\"CreateDate\", T0.\"UpdateDate\", T0.\"DocCur\" AS \"CurrencyCode\", T5.\"CurrName\" AS \"CurrencyName\", (SELECT TOP 1 \"CompnyName\" FROM OADM) AS \"CompanyCode\", IFNULL(T0.\"VatPercent\", 0) AS \"TaxPercentage\", T0.\"DiscPrcnt\" AS \"DiscountPercentage\", T0.\"DocTotal\", T0.\"DocRate\", ((T0.\"DocTotal\" - T0.\"VatSum\") + T0.\"DiscSum\") AS \"SubTotal\"," +
                    "\r\nIFNULL((CASE WHEN T7.\"Rate\" = 0.0 THEN 'Z' WHEN (SELECT PLN.\"IsGrossPrc\" FROM OPLN PLN WHERE PLN.\"ListNum\" = T6.\"ListNum\") = 'Y' THEN 'I'" +
                    "\r\nWHEN (SELECT PLN.\"IsGrossPrc\" FROM OPLN PLN WHERE PLN.\"ListNum\" = T6.\"ListNum\") = 'N' THEN 'E' END), '') AS \"TaxType\", " +
                    "\r\nIFNULL(T6.\"ECVatGroup\", '') AS \"TaxCode\", IFNULL(T7.\"Rate\", 0) AS \"TaxPerc\", T0.\"DiscSum\" AS \"BillDiscount\", (CASE WHEN CAST('' AS varchar) NOT IN ('') THEN 'Y' ELSE 'N' END) AS \"SignFlag\", '' AS \"Signature\", T0.\"AtcEntry\" AS \"AttachmentEntry\", T6.\"Balance\" AS \"OutstandingAmount\",T6.\"Discount\" FROM \"ORDR\" T0 LEFT OUTER JOIN \"OCRN\" T5 ON T0.\"DocCur\" = T5.\"CurrCode\" LEFT OUTER JOIN OCRD T6 ON T0.\"CardCode\" = T6.\"CardCode\" LEFT OUTER JOIN OVTG T7 ON T6.\"ECVatGroup\" = T7.\"Code\" LEFT OUTER JOIN NNM1 T8 ON T8.\"Series\" = T0.\"Series\" WHERE T0.CANCELED = 'N' AND T0.\"DocNum\" = '{0}' AND T8.\"ObjectCode\" = '17' ORDER BY T0.\"DocNum\" DESC";
                // Same string.Format rule as above: literal braces in this text must be doubled.
                Query = string.Format(Query, SqlLiteral(model.SalesOrderNo));
                _stringBuilder.Append(Query);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            // Same data-access path as EditSODetails, under its own key EditSODetailsWithFOC.
            return sqlDataAccessLayer.responseData("EditSODetailsWithFOC");
        }
        /// <summary>
        /// Gets the invoice for incoming payment.(To get the invoices based on customer who are not fully paid.)
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        public ResponseModel GetInvoiceForIncomingPayment(Receipt model)
        {
            try
            {
                _responseModel = new ResponseModel();
                // An empty code becomes % on the caller's model and is then used in an equality
                // test on CardCode; a null code concatenates as empty text.
                if (model.CustomerCode == "")
                {
                    model.CustomerCode = "%";
                }
                // Lists the customer's invoices still open (DocStatus O), joined to the customer
                // record; the INNER JOIN leaves out invoices with no matching customer row.
                // BalanceDue is the unpaid part of the invoice, e.g. 800 - 300 = 500.
                // BalanceAmount is the customer's remaining credit, CreditLine minus Balance, e.g.
                // 10000 - 7500 = 2500. TaxType maps the customer's VatGroup IN, EX and ZR to I, E
                // and Z, and any other group to empty.
                _stringBuilder.Append("SELECT T0.\"DocNum\" as InvoiceNo, T0.\"DocType\", T0.\"DocStatus\" as DocumentStatus, T0.\"CardCode\" as CustomerCode, T0.\"CardName\" as CustomerName, " +
                    "REPLACE(TO_VARCHAR(T0.\"DocDate\", 'DD/MM/YYYY'), '-', '') as InvoiceDate, T0.\"NumAtCard\" as ReferenceNo, T0.\"DocCur\" as DocumentCurrency, T0.\"Address\" as Address1, T0.\"Address2\" as Address2, " +
                    "T0.\"VatPercent\" as TaxRate, T0.\"VatSum\" as TotalTax, T0.\"VatSumFC\" as FTotalTax, T0.\"DiscSum\" as TotalDiscount, T0.\"DiscSumFC\" as FTotalDiscount, T0.\"DocRate\" as DocumentRate, " +
                    "T0.\"DocTotal\" as DocumentTotal, T0.\"DocTotalFC\" as FDocumentTotal, T0.\"PaidToDate\" as PaidAmount, T0.\"PaidFC\" as FPaidAmount, (T0.\"DocTotal\" - T0.\"PaidToDate\") as BalanceDue, " +
                    "T0.\"PeyMethod\" as Paymentmethod, IFNULL((Case when T1.\"VatGroup\" = 'IN' then 'I' when T1.\"VatGroup\" = 'EX' then 'E' when T1.\"VatGroup\" = 'ZR' then 'Z' end),'') as TaxType, " +
                    "T1.\"VatGroup\" as TaxCode, T0.\"CreateDate\", T0.\"UpdateDate\", " +
                    "T0.\"DocDueDate\", T1.\"CntctPrsn\" as ContactPerson, T1.\"CreditLine\" as CreditLimit , T1.\"Balance\" as OutstandingAmount, " +
                    "(T1.\"CreditLine\" - T1.\"Balance\") as BalanceAmount,  T1.\"Cellular\" as CustomerMobileNumber, T1.\"E_Mail\", T1.\"Phone1\", T1.\"Phone2\", " +
                    "T1.\"Fax\", T1.\"Notes\" as Remark, T1.\"GroupCode\" as CustomerGroupCode  FROM \"OINV\"  T0 INNER JOIN \"OCRD\"  T1 ON T0.\"CardCode\" = T1.\"CardCode\" " +
                     "Where T0.\"CardCode\" = '" + SqlLiteral(model.CustomerCode) + "' and T0.\"DocStatus\" = 'O' ");
                sqlDataAccessLayer = new Models.SqlConnections.SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();

                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : "+ex.ToString());
            }

            // The result key here is InvoiceForIncomingPayment, not the method's name.
            return sqlDataAccessLayer.responseData("InvoiceForIncomingPayment");
        }
        /// <summary>
        /// Outstandings the invoice list.
        /// </summary>
        /// <param name="model">The customer.</param>
        /// <returns></returns>
        public ResponseModel OutstandingInvoiceList(Customer model)
        {
            try
            {
                _responseModel = new ResponseModel();
                // Escaped once and spliced into both halves of the union below; a null code
                // concatenates as empty, giving CardCode = ''.
                string CardCode = SqlLiteral(model.CustomerCode);

                #region OutstandingInvoiceList
                // The first half takes credit notes from ORIN in object-code 14 series with an
                // unpaid part, and negates Total and BalanceAmount so they offset invoices. A note
                // of 300 with 100 applied shows Total -300 and BalanceAmount -200, while the
                // foreign-currency columns keep their sign. The second half takes invoices from
                // OINV with an unpaid part; InvoiceNo is NumAtCard unless that is empty, else
                // series-number. Both halves must keep the same column count and order for UNION
                // ALL, and ORDER BY sorts the combined rows. TransactionType maps ObjType 13, 17
                // and 14 to INV, SO and SR.
                string Query = "SELECT (SELECT TOP 1 T0.@CompnyName@ AS @CompanyCode@ FROM OADM T0) AS @CompanyCode@, T0.@DocNum@ AS @Code@, CONCAT(T8.@SeriesName@, CONCAT('-', T0.@DocNum@)) AS @InvoiceNo@, TO_VARCHAR(T0.@DocDate@, 'DD/MM/YYYY') AS @InvoiceDate@, T0.@TaxDate@ AS @TransDate@, T0.@DocStatus@ AS @Status@, T0.@PaidToDate@ AS @PaidAmount@, ((T0.@DocTotal@) * -1) AS @Total@, (((T0.@DocTotal@ - T0.@PaidToDate@)) * -1) AS @BalanceAmount@, T0.@CardCode@ AS @CustomerCode@, T0.@CardName@ AS @CustomerName@, T0.@DocTotalFC@ AS @FTotal@, T0.@DiscSum@ AS @TotalDiscount@, T0.@VatPercent@ AS @TaxRate@, T0.@VatSum@ AS @TaxAmount@, T0.@Comments@ AS @Remarks@, @DocCur@ AS @CurrencyCode@, T0.@CreateDate@, T0.@UpdateDate@ AS @ModifiedDate@, '' AS @Address1@, T0.@DocDueDate@ AS @DueDate@, T0.@PaidFC@ AS @FPaidAmount@, T0.@DocTotalFC@ AS @FNetTotal@, (T0.@DocTotalFC@ - T0.@PaidFC@) AS @FBalanceAmount@, T1.@GroupCode@ AS @CustomerGroupCode@, (CASE WHEN T0.@ObjType@ = 13 THEN 'INV' WHEN T0.@ObjType@ = 17 THEN 'SO' WHEN T0.@ObjType@ = 14 THEN 'SR' ELSE '' END) AS @TransactionType@ FROM @ORIN@ T0 INNER JOIN OCRD T1 ON T0.@CardCode@ = T1.@CardCode@ LEFT OUTER JOIN NNM1 T8 ON T0.@Series@ = T8.@Series@ WHERE T8.@ObjectCode@ = '14' AND (T0.@DocTotal@ - T0.@PaidToDate@) > 0 AND T0.@CardCode@ = '" + CardCode + "'  UNION ALL SELECT (SELECT TOP 1 T0.@CompnyName@ AS @CompanyCode@ FROM OADM T0) AS @CompanyCode@, T0.@DocNum@ AS @Code@, (CASE WHEN T0.@NumAtCard@ NOT IN ('') THEN T0.@NumAtCard@ ELSE CONCAT(T8.@SeriesName@, CONCAT('-', T0.@DocNum@)) END) AS @InvoiceNo@, TO_VARCHAR(T0.@DocDate@, 'DD/MM/YYYY') AS @InvoiceDate@, T0.@TaxDate@ AS @TransDate@, T0.@DocStatus@ AS @Status@, T0.@PaidToDate@ AS @PaidAmount@, T0.@DocTotal@ AS @Total@, (T0.@DocTotal@ - T0.@PaidToDate@) AS @BalanceAmount@, T0.@CardCode@ AS @CustomerCode@, T0.@CardName@ AS @CustomerName@, T0.@DocTotalFC@ AS @FTotal@, T0.@DiscSum@ AS @TotalDiscount@, T0.@VatPercent@ AS @TaxRate@, T0.@VatSum@ AS @TaxAmount@, T0.@Comments@ AS @Remarks@, @DocCur@ AS @CurrencyCode@, T0.@CreateDate@, T0.@UpdateDate@ AS @ModifiedDate@, '' AS @Address1@, T0.@DocDueDate@ AS @DueDate@, T0.@PaidFC@ AS @FPaidAmount@, T0.@DocTotalFC@ AS @FNetTotal@, (T0.@DocTotalFC@ - T0.@PaidFC@) AS @FBalanceAmount@, T1.@GroupCode@ AS @CustomerGroupCode@, (CASE WHEN T0.@ObjType@ = 13 THEN 'INV' WHEN T0.@ObjType@ = 17 THEN 'SO' WHEN T0.@ObjType@ = 14 THEN 'SR' ELSE '' END) AS @TransactionType@ FROM OINV T0 INNER JOIN OCRD T1 ON T0.@CardCode@ = T1.@CardCode@ LEFT OUTER JOIN NNM1 T8 ON T0.@Series@ = T8.@Series@ LEFT JOIN INV1 T2 ON T2.@DocEntry@ = T0.@DocEntry@ and T2.@LineNum@ = 0  WHERE  (T0.@DocTotal@ - T0.@PaidToDate@) > 0 AND T0.@CardCode@ = '" + CardCode + "' ORDER BY@InvoiceNo@ ASC";
                #endregion
                // Turns every @ into a double quote so identifiers come out quoted. It runs after
                // the customer code is spliced in, so an @ inside that code also becomes a quote.
                Query = Query.Replace("@", "\"");
                _stringBuilder.Append(Query);
                sqlDataAccessLayer = new Models.SqlConnections.SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();

                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : "+ex.ToString());
            }
            // Returns under the key OutstandingInvoiceList, which OutstandingInvoiceList_App also
            // uses.
            return sqlDataAccessLayer.responseData("OutstandingInvoiceList");
        }
        /// <summary>
        /// Outstandings the invoice list for app with  specified database
        /// </summary>
        /// <param name="model">The customer.</param>
        /// <returns></returns>
        public ResponseModel OutstandingInvoiceList_App(Customer model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string CardCode = SqlLiteral(model.CustomerCode);
                #region OutstandingInvoiceList
                // Same union as OutstandingInvoiceList with three differences. Dates come out as
                // the cast date text with dashes removed. The invoice half is limited to
                // object-code 13 series. There is no ORDER BY, so row order is left to the
                // database.
                string Query = "SELECT (SELECT TOP 1 T0.@CompnyName@ AS @CompanyCode@ FROM OADM T0) AS @CompanyCode@, T0.@DocNum@ AS @Code@, CONCAT(T8.@SeriesName@, CONCAT('-', T0.@DocNum@)) AS @InvoiceNo@, REPLACE(CAST(T0.@DocDate@ AS char(10)), '-', '') AS @InvoiceDate@, T0.@TaxDate@ AS @TransDate@, T0.@DocStatus@ AS @Status@, T0.@PaidToDate@ AS @PaidAmount@, ((T0.@DocTotal@) * -1) AS @Total@, (((T0.@DocTotal@ - T0.@PaidToDate@)) * -1) AS @BalanceAmount@, T0.@CardCode@ AS @CustomerCode@, T0.@CardName@ AS @CustomerName@, T0.@DocTotalFC@ AS @FTotal@, T0.@DiscSum@ AS @TotalDiscount@, T0.@VatPercent@ AS @TaxRate@, T0.@VatSum@ AS @TaxAmount@, T0.@Comments@ AS @Remarks@, @DocCur@ AS @CurrencyCode@, T0.@CreateDate@, T0.@UpdateDate@ AS @ModifiedDate@, '' AS @Address1@, T0.@DocDueDate@ AS @DueDate@, T0.@PaidFC@ AS @FPaidAmount@, T0.@DocTotalFC@ AS @FNetTotal@, (T0.@DocTotalFC@ - T0.@PaidFC@) AS @FBalanceAmount@, T1.@GroupCode@ AS @CustomerGroupCode@, (CASE WHEN T0.@ObjType@ = 13 THEN 'INV' WHEN T0.@ObjType@ = 17 THEN 'SO' WHEN T0.@ObjType@ = 14 THEN 'SR' ELSE '' END) AS @TransactionType@ FROM @ORIN@ T0 INNER JOIN OCRD T1 ON T0.@CardCode@ = T1.@CardCode@ LEFT OUTER JOIN NNM1 T8 ON T0.@Series@ = T8.@Series@ WHERE T8.@ObjectCode@ = '14' AND (T0.@DocTotal@ - T0.@PaidToDate@) > 0 AND T0.@CardCode@ = '" + CardCode + "' UNION ALL SELECT (SELECT TOP 1 T0.@CompnyName@ AS @CompanyCode@ FROM OADM T0) AS @CompanyCode@, T0.@DocNum@ AS @Code@, (CASE WHEN T0.@NumAtCard@ NOT IN ('') THEN T0.@NumAtCard@ ELSE CONCAT(T8.@SeriesName@, CONCAT('-', T0.@DocNum@)) END) AS @InvoiceNo@, REPLACE(CAST(T0.@DocDate@ AS char(10)), '-', '') AS @InvoiceDate@, T0.@TaxDate@ AS @TransDate@, T0.@DocStatus@ AS @Status@, T0.@PaidToDate@ AS @PaidAmount@, T0.@DocTotal@ AS @Total@, (T0.@DocTotal@ - T0.@PaidToDate@) AS @BalanceAmount@, T0.@CardCode@ AS @CustomerCode@, T0.@CardName@ AS @CustomerName@, T0.@DocTotalFC@ AS @FTotal@, T0.@DiscSum@ AS @TotalDiscount@, T0.@VatPercent@ AS @TaxRate@, T0.@VatSum@ AS @TaxAmount@, T0.@Comments@ AS @Remarks@, @DocCur@ AS @CurrencyCode@, T0.@CreateDate@, T0.@UpdateDate@ AS @ModifiedDate@, '' AS @Address1@, T0.@DocDueDate@ AS @DueDate@, T0.@PaidFC@ AS @FPaidAmount@, T0.@DocTotalFC@ AS @FNetTotal@, (T0.@DocTotalFC@ - T0.@PaidFC@) AS @FBalanceAmount@, T1.@GroupCode@ AS @CustomerGroupCode@, (CASE WHEN T0.@ObjType@ = 13 THEN 'INV' WHEN T0.@ObjType@ = 17 THEN 'SO' WHEN T0.@ObjType@ = 14 THEN 'SR' ELSE '' END) AS @TransactionType@ FROM OINV T0 INNER JOIN OCRD T1 ON T0.@CardCode@ = T1.@CardCode@ LEFT OUTER JOIN NNM1 T8 ON T0.@Series@ = T8.@Series@ WHERE T8.@ObjectCode@ = '13' AND (T0.@DocTotal@ - T0.@PaidToDate@) > 0 AND T0.@CardCode@ = '" + CardCode + "'";
                #endregion
                // Same @ to double-quote swap as in OutstandingInvoiceList, with the same effect
                // on an @ inside the customer code.
                Query = Query.Replace("@", "\"");
                _stringBuilder.Append(Query);
                sqlDataAccessLayer = new Models.SqlConnections.SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();

                this.Query = _stringBuilder.ToString();
                // The empty assignment is overwritten at once; only model.DBName reaches
                // responseData, and this is the one difference in how this method's query is run.
                sqlDataAccessLayer.DBName = "";
                sqlDataAccessLayer.DBName = model.DBName;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("OutstandingInvoiceList");
        }
        /// <summary>
        /// Receipts the list.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        public ResponseModel ReceiptList(CurrentUser model)
        {
            try
            {
                _responseModel = new ResponseModel();

                #region Filters

                // An empty user or customer becomes %, which matches every value in the LIKE tests
                // below. A given value is escaped, but any % or _ in it still acts as a LIKE
                // wildcard.
                string user;

                if (model.User != "")
                {
                    user = SqlLiteral(model.User);
                }
                else
                {
                    user = "%";
                }
                // With %, the employee test still matches receipts with no employee because
                // U_Employee is wrapped in IFNULL; CardCode has no such wrapper.
                string customer;
                if (model.CustomerCode != "")
                {
                    customer = SqlLiteral(model.CustomerCode);
                }
                else
                {
                    customer = "%";
                }
                // The date range applies only when both dates are non-empty. The dates are escaped
                // and sent as written, so their text must be a form the database accepts for
                // DocDate.
                if (model.FromDate != string.Empty && model.ToDate != string.Empty)
                {
                    // Query here is the class field, not a local, and this branch is the only
                    // place it is assigned. Whatever it holds is spliced into the WHERE clause
                    // below, and it is then overwritten with the full text at the end of the
                    // method.
                    Query = " and T0.$DocDate$ BETWEEN '" + SqlLiteral(model.FromDate) + "' AND '" + SqlLiteral(model.ToDate) + "'";
                }
                #endregion
                #region ReceiptList
                // PayMode checks cheque, then cash, then transfer sums. PaidAmount takes the one
                // nonzero sum, e.g. CashSum 200 with the others 0 gives 200; two nonzero sums
                // match no branch and give NULL, and all zero gives CreditSum, 0. A receipt with
                // no linked invoice is OnAccount, and its ReceiptStatus falls to Closed because
                // the null DocStatus fails the O test. The LEFT JOINs to RCT1 and RCT2 give one
                // row per matched pair, so a receipt applied to several invoices appears several
                // times.
                string str = "SELECT (CASE WHEN T0.$CheckSum$ <> 0 THEN 'CHEQUE' WHEN T0.$CashSum$ <> 0 THEN 'CASH' WHEN T0.$TrsfrSum$ <> 0 THEN 'BankTransfer' ELSE '' END) AS $PayMode$, T0.$DocNum$ AS $Code$, CONCAT(T8.$SeriesName$, CONCAT('-', T0.$DocNum$)) AS $ReceiptNo$,"
                    + "TO_CHAR(T0.$DocDate$, 'DD/MM/YYYY') AS $ReceiptDate$, T0.$CardCode$ AS $CustomerCode$, T0.$CardName$ AS $CustomerName$, T1.$BankCode$, T3.$BankName$,"
                    + " CASE WHEN T0.$CheckSum$ = 0 AND T0.$TrsfrSum$ = 0 AND T0.$CashSum$ = 0 THEN T0.$CreditSum$ WHEN T0.$CheckSum$ = 0 AND T0.$TrsfrSum$ = 0 AND T0.$CreditSum$ = 0"
                    + " THEN T0.$CashSum$ WHEN T0.$CheckSum$ = 0 AND T0.$CreditSum$ = 0 AND T0.$CashSum$ = 0 THEN T0.$TrsfrSum$ WHEN T0.$CreditSum$ = 0 AND T0.$TrsfrSum$ = 0"
                    + " AND T0.$CashSum$ = 0 THEN T0.$CheckSum$  END AS $PaidAmount$, T5.$DocNum$ AS $ReceiptNumber$, T4.$DcntSum$ AS $DiscountAmount$,"
                    + " REPLACE(CAST(T5.$DocDate$ AS char(10)), '-', '') AS $InvoiceDate$, CASE WHEN T5.$DocNum$ IS NULL THEN 'OnAccount' ELSE 'PaidForInvoice' END AS $PaymentStatus$, "
                    + " IFNULL((CASE WHEN T5.$DocStatus$ = 'O' THEN 'Open' ELSE 'Closed' END), '') AS $ReceiptStatus$, "
                    + " IFNULL((CASE WHEN T4.$InvType$ = 13 THEN 'INV' END), '') AS $PaymentType$, T4.$SumApplied$ AS $AmountPaidonInvoice$,  "
                    + " T5.$DocCur$ AS $CurrencyCode$, T6.$CurrName$ AS $CurrencyName$, T0.$CreditSum$ AS $CreditAmount$, T1.$DueDate$ AS $ChequeDate$,  "
                    + " T0.$CheckAcct$ AS $ChequeAccount$, T0.$CheckSum$ AS $ChequeAmount$, T2.$DflAccount$ AS $CustomerAccountNo$,  "
                    + " T0.$CredSumFC$ AS $FCreditAmount$, T4.$AppliedFC$ AS $FPaidAmount$, T0.$CreateDate$, T0.$UpdateDate$ AS $ModifiedDate$,  "
                    + " T0.$UserSign$ AS $CreatedUserCode$ FROM ORCT T0 LEFT OUTER JOIN $RCT1$ T1 ON T0.$DocNum$ = T1.$DocNum$"
                    + " LEFT OUTER JOIN $OCRD$ T2 ON T2.$CardCode$ = T0.$CardCode$ LEFT OUTER JOIN ODSC T3 ON T3.$BankCode$ = T0.$BankCode$   "
                    + " LEFT OUTER JOIN RCT2 T4 ON T0.$DocNum$ = T4.$DocNum$ LEFT OUTER JOIN OINV T5 ON T4.$DocEntry$ = T5.$DocEntry$  "
                    + " LEFT OUTER JOIN OCRN T6 ON T6.$CurrCode$ = T5.$DocCur$ " +
                    " LEFT OUTER JOIN NNM1 T8 ON T0.$Series$ = T8.$Series$ Where T8.$ObjectCode$ = '24' and IFNULL(T0.$U_Employee$,'') like '" + user + "' and T0.$CardCode$ like '" + customer + "'" + Query + " ORDER BY T0.$DocNum$ DESC";

                #endregion
                // Turns each $ into a double quote across the whole text, including the user,
                // customer and date values spliced in.
                str = str.Replace("$", "\"");
                _stringBuilder.Append(str);
                sqlDataAccessLayer = new Models.SqlConnections.SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();

                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : "+ex.ToString());
            }
            return sqlDataAccessLayer.responseData("ReceiptList");
        }

        /// <summary>
        /// Doubles each single quote so a value stays inside its '...' literal, e.g. ab'c becomes
        /// ab''c. Null is returned as null, which concatenation and string.Format then render as
        /// empty text. It leaves %, _, @ and $ unchanged.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
