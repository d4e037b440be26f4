/*
 * Creates or updates delivery documents in the company database through the SAPbobsCOM DI API, and
 * builds the item category queries for the admin screens. PostingDeliveryOrder depends on
 * DIAPIConnectCompay having opened the shared oCompany connection and branches on DONumber and
 * status. On every path it disconnects and returns the shared _responseModel, with StatusCode 1
 * for success or 2 for failure. A new delivery is filled in a fixed order: the header, then
 * optional signature and image files saved as attachments, then one line per detail with batch
 * quantities picked from stock, and it is posted with a single Add call. CategoryDetails and
 * CategoryList only compose SQL into the shared _stringBuilder, hand it to a new SqlConnectionData
 * and return what its responseData produces.
 */
using System;
using System.IO;
using System.Linq;
using SAPbobsCOM;
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.SqlConnections;
using DorvoTor.Models.LogTracker;
using System.Web;
using System.Drawing;
using System.Data.SqlClient;
using System.Net.Http;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        #region Method

        /// <summary>
        /// The model decides among three outcomes. An empty DONumber with a customer and a date
        /// creates a new delivery. A DONumber with status "O" updates that delivery's due date,
        /// remarks and signature field. A DONumber with status "C" is refused. Any other
        /// combination falls through to the closing block and returns status 2 with an empty
        /// result. A null DONumber is not equal to string.Empty, so it goes to the update branches.
        /// </summary>
        internal ResponseModel PostingDeliveryOrder(PostingDeliveryOrderHeader model)
        {
            // The connection result is compared as text. Anything other than the exact success
            // message is sent back to the caller as the error in the final else branch.
            string comResult = DIAPIConnectCompay();
            InvoiceReturn Invoice = new InvoiceReturn();
            if (comResult == "Company Connected Successfully")
            {
                try
                {
                    int CreateDoc;
                    string itemcode = "";
                    double totalqty = 0;
                    string Result = "";

                    string Customercode = model.customerCode;
                    if (model.DONumber == string.Empty)
                    {
                        if (Customercode != "" && model.DODate != "")
                        {
                            Models.LogTracker.ErrorLog.WriteLog("Creating Do Started");
                            SAPbobsCOM.Documents oDocument = null;
                            oDocument = (SAPbobsCOM.Documents)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oDeliveryNotes);
                            SAPbobsCOM.Recordset rs;
                            rs = ((SAPbobsCOM.Recordset)(oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset)));
                            // DODate must be an eight-digit year, month, day string. ParseExact
                            // throws FormatException on any other shape, and the outer catch turns
                            // that into a status 2 response. The same date is used for both the
                            // posting date and the due date.
                            DateTime onlydate = DateTime.ParseExact(model.DODate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                            oDocument.DocDate = Convert.ToDateTime(onlydate);
                            oDocument.DocDueDate = Convert.ToDateTime(onlydate);
                            oDocument.CardCode = model.customerCode;
                            oDocument.Comments = model.remark;
                            oDocument.DiscountPercent = Convert.ToDouble(model.DiscountPercentage);
                            // The U_CreatedBy user field marks the document as created from the
                            // mobile client.
                            oDocument.UserFields.Fields.Item("U_CreatedBy").Value = "Mobile";

                            // The series and the sales employee are looked up from the creator's
                            // name. When createUser is empty, neither field is set here.
                            if (model.createUser != string.Empty)
                            {
                                string noseries = string.Empty;
                                string getotherslotno = string.Empty;
                                // The first column is the unlocked, non-cancellation numbering
                                // series whose U_UserCode matches the Fax field of the user whose
                                // USER_CODE equals createUser. The second is the sales employee of
                                // the OHEM row whose firstName equals createUser, and IFNULL turns
                                // a missing one into 0. createUser goes through EscapeSqlLiteral
                                // before it is embedded.
                                string gettallyslotno = "SELECT (SELECT T0.\"Series\" FROM NNM1 T0 LEFT OUTER JOIN OUSR T1 ON T1.\"Fax\" = T0.\"U_UserCode\" WHERE T1.\"USER_CODE\" = '" + EscapeSqlLiteral(model.createUser) + "' AND T0.\"IsForCncl\" = 'N' AND T0.\"ObjectCode\" = '15' AND T0.\"Locked\" = 'N') AS \"Series\", IFNULL(T0.\"salesPrson\", 0) AS \"salesPrson\" FROM OHEM T0 WHERE T0.\"firstName\" = '" + EscapeSqlLiteral(model.createUser) + "'";
                                gettallyslotno = gettallyslotno.Replace("\"", "\"");
                                rs.DoQuery(gettallyslotno);
                                // If no employee row matches, neither Series nor SalesPersonCode
                                // is set.
                                if (rs.RecordCount > 0)
                                {
                                    rs.MoveFirst();
                                    noseries = Convert.ToString(rs.Fields.Item(0).Value);
                                   // An empty series value leaves Series unassigned on the
                                   // document.
                                   if(noseries != string.Empty)
                                    {
                                        oDocument.Series = Convert.ToInt32(noseries);
                                    }
                                    getotherslotno = Convert.ToString(rs.Fields.Item(1).Value);
                                    // A value of 0 comes from the IFNULL default and means there
                                    // is no sales employee, so the header field is left untouched.
                                    if(Convert.ToInt32(getotherslotno) != 0)
                                    {
                                        oDocument.SalesPersonCode = Convert.ToInt32(getotherslotno);
                                    }
                                }
                            }

                            Models.LogTracker.ErrorLog.WriteLog("Do : Header bind completed");
                            // The signature arrives as base64 text. It is decoded and opened with
                            // Image.FromStream only to confirm that it is a readable image. The
                            // decoded bytes themselves, not a re-encoded bitmap, are what gets
                            // written to disk.
                            string filePath = model.Signature;
                            string bmpNamePath = string.Empty;
                            if (filePath != string.Empty)
                            {
                                try
                                {
                                    byte[] bmpData = System.Convert.FromBase64String(filePath);
                                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream(bmpData))
                                    {
                                        using (System.Drawing.Image tempimage = System.Drawing.Image.FromStream(ms))
                                        {
                                            // The file goes into the attachment folder configured
                                            // in OADP. Its name carries a timestamp with
                                            // one-second resolution.
                                            string AttachPath = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                            bmpNamePath = AttachPath + "Signature_DeliveryOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                            Models.LogTracker.ErrorLog.WriteLog("PostingDeliveryOrder : Signature FilePath : " + bmpNamePath.ToString());
                                            System.IO.File.WriteAllBytes(bmpNamePath, bmpData); // Requires System.IO
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                    // Bad base64 or non-image data clears the path. The delivery
                                    // is still created, but without a signature attachment.
                                    bmpNamePath = "";
                                }
                            }
                            if (bmpNamePath != "")
                            {
                                // A new attachment entry is created with one line pointing at the
                                // saved signature file. The DI API reads the file from SourcePath,
                                // and Override lets it replace a file of the same name in the
                                // attachment folder.
                                SAPbobsCOM.Attachments2 oAttachments = oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oAttachments2) as SAPbobsCOM.Attachments2;
                                oAttachments.Lines.Add();
                                oAttachments.Lines.FileName = System.IO.Path.GetFileNameWithoutExtension(bmpNamePath);
                                oAttachments.Lines.FileExtension = System.IO.Path.GetExtension(bmpNamePath).TrimStart('.');
                                oAttachments.Lines.SourcePath = System.IO.Path.GetDirectoryName(bmpNamePath);
                                oAttachments.Lines.Override = BoYesNoEnum.tYES;
                                int oABSEntry = -1;
                                // On success, GetNewObjectKey returns the new attachment key,
                                // which links the attachment to the delivery header. If Add fails,
                                // AttachmentEntry stays unset and creation continues.
                                if (oAttachments.Add() == 0)
                                {
                                    oABSEntry = int.Parse(oCompany.GetNewObjectKey());
                                    oDocument.AttachmentEntry = oABSEntry;
                                }
                                else
                                {
                                    string _error = oCompany.GetLastErrorDescription().ToString();
                                }
                            }

                            // The optional photo goes through the same decode, validate and write
                            // steps as the signature. It is written to a fixed network share path
                            // instead of the OADP folder, and decode failures are logged.
                            string imageFilePath = model.Image;
                            string imageNamePath = string.Empty;
                            if (imageFilePath != string.Empty)
                            {
                                try
                                {
                                    byte[] imgData = System.Convert.FromBase64String(imageFilePath);
                                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream(imgData))
                                    {
                                        using (System.Drawing.Image tempimage = System.Drawing.Image.FromStream(ms))
                                        {
                                            imageNamePath = "\\\\appserver.example\\WINAPP\\Image\\Image_DeliveryOrder" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                            Models.LogTracker.ErrorLog.WriteLog("PostingDeliveryOrder : Image FilePath : " + imageNamePath.ToString());
                                            System.IO.File.WriteAllBytes(imageNamePath, imgData); // Requires System.IO
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Models.LogTracker.ErrorLog.WriteLog("PostingDeliveryOrder : Image error : " + ex.ToString());
                                    imageNamePath = "";
                                }
                            }
                            if (imageNamePath != "")
                            {
                                SAPbobsCOM.Attachments2 oAttachments = oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oAttachments2) as SAPbobsCOM.Attachments2;
                                // If the signature was attached, the existing entry is loaded with
                                // GetByKey and the image is appended to it as a second line, so
                                // both files share one AttachmentEntry. Otherwise a fresh entry is
                                // created for the image alone.
                                int signEntry = oDocument.AttachmentEntry;
                                bool hasEntry = signEntry > 0 && oAttachments.GetByKey(signEntry);
                                oAttachments.Lines.Add();
                                oAttachments.Lines.FileName = System.IO.Path.GetFileNameWithoutExtension(imageNamePath);
                                oAttachments.Lines.FileExtension = System.IO.Path.GetExtension(imageNamePath).TrimStart('.');
                                oAttachments.Lines.SourcePath = System.IO.Path.GetDirectoryName(imageNamePath);
                                oAttachments.Lines.Override = BoYesNoEnum.tYES;
                                int oABSEntry = -1;
                                // hasEntry chooses between Update for the loaded entry and Add for
                                // a new one. On success the matching key is assigned to the
                                // header.
                                if (hasEntry ? oAttachments.Update() == 0 : oAttachments.Add() == 0)
                                {
                                    oABSEntry = hasEntry ? signEntry : int.Parse(oCompany.GetNewObjectKey());
                                    oDocument.AttachmentEntry = oABSEntry;
                                }
                                else
                                {
                                    string _error = oCompany.GetLastErrorDescription().ToString();
                                }
                            }

                            // Each detail fills the document's current line and gets its batches,
                            // and then Lines.Add moves on to a fresh line for the next detail.
                            foreach (PostingDeliveryOrderDetails ss in model.PostingDeliveryOrderDetails)
                            {
                                itemcode = ss.productCode.ToString();
                                totalqty = Convert.ToDouble(ss.qty);
                                oDocument.Lines.ItemCode = itemcode;
                                oDocument.Lines.Quantity = totalqty;
                                oDocument.Lines.UnitPrice = Convert.ToDouble(ss.price);
                                oDocument.Lines.WarehouseCode = ss.locationCode.ToString();
                                oDocument.Lines.DiscountPercent = Convert.ToDouble(ss.itemDiscount);
                                oDocument.Lines.TaxCode = ss.taxCode.ToString();

                                string Batch = string.Empty;
                                double Avlqty = 0;
                                double CtnqtyCal = 0;

                                double qty = 0;
                                qty = Convert.ToDouble(totalqty);
                                // The unit code is mapped to its UomEntry key. When the lookup
                                // yields an empty string, the line's UoMEntry is not set.
                                string uomqry = SingleQuery("Select \"UomEntry\" from OUOM where \"UomCode\" = '" + EscapeSqlLiteral(ss.uomCode.ToString()) + "'");
                                if(uomqry != string.Empty)
                                {
                                    oDocument.Lines.UoMEntry = Convert.ToInt32(uomqry);
                                }

                                // Lists the item's batches in the line's warehouse that have free
                                // stock, counted as OBTQ Quantity minus CommitQty. Only batches
                                // where that stock divided by the requested unit's BaseQty is
                                // above zero are kept. PcsPerCarton is the BaseQty of the CTN unit
                                // in the item's unit group. AvlQty is returned in pieces when the
                                // requested unit code is PCS, and otherwise divided into cartons.
                                // Rows are sorted largest first, so bigger batches are drawn down
                                // first. {0} is the item, {1} the warehouse and {2} the unit code.
                                string queryGetStock = @"WITH CTE AS (SELECT (SELECT ""BaseQty"" FROM UGP1 WHERE ""UgpEntry"" = (SELECT ""UgpEntry"" FROM OITM WHERE ""ItemCode"" = '{0}') AND ""UomEntry"" = (SELECT ""UomEntry"" FROM OUOM WHERE ""UomCode"" = 'CTN')) AS ""PcsPerCarton"", (SELECT ""DistNumber"" FROM OBTN WHERE ""SysNumber"" = q.""SysNumber"" AND ""ItemCode"" = q.""ItemCode"" AND ""WhsCode"" = q.""WhsCode"") AS ""BatchNum"", (IFNULL(q.""Quantity"", 0) - IFNULL(q.""CommitQty"", 0)) AS ""AvlQty"" FROM OBTQ q WHERE ""ItemCode"" = '{0}' AND ""WhsCode"" = '{1}' AND (IFNULL(q.""Quantity"", 0) - IFNULL(q.""CommitQty"", 0)) / (SELECT ""BaseQty"" FROM UGP1 WHERE ""UgpEntry"" = (SELECT ""UgpEntry"" FROM OITM WHERE ""ItemCode"" = '{0}') AND ""UomEntry"" = (SELECT ""UomEntry"" FROM OUOM WHERE ""UomCode"" = '{2}')) > 0) " +
                                                        @" Select ""PcsPerCarton"", CASE WHEN 'PCS' = '{2}' THEN ""AvlQty"" ELSE ""AvlQty"" / ""PcsPerCarton"" END as ""AvlQty"", ""BatchNum"" from CTE Order by CAST(""AvlQty"" AS NUMERIC) DESC";
                                queryGetStock = string.Format(queryGetStock, EscapeSqlLiteral(itemcode.Trim()), EscapeSqlLiteral(ss.locationCode.Trim()), EscapeSqlLiteral(ss.uomCode.Trim()));

                                Models.LogTracker.ErrorLog.WriteLog("Creating Do : Details section before batch/serial number and Query : " + queryGetStock);


                                // rs is reused from the series query, and DoQuery replaces its
                                // contents. If the result is empty, the loop below assigns no
                                // batches to this line.
                                rs.DoQuery(queryGetStock);
                                rs.MoveFirst();
                                int rowcount = rs.RecordCount;

                                // Draws the line's quantity from the batches in order. qty stays
                                // in the requested unit, while each batch quantity is written in
                                // pieces, so for CTN it is multiplied by PcsPerCarton. Example: 5
                                // CTN are ordered with 12 pieces per carton, the first batch holds
                                // 3 cartons and the second holds 10. The first batch gets 36
                                // pieces and qty drops to 2. The second gets 24 pieces, qty
                                // becomes 0 and the loop breaks. If all batches together hold less
                                // than qty, the loop ends with the remainder unassigned.
                                for (int i = 0; i < rs.RecordCount; i++)
                                {
                                    Batch = Convert.ToString(rs.Fields.Item("BatchNum").Value);
                                    Avlqty = Convert.ToDouble(rs.Fields.Item("AvlQty").Value);
                                    CtnqtyCal = Convert.ToDouble(rs.Fields.Item("PcsPerCarton").Value);
                                    // This batch covers what is still needed, so exactly the
                                    // remainder is assigned and qty is cleared.
                                    if (qty <= Avlqty)
                                    {
                                        oDocument.Lines.BatchNumbers.BatchNumber = Batch;
                                        if (ss.uomCode.ToString() != "CTN")
                                        {
                                            oDocument.Lines.BatchNumbers.Quantity = qty;
                                        }
                                        else
                                        {
                                            oDocument.Lines.BatchNumbers.Quantity = CtnqtyCal * qty;
                                        }


                                        // BatchNumbers.Add stores the filled batch entry and opens
                                        // a new one for the next row.
                                        oDocument.Lines.BatchNumbers.Add();
                                        qty = 0;
                                    }
                                    else
                                    {
                                        // This batch is short, so all of it is taken and the rest
                                        // is carried over to the next row.
                                        oDocument.Lines.BatchNumbers.BatchNumber = Batch;
                                        oDocument.Lines.BatchNumbers.Quantity = ss.uomCode.ToString() != "CTN" ? Avlqty : CtnqtyCal * Avlqty;
                                        oDocument.Lines.BatchNumbers.Add();
                                        qty = qty - Avlqty;
                                    }
                                    if (qty <= 0)
                                    {
                                        break;
                                    }
                                    rs.MoveNext();
                                }
                                oDocument.Lines.Add();
                            }
                            // Add posts the header, the attachment link, the lines and the batches
                            // in one call. A nonzero return means failure. The DI API error text,
                            // with double quotes turned into spaces, becomes the Error of a status
                            // 2 response.
                            CreateDoc = oDocument.Add();
                            if (CreateDoc != 0)
                            {
                                InvoiceReturn ErrorModel = new InvoiceReturn();
                                string error1 = oCompany.GetLastErrorDescription().ToString();
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                ErrorModel.Error = "Delivery order :" + error1.ToString().Replace('"', ' ').Trim();
                                _responseModel.ResponseData = ErrorModel;
                                _responseModel.StatusCode = 2;
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;
                            }
                            else
                            {
                                // GetNewObjectKey gives the new internal DocEntry. The caller
                                // receives the DocNum looked up from ODLN for that entry.
                                string getDocKey = oCompany.GetNewObjectKey().ToString();
                                string OutputDocNo = SingleQueryOrZero("Select \"DocNum\" from ODLN where \"DocEntry\" = '" + getDocKey + "'");
                                Invoice.DocNum = OutputDocNo;
                                // Commits only if a transaction is open on the connection, then
                                // disconnects before returning status 1.
                                if (oCompany.InTransaction)
                                {
                                    oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                }
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                _responseModel.ResponseData = Invoice;
                                _responseModel.StatusCode = 1;
                                _responseModel.StatusMessage = "Delivery Order Created Successfully";
                                return _responseModel;
                            }
                        }
                    }
                    else if (model.DONumber != string.Empty && model.status == "O")
                    {
                        // On the update path, DONumber is the document number, so it is first
                        // mapped to the DocEntry key that GetByKey needs. If GetByKey finds
                        // nothing, control falls through to the closing status 2 block.
                        SAPbobsCOM.Documents oDocument = null;
                        oDocument = (SAPbobsCOM.Documents)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oDeliveryNotes);
                        // Reconnects if the connection is not open before the lookup and load.
                        if (!oCompany.Connected)
                        {
                            oCompany.Connect();
                        }
                        string InputDONum = SingleQuery("Select \"DocEntry\" from ODLN where \"DocNum\" = '" + EscapeSqlLiteral(model.DONumber) + "' ");
                        int DOCNum = Convert.ToInt32(InputDONum);
                        if (oDocument.GetByKey(Convert.ToInt32(InputDONum)))
                        {
                            // Only DocDueDate, Comments and the U_Signature user field change.
                            // DocDate, lines and attachments stay as stored, and the signature is
                            // written as the raw text received, not as a file attachment.
                            DateTime onlydate = DateTime.ParseExact(model.DODate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                            oDocument.DocDueDate = Convert.ToDateTime(onlydate);
                            oDocument.Comments = model.remark;
                            oDocument.UserFields.Fields.Item("U_Signature").Value = model.Signature;
                            int UpdateRes = -1;
                            UpdateRes = oDocument.Update();
                            if (UpdateRes != 0)
                            {
                                InvoiceReturn ErrorModel2 = new InvoiceReturn();
                                string error2 = oCompany.GetLastErrorDescription().ToString();
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                ErrorModel2.Error = "Update Delivery order :" + error2.ToString().Replace('"', ' ').Trim();
                                _responseModel.ResponseData = ErrorModel2;
                                _responseModel.StatusCode = 2;
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;
                            }
                            else
                            {
                                // Echoes the caller's DONumber, because Update creates no new key.
                                Invoice.DocNum = model.DONumber;
                                if (oCompany.InTransaction)
                                {
                                    oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                }
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                _responseModel.ResponseData = Invoice;
                                _responseModel.StatusCode = 1;
                                _responseModel.StatusMessage = "Delivery Order Updated Successfully";
                                return _responseModel;
                            }
                        }
                    }
                    else if (model.DONumber != string.Empty && model.status == "C")
                    {
                        // A closed delivery is not edited. The request gets status 2 and a fixed
                        // message.
                        InvoiceReturn ErrorModel2 = new InvoiceReturn();
                        string error3 = "If you want to update Delivery Order, Status must be Open";
                        if (oCompany.Connected)
                        {
                            oCompany.Disconnect();
                        }
                        ErrorModel2.Error = "Faild :" + error3.ToString().Replace('"', ' ').Trim();
                        _responseModel.ResponseData = ErrorModel2;
                        _responseModel.StatusCode = 2;
                        _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                        return _responseModel;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception in either branch, such as a bad date string or a failed
                    // conversion, is logged. The connection is then closed and the full exception
                    // text is returned as the Error.
                    Models.LogTracker.ErrorLog.WriteLog("Creating Do : Failed, " + ex.ToString());
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    Invoice.Error = ex.ToString();
                    _responseModel.ResponseData = Invoice;
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                // On connection failure, the text returned by DIAPIConnectCompay is passed back as
                // the Error.
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
                Invoice.Error = comResult.ToString();
                _responseModel.ResponseData = Invoice;
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
            // Reached when no branch returned: a new order missing its customer or date, an update
            // target that GetByKey did not find, or a status other than "O" or "C". Returns status
            // 2 with an Invoice that has neither DocNum nor Error set.
            if (oCompany.Connected)
            {
                oCompany.Disconnect();
            }
            _responseModel.ResponseData = Invoice;
            _responseModel.StatusCode = 2;
            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
            return _responseModel;
        }

        #endregion

        #region AdminModules

        /// <summary>
        /// Builds the query for one category, or for all of them when CategoryCode is empty, and
        /// returns what sqlDataAccessLayer.responseData gives when called with "CategoryDetails".
        /// The query is appended to the shared _stringBuilder, and the builder's full content
        /// becomes both the data layer's Query and this class's Query field.
        /// </summary>
        public ResponseModel CategoryDetails(Category model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string middletier = "";
                // An empty code becomes the LIKE wildcard %, so every OITB item group matches.
                if (model.CategoryCode == "")
                {
                    model.CategoryCode = "%";
                }

                // LocationCode is not an OITB column. It is echoed as a constant in every returned
                // row, ahead of all the item group columns.
                string query = "SELECT '{0}' as LocationCode,* from OITB Where \"ItmsGrpCod\" LIKE '{1}'";
                query = string.Format(query, EscapeSqlLiteral(model.LocationCode), EscapeSqlLiteral(model.CategoryCode));
                _stringBuilder.Append(query);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                // Errors are only logged, and the method still goes on to call responseData on
                // sqlDataAccessLayer.
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("CategoryDetails");
        }

        /// <summary>
        /// Lists every item group ordered by its code, with the code and name aliased as
        /// CategoryCode and CategoryName ahead of the full OITB row. It uses the same shared
        /// builder and data layer hand-off as CategoryDetails.
        /// </summary>
        public ResponseModel CategoryList()
        {
            try
            {
                _responseModel = new ResponseModel();
                string middletier = "";
                _stringBuilder.Append("SELECT \"ItmsGrpCod\" as CategoryCode, \"ItmsGrpNam\" as CategoryName, * from OITB ORDER BY \"ItmsGrpCod\" ");
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("CategoryList");
        }

        #endregion
    }
}
