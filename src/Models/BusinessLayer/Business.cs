/*
 * Builds SQL text for sales, receipt, stock and settlement reports, plus a PDF export of a sales
 * quotation, on one shared BusinessLogic instance. Each report method turns request fields into
 * query text, quoting every user value through EscapeSqlLiteral, and appends it to the shared
 * _stringBuilder. It then puts that text on a new SqlConnectionData and into the Query member, and
 * returns the result of responseData under a report name. Only ReportStockMovement replaces the
 * builder before appending. Exceptions are written to ErrorLog, and most methods still go on to
 * the responseData call.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.IO;
using System.Text;
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.LogTracker;
using DorvoTor.Models.SqlConnections;
using SAPbobsCOM;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Policy;
using System.Configuration;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using Company = SAPbobsCOM.Company;
using Newtonsoft.Json;
using System.Data.SqlClient;
using DorvoTor.Models;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, for example
        /// O'Neil becomes O''Neil. Convert.ToString turns a null object into an empty string, so
        /// null input gives an empty literal rather than an exception.
        /// </summary>
        private static string EscapeSqlLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        public ResponseModel ReportSettlementWithReceipt(ReportSettlementWithReceiptRequest model)
        {
            try
            {
                _responseModel = new ResponseModel();

                string _Query = string.Empty;

                string userCode;

                // An empty user or the word All becomes the LIKE wildcard %, so the U_Employee
                // filter below matches every employee.
                if (model.User != "" & model.User != "All")
                {
                    userCode = EscapeSqlLiteral(model.User);
                }
                else
                {
                    userCode = "%";
                }

                string docDate;

                // docDate falls back to % when no date is given. A given date is escaped and
                // compared with DocDate by equality, not LIKE.
                if (model.Date != "")
                {
                    docDate = EscapeSqlLiteral(model.Date);
                }
                else
                {
                    docDate = "%";
                }
                // Identifiers are written with $ in place of double quotes so the string needs no
                // escaping. Each receipt header is joined to its cheque rows. PayMode names the
                // first non-zero amount in the order cash, transfer, cheque: CashSum 0 and
                // TrsfrSum 500 gives BankTransfer. PaymodeTotal takes the first amount greater
                // than zero in the same order. The User and Date columns echo the raw request
                // values, not the wildcard forms.
                string Query = "SELECT '" + EscapeSqlLiteral(model.User) + "' as User, '" + EscapeSqlLiteral(model.Date) + "' as Date , TO_VARCHAR('" + EscapeSqlLiteral(model.Date) + "', 'DD/MM/YYYY') as Date1, T1.$DocEntry$ as DocEntry,T1.$DocNum$ as Code, T1.$DocNum$ as ReceiptNo, (Case when T1.$CashSum$ != 0 then 'Cash' When T1.$TrsfrSum$ != 0 then 'BankTransfer'  When T2.$CheckSum$ != 0 then 'Cheque' end) as PayMode, T1.$ObjType$, TO_VARCHAR(T1.$DocDate$, 'DD/MM/YYYY') as ReceiptDate, T1.$CardCode$ as CustomerCode, T1.$CardName$ as CustomerName, (Case when T1.$CashSum$ > 0 then T1.$CashSum$ When T1.$TrsfrSum$ > 0 then T1.$TrsfrSum$  When T2.$CheckSum$ > 0 then T2.$CheckSum$ end) as PaymodeTotal, T1.$DocTotal$ as ReceiptTotal, T1.$VatSum$ as Tax, IFNULL(T1.$CashSum$, 0) as CashSum, IFNULL(T1.$TrsfrSum$, 0) as TrsfrSum, IFNULL(T2.$CheckSum$, 0) as CheckSum, TO_VARCHAR(T2.$DueDate$, 'DD/MM/YYYY') as CheckDueDate, IFNULL(T2.$CheckNum$, 0) as CheckNumber, T2.$BankCode$ as BankCode FROM ORCT T1 LEFT JOIN RCT1 T2 ON T2.$DocNum$ = T1.$DocEntry$ Where T1.$DocDate$ = '" + docDate + "' and T1.$U_Employee$ like '" + userCode + "'";

                // Runs after escaping, so it rewrites every $ in the whole built text, not only
                // the identifier markers, into a double quote.
                Query = Query.Replace("$", '"'.ToString());
                _stringBuilder.Append(Query);

                sqlDataAccessLayer = new SqlConnectionData();
                // The query is stored on both the data layer object and this.Query, and both read
                // the whole builder content.
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("ReportSettlementWithReceipt");
        }

        public ResponseModel ReportSavedReceiptSummary(ReportSavedReceiptRequest model)
        {
            try
            {
                _responseModel = new ResponseModel();

                string _Query = string.Empty;

                string userCode;

                // Unlike the settlement report, only an empty user becomes %, so All here is
                // matched literally.
                if (model.User != "")
                {
                    userCode = EscapeSqlLiteral(model.User);
                }
                else
                {
                    userCode = "%";
                }

                // Looks up one receipt by DocNum and returns its header and cheque details.
                // ReceiptDate casts the date to text in the form YYYY-MM-DD and strips the dashes
                // to give YYYYMMDD. PaidAmount uses the same cash, transfer, cheque precedence as
                // PayMode, testing for non-zero values.
                _stringBuilder.Append("SELECT '" + userCode + "' as \"User\", T1.\"DocNum\" as Code, T1.\"DocNum\" as ReceiptNo, REPLACE(CAST(T1.\"DocDate\" AS char(10)), '-', '') as ReceiptDate, T1.\"CardCode\" as CustomerCode, T1.\"CardName\" as CustomerName, (Case when T1.\"CashSum\" != 0 then T1.\"CashSum\" When T1.\"TrsfrSum\" != 0 then T1.\"TrsfrSum\"  When T2.\"CheckSum\" != 0 then T2.\"CheckSum\" end) as PaidAmount, T1.\"DocTotal\" as ReceiptTotal, T1.\"VatSum\" as Tax, IFNULL(T1.\"CashSum\", 0) as CashSum, IFNULL(T1.\"TrsfrSum\", 0) as TrsfrSum, IFNULL(T2.\"CheckSum\", 0) as CheckSum, IFNULL(T2.\"DueDate\", '') as CheckDueDate, IFNULL(T2.\"CheckNum\", 0) as CheckNumber FROM ORCT T1 LEFT JOIN RCT1 T2 ON T2.\"DocNum\" = T1.\"DocEntry\" Where T1.\"DocNum\" = '" + EscapeSqlLiteral(model.ReceiptNo) + "' and T1.\"U_Employee\" like '" + userCode + "'");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("ReportSavedReceiptSummary");
        }

        public ResponseModel ReportSalesReturn(ReportSalesReturnRequest model)
        {
            try
            {
                _responseModel = new ResponseModel();

                string _Query = string.Empty;

                string Warehouse;

                // An empty warehouse becomes % so the LIKE on line warehouse codes matches all of
                // them.
                if (model.Warehouse != "")
                {
                    Warehouse = EscapeSqlLiteral(model.Warehouse);
                }
                else
                {
                    Warehouse = "%";
                }

                string Reason;

                // Reason falls back to % the same way, but it is only echoed as an output column;
                // the WHERE clause below does not use it.
                if (model.Reason != "")
                {
                    Reason = EscapeSqlLiteral(model.Reason);
                }
                else
                {
                    Reason = "%";
                }

                // The date range is added only when both ends are non-empty. With one or both
                // missing, no date filter is applied at all.
                if (model.FromDate != string.Empty & model.ToDate != string.Empty)
                {
                    _Query = " and T0.$DocDate$ BETWEEN '" + EscapeSqlLiteral(model.FromDate) + "' AND '" + EscapeSqlLiteral(model.ToDate) + "'";

                }
                string Query;

                 // Selects non-cancelled credit memos joined to their lines, so one row comes back
                 // per line. The sales employee is found by taking the first OHEM row whose
                 // firstName equals the escaped user, and its salesPrson is compared with SlpCode.
                 Query = "Select '" + Reason + "' as Reason,'" + Warehouse + "' as WarehouseCode, TO_VARCHAR(T0.$DocDate$, 'DD/MM/YYYY') as Date,* from ORIN T0 LEFT JOIN RIN1 T1 ON T1.$DocEntry$ = T0.$DocEntry$ WHERE T0.$CANCELED$ = 'N' " + _Query + " and T1.$WhsCode$ like '" + Warehouse+ "' and  T0.$SlpCode$ = (SELECT TOP 1 T0.$salesPrson$ FROM OHEM T0 WHERE T0.$firstName$ = '"+ EscapeSqlLiteral(model.User) + "') "; 

                Query = Query.Replace("$", '"'.ToString());
                _stringBuilder.Append(Query);

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("ReportSalesReturn");
        }

        public ResponseModel ReportSalesSummary(SalesSummary model)
        {
            try
            {
                _responseModel = new ResponseModel();

                string _Query = string.Empty;

                string userCode;

                // Empty user and customer values become %, and these are only echoed back as
                // columns.
                if (model.User != "")
                {
                    userCode = EscapeSqlLiteral(model.User);
                }
                else
                {
                    userCode = "%";
                }

                string customerCode;

                if (model.CustomerCode != "")
                {
                    customerCode = EscapeSqlLiteral(model.CustomerCode);
                }
                else
                {
                    customerCode = "%";
                }
                // Selects from Dummy, which returns exactly one row holding the escaped dates,
                // their DD/MM/YYYY forms, the user and the customer code. The name passed to
                // responseData is ReportSalesSummary1.
                _stringBuilder.Append("Select '" + EscapeSqlLiteral(model.FromDate) + "' as FromDate, '" + EscapeSqlLiteral(model.ToDate) + "' as ToDate, TO_VARCHAR('" + EscapeSqlLiteral(model.FromDate) + "', 'DD/MM/YYYY') as FromDateFormat, TO_VARCHAR('" + EscapeSqlLiteral(model.ToDate) + "', 'DD/MM/YYYY') as ToDateFormat, '" + userCode + "' as User1, '" + customerCode + "' as CustomerCode From Dummy");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("ReportSalesSummary1");
        }

        public ResponseModel ReportStockSummary(StockSummaryRequest model)
        {
            try
            {
                _responseModel = new ResponseModel();

                string _Query = string.Empty;
                string warehouseCode;
                string fromDate;
                string toDate;

                // All three inputs are escaped before formatting. A null field gives an empty
                // literal.
                warehouseCode = EscapeSqlLiteral(model.WarehouseCode);
                fromDate = EscapeSqlLiteral(model.FromDate);
                toDate = EscapeSqlLiteral(model.ToDate);

                // The placeholders are {0} from date, {1} to date and {2} warehouse. The inner
                // query groups OINM rows of the warehouse in the range by item. Opening stock sums
                // InQty minus OutQty before the from date. Invoice lines with a non-zero price
                // count as sales, zero-price lines as FOC, and credit memo lines as returns.
                // NULLIF turns a zero sum into NULL and the outer IFNULL restores 0. Balance is
                // opening + in - out: 5 + 20 - 12 = 13. OtherInOrOut is sales + returns + FOC -
                // out: 10 + 2 + 1 - 11 = 2. Items with no OINM row in the range do not appear.
                _Query = "SELECT C0.\"ItemCode\", C1.\"ItemName\" as \"Dscription\", IFNULL(C0.\"OpenQty\", 0) AS \"OpeningQty\", IFNULL(\"InQty\", 0) as \"In1\", IFNULL(\"SalesQty\", 0) as \"SalesQty\", IFNULL(\"RetQty\", 0) as \"ReturnQty\",\r\nIFNULL(\"FOCQty\", 0) as \"FocQty\", IFNULL(\"OutQty\", 0) as \"Out1\", IFNULL(\"SalesQty\", 0) + IFNULL(\"RetQty\", 0) + IFNULL(\"FOCQty\", 0) - IFNULL(\"OutQty\", 0) AS \"OtherInOrOut\", \r\nIFNULL (IFNULL(\"OpenQty\", 0) + \"InQty\" - \"OutQty\",0) AS \"Balance\" FROM (SELECT n.\"ItemCode\", NULLIF((SELECT SUM(\"InQty\" - \"OutQty\") FROM \"OINM\" WHERE \r\n\"ItemCode\" = n.\"ItemCode\" AND \"Warehouse\" = n.\"Warehouse\" AND \"DocDate\" < '{0}'), 0) AS \"OpenQty\", SUM(n.\"InQty\") AS \"InQty\", NULLIF((SELECT SUM(\"Quantity\")\r\nFROM inv1 WHERE \"DocDate\" >= '{0}' AND \"DocDate\" <= '{1}' AND \"WhsCode\" = n.\"Warehouse\" AND \"ItemCode\" = n.\"ItemCode\" AND \"Price\" <> 0), 0) AS \"SalesQty\", \r\nNULLIF((SELECT SUM(\"Quantity\") FROM rin1 WHERE \"DocDate\" >= '{0}' AND \"DocDate\" <= '{1}' AND \"WhsCode\" = n.\"Warehouse\" AND \"ItemCode\" = n.\"ItemCode\"), 0) AS \r\n\"RetQty\", NULLIF((SELECT SUM(\"Quantity\") FROM inv1 WHERE \"DocDate\" >= '{0}' AND \"DocDate\" <= '{1}' AND \"WhsCode\" = n.\"Warehouse\" AND \"ItemCode\" = n.\"ItemCode\" \r\nAND \"Price\" = 0), 0) AS \"FOCQty\", SUM(n.\"OutQty\") AS \"OutQty\" FROM OINM n WHERE \"Warehouse\" = '{2}' AND \"DocDate\" >= '{0}' AND \"DocDate\" <= '{1}' GROUP BY \r\nn.\"ItemCode\", n.\"Warehouse\") C0 LEFT JOIN OITM C1 ON C1.\"ItemCode\" = C0.\"ItemCode\"";
                // Escaped values are passed as Format arguments, so braces inside them are not
                // read as placeholders. The template itself holds no literal braces.
                _Query = string.Format(_Query, fromDate, toDate, warehouseCode);
                _stringBuilder.Append(_Query);

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("ReportStockSummary");
        }

        public ResponseModel ReportStockMovement(StockSummaryRequest model)
        {
            try
            {
                _responseModel = new ResponseModel();
                // A fresh builder is created here, so this query is not appended to text left by
                // earlier calls.
                _stringBuilder = new StringBuilder();

                string _Query = string.Empty;

                // Each optional filter is added only when its field has visible characters. Blank
                // or whitespace values add no condition.
                if (!string.IsNullOrWhiteSpace(model.ItemCode))
                {
                    _Query += " AND T0.\"ItemCode\" = '" + EscapeSqlLiteral(model.ItemCode) + "'";
                }

                if (!string.IsNullOrWhiteSpace(model.WarehouseCode))
                {
                    _Query += " AND T0.\"Warehouse\" = '" + EscapeSqlLiteral(model.WarehouseCode) + "'";
                }               

                if (!string.IsNullOrWhiteSpace(model.ToDate))
                {
                    // The to date must be in YYYYMMDD form for TO_DATE to parse it. There is no
                    // from-date filter, so every movement up to that date is listed.
                    _Query += " AND T0.\"DocDate\" <= TO_DATE('" + EscapeSqlLiteral(model.ToDate) + "','YYYYMMDD')";
                }

                string Query;
                // The TranQty of each row is InQty minus OutQty. Qty is a running total over all
                // rows left after the WHERE clause, ordered by date then TransNum. Movements of
                // +10, -3 and +5 give Qty 10, 7 and 12. Without an item filter the running total
                // adds up quantities across different items. Only the transaction types listed in
                // the IN clause are returned, and the CASE names each one.
                Query = @"

SELECT

    CASE T0.""TransType""

        WHEN 13 THEN 'A/R Invoice'
        WHEN 14 THEN 'A/R Credit Memo'
        WHEN 15 THEN 'Delivery Order'
        WHEN 18 THEN 'A/P Invoice'
        WHEN 20 THEN 'Goods Receipt PO'
        WHEN 21 THEN 'A/P Credit Memo'
        WHEN 59 THEN 'Goods Receipt'
        WHEN 60 THEN 'Goods Issue'
        WHEN 67 THEN 'Inventory Transfer'

    END AS ""TranType"",

    TO_VARCHAR(T0.""DocDate"", 'DD/MM/YYYY') AS ""TranDate"",

    T0.""BASE_REF"" AS ""TranNo"",

    (T0.""InQty"" - T0.""OutQty"") AS ""TranQty"",

    SUM(T0.""InQty"" - T0.""OutQty"")
    OVER
    (
        ORDER BY
            T0.""DocDate"",
            T0.""TransNum""
        ROWS UNBOUNDED PRECEDING
    ) AS ""Qty""

FROM OINM T0

WHERE
    T0.""TransType"" IN (13,14,15,18,20,21,59,60,67)

" + _Query + @"

ORDER BY
    T0.""DocDate"",
    T0.""TransNum""
";
                _stringBuilder.Append(Query);

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                // Assigns the local query text. Because the builder was new, this matches what the
                // data layer received.
                this.Query = Query;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("StockMovement Error : " + ex.ToString());

                // Unlike the other report methods, a failure here returns a Failed response
                // carrying only the exception message, and responseData is not called.
                _responseModel.StatusCode = Convert.ToInt32(StatusCodes.Failed);
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                _responseModel.ResponseData = ex.Message;
                return _responseModel;
            }

            return sqlDataAccessLayer.responseData("ReportStockMovement");
        }

        public ResponseModel ReportStockSummaryAllItem(InventoryReport model)
        {
            try
            {
                _responseModel = new ResponseModel();

                string _Query = string.Empty;

                // The date filter is stored in the Query member, not in _Query, and is spliced
                // into the inward and outward subqueries below. The assignment happens only when
                // both dates are non-empty.
                if (model.FromDate != string.Empty & model.ToDate != string.Empty)
                {
                    Query = " and T0.\"DocDate\" between '" + EscapeSqlLiteral(model.FromDate) + "' AND '" + EscapeSqlLiteral(model.ToDate) + "'";
                }

                string warehouse = EscapeSqlLiteral(model.Warehouse);
                string fromDate = EscapeSqlLiteral(model.FromDate);
                string toDate = EscapeSqlLiteral(model.ToDate);

                string reportQuery;
                // Starts from items that have an OITW row for the escaped warehouse. Distinct
                // removes duplicate item rows. OB sums InQty minus OutQty before the from date. CB
                // sums it up to and including the to date. IW sums rows with non-zero InQty in the
                // range. OW unions rows with non-zero OutQty and rows where both quantities are
                // zero, then sums them. Because OW also uses InQty minus OutQty, an outward row of
                // 4 shows as -4. Items lacking a subquery row get NULL in that column.
                reportQuery = "select Distinct T0.\"ItemCode\",T0.\"ItemName\", a1.\"WhsCode\" as \"Warehouse\", OB.\"Opening Qty\", IW.\"Inward Qty\", OW.\"Outward Qty\",\r\nCB.\"Closing Qty\" from OITM T0 INNER JOIN OITW a1 ON a1.\"ItemCode\" = T0.\"ItemCode\" and a1.\"WhsCode\" = '"+warehouse+"' LEFT JOIN(SELECT T1.\"ItemCode\"\r\n,T0.\"Warehouse\" as \"Warehouse\",SUM(T0.\"InQty\" - T0.\"OutQty\") as \"Opening Qty\", SUM(T0.\"TransValue\") as \"Opening Value\" FROM OINM T0 INNER JOIN OITM T1 ON \r\nT0.\"ItemCode\" = T1.\"ItemCode\" INNER JOIN OITW T2 ON T1.\"ItemCode\" = T2.\"ItemCode\" and T0.\"Warehouse\" = T2.\"WhsCode\"\r\nwhere T0.\"DocDate\" < '" + fromDate+"' and T0.\"Warehouse\" = '"+warehouse+"' GROUP BY T1.\"ItemCode\",T0.\"Warehouse\" ) OB on\r\nOB.\"ItemCode\" = T0.\"ItemCode\" and a1.\"WhsCode\" = ob.\"Warehouse\" LEFT JOIN (SELECT T1.\"ItemCode\",T0.\"Warehouse\" \"Warehouse\",SUM(T0.\"InQty\" - T0.\"OutQty\")\r\nas \"Inward Qty\",SUM(T0.\"TransValue\") as \"Inward Value\" FROM OINM T0 INNER JOIN OITM T1 ON T0.\"ItemCode\" = T1.\"ItemCode\" INNER JOIN OITW T2 ON T1.\"ItemCode\" = T2.\"ItemCode\"\r\nand T0.\"Warehouse\" = T2.\"WhsCode\" where T0.\"Warehouse\" = '" + warehouse+"' "+Query+" and T0.\"InQty\" <> 0 GROUP BY T1.\"ItemCode\", T0.\"Warehouse\") IW\r\non IW.\"ItemCode\" = T0.\"ItemCode\" and a1.\"WhsCode\" = iw.\"Warehouse\" LEFT JOIN ( select A.\"ItemCode\", A.\"Warehouse\" \"Warehouse\", SUM(A.\"Outward Qty\") \"Outward Qty\",\r\nSUM(A.\"Outward Value\") \"Outward Value\" from( SELECT T1.\"ItemCode\", T0.\"Warehouse\" \"Warehouse\", SUM(T0.\"InQty\" - T0.\"OutQty\") as \"Outward Qty\", SUM(T0.\"TransValue\") \r\nas \"Outward Value\" FROM OINM T0 INNER JOIN OITM T1 ON T0.\"ItemCode\" = T1.\"ItemCode\" INNER JOIN OITW T2 ON T1.\"ItemCode\" = T2.\"ItemCode\" and T0.\"Warehouse\" = T2.\"WhsCode\"\r\nwhere   T0.\"Warehouse\" = '" + warehouse+"'  "+Query +"  and T0.\"OutQty\" <> 0 GROUP BY  T1.\"ItemCode\", T0.\"Warehouse\" union all \r\nSELECT T1.\"ItemCode\", T0.\"Warehouse\" \"Warehouse\", SUM(T0.\"InQty\" - T0.\"OutQty\") as \"Outward Qty\", SUM(T0.\"TransValue\") as \"Outward Value\" FROM OINM T0 INNER JOIN \r\nOITM T1 ON T0.\"ItemCode\" = T1.\"ItemCode\" INNER JOIN OITW T2 ON T1.\"ItemCode\" = T2.\"ItemCode\" and T0.\"Warehouse\" = T2.\"WhsCode\" where  \r\nT0.\"Warehouse\" = '" + warehouse+"' "+Query +" and (T0.\"OutQty\" = 0 and T0.\"InQty\" = 0) GROUP BY  T1.\"ItemCode\", T0.\"Warehouse\") As A group  by A.\"ItemCode\",\r\nA.\"Warehouse\") OW on OW.\"ItemCode\" = T0.\"ItemCode\" and a1.\"WhsCode\" = OW.\"Warehouse\" LEFT JOIN( SELECT T1.\"ItemCode\", T0.\"Warehouse\" \"Warehouse\",\r\nSUM(T0.\"InQty\" - T0.\"OutQty\") as \"Closing Qty\", SUM(T0.\"TransValue\") as \"Closing Value\" FROM OINM T0 INNER JOIN OITM T1 ON T0.\"ItemCode\" = T1.\"ItemCode\" INNER JOIN \r\nOITW T2 ON T1.\"ItemCode\" = T2.\"ItemCode\" and T0.\"Warehouse\" = T2.\"WhsCode\" where T0.\"DocDate\" <= '" + toDate+"' and T0.\"Warehouse\" = '" + warehouse+"'\r\nGROUP BY T1.\"ItemCode\", T0.\"Warehouse\") CB on CB.\"ItemCode\" = T0.\"ItemCode\" and a1.\"WhsCode\" = CB.\"Warehouse\" order by \"ItemCode\"";

                // Called with no arguments, Format returns the text unchanged, because it holds no
                // braces.
                reportQuery = string.Format(reportQuery);
                _stringBuilder.Append(reportQuery);

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            // The result is requested under the name ReportInventoryAudit, not the method's own
            // name.
            return sqlDataAccessLayer.responseData("ReportInventoryAudit");
        }

        public ResponseModel ReceiptBankTransferPayType()
        {
            try
            {
                _responseModel = new ResponseModel();

                string _Query = string.Empty;

                // Returns every row and column of the @PAYMENTTYPE user table, with no filter.
                _stringBuilder.Append("SELECT *  FROM \"@PAYMENTTYPE\" T0");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("ReceiptBankTransferPayType");
        }

        public ResponseModel SettlementTotalPayment(CurrentUser model)
        {
            try
            {
                _responseModel = new ResponseModel();
                // ToDate must be exactly yyyyMMdd. Any other form throws FormatException, which
                // the catch below only logs. The from date of the month is the first day of
                // ToDate's month, in the same format.
                DateTime date = DateTime.ParseExact(model.ToDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                DateTime firstDayOfCurrentMonth = new DateTime(date.Year, date.Month, 1);
                string SalesDate = firstDayOfCurrentMonth.ToString("yyyyMMdd");

                //SalesKPI
                string Query = "";
                string id = model.CostCenterCodeAndName;
                string CostCenterCodeAndName = "";
                // The cost center value is taken as the text before the first |, trimmed, so C01 |
                // Main gives C01. A value with no | is used whole.
                if (id != string.Empty)
                {
                    CostCenterCodeAndName = EscapeSqlLiteral(id.Split('|')[0].Trim().ToString());
                }

                // Month-to-date cost for account 500101 is debit minus credit. Revenue for 400101
                // in the next query is credit minus debit, so both come out positive in normal
                // postings.
                Query = @"select IFNULL(sum(""Debit""-""Credit""),0) from JDT1 where ""TaxDate"" between '{0}' and '{1}' and ""ProfitCode"" = '{2}' and ""Account""='500101'";
                Query = string.Format(Query, SalesDate, model.ToDate, CostCenterCodeAndName);
                string KPICOGSAmount = GetSingleValue_LocationBased(Query, model.DBName);
                if (KPICOGSAmount == null)
                {
                    KPICOGSAmount = "0";
                }

                string Query1 = @"select IFNULL(sum(""Credit""-""Debit""),0) from JDT1 where ""TaxDate"" between '{0}' and '{1}' and ""ProfitCode"" = '{2}' and ""Account""='400101'";
                Query1 = string.Format(Query1, SalesDate, model.ToDate, CostCenterCodeAndName);
                string KPISales = GetSingleValue_LocationBased(Query1, model.DBName);
                if (KPISales == null)
                {
                    KPISales = "0";
                }

                double KPICOGSPercentage = 0;
                // The ratio is computed only when sales are positive, which avoids dividing by
                // zero. Cost 600 on sales 1500 gives 40.
                if (Convert.ToDouble(KPISales) > 0)
                {
                    KPICOGSPercentage = (Convert.ToDouble(KPICOGSAmount) / Convert.ToDouble(KPISales)) * 100;
                }

                //DailyGrossProfit
                string DailyCOGSQuery = @"select IFNULL(sum(""Debit""-""Credit""),0) from JDT1 where ""TaxDate"" between '{1}' and '{1}' and ""ProfitCode"" = '{2}' and ""Account""='500101'";
                // The template uses {1} for both ends of the range, so this sums only ToDate's
                // day. SalesDate is passed but unused.
                DailyCOGSQuery = string.Format(DailyCOGSQuery, SalesDate, model.ToDate, CostCenterCodeAndName);
                string DailyCOGSAmount = GetSingleValue_LocationBased(DailyCOGSQuery, model.DBName);
                if (DailyCOGSAmount == null)
                {
                    DailyCOGSAmount = "0";
                }

                string DailySalesQuery = @"select IFNULL(sum(""Credit""-""Debit""),0) from JDT1 where ""TaxDate"" between '{1}' and '{1}' and ""ProfitCode"" = '{2}' and ""Account""='400101'";
                DailySalesQuery = string.Format(DailySalesQuery, SalesDate, model.ToDate, CostCenterCodeAndName);
                string DailySales = GetSingleValue_LocationBased(DailySalesQuery, model.DBName);
                if (DailySales == null)
                {
                    DailySales = "0";
                }

                double DailyCOGSPercentage = 0;
                if (Convert.ToDouble(DailySales) > 0)
                {
                    DailyCOGSPercentage = (Convert.ToDouble(DailyCOGSAmount) / Convert.ToDouble(DailySales)) * 100;
                }

                // Cash and transfer totals come from non-cancelled incoming payments whose rows
                // carry the cost center on ToDate. ExpenseAmount sums SumApplied of non-cancelled
                // outgoing payments for the same cost center and date. The figures computed in C#
                // are inserted as quoted literals.
                string SummaryQuery = "Select IFNULL((select sum(\"CashSum\") from orct r inner join rct2 r2 on r.\"DocEntry\"=r2.\"DocNum\" where r.\"Canceled\"='N' and r2.\"OcrCode\" = '{0}' and r.\"TaxDate\" = '{1}'),0) as CashAmount, IFNULL((select sum(\"TrsfrSum\") from orct r inner join rct2 r2 on r.\"DocEntry\"=r2.\"DocNum\" where  r.\"Canceled\"='N' and r2.\"OcrCode\" = '{0}' and r.\"TaxDate\" = '{1}'),0) as OnlineAmount,'{4}' as PurchaseAmount, '{5}' as SalesAmount, '{6}' as DailyCosting, IFNULL((select sum(p4.\"SumApplied\") from ovpm p inner join vpm4 p4 on p.\"DocEntry\" = p4.\"DocNum\"   where p.\"Canceled\"='N' and p4.\"OcrCode\" = '{0}' and p.\"TaxDate\" = '{1}'),0) as ExpenseAmount, '{3}' as MonthlyGrossProfit from DUMMY";
                // Arguments map as follows: {0} cost center, {1} ToDate and {2} SalesDate, which
                // the template does not use. Then {3} is the monthly cost percentage shown as
                // MonthlyGrossProfit, {4} is the daily cost shown as PurchaseAmount, {5} is daily
                // sales and {6} is the daily cost percentage shown as DailyCosting.
                SummaryQuery = string.Format(SummaryQuery, CostCenterCodeAndName, model.ToDate, SalesDate, Convert.ToString(KPICOGSPercentage), DailyCOGSAmount, DailySales, Convert.ToString(DailyCOGSPercentage));
                _stringBuilder.Append(SummaryQuery);

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
                sqlDataAccessLayer.DBName = "";
                // The request's database name is handed to the data layer along with the query
                // before responseData runs.
                sqlDataAccessLayer.DBName = model.DBName;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("SettlementTotalPayment");
        }

        public ResponseModel DownloadPDFSalesQuotation(DownloadPDFRequest model)
        {
            // Only the exact text Company Connected Successfully lets the export go ahead. Any
            // other text is returned as the error.
            string Response = DIAPIConnectCompay();         
            ReportDocument cryRpt = null;

            if (Response == "Company Connected Successfully")
            {
                try
                {
                    string Filepath = "";
                    string FileURLpath = "";

                    Filepath = "FilePath";
                    FileURLpath = ConfigurationSettings.AppSettings.Get(Filepath);

                    StreamWriter ss = null;
                    string PdfPath;
                    string DocEntry;
                    double value = 0;
                    string rtn = "";

                    string invoiceNum;
                    invoiceNum = model.DocNo;

                    // A document number with a character that is invalid in a file name is
                    // rejected, because it becomes part of the exported file name. The throw lands
                    // in the catch below and produces a Failed response.
                    if (invoiceNum != null && invoiceNum.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    {
                        throw new ArgumentException("Invalid document number.");
                    }


                    string ReportPath;
                    string ReportPathKeySQ;
                    string CrystalInvoicePath;


                    CrystalInvoicePath = "CrystalReportPathSQ";
                    ReportPath = ConfigurationSettings.AppSettings.Get(CrystalInvoicePath);

                    string Dbstring;
                    string[] DbName;
                    string databaseName;
                    string serverName;

                    Dbstring = "SAPConnect";
                    ReportPathKeySQ = ConfigurationSettings.AppSettings.Get(Dbstring);
                    // The SAPConnect setting is split on semicolons and its fifth and sixth fields
                    // are used as the database and server names. A setting with fewer than six
                    // fields throws IndexOutOfRangeException, which is handled by the catch.
                    DbName = ReportPathKeySQ.Split(';');

                    databaseName = DbName[4].ToString();
                    serverName = DbName[5].ToString();

                    cryRpt = new ReportDocument();
                    cryRpt.Load(ReportPath);

                    cryRpt.SetDatabaseLogon(databaseName, serverName);

                    // Translates the quotation's DocNum into its DocEntry, which the report takes
                    // as its document key.
                    string ID = SingleQuery(@"Select ""DocEntry"" from OQUT where ""DocNum"" = '" + EscapeSqlLiteral(invoiceNum) + "' ");

                    string CrystalKeyPath;
                    string FilePath;

                    string CrystalKeyURLPath;
                    string FileURLPath;

                    CrystalKeyPath = "CrystalReportExportPath";
                    FilePath = ConfigurationSettings.AppSettings.Get(CrystalKeyPath);

                    CrystalKeyURLPath = "pdfURL";
                    FileURLPath = ConfigurationSettings.AppSettings.Get(CrystalKeyURLPath);


                    cryRpt.SetParameterValue("DocKey@", ID);
                    cryRpt.SetParameterValue("OBJECTID@", "23");

                    string exportpath;

                    exportpath = FilePath;

                    // The export folder is created when missing. The file name is appended
                    // directly, so the configured path must end with a separator.
                    if (!Directory.Exists(exportpath))
                    {
                        Directory.CreateDirectory(exportpath);
                    }

                    // DocNo 1005 is written as SQNo_1005.pdf, and the same name is appended to the
                    // pdfURL setting to form the returned link.
                    cryRpt.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, exportpath + "SQNo_" + invoiceNum + ".pdf");
                    cryRpt.Close();
                    cryRpt.Dispose();

                    DownloadPDF downloadPDF = new DownloadPDF();

                    downloadPDF.PdfURL = FileURLPath + "SQNo_" + invoiceNum + ".pdf";

                    // These fields are set on the existing _responseModel; this method does not
                    // create a new one.
                    _responseModel.ResponseData = downloadPDF;
                    _responseModel.StatusCode = 1;
                    _responseModel.StatusMessage = StatusCodes.Success.ToString();

                }
                catch (Exception ex)
                {
                    // The report is closed and disposed only if it was created, then the company
                    // connection is dropped. The full exception text is returned in an
                    // InvoiceReturn with a Failed status.
                    if (cryRpt != null)
                    {
                        cryRpt.Close();
                        cryRpt.Dispose();
                    }
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    InvoiceReturn res = new InvoiceReturn();
                    res.Error = ex.ToString();
                    _responseModel.ResponseData = res;
                    _responseModel.StatusCode = Convert.ToInt32(StatusCodes.Failed);
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                }



            }
            else
            {
                // When the connection text is not the success message, any open company connection
                // is closed and that text is returned as the error.
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
                InvoiceReturn res = new InvoiceReturn();
                res.Error = Response.ToString();
                _responseModel.ResponseData = res;
                _responseModel.StatusCode = Convert.ToInt32(StatusCodes.Failed);
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }

            return _responseModel;
        }
    }
}
