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
                _responseModel = new ResponseModel();
                var dateString = "";
                string searchDateFrom, searchDateMonth, searchDateYear, searchDateTo;
                DateTime todatDate = DateTime.Now;
                todatDate = todatDate.AddDays(-6);
                searchDateFrom = todatDate.ToString("yyyyMMdd");
                todatDate = DateTime.Now;
                todatDate = todatDate.AddMonths(-1);
                searchDateMonth = todatDate.ToString("yyyyMMdd");
                todatDate = DateTime.Now;
                todatDate = todatDate.AddYears(-1);
                searchDateYear = todatDate.ToString("yyyyMMdd");
                todatDate = DateTime.Now;
                searchDateTo = todatDate.ToString("yyyyMMdd");
                if (model.FilterBy == "Monthly")
                {
                    dateString = " and T0.DocDate >= '" + searchDateMonth + "' and T0.DocDate <= '" + searchDateTo + "'";

                }else if(model.FilterBy == "Yearly")
                {
                    dateString = " and T0.DocDate >= '" + searchDateYear + "' and T0.DocDate <= '" + searchDateTo + "'";
                }
                else
                {
                    dateString = " and T0.DocDate >= '" + searchDateFrom + "' and T0.DocDate <= '" + searchDateTo + "'";


                }
                _stringBuilder.Append(" SELECT IFNULL(SUM(T0.[DocTotal]),0) as PurchaseAmount, Count(*) as NoOfGRA, Count( Distinct T0.CardCode) as NoOfVendors, Count(distinct T0.SlpCode) as CollectionPerson FROM OPCH T0 WHERE T0.CANCELED = 'N' "+ dateString+" ");
                _stringBuilder.Append(" SELECT Count(distinct T0.ItemCode) as NoOfProduct  FROM PCH1 T0 LEFT JOIN OPCH T1 ON T1.DocEntry = T0.DocEntry WHERE T1.CANCELED = 'N' " + dateString + " ");
                _stringBuilder.Append(" SELECT Count(*) as CancelledGRA  FROM OPCH T0 WHERE T0.CANCELED = 'Y' "+ dateString + " ");
                _stringBuilder.Append(" SELECT T0.[CardName] as VendorName, T0.[DocNum] as Code, CONCAT(T8.SeriesName, CONCAT('-', T0.[DocNum])) as GRANo,  REPLACE(CONVERT(CHAR(10), T0.DocDate, 103), '-', '') as Date, T0.[DocTotal] as Amount, CASE When T0.[DocStatus] = 'O' then 'Pending' When T0.DocStatus = 'C' then 'Paid' else T0.DocStatus end as Status FROM[dbo].[OPCH]  T0 LEFT JOIN NNM1 T8 ON T8.Series = T0.Series WHERE T0.CANCELED = 'N' and T8.ObjectCode = '17'  " + dateString + " ");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                LogTracker.ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("DashboardPurchaseDetails");
        }
    }

}
