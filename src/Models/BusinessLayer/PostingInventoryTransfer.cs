/*
 * Posts a stock movement to the SAP Business One company through the DI API, choosing the document
 * type from the destination warehouse code: a stock transfer for any code other than "DM", and a
 * goods issue out of the source warehouse when the code is "DM". Both paths build each document
 * line from model.ITItem and split its quantity across batches, taking them in the order a
 * batch-availability query returns them. The shared oCompany connection, Query string and
 * _responseModel are fields of the partial class, so every exit path fills _responseModel and most
 * disconnect before returning. Failures from SAP, from parsing or from lookups come back as a
 * Failed status with the message in an InvoiceReturn.
 */
using DorvoTor.Models.DomainClasses;
using Newtonsoft.Json;
using SAPbobsCOM;
using System;
using System.Configuration;
using System.Data.Entity;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Returns the shared _responseModel with StatusCode Success and the new DocNum, or Failed
        /// with an error text. The connection is opened here and closed on most returns, so each
        /// call needs a fresh connect.
        /// </summary>
        internal ResponseModel PostingInventoryTransfer(InventoryTransfer model)
        {
            // The connect helper reports its result as text; only this exact success string is
            // treated as connected, and any other text is passed back to the caller as the error.
            string ConnectivityInfo = DIAPIConnectCompay();
            InvoiceReturn msgModel = new InvoiceReturn();
            if (ConnectivityInfo == "Company Connected Successfully")
            {
                int lRetCode;
                // Both objects come from the open company. oRecordSet is reused for the
                // salesperson lookup, the transfer request lookup and the damage account lookup,
                // so each new query replaces the rows of the one before.
                SAPbobsCOM.StockTransfer oStockTransfer = (SAPbobsCOM.StockTransfer)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oStockTransfer);
                SAPbobsCOM.Recordset oRecordSet = (SAPbobsCOM.Recordset)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                try
                {

                    String FilePath = "", strPath1 = "";
                    FilePath = "FilePath";
                    strPath1 = ConfigurationSettings.AppSettings.Get(FilePath);
                  


                    StreamWriter w = null;
                    string returnReusult = "";

                    string strFromWhsCode = model.FromWhsCode;
                    string strToWhsCode = model.ToWhsCode;
                    // The single & evaluates both comparisons. If either code is empty, no branch
                    // runs and the method reaches the final return with _responseModel unchanged.
                    if (strFromWhsCode != "" & strToWhsCode != "")
                    {
                        try
                        {
                            // Any destination other than "DM" becomes a stock transfer between the
                            // two header warehouses.
                            if (strToWhsCode != "DM")
                            {
                                String DocDate = model.DocDate;
                                // The date must be an eight-digit year, month, day string; any
                                // other format throws here and is returned by the inner catch as a
                                // failure.
                                DateTime lastMonth = DateTime.ParseExact(DocDate, "yyyyMMdd", CultureInfo.InvariantCulture);

                                oStockTransfer.DocDate = Convert.ToDateTime(lastMonth);
                                oStockTransfer.TaxDate = Convert.ToDateTime(lastMonth);
                                oStockTransfer.FromWarehouse = strFromWhsCode;
                                oStockTransfer.ToWarehouse = strToWhsCode;
                                oStockTransfer.Comments = model.Remarks;

                                // Maps the user name to a salesperson via the employee table;
                                // IFNULL turns a missing salesperson into 0. If no employee row
                                // matches, SalesPersonCode is left unset.
                                Query = "SELECT IFNULL(T0.\"salesPrson\", 0) as \"salesPrson\" FROM OHEM T0 WHERE T0.\"firstName\" = '" + EscapeSqlValue(model.User) + "' ";
                                oRecordSet.DoQuery(Query);
                                if (oRecordSet.RecordCount > 0)
                                {
                                    oRecordSet.MoveFirst();
                                    string strSalesPsnCody = "";
                                    strSalesPsnCody = Convert.ToString(oRecordSet.Fields.Item(0).Value);
                                    // Convert.ToString of a numeric field is never empty for a
                                    // matched row, so a match with no salesperson sets
                                    // SalesPersonCode to 0.
                                    if (strSalesPsnCody != string.Empty)
                                    {
                                        oStockTransfer.SalesPersonCode = Convert.ToInt32(strSalesPsnCody);
                                    }
                                }
                                string BaseEntry = string.Empty, strCount = "0";
                                // With a request number, the join returns one row per request
                                // line, all sharing the request's DocEntry, so RecordCount is the
                                // number of rows available to link.
                                if (model.InvTransReqNo != "")
                                {
                                    string strSoQuery = "Select T0.\"DocEntry\", T1.\"LineNum\" from OWTQ T0 LEFT JOIN WTQ1 T1 ON T1.\"DocEntry\" = T0.\"DocEntry\" where " +
                                                        " T0.\"DocNum\" = '" + EscapeSqlValue(model.InvTransReqNo) + "'";
                                    oRecordSet.DoQuery(strSoQuery);

                                    if (oRecordSet.RecordCount > 0)
                                    {
                                        oRecordSet.MoveFirst();
                                        BaseEntry = Convert.ToString(oRecordSet.Fields.Item(0).Value);
                                        // strCount keeps the row count, and the recordset stays
                                        // positioned on the first row so the item loop can walk
                                        // the rows in step with the items.
                                        strCount = Convert.ToString(oRecordSet.RecordCount);
                                    }
                                }




                                // count is the index of the current item and decides whether a
                                // request row is still left to link it to.
                                int count = 0;
                                foreach (var x in model.ITItem)
                                {
                                    oStockTransfer.Lines.ItemCode = x.ItemCode;
                                    oStockTransfer.Lines.Quantity = x.Qty;

                                    string ItemCode = x.ItemCode;
                                    string UomCode = x.UomCode;

                                    double Qty = Convert.ToDouble(x.Qty);

                                    // Links item N to the Nth request row. For example, with 3
                                    // request rows and 4 items, items 0 to 2 get BaseType,
                                    // BaseEntry and BaseLine from rows 0 to 2, and item 3 is
                                    // posted without a base. This relies on oRecordSet still
                                    // holding the request rows, so no other query may run on it
                                    // inside this loop.
                                    if (BaseEntry != "" && count < Convert.ToInt32(strCount) && model.InvTransReqNo != "")
                                    {
                                        string baseline = Convert.ToString(oRecordSet.Fields.Item(1).Value);
                                        oStockTransfer.Lines.BaseType = SAPbobsCOM.InvBaseDocTypeEnum.InventoryTransferRequest;
                                        oStockTransfer.Lines.BaseEntry = Convert.ToInt32(BaseEntry);
                                        oStockTransfer.Lines.BaseLine = Convert.ToInt32(baseline);
                                        // Advances to the next request row only when a row was
                                        // consumed, keeping the cursor aligned with count.
                                        oRecordSet.MoveNext();
                                    }
                                    // Line warehouses come from the item and may differ from the
                                    // header warehouses set above.
                                    oStockTransfer.Lines.FromWarehouseCode = x.FromWhsCode;
                                    oStockTransfer.Lines.WarehouseCode = x.ToWhsCode;

                                    // Lists batches of the item in the source warehouse with free
                                    // stock above zero. Free stock is on-hand minus committed,
                                    // divided by the base quantity of the item's UoM within its
                                    // UoM group, so AvlQty is in the line's own unit. PcsPerCarton
                                    // is that same base quantity.
                                    Query = " SELECT " +
                                           " (SELECT @BaseQty@ FROM UGP1 WHERE @UgpEntry@ = (SELECT @UgpEntry@ FROM OITM WHERE @ItemCode@ = '" + EscapeSqlValue(ItemCode) + "') AND @UomEntry@ = (SELECT @UomEntry@ FROM OUOM WHERE @UomCode@ = '" + EscapeSqlValue(UomCode) + "')) " +
                                           " AS @PcsPerCarton@, " +
                                           " (SELECT @DistNumber@ FROM OBTN WHERE @SysNumber@ = q.@SysNumber@ AND @ItemCode@ = q.@ItemCode@ AND @WhsCode@ = q.@WhsCode@) AS @BatchNum@, " +
                                           " (IFNULL(q.@Quantity@, 0) - IFNULL(q.@CommitQty@, 0)) / " +
                                           " (SELECT @BaseQty@ FROM UGP1 WHERE @UgpEntry@ = (SELECT @UgpEntry@ FROM OITM WHERE @ItemCode@ = '" + EscapeSqlValue(ItemCode) + "') AND @UomEntry@ = (SELECT @UomEntry@ FROM OUOM WHERE @UomCode@ = '" + EscapeSqlValue(UomCode) + "')) AS @AvlQty@ " +
                                           " FROM OBTQ q WHERE @ItemCode@ = '" + EscapeSqlValue(ItemCode) + "' AND @WhsCode@ = '" + EscapeSqlValue(x.FromWhsCode.ToString()) + "' AND (IFNULL(q.@Quantity@, 0) - IFNULL(q.@CommitQty@, 0)) / " +
                                           " (SELECT @BaseQty@ FROM UGP1 WHERE @UgpEntry@ = (SELECT @UgpEntry@ FROM OITM WHERE @ItemCode@ = '" + EscapeSqlValue(ItemCode) + "') AND @UomEntry@ = (SELECT @UomEntry@ FROM OUOM WHERE @UomCode@ = '" + EscapeSqlValue(UomCode) + "')) > 0   ";

                                    // The @ placeholders become double quotes, which quote the
                                    // column names in the SQL sent to the company database.
                                    Query = Query.Replace("@", "\"");
                                    // A separate recordset is used so the batch query does not
                                    // disturb oRecordSet, which still holds the request rows.
                                    var rsBatch = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                                    rsBatch.DoQuery(Query);
                                    string strBatchNo = string.Empty;
                                    double AvlQty = 0, Qty1 = 0, pcsPerCarton = 0;
                                    // Qty1 is the quantity still to allocate, in the line's unit.
                                    Qty1 = Qty;
                                    if (rsBatch.RecordCount > 0)
                                    {
                                        rsBatch.MoveFirst();
                                        // Takes batches in the order the query returns them until
                                        // the quantity is covered. Example with UoM "CTN", 12
                                        // pieces per carton, a need of 5 and batches with 3 and 4
                                        // free: the first gives 36 pieces and leaves 2, the second
                                        // gives 24 pieces and leaves 0, and the loop stops.
                                        for (int i = 0; i < rsBatch.RecordCount; i++)
                                        {
                                            strBatchNo = Convert.ToString(rsBatch.Fields.Item("BatchNum").Value);
                                            AvlQty = Convert.ToDouble(rsBatch.Fields.Item("AvlQty").Value);
                                            pcsPerCarton = Convert.ToDouble(rsBatch.Fields.Item("PcsPerCarton").Value);
                                            // The batch covers the rest, so it gets the whole
                                            // remainder and nothing is left.
                                            if (Qty1 <= AvlQty)
                                            {
                                                oStockTransfer.Lines.BatchNumbers.BatchNumber = strBatchNo;
                                                // Only "CTN" quantities are multiplied by the pieces
                                                // per carton before they go on the batch; every
                                                // other UoM is written as is.
                                                if (UomCode.ToString() != "CTN")
                                                {
                                                    oStockTransfer.Lines.BatchNumbers.Quantity = Qty1;
                                                }
                                                else
                                                {
                                                    oStockTransfer.Lines.BatchNumbers.Quantity = pcsPerCarton * Qty1;
                                                }
                                                oStockTransfer.Lines.BatchNumbers.Add();
                                                Qty1 = 0;
                                            }
                                            else
                                            {
                                                // The batch does not cover the rest, so all its free
                                                // stock is taken and the remainder carries to the
                                                // next batch.
                                                oStockTransfer.Lines.BatchNumbers.BatchNumber = strBatchNo;
                                                oStockTransfer.Lines.BatchNumbers.Quantity = UomCode.ToString() != "CTN" ? AvlQty : pcsPerCarton * AvlQty;
                                                oStockTransfer.Lines.BatchNumbers.Add();
                                                Qty1 = Qty1 - AvlQty;
                                            }
                                            // Stops once the quantity is covered. If the batches
                                            // run out first, the loop ends and the line carries
                                            // less batch quantity than its own quantity; the Add
                                            // call then decides whether that is accepted.
                                            if (Qty1 <= 0)
                                            {
                                                break;
                                            }
                                            rsBatch.MoveNext();
                                        }
                                    }
                                    // Adds the line so the next item starts a fresh one.
                                    oStockTransfer.Lines.Add();
                                    count = count + 1;

                                }

                                // A nonzero return code means SAP rejected the document, and the
                                // reason is read from the company before disconnecting.
                                lRetCode = oStockTransfer.Add();
                                if (lRetCode != 0)
                                {
                                    InvoiceReturn errModel = new InvoiceReturn();
                                    string errMsg = oCompany.GetLastErrorDescription().ToString();
                                    if (oCompany.Connected)
                                    {
                                        oCompany.Disconnect();
                                    }
                                    // Double quotes in the SAP message are replaced by spaces
                                    // before it is returned.
                                    errModel.Error = "Inventory Transfer :" + errMsg.ToString().Replace('"', ' ').Trim();
                                    _responseModel.ResponseData = errModel;
                                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                    return _responseModel;
                                }
                                else
                                {
                                    // GetNewObjectKey gives the new DocEntry, which is turned into
                                    // the DocNum returned to the caller.
                                    string oT0 = oCompany.GetNewObjectKey().ToString();
                                    string DocNum = SingleQueryOrZero("Select \"DocNum\" from OWTR where \"DocEntry\" = '" + oT0 + "'");
                                    msgModel.DocNum = DocNum;

                                    // Commits only if a transaction is open on the company; this
                                    // method never starts one itself.
                                    if (oCompany.InTransaction)
                                    {
                                        oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                    }
                                    if (oCompany.Connected)
                                    {
                                        oCompany.Disconnect();
                                    }

                                    _responseModel.ResponseData = msgModel;
                                    _responseModel.StatusCode = (int)StatusCodes.Success;
                                    _responseModel.StatusMessage = "Inventory Transfer Created Successfully";
                                    return _responseModel;
                                }                                
                            }
                            else if (strToWhsCode == "DM")
                            {
                                // A destination of "DM" posts a goods issue that removes the stock
                                // from the source warehouse instead of moving it.
                                var oStockGI = (Documents)oCompany.GetBusinessObject(BoObjectTypes.oInventoryGenExit);
                                // Unlike the transfer, the goods issue uses the current date, and
                                // model.DocDate is not read.
                                oStockGI.DocDate = DateTime.Now;
                                oStockGI.Comments = model.Remarks;
                                foreach (var x in model.ITItem)
                                {
                                    string strItemCode = x.ItemCode.ToString();
                                    string strUoMCode = x.UomCode.ToString();
                                    double Qty = Convert.ToDouble(x.Qty);
                                    oStockGI.Lines.ItemCode = strItemCode;
                                    oStockGI.Lines.Quantity = Qty;
                                    // Every line issues from the header source warehouse, while
                                    // the batch query below filters batches by the item's own
                                    // FromWhsCode.
                                    oStockGI.Lines.WarehouseCode = strFromWhsCode;

                                    // Reads the UoM entry for the line together with the U_DmgAcct
                                    // value of warehouse "DM", which becomes the line's offset
                                    // account.
                                    Query = " Select \"UomEntry\", (Select \"U_DmgAcct\" from OWHS Where \"WhsCode\" = 'DM') as \"WarehouseCode\" from OUOM where \"UomCode\" = '" + EscapeSqlValue(x.UomCode.ToString()) + "' ";
                                    oRecordSet.DoQuery(Query);
                                    // If the UoM code is not found, the line keeps no UoMEntry and
                                    // no account and processing goes on.
                                    if (oRecordSet.RecordCount > 0)
                                    {
                                        oRecordSet.MoveFirst();
                                        int strUOM = Convert.ToInt32(oRecordSet.Fields.Item(0).Value);
                                        oStockGI.Lines.UoMEntry = strUOM;

                                        string vWhsAccCode = Convert.ToString(oRecordSet.Fields.Item(1).Value);
                                        // An empty damage account stops the whole call with a
                                        // plain text error; this return leaves the connection
                                        // open.
                                        if (vWhsAccCode != "")
                                        {
                                            oStockGI.Lines.AccountCode = Convert.ToString(oRecordSet.Fields.Item(1).Value);
                                        }
                                        else
                                        {
                                            _responseModel.ResponseData = "Goods Issue : Damage Warehouse Account is empty ";
                                            _responseModel.StatusCode = (int)StatusCodes.Failed;
                                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                            return _responseModel;
                                        }
                                    }

                                    // Same batch query as the transfer path: free stock per batch
                                    // in the line's UoM, together with the base quantity of that
                                    // UoM.
                                    Query = " SELECT " +
                                           " (SELECT @BaseQty@ FROM UGP1 WHERE @UgpEntry@ = (SELECT @UgpEntry@ FROM OITM WHERE @ItemCode@ = '" + EscapeSqlValue(strItemCode) + "') AND @UomEntry@ = (SELECT @UomEntry@ FROM OUOM WHERE @UomCode@ = '" + EscapeSqlValue(strUoMCode) + "')) " +
                                           " AS @PcsPerCarton@, " +
                                           " (SELECT @DistNumber@ FROM OBTN WHERE @SysNumber@ = q.@SysNumber@ AND @ItemCode@ = q.@ItemCode@ AND @WhsCode@ = q.@WhsCode@) AS @BatchNum@, " +
                                           " (IFNULL(q.@Quantity@, 0) - IFNULL(q.@CommitQty@, 0)) / " +
                                           " (SELECT @BaseQty@ FROM UGP1 WHERE @UgpEntry@ = (SELECT @UgpEntry@ FROM OITM WHERE @ItemCode@ = '" + EscapeSqlValue(strItemCode) + "') AND @UomEntry@ = (SELECT @UomEntry@ FROM OUOM WHERE @UomCode@ = '" + EscapeSqlValue(strUoMCode) + "')) AS @AvlQty@ " +
                                           " FROM OBTQ q WHERE @ItemCode@ = '" + EscapeSqlValue(strItemCode) + "' AND @WhsCode@ = '" + EscapeSqlValue(x.FromWhsCode.ToString()) + "' AND (IFNULL(q.@Quantity@, 0) - IFNULL(q.@CommitQty@, 0)) / " +
                                           " (SELECT @BaseQty@ FROM UGP1 WHERE @UgpEntry@ = (SELECT @UgpEntry@ FROM OITM WHERE @ItemCode@ = '" + EscapeSqlValue(strItemCode) + "') AND @UomEntry@ = (SELECT @UomEntry@ FROM OUOM WHERE @UomCode@ = '" + EscapeSqlValue(strUoMCode) + "')) > 0   ";

                                    Query = Query.Replace("@", "\"");
                                    var rsBatch = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                                    rsBatch.DoQuery(Query);
                                    string strBatchNo = string.Empty;
                                    double AvlQty = 0, Qty1 = 0, pcsPerCarton = 0;
                                    Qty1 = Qty;
                                    if (rsBatch.RecordCount > 0)
                                    {
                                        rsBatch.MoveFirst();
                                        // Same allocation as the transfer path: fill from each
                                        // batch in query order until the quantity is covered,
                                        // multiplying only "CTN" quantities by the pieces per
                                        // carton.
                                        for (int i = 0; i < rsBatch.RecordCount; i++)
                                        {
                                            strBatchNo = Convert.ToString(rsBatch.Fields.Item("BatchNum").Value);
                                            AvlQty = Convert.ToDouble(rsBatch.Fields.Item("AvlQty").Value);
                                            pcsPerCarton = Convert.ToDouble(rsBatch.Fields.Item("PcsPerCarton").Value);

                                            if (Qty1 <= AvlQty)
                                            {
                                                oStockGI.Lines.BatchNumbers.BatchNumber = strBatchNo;
                                                if (strUoMCode.ToString() != "CTN")
                                                {
                                                    oStockGI.Lines.BatchNumbers.Quantity = Qty1;
                                                }
                                                else
                                                {
                                                    oStockGI.Lines.BatchNumbers.Quantity = pcsPerCarton * Qty1;
                                                }
                                                oStockGI.Lines.BatchNumbers.Add();
                                                Qty1 = 0;
                                            }
                                            else
                                            {
                                                oStockGI.Lines.BatchNumbers.BatchNumber = strBatchNo;
                                                oStockGI.Lines.BatchNumbers.Quantity = strUoMCode.ToString() != "CTN" ? AvlQty : pcsPerCarton * AvlQty;
                                                oStockGI.Lines.BatchNumbers.Add();
                                                Qty1 = Qty1 - AvlQty;
                                            }

                                            if (Qty1 <= 0)
                                            {
                                                break;
                                            }
                                            rsBatch.MoveNext();
                                        }
                                    }
                                    oStockGI.Lines.Add();
                                }

                                // The -1 is overwritten at once by the result of Add; zero means
                                // the goods issue was created.
                                lRetCode = -1;
                                lRetCode = oStockGI.Add();

                                if (lRetCode == 0)
                                {
                                    string oT0 = oCompany.GetNewObjectKey().ToString();
                                    // Looks up the DocNum of the new goods issue by the DocEntry
                                    // SAP just assigned.
                                    string DocNum = SingleQueryOrZero("Select \"DocNum\" from OIGE where \"DocEntry\" = '" + oT0 + "'");
                                    msgModel.DocNum = DocNum;

                                    if (oCompany.InTransaction)
                                    {
                                        oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                    }
                                    if (oCompany.Connected)
                                    {
                                        oCompany.Disconnect();
                                    }

                                    _responseModel.ResponseData = msgModel;
                                    _responseModel.StatusCode = (int)StatusCodes.Success;
                                    _responseModel.StatusMessage = "Based on To Warehouse(Damage), Goods issue Created Successfully";
                                    return _responseModel;
                                }
                                else
                                {
                                    // On this failure path the connection is left open, unlike the
                                    // transfer failure path.
                                    InvoiceReturn errModel = new InvoiceReturn();
                                    string errMsg = oCompany.GetLastErrorDescription().ToString();
                                    errModel.Error = "Problem in Goods Issue :" + errMsg.ToString().Replace('"', ' ').Trim();
                                    _responseModel.ResponseData = errModel;
                                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                    return _responseModel;
                                }

                            }


                        }
                        catch (Exception ex)
                        {
                            // Catches exceptions from either branch, such as a bad date format, a
                            // non-numeric value or a COM error, and returns the message under the
                            // "Settlement :" prefix.
                            InvoiceReturn errModel = new InvoiceReturn();
                            string errMsg =  ex.Message;
                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }
                            errModel.Error = "Settlement :" + errMsg.ToString().Replace('"', ' ').Trim();
                            _responseModel.ResponseData = errModel;
                            _responseModel.StatusCode = (int)StatusCodes.Failed;
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Catches exceptions thrown outside the inner try; the full exception text,
                    // including the stack, goes into Error.
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    msgModel.Error = ex.ToString();
                    _responseModel.ResponseData = msgModel;
                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                // Connection failed; Disconnect is still guarded in case the helper left the
                // company connected.
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
                msgModel.Error = ConnectivityInfo.ToString();
                _responseModel.ResponseData = msgModel;
                _responseModel.StatusCode = (int)StatusCodes.Failed;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
            // Reached only when a warehouse code is empty, and returns _responseModel exactly as
            // it was before the call.
            return _responseModel;
        }
    }
}
