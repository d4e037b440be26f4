/*
 * Builds SELECT text for the sales order lists, pick lists, single-order headers and a location
 * login lookup, then passes it to a SqlConnectionData object that returns the ResponseModel. Each
 * public method resets _responseModel, turns the request model's filter fields into SQL fragments,
 * appends the finished text to the shared _stringBuilder, creates a new SqlConnectionData, gives
 * it the builder's text as its Query, copies that text into this.Query, and calls responseData
 * with a label. Text values from the model go through EscapeSqlValue before they are placed
 * between single quotes. An exception while building is written to ErrorLog and not rethrown, so
 * control still reaches the responseData call.
 */
using System;
using System.Linq;
using System.Web;
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.SqlConnections;
using DorvoTor.Models.LogTracker;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Doubles each single quote so that a value can sit inside a quoted SQL literal, e.g.
        /// O'Brien becomes O''Brien. A null input comes back as null, and string concatenation then
        /// adds nothing, so the literal ends up as ''.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Lists non-cancelled sales orders, highest DocNum first, filtered by salesperson, status,
        /// customer and an optional date range. An empty filter field falls back to the LIKE
        /// wildcard '%', so it matches any value.
        /// </summary>
        public ResponseModel SalesOrderList(CurrentUser model)
        {
            try
            {
                _responseModel = new ResponseModel();

                // For a named user, UserName is used only in the salesperson subquery below. The
                // value "All" is also copied here, but the "All" branch of the user filter does
                // not read it.
                string UserName;
                if (model.User != "")
                {
                    UserName = model.User;
                }
                else
                {
                    UserName = "%";
                }

                string CustomerCode;
                if (model.CustomerCode != "")
                {
                    CustomerCode = model.CustomerCode;
                }
                else
                {
                    CustomerCode = "%";
                }

                // An empty DocStatus becomes '%', so the condition reads "DocStatus" like '%' and
                // any status passes.
                string OrderStatus;
                if (model.DocStatus != "")
                {
                    OrderStatus = model.DocStatus;
                }
                else
                {
                    OrderStatus = "%";
                }

                // The date condition is added only when FromDate and ToDate are both non-empty.
                // BETWEEN includes both end dates. The dates are sent as the caller's text, so
                // they must be in a format the database accepts as a date. Query here is the class
                // field, not a local, and it is appended to Query1 below.
                if (model.FromDate != string.Empty & model.ToDate != string.Empty)
                {
                    Query = @" and T0.""DocDate"" BETWEEN '" + EscapeSqlValue(model.FromDate) + @"' AND '" + EscapeSqlValue(model.ToDate) + @"'";
                }

                // For a named user, the first OHEM row whose firstName equals that name supplies
                // the salesperson code that SlpCode must equal.
                string UserCheck = "";
                if (model.User != "" && model.User != "All")
                {
                    UserCheck = @" T0.""SlpCode"" = (SELECT TOP 1 T0.""salesPrson"" FROM OHEM T0 WHERE T0.""firstName"" = '" + EscapeSqlValue(UserName) + "') ";
                }

                // These two conditions are complementary for any non-null User, so exactly one of
                // the two fragments ends up in UserCheck. For an empty user or "All", the filter
                // is SlpCode like '%' and no salesperson restriction applies.
                if (model.User == "" || model.User == "All")
                {
                    UserCheck = @" T0.""SlpCode"" like '%' ";
                }

                // Balance is DocTotal minus PaidToDate, e.g. 1000 - 250 = 750. SONumber joins the
                // series name and the document number with a hyphen, e.g. SO and 1021 give
                // SO-1021. CreateDate and UpdateDate are cast to 10 characters with the hyphens
                // removed, so YYYY-MM-DD becomes YYYYMMDD. The WHERE clause requires the series
                // row to have ObjectCode '17', so orders without a matching NNM1 row drop out
                // despite the LEFT JOIN.
                string Query1 = @"SELECT T0.""CardCode"" AS ""CustomerCode"", T0.""CardName"" AS ""CustomerName"", T0.""DocNum"" AS ""Code"", CONCAT(T1.""SeriesName"", CONCAT('-', T0.""DocNum"")) AS ""SONumber"", T0.""DocStatus"" AS ""SOStatus"", TO_VARCHAR(T0.""DocDate"", 'DD/MM/YYYY') AS ""SODate"", T0.""DocTotal"" AS ""NetTotal"", (""DocTotal"" - ""PaidToDate"") AS ""Balance"", T0.""DiscSum"" AS ""TotalDiscount"", T0.""PaidToDate"" AS ""PaidAmount"", T0.""CntctCode"" AS ""ContactPersonCode"", REPLACE(CAST(T0.""CreateDate"" AS char(10)), '-', '') AS ""CreateDate"", REPLACE(CAST(T0.""UpdateDate"" AS char(10)), '-', '') AS ""UpdateDate"", T0.""Comments"" AS ""Remark"",  T0.""U_DeliveryStatus"" AS ""DeliveryStatus"" FROM ORDR T0 LEFT OUTER JOIN NNM1 T1 ON T1.""Series"" = T0.""Series"" LEFT OUTER JOIN OCRD T5 ON T5.""CardCode"" = T0.""CardCode"" WHERE T0.CANCELED = 'N' AND T1.""ObjectCode"" = '17' and " + UserCheck + @" and T0.""DocStatus"" like '" + EscapeSqlValue(OrderStatus) + @"' and T0.""CardCode"" like '" + EscapeSqlValue(CustomerCode) + @"'" + Query + @" ORDER BY T0.""DocNum"" DESC";

                Query1 = Query1.Replace("$", "\"");

                // SqlConnectionData receives the builder's full text, and this.Query keeps a copy
                // of the same string.
                _stringBuilder.Append(Query1);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                // The exception is logged with its full text and swallowed, so execution continues
                // to the responseData call below.
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            // The "SalesOrderList" label is also the one BPSalesOrderList passes.
            return sqlDataAccessLayer.responseData("SalesOrderList");
        }


        /// <summary>
        /// Lists sales orders for a single customer, limited to orders whose U_CreatedBy is
        /// 'WebSite'. The customer test is an equality, not LIKE, so no wildcard applies here. An
        /// empty CustomerCode becomes a single space, which is compared literally.
        /// </summary>
        public ResponseModel BPSalesOrderList(CurrentUser model)
        {
            try
            {
                _responseModel = new ResponseModel();

                string CustomerCods = " ";
                if (model.CustomerCode != "")
                {
                    CustomerCods = model.CustomerCode;
                }


                string OrderStatus;
                if (model.DocStatus != "")
                {
                    OrderStatus = model.DocStatus;
                }
                else
                {
                    OrderStatus = "%";
                }

                // Same rule as in SalesOrderList: the range is added only when both dates are
                // non-empty, and it is inclusive at both ends.
                if (model.FromDate != string.Empty & model.ToDate != string.Empty)
                {
                    Query = @" and T0.""DocDate"" BETWEEN '" + EscapeSqlValue(model.FromDate) + @"' AND '" + EscapeSqlValue(model.ToDate) + @"'";
                }

                // The columns match SalesOrderList without DeliveryStatus, and there is no
                // salesperson filter.
                string Query1 = @"SELECT T0.""CardCode"" AS ""CustomerCode"", T0.""CardName"" AS ""CustomerName"", T0.""DocNum"" AS ""Code"", CONCAT(T1.""SeriesName"", CONCAT('-', T0.""DocNum"")) AS ""SONumber"", T0.""DocStatus"" AS ""SOStatus"", TO_VARCHAR(T0.""DocDate"", 'DD/MM/YYYY') AS ""SODate"", T0.""DocTotal"" AS ""NetTotal"", (""DocTotal"" - ""PaidToDate"") AS ""Balance"", T0.""DiscSum"" AS ""TotalDiscount"", T0.""PaidToDate"" AS ""PaidAmount"", T0.""CntctCode"" AS ""ContactPersonCode"", REPLACE(CAST(T0.""CreateDate"" AS char(10)), '-', '') AS ""CreateDate"", REPLACE(CAST(T0.""UpdateDate"" AS char(10)), '-', '') AS ""UpdateDate"", T0.""Comments"" AS ""Remark"" FROM ORDR T0 LEFT OUTER JOIN NNM1 T1 ON T1.""Series"" = T0.""Series"" LEFT OUTER JOIN OCRD T5 ON T5.""CardCode"" = T0.""CardCode"" WHERE T0.CANCELED = 'N' AND T1.""ObjectCode"" = '17' and T0.""U_CreatedBy""='WebSite' and T0.""DocStatus"" like '" + EscapeSqlValue(OrderStatus) + @"' and T0.""CardCode"" = '" + EscapeSqlValue(CustomerCods) + @"'" + Query + @"  ORDER BY T0.""DocNum"" DESC";

                Query1 = Query1.Replace("$", "\"");

                _stringBuilder.Append(Query1);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("SalesOrderList");
        }

        public ResponseModel LocationBasedLogin(CurrentUser model)
        {
            try
            {
                _responseModel = new ResponseModel();

                var UserName = model.User;

                _stringBuilder.Append(@"SELECT * from ""@LOCBASEDLOGIN"" Where ""U_UserName"" = '" + EscapeSqlValue(UserName) + @"' ");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("LocationBasedLogin");
        }

        /// <summary>
        /// Lists open orders or invoices with a pick list status and a line count, filtered by a
        /// document number pattern and a date range.
        /// </summary>
        public ResponseModel PickList(CurrentUser model)
        {
            try
            {
                _responseModel = new ResponseModel();

                // DocNo is matched with LIKE, so an empty value becomes '%' and any DocNum passes.
                // A caller can also pass its own pattern, such as 10%.
                string DocNo;
                if (model.DocNo != "")
                {
                    DocNo = model.DocNo;
                }
                else
                {
                    DocNo = "%";
                }

                // This range uses >= and <=, which, like BETWEEN, includes both end dates.
                if (model.FromDate != string.Empty & model.ToDate != string.Empty)
                {
                    Query = " and T0.\"DocDate\" >= '" + EscapeSqlValue(model.FromDate) + "' and T0.\"DocDate\" <= '" + EscapeSqlValue(model.ToDate) + "'";
                }

                // DocType "SO" reads ORDR and RDR1. Any other value, including an empty one, reads
                // OINV and INV1 and adds the ISINS = 'Y' test.
                if (model.DocType == "SO")
                {
                    // The line table is joined twice: T1 links to pick list rows, while T2a feeds
                    // COUNT(DISTINCT LineNum), so NoOfItem counts each document line once even
                    // when several pick list rows join. A missing pick list status counts as 'O',
                    // and DocStatus maps 'C' to 'C', 'O' to 'O' and any other status to 'IP'.
                    // Because T3.Status is in GROUP BY, an order whose lines sit in pick lists of
                    // different statuses returns one row per status.
                    _stringBuilder.Append(@"Select distinct T0.""CardCode"" as CustomerCode, T0.""CardName"" as CustomerName, T0.""DocNum"" as Code, CONCAT(S1.""SeriesName"",CONCAT('-',T0.""DocNum"")) as DocNumber , CASE WHEN IFNULL(T3.""Status"",'O') = 'C' then 'C' WHEN IFNULL(T3.""Status"",'O') = 'O' then 'O' else 'IP' end as DocStatus,IFNULL(T3.""Status"",'O') as PickListStatus, REPLACE(TO_VARCHAR(T0.""DocDate"", 'DD/MM/YYYY'), '-', '') as DocDate, Count(DISTINCT T2a.""LineNum"") as NoOfItem from ORDR T0 LEFT JOIN RDR1 T1 ON T1.""DocEntry"" = T0.""DocEntry"" LEFT JOIN PKL1 T2 ON T1.""DocEntry"" = T2.""OrderEntry"" AND T2.""OrderLine"" = T1.""LineNum"" AND ""BaseObject"" = 17 LEFT JOIN OPKL T3 ON T3.""AbsEntry"" = T2.""AbsEntry"" LEFT JOIN NNM1 S1 ON S1.""Series"" = T0.""Series"" LEFT JOIN RDR1 T2a ON T2a.""DocEntry"" = T0.""DocEntry"" Where T0.""DocNum"" like '" + EscapeSqlValue(DocNo) + @"' " + Query + @" and T0.""DocStatus"" = 'O' GROUP BY T0.""CardCode"", T0.""CardName"", T0.""DocNum"", S1.""SeriesName"", T3.""Status"", T0.""DocDate""");
                }
                else
                {
                    // Same select as the SO branch, read from the invoice tables. The pick list
                    // join still tests BaseObject = 17, and only documents with DocStatus 'O' are
                    // kept.
                    _stringBuilder.Append("Select distinct T0.\"CardCode\" as CustomerCode, T0.\"CardName\" as CustomerName, T0.\"DocNum\" as Code, CONCAT(S1.\"SeriesName\",CONCAT('-',T0.\"DocNum\")) as DocNumber , CASE WHEN IFNULL(T3.\"Status\",'O') = 'C' then 'C' WHEN IFNULL(T3.\"Status\",'O') = 'O' then 'O' else 'IP' end as DocStatus,IFNULL(T3.\"Status\",'O') as PickListStatus, REPLACE(TO_VARCHAR(T0.\"DocDate\", 'DD/MM/YYYY'), '-', '') as DocDate, Count(DISTINCT T2a.\"LineNum\") as NoOfItem from OINV T0 LEFT JOIN INV1 T1 ON T1.\"DocEntry\" = T0.\"DocEntry\" LEFT JOIN PKL1 T2 ON T1.\"DocEntry\" = T2.\"OrderEntry\" AND T2.\"OrderLine\" = T1.\"LineNum\" AND \"BaseObject\" = 17 LEFT JOIN OPKL T3 ON T3.\"AbsEntry\" = T2.\"AbsEntry\" LEFT JOIN NNM1 S1 ON S1.\"Series\" = T0.\"Series\" LEFT JOIN INV1 T2a ON T2a.\"DocEntry\" = T0.\"DocEntry\" Where T0.\"DocNum\" like '" + EscapeSqlValue(DocNo) + "' " + Query + " and T0.\"DocStatus\" = 'O' and T0.ISINS = 'Y' GROUP BY T0.\"CardCode\", T0.\"CardName\", T0.\"DocNum\", S1.\"SeriesName\", T3.\"Status\", T0.\"DocDate\"");
                }



                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("PickList");
        }



        /// <summary>
        /// Returns the header of one non-cancelled sales order by DocNum, with the currency name,
        /// company name, customer balance and tax fields taken from joined tables. The series row
        /// must have ObjectCode '17'.
        /// </summary>
        public ResponseModel GetSalesOrderDetails(SalesOrder model)
        {
            try
            {
                _responseModel = new ResponseModel();

                //If the sales order no is blank, use a wildcard
                if (model.SalesOrderNo == "")
                {
                    model.SalesOrderNo = "%";
                }

                // SUMDISCOUNT sums PriceBefDi * DiscPrcnt / 100 over each order's lines, e.g.
                // lines of 200 at 10% and 50 at 0% give 20, and COALESCE turns a missing sum into
                // 0. SubTotal is DocTotal - VatSum + DiscSum, e.g. 1100 - 100 + 50 = 1050. TaxType
                // is 'Z' for a zero VAT rate; otherwise it is 'I' or 'E' from the customer price
                // list's IsGrossPrc value 'Y' or 'N', and '' if neither applies.
                string Query = @"SELECT T0.@DocEntry@, T0.@CardCode@ AS @CustomerCode@, T0.@CardName@ AS @CustomerName@, T0.@DocNum@ AS @Code@,  CONCAT(T8.@SeriesName@, CONCAT('-', T0.@DocNum@)) AS @SONumber@, T0.@DocStatus@ AS @SOStatus@, TO_VARCHAR(T0.@DocDate@, 'DD/MM/YYYY') AS @SODate@,  T0.@DocTotal@ AS @NetTotal@, (@DocTotal@ -@PaidToDate@) AS @BalanceAmount@, T0.@DiscSum@ AS @TotalDiscount@,  T0.@PaidToDate@ AS @PaidAmount@, T0.@CntctCode@ AS @ContactPersonCode@, T0.@CreateDate@, T0.@UpdateDate@, T0.@Comments@ AS @Remark@,  T0.@DocTotalFC@ AS @FDocTotal@, T0.@VatSumFC@ AS @FTaxAmount@, T0.@PaidToDate@ AS @ReceivedAmount@, T0.@DocTotal@ AS @Total@,  T0.@DocTotalFC@ AS @FTotal@, COALESCE(SUMDISCOUNT.@ITotalDiscount@, 0) AS @ITotalDiscount@, T0.@VatSum@ AS @TaxTotal@, T0.@PaidToDate@ AS @IPaidAmount@,  T0.@CreateDate@, T0.@UpdateDate@, T0.@DocCur@ AS @CurrencyCode@, T5.@CurrName@ AS @CurrencyName@, (SELECT TOP 1 @CompnyName@ FROM OADM)   AS @CompanyCode@, T0.@VatPercent@ AS @TaxPercentage@, T0.@DiscPrcnt@ AS @DiscountPercentage@, T0.@DocTotal@, T0.@DocRate@,  ((T0.@DocTotal@ -T0.@VatSum@) +T0.@DiscSum@) AS @SubTotal@, IFNULL((CASE WHEN T7.@Rate@ = 0.0 THEN 'Z' WHEN  (SELECT PLN.@IsGrossPrc@ FROM OPLN PLN WHERE PLN.@ListNum@ = T6.@ListNum@) = 'Y' THEN 'I' WHEN(SELECT PLN.@IsGrossPrc@ FROM OPLN PLN  WHERE PLN.@ListNum@ = T6.@ListNum@) = 'N' THEN 'E' END), '') AS @TaxType@, IFNULL(T6.@ECVatGroup@, '') AS @TaxCode@,  IFNULL(T7.@Rate@, 0.00) AS @TaxPerc@, T0.@DiscSum@ AS @BillDiscount@, (CASE WHEN CAST('' AS varchar) NOT IN('') THEN 'Y' ELSE 'N' END)  AS @SignFlag@, '' AS @Signature@, IFNULL(CAST(T0.@AtcEntry@ AS nvarchar), '') AS @AttachmentEntry@,  T6.@Balance@ AS @OutstandingAmount@ FROM @ORDR@ T0 LEFT OUTER JOIN @OCRN@ T5 ON T0.@DocCur@ = T5.@CurrCode@   LEFT OUTER JOIN OCRD T6 ON T0.@CardCode@ = T6.@CardCode@ LEFT OUTER JOIN OVTG T7 ON T6.@ECVatGroup@ = T7.@Code@   LEFT OUTER JOIN NNM1 T8 ON T8.@Series@ = T0.@Series@" +
                    "  LEFT JOIN(SELECT T12.@DocEntry@, SUM(T12.@PriceBefDi@ * T12.@DiscPrcnt@ / 100) AS @ITotalDiscount@ FROM RDR1 T12 GROUP BY T12.@DocEntry@) SUMDISCOUNT ON T0.@DocEntry@ = SUMDISCOUNT.@DocEntry@ " +
                    " WHERE T0.CANCELED = 'N' AND T0.@DocNum@ = '" + EscapeSqlValue(model.SalesOrderNo) + @"'  AND T8.@ObjectCode@ = '17' ORDER BY T0.@DocNum@ DESC";

                // Inside the query strings, @ stands for a double quote and every @ is swapped
                // here, e.g. T0.@DocEntry@ becomes T0."DocEntry".
                Query = Query.Replace("@", "\"");
                _stringBuilder.Append(Query);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                // The local Query hides the class field of the same name, so the field is set
                // through this.Query.
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }


            return sqlDataAccessLayer.responseData("GetSalesOrderDetails");

        }

        /// <summary>
        /// Returns the header of one non-cancelled delivery document from ODLN by DocNum, and the
        /// series row must have ObjectCode '15'. The columns follow GetSalesOrderDetails under DO
        /// aliases, but ITotalDiscount is the header DiscSum rather than a sum over the lines, and
        /// the customer's Discount column is added.
        /// </summary>
        public ResponseModel DeliveryOrderDetails_New(DeliveryOrder model)
        {
            try
            {
                _responseModel = new ResponseModel();

                //If the delivery order no is blank, use a wildcard
                if (model.DeliveryOrderNo == "")
                {
                    model.DeliveryOrderNo = "%";
                }

                // SubTotal and TaxType are computed by the same expressions as in
                // GetSalesOrderDetails.
                string Query = @"SELECT T0.@DocEntry@, T0.@CardCode@ AS @CustomerCode@, T0.@CardName@ AS @CustomerName@, T0.@DocNum@ AS @Code@,  CONCAT(T8.@SeriesName@, CONCAT('-', T0.@DocNum@)) AS @DONumber@, T0.@DocStatus@ AS @DOStatus@, TO_VARCHAR(T0.@DocDate@, 'DD/MM/YYYY') AS @DODate@, T0.@DocTotal@ AS @NetTotal@, (@DocTotal@ -@PaidToDate@) AS @BalanceAmount@, T0.@DiscSum@ AS @TotalDiscount@,  T0.@PaidToDate@ AS @PaidAmount@, T0.@CntctCode@ AS @ContactPersonCode@, T0.@CreateDate@, T0.@UpdateDate@, T0.@Comments@ AS @Remark@,  T0.@DocTotalFC@ AS @FDocTotal@, T0.@VatSumFC@ AS @FTaxAmount@, T0.@PaidToDate@ AS @ReceivedAmount@, T0.@DocTotal@ AS @Total@,  T0.@DocTotalFC@ AS @FTotal@, T0.@DiscSum@ AS @ITotalDiscount@, T0.@VatSum@ AS @TaxTotal@, T0.@PaidToDate@ AS @IPaidAmount@,  T0.@CreateDate@, T0.@UpdateDate@, T0.@DocCur@ AS @CurrencyCode@, T5.@CurrName@ AS @CurrencyName@, (SELECT TOP 1 @CompnyName@ FROM OADM)   AS @CompanyCode@, T0.@VatPercent@ AS @TaxPercentage@, T0.@DiscPrcnt@ AS @DiscountPercentage@, T0.@DocTotal@, T0.@DocRate@,  ((T0.@DocTotal@ -T0.@VatSum@) +T0.@DiscSum@) AS @SubTotal@, IFNULL((CASE WHEN T7.@Rate@ = 0.0 THEN 'Z' WHEN  (SELECT PLN.@IsGrossPrc@ FROM OPLN PLN WHERE PLN.@ListNum@ = T6.@ListNum@) = 'Y' THEN 'I' WHEN(SELECT PLN.@IsGrossPrc@ FROM OPLN PLN  WHERE PLN.@ListNum@ = T6.@ListNum@) = 'N' THEN 'E' END), '') AS @TaxType@, IFNULL(T6.@ECVatGroup@, '') AS @TaxCode@,  IFNULL(T7.@Rate@, 0.00) AS @TaxPerc@, T0.@DiscSum@ AS @BillDiscount@, (CASE WHEN CAST('' AS varchar) NOT IN('') THEN 'Y' ELSE 'N' END)  AS @SignFlag@, '' AS @Signature@, IFNULL(CAST(T0.@AtcEntry@ AS nvarchar), '') AS @AttachmentEntry@,  T6.@Balance@ AS @OutstandingAmount@,T6.@Discount@ FROM @ODLN@ T0 LEFT OUTER JOIN @OCRN@ T5 ON T0.@DocCur@ = T5.@CurrCode@   LEFT OUTER JOIN OCRD T6 ON T0.@CardCode@ = T6.@CardCode@ LEFT OUTER JOIN OVTG T7 ON T6.@ECVatGroup@ = T7.@Code@   LEFT OUTER JOIN NNM1 T8 ON T8.@Series@ = T0.@Series@" +
                    " WHERE T0.CANCELED = 'N' AND T0.@DocNum@ = '" + EscapeSqlValue(model.DeliveryOrderNo) + @"'  AND T8.@ObjectCode@ = '15' ORDER BY T0.@DocNum@ DESC";


                // Turns each @ placeholder into a double quote, as in GetSalesOrderDetails.
                Query = Query.Replace("@", "\"");
                _stringBuilder.Append(Query);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                // this.Query is needed because the local Query hides the field.
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }

            return sqlDataAccessLayer.responseData("DeliveryOrderDetails_New");
        }



        /// <summary>
        /// Returns the header of one non-cancelled purchase order from OPOR by DocNum. It keeps the
        /// SONumber, SOStatus and SODate aliases and adds CustomerRefNo from NumAtCard, with null
        /// shown as ''. Unlike the sales and delivery queries, the WHERE clause has no series
        /// ObjectCode test, so the NNM1 join only supplies the series name.
        /// </summary>
        public ResponseModel GetPurchaseOrderDetails(PurchaseOrder model)
        {
            try
            {
                _responseModel = new ResponseModel();

                //If the PO order no is blank, use a wildcard
                if (model.PurchaseOrderNo == "")
                {
                    model.PurchaseOrderNo = "%";
                }

                // DocDate passes through TO_DATE before it is formatted as DD/MM/YYYY. CANCELED is
                // written as @CANCELED@ here, so after the swap it is a quoted identifier.
                string Query = @"SELECT T0.@DocEntry@, T0.@CardCode@ AS @CustomerCode@, T0.@CardName@ AS @CustomerName@, T0.@DocNum@ AS @Code@,  CONCAT(T8.@SeriesName@, CONCAT('-', T0.@DocNum@)) AS @SONumber@, T0.@DocStatus@ AS @SOStatus@,TO_VARCHAR(TO_DATE(T0.@DocDate@), 'DD/MM/YYYY') AS @SODate@  , T0.@DocTotal@ AS @NetTotal@, (@DocTotal@ -@PaidToDate@) AS @BalanceAmount@, T0.@DiscSum@ AS @TotalDiscount@,  T0.@PaidToDate@ AS @PaidAmount@, T0.@CntctCode@ AS @ContactPersonCode@, T0.@CreateDate@, T0.@UpdateDate@, T0.@Comments@ AS @Remark@,  T0.@DocTotalFC@ AS @FDocTotal@, T0.@VatSumFC@ AS @FTaxAmount@, T0.@PaidToDate@ AS @ReceivedAmount@, T0.@DocTotal@ AS @Total@,  T0.@DocTotalFC@ AS @FTotal@, T0.@DiscSum@ AS @ITotalDiscount@, T0.@VatSum@ AS @TaxTotal@, T0.@PaidToDate@ AS @IPaidAmount@,  T0.@CreateDate@, T0.@UpdateDate@, T0.@DocCur@ AS @CurrencyCode@, T5.@CurrName@ AS @CurrencyName@, (SELECT TOP 1 @CompnyName@ FROM OADM)   AS @CompanyCode@, T0.@VatPercent@ AS @TaxPercentage@, T0.@DiscPrcnt@ AS @DiscountPercentage@, T0.@DocTotal@, T0.@DocRate@,  ((T0.@DocTotal@ -T0.@VatSum@) +T0.@DiscSum@) AS @SubTotal@, IFNULL((CASE WHEN T7.@Rate@ = 0.0 THEN 'Z' WHEN  (SELECT PLN.@IsGrossPrc@ FROM OPLN PLN WHERE PLN.@ListNum@ = T6.@ListNum@) = 'Y' THEN 'I' WHEN(SELECT PLN.@IsGrossPrc@ FROM OPLN PLN  WHERE PLN.@ListNum@ = T6.@ListNum@) = 'N' THEN 'E' END), '') AS @TaxType@, IFNULL(T6.@ECVatGroup@, '') AS @TaxCode@,  IFNULL(T7.@Rate@, 0.00) AS @TaxPerc@, T0.@DiscSum@ AS @BillDiscount@, (CASE WHEN CAST('' AS varchar) NOT IN('') THEN 'Y' ELSE 'N' END)  AS @SignFlag@, '' AS @Signature@, IFNULL(CAST(T0.@AtcEntry@ AS nvarchar), '') AS @AttachmentEntry@,  T6.@Balance@ AS @OutstandingAmount@, IFNULL(T0.@NumAtCard@, '') AS @CustomerRefNo@" +
                    "  FROM @OPOR@ T0 LEFT OUTER JOIN @OCRN@ T5 ON T0.@DocCur@ = T5.@CurrCode@   LEFT OUTER JOIN OCRD T6 ON T0.@CardCode@ = T6.@CardCode@ LEFT OUTER JOIN OVTG T7 ON T6.@ECVatGroup@ = T7.@Code@   LEFT OUTER JOIN NNM1 T8 ON T8.@Series@ = T0.@Series@" +
                    " WHERE T0.@CANCELED@ = 'N' AND T0.@DocNum@ = '" + EscapeSqlValue(model.PurchaseOrderNo) + @"'  ORDER BY T0.@DocNum@ DESC";


                Query = Query.Replace("@", "\"");

                _stringBuilder.Append(Query);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
                // DBName is set to empty on the data access object just before the call; no other
                // method in this file sets it.
                sqlDataAccessLayer.DBName = "";

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }

            return sqlDataAccessLayer.responseData("GetPurchaseOrderDetails");
        }


        /// <summary>
        /// Returns every row of ORDR, highest DocNum first, with no cancellation, number or date
        /// filter. The result is passed under the same "GetSalesOrderDetails" label as the
        /// single-order query.
        /// </summary>
        public ResponseModel GetSalesOrderDetailsAll()
        {
            try
            {
                _responseModel = new ResponseModel();

                // TaxType here comes from the customer's ECVatGroup code: 'IN' gives 'I', 'EX'
                // gives 'E', 'ZR' gives 'Z', and anything else gives ''. SignFlag is 'Y' when
                // U_Signature cast to text is non-empty, and a null U_Signature yields 'N' and an
                // empty Signature. DocDate is returned without the DD/MM/YYYY formatting the other
                // header queries apply.
                _stringBuilder.Append(@"SELECT T0.""DocEntry"", T0.""CardCode"" as CustomerCode, T0.""CardName"" as CustomerName, T0.""DocNum"" as SONumber, T0.""DocStatus"" as SOStatus, T0.""DocDate"" as SODate, T0.""DocTotal"" as NetTotal, (""DocTotal"" - ""PaidToDate"") as BalanceAmount,  T0.""DiscSum"" as TotalDiscount, T0.""PaidToDate"" as PaidAmount, T0.""CntctCode"" as ContactPersonCode, T0.""CreateDate"", T0.""UpdateDate"", T0.""Comments"" as Remark, T0.""DocTotalFC"" as FDocTotal, T0.""VatSumFC"" as FTaxAmount, T0.""PaidToDate"" as ReceivedAmount, T0.""DocTotal"" as Total, T0.""DocTotalFC"" as FTotal, T0.""DiscSum"" as ITotalDiscount, T0.""VatSum"" as TaxTotal, T0.""PaidToDate"" as IPaidAmount, T0.""CreateDate"", T0.""UpdateDate"", T0.""DocCur"" as CurrencyCode, T5.""CurrName"" as CurrencyName, (Select top 1 ""CompnyName"" from OADM) as CompanyCode, T0.""VatPercent"" as TaxPercentage, T0.""DiscPrcnt"" as DiscountPercentage, ((T0.""DocTotal"" - T0.""VatSum"") + T0.""DiscSum"") as SubTotal, IFNULL((Case when T6.""ECVatGroup"" = 'IN' then 'I' when T6.""ECVatGroup"" = 'EX' then 'E' when T6.""ECVatGroup"" = 'ZR' then 'Z' end),'') as TaxType, T6.""ECVatGroup"" as TaxCode,T7.""Rate"" as TaxPerc, T0.""DiscSum"" as BillDiscount, (Case when CAST(T0.""U_Signature"" AS VARCHAR) NOT IN ('') then 'Y' else 'N' end) as SignFlag, IFNULL(T0.""U_Signature"",'') as Signature  FROM ""ORDR""  T0 LEFT JOIN ""OCRN""  T5 ON T0.""DocCur"" = T5.""CurrCode"" LEFT JOIN OCRD T6 ON T0.""CardCode"" = T6.""CardCode"" LEFT JOIN OVTG T7 ON T6.""ECVatGroup"" = T7.""Code"" ORDER BY T0.""DocNum"" DESC");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }


            return sqlDataAccessLayer.responseData("GetSalesOrderDetails");
        }

    }
}
