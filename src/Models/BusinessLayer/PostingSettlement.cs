/*
 * Creates or updates a settlement record in the SAP Business One user-defined object "OSET"
 * through the DI API, and can post a journal entry for its expenses. The request is first written
 * as JSON to a timestamped log file. An empty SettlementNo takes the create path: it fills the
 * header, may post a journal entry inside a transaction, adds SET1 and SET2 child rows, adds the
 * record and commits. Otherwise the update path loads the record by DocNum, updates its totals and
 * replaces its child rows. Both paths use the shared oCompany connection and the shared
 * _responseModel, and the return paths shown disconnect before returning.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using DorvoTor.Infrastructure;
using DorvoTor.Models.DomainClasses;
using System.Globalization;
using System.IO;
using SAPbobsCOM;
using System.Web.Http;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Returns the shared _responseModel field after filling its ResponseData, StatusCode and
        /// StatusMessage. It relies on DIAPIConnectCompay having opened oCompany before any DI API
        /// call below.
        /// </summary>
        internal ResponseModel PostingSettlement(PostingSettlementHeader model)
        {
            // Success is detected only by this exact returned text; any other text is treated as
            // the connection error and returned as the Error in the else branch.
            string strSAPCompany = DIAPIConnectCompay();
            int _retCode;
            // Carries either the DocNum on success or the Error text back to the caller inside
            // ResponseData.
            InvoiceReturn _objectReturn = new InvoiceReturn();
            if (strSAPCompany == "Company Connected Successfully")
            {
                #region .Try
                try
                {

                    #region .Request Log

                    // Get the path and the file name
                    string FilePath = "";
                    string FileName = "";
                    // The folder and file name are joined without a separator, so the setting must
                    // end with one for the log to land inside that folder.
                    FilePath = ConfigurationSettings.AppSettings.Get("FilePath");

                    StreamWriter outputFile = null;


                    // The log write has its own try so that a failure to write the file is
                    // swallowed and does not stop the posting.
                    try
                    {
                        string Json = Newtonsoft.Json.JsonConvert.SerializeObject(model);

                        // The timestamp goes down to the second, so two requests within the same
                        // second share one file name.
                        FileName = FilePath + "Settlement" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";

                        // AppendText creates the file if it is missing, otherwise it appends, so
                        // requests that share a name end up as two JSON lines in one file.
                        outputFile = File.AppendText(FileName);

                        outputFile.WriteLine(Json.ToString());
                        outputFile.Close();
                    }
                    catch (Exception _ex)
                    {

                    }

                    #endregion

                    #region Post Data
                    // Collects the journal entry suffix that is appended to the success status
                    // message.
                    string err = "";
                    double grPO = 0;
                    string grDate = "";
                    string strSettlementDate = model.SettlementDate;
                    string strSettlementNo = model.SettlementNo;
                    string strJournalEntryNo = model.JournalEntryNo;
                    string strUser = model.User;


                    string docentry = "";

                    // Only an empty string selects create; a null SettlementNo is not equal to ""
                    // and goes to the update branch, where calling ToString on it throws and the
                    // inner catch returns the error.
                    if (strSettlementNo == "")
                    {
                        // Both operands of the non-short-circuit & are evaluated. A null date or
                        // user is not equal to "" and passes this check.
                        if (strSettlementDate != "" & strUser != "")
                        {
                            #region .Default
                            int intRetcode = 0;
                            try
                            {

                                SAPbobsCOM.CompanyService oCompanyService;
                                GeneralService oGeneralService;
                                GeneralData oGeneralData, oChild;
                                GeneralDataCollection oChildren;

                                #region General Service

                                oCompanyService = oCompany.GetCompanyService();
                                // "OSET" is the object code used for both create and update; its
                                // child tables are SET1 and SET2.
                                oGeneralService = oCompanyService.GetGeneralService("OSET");
                                oGeneralData = (SAPbobsCOM.GeneralData)(oGeneralService.GetDataInterface(SAPbobsCOM.GeneralServiceDataInterfaces.gsGeneralData));

                                #endregion

                                DateTime dtSettlementDate;

                                strSettlementDate = model.SettlementDate;

                                // The parse result is not checked; when the text is not in
                                // yyyyMMdd form, dtSettlementDate stays DateTime.MinValue, and
                                // that value is written to U_DocDate.
                                DateTime.TryParseExact(strSettlementDate, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtSettlementDate);

                                #region Header Data

                                oGeneralData.SetProperty("U_User", model.User);
                                oGeneralData.SetProperty("U_DocDate", dtSettlementDate);
                                // Amounts are stored as their ToString text, so their format
                                // follows the current culture.
                                oGeneralData.SetProperty("U_TotCash", model.TotalCash.ToString());
                                oGeneralData.SetProperty("U_LocCode", model.LocationCode.ToString());
                                oGeneralData.SetProperty("U_TotalExp", model.TotalExpense.ToString());

                                #endregion

                                #region .JournalEntry

                                if (Convert.ToDouble(model.TotalExpense) > 0)
                                {
                                    SAPbobsCOM.JournalEntries oJournalEntries;

                                    oJournalEntries = (SAPbobsCOM.JournalEntries)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oJournalEntries);
                                    // All three journal dates use the current server time, not the
                                    // settlement date.
                                    oJournalEntries.DueDate = System.DateTime.Now;
                                    oJournalEntries.ReferenceDate = System.DateTime.Now;
                                    oJournalEntries.TaxDate = System.DateTime.Now;

                                    // Expense lines with an amount of zero or less are skipped,
                                    // and so are groups with no row in @EXPENSES. If none remain,
                                    // the entry has no filled lines when it is added.
                                    foreach (var obj in model.PostingSettlementExpensesDetails)
                                    {

                                        if (Convert.ToDouble(obj.Amount) > 0)
                                        {
                                            // Single quotes in GroupNo are doubled so that the
                                            // value stays inside the SQL string literal.
                                            string strsql = "Select \"U_DebitAccount\",\"U_CreditAccount\" from \"@EXPENSES\" Where \"Code\" = '" + obj.GroupNo.ToString().Replace("'", "''") + "' ";
                                            Recordset rs = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                                            rs.DoQuery(strsql);

                                            // Each matching expense adds a balanced pair of lines:
                                            // with an amount of 250, the first column's account is
                                            // debited 250 and the second column's account is
                                            // credited 250. Setting the fields and then calling
                                            // Lines.Add moves on to a fresh line for the next
                                            // pair.
                                            if (rs.RecordCount > 0)
                                            {
                                                oJournalEntries.Lines.AccountCode = Convert.ToString(rs.Fields.Item(0).Value);
                                                oJournalEntries.Lines.Credit = 0;
                                                oJournalEntries.Lines.Debit = Convert.ToDouble(obj.Amount.ToString());
                                                oJournalEntries.Lines.Add();

                                                oJournalEntries.Lines.AccountCode = Convert.ToString(rs.Fields.Item(1).Value);
                                                oJournalEntries.Lines.Credit = Convert.ToDouble(obj.Amount.ToString());
                                                oJournalEntries.Lines.Debit = 0;
                                                oJournalEntries.Lines.Add();
                                            }
                                        }
                                    }

                                    int intnetRetcode = -1;

                                    // The transaction is opened before the journal entry is added,
                                    // so a later exception in the catch below rolls the entry
                                    // back. A successful settlement add then commits both together
                                    // further down.
                                    oCompany.StartTransaction();
                                    intnetRetcode = oJournalEntries.Add();

                                    // A nonzero code means the add failed. The error text is read
                                    // before the rollback and disconnect, and here ResponseData
                                    // gets the plain string rather than an InvoiceReturn.
                                    if (intnetRetcode != 0)
                                    {
                                        string strErrorMsg = oCompany.GetLastErrorDescription().ToString();
                                        if (oCompany.InTransaction) { oCompany.EndTransaction(BoWfTransOpt.wf_RollBack); }
                                        if (oCompany.Connected) { oCompany.Disconnect(); }
                                        // Double quotes in the SAP message are replaced with
                                        // spaces before it is returned.
                                        strErrorMsg = "Settlement, Journal Entry posting failed :" + strErrorMsg.ToString().Replace('"', ' ').Trim();
                                        _responseModel.ResponseData = strErrorMsg;
                                        _responseModel.StatusCode = (int)StatusCode.BadRequest;
                                        _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                        return _responseModel;
                                    }
                                    else
                                    {
                                        // GetNewObjectKey gives the key of the journal entry just
                                        // added. Storing it in U_JENo links the settlement header
                                        // to that entry.
                                        string strJENumber = oCompany.GetNewObjectKey().ToString();

                                        oGeneralData.SetProperty("U_JENo", strJENumber.ToString());
                                        err = " and Journal Entry Posted Successfully, JournalEntry No : " + strJENumber;
                                    }
                                }

                                #endregion

                                #region .Child Data

                                #region .Settlement Details

                                // Adds one SET1 row for each settlement detail in the request,
                                // keeping the request's order.
                                foreach (var objSettlement in model.PostingSettlementDetails)
                                {
                                    oChildren = oGeneralData.Child("SET1");
                                    oChild = oChildren.Add();
                                    oChild.SetProperty("U_Currency", objSettlement.Currency.ToString());
                                    oChild.SetProperty("U_Count", objSettlement.Count.ToString());
                                    oChild.SetProperty("U_Total", objSettlement.Total.ToString());
                                }

                                #endregion

                                #region .Expenses Details

                                // Unlike the journal lines, every expense detail becomes a SET2
                                // row, including zero amounts and groups missing from @EXPENSES.
                                foreach (var objExpenses in model.PostingSettlementExpensesDetails)
                                {
                                    oChildren = oGeneralData.Child("SET2");
                                    oChild = oChildren.Add();
                                    oChild.SetProperty("U_GroupNo", objExpenses.GroupNo.ToString());
                                    oChild.SetProperty("U_GroupNme", objExpenses.GroupName.ToString());
                                    oChild.SetProperty("U_Amount", objExpenses.Amount.ToString());
                                }

                                #endregion

                                #endregion

                                _retCode = 0;

                                // Persists the header and both child tables. An exception here
                                // reaches the catch, which rolls back a journal entry posted
                                // above.
                                oGeneralService.Add(oGeneralData);

                                // Marks success for the check that follows the catch.
                                intRetcode = 1;
                            }
                            catch (Exception ex)
                            {
                                InvoiceReturn objReturn = new InvoiceReturn();
                                var strErrorMsg = ex.Message;
                                // Rolls back only if the journal entry transaction was opened,
                                // then returns the exception message prefixed with "Settlement :".
                                if (oCompany.InTransaction) { oCompany.EndTransaction(BoWfTransOpt.wf_RollBack); }
                                if (oCompany.Connected) { oCompany.Disconnect(); }
                                objReturn.Error = "Settlement :" + strErrorMsg.ToString().Replace('"', ' ').Trim();
                                _responseModel.ResponseData = objReturn;
                                _responseModel.StatusCode = (int)StatusCode.BadRequest;
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;
                            }

                            if (intRetcode != 0)
                            {
                                // The new number is taken as the highest DocNum in @OSET, queried
                                // after the add and before the commit.
                                string strDocNum = SingleQueryOrZero("Select Max(\"DocNum\") from \"@OSET\" ");
                                _objectReturn.DocNum = strDocNum;
                                // A transaction is open only when a journal entry was posted;
                                // otherwise the add already stands and there is nothing to commit.
                                if (oCompany.InTransaction)
                                {
                                    oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                }
                                if (oCompany.Connected) { oCompany.Disconnect(); }

                                _responseModel.ResponseData = _objectReturn;
                                _responseModel.StatusCode = (int)StatusCode.OK;
                                _responseModel.StatusMessage = "Settlement Created Successfully" + err;
                                return _responseModel;
                            }
                            #endregion
                        }
                        else
                        {
                            // A missing date or user returns a bad request before any SAP object
                            // is created.
                            if (oCompany.Connected) { oCompany.Disconnect(); }
                            _objectReturn.Error = "Settlement : Settlement Date and User are required";
                            _responseModel.ResponseData = _objectReturn;
                            _responseModel.StatusCode = (int)StatusCode.BadRequest;
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;
                        }
                    }
                    else
                    {
                        #region .Update

                        SAPbobsCOM.CompanyService oCompanyService;
                        SAPbobsCOM.GeneralService oGeneralService;
                        SAPbobsCOM.GeneralData oGeneralData, oChild;
                        SAPbobsCOM.GeneralDataCollection oChildren;

                        SAPbobsCOM.GeneralDataParams oGeneralParams;



                        int intRetcode = 0;

                        try
                        {
                            Recordset rs = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                            // SettlementNo holds the document number. Converting it to int keeps
                            // the query numeric; non-numeric text throws a FormatException, which
                            // the catch below returns.
                            string strQuery = "Select \"DocEntry\" From \"@OSET\" Where \"DocNum\" = " + Convert.ToInt32(model.SettlementNo.ToString()).ToString();
                            rs.DoQuery(strQuery);

                            // Takes the DocEntry from the current row of the recordset; DocEntry
                            // rather than DocNum is the key GetByParams needs.
                            int intDocEntry = Convert.ToInt32(rs.Fields.Item(0).Value);

                            oCompanyService = oCompany.GetCompanyService();
                            oGeneralService = oCompanyService.GetGeneralService("OSET");

                            #region General Params

                            oGeneralParams = (SAPbobsCOM.GeneralDataParams)(oGeneralService.GetDataInterface(SAPbobsCOM.GeneralServiceDataInterfaces.gsGeneralDataParams));
                            // The params select the stored record by DocEntry so that GetByParams
                            // can load it.
                            oGeneralParams.SetProperty("DocEntry", intDocEntry);

                            #endregion

                            #region General Data

                            oGeneralData = (SAPbobsCOM.GeneralData)(oGeneralService.GetDataInterface(SAPbobsCOM.GeneralServiceDataInterfaces.gsGeneralData));
                            // The loaded record replaces the empty data interface fetched on the
                            // line above.
                            oGeneralData = oGeneralService.GetByParams(oGeneralParams);

                            #endregion

                            #region .Header Data

                            // Only the two totals are changed in the header; user, date and
                            // location keep their stored values.
                            oGeneralData.SetProperty("U_TotCash", model.TotalCash.ToString());
                            oGeneralData.SetProperty("U_TotalExp", model.TotalExpense.ToString());

                            #endregion

                            #region .JournalEntry

                            // A journal entry is posted only when the request carries no journal
                            // entry number and the total expense is positive. ToString on a null
                            // JournalEntryNo throws, and the catch below returns that error.
                            if (model.JournalEntryNo.ToString() == "" & Convert.ToDouble(model.TotalExpense) > 0)
                            {
                                SAPbobsCOM.JournalEntries oJournalEntries;

                                oJournalEntries = (SAPbobsCOM.JournalEntries)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oJournalEntries);
                                oJournalEntries.DueDate = System.DateTime.Now;
                                oJournalEntries.ReferenceDate = System.DateTime.Now;
                                oJournalEntries.TaxDate = System.DateTime.Now;

                                foreach (var obj in model.PostingSettlementExpensesDetails)
                                {

                                    if (Convert.ToDouble(obj.Amount) > 0)
                                    {
                                        string strsql = "Select \"U_DebitAccount\",\"U_CreditAccount\" from \"@EXPENSES\" Where \"Code\" = '" + obj.GroupNo.ToString().Replace("'", "''") + "' ";
                                        Recordset rs1 = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                                        rs1.DoQuery(strsql);

                                        if (rs1.RecordCount > 0)
                                        {
                                            oJournalEntries.Lines.AccountCode = Convert.ToString(rs1.Fields.Item(0).Value);
                                            oJournalEntries.Lines.Credit = 0;
                                            oJournalEntries.Lines.Debit = Convert.ToDouble(obj.Amount.ToString());
                                            oJournalEntries.Lines.Add();

                                            oJournalEntries.Lines.AccountCode = Convert.ToString(rs1.Fields.Item(1).Value);
                                            oJournalEntries.Lines.Credit = Convert.ToDouble(obj.Amount.ToString());
                                            oJournalEntries.Lines.Debit = 0;
                                            oJournalEntries.Lines.Add();
                                        }
                                    }
                                }

                                int intnetRetcode = -1;

                                // No transaction is started in this path, so a successful add
                                // stands on its own, whatever the later Update call does.
                                intnetRetcode = oJournalEntries.Add();

                                if (intnetRetcode != 0)
                                {
                                    string strErrorMsg = oCompany.GetLastErrorDescription().ToString();
                                    if (oCompany.Connected) { oCompany.Disconnect(); }
                                    strErrorMsg = "Settlement, Journal Entry posting failed :" + strErrorMsg.ToString().Replace('"', ' ').Trim();
                                    _responseModel.ResponseData = strErrorMsg;
                                    _responseModel.StatusCode = (int)StatusCode.BadRequest;
                                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                    return _responseModel;
                                }
                                else
                                {
                                    string strJENumber = oCompany.GetNewObjectKey().ToString();

                                    // Records the new entry on the header; the request's
                                    // JournalEntryNo is not changed.
                                    oGeneralData.SetProperty("U_JENo", strJENumber.ToString());
                                    err = " and Journal Entry Posted Successfully, JournalEntry No : " + strJENumber;
                                }
                            }

                            #endregion

                            #region .Child Data

                            #region .Settlement Details

                            //remove child data
                            oChildren = oGeneralData.Child("SET1");
                            // Rows are removed from the last index down so that removing one does
                            // not shift the indices still to be visited. The loop clears SET1 so
                            // that it is fully replaced by the request's rows.
                            for (int i = oChildren.Count - 1; i >= 0; i--)
                            {
                                oChildren.Remove(i);
                            }

                            foreach (var objSettlement in model.PostingSettlementDetails)
                            {
                                oChildren = oGeneralData.Child("SET1");
                                oChild = oChildren.Add();
                                oChild.SetProperty("U_Currency", objSettlement.Currency.ToString());
                                oChild.SetProperty("U_Count", objSettlement.Count.ToString());
                                oChild.SetProperty("U_Total", objSettlement.Total.ToString());
                            }

                            #endregion

                            #region .Expenses Details

                            // Expense rows are replaced only when the request has no journal entry
                            // number. When an entry was just posted above, this is still true, so
                            // SET2 is rebuilt from the same rows that fed the entry.
                            if (model.JournalEntryNo == "")
                            {
                                //remove child data
                                oChildren = oGeneralData.Child("SET2");
                                for (int i = oChildren.Count - 1; i >= 0; i--)
                                {
                                    oChildren.Remove(i);
                                }

                                foreach (var objExpenses in model.PostingSettlementExpensesDetails)
                                {
                                    oChildren = oGeneralData.Child("SET2");
                                    oChild = oChildren.Add();
                                    oChild.SetProperty("U_GroupNo", objExpenses.GroupNo.ToString());

                                    oChild.SetProperty("U_GroupNme", objExpenses.GroupName.ToString());
                                    oChild.SetProperty("U_Amount", objExpenses.Amount.ToString());
                                }
                            }
                            #endregion

                            #endregion

                            _retCode = 0;

                            // Writes the header and child changes back to the existing record; a
                            // failure throws into the catch below.
                            oGeneralService.Update(oGeneralData);

                            intRetcode = 1;
                        }
                        catch (Exception ex)
                        {
                            InvoiceReturn objReturn = new InvoiceReturn();
                            var strErrorMsg = ex.Message;
                            if (oCompany.Connected) { oCompany.Disconnect(); }
                            objReturn.Error = "Settlement :" + strErrorMsg.ToString().Replace('"', ' ').Trim();
                            _responseModel.ResponseData = objReturn;
                            _responseModel.StatusCode = (int)StatusCode.BadRequest;
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;
                        }

                        if (intRetcode != 0)
                        {
                            string strDocEntry = oCompany.GetNewObjectKey().ToString();

                            // The update returns the DocNum the caller sent, not a value read back
                            // from SAP.
                            string strDocNum = model.SettlementNo;

                            _objectReturn.DocNum = strDocNum;
                            // Commits only if a transaction happens to be open on the shared
                            // connection.
                            if (oCompany.InTransaction)
                            {
                                oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                            }
                            if (oCompany.Connected) { oCompany.Disconnect(); }

                            _responseModel.ResponseData = _objectReturn;
                            _responseModel.StatusCode = (int)StatusCode.OK;
                            _responseModel.StatusMessage = "Settlement Updated Successfully " + err;
                            return _responseModel;
                        }

                        #endregion
                    }

                    #endregion
                }
                #endregion
                #region .Catch

                catch (Exception ex)
                {

                    // Catches errors outside the inner try blocks, such as a failed log-path read
                    // or a null detail list. It returns the full exception text, stack trace
                    // included, unlike the inner catches, which return only the message.
                    if (oCompany.Connected) { oCompany.Disconnect(); }

                    _objectReturn.Error = ex.ToString();
                    _responseModel.ResponseData = _objectReturn;
                    _responseModel.StatusCode = (int)StatusCode.BadRequest;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
                #endregion
            }
            else
            {
                // Disconnects only if the failed connect attempt left the company connected.
                if (oCompany.Connected) { oCompany.Disconnect(); }

                _objectReturn.Error = strSAPCompany.ToString();
                _responseModel.ResponseData = _objectReturn;
                _responseModel.StatusCode = (int)StatusCode.BadRequest;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
            // The branches above return on their own; this return covers a path where intRetcode
            // stays 0 after its try, which the catch blocks prevent, and it satisfies the
            // compiler's rule that every path returns.
            return _responseModel;
        }
    }
}
