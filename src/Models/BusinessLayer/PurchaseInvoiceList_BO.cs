/*
 * Builds a SQL query that lists non-cancelled purchase invoices from OPCH, with a series-prefixed
 * number, balance and yyyyMMdd date strings. The query is filtered by sales person, vendor, status
 * and an optional date range, and empty filters become '%' LIKE wildcards. The text is passed
 * through the shared _stringBuilder to a new SqlConnectionData, whose responseData result is
 * returned under "PurchaseInvoiceList".
 */
using System;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        public DomainClasses.ResponseModel PurchaseInvoiceList(DomainClasses.CurrentUser model)
        {
            try
            {
                _responseModel = new DomainClasses.ResponseModel();

                string firstName;
                // Non-empty filters are escaped but still compared with LIKE, so any % or _ inside
                // them also acts as a wildcard.
                if (model.User != "")
                {
                    firstName = EscapeSqlValue(model.User);
                }
                else
                {
                    firstName = "%";
                }

                string Vendor;
                if (model.VendorCode != "")
                {
                    Vendor = EscapeSqlValue(model.VendorCode);
                }
                else
                {
                    Vendor = "%";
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

                // Query is a shared field that is set only when both dates are present; otherwise
                // it keeps its current value when concatenated into the WHERE clause.
                if (model.FromDate != string.Empty & model.ToDate != string.Empty)
                {
                    Query = " and T0.\"DocDate\" BETWEEN '" + EscapeSqlValue(model.FromDate) + "' and '" + EscapeSqlValue(model.ToDate) + "' ";
                }
                string Query3 = "";

                // For a named user, invoices are limited to the salesPrson of the first OHEM row
                // with that first name; an empty user or "All" matches any SlpCode.
                if (model.User != "" & model.User != "All")
                {
                    Query3 = " T0.\"SlpCode\" = (SELECT TOP 1 T0.\"salesPrson\" FROM OHEM T0 WHERE T0.\"firstName\" = '" + firstName + "') ";
                }
                if (model.User == "" | model.User == "All")
                {
                    Query3 = " T0.\"SlpCode\" like '%' ";
                }

                // SONumber joins the series name and DocNum with '-'. Dates are cast to char(10)
                // with hyphens removed, for example 2024-01-31 becomes 20240131. Balance is
                // DocTotal minus PaidToDate, so 500 paid 200 gives 300.
                string Query1 = "SELECT " +
                                " T0.\"CardCode\" AS \"CustomerCode\",  " +
                                " T0.\"CardName\" AS \"CustomerName\",  " +
                                " T0.\"DocNum\" AS \"Code\",  " +
                                " CONCAT(T1.\"SeriesName\",CONCAT('-',T0.\"DocNum\")) AS \"SONumber\", " +
                                " T0.\"DocStatus\" AS \"SOStatus\",  " +
                                " REPLACE(CAST(T0.\"DocDate\" AS char(10)),'-','') AS \"SODate\",  " +
                                " T0.\"DocTotal\" AS \"NetTotal\",   " +
                                " (\"DocTotal\"-\"PaidToDate\") AS \"Balance\",   " +
                                " T0.\"DiscSum\" AS \"TotalDiscount\", " +
                                " T0.\"PaidToDate\" AS \"PaidAmount\", " +
                                " T0.\"CntctCode\" AS \"ContactPersonCode\",  " +
                                " REPLACE(CAST(T0.\"CreateDate\" AS char(10)),'-','') AS \"CreateDate\",  " +
                                " REPLACE(CAST(T0.\"UpdateDate\" AS char(10)),'-','') AS \"UpdateDate\",  " +
                                " T0.\"Comments\" AS \"Remark\", " +
                                " T0.\"U_InvType\" as InvType," +
                                " T0.\"NumAtCard\"  as VendorRefNo, " +
                                " T0.\"DocType\""
                                
                                + " FROM OPCH T0 "
                                + " LEFT OUTER JOIN NNM1 T1 ON T1.\"Series\" = T0.\"Series\"  "
                                + " WHERE T0.\"CANCELED\" = 'N' and T0.\"DocStatus\" like '" + DocStatus + "' "
                                + "and T0.\"CardCode\" like '" + Vendor + "' " + Query + "   and " + Query3 + "  "
                                + "ORDER BY T0.\"DocNum\" DESC";
                // Every '@' in the finished text, including any inside filter values, becomes a
                // double quote.
                Query1 = Query1.Replace("@", "\"");

                // The builder is not cleared here, so the query sent is whatever it already held
                // followed by this text.
                _stringBuilder.Append(Query1);

                sqlDataAccessLayer = new SqlConnections.SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception Ex)
            {
                // Exceptions are only logged, and the method still goes on to call responseData.
                LogTracker.ErrorLog.WriteLog("The Error is : " + Ex.ToString());
            }
            return sqlDataAccessLayer.responseData("PurchaseInvoiceList");
        }
    }
}
