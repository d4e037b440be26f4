/*
 * Serves warehouse and finance requests against an SAP Business One company. Four read methods
 * build SQL text into the shared _stringBuilder: transfer requests, pick-list lines for a sales
 * order, expense account codes, and a query supplied by the caller. Each copies that text into
 * Query and a new SqlConnectionData, then returns that object's responseData result. The two
 * posting methods instead call DIAPIConnectCompay, go on only when it returns the exact success
 * text, and then add or update objects on oCompany through the DI API. PostingPickList either
 * creates a pick list from a sales order and assigns bins to it in one transaction, or marks an
 * existing pick list as picked. PostingJournalEntries writes the request to a JSON file and posts
 * a balanced two-line entry.
 */
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.LogTracker;
using DorvoTor.Models.SqlConnections;
using Newtonsoft.Json;
using SAPbobsCOM;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Builds the transfer-request (OWTQ) list query from three filters: document status, an
        /// optional date range, and a warehouse on either the outgoing or the incoming side. Any
        /// exception here is only logged, and the method still returns whatever responseData
        /// yields.
        /// </summary>
        public ResponseModel InventoryTransferRequestList(StockTransferListRequest model)
        {
            try
            {
                _responseModel = new ResponseModel();
                var DocStatus = "";

                // An empty status becomes "%", so the LIKE test below matches any status. A value
                // such as "O" matches only that status.
                if (model.DocStatus != "")
                {
                    DocStatus = model.DocStatus;
                }
                else
                {
                    DocStatus = "%";
                }

                // The date filter is built only when both bounds are given. It is kept in the
                // Query field, which is spliced into the WHERE clause below.
                if (model.FromDate != string.Empty && model.ToDate != string.Empty)
                {
                    string Q1 = " and T0.\"DocDate\"  BETWEEN '" + EscapeSqlValue(model.FromDate) + "' and '" + EscapeSqlValue(model.ToDate) + "'";
                    Query = Q1;
                }

                string Iorout = string.Empty;
                // The exact text "Out" filters on Filler, which the select exposes as FromWhsCode,
                // the source warehouse. Any other value, including an empty one, filters on the
                // destination ToWhsCode.
                if (model.InorOut == "Out")
                {
                    Iorout = @" and T0.""Filler"" = '" + EscapeSqlValue(model.WarehouseCode) + "' ";
                }
                else
                {
                    Iorout = @" and T0.""ToWhsCode"" = '" + EscapeSqlValue(model.WarehouseCode) + "' ";
                }

                // Dates come out as DD/MM/YYYY text, and a null date becomes an empty string. The
                // joins are LEFT OUTER, so a request with no salesperson or an unknown warehouse
                // still appears with null names. Cancelled requests are excluded, and the highest
                // DocNum comes first.
                string query = @"SELECT T0.""DocEntry"", T0.""DocNum"", T0.""ObjType"", T0.""DocStatus"", 
                                IFNULL(TO_VARCHAR(T0.""DocDate"",'DD/MM/YYYY'),'') AS ""DocDate"", 
                                IFNULL(TO_VARCHAR(T0.""DocDueDate"",'DD/MM/YYYY'),'') AS ""DocDueDate"",
                                T0.""CardCode"", T0.""CardName"", T0.""DocTotal"", T0.""SlpCode"",
                                T0.""CntctCode"", T0.""Series"",  T0.""Filler"" as ""FromWhsCode"", T0.""ToWhsCode"",
                                '' as ""U_INorOUT"",  T3.""SlpName"" As ""User"", T6.""WhsName"" as ""FromWarehouseName"", T5.""WhsName"" as ""ToWarehouseName"" FROM OWTQ T0 
                                LEFT OUTER JOIN OSLP T3 ON T3.""SlpCode"" = T0.""SlpCode"" 
                                LEFT OUTER JOIN OWHS T5 ON T5.""WhsCode"" = T0.""ToWhsCode""
                                LEFT OUTER JOIN OWHS T6 ON T6.""WhsCode"" = T0.""Filler""
                                WHERE T0.""CANCELED"" = 'N' and T0.""DocStatus"" like '" + EscapeSqlValue(DocStatus) + "' " + Query + " " + Iorout + " ORDER BY T0.\"DocNum\" DESC";

                // Every "@" in the assembled text becomes a double quote, including any inside the
                // inserted filter values.
                query = query.Replace("@", "\"");
                // The text is appended to the shared builder, and Query is then overwritten with
                // the builder's full contents. After this call, Query holds the whole statement
                // rather than only the date fragment.
                _stringBuilder.Append(query);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("InventoryTransferRequestList");
        }

        /// <summary>
        /// Returns one row per item on the pick lists linked to a sales order number, with summed
        /// picked and released quantities. An exception is only logged before responseData is
        /// called.
        /// </summary>
        public ResponseModel PickListDetails(SalesOrder model)
        {
            try
            {
                _responseModel = new ResponseModel();
                var DocNum = "";
                // An empty order number is replaced by "%". The filter below compares DocNum with
                // =, not LIKE.
                if (model.SalesOrderNo != "")
                {
                    DocNum = model.SalesOrderNo;
                }
                else
                {
                    DocNum = "%";
                }
                // Pick-list header OPKL is joined to its lines PKL1, and then to sales order lines
                // RDR1 when BaseObject is 17. Balance is summed order quantity minus summed picked
                // quantity: ordered 10 and picked 4 gives 6. Because the WHERE clause tests
                // T3.DocNum, rows with no matching order are dropped. StockInHand is always the
                // constant '0'.
                _stringBuilder.Append(@"SELECT 
    T3.""DocNum"",
    T3.""CardCode"",
    T3.""CardName"",
    T3.""DocDate"",
    T0.""PickDate"",
    T0.""OwnerCode"",
    T0.""Name"",
    T0.""Status"", 
T2.""ItemCode"" As ""ItemCode"",
    T2.""Dscription"" As ""ItemName"",
    T2.""UomCode"",
    SUM(T1.""PickQtty"") AS ""PICK_QTY."",
    SUM(T1.""RelQtty"") AS ""RELEASE_QTY."",
    SUM(T2.""Quantity"") as OrderQty,
    SUM(T2.""Quantity"") - SUM(T1.""PickQtty"") as Balance,T3.""DocStatus"", '0' StockInHand
FROM      
    OPKL T0
INNER JOIN 
    PKL1 T1 ON T0.""AbsEntry"" = T1.""AbsEntry""    
LEFT  JOIN  
    RDR1 T2 ON T2.""DocEntry"" = T1.""OrderEntry"" AND T1.""OrderLine"" = T2.""LineNum"" AND ""BaseObject"" = 17     
LEFT  JOIN  
    ORDR T3 ON T2.""DocEntry"" = T3.""DocEntry"" and T3.""ObjType"" = T1.""BaseObject""
WHERE     
    T3.""DocNum"" = '" + EscapeSqlValue(DocNum) + @"'
GROUP BY 
    T2.""Dscription"",
    T0.""PickDate"",
    T0.""OwnerCode"",
    T0.""Name"",
    T0.""Status"",
     T2.""ItemCode"",
    T2.""UomCode"",
    T3.""DocNum"",
    T3.""CardCode"",
    T3.""CardName"",
    T3.""DocDate"",
    T3.""DocDate"",
    T3.""DocStatus"",
    T2.""Quantity""

");
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("PickListDetails");
        }

        /// <summary>
        /// Has two modes. With an order number and an order status of "O", it creates a pick list
        /// for that order and then assigns bins and picked quantities. Otherwise, given a pick-list
        /// number, it sets each line's picked quantity to its released quantity. The result carries
        /// the pick-list key in DocNum, or a message in Error.
        /// </summary>
        internal ResponseModel PostingPickList(PostingPickList model)
        {
            var status = DIAPIConnectCompay();
            InvoiceReturn invreturn = new InvoiceReturn();
            // The DI API connection counts as usable only if the helper returns this exact string.
            // Any other text is passed back to the caller as the error.
            if (status == "Company Connected Successfully")
            {
                try
                {
                    {
                        if (model.SalesOrderNo != string.Empty && model.SODocStatus == "O")
                        {
                            SAPbobsCOM.Documents oSalesOrder = null;
                            SAPbobsCOM.Document_Lines oSOLine = null;
                            SAPbobsCOM.PickLists oPickList = null;
                            PickLists_Lines oPickList_Lines = null;
                            oSalesOrder = (SAPbobsCOM.Documents)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oOrders);
                            SAPbobsCOM.Recordset Recordset = (SAPbobsCOM.Recordset)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                            int DocEntry = 0;
                            string PickListDate = "";
                            // Looks up the order's internal DocEntry and its date as YYYYMMDD. If
                            // no order matches, DocEntry stays 0 and the fallback date stays
                            // empty.
                            Recordset.DoQuery("SELECT \"DocEntry\", TO_VARCHAR(\"DocDate\", 'YYYYMMDD') from ORDR where \"DocNum\" = '" + EscapeSqlValue(model.SalesOrderNo) + "'");
                            if (Recordset.RecordCount > 0)
                            {
                                Recordset.MoveFirst();
                                DocEntry = Recordset.Fields.Item(0).Value;
                                PickListDate = Recordset.Fields.Item(1).Value;
                            }
                            // When no pick date is supplied, the sales order's own date is used.
                            if (model.PickListDate == string.Empty)
                            {
                                model.PickListDate= PickListDate;
                            }
                            oSalesOrder.GetByKey(DocEntry);
                            oSOLine = oSalesOrder.Lines;
                            oPickList = (SAPbobsCOM.PickLists)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oPickLists);
                            // The date must be exactly eight digits in year-month-day order.
                            // Anything else, including an empty string when no order was found,
                            // throws a FormatException, which the outer catch returns as the
                            // error.
                            DateTime date = DateTime.ParseExact(model.PickListDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                            oPickList.PickDate = date;
                            oPickList_Lines = oPickList.Lines;
                            int line = 0;
                            // Each request detail becomes one pick-list line pointing at the order
                            // (object type 17). The order row is found by ItemCode, so an item
                            // that appears on several order lines resolves to the first row the
                            // query returns. If no row matches, SingleQuery returns "" and
                            // Convert.ToInt32 throws.
                            foreach (PostingPickListDetails item in model.PostingPickListDetails)
                            {
                                oSOLine.SetCurrentLine(line);
                                oPickList_Lines.BaseObjectType = "17";
                                oPickList_Lines.OrderEntry = oSalesOrder.DocEntry;
                                string LineNum = SingleQuery("Select \"LineNum\" from RDR1 where \"ItemCode\" = '" + EscapeSqlValue(item.ItemCode) + "' and \"DocEntry\" = '" + DocEntry + "' ");
                                oPickList_Lines.OrderRowID = Convert.ToInt32(LineNum);
                                oPickList_Lines.ReleasedQuantity = Convert.ToDouble(item.ReleaseQty);
                                // Lines.Add moves the line cursor to a fresh line, so the next
                                // detail fills a new row.
                                oPickList_Lines.Add();
                                line++;
                            }
                            // The transaction starts just before the add, so the new pick list and
                            // the bin update below are committed or rolled back together.
                            oCompany.StartTransaction();
                            int resultAdd = oPickList.Add();

                            // A non-zero return means the DI API rejected the pick list. The
                            // rollback has to come before Disconnect, while the transaction still
                            // belongs to this connection.
                            if (resultAdd != 0)
                            {
                                InvoiceReturn invReturn = new InvoiceReturn();
                                string error = oCompany.GetLastErrorDescription().ToString();
                                if (oCompany.InTransaction)
                                {
                                    oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                                }
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                invReturn.Error = "PickList for Sales order :" + error.ToString().Replace('"', ' ').Trim();
                                _responseModel.ResponseData = invReturn;
                                _responseModel.StatusCode = (int)StatusCodes.Failed;
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;
                            }
                            else
                            {
                                // GetNewObjectKey returns the new pick list's AbsEntry. That key
                                // is reloaded below and returned to the caller as DocNum.
                                string absoluteEntry = oCompany.GetNewObjectKey().ToString();
                                string PickListNo = absoluteEntry;
                                {
                                    oPickList = null;
                                    oPickList_Lines = null;
                                    // The pick list is fetched again by key, so the update works
                                    // on the saved document and its saved lines.
                                    oPickList = (PickLists)oCompany.GetBusinessObject(BoObjectTypes.oPickLists);
                                    if (oPickList.GetByKey(Convert.ToInt32(absoluteEntry)))
                                    {
                                        oPickList_Lines = oPickList.Lines;
                                        int line2 = 0;
                                        // The saved lines are walked by position (line2), assuming
                                        // they are in the same order as the request details. Each
                                        // line gets one bin allocation for its full released
                                        // quantity, and its picked quantity is set to the released
                                        // quantity.
                                        foreach (PostingPickListDetails Itemdetails in model.PostingPickListDetails)
                                        {
                                            oPickList_Lines.SetCurrentLine(line2);
                                            // The bin's AbsEntry comes from OBIN by BinCode. An
                                            // unknown bin code gives "", and the conversion throws
                                            // into the outer catch while the transaction is still
                                            // open.
                                            oPickList_Lines.BinAllocations.BinAbsEntry = Convert.ToInt32(SingleQuery("Select \"AbsEntry\" from  OBIN Where \"BinCode\" = '" + EscapeSqlValue(Itemdetails.BinLocationCode) + "'"));

                                            string ILine = SingleQuery("Select \"LineNum\" from RDR1 where \"ItemCode\" = '" + EscapeSqlValue(Itemdetails.ItemCode) + "' and \"DocEntry\" = '" + DocEntry + "' ");
                                            oPickList_Lines.BinAllocations.BaseLineNumber = Convert.ToInt32(ILine);
                                            oPickList_Lines.BinAllocations.Quantity = oPickList_Lines.ReleasedQuantity;
                                            oPickList_Lines.BinAllocations.Add();
                                            oPickList_Lines.PickedQuantity = oPickList_Lines.ReleasedQuantity;
                                            line2++;
                                        }
                                        var result = oPickList.Update();
                                        // If the update fails, the pick list added above is rolled
                                        // back as well, so nothing is left half-created.
                                        if (result != 0)
                                        {
                                            if (oCompany.InTransaction)
                                            {
                                                oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                                            }
                                            InvoiceReturn invReturn = new InvoiceReturn();
                                            string error = oCompany.GetLastErrorDescription().ToString();
                                            if (oCompany.Connected)
                                            {
                                                oCompany.Disconnect();
                                            }
                                            invReturn.Error = "Picked List Update Failed :" + error.ToString().Replace('"', ' ').Trim();
                                            _responseModel.ResponseData = invReturn;
                                            _responseModel.StatusCode = (int)StatusCodes.Failed;
                                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                            return _responseModel;
                                        }

                                    }

                                    // This point is also reached when GetByKey finds nothing. In
                                    // that case the added pick list is committed without bin
                                    // allocations.
                                    invreturn.DocNum = PickListNo;
                                    if (oCompany.InTransaction)
                                    {
                                        oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                                    }
                                    if (oCompany.Connected)
                                    {
                                        oCompany.Disconnect();
                                    }
                                    _responseModel.ResponseData = invreturn;
                                    _responseModel.StatusCode = (int)StatusCodes.Success;
                                    _responseModel.StatusMessage = "PickList for Sales Order '" + model.SalesOrderNo + "' Created Successfully";
                                    return _responseModel;
                                }

                            }
                        }
                        else
                        {
                            // Reached when no order number is given or the order status is not
                            // "O".
                            if (model.PickListNo != "")
                            {
                                SAPbobsCOM.PickLists oPickList = null;
                                SAPbobsCOM.PickLists_Lines oPickList_Lines = null;
                                oPickList = (SAPbobsCOM.PickLists)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oPickLists);

                                int pickListEntry;
                                // If the number does not parse, pickListEntry stays 0.
                                int.TryParse(model.PickListNo, out pickListEntry);
                                if (oPickList.GetByKey(pickListEntry))
                                {
                                    oPickList_Lines = oPickList.Lines;
                                    // Marks every existing line as fully picked. No transaction is
                                    // opened on this path.
                                    for (int i = 0; i < oPickList_Lines.Count; i++)
                                    {
                                        oPickList_Lines.SetCurrentLine(i);
                                        oPickList_Lines.PickedQuantity = oPickList_Lines.ReleasedQuantity;
                                    }
                                    int lRetCode = oPickList.Update();
                                    if (lRetCode != 0)
                                    {
                                        string error = oCompany.GetLastErrorDescription().ToString();
                                        if (oCompany.Connected)
                                        {
                                            oCompany.Disconnect();
                                        }
                                        invreturn.Error = "Picked List Update Failed :" + error.ToString().Replace('"', ' ').Trim();
                                        _responseModel.ResponseData = invreturn;
                                        _responseModel.StatusCode = (int)StatusCodes.Failed;
                                        _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                        return _responseModel;
                                    }
                                    invreturn.DocNum = model.PickListNo;
                                    if (oCompany.Connected)
                                    {
                                        oCompany.Disconnect();
                                    }
                                    _responseModel.ResponseData = invreturn;
                                    _responseModel.StatusCode = (int)StatusCodes.Success;
                                    _responseModel.StatusMessage = "PickList '" + model.PickListNo + "' Picked Successfully";
                                    return _responseModel;
                                }
                                else
                                {
                                    if (oCompany.Connected)
                                    {
                                        oCompany.Disconnect();
                                    }
                                    invreturn.Error = "PickList '" + model.PickListNo + "' not found";
                                    _responseModel.ResponseData = invreturn;
                                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                    return _responseModel;
                                }
                            }
                            else
                            {
                                // This message is returned whenever neither an open order nor a
                                // pick-list number was supplied.
                                invreturn.Error = "Sales Order Status must be open";
                                _responseModel.ResponseData = invreturn;
                                _responseModel.StatusCode = (int)StatusCodes.Failed;
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;
                            }
                        }
                        
                    }
                }
                catch (Exception ex)
                {
                    // Catches anything thrown in either mode, such as date or number conversions
                    // and DI API calls. The full exception text is returned as the error.
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    invreturn.Error = ex.ToString();
                    _responseModel.ResponseData = invreturn;
                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                // The connection helper's message is handed back to the caller as the error text.
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
                invreturn.Error = status.ToString();
                _responseModel.ResponseData = invreturn;
                _responseModel.StatusCode = (int)StatusCodes.Failed;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
            return _responseModel;

        }

        /// <summary>
        /// Lists accounts flagged U_ShowInList = 'Yes' that are postable and whose code starts with
        /// 6.
        /// </summary>
        public ResponseModel AccountCodeList()
        {
            try
            {
                _responseModel = new ResponseModel();

                _stringBuilder.Append(@"Select ""AcctCode"",""AcctName"" from OACT Where ""U_ShowInList"" = 'Yes' AND ""AcctCode"" like '6%' and ""Postable"" = 'Y'");
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("AccountCodeList");
        }

        /// <summary>
        /// Runs the caller's _String text unchanged as the whole query and returns the result under
        /// the name "CheckColumn".
        /// </summary>
        internal ResponseModel CheckColumn(CheckColumnReq model)
        {
            try
            {
                _responseModel = new ResponseModel();
                _stringBuilder.Append(model._String);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("CheckColumn");
        }

        /// <summary>
        /// Writes the request to a timestamped JSON text file, then posts a journal entry when
        /// JournalEntryNo is empty. A non-empty number is reported as already existing, and nothing
        /// is posted.
        /// </summary>
        internal ResponseModel PostingJournalEntries(PostingJournalEntries model)
        {
            var status = DIAPIConnectCompay();
            InvoiceReturn invreturn = new InvoiceReturn();
            if (status == "Company Connected Successfully")
            {
                try
                {
                    {
                        var FilePath = "FilePath";
                        // The FilePath setting is joined to the file name with no separator, so it
                        // has to end with a path separator to name a folder.
                        var filepath = ConfigurationSettings.AppSettings.Get(FilePath);
                        StreamWriter sw = null;
                        try
                        {
                            var serializedResult = JsonConvert.SerializeObject(model);
                            // A name such as "Journal Entries" plus MMddyyyyHHmmss plus ".txt"
                            // makes two requests within the same second share one file. AppendText
                            // adds to that file rather than replacing it.
                            filepath = filepath + "Journal Entries" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                            sw = File.AppendText(filepath);
                            sw.WriteLine(serializedResult.ToString());
                            sw.Flush();
                            sw.Close();
                            sw = null;
                        }
                        catch (Exception ex)
                        {
                            // A failure while writing the file never stops the posting. If sw is
                            // still null, the resulting exception is swallowed by the inner catch.
                            try
                            {
                                sw.Flush();
                                sw.Close();
                                sw = null;
                            }
                            catch (Exception exx)
                            { }
                        }

                        var Q1 = model.JournalEntryNo;
                        #region Postjournal
                        var Msg = "";
                        if (Q1 == "")
                        {
                            try
                            {
                                // Due, reference and tax dates are all set to the server's current
                                // time.
                                SAPbobsCOM.JournalEntries oJournalEntries = (SAPbobsCOM.JournalEntries)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oJournalEntries);
                                oJournalEntries.DueDate = DateTime.Now;
                                oJournalEntries.ReferenceDate = DateTime.Now;
                                oJournalEntries.TaxDate = DateTime.Now;
                                // Two lines with the same Amount keep the entry balanced. For
                                // example, 250 gives a debit of 250 on DebitAccount and a credit
                                // of 250 on CreditAccount.
                                oJournalEntries.Lines.AccountCode = Convert.ToString(model.DebitAccount);
                                oJournalEntries.Lines.Credit = 0;
                                oJournalEntries.Lines.Debit = Convert.ToDouble(model.Amount);
                                oJournalEntries.Lines.Add();

                                oJournalEntries.Lines.AccountCode = Convert.ToString(model.CreditAccount);
                                oJournalEntries.Lines.Credit = Convert.ToDouble(model.Amount);
                                oJournalEntries.Lines.Debit = 0;
                                oJournalEntries.Lines.Add();

                                int returnCode1 = -1;
                                returnCode1 = oJournalEntries.Add();
                                // On failure, ResponseData is set to a plain string rather than an
                                // InvoiceReturn, so callers must handle both shapes.
                                if (returnCode1 != 0)
                                {
                                    string error = oCompany.GetLastErrorDescription().ToString();
                                    if (oCompany.Connected)
                                    {
                                        oCompany.Disconnect();
                                    }
                                    error = "Journal Entry posting failed :" + error.ToString().Replace('"', ' ').Trim();
                                    _responseModel.ResponseData = error;
                                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                    return _responseModel;
                                }

                                // The new entry's key is returned as DocNum and is also included
                                // in the success message.
                                string DocEntry = oCompany.GetNewObjectKey().ToString();
                                Msg = "Journal Entry Posted Successfully, JournalEntry No : " +DocEntry;
                                invreturn.DocNum = DocEntry;
                                if (oCompany.InTransaction)
                                {
                                    oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                                }
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }

                                
                                _responseModel.ResponseData = invreturn;
                                _responseModel.StatusCode = (int)StatusCodes.Success;
                                _responseModel.StatusMessage = Msg;
                                return _responseModel;

                            }
                            catch (Exception ex)
                            {
                                // Exceptions while building or adding the entry are returned with
                                // the "Settlement :" prefix. Only the message text is kept, and
                                // double quotes are blanked out.
                                InvoiceReturn invReturn = new InvoiceReturn();
                                string Error = ex.Message;
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                invReturn.Error = "Settlement :" + Error.ToString().Replace('"', ' ').Trim();
                                _responseModel.ResponseData = invReturn;
                                _responseModel.StatusCode = (int)StatusCodes.Failed;
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;
                            }
                        }
                        else
                        {
                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }
                            invreturn.Error = "Journal Entry '" + Q1 + "' already exists";
                            _responseModel.ResponseData = invreturn;
                            _responseModel.StatusCode = (int)StatusCodes.Failed;
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;
                        }
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    // Catches failures outside the posting block, such as reading the FilePath
                    // setting.
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    invreturn.Error = ex.ToString();
                    _responseModel.ResponseData = invreturn;
                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
                invreturn.Error = status.ToString();
                _responseModel.ResponseData = invreturn;
                _responseModel.StatusCode = (int)StatusCodes.Failed;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
            return _responseModel;
        }

        /// <summary>
        /// Function for getting scalar queries
        /// </summary>
        private string SingleQueryOrZero(string query)
        {
            // Runs the query through a DI API recordset and returns the first column of the first
            // row as text.
            SAPbobsCOM.Recordset Recordset = (SAPbobsCOM.Recordset)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            Recordset.DoQuery(query);
            if (Recordset.RecordCount > 0)
            {
                var Result = Convert.ToString(Recordset.Fields.Item(0).Value).ToString();
                return Result;
            }
            // An empty result gives "0" rather than "", so a caller can convert it to a number
            // without a special case.
            return "0";
        }

        // An attachment folder read from OADP with its backslashes doubled; a share path keeps its leading \\.
        private static string SingleBackslashes(string path)
        {
            // For example, C:\\A\\B becomes C:\A\B. A share path such as \\srv\\dir becomes
            // \\srv\dir, because the prefix restores the backslash that the Replace collapses. A
            // null path throws at StartsWith.
            return (path.StartsWith(@"\\") ? @"\" : "") + path.Replace(@"\\", @"\");
        }

        /// <summary>
        /// Used above for order line numbers and bin entries. Each result is passed straight to
        /// Convert.ToInt32.
        /// </summary>
        private string SingleQuery(string query)
        {
            SAPbobsCOM.Recordset Recordset = (SAPbobsCOM.Recordset)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            Recordset.DoQuery(query);
            if (Recordset.RecordCount > 0)
            {
                var Result = Convert.ToString(Recordset.Fields.Item(0).Value).ToString();
                return Result;
            }
            // No rows gives an empty string, which makes the callers' Convert.ToInt32 throw a
            // FormatException.
            return "";
        }
    }
}
