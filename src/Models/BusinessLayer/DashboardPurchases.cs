/*
 * Assembles purchase dashboard data: one date-filter fragment built from the request is appended
 * to every query, a summary query and a per-document list query are read through DashboardRows
 * into one DashboardPurchaseDetails, and the list's row count goes into the response; any
 * exception becomes a failure response.
 */
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.SqlConnections;
using System;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        public ResponseModel DashboardPurchaseDetails(DashboardRequest model)
        {
            try
            {
                string dateString = DashboardDateFilter(model);
                DashboardPurchaseDetails details = new DashboardPurchaseDetails();
                // IFNULL keeps PurchaseAmount at 0 rather than null when no uncancelled document
                // matches the date filter.
                details.DashboardPurchaseDetailsCount = DashboardRows<DashboardPurchaseDetailsCount>(@"SELECT IFNULL(SUM(T0.""DocTotal""),0) as ""PurchaseAmount"", Count(*) as ""NoOfGRA"", Count( Distinct T0.""CardCode"") as ""NoOfVendors"", Count(distinct T0.""SlpCode"") as ""CollectionPerson"", " +
                    @"(SELECT Count(distinct T0.""ItemCode"") FROM PCH1 T0 LEFT JOIN OPCH T1 ON T1.""DocEntry"" = T0.""DocEntry"" WHERE T1.CANCELED = 'N' " + dateString + @") as ""NoOfProduct"", " +
                    @"(SELECT Count(*) FROM OPCH T0 WHERE T0.CANCELED = 'Y' " + dateString + @") as ""CancelledGRA"" FROM OPCH T0 WHERE T0.CANCELED = 'N' " + dateString, "DashboardPurchaseDetailsCount");
                // Status maps DocStatus 'O' to Pending and 'C' to Paid, passing other codes
                // through; the WHERE test on T8 drops rows with no NNM1 series match, so this LEFT
                // JOIN behaves as an inner join.
                details.DashboardPurchaseOrderDetails = DashboardRows<DashboardPurchaseOrderDetails>(@"SELECT T0.""CardName"" as ""VendorName"", T0.""DocNum"" as ""Code"", CONCAT(T8.""SeriesName"", CONCAT('-', T0.""DocNum"")) as ""GRANo"", REPLACE(TO_VARCHAR(T0.""DocDate"", 'DD/MM/YYYY'), '-', '') as ""Date"", T0.""DocTotal"" as ""Amount"", " +
                    @"CASE When T0.""DocStatus"" = 'O' then 'Pending' When T0.""DocStatus"" = 'C' then 'Paid' else T0.""DocStatus"" end as ""Status"" FROM OPCH T0 LEFT JOIN NNM1 T8 ON T8.""Series"" = T0.""Series"" WHERE T0.CANCELED = 'N' and T8.""ObjectCode"" = '18' " + dateString, "DashboardPurchaseOrderDetails");
                return DashboardResponse(details, details.DashboardPurchaseOrderDetails.Count);
            }
            catch (Exception ex)
            {
                return DashboardFailure(ex);
            }
        }
    }

}
