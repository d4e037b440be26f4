/*
 * Builds SQL text for invoice and notification lookups from the filter fields of a CurrentUser or
 * Invoice model, then hands it to a new SqlConnectionData and returns its responseData result.
 * Every method follows the same order: turn empty or "All" filters into wildcards or omitted
 * clauses, insert values through EscapeSqlLiteral inside quoted literals, swap each $ placeholder
 * for a double quote, append the text to the shared _stringBuilder, and copy the builder's full
 * content into both the data-access Query and the class-level Query field. Exceptions raised while
 * the text is built are logged, and the return statement after the catch still runs.
 */
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.LogTracker;
using DorvoTor.Models.SqlConnections;
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;


namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Lists invoices flagged as tracking-scanned and not cancelled, narrowed by customer,
        /// picking status, date range, driver and document number, sorted by ship-to zip code.
        /// </summary>
        public ResponseModel ScannedInvoiceList(CurrentUser model)
        {
            try
            {
                // _responseModel is reset on each call, but the value returned comes from
                // sqlDataAccessLayer.responseData, not from this object.
                _responseModel = new ResponseModel();
                var SearchFromDate = "";
                var dtUser = "";
                if (model.User != "")
                {
                    dtUser = EscapeSqlLiteral(model.User);
                }
                else
                {
                    dtUser = "%";
                }

                var dtCustomer = "";
                if (model.CustomerCode != "")
                {
                    dtCustomer = EscapeSqlLiteral(model.CustomerCode);
                }
                else
                {
                    dtCustomer = "%";
                }
                var dtStatus = "";
                var dtDocNo = "";
                // "All" or a null or empty DocStatus adds no status clause. Any other value
                // becomes an equality test on U_OrderStatus, for example "P" gives AND
                // T0."U_OrderStatus" = 'P'.
                if (!string.IsNullOrEmpty(model.DocStatus) && model.DocStatus != "All")
                {
                    dtStatus = " AND T0.\"U_OrderStatus\" = '" + EscapeSqlLiteral(model.DocStatus) + "'";
                    // "O" overrides that equality with an IS NULL test, so "O" selects rows with
                    // no order status stored. This matches the PickingStatus column, which shows
                    // 'O' for null or empty values.
                    if (model.DocStatus == "O")
                    {
                        dtStatus = " AND T0.\"U_OrderStatus\" IS NULL";
                    }

                }


                // The date filter is added only when both ends are non-empty. The strings go
                // straight into BETWEEN, so their format must be one the database accepts as a
                // date.
                if (model.FromDate != string.Empty & model.ToDate != string.Empty)
                {
                    SearchFromDate = " and T0.\"DocDate\" BETWEEN '" + EscapeSqlLiteral(model.FromDate) + "' AND '" + EscapeSqlLiteral(model.ToDate) + "'";
                }

                var dtpic1 = "";
                // A specific user filters on U_Driver. An empty user or "All" leaves the driver
                // unfiltered, so the "%" placed in dtUser earlier never reaches the query from
                // this path.
                if (model.User != "" & model.User != "All")
                {
                    dtpic1 = " AND T0.\"U_Driver\" = '" + dtUser + "'";
                }
                if (model.User == "" | model.User == "All")
                {
                    dtpic1 = "";
                }
                // DocNo is compared as a quoted literal against DocNum, which matches a single
                // document number. It is skipped when null, empty or "All".
                if (!string.IsNullOrEmpty(model.DocNo) && model.DocNo != "All")
                {
                    dtDocNo = " AND T0.\"DocNum\" = '" + EscapeSqlLiteral(model.DocNo) + "'";
                }

                // InvoiceNumber uses NumAtCard when it is non-empty. Otherwise it uses the series
                // name, or 'Manual' when that is empty, plus the DocNum: series "INV" with DocNum
                // 1005 gives "INV-1005". Balance is DocTotal minus PaidToDate, so 100 minus 40
                // paid gives 60. Each LATERAL TOP 1 subquery, ordered by address name, picks a
                // single billing or shipping address row per customer, so the address joins add at
                // most one row per invoice. ItemCount counts the INV1 lines, and rows whose
                // U_OrderStatus is 'C' are always excluded.
                string Query1 = "SELECT T0.\"CardCode\" AS \"CustomerCode\", T0.\"CardName\" AS \"CustomerName\", T0.\"DocNum\" AS \"Code\", CASE WHEN IFNULL(NULLIF(T0.\"NumAtCard\", ''), '') <> '' \r\nTHEN T0.\"NumAtCard\" ELSE CONCAT(CONCAT(COALESCE(NULLIF(T8.\"SeriesName\", ''), 'Manual'), '-'), TO_VARCHAR(T0.\"DocNum\")) END AS \"InvoiceNumber\", T0.\"DocStatus\" AS \"InvoiceStatus\", \r\nIFNULL(NULLIF(T0.\"U_OrderStatus\", ''), 'O') AS \"PickingStatus\", T0.\"U_Del_Contact\" AS \"DeliveryContactPerson\", TO_VARCHAR(T0.\"DocDate\", 'YYYYMMDD') AS \"InvoiceDate\",\r\nT0.\"DocTotal\" AS \"NetTotal\", (T0.\"DocTotal\" - T0.\"PaidToDate\") AS \"Balance\", T0.\"DiscSum\" AS \"TotalDiscount\", T0.\"PaidToDate\" AS \"PaidAmount\", T0.\"CntctCode\" AS \"ContactPersonCode\", \r\nTO_VARCHAR(T0.\"CreateDate\", 'YYYYMMDD') AS \"CreateDate\", TO_VARCHAR(T0.\"UpdateDate\", 'YYYYMMDD') AS \"UpdateDate\", T0.\"Comments\" AS \"Remark\", IFNULL(CAST(T0.\"AtcEntry\" AS NVARCHAR), 0) AS \r\n\"AttachmentEntry\", T0.\"U_DateTime\" AS \"DateTimes\", IFNULL(ItemCount.\"ItemCount\", 0) AS \"NoOfItemCount\", IFNULL(Slp.\"SlpName\", '') AS \"UserName\", IFNULL(BillAddr.\"Address\", '') AS \"BillingAddress\", \r\nIFNULL(BillAddr.\"Address2\", '') AS \"BillingAddress2\", IFNULL(BillAddr.\"Address3\", '') AS \"BillingAddress3\", IFNULL(BillAddr.\"Street\", '') AS \"BillingStreet\", \r\nIFNULL(BillAddr.\"City\", '') AS \"BillingCity\", IFNULL(BillAddr.\"State\", '') AS \"BillingState\", IFNULL(BillAddr.\"ZipCode\", '') AS \"BillingZipCode\", \r\nIFNULL(BillAddr.\"Country\", '') AS \"BillingCountry\", IFNULL(ShipAddr.\"Address\", '') AS \"ShippingAddress\", IFNULL(ShipAddr.\"Address2\", '') AS \"ShippingAddress2\",\r\nIFNULL(ShipAddr.\"Address3\", '') AS \"ShippingAddress3\", IFNULL(ShipAddr.\"Street\", '') AS \"ShippingStreet\", IFNULL(ShipAddr.\"City\", '') AS \"ShippingCity\",\r\nIFNULL(ShipAddr.\"State\", '') AS \"ShippingState\", IFNULL(ShipAddr.\"ZipCode\", '') AS \"ShippingZipCode\", IFNULL(ShipAddr.\"Country\", '') AS \"ShippingCountry\", \r\nIFNULL(T1.\"Phone1\", '') AS \"Phone1\", IFNULL(T1.\"Phone2\", '') AS \"Phone2\", IFNULL(T1.\"Cellular\", '') AS \"MobilePhone\", \r\nIFNULL(T0.\"U_CreatedBy_MobileUser\", '') AS \"MobileUser\", CASE WHEN IFNULL(LTRIM(RTRIM(T0.\"U_ShipTo\")), '') <> '' THEN T0.\"U_ShipTo\" ELSE T0.\"Address2\" END AS \"ShipTo\",\r\nIFNULL(T0.\"U_Reason\", '') AS \"Reason\", IFNULL(T0.\"U_Remark\", '') AS \"DeliveryRemark\", \"U_Priority\" AS \"Priority\" FROM OINV T0 LEFT JOIN NNM1 T8 ON T0.\"Series\" = T8.\"Series\" LEFT JOIN OCRD T1 ON T1.\"CardCode\" = T0.\"CardCode\" \r\nLEFT JOIN LATERAL (SELECT TOP 1 * FROM CRD1 WHERE CRD1.\"CardCode\" = T1.\"CardCode\" AND CRD1.\"AdresType\" = 'B' ORDER BY CRD1.\"Address\") AS BillAddr ON 1=1 \r\nLEFT JOIN LATERAL (SELECT TOP 1 * FROM CRD1 WHERE CRD1.\"CardCode\" = T1.\"CardCode\" AND CRD1.\"AdresType\" = 'S' ORDER BY CRD1.\"Address\") AS ShipAddr ON 1=1 \r\nLEFT JOIN LATERAL (SELECT CONCAT(CONCAT(CONCAT(IFNULL(T12.\"StreetS\", ''), ' '), IFNULL(T12.\"ZipCodeS\", '')), CONCAT(' ', IFNULL(T12.\"CountryS\", ''))) AS \"ShipAddress\",\r\nT12.\"ZipCodeS\" FROM INV12 T12 WHERE T12.\"DocEntry\" = T0.\"DocEntry\") AS ShipTo ON 1=1 LEFT JOIN LATERAL (SELECT COUNT(*) AS \"ItemCount\" FROM INV1\r\nWHERE INV1.\"DocEntry\" = T0.\"DocEntry\") AS ItemCount ON 1=1 LEFT JOIN OSLP Slp ON T0.\"SlpCode\" = Slp.\"SlpCode\" WHERE T0.\"U_IsTrackingScanned\" = 'Yes' AND T0.\"CANCELED\" = 'N' " + dtStatus + " AND T0.$CardCode$ LIKE '" + dtCustomer + "' " + SearchFromDate + "  "+dtpic1 + " " + dtDocNo + " AND IFNULL(NULLIF(T0.$U_OrderStatus$, ''), '') NOT IN ('C') ORDER BY ShipTo.$ZipCodeS$ ASC ";
                // This replacement runs over the whole string, including the inserted filter
                // values, so any $ in the input also becomes a double quote.
                Query1 = Query1.Replace("$", "\"");
                // The query is appended to the shared builder, not assigned, and the next two
                // lines send the builder's entire content, not Query1 alone.
                _stringBuilder.Append(Query1);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
                sqlDataAccessLayer.DBName = "";
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            // The string key passed here selects how responseData labels or shapes the result.
            // InvoiceList_App reuses "InvoiceList".
            return sqlDataAccessLayer.responseData("InvoiceList");
        }

        /// <summary>
        /// Returns the 25 notifications with the highest id, optionally limited to the user id
        /// linked to a given employee first name.
        /// </summary>
        public ResponseModel NotificationsList(CurrentUser model)
        {
            try
            {
                _responseModel = new ResponseModel();

                string PicWhs = "";
                // The employee row is found by first name, and TOP 1 takes a single salesPrson
                // when several share the name. If none matches, the subquery yields NULL and the
                // equality matches no notifications.
                if (model.User != "" & model.User != "All")
                {
                    PicWhs = " \"user_id\" = (SELECT TOP 1 T0.\"salesPrson\" FROM OHEM T0 WHERE T0.\"firstName\" = '" + EscapeSqlLiteral(model.User) + "') ";
                }
                // For an empty user or "All", LIKE '%' accepts every non-null user_id, but rows
                // whose user_id is NULL are still excluded.
                if (model.User == "" | model.User == "All")
                {
                    PicWhs = " \"user_id\" like '%' ";
                }


                // Ordering by id descending with Top 25 returns the newest 25, assuming ids
                // increase over time.
                string Query1 = " SELECT Top 25 $id$, $created_at$, $doc_type$, $title$, $message$, $is_read$, $updated_at$, $NotifSent$ FROM $notifications$ \r\n                                   Where " + PicWhs + " order by $id$ DESC  ";
                Query1 = Query1.Replace("$", "\"");
                _stringBuilder.Append(Query1);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
                sqlDataAccessLayer.DBName = "";
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("NotificationList");
        }

        public ResponseModel InvoiceList_App(CurrentUser model)
        {
            try
            {
                _responseModel = new ResponseModel();
                var SearchFromDate = "";

                var dtUser = "";
                if (model.User != "")
                {
                    dtUser = EscapeSqlLiteral(model.User);
                }
                else
                {
                    dtUser = "%";
                }

                var dtCustomer = "";
                if (model.CustomerCode != "")
                {
                    dtCustomer = EscapeSqlLiteral(model.CustomerCode);
                }
                else
                {
                    dtCustomer = "%";
                }
                var dtStatus = "";
                // An empty DocStatus becomes "%", so the LIKE below accepts any invoice status. A
                // non-empty value is matched by LIKE, so a value containing % or _ acts as a
                // pattern.
                if (model.DocStatus != "")
                {
                    dtStatus = EscapeSqlLiteral(model.DocStatus);
                }
                else
                {
                    dtStatus = "%";
                }


                if (model.FromDate != string.Empty & model.ToDate != string.Empty)
                {
                    SearchFromDate = " and T0.$DocDate$ BETWEEN '" + EscapeSqlLiteral(model.FromDate) + "' AND '" + EscapeSqlLiteral(model.ToDate) + "'";
                }

                var dtpic = "";
                var dtpic1 = "";
                // A named user adds two conditions. SlpCode must equal that employee's salesPrson,
                // and the customer's GroupCode must be one of the U_CardGrp values listed under
                // the user's Code.
                if (model.User != "" & model.User != "All")
                {
                    dtpic = " T0.$SlpCode$ = (SELECT TOP 1 T0.$salesPrson$ FROM OHEM T0 WHERE T0.$firstName$ = '" + dtUser + "') ";
                    dtpic1 = " T1.$GroupCode$ in (select $U_CardGrp$ from $@GRPAUTH1$ Where $Code$ = '" + dtUser + "') ";
                }
                // Both clauses must hold some text because the query joins them with "and". For an
                // empty user or "All" they become LIKE '%' conditions, which still drop rows where
                // the column is NULL, including invoices with no matching OCRD customer.
                if (model.User == "" | model.User == "All")
                {
                    dtpic = " T0.$SlpCode$ like '%' ";
                    dtpic1 = " T1.$GroupCode$ like '%' ";
                }

                // The InvoiceDate CASE always takes its ELSE branch, because '' NOT IN ('') is
                // false. The date is cast to char(10) and its dashes removed, so YYYY-MM-DD
                // becomes YYYYMMDD. Only series whose ObjectCode is '13' pass, and the newest
                // DocEntry comes first.
                string Query1 = "SELECT T0.$CardCode$ AS $CustomerCode$, T0.$CardName$ AS $CustomerName$, T0.$DocNum$ AS $Code$, (CASE WHEN T0.$NumAtCard$ NOT IN ('') THEN T0.$NumAtCard$ ELSE CONCAT(T8.$SeriesName$, CONCAT('-', T0.$DocNum$)) END) AS $InvoiceNumber$, T0.$DocStatus$ AS $InvoiceStatus$, (CASE WHEN '' NOT IN ('') THEN REPLACE(CAST('' AS char(10)), '-', '') ELSE REPLACE(CAST(T0.$DocDate$ AS char(10)), '-', '') END) AS $InvoiceDate$, T0.$DocTotal$ AS $NetTotal$, (T0.$DocTotal$ - T0.$PaidToDate$) AS $Balance$, T0.$DiscSum$ AS $TotalDiscount$, T0.$PaidToDate$ AS $PaidAmount$, T0.$CntctCode$ AS $ContactPersonCode$, REPLACE(CAST(T0.$CreateDate$ AS char(10)), '-', '') AS $CreateDate$, REPLACE(CAST(T0.$UpdateDate$ AS char(10)), '-', '') AS $UpdateDate$, T0.$Comments$ AS $Remark$ FROM OINV T0 LEFT OUTER JOIN NNM1 T8 ON T0.$Series$ = T8.$Series$ LEFT OUTER JOIN OCRD T1 ON T1.$CardCode$ = T0.$CardCode$ WHERE T8.$ObjectCode$ = '13' AND T0.CANCELED = 'N' AND T0.$DocStatus$ LIKE '" + dtStatus + "' and T0.$CardCode$ like '" + dtCustomer + "'" + SearchFromDate + " and " + dtpic1 + " and " + dtpic + " ORDER BY T0.$DocEntry$ DESC ";
                Query1 = Query1.Replace("$", "\"");
                _stringBuilder.Append(Query1);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
                sqlDataAccessLayer.DBName = "";
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            // The result uses the same "InvoiceList" key as ScannedInvoiceList, even though this
            // query returns fewer columns.
            return sqlDataAccessLayer.responseData("InvoiceList");
        }


        /// <summary>
        /// Returns header-level detail for the non-cancelled invoice whose DocNum equals
        /// model.InvoiceNo, including currency, tax, discount, payment term and shipping fields.
        /// </summary>
        public ResponseModel GetInvoiceDetails(Invoice model)
        {
            try
            {
                _responseModel = new ResponseModel();
                // An empty InvoiceNo is rewritten on the caller's model object itself. The value
                // is then used in an equality test, so "%" matches only a DocNum literally equal
                // to "%".
                if (model.InvoiceNo == "")
                {
                    model.InvoiceNo = "%";
                }


                // SubTotal is (DocTotal - VatSum) + DiscSum, so a total of 107 with tax 7 and
                // discount 10 gives 110. TaxType is 'Z' for a zero VAT rate, otherwise 'I' or 'E'
                // depending on the price list's IsGrossPrc being 'Y' or 'N', and '' when neither
                // applies. ITotalDiscount sums PriceBefDi * DiscPrcnt / 100 per line, so a price
                // of 50 at 10% adds 5 regardless of quantity.
                string Query1 = "SELECT T0.$DocEntry$, T0.$CardCode$ AS $CustomerCode$, T0.$CardName$ AS $CustomerName$, IFNULL(T6.$U_AllowFOC$, 'No') AS $AllowFOC$, (CASE WHEN T0.$NumAtCard$ NOT IN('') THEN T0.$NumAtCard$ ELSE CONCAT(T8.$SeriesName$, CONCAT('-', T0.$DocNum$)) END) AS $InvoiceNumber$, T0.$DocNum$ AS $InvoiceCode$, T0.$DocStatus$ AS $InvoiceStatus$, TO_VARCHAR(TO_DATE(T0.$DocDate$), 'DD/MM/YYYY') AS $InvoiceDate$, (T0.$DocTotal$) AS $NetTotal$, (T0.$DocTotal$ -T0.$PaidToDate$) AS $BalanceAmount$, T0.$DiscSum$ AS $TotalDiscount$, T0.$PaidToDate$ AS $PaidAmount$, IFNULL(T0.$CntctCode$, 0) AS $ContactPersonCode$, T0.$CreateDate$, T0.$UpdateDate$, T0.$Comments$ AS $Remark$, T0.$DocTotalFC$ AS $FDocTotal$, T0.$VatSumFC$ AS $FTaxAmount$, T0.$PaidToDate$ AS $ReceivedAmount$, (T0.$DocTotal$) AS $Total$, T0.$DocTotalFC$ AS $FTotal$, COALESCE(SUMDISCOUNT.$ITotalDiscount$, 0) AS $ITotalDiscount$, T0.$VatSum$ AS $TaxTotal$, T0.$PaidToDate$ AS $IPaidAmount$, T0.$CreateDate$, T0.$UpdateDate$, T0.$DocCur$ AS $CurrencyCode$, T5.$CurrName$ AS $CurrencyName$, (SELECT TOP 1 $CompnyName$ FROM OADM) AS $CompanyCode$, (T0.$DocTotal$) AS $DocTotal$, T0.$DocRate$, ((T0.$DocTotal$ -T0.$VatSum$) +T0.$DiscSum$) AS $SubTotal$, IFNULL((CASE WHEN T7.$Rate$ = 0.0 THEN 'Z' WHEN(SELECT PLN.$IsGrossPrc$ FROM OPLN PLN WHERE PLN.$ListNum$ = T6.$ListNum$) = 'Y' THEN 'I' WHEN(SELECT PLN.$IsGrossPrc$ FROM OPLN PLN WHERE PLN.$ListNum$ = T6.$ListNum$) = 'N' THEN 'E' END), '') AS $TaxType$, IFNULL(T6.$ECVatGroup$, '') AS $TaxCode$, IFNULL(T7.$Rate$, 0.00) AS $TaxPerc$, T0.$DiscSum$ AS $BillDiscount$, T0.$DiscPrcnt$ as $DiscountPercentage$, IFNULL(CAST(T0.$AtcEntry$ AS nvarchar), 0) AS $AttachmentEntry$, (SELECT PLN.$IsGrossPrc$ FROM OPLN PLN WHERE PLN.$ListNum$ = T6.$ListNum$) AS $isGSTIncl$, T10.$PymntGroup$ AS $PaymentTerm$, T6.$Discount$ , IFNULL(T6.$U_ShowShippingAddress$, 'No') AS $ShowShippingAddress$, IFNULL(T0.$ShipToCode$,'') AS $ShipAddress1$ ,IFNULL(T0.$Address2$, '') AS $ShippingAddress$,IFNULL(T11.$StreetS$, '') AS $ShipStreet$,IFNULL(T11.$StreetNoS$, '') AS $ShipStreetNo$,IFNULL(T11.$BuildingS$, '') AS $ShipBuilding$,IFNULL(T11.$BlockS$, '') AS $ShipBlock$,IFNULL(T11.$CityS$, '') AS $ShipCity$,IFNULL(T11.$ZipCodeS$, '') AS $ShipZipCode$, IFNULL(T11.$CountyS$, '') AS $ShipCounty$,IFNULL(T11.$StateS$, '') AS $ShipState$,IFNULL(T11.$CountryS$, '') AS $ShipCountry$,IFNULL(T11.$Address2S$, '') AS $ShipAddress2$, IFNULL(T11.$Address3S$, '') AS $ShipAddress3$,IFNULL(T11.$GlbLocNumS$, '') AS $ShipGlbLocNum$  , IFNULL(T0.$U_Latitude$,'') as $Latitude$,IFNULL(T0.$U_Longitude$,'') as $Longitude$,IFNULL(T0.$U_CurrentAddress$,'') as $CurrentAddress$, IFNULL(T0.$U_CreatedBy_MobileUser$, '') AS $MobileUser$, CASE WHEN IFNULL(LTRIM(RTRIM(T0.$U_ShipTo$)), '') <> '' THEN T0.$U_ShipTo$ ELSE T0.$Address2$ END AS $ShipTo$, IFNULL(T0.$U_Remark$, '') AS $DeliveryRemark$ , $U_Priority$ AS $Priority$ FROM $OINV$ T0 LEFT OUTER JOIN $OCRN$ T5 ON T0.$DocCur$ = T5.$CurrCode$ LEFT OUTER JOIN OCRD T6 ON T0.$CardCode$ = T6.$CardCode$ LEFT OUTER JOIN OVTG T7 ON T6.$ECVatGroup$ = T7.$Code$ LEFT OUTER JOIN NNM1 T8 ON T0.$Series$ = T8.$Series$ LEFT OUTER JOIN OCTG T10 ON T10.$GroupNum$ = T0.$GroupNum$  LEFT OUTER JOIN INV12 T11 ON T0.$DocEntry$ = T11.$DocEntry$ LEFT JOIN(SELECT T12.$DocEntry$, SUM(T12.$PriceBefDi$ * T12.$DiscPrcnt$ / 100) AS $ITotalDiscount$ FROM INV1 T12 GROUP BY T12.$DocEntry$) SUMDISCOUNT ON T0.$DocEntry$ = SUMDISCOUNT.$DocEntry$ WHERE T0.CANCELED = 'N' AND T0.$DocNum$ = '{0}' ORDER BY T0.$DocNum$ DESC";

                // String.Format fills {0}, which means any literal brace added to the query text
                // must be doubled, or Format throws and the error is only logged.
                Query1 = String.Format(Query1, EscapeSqlLiteral(model.InvoiceNo));
                Query1 = Query1.Replace("$", "\"");
                _stringBuilder.Append(Query1);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            // This method and GetInvoiceByTrackingNum both return under "GetInvoiceDetails", so
            // callers receive the same shape for both lookups. Unlike the list methods, neither
            // sets DBName.
            return sqlDataAccessLayer.responseData("GetInvoiceDetails");
        }

        /// <summary>
        /// Returns the same invoice detail as GetInvoiceDetails but selects by U_TrackingNum, so
        /// every non-cancelled invoice sharing that tracking number is returned, highest DocNum
        /// first.
        /// </summary>
        public ResponseModel GetInvoiceByTrackingNum(Invoice model)
        {
            try
            {
                _responseModel = new ResponseModel();
                // As with InvoiceNo, an empty TrackingNo is replaced by "%" on the caller's model,
                // and the value then goes into an equality test, not a LIKE.
                if (model.TrackingNo == "")
                {
                    model.TrackingNo = "%";
                }


                // The select list matches GetInvoiceDetails column for column, so a column added
                // to one query must also be added to the other to keep the shared
                // "GetInvoiceDetails" result shape the same. Only the WHERE filter on
                // U_TrackingNum differs.
                string Query1 = "SELECT T0.$DocEntry$, T0.$CardCode$ AS $CustomerCode$, T0.$CardName$ AS $CustomerName$, IFNULL(T6.$U_AllowFOC$, 'No') AS $AllowFOC$, (CASE WHEN T0.$NumAtCard$ NOT IN('') THEN T0.$NumAtCard$ ELSE CONCAT(T8.$SeriesName$, CONCAT('-', T0.$DocNum$)) END) AS $InvoiceNumber$, T0.$DocNum$ AS $InvoiceCode$, T0.$DocStatus$ AS $InvoiceStatus$, TO_VARCHAR(TO_DATE(T0.$DocDate$), 'DD/MM/YYYY') AS $InvoiceDate$, (T0.$DocTotal$) AS $NetTotal$, (T0.$DocTotal$ -T0.$PaidToDate$) AS $BalanceAmount$, T0.$DiscSum$ AS $TotalDiscount$, T0.$PaidToDate$ AS $PaidAmount$, IFNULL(T0.$CntctCode$, 0) AS $ContactPersonCode$, T0.$CreateDate$, T0.$UpdateDate$, T0.$Comments$ AS $Remark$, T0.$DocTotalFC$ AS $FDocTotal$, T0.$VatSumFC$ AS $FTaxAmount$, T0.$PaidToDate$ AS $ReceivedAmount$, (T0.$DocTotal$) AS $Total$, T0.$DocTotalFC$ AS $FTotal$, COALESCE(SUMDISCOUNT.$ITotalDiscount$, 0) AS $ITotalDiscount$, T0.$VatSum$ AS $TaxTotal$, T0.$PaidToDate$ AS $IPaidAmount$, T0.$CreateDate$, T0.$UpdateDate$, T0.$DocCur$ AS $CurrencyCode$, T5.$CurrName$ AS $CurrencyName$, (SELECT TOP 1 $CompnyName$ FROM OADM) AS $CompanyCode$, (T0.$DocTotal$) AS $DocTotal$, T0.$DocRate$, ((T0.$DocTotal$ -T0.$VatSum$) +T0.$DiscSum$) AS $SubTotal$, IFNULL((CASE WHEN T7.$Rate$ = 0.0 THEN 'Z' WHEN(SELECT PLN.$IsGrossPrc$ FROM OPLN PLN WHERE PLN.$ListNum$ = T6.$ListNum$) = 'Y' THEN 'I' WHEN(SELECT PLN.$IsGrossPrc$ FROM OPLN PLN WHERE PLN.$ListNum$ = T6.$ListNum$) = 'N' THEN 'E' END), '') AS $TaxType$, IFNULL(T6.$ECVatGroup$, '') AS $TaxCode$, IFNULL(T7.$Rate$, 0.00) AS $TaxPerc$, T0.$DiscSum$ AS $BillDiscount$, T0.$DiscPrcnt$ as $DiscountPercentage$, IFNULL(CAST(T0.$AtcEntry$ AS nvarchar), 0) AS $AttachmentEntry$, (SELECT PLN.$IsGrossPrc$ FROM OPLN PLN WHERE PLN.$ListNum$ = T6.$ListNum$) AS $isGSTIncl$, T10.$PymntGroup$ AS $PaymentTerm$, T6.$Discount$ , IFNULL(T6.$U_ShowShippingAddress$, 'No') AS $ShowShippingAddress$, IFNULL(T0.$ShipToCode$,'') AS $ShipAddress1$ ,IFNULL(T0.$Address2$, '') AS $ShippingAddress$,IFNULL(T11.$StreetS$, '') AS $ShipStreet$,IFNULL(T11.$StreetNoS$, '') AS $ShipStreetNo$,IFNULL(T11.$BuildingS$, '') AS $ShipBuilding$,IFNULL(T11.$BlockS$, '') AS $ShipBlock$,IFNULL(T11.$CityS$, '') AS $ShipCity$,IFNULL(T11.$ZipCodeS$, '') AS $ShipZipCode$, IFNULL(T11.$CountyS$, '') AS $ShipCounty$,IFNULL(T11.$StateS$, '') AS $ShipState$,IFNULL(T11.$CountryS$, '') AS $ShipCountry$,IFNULL(T11.$Address2S$, '') AS $ShipAddress2$, IFNULL(T11.$Address3S$, '') AS $ShipAddress3$,IFNULL(T11.$GlbLocNumS$, '') AS $ShipGlbLocNum$  , IFNULL(T0.$U_Latitude$,'') as $Latitude$,IFNULL(T0.$U_Longitude$,'') as $Longitude$,IFNULL(T0.$U_CurrentAddress$,'') as $CurrentAddress$, IFNULL(T0.$U_CreatedBy_MobileUser$, '') AS $MobileUser$, CASE WHEN IFNULL(LTRIM(RTRIM(T0.$U_ShipTo$)), '') <> '' THEN T0.$U_ShipTo$ ELSE T0.$Address2$ END AS $ShipTo$, IFNULL(T0.$U_Remark$, '') AS $DeliveryRemark$, $U_Priority$ AS $Priority$ FROM $OINV$ T0 LEFT OUTER JOIN $OCRN$ T5 ON T0.$DocCur$ = T5.$CurrCode$ LEFT OUTER JOIN OCRD T6 ON T0.$CardCode$ = T6.$CardCode$ LEFT OUTER JOIN OVTG T7 ON T6.$ECVatGroup$ = T7.$Code$ LEFT OUTER JOIN NNM1 T8 ON T0.$Series$ = T8.$Series$ LEFT OUTER JOIN OCTG T10 ON T10.$GroupNum$ = T0.$GroupNum$  LEFT OUTER JOIN INV12 T11 ON T0.$DocEntry$ = T11.$DocEntry$ LEFT JOIN(SELECT T12.$DocEntry$, SUM(T12.$PriceBefDi$ * T12.$DiscPrcnt$ / 100) AS $ITotalDiscount$ FROM INV1 T12 GROUP BY T12.$DocEntry$) SUMDISCOUNT ON T0.$DocEntry$ = SUMDISCOUNT.$DocEntry$ WHERE T0.CANCELED = 'N' AND T0.$U_TrackingNum$ = '{0}' ORDER BY T0.$DocNum$ DESC";

                Query1 = String.Format(Query1, EscapeSqlLiteral(model.TrackingNo));
                Query1 = Query1.Replace("$", "\"");
                _stringBuilder.Append(Query1);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            // The key is the same as in GetInvoiceDetails, so this response is built exactly like
            // a DocNum lookup.
            return sqlDataAccessLayer.responseData("GetInvoiceDetails");
        }

    }
}
