/*
 * Builds SQL text for employee and customer login, a single item lookup, warehouse item lists and
 * customer item counts, hands it to a SqlConnectionData instance and returns what its responseData
 * call gives back under a per-method tag. Each query method appends its SELECT to the shared
 * _stringBuilder, creates a fresh SqlConnectionData, gives it and the public Query property the
 * builder's full text, then calls responseData outside its try block. Most request values enter
 * the SQL through EscapeSqlLiteral inside single quotes; item group codes are instead filtered to
 * digits and commas. Login, BPLogin and Product return the existing _responseModel with StatusCode
 * 2 when their input is null. write_log appends timestamped lines to a text file under
 * C:\logfiles, and FillEach loads several SELECTs over the ODBC connection con_staging into one
 * DataSet.
 */
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.SqlConnections;
using SAPbobsCOM;
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        private Company oCompany;
               
        /// <summary>
        /// Holds the same text handed to the data layer by the most recent query method, which is
        /// the builder's whole contents at that moment.
        /// </summary>
        public string Query { get; private set; }
        /// <summary>
        /// Accumulates query text and is emptied only in the constructor, so each query method
        /// sends everything appended on this instance so far, not just its own SELECT.
        /// </summary>
        private StringBuilder _stringBuilder;
        /// <summary>
        /// Returned as is when a required input is null; the query methods replace it with a new
        /// instance, but they return the data layer's result rather than this object.
        /// </summary>
        private ResponseModel _responseModel;
        /// <summary>
        /// Replaced by a new instance in each query method before responseData is called; if
        /// building the query throws first, responseData runs on the previous instance with its
        /// previous Query.
        /// </summary>
        private SqlConnectionData sqlDataAccessLayer;
        private SqlCon sqlcon;
        /// <summary>
        /// Connection that FillEach runs its queries on; nothing in this class opens or assigns it,
        /// so it must be set before FillEach is called.
        /// </summary>
        public OdbcConnection con_staging;
        public OdbcDataAdapter sqlDataAdapter;
        public DataSet dataset, dataset_Single;
        public DataTable datatable, datatable1, datatable2, datatable3;
        /// <summary>
        /// dt_time is the date folder and file stem fixed by the first write_log call; chatlog is
        /// the full log file path built from it.
        /// </summary>
        private string dt_time, chatlog;
        private FileStream fs;
        private StreamWriter objWriter;
        /// <summary>
        /// Creates the data-layer helpers and leaves the logging state empty, so that the first
        /// write_log call chooses the log file name.
        /// </summary>
        internal BusinessLogic()
        {
            _responseModel = new ResponseModel();
            _stringBuilder = new StringBuilder();
            sqlDataAccessLayer = new SqlConnectionData();
            sqlcon = new SqlCon();
            _stringBuilder.Clear();
            dt_time = "";
            chatlog = "";
            fs = null;
            objWriter = null;
        }

        /// <summary>
        /// Appends one entry to this instance's log file: the status prefixed with the current time
        /// when status is non-empty, then a line holding a single space. The file name is fixed on
        /// the first call, so later calls on the same instance write to the same file. The writer
        /// is opened in append mode and closed on every call, and any exception is swallowed, so a
        /// logging failure never reaches the caller.
        /// </summary>
        public void write_log(string status)
        {
            try
            {
                // Computed once per instance: a first call at 13:05:22 gives today's date in
                // yyyyMMdd form, a backslash, then Log_13_05_22, which later becomes a subfolder
                // and file stem.
                if (dt_time == "")
                {
                    dt_time = DateTime.Today.ToString("yyyyMMdd") + "\\" + "Log_" + DateTime.Now.ToString("HH_mm_ss");
                }
                // The dated folder has to exist before a file can be created in it; Create runs
                // only when the folder is missing.
                DirectoryInfo objDir = new DirectoryInfo("C:\\logfiles\\StagingToSAP_" + DateTime.Today.ToString("yyyyMMdd"));
                if (!(objDir.Exists))
                {
                    objDir.Create();
                }
                // For the example above this is C:\logfiles\StagingToSAP_ followed by the date
                // folder, then \Log_13_05_22.txt.
                chatlog = "C:\\logfiles\\StagingToSAP_" + dt_time + ".txt";
                // Creates the empty file when it is absent and closes the handle at once, so the
                // writer below can open the file.
                if (!(File.Exists(chatlog)))
                {
                    fs = new FileStream(chatlog, FileMode.Create, FileAccess.Write);
                    fs.Close();
                }
                objWriter = new StreamWriter(chatlog, true);
                if (status != "")
                {
                    objWriter.WriteLine(System.DateTime.Now.ToString() + " : " + status);
                }
                // Written even when status is empty, so write_log("") adds only a separator line.
                objWriter.WriteLine(" ");
                objWriter.Close();
            }
            catch (Exception)
            {
            }

        }


        //LogingIn method
        public ResponseModel Login(Login model)
        {
            // A null model returns the instance's existing _responseModel with StatusCode 2, and
            // no query is built or run.
            if (model == null)
            {
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = "Data Is Not Present";
                return _responseModel;
            }

            try
            {
                _responseModel = new ResponseModel();
                model.Username = model.Username;
                model.Password = model.Password;
                String codes = "";

                // Looks for an active employee row whose firstName equals the username ignoring
                // case and whose pager column, read as '' when null, equals the password exactly;
                // zero rows means no match. Company name, address and short code come from the
                // first company row, and LocationAuthorization and Warehouse are looked up by
                // USER_CODE equal to the username, with Warehouse taken from the user's defaults
                // group. AllowNegativeStock maps BlockZeroQ 'Y' to 'No', 'N' to 'Yes' and anything
                // else to 'No'. DeviceId is echoed back as a constant column, and the blank
                // columns keep the result shape fixed.
                codes = @"SELECT IFNULL(T0.""firstName"", '') AS ""UserName"", IFNULL(T0.""middleName"", '') AS ""UserMiddleName"", 
                                IFNULL(T0.""jobTitle"", '') AS ""RoleName"", IFNULL(T0.""userId"", 0) AS ""UserID"", (SELECT TOP 1 T0.""CompnyName"" FROM OADM T0) 
                AS ""CompanyCode"", (SELECT TOP 1 T0.""CompnyName"" FROM OADM T0) AS ""CompanyName"", (SELECT TOP 1 T0.""CompnyAddr"" FROM OADM T0) AS ""Address1"", '' AS ""Address2"", 
                (SELECT TOP 1 ""U_ShortCode"" FROM OADM)  AS ""ShortCode"",
                (SELECT IFNULL(T0.""U_Invent"", 'N') FROM OUSR T0 WHERE T0.""USER_CODE"" = '" + EscapeSqlLiteral(model.Username) + @"') AS ""LocationAuthorization"",
                (SELECT IFNULL(T5.""U_ShowModulePermission"", 'False') AS ""AdminPermission"" FROM OUSR T5 WHERE T5.""USERID"" = T0.""userId"") AS ""AdminPermission"",

                '' AS ""InvoiceDefaultUOM"",
                '' AS ""SalesOrderDefaultUOM"", 
                '' AS ""SalesRetunDefaultUOM"", 
                '' AS ""ShowlastSalesPrice"", 
                '' AS ""InvoiceListShowBalance"", 
                '' AS ""HaveSettlementByDate"",
                '' AS ""SalesmanWiseShowCustomer"",
                (CASE WHEN (SELECT TOP 1 T0.""BlockZeroQ"" FROM OADM T0) = 'Y' THEN 'No' WHEN (SELECT TOP 1 T0.""BlockZeroQ"" FROM OADM T0) = 'N'
                THEN 'Yes' ELSE 'No' END) AS ""AllowNegativeStock"", (SELECT OU2.""Warehouse"" FROM OUSR OU1 LEFT OUTER JOIN OUDG OU2 ON OU1.""DfltsGroup"" = OU2.""Code"" WHERE OU1.""USER_CODE"" = '" + EscapeSqlLiteral(model.Username) + @"') AS ""Warehouse"", 
                 '' AS ""PayNow"", 
                '' AS ""Bank"", '' AS ""Cheque"", IFNULL(T2.""SlpName"", '') AS ""SlpName"", IFNULL(T2.""Mobil"", '') AS ""Mobile"", 
                IFNULL(T2.""Email"", '') AS ""Email"", IFNULL(T2.""Telephone"", '') AS ""Telephone"",  '" + EscapeSqlLiteral(model.DeviceId) + @"' as ""DeviceId"" FROM OHEM T0 LEFT OUTER JOIN OCRD T1 ON T1.""CardCode"" = T0.""BPLink"" LEFT JOIN OSLP T2 ON T0.""salesPrson"" = T2.""SlpCode"" 
                WHERE T0.""Active"" = 'Y' AND UPPER(T0.""firstName"") = UPPER('" + EscapeSqlLiteral(model.Username) + "') AND IFNULL(T0.\"pager\", '') = '" + EscapeSqlLiteral(model.Password) + "'";

                _stringBuilder.Append(codes);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                LogTracker.ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }


            // Sits outside the try block, so it is reached even after an exception has been
            // logged; 'Login' is the tag passed to responseData.
            return sqlDataAccessLayer.responseData("Login");
        }

        public ResponseModel BPLogin(Login model)
        {
            if (model == null)
            {
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = "Data Is Not Present";
                return _responseModel;
            }

            try
            {
                _responseModel = new ResponseModel();
                model.Username = model.Username;
                model.Password = model.Password;
                String codes = "";
                // Writes '@' where double quotes belong so the identifiers fit in a verbatim
                // string; the Replace below turns them back. Matches a non-frozen customer record
                // (CardType 'C') whose CardCode and Password both equal the input exactly.
                // BPTaxType is 'Z' when the tax rate is 0, otherwise 'I' or 'E' from the price
                // list's IsGrossPrc 'Y' or 'N', else ''. Company, default warehouse and logo
                // fields come from the first rows of their tables.
                codes = @" SELECT COALESCE(T0.@CardCode@, '') AS @BPCode@, COALESCE(T0.@CardName@, '') AS @BPName@, COALESCE(T0.@CardType@, '') AS @BPCardType@, COALESCE(T0.@GroupCode@, 0) AS @BPGroupCode@, 
           COALESCE(T0.@Cellular@, '') AS @BPPhoneNo@, COALESCE(T0.@ShipType@, 0) AS @BPShipType@, COALESCE(T0.@Currency@, '') AS @BPCurrency@, COALESCE(T0.@E_Mail@, '') AS @BPEMail@, 
           COALESCE(CASE WHEN TG.@Rate@ = 0.0 THEN 'Z' WHEN PLN.@IsGrossPrc@ = 'Y' THEN 'I' WHEN PLN.@IsGrossPrc@ = 'N' THEN 'E' END, '') AS @BPTaxType@, COALESCE(TG.@Name@, '') AS @TaxName@, 
           COALESCE(T0.@ECVatGroup@, '') AS @TaxCode@, COALESCE(TG.@Rate@, 0.0) AS @TaxPercentage@, COALESCE(T10.@PymntGroup@, '') AS @BPPaymentTerm@, COALESCE(T0.@Balance@, 0) AS @BPAccountBalance@, 
           COALESCE(T1.@AbsEntry@, '0') AS @AttachmentEntry@, COALESCE(T1.@FileName@, '') AS @AttachmentFileName@, (SELECT TOP 1 T0.@CompnyName@ FROM @OADM@ T0) AS @CompanyCode@, 
           COALESCE(T0.@Phone1@, '') AS @Phone1@, COALESCE(T0.@Phone2@, '') AS @Phone2@, (SELECT TOP 1 T0.@TaxIdNum@ FROM @OADM@ T0) AS @CompanyTaxId@, (SELECT TOP 1 T0.@TaxIdNum2@ FROM @OADM@ T0) AS @CompanyTaxId2@,(SELECT TOP 1 T0.@TaxIdNum3@ FROM @OADM@ T0) AS @CompanyTaxId3@,
           (SELECT TOP 1 T0.@CompnyName@ FROM @OADM@ T0) AS @CompanyName@,   (SELECT TOP 1 @CompnyAddr@ FROM @OADM@) AS @CompanyAddress1@, '' AS @CompanyAddress2@, 
    (SELECT TOP 1 T1.@WhsName@ FROM @OADM@ T2 LEFT JOIN @OWHS@ T1 ON T2.@DftResWhs@ = T1.@WhsCode@) AS @Warehouse@,
    (SELECT TOP 1 T1.@WhsCode@ FROM @OADM@ T2 LEFT JOIN @OWHS@ T1 ON T2.@DftResWhs@ = T1.@WhsCode@) AS @WarehouseCode@,
    COALESCE((SELECT TOP 1 @LogoFile@ FROM @OADP@), '') AS @LogoFile@, 
    COALESCE((SELECT TOP 1 @LogoImage@ FROM @OADP@), '') AS @LogoImage@
    FROM @OCRD@ AS T0 
    LEFT JOIN @OCTG@ AS T10 ON T10.@GroupNum@ = T0.@GroupNum@ 
    LEFT JOIN @OVTG@ AS TG ON TG.@Code@ = T0.@ECVatGroup@ 
    LEFT JOIN @OPLN@ AS PLN ON PLN.@ListNum@ = T0.@ListNum@ 
    LEFT JOIN @ATC1@ AS T1 ON T1.@AbsEntry@ = T0.@AtcEntry@ 
    WHERE T0.@CardType@ = 'C' AND T0.@frozenFor@ = 'N' AND T0.@Password@ =  '" + EscapeSqlLiteral(model.Password) + @"' AND T0.@CardCode@ =  '" + EscapeSqlLiteral(model.Username) + "'";
                // Runs on the finished string, including the inserted username and password, so
                // any '@' in those values also becomes a double quote.
                codes = codes.Replace("@", "\"");
                _stringBuilder.Append(codes);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                LogTracker.ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }


            return sqlDataAccessLayer.responseData("BPLogin");
        }

        public ResponseModel Product(Product prod)
        {
            if (prod == null)
            {
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = "Data Is Not Present";
                return _responseModel;
            }
            // The query built here returns one row for each combination of the item's warehouse,
            // batch and price rows that pass the filter: price list '2', warehouse 'HO', and that
            // warehouse not inactive. Because these conditions test joined columns, an item with
            // no such price or warehouse row yields no rows at all, despite the LEFT JOINs.
            try
            {
                _responseModel = new ResponseModel();
                prod.ProductCode = prod.ProductCode;
                string codes = "";
                DataTable SelOrderItemsLineDT = null;
                // CartonPrice and PiecePrice take the item's price for the unit named 'Carton' or
                // 'Piece', falling back to 0.00, and the piece AltQty falls back to 1. StockInHand
                // is OnHand minus IsCommited, so 50 on hand with 12 committed gives 38. CreateDate
                // and ModifyDate turn 'YYYY-MM-DD' text into 'YYYYMMDD', and missing batch expiry
                // or manufacture dates fall back to the current date. ImageURL joins the first
                // BitmapPath with PicturName only when a picture name is set. ManageBatchOrSerial
                // is 'Yes' when either the batch or the serial flag is 'Y'.
                _stringBuilder.Append(@"SELECT T0.""ItemCode"" as ProductCode, T0.""ItemName"" as ProductName,T0.""CardCode"" as CompanyName , T0.""Location"" as LocationName, T0.""SuppCatNum"" as SupplierCategoryNumber, T6.""UomCode"", T0.""InvntryUom"" as UoMName, IFNULL((Select U3.""Price"" from OUOM U0 LEFT JOIN OUGP U1 ON U0.""UomEntry"" = U1.""BaseUom"" LEFT JOIN UGP1 U2 ON U0.""UomEntry"" = U2.""UomEntry"" LEFT JOIN ITM9 U3 ON U3.""UomEntry"" = U0.""UomEntry"" Where U0.""UomName"" = 'Carton' and U3.""ItemCode"" = T0.""ItemCode""),0.00) as CartonPrice, IFNULL((Select U3.""Price"" from OUOM U0 LEFT JOIN OUGP U1 ON U0.""UomEntry"" = U1.""BaseUom"" LEFT JOIN UGP1 U2 ON U0.""UomEntry"" = U2.""UomEntry"" LEFT JOIN ITM9 U3 ON U3.""UomEntry"" = U0.""UomEntry"" Where U0.""UomName"" = 'Piece' and U3.""ItemCode"" = T0.""ItemCode""),0.00) as PiecePrice, IFNULL((Select ""AltQty"" from OUOM U0 LEFT JOIN OUGP U1 ON U0.""UomEntry"" = U1.""BaseUom"" LEFT JOIN UGP1 U2 ON U0.""UomEntry"" = U2.""UomEntry"" LEFT JOIN ITM9 U3 ON U3.""UomEntry"" = U0.""UomEntry"" Where U0.""UomName"" = 'Piece' and U3.""ItemCode"" = T0.""ItemCode""),1) as PcsPerCarton, IFNULL(T1.""AvgPrice"",0.00) as AveragePrice, IFNULL(T3.""Price"",0.00) as Price, IFNULL((Case when T0.""VatGourpSa"" = 'IN' then 'I' when T0.""VatGourpSa"" = 'EX' then 'E' when T0.""VatGourpSa"" = 'ZR' then 'Z' end),'') as TaxType, (Case when  IFNULL(T0.""VatGourpSa"",'') = '' then 'N' else 'Y' end) as havTax, T0.""VatGourpSa"" as TaxCode, IFNULL(T5.""Rate"",0.00) as TaxRate, T0.""InvntryUom"" as UoMName,T0.""NumInSale"" as PcsPerCarton, T0.""CodeBars"" as BarCode, T0.""frozenFor"" as IsActive, T0.""UserSign"" as CreateUser, REPLACE(CAST(T0.""CreateDate"" AS char(10)), '-', '') as CreateDate, REPLACE(CAST(T0.""UpdateDate"" AS char(10)), '-', '') as ModifyDate, T0.""ValidComm"" as Remarks, T1.""WhsCode"" as Warehouse, (T1.""OnHand"" - T1.""IsCommited"") as StockInHand, T1.""AvgPrice"" as AveragePrice,(case when T0.""ManBtchNum"" = 'Y' then 'Yes' when T0.""ManSerNum"" = 'Y' then 'Yes' else 'None' end) ManageBatchOrSerial,T0.""ManBtchNum"" as ManageBatchNumber, T0.""ManSerNum"" as ManageSerialNumber,T2.""DistNumber"" as BatchNumber, REPLACE(TO_VARCHAR(IFNULL(T2.""ExpDate"", CURRENT_DATE), 'DD/MM/YYYY'), '-', '')  as ExpiryDate, REPLACE(TO_VARCHAR(IFNULL(T2.""MnfDate"", CURRENT_DATE), 'DD/MM/YYYY'), '-', '') as ManufactureDate, (Case when IFNULL(T0.""PicturName"",'') NOT IN ('') then Concat((Select top 1 ""BitmapPath"" from OADP),""PicturName"") else '' end) as ImageURL, IFNULL(T0.""U_MinimumSellingPrice"", 0) as MinimumSellingPrice FROM OITM T0 Left JOIN OITW T1 ON T0.""ItemCode"" = T1.""ItemCode"" Left JOIN OBTN T2 ON T0.""ItemCode"" = T2.""ItemCode"" LEFT JOIN ITM1 T3 ON T3.""ItemCode"" = T0.""ItemCode"" LEFT JOIN OPLN T4 ON T3.""PriceList"" = T4.""ListNum"" LEFT JOIN OVTG T5 ON T5.""Code"" = T0.""VatGourpSa"" LEFT JOIN OUOM T6 ON T6.""UomName"" = T0.""InvntryUom"" LEFT JOIN OWHS T7 ON T7.""WhsCode"" = T1.""WhsCode""  WHERE T0.""ItemCode"" = '" + EscapeSqlLiteral(prod.ProductCode) + @"' and T3.""PriceList"" = '2' and T7.""Inactive"" = 'N' and T7.""WhsCode"" = 'HO' ");
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                LogTracker.ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("Product");
        }
        public ResponseModel ProductList(StockSummaryRequest model)
        {
            try
            {
                _responseModel = new ResponseModel();
                String codes = "";
                string whsCode = model.WarehouseCode;

                string addItmsGrpCod = string.Empty;
                // An ItemGroupCode of 'All' or '' means no group filter; a null value passes this
                // test but becomes '' below, so it adds no filter either.
                if (model.ItemGroupCode != "All" && model.ItemGroupCode != "")
                {
                    // Keeps only digits and commas so that the list can stand unquoted inside IN.
                    // For example, '10, 12a' becomes '10,12' and adds a condition ItmsGrpCod IN
                    // (10,12), while input with no digits or commas adds nothing.
                    string groupCodes = new string((model.ItemGroupCode ?? "").Where(c => char.IsDigit(c) || c == ',').ToArray());
                    addItmsGrpCod = groupCodes == "" ? "" : @" and T0.""ItmsGrpCod"" IN (" + groupCodes + ")";
                }
                // Unlike Product, no batch table is joined, so the batch and date columns are ''
                // and the carton and piece columns are 0. The unit is matched by UomCode against
                // the item's SalUnitMsr, and the warehouse comes from the request. Rows still need
                // price list '2' and an active warehouse.
                _stringBuilder.Append(@"SELECT T0.""ItemCode"" AS ""ProductCode"", T0.""ItemName"" AS ""ProductName"", (SELECT TOP 1 ""CompnyName"" FROM OADM) AS ""CompanyName"", T0.""Location"" AS ""LocationName"", T0.""SuppCatNum"" AS ""SupplierCategoryNumber"", T6.""UomCode"", T6.""UomName"" AS ""UoMName"", 0 AS ""CartonPrice"", 0 AS ""PiecePrice"", 0 AS ""PcsPerCarton"", IFNULL(T1.""AvgPrice"", 0.00) AS ""AveragePrice"", IFNULL(T3.""Price"", 0.00) AS ""Price"", IFNULL((CASE WHEN T0.""VatGourpSa"" = 'IN' THEN 'I' WHEN T0.""VatGourpSa"" = 'EX' THEN 'E' WHEN T0.""VatGourpSa"" = 'ZR' THEN 'Z' END), '') AS ""TaxType"", (CASE WHEN IFNULL(T0.""VatGourpSa"", '') = '' THEN 'N' ELSE 'Y' END) AS ""havTax"", T0.""VatGourpSa"" AS ""TaxCode"", IFNULL(T5.""Rate"", 0.00) AS ""TaxRate"", T0.""InvntryUom"" AS ""InvntryUom"", T0.""NumInSale"" AS ""PcsPerCarton"", T0.""CodeBars"" AS ""BarCode"", T0.""frozenFor"" AS ""IsActive"", T0.""UserSign"" AS ""CreateUser"", REPLACE(CAST(T0.""CreateDate"" AS char(10)), '-', '') AS ""CreateDate"", REPLACE(CAST(T0.""UpdateDate"" AS char(10)), '-', '') AS ""ModifyDate"", T0.""ValidComm"" AS ""Remarks"", T1.""WhsCode"" AS ""Warehouse"", (T1.""OnHand"" - T1.""IsCommited"") AS ""StockInHand"", T1.""AvgPrice"" AS ""AveragePrice"", (CASE WHEN T0.""ManBtchNum"" = 'Y' THEN 'Yes' WHEN T0.""ManSerNum"" = 'Y' THEN 'Yes' ELSE 'None' END) AS ""ManageBatchOrSerial"", T0.""ManBtchNum"" AS ""ManageBatchNumber"", T0.""ManSerNum"" AS ""ManageSerialNumber"", '' AS ""BatchNumber"", '' AS ""ExpiryDate"", '' AS ""ManufactureDate"", (CASE WHEN IFNULL(T0.""PicturName"", '') NOT IN ('') THEN Concat((SELECT TOP 1 ""BitmapPath"" FROM OADP), ""PicturName"") ELSE '' END) AS ""ImageURL"", IFNULL(T0.""U_MinimumSellingPrice"", 0) AS ""MinimumSellingPrice"" FROM OITM T0 LEFT OUTER JOIN OITW T1 ON T0.""ItemCode"" = T1.""ItemCode"" LEFT OUTER JOIN ITM1 T3 ON T3.""ItemCode"" = T0.""ItemCode"" LEFT OUTER JOIN OPLN T4 ON T3.""PriceList"" = T4.""ListNum"" LEFT OUTER JOIN OVTG T5 ON T5.""Code"" = T0.""VatGourpSa"" LEFT OUTER JOIN OUOM T6 ON T6.""UomCode"" = T0.""SalUnitMsr"" LEFT OUTER JOIN OWHS T7 ON T7.""WhsCode"" = T1.""WhsCode"" WHERE T3.""PriceList"" = '2' AND T7.""Inactive"" = 'N' AND T7.""WhsCode"" = '" + EscapeSqlLiteral(whsCode) + @"' " + addItmsGrpCod + @"");
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                LogTracker.ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }


            return sqlDataAccessLayer.responseData("ProductList");
        }
        public ResponseModel ProductListForTransfer(StockSummaryRequest model)
        {
            try
            {
                _responseModel = new ResponseModel();
                String codes = "";
                string whsCode = model.WarehouseCode;
                string addItmsGrpCod = string.Empty;
                // Returns the same columns as ProductList but applies no item group filter, so
                // addItmsGrpCod stays empty; the unit is joined by UomName against InvntryUom.
                string strData = @"SELECT T0.""ItemCode"" AS ""ProductCode"", T0.""ItemName"" AS ""ProductName"", (SELECT TOP 1 ""CompnyName"" FROM OADM) AS ""CompanyName"", T0.""Location"" AS ""LocationName"", T0.""SuppCatNum"" AS ""SupplierCategoryNumber"", T6.""UomCode"", T0.""InvntryUom"" AS ""UoMName"", 0 AS ""CartonPrice"", 0 AS ""PiecePrice"", 0 AS ""PcsPerCarton"", IFNULL(T1.""AvgPrice"", 0.00) AS ""AveragePrice"", IFNULL(T3.""Price"", 0.00) AS ""Price"", IFNULL((CASE WHEN T0.""VatGourpSa"" = 'IN' THEN 'I' WHEN T0.""VatGourpSa"" = 'EX' THEN 'E' WHEN T0.""VatGourpSa"" = 'ZR' THEN 'Z' END), '') AS ""TaxType"", (CASE WHEN IFNULL(T0.""VatGourpSa"", '') = '' THEN 'N' ELSE 'Y' END) AS ""havTax"", T0.""VatGourpSa"" AS ""TaxCode"", IFNULL(T5.""Rate"", 0.00) AS ""TaxRate"", T0.""InvntryUom"" AS ""UoMName"", T0.""NumInSale"" AS ""PcsPerCarton"", T0.""CodeBars"" AS ""BarCode"", T0.""frozenFor"" AS ""IsActive"", T0.""UserSign"" AS ""CreateUser"", REPLACE(CAST(T0.""CreateDate"" AS char(10)), '-', '') AS ""CreateDate"", REPLACE(CAST(T0.""UpdateDate"" AS char(10)), '-', '') AS ""ModifyDate"", T0.""ValidComm"" AS ""Remarks"", T1.""WhsCode"" AS ""Warehouse"", (T1.""OnHand"" - T1.""IsCommited"") AS ""StockInHand"", T1.""AvgPrice"" AS ""AveragePrice"", (CASE WHEN T0.""ManBtchNum"" = 'Y' THEN 'Yes' WHEN T0.""ManSerNum"" = 'Y' THEN 'Yes' ELSE 'None' END) AS ""ManageBatchOrSerial"", T0.""ManBtchNum"" AS ""ManageBatchNumber"", T0.""ManSerNum"" AS ""ManageSerialNumber"", '' AS ""BatchNumber"", '' AS ""ExpiryDate"", '' AS ""ManufactureDate"", (CASE WHEN IFNULL(T0.""PicturName"", '') NOT IN ('') THEN Concat((SELECT TOP 1 ""BitmapPath"" FROM OADP), ""PicturName"") ELSE '' END) AS ""ImageURL"", IFNULL(T0.""U_MinimumSellingPrice"", 0) AS ""MinimumSellingPrice"" FROM OITM T0 LEFT OUTER JOIN OITW T1 ON T0.""ItemCode"" = T1.""ItemCode"" LEFT OUTER JOIN ITM1 T3 ON T3.""ItemCode"" = T0.""ItemCode"" LEFT OUTER JOIN OPLN T4 ON T3.""PriceList"" = T4.""ListNum"" LEFT OUTER JOIN OVTG T5 ON T5.""Code"" = T0.""VatGourpSa"" LEFT OUTER JOIN OUOM T6 ON T6.""UomName"" = T0.""InvntryUom"" LEFT OUTER JOIN OWHS T7 ON T7.""WhsCode"" = T1.""WhsCode"" WHERE T3.""PriceList"" = '2' AND T7.""Inactive"" = 'N'  AND T7.""WhsCode"" = '" + EscapeSqlLiteral(whsCode) + "'";

                _stringBuilder.Append(strData);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                LogTracker.ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            // Passes the tag 'Product', the same tag as Product, not this method's own name.
            return sqlDataAccessLayer.responseData("Product");
        }
        public ResponseModel CustomerProductList(Product Prod)
        {
            try
            {
                _responseModel = new ResponseModel();
                String codes = "";
                // Echoes the request values back as constant columns and adds the number of OSCN
                // rows for the CardCode. With COUNT and no GROUP BY, the result is exactly one
                // row, with Count 0 when nothing matches.
                codes = @"SELECT  '" + EscapeSqlLiteral(Prod.ProductCode) + @"' AS @ItemCode@,  '" + EscapeSqlLiteral(Prod.ProductName) + @"' AS @ItemName@, '" + EscapeSqlLiteral(Prod.CardCode) + @"' AS @CardCode@, '" + EscapeSqlLiteral(Prod.User) + @"' AS @User1@, '" + EscapeSqlLiteral(Prod.ItemGroupCode) + @"' AS @ItemGroupCode@, COUNT(*) AS @Count@ FROM OSCN WHERE @CardCode@ = '" + EscapeSqlLiteral(Prod.CardCode) + "'";
                codes = codes.Replace("@", "\"");
                // Logs the full query text, including the inserted values, through LogTracker
                // before it runs.
                LogTracker.ErrorLog.WriteLog("CustomerProductList, Query :" + codes);
                _stringBuilder.Append(codes);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                LogTracker.ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }

            return sqlDataAccessLayer.responseData("CustomerProductList");
        }
        public ResponseModel CustomerProductListHistory(Product Prod)
        {
            try
            {
                _responseModel = new ResponseModel();
                String codes = "";
                // Builds the same query as CustomerProductList; only the log label and the
                // responseData tag differ.
                codes = @"SELECT  '" + EscapeSqlLiteral(Prod.ProductCode) + @"' AS @ItemCode@,  '" + EscapeSqlLiteral(Prod.ProductName) + @"' AS @ItemName@, '" + EscapeSqlLiteral(Prod.CardCode) + @"' AS @CardCode@, '" + EscapeSqlLiteral(Prod.User) + @"' AS @User1@, '" + EscapeSqlLiteral(Prod.ItemGroupCode) + @"' AS @ItemGroupCode@, COUNT(*) AS @Count@ FROM OSCN WHERE @CardCode@ = '" + EscapeSqlLiteral(Prod.CardCode) + "'";
                codes = codes.Replace("@", "\"");
                LogTracker.ErrorLog.WriteLog("CustomerProductListHistory, Query :" + codes);
                _stringBuilder.Append(codes);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                LogTracker.ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }

            return sqlDataAccessLayer.responseData("CustomerProductListHistory");
        }
        public ResponseModel BPCustomerProductList(Product Prod)
        {
            try
            {
                _responseModel = new ResponseModel();
                String codes = "";
                // Extends the CustomerProductList query with WhsCode as an extra leading column.
                codes = @"SELECT '" + EscapeSqlLiteral(Prod.WhsCode) + @"' AS @WhsCode@, '" + EscapeSqlLiteral(Prod.ProductCode) + @"' AS @ItemCode@,  '" + EscapeSqlLiteral(Prod.ProductName) + @"' AS @ItemName@, '" + EscapeSqlLiteral(Prod.CardCode) + @"' AS @CardCode@, '" + EscapeSqlLiteral(Prod.User) + @"' AS @User1@, '" + EscapeSqlLiteral(Prod.ItemGroupCode) + @"' AS @ItemGroupCode@, COUNT(*) AS @Count@ FROM OSCN WHERE @CardCode@ = '" + EscapeSqlLiteral(Prod.CardCode) + "'";
                codes = codes.Replace("@", "\"");
                // Logs under the 'CustomerProductList' label, so entries from this method and
                // CustomerProductList share a prefix.
                LogTracker.ErrorLog.WriteLog("CustomerProductList, Query :" + codes);
                _stringBuilder.Append(codes);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                LogTracker.ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }

            return sqlDataAccessLayer.responseData("BPCustomerProductList");
        }

        /// <summary>
        /// Fills a DataSet from single SELECTs on con_staging, a table each in their order (Tables[0], Tables[1], ...)
        /// </summary>
        private DataSet FillEach(params string[] queries)
        {
            // Each table is named from the table count before its fill, giving Table0, Table1 and
            // so on in query order; an empty queries array returns an empty DataSet.
            DataSet filled = new DataSet();
            foreach (string query in queries)
            {
                // Reassigns the public sqlDataAdapter field, which ends up holding the adapter of
                // the last query. Fill opens con_staging if it is closed and closes it again
                // afterwards, and leaves an already open connection open.
                sqlDataAdapter = new OdbcDataAdapter(query, con_staging);
                sqlDataAdapter.Fill(filled, "Table" + filled.Tables.Count);
            }
            return filled;
        }



    }
}
