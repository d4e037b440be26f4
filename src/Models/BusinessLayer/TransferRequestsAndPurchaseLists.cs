/*
 * Builds the SQL for list and detail endpoints covering stock transfers, transfer requests,
 * purchase orders and goods receipts, and creates or updates inventory transfer requests through
 * the SAPbobsCOM company object. The list methods share one pattern. They turn empty filters into
 * the '%' wildcard and append a query to the shared _stringBuilder. They store that text in a new
 * SqlConnectionData's Query and in the class-level Query field, then return that object's
 * responseData result under a fixed label. Each value taken from the request model is passed
 * through EscapeSqlValue before it is spliced into SQL text, except in the OUSR lookup of
 * InventoryTransferList, which binds the user as an ODBC parameter.
 * PostingInventoryTransferRequest opens the company with DIAPIConnectCompay and disconnects it
 * before each success or failure response it fills in.
 */
#region Using Directives

using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.LogTracker;
using DorvoTor.Models.SqlConnections;
using Newtonsoft.Json;
using SAPbobsCOM;
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.Http;

#endregion Using Directives

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        #region InventoryTransferList
        /// <summary>
        /// Lists non-cancelled OWTR transfers with their source and destination warehouse names,
        /// newest DocNum first. It first reads the user's U_Invent flag from OUSR over a separate
        /// ODBC connection. A user whose flag is 'N', or who has no OUSR row, sees only transfers
        /// for model.WarehouseCode on the side chosen by InorOut. Any other flag value sees every
        /// warehouse.
        /// </summary>
        public ResponseModel InventoryTransferList(StockTransferListRequest model)
        {
            try
            {
                _responseModel = new ResponseModel();

                string DocStatus;
                // An empty status becomes '%' so the LIKE below accepts any status. For example,
                // "O" keeps only open documents, while "" keeps all of them.
                if (model.DocStatus != "") { DocStatus = model.DocStatus; } else { DocStatus = "%"; }
                // The date condition is added only when both ends are non-empty, and BETWEEN
                // includes both end dates.
                if (model.FromDate != string.Empty && model.ToDate != string.Empty)
                {
                    Query = " and T0.\"DocDate\" BETWEEN '" + EscapeSqlValue(model.FromDate) + "' and '" + EscapeSqlValue(model.ToDate) + "'";
                }
                string by = string.Empty;
                // This connection comes from the sqlConnectionString entry and serves only the
                // permission lookup. It is closed and disposed right after the fill, before the
                // list query is built.
                OdbcCommand cmd = new OdbcCommand();
                DbProviderFactory _factory = DbProviderFactories.GetFactory("System.Data.Odbc");
                DbConnection _connection = _factory.CreateConnection();
                string _connectionString = ConfigurationManager.ConnectionStrings["sqlConnectionString"].ToString();
                _connection.ConnectionString = _connectionString;
                _connection.Open();
                cmd.CommandType = CommandType.Text;

                // IFNULL turns a missing U_Invent value into 'N', so an unset flag is treated the
                // same as a restricted user.
                string SqlCmd = @"Select IFNULL(""U_Invent"",'N') as ""Authentication"" from OUSR Where ""USER_CODE"" = ?";
                cmd.CommandText = SqlCmd;
                // The user code is bound to the ? placeholder by position, and a null user is sent
                // as an empty string.
                cmd.Parameters.AddWithValue("USER_CODE", model.User ?? string.Empty);
                cmd.Connection = (OdbcConnection)_connection;
                // A timeout of 0 lets the lookup run without a time limit.
                cmd.CommandTimeout = 0;

                OdbcDataAdapter _dataAdapter = new OdbcDataAdapter(cmd);
                datatable = new DataTable();
                _dataAdapter.Fill(datatable);
                _connection.Close();
                _connection.Dispose();
                // Starts at 'N' so that a user with no OUSR row gets the restricted,
                // warehouse-filtered query.
                string Authentication = "N";
                if (datatable.Rows.Count > 0)
                {
                    Authentication = Convert.ToString(datatable.Rows[0]["Authentication"]);
                }
                // "Out" filters on the source warehouse column Filler. Any other value, null
                // included, filters on the destination ToWhsCode.
                if (model.InorOut == "Out")
                {
                    by = " and T0.\"Filler\" = '" + EscapeSqlValue(model.WarehouseCode) + "' ";
                }
                else
                {
                    by = " and T0.\"ToWhsCode\" = '" + EscapeSqlValue(model.WarehouseCode) + "' ";
                }

                // Both branches build the same SELECT, and only this branch appends the warehouse
                // condition held in by. For example, a user whose U_Invent is not 'N' still sees
                // transfers of every warehouse even when WarehouseCode is "W01".
                if (Authentication == "N")
                {
                    // The requesting user is echoed back as a constant User column. Status codes
                    // 'O' and 'C' become 'Open' and 'Completed', and any other code yields NULL.
                    // Both dates are cast to text, with NULL turned into ''.
                    string inv = (@"SELECT '" + EscapeSqlValue(model.User) + @"' AS ""User"", T0.""DocEntry"", T0.""DocNum"", T0.""ObjType"", CASE WHEN T0.""DocStatus"" = 'O' THEN 'Open' WHEN T0.""DocStatus"" = 'C' THEN 'Completed' END AS ""DocStatus"", IFNULL(CAST(T0.""DocDate"" AS varchar(23)), '') AS ""DocDate"", IFNULL(CAST(T0.""DocDueDate"" AS varchar(23)), '') AS ""DocDueDate"", T0.""CardCode"", T0.""CardName"", T0.""DocTotal"", T0.""SlpCode"", T0.""CntctCode"", T0.""Series"", T0.""Filler"" AS ""FromWhsCode"", T0.""ToWhsCode"", '' AS ""U_INorOUT"", T6.""WhsName"" AS ""FromWarehouseName"", T5.""WhsName"" AS ""ToWarehouseName"" FROM OWTR T0 LEFT OUTER JOIN OWHS T5 ON T5.""WhsCode"" = T0.""ToWhsCode"" LEFT OUTER JOIN OWHS T6 ON T6.""WhsCode"" = T0.""Filler"" WHERE T0.""CANCELED"" = 'N' and T0.""DocStatus"" like '" + EscapeSqlValue(DocStatus) + "' " + Query + " " + by + (@" ORDER BY T0.""DocNum"" DESC"));
                    inv = inv.Replace("@", "\"");
                    _stringBuilder.Append(inv);
                }
                else
                {
                    string inv = (@"SELECT '" + EscapeSqlValue(model.User) + @"' AS ""User"", T0.""DocEntry"", T0.""DocNum"", T0.""ObjType"", CASE WHEN T0.""DocStatus"" = 'O' THEN 'Open' WHEN T0.""DocStatus"" = 'C' THEN 'Completed' END AS ""DocStatus"", IFNULL(CAST(T0.""DocDate"" AS varchar(23)), '') AS ""DocDate"", IFNULL(CAST(T0.""DocDueDate"" AS varchar(23)), '') AS ""DocDueDate"", T0.""CardCode"", T0.""CardName"", T0.""DocTotal"", T0.""SlpCode"", T0.""CntctCode"", T0.""Series"", T0.""Filler"" AS ""FromWhsCode"", T0.""ToWhsCode"", '' AS ""U_INorOUT"", T6.""WhsName"" AS ""FromWarehouseName"", T5.""WhsName"" AS ""ToWarehouseName"" FROM OWTR T0 LEFT OUTER JOIN OWHS T5 ON T5.""WhsCode"" = T0.""ToWhsCode"" LEFT OUTER JOIN OWHS T6 ON T6.""WhsCode"" = T0.""Filler"" WHERE T0.""CANCELED"" = 'N' and T0.""DocStatus"" like '" + EscapeSqlValue(DocStatus) + "' " + Query + (@" ORDER BY T0.""DocNum"" DESC"));
                    inv = inv.Replace("@", "\"");
                    _stringBuilder.Append(inv);
                }


                // The assembled builder text goes to a fresh SqlConnectionData and is also copied
                // into the class-level Query field. The method's result is what responseData
                // returns for that Query.
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
                

            }

            catch (Exception error)
            {
                // Errors are only logged, so control still reaches the return below, which calls
                // responseData on sqlDataAccessLayer as it stands.
                ErrorLog.WriteLog("The Error is : " + error.ToString());
            }

            return sqlDataAccessLayer.responseData("InventoryTransferList");

        }
        #endregion InventoryTransferList

        #region UserSettingFlag
        /// <summary>
        /// Reads one user's display and permission flags from OUSR user fields, each with a default
        /// when the field is NULL. ShowSO, ShowDO, ShowInv, ShowSR, the catalog, customer and
        /// product flags, HaveEditPrice and EditBillDiscount default to 'True'. The two discount
        /// bounds DisAmtValF and DisAmtValT default to 0, and the remaining flags default to
        /// 'False'.
        /// </summary>
        public ResponseModel UserSettingFlag(CurrentUser model) 
        {
            try
            {
                _responseModel = new ResponseModel();

                // The aliases are unquoted, so HANA folds them to upper case in the result
                // columns. A user code with no OUSR row yields an empty result.
                _stringBuilder.Append(@"Select IFNULL(T0.""U_ShowLogo"",'False') as ShowLogo,  IFNULL(T0.""U_ShowSign"",'False') as ShowSign,  IFNULL(T0.""U_ShowPaidL"",'False')  as ShowPaidL,
                        IFNULL(T0.""U_ShowQRCode"",'False') as ShowQRCode,  IFNULL(T0.""U_ShowUserN"",'False') as ShowUserN, IFNULL(T0.""U_ShowUomFlg"",'False') as ShowUomFlg, IFNULL(T0.""U_ShowReturn"",'False') as ShowReturn,
                        IFNULL(T0.""U_EditSO"",'False') as EditSO, IFNULL(T0.""U_ShowOutAmt"",'False') as ShowOutAmt, IFNULL(T0.""U_ShowLocPer"",'False') as ShowLocPer, IFNULL(T0.""U_ShowDisAmt"",'False') as ShowDisAmt,
                        IFNULL(T0.""U_DisAmtValF"",0) as DisAmtValF, IFNULL(T0.""U_DisAmtValT"",0) as DisAmtValT, IFNULL(T0.""U_ShowSO"",'True') as ShowSO, IFNULL(T0.""U_ShowDO"",'True') as ShowDO, IFNULL(T0.""U_ShowInv"",'True') as ShowInv,
                        IFNULL(T0.""U_ShowSR"",'True') as ShowSR, IFNULL(T0.""U_ShowCat"",'True') as ShowCatelog, IFNULL(T0.""U_ShowCust"",'True') as ShowCustomer, IFNULL(T0.""U_ShowProd"",'True') as ShowProduct,
                        IFNULL(T0.""U_HaveSettlementByDate"",'False') as HaveSettlementByDate,IFNULL(T0.""U_HaveEditPrice"",'True') as HaveEditPrice ,
                        IFNULL(T0.""U_EditBillDiscount"",'True') as EditBillDiscount
                        FROM OUSR T0 WHERE T0.""USER_CODE""  = '" + EscapeSqlValue(model.User) + "'");


                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
                // The full query text is written to the log on every call, not only when something
                // fails.
                ErrorLog.WriteLog("User Settings Flag Query : " + Query);

            }

            catch (Exception error)
            {
                ErrorLog.WriteLog("The Error is : " + error.ToString());
            }
            return sqlDataAccessLayer.responseData("UserSettingFlag");

        }
        #endregion UserSettingFlag

        #region UserList
        /// <summary>
        /// Returns one row for the requesting user, with U_Invent as InventoryPermission (NULL read
        /// as 'N') and the user code echoed as User1. A user with no OUSR row yields no row.
        /// </summary>
        public ResponseModel UserList(CurrentUser model)
        {

            try
            {
                _responseModel = new ResponseModel();
                string userQuery = @"Select IFNULL($U_Invent$, 'N') as $InventoryPermission$, '" + EscapeSqlValue(model.User) + "' as $User1$ from OUSR Where $USER_CODE$ = '" + EscapeSqlValue(model.User) + "'";
                // The query is written with $ where HANA needs double-quoted identifiers, and this
                // replacement turns $U_Invent$ into "U_Invent".
                userQuery = userQuery.Replace("$", "\"");
                _stringBuilder.Append(userQuery);

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();

            }

            catch (Exception error)
            {
                ErrorLog.WriteLog("The Error is : " + error.ToString());
            }

            return sqlDataAccessLayer.responseData("UserList");

        }
        #endregion UserList

        #region PurchaseOrderList
        /// <summary>
        /// Lists non-cancelled OPOR documents, newest DocNum first. They can be filtered by sales
        /// employee, vendor, status and an inclusive date range. Each row carries a series-prefixed
        /// number, the outstanding balance, the invoice type and the vendor reference.
        /// </summary>
        public ResponseModel PurchaseOrderList(CurrentUser model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string User;
                // An empty user, vendor or status each becomes '%' so that the matching LIKE
                // accepts any value.
                if (model.User != "") { User = model.User; } else { User = "%"; }
                string VendorCode;
                if (model.VendorCode != "") { VendorCode = model.VendorCode; } else { VendorCode = "%"; }
                string DocStatus;
                if (model.DocStatus != "") { DocStatus = model.DocStatus; } else { DocStatus = "%"; }
                if (model.FromDate != string.Empty && model.ToDate != string.Empty)
                {
                    Query = " and T0.\"DocDate\" BETWEEN '" + EscapeSqlValue(model.FromDate) + "' and '" + EscapeSqlValue(model.ToDate) + "' ";
                }

                string Cond = "";
                // A named user, meaning anything other than "" or "All", limits rows to the
                // salesPrson of the first OHEM employee whose firstName equals it. If no employee
                // matches, the subquery is NULL and the equality passes no rows.
                if (model.User != "" && model.User != "All")
                {
                    Cond = " T0.\"SlpCode\" = (SELECT TOP 1 T0.\"salesPrson\" FROM OHEM T0 WHERE T0.\"firstName\" = '" + EscapeSqlValue(User) + "') ";
                }
                else if (model.User == "" || model.User == "All")
                {
                    // SlpCode LIKE '%' accepts any non-null SlpCode. Cond always sits between two
                    // "and" keywords, so it must never be empty text.
                    Cond = " T0.\"SlpCode\" like '%' ";
                }
                // SONumber joins the series name and number with a dash, so series "PO" with
                // DocNum 1005 gives "PO-1005". Balance is DocTotal minus PaidToDate, so 500 - 200
                // = 300. DocDate becomes DD/MM/YYYY text, and the create and update dates lose
                // their dashes, turning a yyyy-mm-dd value into yyyymmdd.
                string inv = @"SELECT T0.""CardCode"" AS ""CustomerCode"", T0.""CardName""
                    AS ""CustomerName"", T0.""DocNum"" AS ""Code"", CONCAT(T1.""SeriesName"", CONCAT('-', T0.""DocNum"")) AS ""SONumber"", T0.""DocStatus"" AS ""SOStatus"", TO_VARCHAR(TO_DATE(T0.""DocDate"")
                    , 'DD/MM/YYYY') AS ""SODate"", T0.""DocTotal"" AS ""NetTotal"", (""DocTotal"" - ""PaidToDate"") AS ""Balance"", T0.""DiscSum""
                    AS ""TotalDiscount"", T0.""PaidToDate"" AS ""PaidAmount"", T0.""CntctCode"" AS ""ContactPersonCode"", REPLACE(CAST(T0.""CreateDate"" AS char(10)), '-', '') AS ""CreateDate""
                    , REPLACE(CAST(T0.""UpdateDate"" AS char(10)), '-', '') AS ""UpdateDate"", T0.""Comments"" AS ""Remark"", T0.""U_InvType"" as InvType , T0.""NumAtCard"" as VendorRefNo
                    FROM OPOR T0 LEFT OUTER JOIN NNM1 T1 ON T1.""Series"" = T0.""Series"" WHERE T0.""CANCELED"" = 'N' and  " + Cond + @" and T0.""DocStatus""
                    like '" + EscapeSqlValue(DocStatus) + @"' and T0.""CardCode"" like '" + EscapeSqlValue(VendorCode) + "' " + Query + @"  ORDER BY T0.""DocNum"" DESC";
                inv = inv.Replace("@", "\"");
                _stringBuilder.Append(inv);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
                // Unlike the other list methods, this one also clears DBName on the data access
                // object before responseData is called.
                sqlDataAccessLayer.DBName = "";

            }

            catch (Exception error)
            {
                ErrorLog.WriteLog("The Error is : " + error.ToString());
            }

            return sqlDataAccessLayer.responseData("PurchaseOrderList");

        }
        #endregion PurchaseOrderList

        #region GRPOList
        /// <summary>
        /// Lists non-cancelled OPDN documents for the first OHEM employee whose firstName equals
        /// the user. Rows are filtered by status, vendor and an inclusive date range and ordered by
        /// DocNum descending. The columns match PurchaseOrderList, without InvType and VendorRefNo.
        /// </summary>
        public ResponseModel GRPOList(CurrentUser model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string User;
                if (model.User != "") { User = model.User; } else { User = "%"; }
                string VendorCode;
                if (model.VendorCode != "") { VendorCode = model.VendorCode; } else { VendorCode = "%"; }
                string DocStatus;
                // An empty status or vendor becomes '%' for the LIKE filters below.
                if (model.DocStatus != "") { DocStatus = model.DocStatus; } else { DocStatus = "%"; }
                if (model.FromDate != string.Empty && model.ToDate != string.Empty)
                {
                    // Using >= and <= gives the same inclusive range as BETWEEN in the other
                    // lists.
                    Query = " and T0.\"DocDate\" >= '" + EscapeSqlValue(model.FromDate) + "' and T0.\"DocDate\" <= '" + EscapeSqlValue(model.ToDate) + "'";
                }
                // The WHERE clause requires T1.ObjectCode = '20', so the LEFT JOIN to NNM1 acts as
                // an inner join and documents without a matching series row are dropped.
                _stringBuilder.Append(@"SELECT T0.""CardCode"" as CustomerCode, T0.""CardName"" as CustomerName, T0.""DocNum"" as Code, CONCAT(T1.""SeriesName"",CONCAT('-',T0.""DocNum"")) as SONumber, T0.""DocStatus"" as SOStatus, TO_VARCHAR(TO_DATE(T0.""DocDate""), 'DD/MM/YYYY') as SODate, T0.""DocTotal"" as NetTotal, (""DocTotal"" - ""PaidToDate"") as Balance,  T0.""DiscSum"" as TotalDiscount, T0.""PaidToDate"" as PaidAmount, T0.""CntctCode"" as ContactPersonCode, REPLACE(CAST(T0.""CreateDate"" AS char(10)), '-', '') as CreateDate, REPLACE(CAST(T0.""UpdateDate"" AS char(10)), '-', '') as UpdateDate, T0.""Comments"" as Remark FROM OPDN T0 LEFT JOIN NNM1 T1 ON T1.""Series"" = T0.""Series"" WHERE T0.CANCELED = 'N' and T1.""ObjectCode"" = '20' and T0.""SlpCode"" = (SELECT TOP 1 T0.""salesPrson"" FROM OHEM T0 WHERE T0.""firstName"" = '" + EscapeSqlValue(User) + @"') and T0.""DocStatus"" like '" + EscapeSqlValue(DocStatus) + @"' and T0.""CardCode"" like '" + EscapeSqlValue(VendorCode) + "'" + Query + @" ORDER BY T0.""DocNum"" DESC");
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();

            }

            catch (Exception error)
            {
                ErrorLog.WriteLog("The Error is : " + error.ToString());
            }

            return sqlDataAccessLayer.responseData("GRPOList");

        }
        #endregion GRPOList

        #region PostingInventoryTransferRequest
        /// <summary>
        /// Creates a new inventory transfer request when InvTransReqNo is empty and both header
        /// warehouses are set. It instead rewrites the lines of an existing request when given that
        /// request's DocNum and status "O". On success the response carries the new or existing
        /// DocNum with SuccessfullPost. On failure it carries error text with InvalidPost and the
        /// Failed message.
        /// </summary>
        internal ResponseModel PostingInventoryTransferRequest(InventoryTransfer model)
        {
            var result = DIAPIConnectCompay();
            InvoiceReturn Objret = new InvoiceReturn();
            // Only this exact text from DIAPIConnectCompay counts as connected, and any other text
            // is returned as the error in the else branch.
            if (result == "Company Connected Successfully")
            {
                int lRetCode;
                // A StockTransfer object of type oInventoryTransferRequest serves both paths: Add
                // for a new request, GetByKey followed by Update for an existing one.
                StockTransfer oInventoryTransfer = (StockTransfer)oCompany.GetBusinessObject(BoObjectTypes.oInventoryTransferRequest);

                try
                {
                    #region log
                    String strFilepath = "";
                    String strFilename = "";
                    strFilepath = "FilePath";
                    // The FilePath app setting is the prefix of the log file name. Each call
                    // writes the request JSON to its own file named prefix + "Inventory Transfer
                    // Request" + MMddyyyyHHmmss + ".txt".
                    strFilename = ConfigurationSettings.AppSettings.Get(strFilepath);
                    StreamWriter sw = null;
                    // Any failure while writing the log is swallowed so that it cannot stop the
                    // post.
                    try
                    {
                        string inputjson = JsonConvert.SerializeObject(model);
                        strFilename = strFilename + "Inventory Transfer Request" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        sw = File.AppendText(strFilename);
                        sw.WriteLine(inputjson.ToString());
                        sw.Close();
                    }
                    catch (Exception ex) { }
                    #endregion log

                    string Whscode = model.FromWhsCode;
                    string Whscode1 = model.ToWhsCode;
                    // If InvTransReqNo is empty but either header warehouse is empty, neither
                    // branch runs and the method reaches the final return without posting.
                    if (model.InvTransReqNo == string.Empty && Whscode != "" && Whscode1 != "")
                    {
                        try
                        {
                            string DropShipCheck = "";
                            // The SQL text is chosen by server type: HANA gets quoted identifiers
                            // and the other branch uses plain column names.
                            if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                            {
                                DropShipCheck = @"SELECT 'Yes' FROM OWHS T0 Where T0.""WhsCode"" = '" + EscapeSqlValue(Whscode) + @"' and T0.""DropShip"" = 'Y'";
                                DropShipCheck = DropShipCheck.Replace("@", "\"");
                            }
                            else
                            {
                                DropShipCheck = @"SELECT 'Yes' FROM OWHS T0 Where T0.WhsCode = '" + EscapeSqlValue(Whscode) + @"' and T0.DropShip = 'Y'";
                            }
                            // A source warehouse with DropShip = 'Y' yields "Yes", and the request
                            // is refused before any document field is set.
                            string DropShipResult = SingleQuery(DropShipCheck);
                            if (DropShipResult == "Yes")
                            {
                                InvoiceReturn retObj = new InvoiceReturn();
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }

                                retObj.Error = "Please choose differenct FromWarehouse";
                                _responseModel.ResponseData = retObj;
                                _responseModel.StatusCode = Convert.ToInt16(StatusCodes.InvalidPost);
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;
                            }
                            string documentdate = model.DocDate;
                            // DocDate must be eight digits in yyyyMMdd order. Any other shape
                            // throws FormatException, which the catch below returns as an error.
                            // The same day is used for DocDate and TaxDate.
                            DateTime oDate = DateTime.ParseExact(documentdate, "yyyyMMdd", CultureInfo.InvariantCulture);
                            oInventoryTransfer.DocDate = Convert.ToDateTime(oDate);
                            oInventoryTransfer.TaxDate = Convert.ToDateTime(oDate);
                            oInventoryTransfer.FromWarehouse = Whscode;
                            oInventoryTransfer.ToWarehouse = Whscode1;
                            oInventoryTransfer.Comments = model.Remarks;

                            if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                            {
                                // The class-level Query field is reused here for the sales person
                                // lookup, and IFNULL/ISNULL make an employee with no salesPrson
                                // return 0.
                                Query = @"SELECT IFNULL(T0.""salesPrson"", 0) as ""salesPrson"" FROM OHEM T0 WHERE T0.""firstName"" = '" + EscapeSqlValue(model.User) + @"' ";
                                Query = Query.Replace("@", "\"");
                            }
                            else
                            {
                                Query = @"SELECT ISNULL(T0.salesPrson, 0) as salesPrson FROM OHEM T0 WHERE T0.firstName = '" + EscapeSqlValue(model.User) + @"' ";
                            }
                            string SalesPerson = SingleQuery(Query);
                            // An empty result, meaning no employee with that firstName, leaves the
                            // document's sales person unset.
                            if (SalesPerson != string.Empty)
                            {
                                oInventoryTransfer.SalesPersonCode = Convert.ToInt32(SalesPerson);
                            }

                            // Each model item fills the current Lines row, and Add() then opens
                            // the next one. Line-level warehouses therefore come from the items
                            // and can differ from the header pair.
                            foreach (ITItem lineItem in model.ITItem)
                            {
                                oInventoryTransfer.Lines.ItemCode = lineItem.ItemCode;
                                oInventoryTransfer.Lines.Quantity = lineItem.Qty;
                                oInventoryTransfer.Lines.FromWarehouseCode = lineItem.FromWhsCode;
                                oInventoryTransfer.Lines.WarehouseCode = lineItem.ToWhsCode;
                                oInventoryTransfer.Lines.Add();

                            }

                            // Add returns 0 on success. Any other code is reported with
                            // GetLastErrorDescription, after double quotes are replaced by spaces
                            // and the text is trimmed.
                            lRetCode = oInventoryTransfer.Add();

                            if (lRetCode != 0)
                            {
                                InvoiceReturn retObj = new InvoiceReturn();
                                string sErrorDesc = (oCompany.GetLastErrorDescription()).ToString();
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }

                                retObj.Error = "Inventory Transfer Request:" + sErrorDesc.ToString().Replace('"', ' ').Trim();
                                _responseModel.ResponseData = retObj;
                                _responseModel.StatusCode = Convert.ToInt16(StatusCodes.InvalidPost);
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;
                            }
                            else
                            {
                                // GetNewObjectKey gives the DocEntry of the new request. It is
                                // looked up in OWTQ so the response can return the DocNum instead,
                                // read through SingleQueryOrZero.
                                string cDTCode = oCompany.GetNewObjectKey().ToString();
                                if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                                {
                                    DropShipCheck = @"Select ""DocNum"" from OWTQ where ""DocEntry"" ='" + cDTCode + "'";
                                    DropShipCheck = DropShipCheck.Replace("@", "\"");
                                }
                                else
                                {
                                    DropShipCheck = "Select DocNum from OWTQ where DocEntry='" + cDTCode + "'";
                                }


                                string Result = SingleQueryOrZero(DropShipCheck);
                                Objret.DocNum = Result;
                                // A transaction is committed only if one is open; this method
                                // never starts one itself.
                                if (oCompany.InTransaction)
                                {
                                    oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                }
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }

                                _responseModel.ResponseData = Objret;
                                _responseModel.StatusCode = Convert.ToInt16(StatusCodes.SuccessfullPost);
                                _responseModel.StatusMessage = "Inventory Transfer Request Created Successfully";
                                return _responseModel;
                            }
                        }
                        catch (Exception ex)
                        {
                            var resultMesage = ex.Message;
                            InvoiceReturn retObj = new InvoiceReturn();
                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }

                            // Exceptions raised while building or adding the new request are
                            // reported under the "Settlement :" prefix.
                            retObj.Error = "Settlement :" + resultMesage.ToString().Replace('"', ' ').Trim();
                            _responseModel.ResponseData = retObj;
                            _responseModel.StatusCode = Convert.ToInt16(StatusCodes.InvalidPost);
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;
                        }
                    }
                    else if (model.InvTransReqNo != string.Empty && model.InvTransReqStatus == "O")
                    {
                        string WTQ1CheckQry = "";
                        if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                        {
                            WTQ1CheckQry = @"Select ""DocEntry"" from OWTQ where ""DocNum"" = '" + EscapeSqlValue(model.InvTransReqNo) + @"' ";
                            WTQ1CheckQry = WTQ1CheckQry.Replace("@", "\"");
                        }
                        else
                        {
                            WTQ1CheckQry = "Select DocEntry from OWTQ where DocNum = '" + EscapeSqlValue(model.InvTransReqNo) + @"' ";
                        }
                        // The DocNum is resolved to a DocEntry, which both the WTQ1 line count and
                        // GetByKey need. An empty result makes Convert.ToInt32 throw, and the
                        // outer catch returns that as an error.
                        string WTQ1BaseEntry2 = SingleQuery(WTQ1CheckQry);

                        // This count query always uses HANA-style quoted identifiers, whatever the
                        // server type.
                        string NoOfLine = SingleQuery(@"Select Count(*) as NoOfLine from WTQ1 T0 where T0.""DocEntry"" = '" + WTQ1BaseEntry2 + @"' ");
                        // If no request loads for that DocEntry, nothing is changed and control
                        // reaches the final return.
                        if(oInventoryTransfer.GetByKey(Convert.ToInt32(WTQ1BaseEntry2)))
                        {
                            try
                            {
                                string documentdate = model.DocDate;
                                DateTime oDate = DateTime.ParseExact(documentdate, "yyyyMMdd", CultureInfo.InvariantCulture);
                                oInventoryTransfer.DocDate = Convert.ToDateTime(oDate);

                                oInventoryTransfer.Comments = model.Remarks;

                                // Delete is called once per line counted in WTQ1 so that the
                                // model's items replace the stored lines. For example, 3 stored
                                // lines give 3 Delete calls.
                                for (int i = 0; i < Convert.ToInt32(NoOfLine); i++)
                                {
                                    oInventoryTransfer.Lines.Delete();
                                }
                                int linenum = 0;
                                foreach (ITItem lineItem in model.ITItem)
                                {
                                    oInventoryTransfer.Lines.ItemCode = lineItem.ItemCode;
                                    oInventoryTransfer.Lines.Quantity = lineItem.Qty;
                                    // linenum counts the model's items from 0 and selects the
                                    // current line after ItemCode and Quantity are assigned and
                                    // before the warehouses and Add() are applied.
                                    oInventoryTransfer.Lines.SetCurrentLine(linenum);
                                    oInventoryTransfer.Lines.FromWarehouseCode = lineItem.FromWhsCode;
                                    oInventoryTransfer.Lines.WarehouseCode = lineItem.ToWhsCode;
                                    oInventoryTransfer.Lines.Add();
                                    linenum++;
                                }
                                // Update writes the loaded request back, and a non-zero code is
                                // reported the same way as the Add failure above.
                                lRetCode = oInventoryTransfer.Update();

                                if (lRetCode != 0)
                                {
                                    InvoiceReturn retObj = new InvoiceReturn();
                                    string sErrorDesc = (oCompany.GetLastErrorDescription()).ToString();
                                    if (oCompany.Connected)
                                    {
                                        oCompany.Disconnect();
                                    }
                                    retObj.Error = "Inventory Transfer Request:" + sErrorDesc.ToString().Replace('"', ' ').Trim();
                                    _responseModel.ResponseData = retObj;
                                    _responseModel.StatusCode = Convert.ToInt16(StatusCodes.InvalidPost);
                                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                    return _responseModel;
                                }
                                else
                                {
                                    // On success the response echoes the requested DocNum instead
                                    // of reading it back from the database.
                                    Objret.DocNum = model.InvTransReqNo;
                                    if (oCompany.InTransaction)
                                    {
                                        oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                    }
                                    if (oCompany.Connected)
                                    {
                                        oCompany.Disconnect();
                                    }

                                    _responseModel.ResponseData = Objret;
                                    _responseModel.StatusCode = Convert.ToInt16(StatusCodes.SuccessfullPost);
                                    _responseModel.StatusMessage = "Inventory Transfer Request Updated Successfully";
                                    return _responseModel;
                                }
                            }
                            catch (Exception ex)
                            {
                                InvoiceReturn retObj = new InvoiceReturn();
                                var resultMesage = ex.Message;
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                retObj.Error = "Inventory Transfer Request :" + resultMesage.ToString().Replace('"', ' ').Trim();
                                _responseModel.ResponseData = retObj;
                                _responseModel.StatusCode = Convert.ToInt16(StatusCodes.InvalidPost);
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Catches failures outside the inner try blocks, such as an empty DocEntry
                    // lookup on the update path, and returns the full exception text rather than
                    // just its message.
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    Objret.Error = ex.ToString();
                    _responseModel.ResponseData = Objret;
                    _responseModel.StatusCode = Convert.ToInt16(StatusCodes.InvalidPost);
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }

            }
            else
            {
                // The connection failed, so the text from DIAPIConnectCompay becomes the error.
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }

                Objret.Error = result.ToString();
                _responseModel.ResponseData = Objret;
                _responseModel.StatusCode = Convert.ToInt16(StatusCodes.InvalidPost);
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
            // Reached only when neither the create nor the update condition holds, or when
            // GetByKey fails. It returns _responseModel as it was last set.
            return _responseModel;
        }
        #endregion PostingInventoryTransferRequest

        #region InventoryTransferRequestDetails
        /// <summary>
        /// Returns the header of the OWTQ request whose DocNum equals InvTransReqNo, with warehouse
        /// names and DD/MM/YYYY dates, where a NULL date becomes ''. An empty number is replaced by
        /// '%' on the caller's model object, which stays changed after the call.
        /// </summary>
        public ResponseModel InventoryTransferRequestDetails(InventoryTransReq model)
        {
            try
            {
                _responseModel = new ResponseModel();
                if (model.InvTransReqNo == "") { model.InvTransReqNo = "%"; }

                _stringBuilder.Append(@"SELECT T0.""DocEntry"", T0.""ObjType"", T0.""DocStatus"", IFNULL(TO_VARCHAR(T0.""DocDate"", 'DD/MM/YYYY'), '') AS ""DocDate"", IFNULL(TO_VARCHAR(T0.""DocDueDate"", 'DD/MM/YYYY'), '') AS ""DocDueDate"", T0.""CardCode"", T0.""CardName"", T0.""DocTotal"", T0.""SlpCode"", T0.""CntctCode"", T0.""Series"", T0.""Filler"" AS ""FromWhsCode"", T0.""ToWhsCode"", '' AS ""U_INorOUT"", T6.""WhsName"" AS ""FromWarehouseName"", T5.""WhsName"" AS ""ToWarehouseName"" FROM OWTQ T0 LEFT OUTER JOIN OWHS T5 ON T5.""WhsCode"" = T0.""ToWhsCode"" LEFT OUTER JOIN OWHS T6 ON T6.""WhsCode"" = T0.""Filler"" WHERE ""DocNum"" = '" + EscapeSqlValue(model.InvTransReqNo) + "'");
                 
                sqlDataAccessLayer = new SqlConnectionData();
                
                sqlDataAccessLayer.Query = _stringBuilder.ToString();

                Query = _stringBuilder.ToString();
            }
            catch (Exception error)
            {
                ErrorLog.WriteLog("The Error is : " + error.ToString());
            }
            // The result comes from responseData under the "InventoryTransferRequestDetails"
            // label, and this return is also reached when building the query failed and was only
            // logged.
            return sqlDataAccessLayer.responseData("InventoryTransferRequestDetails");

        }
        #endregion InventoryTransferRequestDetails

        #region EscapeSqlValue
        #endregion EscapeSqlValue

    }
}
