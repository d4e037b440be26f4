/*
 * Takes calls for route schedules, cash settlements and sales reports against a SAP Business One
 * company. PostingScheduleCustomer goes through the DI API: it connects, logs the request to a
 * file, then either adds a new OSCU record or rewrites an existing one, and disconnects on every
 * exit path where the company is still connected. Every other method builds one SQL query as text,
 * appends it to the shared _stringBuilder and copies the text into Query and into a new
 * SqlConnectionData. Each then returns that object's responseData called with the method's own
 * name. SettlementTotalCash mixes both: it reads one total through the DI connection before
 * building its query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using SAPbobsCOM;
using DorvoTor.Models.DomainClasses;
using Newtonsoft.Json;
using DorvoTor.Models.LogTracker;
using System.IO;
using DorvoTor.Models.SqlConnections;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        #region Posting Schedule Customer
        /// <summary>
        /// Chooses between create and update from ScheduleCustomerNo alone: an empty string creates
        /// a new OSCU document, any other value updates the document it names. Each outcome sets
        /// the shared _responseModel's data, status code and message and returns it. A create call
        /// with an empty DocDate or VanCode reaches the final return with _responseModel unchanged
        /// from its earlier state.
        /// </summary>
        internal ResponseModel PostingScheduleCustomer(PostingScheduleCustomerHeader model)
        {
            // Later steps use oCompany, so they only run when this call reports exactly the text
            // "Company Connected Successfully". Any other text is passed back to the caller as the
            // error.
            string DICompConnection = DIAPIConnectCompay();
            InvoiceReturn InvoiceReturn = new InvoiceReturn();
            if (DICompConnection == "Company Connected Successfully")
            {
                try
                {

                    // The request is written as JSON before any posting so the payload can be
                    // found even if the DI calls below fail.
                    string PATH = "";
                    string strFilePath = "";
                    PATH = "FilePath";
                    strFilePath = ConfigurationSettings.AppSettings.Get(PATH);
                    StreamWriter Write = null;
                    try
                    {
                        var jSONString = JsonConvert.SerializeObject(model);
                        // The configured folder is joined by plain concatenation, so its value
                        // needs its own trailing separator. The stamp is month, day, four-digit
                        // year, hour, minute and second, so two requests in the same second append
                        // to one file.
                        strFilePath = strFilePath + "ScheduleCustomer" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        Write = File.AppendText(strFilePath);
                        Write.WriteLine(jSONString.ToString());
                        Write.Close();
                    }
                    catch (Exception Ex)
                    {
                    }
                    int CheckError = 0;
                    string Error = "";
                    double returnVal = 0;
                    string strXml = "";

                    string CustomerCode = model.ScheduleCustomerNo;
                    string InvoiceDate = model.DocDate;
                    string VanCode = model.VanCode;

                    // Empty means a new schedule; the create path also needs both a date and a van
                    // code.
                    if (CustomerCode == "")
                    {
                        if (InvoiceDate != "" && VanCode != "")
                        {
                            // Stays 0 unless Add returns without throwing, which gates the success
                            // block after the catch.
                            int Transaction = 0;

                            try
                            {
                                SAPbobsCOM.CompanyService oCompService = oCompany.GetCompanyService();
                                SAPbobsCOM.GeneralService oGeneralService = oCompService.GetGeneralService("OSCU");
                                SAPbobsCOM.GeneralData oGeneralData = oGeneralService.GetDataInterface(SAPbobsCOM.GeneralServiceDataInterfaces.gsGeneralData);

                                var DocDate = model.DocDate;
                                DateTime parsedDate;
                                // The date must be eight digits ordered year, month, day. If
                                // parsing fails, TryParseExact leaves parsedDate at
                                // DateTime.MinValue, and that value is still written to U_DocDate.
                                DateTime.TryParseExact(DocDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out parsedDate);

                                oGeneralData.SetProperty("U_VanCode", model.VanCode);
                                oGeneralData.SetProperty("U_DocDate", parsedDate);

                                // Each detail becomes one SCU1 child row holding the customer,
                                // status, area and one value per weekday. ToString on each member
                                // means a null member throws, and the catch below reports that as
                                // a failure.
                                foreach (PostingScheduleCustomerDetails Item in model.PostingScheduleCustomerDetails)
                                {
                                    GeneralDataCollection oChildren = oGeneralData.Child("SCU1");
                                    GeneralData oChild = oChildren.Add();
                                    oChild.SetProperty("U_CardCode", Item.CustomerCode.ToString());
                                    oChild.SetProperty("U_CardName", Item.CustomerName.ToString());
                                    oChild.SetProperty("U_Status", Item.Status.ToString());
                                    oChild.SetProperty("U_Area", Item.Area.ToString());
                                    oChild.SetProperty("U_Mon", Item.Monday.ToString());
                                    oChild.SetProperty("U_Tue", Item.Tuesday.ToString());
                                    oChild.SetProperty("U_Wed", Item.Wednesday.ToString());
                                    oChild.SetProperty("U_Thu", Item.Thursday.ToString());
                                    oChild.SetProperty("U_Fri", Item.Friday.ToString());
                                    oChild.SetProperty("U_Sat", Item.Saturday.ToString());
                                    oChild.SetProperty("U_Sun", Item.Sunday.ToString());

                                }
                                CheckError = 0;
                                // Add posts the header and all child rows built above in one call;
                                // an exception here skips Transaction = 1.
                                oGeneralService.Add(oGeneralData);
                                Transaction = 1;
                            }
                            catch (Exception ex)
                            {
                                // The error text has double quotes turned into spaces and is then
                                // trimmed, so Field "X" invalid becomes Field  X  invalid,
                                // prefixed with ScheduleCustomer :.
                                InvoiceReturn = new InvoiceReturn();
                                Error = ex.Message;
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                InvoiceReturn.Error = "ScheduleCustomer :" + Error.ToString().Replace('"', ' ').Trim();
                                _responseModel.ResponseData = InvoiceReturn;
                                _responseModel.StatusCode = (int)StatusCodes.Failed;
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;
                            }
                            if (Transaction != 0)
                            {
                                // The number returned is the highest DocNum in @OSCU read right
                                // after the add; the pipes become double quotes, giving Select
                                // Max("DocNum") from "@OSCU".
                                var DocNo = SingleQueryOrZero($@"Select Max({"|DocNum|".Replace('|', '"')}) from {"|@OSCU|".Replace('|', '"')} ");
                                InvoiceReturn.DocNum = DocNo;
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                _responseModel.ResponseData = InvoiceReturn;
                                _responseModel.StatusCode = (int)StatusCodes.Success;
                                _responseModel.StatusMessage = "ScheduleCustomer Created Successfully, DocNum " + DocNo;
                                return _responseModel;
                            }
                        }
                    }
                    else
                    {
                        // Update path: the existing document is loaded, its header fields are
                        // overwritten, and all of its rows are replaced by the request's rows.
                        int Transaction = 0;

                        try
                        {
                            SAPbobsCOM.Recordset oRecordSet = oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                            int scheduleCustomerEntry;
                            // A value that is not an integer parses to 0, so the lookup below
                            // searches for DocEntry 0.
                            int.TryParse(model.ScheduleCustomerNo, out scheduleCustomerEntry);
                            // ScheduleCustomerNo is matched against DocEntry here, not DocNum; the
                            // value read from column 0 of the first row is the key passed to
                            // GetByParams.
                            string queryStringCheckEntry = $@"Select {"|DocEntry|".Replace('|', '"')} From {"|@OSCU|".Replace('|', '"')} Where {"|DocEntry|".Replace('|', '"')} = " + scheduleCustomerEntry.ToString();
                            oRecordSet.DoQuery(queryStringCheckEntry);
                            int getDocEntryCheckEntry = oRecordSet.Fields.Item(0).Value;

                            SAPbobsCOM.CompanyService odocCompService = oCompany.GetCompanyService();
                            SAPbobsCOM.GeneralService odocGeneralService = odocCompService.GetGeneralService("OSCU"); //Schedule Customer
                            SAPbobsCOM.GeneralDataParams odocGeneralParams = odocGeneralService.GetDataInterface(SAPbobsCOM.GeneralServiceDataInterfaces.gsGeneralDataParams);
                            odocGeneralParams.SetProperty("DocEntry", getDocEntryCheckEntry);
                            SAPbobsCOM.GeneralData odocGeneralData = odocGeneralService.GetDataInterface(SAPbobsCOM.GeneralServiceDataInterfaces.gsGeneralData);
                            // GetByParams replaces the empty GeneralData created above with the
                            // stored document for that DocEntry.
                            odocGeneralData = odocGeneralService.GetByParams(odocGeneralParams);

                            var DocDate = model.DocDate;
                            DateTime parsedDate;
                            DateTime.TryParseExact(DocDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out parsedDate);

                            odocGeneralData.SetProperty("U_VanCode", model.VanCode);
                            odocGeneralData.SetProperty("U_DocDate", parsedDate);

                            GeneralDataCollection odocChildren = odocGeneralData.Child("SCU1");
                            // Rows are removed from the last index down so that removing one does
                            // not shift the indices still to be visited; for three rows the order
                            // is 2, 1, 0.
                            for (int i = odocChildren.Count - 1; i >= 0; i--)
                            {
                                odocChildren.Remove(i);
                            }

                            // After the clear, the request's rows are added fresh, so any row left
                            // out of the request is deleted by the Update below.
                            foreach (PostingScheduleCustomerDetails Item in model.PostingScheduleCustomerDetails)
                            {
                                odocChildren = odocGeneralData.Child("SCU1");
                                GeneralData oChild = odocChildren.Add();
                                oChild.SetProperty("U_CardCode", Item.CustomerCode.ToString());
                                oChild.SetProperty("U_CardName", Item.CustomerName.ToString());
                                oChild.SetProperty("U_Status", Item.Status.ToString());
                                oChild.SetProperty("U_Area", Item.Area.ToString());
                                oChild.SetProperty("U_Mon", Item.Monday.ToString());
                                oChild.SetProperty("U_Tue", Item.Tuesday.ToString());
                                oChild.SetProperty("U_Wed", Item.Wednesday.ToString());
                                oChild.SetProperty("U_Thu", Item.Thursday.ToString());
                                oChild.SetProperty("U_Fri", Item.Friday.ToString());
                                oChild.SetProperty("U_Sat", Item.Saturday.ToString());
                                oChild.SetProperty("U_Sun", Item.Sunday.ToString());

                            }
                            CheckError = 0;
                            // Update writes the header and the rebuilt child collection back to
                            // the same DocEntry.
                            odocGeneralService.Update(odocGeneralData);
                            Transaction = 1;
                        }
                        catch (Exception ex)
                        {
                            InvoiceReturn = new InvoiceReturn();
                            Error = ex.Message;
                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }
                            InvoiceReturn.Error = "ScheduleCustomer :" + Error.ToString().Replace('"', ' ').Trim();
                            _responseModel.ResponseData = InvoiceReturn;
                            _responseModel.StatusCode = (int)StatusCodes.Failed;
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;
                        }

                        if (Transaction != 0)
                        {
                            var DocEntry = oCompany.GetNewObjectKey().ToString();
                            // The caller's ScheduleCustomerNo is echoed back unchanged as DocNum;
                            // DocEntry from GetNewObjectKey is not put into the response.
                            var DocNo = model.ScheduleCustomerNo;
                            InvoiceReturn.DocNum = DocNo;
                            // A transaction left open on the company is committed before
                            // disconnecting.
                            if (oCompany.InTransaction)
                            {
                                oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                            }
                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }
                            _responseModel.ResponseData = InvoiceReturn;
                            _responseModel.StatusCode = (int)StatusCodes.Success;
                            _responseModel.StatusMessage = "ScheduleCustomer Updated Successfully " + DocNo;
                            return _responseModel;
                        }

                    }

                }
                catch (Exception ex)
                {
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    InvoiceReturn.Error = ex.ToString();
                    _responseModel.ResponseData = InvoiceReturn;
                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                // The connection attempt failed; its returned text becomes the error shown to the
                // caller.
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
                InvoiceReturn.Error = DICompConnection.ToString();
                _responseModel.ResponseData = InvoiceReturn;
                _responseModel.StatusCode = (int)StatusCodes.Failed;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
            return _responseModel;
        }
        #endregion

        #region Settlement
        public ResponseModel SettlementTotalCash(SettlementCashRequest model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string DBName = "";
                string CompanyData = DIAPIConnectCompay();
                InvoiceReturn InvoiceReturn = new InvoiceReturn();
                string TotalPaidAmount = "0";
                if (CompanyData == "Company Connected Successfully")
                {
                    // The DI connection above may leave the company not connected, so it is
                    // connected again here before the recordset query runs.
                    if (oCompany == null || oCompany.Connected == false)
                    {
                        oCompany.Connect();
                    }
                    // Adds up U_TotCash over every settlement for the date and user, counting
                    // nulls as 0. The $ markers stand for double quotes, so $@OSET$ becomes
                    // "@OSET".
                    string queryString = @"Select Sum(IFNULL(T0.$U_TotCash$,0)) from $@OSET$ T0 Where T0.$U_DocDate$ = '" + EscapeSqlLiteral(model.Date) + "' and T0.$U_User$ = '" + EscapeSqlLiteral(model.User) + "'";
                    queryString = queryString.Replace("$", @"""");
                    // SingleQuery's result is a string, and it is placed as a quoted literal into
                    // the second query below.
                    TotalPaidAmount = SingleQuery(queryString);
                    oCompany.Disconnect();
                }

                // The derived table keeps one row per DocNum of RCT1, so each receipt joins to at
                // most one row and its CashSum is counted once. The LEFT JOIN keeps receipts that
                // have no RCT1 row as well. Only receipts not cancelled are summed, grouped by
                // U_Employee.
                string QueryString = @"SELECT '" + EscapeSqlLiteral(TotalPaidAmount) + "' as @TotalPaidAmount@ , Sum(T1.@CashSum@) as @CashSum@, T1.@U_Employee@ as @SalesEmployee@ FROM ORCT T1 LEFT JOIN (SELECT DISTINCT @DocNum@ FROM RCT1) T2 ON T1.@DocEntry@ = T2.@DocNum@ where T1.@Canceled@='N' and T1.@DocDate@ = '" + EscapeSqlLiteral(model.Date) + @"' and T1.@U_Employee@ = '" + EscapeSqlLiteral(model.User) + @"' Group by T1.@U_Employee@  ";
                QueryString = QueryString.Replace("@", @"""");
                _stringBuilder.Append(QueryString);

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("SettlementTotalCash");
        }
        /// <summary>
        /// Returns header fields of the settlement whose DocNum equals SettlementNo. Dates come
        /// back in two forms: SettlementDate as DD/MM/YYYY, and CreateDate and ModifyDate as
        /// YYYYMMDD.
        /// </summary>
        public ResponseModel SettlementDetails(Settlement model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string DBName = "";
                // CAST to char(10) gives YYYY-MM-DD, and REPLACE removes the hyphens to leave
                // eight digits. Costing, MonthlyPercentage, TotalSales and TotalPurchase are fixed
                // '0' columns, and a null U_TotalExp is returned as '0'.
                string DBQuery = @"SELECT (SELECT TOP 1 T0.""CompnyName"" FROM OADM T0) AS ""CompanyCode"", T0.""DocEntry"", T0.""DocNum"" AS ""Code"", T0.""DocNum"" AS ""SettlementNo"", 
                 TO_CHAR(T0.""U_DocDate"", 'DD/MM/YYYY') AS ""SettlementDate"", T0.""U_User"" AS ""User"", T0.""U_TotCash"" AS ""TotalAmount"", T0.""U_LocCode"" AS ""LocationCode"", REPLACE(CAST(T0.""CreateDate"" AS char(10)), '-', '') AS ""CreateDate"", T0.""Creator"" AS ""CreateUser"", REPLACE(CAST(T0.""UpdateDate"" AS char(10)), '-', '') AS ""ModifyDate"",'0' as Costing, '0' as MonthlyPercentage, '0' as TotalSales, '0' as TotalPurchase,IFNULL(T0.""U_TotalExp"",'0') as TotalExpense FROM ""@OSET"" T0 Where T0.""DocNum"" = '" + EscapeSqlLiteral(model.SettlementNo) + "'";
                _stringBuilder.Append($@"{DBQuery.Replace('|', '"')}");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
                sqlDataAccessLayer.DBName = "";

                // The data-access object receives the caller's DBName; the empty string set just
                // before is overwritten here.
                sqlDataAccessLayer.DBName = model.DBName;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("SettlementDetails");
        }

        /// <summary>
        /// Lists settlements newest first by DocEntry, optionally limited to one user and a date
        /// range.
        /// </summary>
        public ResponseModel SettlementList(CurrentUser model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string DBName = "";
                string UserCode;
                // An empty user becomes the LIKE pattern %, which matches every settlement. IFNULL
                // in the query turns a null U_User into '', so those rows also match % and are not
                // lost.
                if (model.User != "")
                {
                    UserCode = model.User;
                }
                else
                {
                    UserCode = "%";
                }
                string Condition = "";
                // The range filter is added only when both dates are given; BETWEEN includes both
                // ends.
                if (model.FromDate != string.Empty && model.ToDate != string.Empty)
                {
                    Condition = " and T0.$U_DocDate$ BETWEEN '" + EscapeSqlLiteral(model.FromDate) + "' AND '" + EscapeSqlLiteral(model.ToDate) + "'";
                }
                string DBQuery = @"SELECT (SELECT TOP 1 T0.$CompnyName$ FROM OADM T0) AS $CompanyCode$, T0.$DocEntry$, T0.$DocNum$ AS $Code$, T0.$DocNum$ AS $SettlementNo$, TO_CHAR(T0.$U_DocDate$, 'DD/MM/YYYY') AS $SettlementDate$, T0.$U_User$ AS $User$, T0.$U_TotCash$ AS $TotalAmount$, T0.$U_LocCode$ AS $LocationCode$, T0.$CreateDate$, T0.$Creator$ AS $CreateUser$, T0.$UpdateDate$ AS $ModifyDate$, '' as $Costing$, '' as $MonthlyPercentage$ FROM $@OSET$ T0 WHERE IFNULL(T0.$U_User$,'') like '" + EscapeSqlLiteral(UserCode) + "'  " + Condition + " ORDER BY T0.$DocEntry$ DESC";
                // DBName is the local empty string here, so every $ becomes | and then every |
                // becomes a double quote. The result is the same as writing the quotes directly.
                DBQuery = DBQuery.Replace(@"$", (DBName.Equals("MClass") ? @"""" : @"|"));
                _stringBuilder.Append($@"{DBQuery.Replace('|', '"')}");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("SettlementList");
        }

        /// <summary>
        /// Returns a single Result column counting the settlements dated today by the database's
        /// CURRENT_DATE. A non-empty user narrows the count to that U_User, so a result of 0 means
        /// no settlement exists yet for today.
        /// </summary>
        public ResponseModel SettlementByDate(CurrentUser model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string DBName = "";

                string UserCode;
                if (model.User != "")
                {
                    // The whole and-clause is built here, so an empty user adds nothing and every
                    // settlement for today is counted.
                    UserCode = " and " + "\"U_User\"" + " = '" + EscapeSqlLiteral(model.User) + "'";
                }
                else
                {
                    UserCode = "";
                }
                string Condition = "";
                if (model.FromDate != string.Empty && model.ToDate != string.Empty)
                {
                    Condition = " and T0.$U_DocDate$ BETWEEN '" + model.FromDate + "' AND '" + model.ToDate + "'";
                }
                string DBQuery = @"SELECT COUNT(*) as ""Result"" FROM ""@OSET"" WHERE ""U_DocDate"" = CURRENT_DATE " + UserCode + @" ";
                _stringBuilder.Append($@"{DBQuery.Replace('|', '"')}");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("SettlementByDate");
        }

        /// <summary>
        /// Returns every denomination row ordered from largest to smallest value.
        /// </summary>
        public ResponseModel SettlementDenomination()
        {
            try
            {
                _responseModel = new ResponseModel();
                string DBName = "";
                // Name is cast to a decimal so that the order is numeric: 100 sorts above 50,
                // whereas as text 50 would sort above 100. Each Name therefore has to hold numeric
                // text for the cast to succeed.
                _stringBuilder.Append(@"SELECT *  FROM ""@DENOMINATION""  T0 ORDER BY CAST(""Name"" AS DECIMAL(18,2)) DESC");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("SettlementDenomination");
        }

        public ResponseModel SettlementExpenses()
        {
            try
            {
                _responseModel = new ResponseModel();
                string DBName = "";
                _stringBuilder.Append(@"SELECT *  FROM ""@EXPENSES"" T0");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("SettlementExpenses");
        }

        #endregion

        #region Posting Schedule Customer List
        public ResponseModel ScheduleCustomerList()
        {
            try
            {
                string DBQuery = @"Select  * from ""@OSCU""";
                _stringBuilder.Append($@"{DBQuery.Replace('|', '"')}");
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("ScheduleCustomerList");
        }
        /// <summary>
        /// Looks up one schedule header by DocNum and returns its van code and its date as
        /// DD/MM/YYYY.
        /// </summary>
        public ResponseModel ScheduleCustomerDetails(ScheduleCustomerHeader model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string DBName = "";
                string DBQuery = @"SELECT (SELECT TOP 1 T0.""CompnyName"" FROM OADM T0) AS ""CompanyCode"", T0.""DocEntry"", T0.""U_VanCode"" AS ""VanCode"", T0.""DocNum"" AS ""ScheduleCustomerNo"", 
                 TO_CHAR(T0.""U_DocDate"", 'DD/MM/YYYY') AS ""ScheduleCustomerDate"" FROM ""@OSCU"" T0 Where T0.""DocNum"" = '" + EscapeSqlLiteral(model.ScheduleCustomerNo) + "'";
                _stringBuilder.Append($@"{DBQuery.Replace('|', '"')}");
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("ScheduleCustomerDetails");
        }
        #endregion

        #region Reports
        /// <summary>
        /// Lists customers, CardType 'C', whose balance is strictly above their credit line. A
        /// balance of 1200 with a line of 1000 is listed; a balance exactly equal to the line is
        /// not.
        /// </summary>
        public ResponseModel ReportCustomerCreditTermsList()
        {
            try
            {
                _responseModel = new ResponseModel();
                string DBName = "";
                _stringBuilder.Append(@"Select ""CardCode"",""CardName"",""Balance"",""CreditLine"" from OCRD Where ""CardType"" ='C' and ""Balance"" >""CreditLine""");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("ReportCustomerCreditTermsList");
        }

        /// <summary>
        /// Lists open invoices that are not cancelled, oldest DocEntry first, with total, paid
        /// amount and remaining balance.
        /// </summary>
        public ResponseModel ReportCustomerOutstandingInvoice(ReportCustomerStatementRequest model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string DBName = "";
                string CustomerCode = model.CustomerCode;
                // The customer code is compared with LIKE, so a caller can pass % to cover all
                // customers. Only invoices with something left to pay are kept: a total of 500
                // with 200 paid gives Balance 300 and is listed, while a fully paid one gives 0
                // and is dropped.
                _stringBuilder.Append(@"Select T0.""CardCode"" as CustomerCode, T0.""CardName"" as CustomerName, T0.""DocNum"" as InvoiceNo, TO_VARCHAR(TO_DATE(T0.""DocDate""), 'DD/MM/YYYY') as InvoiceDate, T0.""DocTotal"" as NetTotal, (T0.""DocTotal"" - T0.""PaidToDate"") as Balance, T0.""PaidToDate"" as  PaidAmt   FROM OINV T0 WHERE T0.""CANCELED"" = 'N' and T0.""CardCode"" like '" + EscapeSqlLiteral(CustomerCode) + @"'  and (T0.""DocTotal"" - T0.""PaidToDate"") > 0 Order by T0.""DocEntry"" Asc");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("ReportCustomerOutstandingInvoice");
        }

        /// <summary>
        /// Sums invoiced quantity per warehouse, product and document status for the sales person
        /// linked to the given user. The customer columns are filled only when a customer code was
        /// supplied.
        /// </summary>
        public ResponseModel ReportInvByProduct(ReportInvByProductRequest model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string DBName = "";
                string Condition = "";
                string UserCode;
                // Each empty filter becomes %, which LIKE treats as match-all for warehouse,
                // customer and status.
                if (model.User != "")
                {
                    UserCode = model.User;
                }
                else
                {
                    UserCode = "%";
                }
                string Status;
                if (model.Status != "")
                {
                    Status = model.Status;
                }
                else
                {
                    Status = "%";
                }
                string Warehouse;
                if (model.Warehouse != "")
                {
                    Warehouse = model.Warehouse;
                }
                else
                {
                    Warehouse = "%";
                }

                string CustomerCode;
                bool IsCustomerSelected = false;
                // The flag records that a customer was really given, because after defaulting
                // CustomerCode is never empty and cannot show that by itself.
                if (model.CustomerCode != "")
                {
                    CustomerCode = model.CustomerCode;
                    IsCustomerSelected = true;
                }
                else
                {
                    CustomerCode = "%";
                }

                // Escaping runs after the defaults are chosen, so a % default passes through as a
                // wildcard.
                string FromDate = EscapeSqlLiteral(model.FromDate);
                string ToDate = EscapeSqlLiteral(model.ToDate);
                UserCode = EscapeSqlLiteral(UserCode);
                Status = EscapeSqlLiteral(Status);
                Warehouse = EscapeSqlLiteral(Warehouse);
                CustomerCode = EscapeSqlLiteral(CustomerCode);

                // The date condition is added only when both raw dates are non-empty; FromDate and
                // ToDate are also echoed as columns either way.
                if (model.FromDate != string.Empty && model.ToDate != string.Empty)
                {
                    Condition = " and T0.$DocDate$ BETWEEN '" + FromDate + "' AND '" + ToDate + "'";
                }
                // Without a customer, the customer columns are blank literals and CardCode is left
                // out of GROUP BY, so quantities for all customers add up into one row per
                // warehouse, item and status.
                if (!IsCustomerSelected)
                {
                    // The sales person is the salesPrson of the first OHEM row whose firstName
                    // equals the user. Inactive = 'N' is tested in WHERE, so lines whose warehouse
                    // has no OWHS match are dropped even though the join is LEFT.
                    string DBQueryData = "Select '" + FromDate + "' as FromDate, '" + ToDate + "' as ToDate, '' as CustomerCode, '' as CustomerName, T0.$DocStatus$,  T1.$WhsCode$ as WarehouseCode, T2.$WhsName$ as WarehouseName, T1.$ItemCode$ as ProductCode, T1.$Dscription$ as ProductName, SUM(T1.$Quantity$) as Quantity FROM OINV T0 LEFT JOIN INV1 T1 ON T0.$DocEntry$ = T1.$DocEntry$ LEFT JOIN OWHS T2 ON T1.$WhsCode$ = T2.$WhsCode$ WHERE T0.$SlpCode$ = (SELECT TOP 1 T0.$salesPrson$ FROM OHEM T0 WHERE T0.$firstName$ = '" + UserCode + "') and T0.$CANCELED$ = 'N' and  T1.$WhsCode$ like '" + Warehouse + "' and T0.$CardCode$ like '" + CustomerCode + "' and T0.$DocStatus$ like '" + Status + "' " + Condition + " and T2.$Inactive$ = 'N' Group by T1.$WhsCode$, T2.$WhsName$,T1.$ItemCode$, T1.$Dscription$, T0.$DocStatus$ Order by T1.$ItemCode$";
                    DBQueryData = DBQueryData.Replace(@"$", (DBName.Equals("MClass") ? @"""" : @"|"));
                    _stringBuilder.Append($@"{DBQueryData.Replace('|', '"')}");

                }
                else
                {
                    // With a customer, CardCode and CardName join GROUP BY, so each row also
                    // carries that customer's code and name.
                    string DBQueryData = "Select '" + FromDate + "' as FromDate, '" + ToDate + "' as ToDate, T0.$CardCode$ as CustomerCode, T0.$CardName$ as CustomerName, T0.$DocStatus$,  T1.$WhsCode$ as WarehouseCode, T2.$WhsName$ as WarehouseName, T1.$ItemCode$ as ProductCode, T1.$Dscription$ as ProductName, SUM(T1.$Quantity$) as Quantity FROM OINV T0 LEFT JOIN INV1 T1 ON T0.$DocEntry$ = T1.$DocEntry$ LEFT JOIN OWHS T2 ON T1.$WhsCode$ = T2.$WhsCode$ WHERE T0.$SlpCode$ = (SELECT TOP 1 T0.$salesPrson$ FROM OHEM T0 WHERE T0.$firstName$ = '" + UserCode + "') and T0.$CANCELED$ = 'N' and  T1.$WhsCode$ like '" + Warehouse + "' and T0.$CardCode$ like '" + CustomerCode + "' and T0.$DocStatus$ like '" + Status + "' " + Condition + " and T2.$Inactive$ = 'N' Group by T1.$WhsCode$, T2.$WhsName$,T1.$ItemCode$, T1.$Dscription$, T0.$CardCode$, T0.$CardName$, T0.$DocStatus$ Order by T1.$ItemCode$";
                    DBQueryData = DBQueryData.Replace(@"$", (DBName.Equals("MClass") ? @"""" : @"|"));
                    _stringBuilder.Append($@"{DBQueryData.Replace('|', '"')}");
                }
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("ReportInvByProduct");
        }
        #endregion
    }
}
