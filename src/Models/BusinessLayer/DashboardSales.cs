/*
 * Builds three dashboards, for orders with returns, invoices and receipts, from HANA SQL over a
 * date window. Each public method gets the window clause from DashboardDateFilter and runs a
 * one-row summary query and a per-document list query through DashboardRows. DashboardResponse
 * then wraps both results. Any exception, including a failed query that DashboardRows rethrows,
 * goes to DashboardFailure. The window clause names T0.DocDate, so every query or subquery that
 * appends it must alias its document table T0.
 */
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.SqlConnections;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        public ResponseModel DashboardSalesDetails(DashboardRequest model)
        {
            try
            {
                string dateString = DashboardDateFilter(model);
                DashboardSalesDetails details = new DashboardSalesDetails();
                // Builds one row from HANA's one-row DUMMY table, with each column a separate
                // subquery that repeats the window. The ORDR figures fill the sales columns and
                // the ORDN figures fill the return columns, counting only non-cancelled documents.
                details.DashboardSalesDetailsCount = DashboardRows<DashboardSalesDetailsCount>(@"SELECT (SELECT IFNULL(SUM(T0.""DocTotal""), 0) FROM ORDR T0 WHERE T0.""CANCELED"" = 'N' " + dateString + @") AS ""TotalSales"", " +
                    @"(SELECT COUNT(*) FROM ORDR T0 WHERE T0.""CANCELED"" = 'N' " + dateString + @") AS ""NoOfSales"", (SELECT COUNT(DISTINCT T0.""CardCode"") FROM ORDR T0 WHERE T0.""CANCELED"" = 'N' " + dateString + @") AS ""SalesCustomer"", " +
                    @"(SELECT IFNULL(SUM(T0.""DocTotal""), 0) FROM ORDN T0 WHERE T0.""CANCELED"" = 'N' " + dateString + @") AS ""SalesReturnAmount"", (SELECT COUNT(*) FROM ORDN T0 WHERE T0.""CANCELED"" = 'N' " + dateString + @") AS ""NoOfSalesReturn"", " +
                    @"(SELECT COUNT(DISTINCT T0.""CardCode"") FROM ORDN T0 WHERE T0.""CANCELED"" = 'N' " + dateString + @") AS ""ReturnCustomer"" FROM DUMMY", "DashboardSalesDetailsCount");
                // SNo counts from 1 in the same DocNum-descending order as the result, so the
                // highest DocNum gets 1. The LEFT JOIN keeps orders whose Series has no NNM1 row.
                details.DashboardSalesOrderDetails = DashboardRows<DashboardSalesOrderDetails>(@"SELECT ROW_NUMBER() OVER (ORDER BY T0.""DocNum"" DESC) AS ""SNo"", T0.""CardName"" AS ""CustomerName"", T0.""DocNum"" AS ""Code"", " +
                    @"CONCAT(T8.""SeriesName"", CONCAT('-', T0.""DocNum"")) AS ""SONo"", TO_VARCHAR(T0.""DocDate"", 'DD/MM/YYYY') AS ""SODate"", T0.""DocTotal"" AS ""Amount"", " +
                    @"CASE WHEN T0.""DocStatus"" = 'O' THEN 'Open' WHEN T0.""DocStatus"" = 'C' THEN 'Closed' ELSE T0.""DocStatus"" END AS ""Status"" FROM ORDR T0 LEFT JOIN NNM1 T8 ON T8.""Series"" = T0.""Series"" " +
                    @"WHERE T0.""CANCELED"" = 'N' " + dateString + @" ORDER BY T0.""DocNum"" DESC", "DashboardSalesOrderDetails");
                // Only the list decides the status. With no orders, the summary still comes back
                // with its zero totals, but the code is NotFound.
                return DashboardResponse(details, details.DashboardSalesOrderDetails.Count);
            }
            catch (Exception ex)
            {
                return DashboardFailure(ex);
            }
        }

        public ResponseModel DashboardInvoiceDetails(DashboardRequest model)
        {
            try
            {
                string dateString = DashboardDateFilter(model);
                DashboardInvoiceDetails details = new DashboardInvoiceDetails();
                // The outer aggregates cover non-cancelled invoices, while NoOfCancelled counts
                // CANCELED Y invoices in the same window. OutstandingCustomer counts only
                // customers with an open invoice, because the CASE yields null otherwise and COUNT
                // DISTINCT skips nulls.
                details.DashboardInvoiceDetailsCount = DashboardRows<DashboardInvoiceDetailsCount>(@"SELECT IFNULL(SUM(T0.""DocTotal""), 0) AS ""InvoiceAmount"", IFNULL(SUM(T0.""PaidToDate""), 0) AS ""PaidAmount"", " +
                    @"IFNULL(SUM(T0.""DocTotal"" - T0.""PaidToDate""), 0) AS ""OutstandingAmount"", COUNT(*) AS ""NoOfInvoice"", COUNT(DISTINCT T0.""CardCode"") AS ""NoOfCustomer"", " +
                    @"(SELECT COUNT(*) FROM OINV T0 WHERE T0.""CANCELED"" = 'Y' " + dateString + @") AS ""NoOfCancelled"", " +
                    @"(SELECT COUNT(DISTINCT T1.""ItemCode"") FROM INV1 T1 INNER JOIN OINV T0 ON T0.""DocEntry"" = T1.""DocEntry"" WHERE T0.""CANCELED"" = 'N' " + dateString + @") AS ""NoOfProduct"", " +
                    @"COUNT(DISTINCT CASE WHEN T0.""DocStatus"" = 'O' THEN T0.""CardCode"" END) AS ""OutstandingCustomer"" FROM OINV T0 WHERE T0.""CANCELED"" = 'N' " + dateString, "DashboardInvoiceDetailsCount");
                // Balance is the total minus the amount paid; for example, 100 with 40 paid gives
                // 60. Status O becomes Pending, C becomes Paid, and any other code is passed
                // through as is.
                details.DashboardInvoiceCustomerDetails = DashboardRows<DashboardInvoiceCustomerDetails>(@"SELECT ROW_NUMBER() OVER (ORDER BY T0.""DocNum"" DESC) AS ""SNo"", T0.""CardName"" AS ""CustomerName"", T0.""DocNum"" AS ""Code"", " +
                    @"CONCAT(T8.""SeriesName"", CONCAT('-', T0.""DocNum"")) AS ""InvoiceNo"", TO_VARCHAR(T0.""DocDate"", 'DD/MM/YYYY') AS ""InvoiceDate"", T0.""DocTotal"" AS ""Amount"", " +
                    @"(T0.""DocTotal"" - T0.""PaidToDate"") AS ""Balance"", CASE WHEN T0.""DocStatus"" = 'O' THEN 'Pending' WHEN T0.""DocStatus"" = 'C' THEN 'Paid' ELSE T0.""DocStatus"" END AS ""Status"" " +
                    @"FROM OINV T0 LEFT JOIN NNM1 T8 ON T8.""Series"" = T0.""Series"" WHERE T0.""CANCELED"" = 'N' " + dateString + @" ORDER BY T0.""DocNum"" DESC", "DashboardInvoiceCustomerDetails");
                return DashboardResponse(details, details.DashboardInvoiceCustomerDetails.Count);
            }
            catch (Exception ex)
            {
                return DashboardFailure(ex);
            }
        }

        public ResponseModel DashboardCollectionDetails(DashboardRequest model)
        {
            try
            {
                string dateString = DashboardDateFilter(model);
                DashboardCollectionDetails details = new DashboardCollectionDetails();
                // OutstandingCashAmount comes from open invoices filtered by invoice date, not
                // from receipts. NoOfInvoice counts distinct RCT2 DocEntry values whose DocNum
                // matches a receipt in the window.
                details.DashboardCollectionDetailsCount = DashboardRows<DashboardCollectionDetailsCount>(@"SELECT IFNULL(SUM(T0.""CashSum""), 0) AS ""CashCollectionAmount"", COUNT(*) AS ""NoOfReceipts"", " +
                    @"(SELECT IFNULL(SUM(T0.""DocTotal"" - T0.""PaidToDate""), 0) FROM OINV T0 WHERE T0.""CANCELED"" = 'N' AND T0.""DocStatus"" = 'O' " + dateString + @") AS ""OutstandingCashAmount"", " +
                    @"IFNULL(SUM(T0.""DocTotal""), 0) AS ""TotalCashSum"", (SELECT COUNT(DISTINCT T1.""DocEntry"") FROM RCT2 T1 INNER JOIN ORCT T0 ON T0.""DocEntry"" = T1.""DocNum"" WHERE T0.""Canceled"" = 'N' " + dateString + @") AS ""NoOfInvoice"", " +
                    @"COUNT(DISTINCT T0.""U_Employee"") AS ""NoOfSalesPerson"" FROM ORCT T0 WHERE T0.""Canceled"" = 'N' " + dateString, "DashboardCollectionDetailsCount");
                // PayMode checks cheque, then cash, then transfer and takes the first non-zero
                // one, so a receipt with both cheque and cash amounts shows CHEQUE. If all three
                // are zero, it is left blank.
                details.DashboardCollectionInvoiceDetails = DashboardRows<DashboardCollectionInvoiceDetails>(@"SELECT ROW_NUMBER() OVER (ORDER BY T0.""DocNum"" DESC) AS ""SNo"", T0.""CardName"" AS ""CustomerName"", T0.""DocNum"" AS ""Code"", " +
                    @"CONCAT(T8.""SeriesName"", CONCAT('-', T0.""DocNum"")) AS ""ReceiptNo"", TO_VARCHAR(T0.""DocDate"", 'DD/MM/YYYY') AS ""ReceiptDate"", T0.""DocTotal"" AS ""Amount"", " +
                    @"(CASE WHEN T0.""CheckSum"" <> 0 THEN 'CHEQUE' WHEN T0.""CashSum"" <> 0 THEN 'CASH' WHEN T0.""TrsfrSum"" <> 0 THEN 'BankTransfer' ELSE '' END) AS ""PayMode"" " +
                    @"FROM ORCT T0 LEFT JOIN NNM1 T8 ON T8.""Series"" = T0.""Series"" WHERE T0.""Canceled"" = 'N' " + dateString + @" ORDER BY T0.""DocNum"" DESC", "DashboardCollectionInvoiceDetails");
                return DashboardResponse(details, details.DashboardCollectionInvoiceDetails.Count);
            }
            catch (Exception ex)
            {
                return DashboardFailure(ex);
            }
        }

        // The period of DashboardPurchaseDetails: the last week, or the last month or year.
        private static string DashboardDateFilter(DashboardRequest model)
        {
            // Any FilterBy other than Monthly or Yearly, null included, goes back six days, so
            // together with today the window spans seven calendar days. AddMonths clamps the day,
            // so from the 31st it lands on the last day of a shorter month.
            DateTime from = model.FilterBy == "Monthly" ? DateTime.Now.AddMonths(-1) : model.FilterBy == "Yearly" ? DateTime.Now.AddYears(-1) : DateTime.Now.AddDays(-6);
            // Both ends are inclusive and formatted as yyyyMMdd, which drops the time of day. The
            // clause begins with and, so it must follow an existing WHERE condition.
            return @" and T0.""DocDate"" >= '" + from.ToString("yyyyMMdd") + @"' and T0.""DocDate"" <= '" + DateTime.Now.ToString("yyyyMMdd") + "'";
        }

        /// <summary>
        /// Runs one query through SqlConnectionData and converts its rows to a List&lt;T&gt; by a
        /// JSON round trip, matching column aliases to T's property names.
        /// </summary>
        private static List<T> DashboardRows<T>(string query, string name)
        {
            SqlConnectionData data = new SqlConnectionData();
            data.Query = query;
            ResponseModel rows = data.responseData(name);
            if (rows.StatusCode == (int)StatusCodes.Failed)
            {
                // Turns a failed query into an exception, so the caller's catch reports it through
                // DashboardFailure instead of returning half-filled details.
                throw new Exception(rows.StatusMessage);
            }
            // A null result becomes an empty list so the caller's Count works. Otherwise the data
            // must serialize to a JSON array for DeserializeObject<List<T>> to succeed.
            return rows.ResponseData == null ? new List<T>() : JsonConvert.DeserializeObject<List<T>>(JsonConvert.SerializeObject(rows.ResponseData));
        }

        private ResponseModel DashboardResponse(object details, int documents)
        {
            _responseModel = new ResponseModel();
            // documents comes from the list query only; for example, 0 rows gives NotFound with
            // the details still attached, and 3 rows gives Success.
            _responseModel.StatusCode = documents > 0 ? (int)StatusCodes.Success : (int)StatusCodes.NotFound;
            _responseModel.StatusMessage = documents > 0 ? StatusCodes.Success.ToString() : StatusCodes.NotFound.ToString();
            _responseModel.ResponseData = details;
            return _responseModel;
        }

        private ResponseModel DashboardFailure(Exception ex)
        {
            // Logs the full exception text, stack trace included. The caller gets only ex.Message
            // and no ResponseData.
            LogTracker.ErrorLog.WriteLog("The Error is : " + ex.ToString());
            _responseModel = new ResponseModel();
            _responseModel.StatusCode = (int)StatusCodes.Failed;
            _responseModel.StatusMessage = ex.Message;
            return _responseModel;
        }
    }
}
