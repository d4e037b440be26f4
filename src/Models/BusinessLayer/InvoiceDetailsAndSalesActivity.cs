/*
 * Builds SQL text for invoice lookups, a list of all invoices, sales-person activity rows and a
 * route-scheduler summary, and hands each query to a new SqlConnectionData. Every public method
 * follows the same steps. It resets _responseModel, composes the query and appends it to the
 * shared _stringBuilder. It then copies the builder's text into both sqlDataAccessLayer.Query and
 * this.Query, and returns sqlDataAccessLayer.responseData with a result label. Model text goes
 * through EscapeSql before it is placed inside quoted literals, and RouteSchedulerList first runs
 * three count queries through GetSingleValue to choose which document table its final query reads.
 */
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.LogTracker;
using DorvoTor.Models.SqlConnections;
using System;
using System.Linq;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, e.g. it's
        /// becomes it''s. A null value comes back as null, which string.Format and string
        /// concatenation both render as nothing.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Looks up a non-cancelled OINV row by document number. The row is joined to currency,
        /// business partner, tax group, numbering series, payment terms and INV12 address data, and
        /// the result carries the label GetInvoiceDetails. The WHERE test on the series object code
        /// also drops rows whose series join finds no match, even though that join is written as
        /// outer.
        /// </summary>
        public ResponseModel DuplicateInvoiceDetails(Invoice model)
        {
            try
            {
                _responseModel = new ResponseModel();

                // An empty number becomes "%" before it is formatted into the DocNum comparison. A
                // null number is left alone and formats to an empty literal.
                if (model.InvoiceNo == "")
                    model.InvoiceNo = "%";

                string Query = @"SELECT T0.$DocEntry$, T0.$CardCode$ AS $CustomerCode$, T0.$CardName$ AS $CustomerName$, IFNULL(T6.$U_AllowFOC$, 'No') AS $AllowFOC$, 
                                        (CASE WHEN T0.$NumAtCard$ NOT IN('') THEN T0.$NumAtCard$ ELSE CONCAT(T8.$SeriesName$, CONCAT('-', T0.$DocNum$)) END) AS $InvoiceNumber$,
                                        T0.$DocStatus$ AS $InvoiceStatus$, TO_VARCHAR(TO_DATE(T0.$DocDate$), 'DD/MM/YYYY') AS $InvoiceDate$, (T0.$DocTotal$) AS $NetTotal$,
                                        (T0.$DocTotal$-T0.$PaidToDate$) AS $BalanceAmount$, T0.$DiscSum$ AS $TotalDiscount$, T0.$PaidToDate$ AS $PaidAmount$, IFNULL(T0.$CntctCode$, 0) AS $ContactPersonCode$, 
                                        T0.$CreateDate$, T0.$UpdateDate$, T0.$Comments$ AS $Remark$, T0.$DocTotalFC$ AS $FDocTotal$, T0.$VatSumFC$ AS $FTaxAmount$, T0.$PaidToDate$ AS $ReceivedAmount$, 
                                        (T0.$DocTotal$) AS $Total$, T0.$DocTotalFC$ AS $FTotal$, T0.$DiscSum$ AS $ITotalDiscount$, T0.$VatSum$ AS $TaxTotal$, T0.$PaidToDate$ AS $IPaidAmount$, T0.$CreateDate$, 
                                        T0.$UpdateDate$, T0.$DocCur$ AS $CurrencyCode$, T5.$CurrName$ AS $CurrencyName$,(SELECT TOP 1 $CompnyName$ FROM OADM) AS $CompanyCode$, (T0.$DocTotal$) AS $DocTotal$, 
                                        T0.$DocRate$, ((T0.$DocTotal$-T0.$VatSum$) + T0.$DiscSum$) AS $SubTotal$, IFNULL((CASE WHEN T7.$Rate$ = 0.0 THEN 'Z' WHEN 
                                        (SELECT PLN.$IsGrossPrc$ FROM OPLN PLN WHERE PLN.$ListNum$ = T6.$ListNum$) = 'Y' THEN 'I' WHEN (SELECT PLN.$IsGrossPrc$ FROM OPLN PLN WHERE 
                                        PLN.$ListNum$ = T6.$ListNum$) = 'N' THEN 'E' END),'') AS $TaxType$, IFNULL(T6.$ECVatGroup$,'') AS $TaxCode$, IFNULL(T7.$Rate$, 0.00) AS $TaxPerc$, 
                                        T0.$DiscSum$ AS $BillDiscount$, T0.$DiscPrcnt$ as DiscountPercentage, IFNULL(CAST (T0.$AtcEntry$ AS nvarchar), 0) AS $AttachmentEntry$, (SELECT PLN.$IsGrossPrc$ FROM OPLN PLN WHERE 
                                        PLN.$ListNum$ = T6.$ListNum$) AS $isGSTIncl$, T10.$PymntGroup$ AS $PaymentTerm$ ,T6.$Discount$, 
                                        IFNULL(T6.$U_ShowShippingAddress$, 'No') AS $ShowShippingAddress$, IFNULL(T0.$ShipToCode$,'') AS $ShipAddress1$ ,IFNULL(T0.$Address2$, '') AS $ShippingAddress$, 
                                        IFNULL(T11.$StreetS$, '') AS $ShipStreet$,IFNULL(T11.$StreetNoS$, '') AS $ShipStreetNo$,IFNULL(T11.$BuildingS$, '') AS $ShipBuilding$,
                                        IFNULL(T11.$BlockS$, '') AS $ShipBlock$,IFNULL(T11.$CityS$, '') AS $ShipCity$,IFNULL(T11.$ZipCodeS$, '') AS $ShipZipCode$, 
                                        IFNULL(T11.$CountyS$, '') AS $ShipCounty$,IFNULL(T11.$StateS$, '') AS $ShipState$,IFNULL(T11.$CountryS$, '') AS $ShipCountry$,IFNULL(T11.$Address2S$, '') AS $ShipAddress2$, 
                                        IFNULL(T11.$Address3S$, '') AS $ShipAddress3$,IFNULL(T11.$GlbLocNumS$, '') AS $ShipGlbLocNum$ 
                                        ,IFNULL(T0.$U_Latitude$,'') as $Latitude$,IFNULL(T0.$U_Longitude$,'') as $Longitude$,IFNULL(T0.$U_CurrentAddress$,'') as $CurrentAddress$ 
                                        FROM $OINV$ T0 LEFT OUTER JOIN $OCRN$ T5 ON T0.$DocCur$ = T5.$CurrCode$ LEFT OUTER JOIN OCRD T6 ON T0.$CardCode$ = T6.$CardCode$ LEFT OUTER JOIN OVTG T7 ON 
                                        T6.$ECVatGroup$ = T7.$Code$ LEFT OUTER JOIN NNM1 T8 ON T0.$Series$ = T8.$Series$ LEFT OUTER JOIN OCTG T10 ON T10.$GroupNum$ = T0.$GroupNum$ 
                                        LEFT OUTER JOIN INV12 T11 ON T0.$DocEntry$ = T11.$DocEntry$ WHERE T0.CANCELED = 'N' AND T0.$DocNum$ = '{0}' 
                                        AND T8.$ObjectCode$ = '13' ORDER BY T0.$DocNum$ DESC";

                // Formatting happens first, and the $ to double-quote swap then runs over the
                // whole finished text.
                Query = string.Format(Query, EscapeSql(model.InvoiceNo));
                Query = Query.Replace("$", "\"");
                // _stringBuilder is a class member and is not cleared here. The text passed on is
                // whatever the builder already held, followed by this query.
                _stringBuilder.Append(Query);

                // A fresh data-access object receives the text, and this.Query keeps the same copy
                // on the class.
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                // Failures while building are only logged, and execution still reaches the return
                // below.
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            // The label GetInvoiceDetails is the same one GetInvoiceDetailsAll passes.
            return sqlDataAccessLayer.responseData("GetInvoiceDetails");
        }

        /// <summary>
        /// Same steps as DuplicateInvoiceDetails, but it reads OPCH. It has no series object-code
        /// filter and no address or location columns, and it always builds InvoiceNumber from
        /// series name and DocNum. It also points the data-access object at the database named in
        /// the model.
        /// </summary>
        public ResponseModel GetAPInvoiceDetails(Invoice model)
        {
            try
            {
                _responseModel = new ResponseModel();

                if (model.InvoiceNo == "")
                    model.InvoiceNo = "%";

                string Query = @"SELECT T0.$DocEntry$, T0.$CardCode$ AS $CustomerCode$, T0.$CardName$ AS $CustomerName$, 
                                        CONCAT(T8.$SeriesName$, CONCAT('-', T0.$DocNum$)) AS $InvoiceNumber$, T0.$DocStatus$ AS $InvoiceStatus$, 
                                        TO_VARCHAR(T0.$DocDate$, 'DD/MM/YYYY') AS $InvoiceDate$, (T0.$DocTotal$) AS $NetTotal$, (T0.$DocTotal$-T0.$PaidToDate$) AS $BalanceAmount$,
                                        T0.$DiscSum$ AS $TotalDiscount$, T0.$PaidToDate$ AS $PaidAmount$, IFNULL(T0.$CntctCode$, 0) AS $ContactPersonCode$, T0.$CreateDate$, T0.$UpdateDate$, 
                                        T0.$Comments$ AS $Remark$, T0.$DocTotalFC$ AS $FDocTotal$, T0.$VatSumFC$ AS $FTaxAmount$, T0.$PaidToDate$ AS $ReceivedAmount$, T0.$DocTotal$ AS $Total$, 
                                        T0.$DocTotalFC$ AS $FTotal$, T0.$DiscSum$ AS $ITotalDiscount$, T0.$VatSum$ AS $TaxTotal$, T0.$PaidToDate$ AS $IPaidAmount$, T0.$CreateDate$, T0.$UpdateDate$, 
                                        T0.$DocCur$ AS $CurrencyCode$, T5.$CurrName$ AS $CurrencyName$, (SELECT TOP 1 $CompnyName$ FROM OADM) AS $CompanyCode$, (T0.$DocTotal$) AS $DocTotal$, 
                                        T0.$DocRate$, ((T0.$DocTotal$-T0.$VatSum$) + T0.$DiscSum$) AS $SubTotal$, IFNULL((CASE WHEN T7.$Rate$ = 0.0 THEN 'Z' 
                                        WHEN (SELECT PLN.$IsGrossPrc$ FROM OPLN PLN WHERE PLN.$ListNum$ = T6.$ListNum$) = 'Y' THEN 'I' WHEN (SELECT PLN.$IsGrossPrc$ FROM OPLN PLN WHERE PLN.$ListNum$ = T6.$ListNum$) = 'N' THEN 'E' 
                                        END), '') AS $TaxType$, IFNULL(T6.$ECVatGroup$,'') AS $TaxCode$, IFNULL(T7.$Rate$, 0.00) AS $TaxPerc$, T0.$DiscSum$ AS $BillDiscount$, 
                                        IFNULL(CAST (T0.$AtcEntry$ AS nvarchar), 0) AS $AttachmentEntry$, (SELECT PLN.$IsGrossPrc$ FROM OPLN PLN WHERE PLN.$ListNum$ = T6.$ListNum$) AS $isGSTIncl$,
                                        T10.$PymntGroup$ AS $PaymentTerm$ FROM $OPCH$ T0 LEFT OUTER JOIN $OCRN$ T5 ON T0.$DocCur$ = T5.$CurrCode$ LEFT OUTER JOIN OCRD T6 ON 
                                        T0.$CardCode$ = T6.$CardCode$ LEFT OUTER JOIN OVTG T7 ON T6.$ECVatGroup$ = T7.$Code$ LEFT OUTER JOIN NNM1 T8 ON T0.$Series$ = T8.$Series$
                                        LEFT OUTER JOIN OCTG T10 ON T10.$GroupNum$ = T0.$GroupNum$ WHERE T0.CANCELED = 'N' AND T0.$DocNum$ = '{0}' ORDER BY T0.$DocNum$ DESC";

                Query = string.Format(Query, EscapeSql(model.InvoiceNo));
                Query = Query.Replace("$", "\"");
                _stringBuilder.Append(Query);

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
                // DBName is cleared and then overwritten, so its final value is exactly
                // model.DBName, null included.
                sqlDataAccessLayer.DBName = "";
                sqlDataAccessLayer.DBName = model.DBName;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            // Result label for this lookup.
            return sqlDataAccessLayer.responseData("GetAPInvoiceDetails");
        }   

        /// <summary>
        /// Lists every OINV row, cancelled ones included, highest document number first. It takes
        /// no input, so the query is fixed text.
        /// </summary>
        public ResponseModel GetInvoiceDetailsAll()
        {
            try
            {
                _responseModel = new ResponseModel();

                // Unlike the single-invoice query, TaxType here comes straight from the partner's
                // ECVatGroup code: IN gives I, EX gives E, ZR gives Z, and any other code gives an
                // empty string. TaxCode and TaxPerc have no IFNULL, so they stay null when the
                // partner or tax group join finds nothing. BalanceAmount is DocTotal minus
                // PaidToDate, e.g. 110 − 40 = 70.
                _stringBuilder.Append(@"SELECT T0.""DocEntry"", T0.""CardCode"" as CustomerCode, T0.""CardName"" as CustomerName, T0.""DocNum"" as InvoiceNumber, T0.""DocStatus"" as InvoiceStatus, 
                                        REPLACE(TO_VARCHAR(T0.""DocDate"", 'DD/MM/YYYY'), '-', '') as InvoiceDate, T0.""DocTotal"" as NetTotal, (""DocTotal"" - ""PaidToDate"") as BalanceAmount,  
                                        T0.""DiscSum"" as TotalDiscount, T0.""PaidToDate"" as PaidAmount, T0.""CntctCode"" as ContactPersonCode, T0.""CreateDate"", T0.""UpdateDate"", 
                                        T0.""Comments"" as Remark, T0.""DocTotalFC"" as FDocTotal, T0.""VatSumFC"" as FTaxAmount, T0.""PaidToDate"" as ReceivedAmount, T0.""DocTotal"" as Total, 
                                        T0.""DocTotalFC"" as FTotal, T0.""DiscSum"" as ITotalDiscount, T0.""VatSum"" as TaxTotal, T0.""PaidToDate"" as IPaidAmount, T0.""CreateDate"", T0.""UpdateDate"", 
                                        T0.""DocCur"" as CurrencyCode, T5.""CurrName"" as CurrencyName, (Select top 1 ""CompnyName"" from OADM) as CompanyCode, T0.""DocTotal"", T0.""DocRate"",
                                        ((T0.""DocTotal"" - T0.""VatSum"") + T0.""DiscSum"") as SubTotal, IFNULL((Case when T6.""ECVatGroup"" = 'IN' then 'I' when T6.""ECVatGroup"" = 'EX' then 'E' 
                                        when T6.""ECVatGroup"" = 'ZR' then 'Z' end),'') as TaxType, T6.""ECVatGroup"" as TaxCode, 
                                        T7.""Rate"" as TaxPerc, T0.""DiscSum"" as BillDiscount
                                        FROM ""OINV""  T0  LEFT JOIN ""OCRN""  T5 ON T0.""DocCur"" = T5.""CurrCode"" LEFT JOIN OCRD T6 ON T0.""CardCode"" = T6.""CardCode"" 
                                        LEFT JOIN OVTG T7 ON T6.""ECVatGroup"" = T7.""Code"" ORDER BY T0.""DocNum"" DESC");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("GetInvoiceDetails");
        }
        public ResponseModel GetSalesPersonActivityList_old(SPActivity model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string Query = "";
                if (model.User != "" && model.SalesPerson != "")
                {
                    Query = "select TO_VARCHAR(\"U_SCDate\", 'DD-MM-YYYY') AS \"FormattedDate\",* from \"@SALESPERSONLIST\" where \"U_User\" = '" + EscapeSql(model.User) + "' and \"U_SalPer\" = '" + EscapeSql(model.SalesPerson) + "'";
                }
                else if (model.User != "" && model.SalesPerson == "")
                {
                    Query = "select TO_VARCHAR(\"U_SCDate\", 'DD-MM-YYYY') AS \"FormattedDate\",* from \"@SALESPERSONLIST\" where \"U_User\" = '" + EscapeSql(model.User) + "'";
                }
                else if (model.User == "" && model.SalesPerson != "")
                {
                    Query = "select TO_VARCHAR(\"U_SCDate\", 'DD-MM-YYYY') AS \"FormattedDate\",* from \"@SALESPERSONLIST\" where \"U_SalPer\" = '" + EscapeSql(model.SalesPerson) + "'";
                }
                _stringBuilder.Append(Query);

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
                // The data-access object is given an empty database name rather than one from the
                // model.
                sqlDataAccessLayer.DBName = "";
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("SalesPersonActivityList");
        }
        /// <summary>
        /// Same body as GetSalesPersonActivityList_old, but it takes an SPActivityList, which
        /// exposes the same User and SalesPerson members.
        /// </summary>
        public ResponseModel GetSalesPersonActivityList_Old(SPActivityList model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string Query = "";
                if (model.User != "" && model.SalesPerson != "")
                {
                    Query = "select TO_VARCHAR(\"U_SCDate\", 'DD-MM-YYYY') AS \"FormattedDate\",* from \"@SALESPERSONLIST\" where \"U_User\" = '" + EscapeSql(model.User) + "' and \"U_SalPer\" = '" + EscapeSql(model.SalesPerson) + "'";
                }
                else if (model.User != "" && model.SalesPerson == "")
                {
                    Query = "select TO_VARCHAR(\"U_SCDate\", 'DD-MM-YYYY') AS \"FormattedDate\",* from \"@SALESPERSONLIST\" where \"U_User\" = '" + EscapeSql(model.User) + "'";
                }
                else if (model.User == "" && model.SalesPerson != "")
                {
                    Query = "select TO_VARCHAR(\"U_SCDate\", 'DD-MM-YYYY') AS \"FormattedDate\",* from \"@SALESPERSONLIST\" where \"U_SalPer\" = '" + EscapeSql(model.SalesPerson) + "'";
                }
                _stringBuilder.Append(Query);

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
                sqlDataAccessLayer.DBName = "";
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("SalesPersonActivityList");
        }
        /// <summary>
        /// Same body again, taking SPActivity. All three activity methods return under the
        /// SalesPersonActivityList label.
        /// </summary>
        public ResponseModel GetSalesPersonActivity(SPActivity model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string Query = "";
                if (model.User != "" && model.SalesPerson != "")
                {
                    Query = "select TO_VARCHAR(\"U_SCDate\", 'DD-MM-YYYY') AS \"FormattedDate\",* from \"@SALESPERSONLIST\" where \"U_User\" = '" + EscapeSql(model.User) + "' and \"U_SalPer\" = '" + EscapeSql(model.SalesPerson) + "'";
                }
                else if (model.User != "" && model.SalesPerson == "")
                {
                    Query = "select TO_VARCHAR(\"U_SCDate\", 'DD-MM-YYYY') AS \"FormattedDate\",* from \"@SALESPERSONLIST\" where \"U_User\" = '" + EscapeSql(model.User) + "'";
                }
                else if (model.User == "" && model.SalesPerson != "")
                {
                    Query = "select TO_VARCHAR(\"U_SCDate\", 'DD-MM-YYYY') AS \"FormattedDate\",* from \"@SALESPERSONLIST\" where \"U_SalPer\" = '" + EscapeSql(model.SalesPerson) + "'";
                }
                _stringBuilder.Append(Query);

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
                sqlDataAccessLayer.DBName = "";
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("SalesPersonActivityList");
        }

        /// <summary>
        /// Returns at most one document for a user. It is the top sales order if any match, else
        /// the top invoice, else the top incoming payment, with the order decided by three count
        /// queries run first. Each final query uses TOP 1 ordered by CardCode descending.
        /// </summary>
        public ResponseModel RouteSchedulerList(CurrentUserRouteScheduler model)
        {
            try
            {
                _responseModel = new ResponseModel();

                // _User is model.User, or "%" when that is empty. It is read only in the
                // named-user branch below, where it always equals model.User.
                string _User;
                if (model.User != "")
                {
                    _User = model.User;
                }
                else
                    _User = "%";

                // The date clause is stored in the class's Query member rather than a local, and
                // it is appended verbatim to every count and select below. When either date is
                // empty this assignment is skipped, and Query keeps whatever it held before.
                if (model.FromDate != string.Empty && model.ToDate != string.Empty)
                {
                    Query = " and T0.\"DocDate\" BETWEEN '" + EscapeSql(model.FromDate) + "' AND '" + EscapeSql(model.ToDate) + "'";
                }

                string GroupCondition = "";
                string SalesPersonCondition = "";

                // A named user is resolved to a sales-person code through the first OHEM row whose
                // firstName equals it. Payments are instead matched by comparing U_Employee with
                // the user text.
                if (model.User != "" && model.User != "All")
                {
                    GroupCondition =
                                            " and T0.\"SlpCode\" = (SELECT TOP 1 T0.\"salesPrson\" FROM OHEM T0 WHERE T0.\"firstName\" = '" + EscapeSql(_User) + "') ";
                    SalesPersonCondition = EscapeSql(model.User);

                }
                // An empty user or "All" lifts the user restriction. SlpCode like '%' and
                // U_Employee like '%' match every non-null value.
                if (model.User == "" || model.User == "All")
                {
                    GroupCondition =
                                            " and T0.\"SlpCode\" like '%' ";
                    SalesPersonCondition = "%";
                }
                string Conditions = "";
                // GetSingleValue returns each count as text, which the branches below compare with
                // "0". The order and invoice counts exclude cancelled rows. The payment count has
                // neither a cancel filter nor a DocStatus test.
                string count1 = GetSingleValue(@"select count(*) from ""ORDR"" T0   LEFT OUTER JOIN NNM1 T1 ON T1.""Series"" = T0.""Series"" LEFT OUTER JOIN OCRD T5 ON 
                                            T5.""CardCode"" = T0.""CardCode""    WHERE T0.CANCELED = 'N' AND T1.""ObjectCode"" = '17'  " + GroupCondition + " and   T0.\"DocStatus\" like '%' " + Query + " ");
                string count2 = GetSingleValue(@"select count(*) from ""OINV"" T0   LEFT OUTER JOIN NNM1 T1 ON T1.""Series"" = T0.""Series"" LEFT OUTER JOIN OCRD T5 ON 
                                            T5.""CardCode"" = T0.""CardCode""    WHERE T0.CANCELED = 'N' AND T1.""ObjectCode"" = '13' " + GroupCondition + " and   T0.\"DocStatus\" like '%' " + Query + " ");
                string count3 = GetSingleValue(@"select count(*) from ""ORCT"" T0   LEFT OUTER JOIN NNM1 T1 ON T1.""Series"" = T0.""Series"" LEFT OUTER JOIN OCRD T5 ON 
                                            T5.""CardCode"" = T0.""CardCode""    WHERE  T1.""ObjectCode"" = '24' and T0.""U_Employee"" like '" + SalesPersonCondition + "' " + Query + " ");

                // The branches are exclusive and checked in order, so counts of 0, 3 and 7 select
                // the invoice query. When all three counts are "0", Conditions stays empty and
                // nothing is appended to the builder.
                if (count1 != "0")
                {
                    // DatePart takes characters 1–8 of U_DateTime and TimePart takes characters
                    // 10–15, skipping the ninth. The sales-order and invoice queries share this
                    // column list.
                    Conditions = @" select top 1  T0.""CardCode"",T0.""CardName"",""DocNum"",""DocDate"",""DocStatus"", 'Sale Order' as ""Type"",SUBSTRING(""U_DateTime"", 1, 8) AS ""DatePart"",SUBSTRING(""U_DateTime"", 10, 6) AS ""TimePart"",""DocDate"",""U_DateTime"",""U_Latitude"",""U_Longitude"", ""U_CurrentAddress"" from ""ORDR"" T0   
                                            LEFT OUTER JOIN NNM1 T1 ON T1.""Series"" = T0.""Series"" LEFT OUTER JOIN OCRD T5 ON T5.""CardCode"" = T0.""CardCode"" WHERE  T0.CANCELED = 'N' AND T1.""ObjectCode"" = '17'  
                                            " + GroupCondition + " and T0.\"DocStatus\" like '%'  " + Query + @" ORDER BY T0.""CardCode"" DESC";
                }
                else if (count1 == "0" && count2 != "0")
                {
                    Conditions = @" select top 1  T0.""CardCode"",T0.""CardName"",""DocNum"",""DocDate"",""DocStatus"", 'Sale Invoice' as ""Type"",SUBSTRING(""U_DateTime"", 1, 8) AS ""DatePart"",SUBSTRING(""U_DateTime"", 10, 6) AS ""TimePart"",""DocDate"",""U_DateTime"",""U_Latitude"",""U_Longitude"", ""U_CurrentAddress"" from ""OINV"" T0   
                                            LEFT OUTER JOIN NNM1 T1 ON T1.""Series"" = T0.""Series"" LEFT OUTER JOIN OCRD T5 ON T5.""CardCode"" = T0.""CardCode"" WHERE  T0.CANCELED = 'N' AND T1.""ObjectCode"" = '13' 
                                            " + GroupCondition + " and T0.\"DocStatus\" like '%'  " + Query + @" ORDER BY T0.""CardCode"" DESC";
                }
                else if (count1 == "0" && count2 == "0" && count3 != "0")
                {
                    // The payment query keeps the same filters as count3 and, unlike the other
                    // two, selects no DocStatus column.
                    Conditions = @" select top 1  T0.""CardCode"",T0.""CardName"",""DocNum"",""DocDate"", 'Incoming Payment' as ""Type"",SUBSTRING(""U_DateTime"", 1, 8) AS ""DatePart"",SUBSTRING(""U_DateTime"", 10, 6) AS ""TimePart"",""DocDate"",""U_DateTime"",""U_Latitude"",""U_Longitude"", ""U_CurrentAddress"" from ""ORCT"" T0   
                                            LEFT OUTER JOIN NNM1 T1 ON T1.""Series"" = T0.""Series"" LEFT OUTER JOIN OCRD T5 ON T5.""CardCode"" = T0.""CardCode"" WHERE   T1.""ObjectCode"" = '24'  
                                            and T0.""U_Employee"" like '" + SalesPersonCondition + "' "+ Query + @" ORDER BY T0.""CardCode"" DESC";
                }
                // Conditions is written with doubled quotes rather than $, so this swap normally
                // finds nothing to replace.
                Conditions = Conditions.Replace("$", "\"");
                _stringBuilder.Append(Conditions);

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            // Result label passed for the route-scheduler query.
            return sqlDataAccessLayer.responseData("RouteScheduleingList");
        }
    }
}
