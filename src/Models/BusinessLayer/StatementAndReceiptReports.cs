/*
 * Builds read-only report queries over invoices, supplier documents and incoming receipts, and
 * returns the ResponseModel that a SqlConnectionData produces for each one. Every method follows
 * the same path. Each empty request field becomes the "%" wildcard, and each non-empty one is
 * passed through EscapeSqlLiteral. An optional date condition is added, and one SELECT is appended
 * to the shared _stringBuilder. Then a fresh SqlConnectionData is created, its Query and
 * this.Query are set to the builder text, and responseData is called with the method's own name.
 * The fields touched (_responseModel, _stringBuilder, sqlDataAccessLayer, Query) belong to the
 * partial class, so two calls running at once on one instance would share them.
 */
using System;
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.SqlConnections;
using DorvoTor.Models.LogTracker;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Returns non-cancelled invoices whose lines sit in warehouse HO, filtered by salesperson
        /// first name, customer code, status, warehouse pattern and an optional date range, ordered
        /// by DocNum. The selected columns are header-level apart from WhsCode and WhsName, and the
        /// WhsCode = 'HO' condition fixes those two. As a result, DISTINCT folds an invoice's many
        /// lines into a single row.
        /// </summary>
        public ResponseModel ReportInvoiceSummary(ReportInvByProductRequest model)
        {
            try
            {
                // A fresh ResponseModel replaces the shared field on each call; the value returned
                // comes from responseData, not from this field.
                _responseModel = new ResponseModel();
                string filterDoc = "";
                string salesPerson;
                string customerCode;
                string status;
                string warehouse;
                // An empty User becomes "%", which the query handles specially. The clause "or '%'
                // = '%'" is then true, so the salesperson condition accepts every invoice instead
                // of depending on the employee lookup.
                if (model.User != "")
                {
                    salesPerson = EscapeSqlLiteral(model.User);
                }
                else
                {
                    salesPerson = "%";
                }
                // isCustomerCode only chooses which SELECT list is used: the real CardCode and
                // CardName, or two empty-string columns. The CardCode LIKE filter is present in
                // both branches, with "%" matching any non-NULL code.
                bool isCustomerCode = false;
                if (model.CustomerCode != "")
                {
                    customerCode = EscapeSqlLiteral(model.CustomerCode);
                    isCustomerCode = true;
                }
                else
                {
                    customerCode = "%";
                }
                // Status feeds DocStatus LIKE; "%" accepts every non-NULL status, while a given
                // value narrows the rows to that pattern.
                if (model.Status != "")
                {
                    status = EscapeSqlLiteral(model.Status);
                }
                else
                {
                    status = "%";
                }
                // Warehouse feeds a LIKE on the line's WhsCode. Because the query also requires
                // T2.WhsCode = 'HO', rows come back only for "%" or a pattern that matches HO.
                if (model.Warehouse != "")
                {
                    warehouse = EscapeSqlLiteral(model.Warehouse);
                }
                else
                {
                    warehouse = "%";
                }
                // The date condition is added only when both bounds are given; if either is empty,
                // no date filter applies. Both raw values still appear as the FromDate and ToDate
                // columns. The non-short-circuit & evaluates both comparisons, which has no side
                // effect here.
                if (model.FromDate != string.Empty & model.ToDate != string.Empty)
                {
                    // Both bounds are inclusive and are written as quoted text compared with
                    // DocDate, so their format must be one the database converts to a date.
                    filterDoc = " and T0.\"DocDate\" >= '" + EscapeSqlLiteral(model.FromDate) + "' and T0.\"DocDate\" <= '" + EscapeSqlLiteral(model.ToDate) + "'";
                }
                if (isCustomerCode)
                {
                    // FromDate and ToDate are echoed as constant columns on every row. InvoiceNo
                    // takes NumAtCard when it is not the empty string, otherwise SeriesName, a
                    // dash and DocNum; for example, series INV with DocNum 105 gives INV-105. A
                    // NULL NumAtCard makes NOT IN ('') unknown, so it also falls to the series
                    // form. Balance is DocTotal minus PaidToDate, e.g. 1000 - 250 = 750. The
                    // salesperson subquery reuses alias T0 for OHEM and takes salesPrson from the
                    // first employee row with that first name. Without an ORDER BY, which
                    // duplicate TOP 1 picks is not fixed.
                    _stringBuilder.Append("Select * from ( Select Distinct " +
                            "'" + EscapeSqlLiteral(model.FromDate) + "' as FromDate, " +
                            "'" + EscapeSqlLiteral(model.ToDate) + "' as ToDate, " +
                            "T0.\"DocNum\", " +
                            "T0.\"CardCode\" as CustomerCode, " +
                            "T0.\"CardName\" as CustomerName, " +
                            "T1.\"WhsCode\" as WarehouseCode, " +
                            "T2.\"WhsName\" as WarehouseName, "
                            + "(Case when T0.\"NumAtCard\" NOT IN ('') then T0.\"NumAtCard\" else CONCAT(T8.\"SeriesName\",CONCAT('-',T0.\"DocNum\")) end) as InvoiceNo, "
                            + "T0.\"DocTotal\" as NetTotal, "
                            + "T0.\"PaidToDate\" as PaidAmount, "
                            + "(T0.\"DocTotal\" - T0.\"PaidToDate\") as Balance " +
                            "FROM OINV T0 " +
                            "LEFT JOIN INV1 T1 ON T0.\"DocEntry\" = T1.\"DocEntry\" " +
                            "LEFT JOIN OWHS T2 ON T1.\"WhsCode\" = T2.\"WhsCode\" " +
                            "LEFT JOIN NNM1 T8 ON T0.\"Series\" = T8.\"Series\" WHERE T8.\"ObjectCode\" = '13' " +
                            "and (T0.\"SlpCode\" = (SELECT TOP 1 T0.\"salesPrson\" FROM OHEM T0 WHERE T0.\"firstName\" = " +
                            "'" + salesPerson + "') or '" + salesPerson + "' = '%')" +
                            " and T0.CANCELED = 'N' " +
                            "and  T1.\"WhsCode\" " +
                            "like '" + warehouse + "'" +
                            " and T0.\"CardCode\" " +
                            "like '" + customerCode + "' and T0.\"DocStatus\" like " +
                            "'" + status + "'"
                            + "" + filterDoc + "" +
                            "  and T2.\"Inactive\" = 'N' and T2.\"WhsCode\" = 'HO' " +
                            ") as X Order by \"DocNum\"");
                }
                else
                {
                    // This branch has the same FROM, WHERE and ORDER BY as the customer branch, so
                    // the same invoices come back, only with empty CustomerCode and CustomerName.
                    // In both branches, the WHERE conditions on T8, T1 and T2 drop any invoice
                    // without a matching series, line or warehouse row, even though the joins are
                    // written as LEFT JOIN.
                    _stringBuilder.Append("Select * from ( Select Distinct " +
                            "'" + EscapeSqlLiteral(model.FromDate) + "' as FromDate, " +
                            "'" + EscapeSqlLiteral(model.ToDate) + "' as ToDate, " +
                            "T0.\"DocNum\", " +
                            "'' as CustomerCode, " +
                            "'' as CustomerName, " +
                            "T1.\"WhsCode\" as WarehouseCode, " +
                            "T2.\"WhsName\" as WarehouseName, " +
                            "(Case when T0.\"NumAtCard\" NOT IN ('') " +
                            "then T0.\"NumAtCard\" else CONCAT(T8.\"SeriesName\",CONCAT('-',T0.\"DocNum\")) end) as InvoiceNo, " +
                            "T0.\"DocTotal\" as NetTotal, " +
                            "T0.\"PaidToDate\" as PaidAmount, " +
                            "(T0.\"DocTotal\" - T0.\"PaidToDate\") as Balance " +
                            "FROM OINV T0 " +
                            "LEFT JOIN INV1 T1 ON T0.\"DocEntry\" = T1.\"DocEntry\" " +
                            "LEFT JOIN OWHS T2 ON T1.\"WhsCode\" = T2.\"WhsCode\" " +
                            "LEFT JOIN NNM1 T8 ON T0.\"Series\" = T8.\"Series\" WHERE T8.\"ObjectCode\" = '13' " +
                            "and (T0.\"SlpCode\" = (SELECT TOP 1 T0.\"salesPrson\" FROM OHEM T0 WHERE T0.\"firstName\" = " +
                            "'" + salesPerson + "') or '" + salesPerson + "' = '%')" +
                            " and T0.CANCELED = 'N' " +
                            "and  T1.\"WhsCode\" " +
                            "like '" + warehouse + "'" +
                            " and T0.\"CardCode\" " +
                            "like '" + customerCode + "' and T0.\"DocStatus\" like " +
                            "'" + status + "'"
                            + "" + filterDoc + "" +
                            "  and T2.\"Inactive\" = 'N' and T2.\"WhsCode\" = 'HO' " +
                            ") as X Order by \"DocNum\"");
                }
                // The data layer object is created only after the query text is complete, and the
                // same text goes to both sqlDataAccessLayer.Query and this.Query. ToString returns
                // everything in _stringBuilder, so the builder is expected to be empty on entry;
                // otherwise earlier text would precede this query.
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                // Any exception raised while building is logged with its full text and not
                // rethrown, and execution continues to the return below.
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            // The return sits outside the try, so it also runs after a logged exception, using
            // whatever sqlDataAccessLayer holds at that point. The string argument passes this
            // report's name to responseData.
            return sqlDataAccessLayer.responseData("ReportInvoiceSummary");
        }


        /// <summary>
        /// Builds a customer statement: non-cancelled invoices from OINV with series object code
        /// '13', filtered by customer code, status and an optional inclusive date range, listed in
        /// DocEntry order. There is no salesperson or warehouse filter here, so no line-level join
        /// is needed and each invoice yields one row.
        /// </summary>
        public ResponseModel ReportCustomerStatement(ReportCustomerStatementRequest model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string filterDoc = "";
                string customerCode;
                bool isCustomerCode = false;
                if (model.CustomerCode != "")
                {
                    customerCode = EscapeSqlLiteral(model.CustomerCode);
                    isCustomerCode = true;
                }
                else
                {
                    customerCode = "%";
                }
                string status;
                // An empty status becomes "%", so DocStatus LIKE '%' accepts every non-NULL status
                // value.
                if (model.Status != "")
                {
                    status = EscapeSqlLiteral(model.Status);
                }
                else
                {
                    status = "%";
                }
                // BETWEEN includes both ends. As in the other reports, the condition is dropped
                // unless both dates are given, leaving all invoice dates in the result.
                if (model.FromDate != string.Empty & model.ToDate != string.Empty)
                {
                    filterDoc = " and T0.$DocDate$ BETWEEN '" + EscapeSqlLiteral(model.FromDate) + "' AND '" + EscapeSqlLiteral(model.ToDate) + "'";
                }
                if (isCustomerCode)
                {
                    // Here InvoiceNo is always SeriesName, a dash and DocNum, and NumAtCard is
                    // returned separately as CustomerRef. InvoiceDate is DocDate rendered as
                    // DD/MM/YYYY text. Identifiers are written as $Name$ and become quoted names
                    // through the Replace below.
                    string query = "Select '" + EscapeSqlLiteral(model.FromDate) + "' as $FromDate$, '" + EscapeSqlLiteral(model.ToDate) + "' as $ToDate$, T0.$CardCode$ as $CustomerCode$, T0.$CardName$ as $CustomerName$,  " +
                            "CONCAT(T8.$SeriesName$, CONCAT('-', T0.$DocNum$)) AS $InvoiceNo$,  " +
                            "T0.$NumAtCard$ as $CustomerRef$, " +
                            "TO_VARCHAR (TO_DATE(T0.$DocDate$), 'DD/MM/YYYY') as $InvoiceDate$, " +
                            "T0.$DocTotal$ as $NetTotal$, (T0.$DocTotal$ - T0.$PaidToDate$) as $Balance$ ,T0.$PaidToDate$ as PaidAmt  " +
                            "FROM OINV T0 " +
                            "LEFT JOIN NNM1 T8 ON T0.$Series$ = T8.$Series$ " +
                            "WHERE T8.$ObjectCode$ = '13' and T0.$CANCELED$ = 'N' " +
                            "and T0.$CardCode$ like '" + customerCode + "' and T0.$DocStatus$ like '" + status + "' " + filterDoc + " " +
                            "Order by T0.$DocEntry$ Asc";
                    // Every $ in the finished text becomes a double quote, so $DocDate$ turns into
                    // "DocDate". The replacement covers the whole string, including the request
                    // values already inserted, so a $ inside a customer code or date also becomes
                    // a double quote.
                    query = query.Replace("$", "\"");
                    _stringBuilder.Append(query);
                }
                else
                {
                    // Same filters and ordering as the customer branch, with CustomerCode and
                    // CustomerName returned as empty strings. LEFT OUTER JOIN means the same as
                    // the LEFT JOIN used above.
                    string query =
                            "SELECT '" + EscapeSqlLiteral(model.FromDate) + "' AS $FromDate$, '" + EscapeSqlLiteral(model.ToDate) + "' AS $ToDate$, '' AS $CustomerCode$, '' AS $CustomerName$, " +
                            "CONCAT(T8.$SeriesName$, CONCAT('-', T0.$DocNum$)) AS $InvoiceNo$,  T0.$NumAtCard$ as $CustomerRef$, " +
                            "TO_VARCHAR (TO_DATE(T0.$DocDate$), 'DD/MM/YYYY') as $InvoiceDate$, " +
                            "T0.$DocTotal$ AS $NetTotal$, (T0.$DocTotal$ - T0.$PaidToDate$) AS $Balance$, T0.$PaidToDate$ as PaidAmt " +
                            "FROM OINV T0 " +
                            "LEFT OUTER JOIN NNM1 T8 ON T0.$Series$ = T8.$Series$ " +
                            "WHERE T8.$ObjectCode$ = '13' and T0.$CANCELED$ = 'N' " +
                            "and T0.$CardCode$ like '" + customerCode + "' and T0.$DocStatus$ like '" + status + "' " + filterDoc + " " +
                            "Order by T0.$DocEntry$ Asc";
                    query = query.Replace("$", "\"");
                    _stringBuilder.Append(query);
                }
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                // Same handling as in ReportInvoiceSummary: the exception is only logged.
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("ReportCustomerStatement");
        }

        /// <summary>
        /// Lists customer invoices up to a date. It uses the same invoice filters as
        /// ReportCustomerStatement but only an upper date bound, and the result has no FromDate or
        /// ToDate columns.
        /// </summary>
        public ResponseModel ReportCustomerStatementToDate(ReportCustomerStatementRequest model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string filterDoc = "";
                string customerCode;
                bool isCustomerCode = false;

                // A given customer code switches to the SELECT that returns the real CardCode and
                // CardName; an empty one becomes "%" and the empty-string columns.
                if (model.CustomerCode != "")
                {
                    customerCode = EscapeSqlLiteral(model.CustomerCode);
                    isCustomerCode = true;
                }
                else
                {
                    customerCode = "%";
                }
                string status;
                if (model.Status != "")
                {
                    status = EscapeSqlLiteral(model.Status);
                }
                else
                {
                    status = "%";
                }
                // Only ToDate is used, inclusive. When it is empty, invoices of every date are
                // returned; FromDate is ignored entirely in this method.
                if (model.ToDate != string.Empty)
                {
                    filterDoc = " and T0.$DocDate$ <= '" + EscapeSqlLiteral(model.ToDate) + "'";
                }
                if (isCustomerCode)
                {
                    // Unlike ReportCustomerStatement, InvoiceNo prefers a non-empty NumAtCard and
                    // falls back to the series-and-number form, and there is no separate
                    // CustomerRef column. Balance is DocTotal minus PaidToDate per invoice, so a
                    // fully paid invoice shows 0.
                    string query =
                            "Select T0.$CardCode$ as $CustomerCode$, T0.$CardName$ as $CustomerName$, " +
                            "(Case when T0.$NumAtCard$ NOT IN ('') " +
                            "then T0.$NumAtCard$ else CONCAT(T8.$SeriesName$,CONCAT('-',T0.$DocNum$)) end) as $InvoiceNo$, TO_VARCHAR (TO_DATE(T0.$DocDate$), 'DD/MM/YYYY') as $InvoiceDate$, " +
                            "T0.$DocTotal$ as $NetTotal$, " +
                            "(T0.$DocTotal$ - T0.$PaidToDate$) as $Balance$ , T0.$PaidToDate$ as PaidAmt " +
                            "FROM OINV T0 " +
                            "LEFT JOIN NNM1 T8 ON T0.$Series$ = T8.$Series$ " +
                            "WHERE T8.$ObjectCode$ = '13' and T0.$CANCELED$ = 'N' " +
                            "and T0.$CardCode$ like '" + customerCode + "' and T0.$DocStatus$ like '" + status + "' " + filterDoc + " " +
                            "Order by T0.$DocEntry$ Asc";

                    query = query.Replace("$", "\"");
                    _stringBuilder.Append(query);
                }
                else
                {
                    // The WHERE clause and order match the customer branch; only the customer
                    // columns are blanked.
                    string query =
                            "SELECT  '' AS $CustomerCode$, '' AS $CustomerName$, " +
                            "(CASE WHEN T0.$NumAtCard$ NOT IN ('') THEN T0.$NumAtCard$ ELSE CONCAT(T8.$SeriesName$, CONCAT('-', T0.$DocNum$)) END) AS $InvoiceNo$, TO_VARCHAR (TO_DATE(T0.$DocDate$), 'DD/MM/YYYY') as $InvoiceDate$, " +
                            "T0.$DocTotal$ AS $NetTotal$, (T0.$DocTotal$ - T0.$PaidToDate$) AS $Balance$ , T0.$PaidToDate$ as PaidAmt " +
                            "FROM OINV T0 " +
                            "LEFT OUTER JOIN NNM1 T8 ON T0.$Series$ = T8.$Series$ " +
                            "WHERE T8.$ObjectCode$ = '13' and T0.$CANCELED$ = 'N' " +
                            "and T0.$CardCode$ like '" + customerCode + "' and T0.$DocStatus$ like '" + status + "' " + filterDoc + " " +
                            "Order by T0.$DocEntry$ Asc";
                    query = query.Replace("$", "\"");

                    _stringBuilder.Append(query);
                }
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            // Returns through responseData even if building failed, as in the other reports.
            return sqlDataAccessLayer.responseData("ReportCustomerStatementToDate");
        }

        /// <summary>
        /// Builds a supplier statement with the same shape as ReportCustomerStatement, but it reads
        /// OPCH with series object code '18' and filters on VendorCode. The result still uses the
        /// CustomerCode and CustomerName column names, so its columns match the customer statement.
        /// </summary>
        public ResponseModel ReportSupplierStatement(ReportSupplierStatementRequest model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string filterDoc = "";
                string vendorCode;
                bool isVendorCode = false;
                // An empty VendorCode becomes "%", matching every non-NULL CardCode. A supplied
                // code also selects the branch that returns the real code and name.
                if (model.VendorCode != "")
                {
                    vendorCode = EscapeSqlLiteral(model.VendorCode);
                    isVendorCode = true;
                }
                else
                {
                    vendorCode = "%";
                }
                string status;
                if (model.Status != "")
                {
                    status = EscapeSqlLiteral(model.Status);
                }
                else
                {
                    status = "%";
                }
                // Both bounds are required for the BETWEEN filter, which is inclusive at each end.
                if (model.FromDate != string.Empty & model.ToDate != string.Empty)
                {
                    filterDoc = " and T0.$DocDate$ BETWEEN '" + EscapeSqlLiteral(model.FromDate) + "' AND '" + EscapeSqlLiteral(model.ToDate) + "'";
                }
                if (isVendorCode)
                {
                    // InvoiceNo prefers a non-empty NumAtCard, as in the ToDate reports, and falls
                    // back to SeriesName, a dash and DocNum. Balance is DocTotal minus PaidToDate;
                    // for example, 800 - 800 = 0 for a fully paid document. FromDate and ToDate
                    // are echoed even when the date filter was skipped.
                    string query =
                            "Select '" + EscapeSqlLiteral(model.FromDate) + "' as $FromDate$, '" + EscapeSqlLiteral(model.ToDate) + "' as $ToDate$, T0.$CardCode$ as $CustomerCode$, T0.$CardName$ as $CustomerName$, " +
                            "(Case when T0.$NumAtCard$ NOT IN ('') " +
                            "then T0.$NumAtCard$ else CONCAT(T8.$SeriesName$,CONCAT('-',T0.$DocNum$)) end) as $InvoiceNo$, TO_VARCHAR (TO_DATE(T0.$DocDate$), 'DD/MM/YYYY') as $InvoiceDate$, " +
                            "T0.$DocTotal$ as $NetTotal$, (T0.$DocTotal$ - T0.$PaidToDate$) as $Balance$ ,T0.$PaidToDate$ as PaidAmt  " +
                            "FROM OPCH T0 " +
                            "LEFT JOIN NNM1 T8 ON T0.$Series$ = T8.$Series$ " +
                            "WHERE T8.$ObjectCode$ = '18' and T0.$CANCELED$ = 'N' " +
                            "and T0.$CardCode$ like '" + vendorCode + "' and T0.$DocStatus$ like '" + status + "' " + filterDoc + " " +
                            "Order by T0.$DocEntry$ Asc";
                    query = query.Replace("$", "\"");
                    _stringBuilder.Append(query);
                }
                else
                {
                    // Same supplier filters and order, with empty CustomerCode and CustomerName.
                    string query =
                            "SELECT '" + EscapeSqlLiteral(model.FromDate) + "' AS $FromDate$, '" + EscapeSqlLiteral(model.ToDate) + "' AS $ToDate$, '' AS $CustomerCode$, '' AS $CustomerName$, " +
                            "(CASE WHEN T0.$NumAtCard$ NOT IN ('') THEN T0.$NumAtCard$ ELSE CONCAT(T8.$SeriesName$, CONCAT('-', T0.$DocNum$)) END) AS $InvoiceNo$, TO_VARCHAR (TO_DATE(T0.$DocDate$), 'DD/MM/YYYY') as $InvoiceDate$, " +
                            "T0.$DocTotal$ AS $NetTotal$, (T0.$DocTotal$ - T0.$PaidToDate$) AS $Balance$, T0.$PaidToDate$ as PaidAmt " +
                            "FROM OPCH T0 " +
                            "LEFT OUTER JOIN NNM1 T8 ON T0.$Series$ = T8.$Series$ " +
                            "WHERE T8.$ObjectCode$ = '18' and T0.$CANCELED$ = 'N' " +
                            "and T0.$CardCode$ like '" + vendorCode + "' and T0.$DocStatus$ like '" + status + "' " + filterDoc + " " +
                            "Order by T0.$DocEntry$ Asc";
                    query = query.Replace("$", "\"");
                    _stringBuilder.Append(query);
                }
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("ReportSupplierStatement");
        }

        /// <summary>
        /// Lists supplier documents from OPCH up to ToDate, mirroring
        /// ReportCustomerStatementToDate: there are no FromDate or ToDate columns, and the order is
        /// by DocEntry.
        /// </summary>
        public ResponseModel ReportSupplierStatementToDate(ReportSupplierStatementRequest model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string filterDoc = "";
                string vendorCode;
                bool isVendorCode = false;
                if (model.VendorCode != "")
                {
                    vendorCode = EscapeSqlLiteral(model.VendorCode);
                    isVendorCode = true;
                }
                else
                {
                    vendorCode = "%";
                }
                string status;
                if (model.Status != "")
                {
                    status = EscapeSqlLiteral(model.Status);
                }
                else
                {
                    status = "%";
                }
                // Only ToDate bounds DocDate (inclusive); an empty ToDate leaves every date in,
                // and FromDate is never read.
                if (model.ToDate != string.Empty)
                {
                    filterDoc = " and T0.$DocDate$ <= '" + EscapeSqlLiteral(model.ToDate) + "'";
                }
                if (isVendorCode)
                {
                    // Same columns as ReportCustomerStatementToDate, so supplier and customer
                    // results have matching column names and InvoiceNo rules.
                    string query =
                            "Select T0.$CardCode$ as $CustomerCode$, T0.$CardName$ as $CustomerName$, " +
                            "(Case when T0.$NumAtCard$ NOT IN ('') " +
                            "then T0.$NumAtCard$ else CONCAT(T8.$SeriesName$,CONCAT('-',T0.$DocNum$)) end) as $InvoiceNo$, TO_VARCHAR (TO_DATE(T0.$DocDate$), 'DD/MM/YYYY') as $InvoiceDate$, " +
                            "T0.$DocTotal$ as $NetTotal$, (T0.$DocTotal$ - T0.$PaidToDate$) as $Balance$ , T0.$PaidToDate$ as PaidAmt " +
                            "FROM OPCH T0 " +
                            "LEFT JOIN NNM1 T8 ON T0.$Series$ = T8.$Series$ " +
                            "WHERE T8.$ObjectCode$ = '18' and T0.$CANCELED$ = 'N' " +
                            "and T0.$CardCode$ like '" + vendorCode + "' and T0.$DocStatus$ like '" + status + "' " + filterDoc + " " +
                            "Order by T0.$DocEntry$ Asc";
                    query = query.Replace("$", "\"");

                    _stringBuilder.Append(query);
                }
                else
                {
                    // The empty-vendor branch keeps the same WHERE clause and returns empty-string
                    // customer columns.
                    string query =
                            "SELECT  '' AS $CustomerCode$, '' AS $CustomerName$, " +
                            "(CASE WHEN T0.$NumAtCard$ NOT IN ('') THEN T0.$NumAtCard$ ELSE CONCAT(T8.$SeriesName$, CONCAT('-', T0.$DocNum$)) END) AS $InvoiceNo$, TO_VARCHAR (TO_DATE(T0.$DocDate$), 'DD/MM/YYYY') as $InvoiceDate$, " +
                            "T0.$DocTotal$ AS $NetTotal$, (T0.$DocTotal$ - T0.$PaidToDate$) AS $Balance$ , T0.$PaidToDate$ as PaidAmt " +
                            "FROM OPCH T0 " +
                            "LEFT OUTER JOIN NNM1 T8 ON T0.$Series$ = T8.$Series$ " +
                            "WHERE T8.$ObjectCode$ = '18' and T0.$CANCELED$ = 'N' and T0.$CardCode$ like '" + vendorCode + "' and T0.$DocStatus$ like '" + status + "' " + filterDoc + " " +
                            "Order by T0.$DocEntry$ Asc";
                    query = query.Replace("$", "\"");

                    _stringBuilder.Append(query);
                }
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("ReportSupplierStatementToDate");
        }

        /// <summary>
        /// Lists incoming payments. ORCT rows (T1) are joined to RCT1 rows (T2) on T2.DocNum =
        /// T1.DocEntry, limited to non-cancelled receipts and filtered by customer code, U_Employee
        /// and an optional date range. A receipt yields one row per matching RCT1 row, or one row
        /// with NULL T2 columns when none matches. The query has no ORDER BY, so row order is
        /// whatever the database returns.
        /// </summary>
        public ResponseModel ReportReceipt(ReportCustomerStatementRequest model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string filterDoc = "";
                string salesPerson;
                string customerCode;
                bool isCustomerCode = false;
                // User is matched against U_Employee with LIKE. When User is empty the pattern is
                // "%", which matches every non-NULL U_Employee but excludes receipts where that
                // field is NULL.
                if (model.User != "")
                {
                    salesPerson = EscapeSqlLiteral(model.User);
                }
                else
                {
                    salesPerson = "%";
                }
                if (model.CustomerCode != "")
                {
                    customerCode = EscapeSqlLiteral(model.CustomerCode);
                    isCustomerCode = true;
                }
                else
                {
                    customerCode = "%";
                }
                string status;
                if (model.Status != "")
                {
                    status = model.Status;
                }
                else
                {
                    status = "%";
                }
                // The date range applies to the receipt's own DocDate (T1), inclusive at both
                // ends, and only when both bounds are given.
                if (model.FromDate != string.Empty & model.ToDate != string.Empty)
                {
                    filterDoc = " and T1.$DocDate$ BETWEEN '" + EscapeSqlLiteral(model.FromDate) + "' AND '" + EscapeSqlLiteral(model.ToDate) + "'";
                }
                if (isCustomerCode)
                {
                    // PayMode picks the first nonzero amount in the order cash, bank transfer,
                    // cheque, and is NULL when all three are zero or NULL; for example, CashSum 0
                    // with TrsfrSum 500 gives BankTransfer. PaymodeTotal tests > 0 instead of <>
                    // 0, so CashSum -50 with the others zero gives PayMode Cash but PaymodeTotal
                    // NULL. ReceiptDate casts DocDate to ten characters and removes the dashes.
                    // IFNULL turns a missing cheque amount, number or bank code into 0 or ''.
                    string query =
                        "SELECT '" + EscapeSqlLiteral(model.FromDate) + "' AS $FromDate$, " +
                        "'" + EscapeSqlLiteral(model.ToDate) + "' AS $ToDate$, " +
                        "T1.$DocNum$ AS $Code$, T1.$DocNum$ AS $ReceiptNo$, " +
                        "(CASE WHEN T1.$CashSum$ <> 0 THEN 'Cash' WHEN T1.$TrsfrSum$ <> 0 THEN 'BankTransfer' WHEN T2.$CheckSum$ <> 0 THEN 'Cheque' END) AS $PayMode$, " +
                        "T1.$ObjType$, " +
                        "REPLACE(CAST(T1.$DocDate$ AS char(10)), '-', '') AS $ReceiptDate$, " +
                        "T1.$CardCode$ AS $CustomerCode$, " +
                        "T1.$CardName$ AS $CustomerName$, " +
                        "(CASE WHEN T1.$CashSum$ > 0 THEN T1.$CashSum$ WHEN T1.$TrsfrSum$ > 0 THEN T1.$TrsfrSum$ WHEN T2.$CheckSum$ > 0 THEN T2.$CheckSum$ END) AS $PaymodeTotal$, " +
                        "T1.$DocTotal$ AS $ReceiptTotal$, " +
                        "T1.$VatSum$ AS $Tax$, " +
                        "IFNULL(T1.$CashSum$, 0) AS $CashSum$, " +
                        "IFNULL(T1.$TrsfrSum$, 0) AS $TrsfrSum$, " +
                        "IFNULL(T2.$CheckSum$, 0) AS $CheckSum$, " +
                        "TO_VARCHAR(T2.$DueDate$, 'DD/MM/YYYY') AS $CheckDueDate$, " +
                        "IFNULL(T2.$CheckNum$, 0) AS $CheckNumber$," +
                        "IFNULL(T2.$BankCode$, '') AS BankCode " +
                        "FROM $ORCT$ T1 LEFT OUTER JOIN $RCT1$ T2 ON T2.$DocNum$ = T1.$DocEntry$ " +
                        "WHERE T1.$Canceled$ = 'N' " +
                        "AND T1.$CardCode$ LIKE '" + customerCode + "' " + filterDoc + " " +
                        "AND T1.$U_Employee$ LIKE '" + salesPerson + "'";
                    query = query.Replace("$", "\"");
                    _stringBuilder.Append(query);
                }
                else
                {
                    // This branch also returns the real CardCode and CardName, unlike the
                    // empty-customer branches of the invoice reports, and it applies the same
                    // WHERE conditions as the branch above.
                    string query =
                        "SELECT '" + EscapeSqlLiteral(model.FromDate) + "' AS $FromDate$, " +
                        "'" + EscapeSqlLiteral(model.ToDate) + " ' AS $ToDate$, " +
                        "T1.$DocNum$ AS $Code$, T1.$DocNum$" +
                        " AS $ReceiptNo$, (CASE WHEN T1.$CashSum$ <> 0 THEN 'Cash' " +
                        "WHEN T1.$TrsfrSum$ <> 0 THEN 'BankTransfer' WHEN T2.$CheckSum$ <> 0 THEN 'Cheque' END) " +
                        "AS $PayMode$, T1.$ObjType$, " +
                        "REPLACE(CAST(T1.$DocDate$ AS char(10)), '-', '') AS $ReceiptDate$, " +
                        "T1.$CardCode$ AS $CustomerCode$, " +
                        "T1.$CardName$ AS $CustomerName$, " +
                        "(CASE WHEN T1.$CashSum$ > 0 THEN T1.$CashSum$ WHEN T1.$TrsfrSum$ > 0 THEN T1.$TrsfrSum$ WHEN T2.$CheckSum$ > 0 " +
                        "THEN T2.$CheckSum$ END) AS $PaymodeTotal$, " +
                        "T1.$DocTotal$ AS $ReceiptTotal$, T1.$VatSum$ AS $Tax$, IFNULL(T1.$CashSum$, 0) AS $CashSum$, " +
                        "IFNULL(T1.$TrsfrSum$, 0) AS $TrsfrSum$, IFNULL(T2.$CheckSum$, 0) AS $CheckSum$, " +
                        "TO_VARCHAR(T2.$DueDate$, 'DD/MM/YYYY') AS $CheckDueDate$, IFNULL(T2.$CheckNum$, 0) AS $CheckNumber$," +
                        "IFNULL(T2.$BankCode$, '') AS BankCode " +
                        "FROM $ORCT$ T1 LEFT OUTER JOIN $RCT1$ T2 ON T2.$DocNum$ = T1.$DocEntry$ " +
                        "WHERE T1.$Canceled$ = 'N' " +
                        "AND T1.$CardCode$ LIKE '" + customerCode + "' " + filterDoc + " " +
                        "AND T1.$U_Employee$ LIKE '" + salesPerson + "'";
                    query = query.Replace("$", "\"");
                    _stringBuilder.Append(query);
                }
                // Same hand-off as the other reports: both Query fields receive the full builder
                // text.
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("ReportReceipt");
        }

        /// <summary>
        /// Builds a receipt summary with a single query whatever the customer code. The resolved
        /// salesPerson is echoed in a User column, so it reads "%" when no user was given.
        /// </summary>
        public ResponseModel ReportReceiptSummary(ReportCustomerStatementRequest model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string filterDoc = "";
                string salesPerson;
                bool isCustomerCode = false;

                string customerCode;
                if (model.User != "")
                {
                    salesPerson = EscapeSqlLiteral(model.User);
                }
                else
                {
                    salesPerson = "%";
                }
                // An empty customer code becomes "%" so every non-NULL CardCode matches; the
                // customer columns are always real values in this report.
                if (model.CustomerCode != "")
                {
                    customerCode = EscapeSqlLiteral(model.CustomerCode);
                    isCustomerCode = true;
                }
                else
                {
                    customerCode = "%";
                }
                string status;
                if (model.Status != "")
                {
                    status = model.Status;
                }
                else
                {
                    status = "%";
                }
                if (model.FromDate != string.Empty & model.ToDate != string.Empty)
                {
                    // The inclusive date range is on T1.DocDate and is skipped unless both bounds
                    // are present.
                    filterDoc = " and T1.$DocDate$ BETWEEN '" + EscapeSqlLiteral(model.FromDate) + "' AND '" + EscapeSqlLiteral(model.ToDate) + "'";
                }

                // PaidAmount takes the first nonzero of cash, transfer and cheque using <> 0, so
                // negative amounts are kept; for example, CashSum 0 and TrsfrSum -20 give -20. For
                // transfers, PayMode appends U_PaymentType in parentheses, so a type X gives
                // BankTransfer(X). CheckDueDate is the raw DueDate with '' in place of NULL, not a
                // formatted string. The employee condition comes last and uses the same
                // salesPerson value shown in the User column.
                string query =
                    "SELECT '" + salesPerson + "' AS $User$, " +
                    "'" + EscapeSqlLiteral(model.FromDate) + "' AS $FromDate$, " +
                    "'" + EscapeSqlLiteral(model.ToDate) + "' AS $ToDate$, " +
                    "T1.$DocNum$ AS $Code$, T1.$DocNum$ AS $ReceiptNo$, " +
                    "REPLACE(CAST(T1.$DocDate$ AS char(10)), '-', '') AS $ReceiptDate$, " +
                    "T1.$CardCode$ AS $CustomerCode$, T1.$CardName$ AS $CustomerName$, " +
                    "(CASE WHEN T1.$CashSum$ <> 0 THEN T1.$CashSum$ WHEN T1.$TrsfrSum$ <> 0 THEN T1.$TrsfrSum$ WHEN T2.$CheckSum$ <> 0 " +
                    "THEN T2.$CheckSum$ END) AS $PaidAmount$, T1.$DocTotal$ AS $ReceiptTotal$, " +
                    "T1.$VatSum$ AS $Tax$, IFNULL(T1.$CashSum$, 0) AS $CashSum$, IFNULL(T1.$TrsfrSum$, 0) AS $TrsfrSum$, " +
                    "IFNULL(T2.$CheckSum$, 0) AS $CheckSum$, IFNULL(T2.$DueDate$, '') AS $CheckDueDate$, " +
                    "IFNULL(T2.$CheckNum$, 0) AS $CheckNumber$, (CASE WHEN T1.$CashSum$ <> 0 THEN 'Cash' " +
                    "WHEN T1.$TrsfrSum$ <> 0 THEN CONCAT('BankTransfer', CONCAT('(', CONCAT(T1.$U_PaymentType$, ')'))) WHEN T2.$CheckSum$ <> 0 THEN 'Cheque' END) AS $PayMode$, " +
                    "IFNULL(T2.$BankCode$,'') as BankCode " +
                    "FROM $ORCT$ T1 LEFT OUTER JOIN $RCT1$ T2 ON T2.$DocNum$ = T1.$DocEntry$ " +
                    "Where T1.$Canceled$ = 'N' " +
                    "AND T1.$CardCode$ like '" + customerCode + "' " + filterDoc + " " +
                    "and T1.$U_Employee$ like '" + salesPerson + "'";
                // Quotes every $-wrapped identifier, turning, for example, $ORCT$ into "ORCT",
                // before the text is appended.
                query = query.Replace("$", "\"");
                _stringBuilder.Append(query);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            // Returns through responseData under this report's name, also after a logged
            // exception.
            return sqlDataAccessLayer.responseData("ReportReceiptSummary");
        }

        /// <summary>
        /// Builds a settlement list over the same ORCT and RCT1 receipt rows as ReportReceipt. The
        /// SQL is written with quoted identifiers directly instead of $ markers and uses !=
        /// comparisons. Its WHERE clause filters only customer code, optional dates and U_Employee,
        /// with no Canceled condition.
        /// </summary>
        public ResponseModel ReportSettlement(ReportCustomerStatementRequest model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string filterDoc = "";
                string salesPerson;
                string customerCode;
                bool isCustomerCode = false;
                // An empty User becomes "%", so the U_Employee LIKE accepts any non-NULL employee
                // value.
                if (model.User != "")
                {
                    salesPerson = EscapeSqlLiteral(model.User);
                }
                else
                {
                    salesPerson = "%";
                }
                if (model.CustomerCode != "")
                {
                    customerCode = EscapeSqlLiteral(model.CustomerCode);
                    isCustomerCode = true;
                }
                else
                {
                    customerCode = "%";
                }
                string status;
                if (model.Status != "")
                {
                    status = model.Status;
                }
                else
                {
                    status = "%";
                }
                // The two comparisons on T1.DocDate are inclusive, equivalent to the BETWEEN used
                // in the other receipt reports, and are added only when both dates exist.
                if (model.FromDate != string.Empty & model.ToDate != string.Empty)
                {
                    filterDoc = " and T1.\"DocDate\" >= '" + EscapeSqlLiteral(model.FromDate) + "' and T1.\"DocDate\" <= '" + EscapeSqlLiteral(model.ToDate) + "'";
                }
                if (isCustomerCode)
                {
                    // Columns follow ReportReceipt: PayMode tests <> 0 while PaymodeTotal tests >
                    // 0, so a negative sum can label the mode yet leave the total NULL.
                    // CheckDueDate is the raw DueDate defaulting to '', and there is no BankCode
                    // column.
                    _stringBuilder.Append("SELECT '" + EscapeSqlLiteral(model.FromDate) + "' as FromDate, " +
                        "'" + EscapeSqlLiteral(model.ToDate) + "' as ToDate, " +
                        "T1.\"DocNum\" as Code, T1.\"DocNum\" as ReceiptNo, " +
                        "(Case when T1.\"CashSum\" != 0 then 'Cash' When T1.\"TrsfrSum\" != 0 then 'BankTransfer'  When T2.\"CheckSum\" != 0 then 'Cheque' end) as PayMode, " +
                        "T1.\"ObjType\", " +
                        "REPLACE(CAST(T1.\"DocDate\" AS char(10)), '-', '') as ReceiptDate, " +
                        "T1.\"CardCode\" as CustomerCode, " +
                        "T1.\"CardName\" as CustomerName, " +
                        "(Case when T1.\"CashSum\" > 0 then T1.\"CashSum\" When T1.\"TrsfrSum\" > 0 then T1.\"TrsfrSum\"  When T2.\"CheckSum\" > 0 then T2.\"CheckSum\" end) as PaymodeTotal, " +
                        "T1.\"DocTotal\" as ReceiptTotal, " +
                        "T1.\"VatSum\" as Tax, " +
                        "IFNULL(T1.\"CashSum\", 0) as CashSum, " +
                        "IFNULL(T1.\"TrsfrSum\", 0) as TrsfrSum, " +
                        "IFNULL(T2.\"CheckSum\", 0) as CheckSum, " +
                        "IFNULL(T2.\"DueDate\", '') as CheckDueDate, " +
                        "IFNULL(T2.\"CheckNum\", 0) as CheckNumber FROM ORCT T1 LEFT JOIN RCT1 T2 ON T2.\"DocNum\" = T1.\"DocEntry\" " +
                        "Where T1.\"CardCode\" like '" + customerCode + "' " + filterDoc + " " +
                        "and T1.\"U_Employee\" like '" + salesPerson + "'");
                }
                else
                {
                    // Same joins and filters as the customer branch, but CustomerCode and
                    // CustomerName are returned as empty strings.
                    _stringBuilder.Append("Select '" + EscapeSqlLiteral(model.FromDate) + "' as FromDate, " +
                        "'" + EscapeSqlLiteral(model.ToDate) + "' as ToDate, " +
                        "T1.\"DocNum\" as Code, T1.\"DocNum\" as ReceiptNo, " +
                        "(Case when T1.\"CashSum\" != 0 then 'Cash' When T1.\"TrsfrSum\" != 0 then 'BankTransfer'  When T2.\"CheckSum\" != 0 then 'Cheque' end) as PayMode, " +
                        "T1.\"ObjType\", " +
                        "REPLACE(CAST(T1.\"DocDate\" AS char(10)), '-', '') as ReceiptDate, " +
                        "'' as CustomerCode, " +
                        "'' as CustomerName, " +
                        "(Case when T1.\"CashSum\" > 0 then T1.\"CashSum\" When T1.\"TrsfrSum\" > 0 then T1.\"TrsfrSum\"  When T2.\"CheckSum\" > 0 then T2.\"CheckSum\" end) as PaymodeTotal, " +
                        "T1.\"DocTotal\" as ReceiptTotal, " +
                        "T1.\"VatSum\" as Tax, " +
                        "IFNULL(T1.\"CashSum\", 0) as CashSum, " +
                        "IFNULL(T1.\"TrsfrSum\", 0) as TrsfrSum, " +
                        "IFNULL(T2.\"CheckSum\", 0) as CheckSum, " +
                        "IFNULL(T2.\"DueDate\", '') as CheckDueDate, " +
                        "IFNULL(T2.\"CheckNum\", 0) as CheckNumber " +
                        "FROM ORCT T1 LEFT JOIN RCT1 T2 ON T2.\"DocNum\" = T1.\"DocEntry\" Where T1.\"CardCode\" like '" + customerCode + "' " + filterDoc + " and T1.\"U_Employee\" like '" + salesPerson + "'");
                }
                // The finished text goes to a new data layer object and to this.Query, as in the
                // other reports.
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            // As in every report here, the return follows the catch and passes this method's name
            // to responseData.
            return sqlDataAccessLayer.responseData("ReportSettlement");
        }
    }
}
