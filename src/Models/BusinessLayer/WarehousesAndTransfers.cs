/*
 * Posts inventory transfers through the SAP Business One DI API and answers lookup requests for
 * warehouses, units of measure, bins, customer groups, item groups and posted transfers. The
 * posting method connects through DIAPIConnectCompay, builds one transfer line per request item,
 * splits each line across batches and bins, calls Add, and then disconnects on every exit path.
 * Each lookup method appends its query text to the shared _stringBuilder, copies that text into a
 * new SqlConnectionData and into Query, and returns responseData under a tag name. All of these
 * methods write to shared fields such as _responseModel, Query, dataset and oCompany.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Data.Odbc;
using System.Data;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using DorvoTor.Models.DomainClasses;
using System.Globalization;
using DorvoTor.Models.SqlConnections;
using DorvoTor.Models.LogTracker;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Builds and adds one stock transfer from the model and returns a ResponseModel holding
        /// either the new document number or an error text. Each return path disconnects oCompany
        /// first. Failures are reported through the status code, and exceptions inside the main
        /// block are caught rather than thrown to the caller.
        /// </summary>
        internal ResponseModel PostingInventoryTransferBinToBin(InventoryTransfer model)
        {

            // Posting goes ahead only when the connect helper returns this exact success text. Any
            // other text is passed back to the caller as the error.
            string CompanyResult = DIAPIConnectCompay();
            int lRetCode;
            InvoiceReturn invoice = new InvoiceReturn();
            if (CompanyResult == "Company Connected Successfully")
            {
                // Both COM objects are created up front: the transfer document, and a recordset
                // that is later used as a cursor over the lines of the linked transfer request.
                SAPbobsCOM.StockTransfer oStockTransfer = (SAPbobsCOM.StockTransfer)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oStockTransfer);
                SAPbobsCOM.Recordset recinvtransreq = (SAPbobsCOM.Recordset)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);

                try
                {
                    String FilePath = "";
                    String test = "";

                    FilePath = "FilePath";

                    // The FilePath app setting is the folder or prefix for a JSON dump of the
                    // incoming request. The dump's file name adds "Inventory Transfer" and a
                    // timestamp down to the second.
                    test = ConfigurationSettings.AppSettings.Get(FilePath);
                    StreamWriter sw = null;
                    try
                    {
                        var jsonData = JsonConvert.SerializeObject(model);
                        test = test + "Inventory Transfer" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        sw = File.AppendText(test);
                        sw.WriteLine(jsonData.ToString());
                        sw.Close();
                    }
                    catch (Exception ex) { }

                    string connectionString = ConfigurationManager.ConnectionStrings["sqlConnectionString"].ToString();               
                    con_staging = new OdbcConnection(connectionString);
                    con_staging.Open();

                        string from_WhsCode = model.FromWhsCode;
                        string to_WhsCode = model.ToWhsCode;

                        // Both header warehouse codes must be non-empty. Otherwise control falls
                        // through to the final "required" error after the outer try.
                        if ((from_WhsCode != "") & (to_WhsCode != ""))
                        {
                            try
                            {
                                
                                string newdocdate = model.DocDate;
                                // DocDate must be exactly eight digits in year, month, day order.
                                // Any other form throws a FormatException, which the catch below
                                // turns into a failed response.
                                DateTime Newdocdate = DateTime.ParseExact(newdocdate, "yyyyMMdd", CultureInfo.InvariantCulture);

                                oStockTransfer.DocDate = Convert.ToDateTime(Newdocdate);
                                oStockTransfer.TaxDate = Convert.ToDateTime(Newdocdate);

                                oStockTransfer.FromWarehouse = from_WhsCode;
                                oStockTransfer.ToWarehouse = to_WhsCode;
                                oStockTransfer.Comments = model.Remarks;
                                // Looks up the sales employee linked to the employee whose first
                                // name equals model.User. IFNULL turns a missing link into 0.
                                Query = "SELECT IFNULL(T0.\"salesPrson\", 0) as \"salesPrson\" FROM OHEM T0 WHERE T0.\"firstName\" = '" + EscapeSqlValue(model.User) + "' ";
                                string SalesCode = SingleQuery(Query);
                                // SalesPersonCode is set only when the lookup returns a non-empty
                                // value. A missing employee row leaves the document default in
                                // place.
                                if (SalesCode != string.Empty)
                                {
                                    oStockTransfer.SalesPersonCode = Convert.ToInt32(SalesCode);
                                }

                                string invtransreqdocentry = string.Empty;
                                string invtransreqlinenum = "0";
                              
                                if (model.InvTransReqNo != "")
                                {
                                    // The LEFT JOIN returns one row per line of the request. The
                                    // cursor stays on the first row here and moves forward once
                                    // for each transfer line that gets linked.
                                    recinvtransreq.DoQuery("Select T0.\"DocEntry\", T1.\"LineNum\" from OWTQ T0 LEFT JOIN WTQ1 T1 ON T1.\"DocEntry\" = T0.\"DocEntry\" where  T0.\"DocNum\" = '" + EscapeSqlValue(model.InvTransReqNo) + "'");
                                    if (recinvtransreq.RecordCount > 0)
                                    {
                                        recinvtransreq.MoveFirst();

                                        invtransreqdocentry = Convert.ToString(recinvtransreq.Fields.Item(0).Value);
                                        // Stores the number of request rows, not a line number. It
                                        // caps how many transfer lines are linked: with 3 request
                                        // rows and 5 items, only items 0 to 2 get base references.
                                        invtransreqlinenum = Convert.ToString(recinvtransreq.RecordCount);
                                    }
                                }
                                int lineNumber = 0;
                                foreach (var items in model.ITItem)
                                {
                                    // The DI API Lines object always exposes one current line. It
                                    // is filled here and closed off by Lines.Add at the end of the
                                    // loop body.
                                    oStockTransfer.Lines.ItemCode = items.ItemCode;
                                    oStockTransfer.Lines.Quantity = (Double)items.Qty;                         
                                   

                                    string itemcode = items.ItemCode;
                                    string uomcode = items.UomCode;
                                    double quantity = Convert.ToDouble(items.Qty);
                                    // Links this transfer line to the request row under the
                                    // cursor, so the request lines are used in the order the query
                                    // returns them.
                                    if (invtransreqdocentry != "" && lineNumber < Convert.ToInt32(invtransreqlinenum) && model.InvTransReqNo != "")
                                    {
                                        string sLineNumber = Convert.ToString(recinvtransreq.Fields.Item(1).Value);
                                        oStockTransfer.Lines.BaseType = SAPbobsCOM.InvBaseDocTypeEnum.InventoryTransferRequest;
                                        oStockTransfer.Lines.BaseEntry = Convert.ToInt32(invtransreqdocentry);
                                        oStockTransfer.Lines.BaseLine = Convert.ToInt32(sLineNumber);
                                        // Moves the cursor so the next item links to the next
                                        // request line.
                                        recinvtransreq.MoveNext();
                                    }


                                    // Each line uses its own item-level warehouses, which can
                                    // differ from the header warehouses set above.
                                    oStockTransfer.Lines.FromWarehouseCode = items.FromWhsCode;
                                    oStockTransfer.Lines.WarehouseCode = items.ToWhsCode;

                                   // Finds the batches of this item in the line's source warehouse
                                   // that have free stock (quantity minus committed). Both
                                   // PcsPerCarton and AvlQty are expressed in the requested unit,
                                   // since the free quantity is divided by that unit's BaseQty
                                   // from the item's UoM group. Only batches with a positive
                                   // AvlQty are returned.
                                   Query = " select";
                                    Query += " (Select \"BaseQty\" from UGP1 where \"UgpEntry\" = (select \"UgpEntry\" from OITM where \"ItemCode\" = '" + EscapeSqlValue(itemcode) + "') and \"UomEntry\" = (Select \"UomEntry\" from OUOM Where \"UomCode\" = '" + EscapeSqlValue(uomcode) + "')) as \"PcsPerCarton\",";
                                    Query += " (select \"DistNumber\" from OBTN where \"SysNumber\"=q.\"SysNumber\"  and \"ItemCode\"=q.\"ItemCode\" and \"WhsCode\"=q.\"WhsCode\") \"BatchNum\",";
                                    Query += " (IFNULL(q.\"Quantity\",0)-IFNULL(q.\"CommitQty\",0)) / (Select \"BaseQty\" from UGP1 where \"UgpEntry\" = (select \"UgpEntry\" from OITM where \"ItemCode\" = '" + EscapeSqlValue(itemcode) + "') and \"UomEntry\" = (Select \"UomEntry\" from OUOM Where \"UomCode\" = '" + EscapeSqlValue(uomcode) + "')) as \"AvlQty\"";
                                    Query += " from OBTQ q";
                                    Query += " where \"ItemCode\"='" + EscapeSqlValue(itemcode) + "' and \"WhsCode\"='" + EscapeSqlValue(items.FromWhsCode.ToString()) + "' and (IFNULL(q.\"Quantity\",0)-IFNULL(q.\"CommitQty\",0)) / (Select \"BaseQty\" from UGP1 where \"UgpEntry\" = (select \"UgpEntry\" from OITM where \"ItemCode\" = '" + EscapeSqlValue(itemcode) + "') and \"UomEntry\" = (Select \"UomEntry\" from OUOM Where \"UomCode\" = '" + EscapeSqlValue(uomcode) + "')) > 0";
                                   // The three queries run together. Table 0 holds the batches,
                                   // table 1 the bin flag of the source warehouse, and table 2 the
                                   // bin flag of the target warehouse; the index checks below rely
                                   // on this order.
                                   string[] Queries = { Query,
                                   "SELECT \"BinActivat\" FROM OWHS Where \"WhsCode\" = '" + EscapeSqlValue(items.FromWhsCode.ToString()) + "'",
                                   "SELECT \"BinActivat\" FROM OWHS Where \"WhsCode\" = '" + EscapeSqlValue(items.ToWhsCode) + "'" };
                                   dataset = FillEach(Queries);

                                    string tmpBtNo = string.Empty;
                                    double tmpAvlQty = 0;
                                    double tmpPend = 0;
                                    double tmpPcsPerCarton = 0;

                                    // tmpPend is the quantity still to allocate, in the requested
                                    // unit, and it shrinks as each batch is used.
                                    tmpPend = quantity;

                                    // Allocates batches greedily in the order the rows come back.
                                    // Example: 10 CTN with 12 pieces per carton and batches
                                    // holding 4 and 8 cartons free. The first batch gets 48 pieces
                                    // and leaves 6 pending; the second gets 72 pieces and leaves
                                    // 0, which ends the loop.
                                    for (int i = 0; i < dataset.Tables[0].Rows.Count; i++)
                                    {
                                        tmpBtNo = Convert.ToString(dataset.Tables[0].Rows[i]["BatchNum"]);
                                        tmpAvlQty = Convert.ToDouble(dataset.Tables[0].Rows[i]["AvlQty"]);
                                        tmpPcsPerCarton = Convert.ToDouble(dataset.Tables[0].Rows[i]["PcsPerCarton"]);

                                        if (tmpPend <= tmpAvlQty)
                                        {
                                            oStockTransfer.Lines.BatchNumbers.BatchNumber = tmpBtNo;
                                            // Batch quantities are written in base units. Only the
                                            // CTN unit is converted by multiplying by
                                            // PcsPerCarton; any other unit's amount is written as
                                            // it stands.
                                            if (items.UomCode.ToString() != "CTN")
                                            {
                                                oStockTransfer.Lines.BatchNumbers.Quantity = tmpPend;
                                            }
                                            else
                                            {
                                                oStockTransfer.Lines.BatchNumbers.Quantity = tmpPcsPerCarton * tmpPend;
                                            }
                                            oStockTransfer.Lines.BatchNumbers.Add();
                                            tmpPend = 0;
                                        }
                                        else
                                        {
                                            // The batch cannot cover what is left, so all of its
                                            // free quantity is taken and the rest carries over to
                                            // the next batch.
                                            oStockTransfer.Lines.BatchNumbers.BatchNumber = tmpBtNo;
                                            oStockTransfer.Lines.BatchNumbers.Quantity = items.UomCode.ToString() != "CTN" ? tmpAvlQty : tmpPcsPerCarton * tmpAvlQty;
                                            oStockTransfer.Lines.BatchNumbers.Add();
                                            tmpPend = tmpPend - tmpAvlQty;
                                        }

                                        // If the batches together hold less than was requested,
                                        // the loop ends with tmpPend still above zero, and the
                                        // line is added with only part of its quantity allocated.
                                        if (tmpPend <= 0)
                                        {
                                            break;

                                        }
                                    }

                                    // Source bins are allocated only when the source warehouse has
                                    // bins turned on ("Y"). Each bin code is turned into its
                                    // AbsEntry with a separate query.
                                    if (System.Convert.ToString(dataset.Tables[1].Rows[0]["BinActivat"]) == "Y")
                                    {
                                        foreach (var binitem in items.FromBinLocation)
                                        {
                                            oStockTransfer.Lines.BinAllocations.BinActionType = SAPbobsCOM.BinActionTypeEnum.batFromWarehouse;
                                            oStockTransfer.Lines.BinAllocations.BinAbsEntry = Convert.ToInt32(SingleQuery("Select \"AbsEntry\" from  OBIN Where \"BinCode\" = '" + EscapeSqlValue(binitem.BinCode) + "'"));
                                            oStockTransfer.Lines.BinAllocations.Quantity = Convert.ToDouble(binitem.Qty);
                                            oStockTransfer.Lines.BinAllocations.Add();
                                        }
                                    }
                                    // The same rule applies to target bins, using the target
                                    // warehouse's flag from table 2.
                                    if (System.Convert.ToString(dataset.Tables[2].Rows[0]["BinActivat"]) == "Y")
                                    {
                                        foreach (var binitem in items.ToBinLocation)
                                        {
                                            oStockTransfer.Lines.BinAllocations.BinActionType = SAPbobsCOM.BinActionTypeEnum.batToWarehouse;
                                            oStockTransfer.Lines.BinAllocations.BinAbsEntry = Convert.ToInt32(SingleQuery("Select \"AbsEntry\" from  OBIN Where \"BinCode\" = '" + EscapeSqlValue(binitem.BinCode) + "'"));
                                            oStockTransfer.Lines.BinAllocations.Quantity = Convert.ToDouble(binitem.Qty);
                                            oStockTransfer.Lines.BinAllocations.Add();
                                        }
                                    }
                                    oStockTransfer.Lines.Add();
                                    lineNumber++;
                                }
                                // Add posts the whole document in one call. A return code of 0
                                // means success, and any other value means the last error text is
                                // read from the company object.
                                lRetCode = oStockTransfer.Add();

                                if (lRetCode != 0)
                                {
                                    InvoiceReturn returnMessage = new InvoiceReturn();
                                    string errMsg = oCompany.GetLastErrorDescription().ToString();

                                    if (oCompany.Connected)
                                    {
                                        oCompany.Disconnect();
                                    }

                                    // Double quotes in the SAP error text are replaced with spaces
                                    // before it is returned.
                                    returnMessage.Error = ("Inventory Transfer :" + errMsg.ToString().Replace('"', ' ').Trim());
                                    _responseModel.ResponseData = returnMessage;
                                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                    return _responseModel;
                                }
                                else
                                {
                                    // GetNewObjectKey returns the internal DocEntry of the new
                                    // transfer. The visible DocNum is then read from OWTR with it,
                                    // and SingleQueryOrZero is used for that read.
                                    string DocNum = oCompany.GetNewObjectKey().ToString();
                                    string SAPInvNo = SingleQueryOrZero("Select \"DocNum\" from OWTR where \"DocEntry\"='" + DocNum + "'");
                                    invoice.DocNum = SAPInvNo;

                                    // Commits only if a transaction is open on the company object
                                    // at this point.
                                    if (oCompany.InTransaction)
                                    {
                                        oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                                    }

                                    if (oCompany.Connected)
                                    {
                                        oCompany.Disconnect();
                                    }
                                    _responseModel.ResponseData = invoice;
                                    _responseModel.StatusCode = (int)StatusCodes.Success;
                                    _responseModel.StatusMessage = "Inventory Transfer Created Successfully";
                                    return _responseModel;
                                }
                            }
                            catch (Exception exception)
                            {
                                InvoiceReturn returnMessage = new InvoiceReturn();
                                string errMsg = exception.Message;

                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }

                                returnMessage.Error = ("Settlement :" + errMsg.ToString().Replace('"', ' ').Trim());
                                _responseModel.ResponseData = returnMessage;
                                _responseModel.StatusCode = (int)StatusCodes.Failed;
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;
                            }
                        }
                        
                    
                }
                catch (Exception e)
                {
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    invoice.Error = e.ToString();
                    _responseModel.ResponseData = invoice;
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
                invoice.Error = CompanyResult.ToString();
                _responseModel.ResponseData = invoice;
                _responseModel.StatusCode = (int)StatusCodes.Failed;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }

            // Reached only when a header warehouse code is empty, because every other path has
            // already returned.
            if (oCompany.Connected)
            {
                oCompany.Disconnect();
            }
            invoice.Error = "From and To warehouse codes are required";
            _responseModel.ResponseData = invoice;
            _responseModel.StatusCode = (int)StatusCodes.Failed;
            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
            return _responseModel;
        }
        /// <summary>
        /// Lists warehouses that are not inactive. An empty U_ShowList counts as 'Yes', so only
        /// warehouses marked with some other value are hidden.
        /// </summary>
        public ResponseModel WarehouseList()
        {
            try
            {
                _responseModel = new ResponseModel();             

                // The text is appended to the shared builder, so what this call returns depends on
                // what the builder already holds.
                _stringBuilder.Append("SELECT *  FROM OWHS T0 WHERE T0.\"Inactive\" = 'N' and IFNULL(T0.\"U_ShowList\",'Yes') = 'Yes'");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("The Error is : " + exception.ToString());
            }
            // The response comes from responseData using the query assigned above. The tag passed
            // in names the result set.
            return sqlDataAccessLayer.responseData("WarehouseList");
        }

        /// <summary>
        /// Returns the code and name of every unit of measure in OUOM, with no filter.
        /// </summary>
        public ResponseModel UomDetailList()
        {
            try
            {
                _responseModel = new ResponseModel();
                _stringBuilder.Append("select T0.\"UomCode\", T0.\"UomName\" from OUOM T0");
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("The Error is : " + exception.ToString());
            }
            return sqlDataAccessLayer.responseData("UOMDetailList");
        }
       

        /// <summary>
        /// Reads distinct company and cost-centre login rows from a user-defined table. Rows whose
        /// centre code is 'All' are left out, and only rows for the 'manager' app are kept.
        /// </summary>
        public ResponseModel WarehouseList_old()
        {
            try
            {
                _responseModel = new ResponseModel();


                _stringBuilder.Append("SELECT Distinct \"U_CompName\",\"U_CUsername\", \"U_CPassword\", \"U_CCCode\", \"U_CCName\" from \"@LOCBASEDLOGIN\" Where IFNULL(\"U_CCCode\",'') <> 'All' and \"U_App\" = 'manager' ");
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("The Error is : " + exception.ToString());
            }
            return sqlDataAccessLayer.responseData("WarehouseList");
        }

        /// <summary>
        /// Sets up a fresh response model and then calls responseData on whatever SqlConnectionData
        /// the shared field already holds.
        /// </summary>
        public ResponseModel WarehouseList_TEST()
        {
            try
            {
                _responseModel = new ResponseModel();
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("The Error is : " + exception.ToString());
            }
            return sqlDataAccessLayer.responseData("WarehouseList_TEST");
        }

        /// <summary>
        /// Returns the DI API connection settings as a single row. The row is built from literals
        /// in the SAPConnect app setting, not read from a table.
        /// </summary>
        public ResponseModel GetStringDetails()
        {
            try
            {
                _responseModel = new ResponseModel();

              
               
        string url = "";
        string DBUsername = "";
        string DBPassword = "";
        string Username = "";
        string Password = "";
        string DBName = "";
        string DBServertype = "";
        string SLDServer = "";
            string[] split;
            string Server = "";
            Server = "SAPConnect";
            string sapConnect = ConfigurationSettings.AppSettings.Get(Server);
             // SAPConnect is split on semicolons. Fields 0 to 5 and field 7 are used, and field 6
             // is skipped. A setting with fewer than eight fields throws an index error, which is
             // logged by the catch below.
             split = sapConnect.Split(';');
             DBName = split[0].ToString();
            Username = split[1].ToString();
            Password = split[2].ToString();
            url = split[3].ToString();
            DBUsername = split[4].ToString();
            DBPassword = split[5].ToString();
             SLDServer = split[7];

            // The server type is the enum member's name as text, not its numeric value.
            DBServertype = Convert.ToString(SAPbobsCOM.BoDataServerTypes.dst_HANADB);

            // Each value goes into the SELECT as a quoted literal under a fixed column alias, so
            // the caller gets one row of named settings.
            _stringBuilder.Append("Select '" + url + "' as Server, '" + DBUsername + "' as DBUsername, '" + DBPassword + "' as DBPassword, '" + DBServertype + "' as DBServerType, '" + Username + "' as Username, '" + Password + "' as Password, '" + DBName + "' as CompanyDB, '" + SLDServer + "' as SLDServer");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("The Error is : " + exception.ToString());
            }
            return sqlDataAccessLayer.responseData("GetStringDetails");
        }

        /// <summary>
        /// Lists the code of every bin defined for the requested warehouse, whether or not it holds
        /// stock.
        /// </summary>
        public ResponseModel AvailableBinInWarehouse(ItemBinLocRequest model)
        {
            try
            {
                _responseModel = new ResponseModel();

                _stringBuilder.Append("Select \"BinCode\" from OBIN Where \"WhsCode\" = '"+ EscapeSqlValue(model.WarehouseCode) + "'");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("The Error is : " + exception.ToString());
            }
            return sqlDataAccessLayer.responseData("AvailableBinInWarehouse");
        }

        /// <summary>
        /// Returns bins in the requested warehouse that hold a positive on-hand quantity of the
        /// requested item. OIBQ gives the per-bin quantities, and the join to OBIN supplies the bin
        /// code.
        /// </summary>
        public ResponseModel GetItemBinLocation(ItemBinLocRequest model)
        {
            try
            {
                _responseModel = new ResponseModel();

                _stringBuilder.Append("SELECT T1.\"ItemCode\",T1.\"WhsCode\",T1.\"OnHandQty\",T2.\"BinCode\" as BinLocationCode FROM OIBQ T1 INNER JOIN OBIN T2 ON T1.\"BinAbs\" = T2.\"AbsEntry\" WHERE T1.\"OnHandQty\" > 0  and T1.\"ItemCode\" = '"+ EscapeSqlValue(model.ItemCode) + "'  and T1.\"WhsCode\" = '"+ EscapeSqlValue(model.WarehouseCode) + "' order by T1.\"ItemCode\"");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("The Error is : " + exception.ToString());
            }
            return sqlDataAccessLayer.responseData("GetItemBinLocation");
        }

        /// <summary>
        /// Lists customer groups (GroupType 'C') that the authorisation table grants to the user.
        /// </summary>
        public ResponseModel BPGroupList(CurrentUser model)
        {
            try
            {
                _responseModel = new ResponseModel();

                // An empty user becomes "%", so the LIKE filter matches every authorisation code
                // and all granted customer groups are returned.
                if(model.User == "")
                {
                    model.User = "%";
                }

                _stringBuilder.Append("Select * from OCRG Where \"GroupType\" = 'C' and \"GroupCode\" in (select \"U_CardGrp\" from \"@GRPAUTH1\" Where \"Code\" like '"+ EscapeSqlValue(model.User) + "') ");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("The Error is : " + exception.ToString());
            }
            return sqlDataAccessLayer.responseData("BPGroupList");
        }

        public ResponseModel ItemGroupList()
        {
            try
            {
                _responseModel = new ResponseModel();

                _stringBuilder.Append(" Select \"ItmsGrpCod\" as ItemGroupCode ,\"ItmsGrpNam\" as ItemGroupName from OITB");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("The Error is : " + exception.ToString());
            }
            return sqlDataAccessLayer.responseData("ItemGroupList");
        }

        /// <summary>
        /// Reads the header of a posted transfer by its DocNum. It adds the names of both
        /// warehouses and formats the dates as DD/MM/YYYY, with empty text when a date is null.
        /// </summary>
        public ResponseModel InventoryTransferDetails(InventoryTransfer model)
        {
            try
            {
                _responseModel = new ResponseModel();

                // An empty number is replaced with "%" before it is placed into the equality test
                // on DocNum below.
                if(model.InvTransNo == "")
                {
                    model.InvTransNo = "%";
                }
                // In OWTR the source warehouse is stored in Filler, so it is aliased to
                // FromWhsCode. U_INorOUT is always returned as an empty string.
                _stringBuilder.Append("SELECT T0.\"DocEntry\", T0.\"ObjType\", T0.\"DocStatus\", IFNULL(TO_VARCHAR(T0.\"DocDate\", 'DD/MM/YYYY'), '') AS \"DocDate\", IFNULL(TO_VARCHAR(T0.\"DocDueDate\", 'DD/MM/YYYY'), '') AS \"DocDueDate\", T0.\"CardCode\", T0.\"CardName\", T0.\"DocTotal\", T0.\"SlpCode\", T0.\"CntctCode\", T0.\"Series\", T0.\"Filler\" AS \"FromWhsCode\", T0.\"ToWhsCode\", '' AS \"U_INorOUT\", T6.\"WhsName\" AS \"FromWarehouseName\", T5.\"WhsName\" AS \"ToWarehouseName\" FROM OWTR T0 LEFT OUTER JOIN OWHS T5 ON T5.\"WhsCode\" = T0.\"ToWhsCode\" LEFT OUTER JOIN OWHS T6 ON T6.\"WhsCode\" = T0.\"Filler\" WHERE T0.\"DocNum\" = '"+ EscapeSqlValue(model.InvTransNo) + "'  ");

                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("The Error is : " + exception.ToString());
            }
            return sqlDataAccessLayer.responseData("InventoryTransferDetails");
        }
    }

}
