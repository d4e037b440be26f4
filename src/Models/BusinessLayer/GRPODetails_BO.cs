/*
 * Reads one goods receipt PO that is not cancelled, by document number, and passes the query to
 * SqlConnectionData under the tag "GRPODetails". The result has one row per line in LineNum order,
 * with header fields such as vendor, reference, status, total and remark repeated on each row.
 */
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.LogTracker;
using DorvoTor.Models.SqlConnections;
using System;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        public ResponseModel GRPODetails(GRPORequest model)
        {
            try
            {
                _responseModel = new ResponseModel();

                // GRPODate is formatted DD/MM/YYYY, or '' when DocDate is null. Because of the
                // INNER JOIN, a receipt without PDN1 lines returns no rows.
                _stringBuilder.Append(@"SELECT T0.""DocEntry"", T0.""DocNum"" AS ""Code"", T0.""CardCode"" AS ""VendorCode"", T0.""CardName"" AS ""VendorName"", T0.""NumAtCard"", T0.""DocStatus"" AS ""GRPOStatus"", " +
                    @"IFNULL(TO_VARCHAR(T0.""DocDate"", 'DD/MM/YYYY'), '') AS ""GRPODate"", T0.""DocTotal"" AS ""NetTotal"", T0.""Comments"" AS ""Remark"", T1.""LineNum"", T1.""ItemCode"", T1.""Dscription"" AS ""ItemName"", " +
                    @"T1.""Quantity"", T1.""Price"", T1.""LineTotal"", T1.""WhsCode"", T1.""BaseEntry"", T1.""BaseLine"" FROM OPDN T0 INNER JOIN PDN1 T1 ON T1.""DocEntry"" = T0.""DocEntry"" " +
                    @"WHERE T0.""CANCELED"" = 'N' AND T0.""DocNum"" = '" + EscapeSqlValue(model.GRPONo) + @"' ORDER BY T1.""LineNum""");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("The Error is : " + exception.ToString());
            }
            return sqlDataAccessLayer.responseData("GRPODetails");
        }
    }
}
