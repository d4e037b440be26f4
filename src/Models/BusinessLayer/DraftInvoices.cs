/*
 * Creates or updates invoice drafts and turns a stored draft into a posted invoice through the
 * SAPbobsCOM business-object API. PostingDraftInvoice connects and logs the request as JSON. It
 * then either builds a new draft, numbered from the highest U_InvNo under a static lock, or, when
 * an invoice number is given, reloads that draft by U_InvNo and replaces all its lines.
 * ConvertInvoiceFromDraft finds the newest draft with a given U_InvNo, exports it to XML, has
 * ModifyXML retarget the file to invoices and adds the result. Both methods disconnect before
 * every return and report through the instance's _responseModel, and every value placed inside
 * quoted query text passes through EscapeSqlLiteral.
 */
#pragma warning disable 1591

namespace DorvoTor.Models.BusinessLayer
{
    #region using directives

    using DorvoTor.Models.DomainClasses;
    using System;
    using System.Configuration;
    using System.IO;
    using System.Globalization;

    #endregion

    /// <summary>
    /// The purpose of this class is to get the data from database.
    /// </summary>
    public partial class BusinessLogic
    {
        #region Add Invoice Draft
        /// <summary>
        /// The Purpose Of this function is to add a new
        /// invoice draft to SAP or to update an existing one.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>

        internal ResponseModel PostingDraftInvoice(PostingInvoiceHeader model)
        {
            // DIAPIConnectCompay reports success only through this exact message text; any other
            // string counts as a failure and is returned as the error in the final else branch.
            string IsConnected = DIAPIConnectCompay();
            int resultForDoc = -1;
            InvoiceReturn invoiceRes = new InvoiceReturn();

            if (IsConnected == "Company Connected Successfully")
            {
                // The draft object is created as a generic draft and then told, through
                // DocObjectCode, that it holds an invoice; both the add and the update branches
                // work on this one object.
                SAPbobsCOM.Documents objInvoiceDraft = oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oDrafts);
                objInvoiceDraft.DocObjectCode = SAPbobsCOM.BoObjectTypes.oInvoices;

                SAPbobsCOM.Recordset rs = oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);

                try
                {
                    //Write request
                    var filepath = "FilePath";
                    // The request is logged before any validation, so calls that later fail still
                    // leave a file. The name is the configured FilePath prefix plus InvoiceDraft,
                    // a MMddyyyyHHmmss timestamp and .txt; because AppendText appends, two
                    // requests in the same second write to one file.
                    string FilePath = ConfigurationSettings.AppSettings.Get(filepath);
                    StreamWriter swrequest = null;
                    try
                    {
                        var json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                        FilePath = FilePath + "InvoiceDraft" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        swrequest = File.AppendText(FilePath);
                        swrequest.WriteLine(json.ToString());
                    }
                    catch (Exception ex) { }
                    finally
                    {
                        // Flush and Close sit in their own try, so when the writer was never
                        // opened the resulting exception is swallowed as well and the posting
                        // continues.
                        try
                        {
                            swrequest.Flush();
                            swrequest.Close();
                            swrequest = null;
                        }
                        catch (Exception ex) { }

                    }

                    string itemCode = "";
                    double qty = 0;
                    string itemDesc = "";
                    string customerCode = model.customerCode;
                    string invoiceDate = model.invoiceDate;
                    string invoiceNumber = model.invoiceNumber;
                    // The add branch runs only for a new draft: customer and date filled and no
                    // invoice number. The single & evaluates all three comparisons, which for
                    // plain strings gives the same outcome as &&. If this is false and
                    // invoiceNumber is also empty, control falls through to the Invalid document
                    // Number response at the end.
                    if (customerCode != "" & invoiceDate != "" & invoiceNumber == "")
                    {
                        // invoiceDate must be exactly eight digits in year, month, day order; any
                        // other shape throws FormatException, which the outer catch turns into a
                        // Failed response carrying the exception text.
                        DateTime postingDate = DateTime.ParseExact(invoiceDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                        objInvoiceDraft.DocDate = Convert.ToDateTime(postingDate);
                        objInvoiceDraft.CardCode = model.customerCode;
                        objInvoiceDraft.Comments = model.remark;
                        // Only drafts created here get U_CreatedBy set; the update branch leaves
                        // this field, the series and the sales employee as stored.
                        objInvoiceDraft.UserFields.Fields.Item("U_CreatedBy").Value = "Mobile";


                        if (model.createUser != string.Empty)
                        {
                            string Series = string.Empty;
                            string SalesPersonCode = string.Empty;
                            // Finds the creator's numbering series and sales employee by matching
                            // createUser against the employee first name; IFNULL makes a missing
                            // sales employee come back as 0. When several rows match, only the
                            // first is used.
                            rs.DoQuery("SELECT T1.\"Series\", IFNULL(T0.\"salesPrson\",0) as salesPrson FROM OHEM T0 LEFT JOIN NNM2 T1 ON T1.\"UserSign\" = T0.\"userId\"  WHERE T0.\"firstName\" = '" + EscapeSqlLiteral(model.createUser) + "' and T1.\"ObjectCode\" = '13'");
                            if (rs.RecordCount > 0)
                            {
                                rs.MoveFirst();
                                Series = Convert.ToString(rs.Fields.Item(0).Value);
                                SalesPersonCode = Convert.ToString(rs.Fields.Item(1).Value);
                                // An empty series keeps the draft's default series, and a sales
                                // person code of 0 keeps the default sales employee, so each
                                // looked-up value is applied only when present.
                                if (Series != string.Empty)
                                {
                                    objInvoiceDraft.Series = Convert.ToInt32(Series);
                                }
                                if (Convert.ToInt32(SalesPersonCode) != 0)
                                {
                                    objInvoiceDraft.SalesPersonCode = Convert.ToInt32(SalesPersonCode);
                                }
                            }
                        }


                        int i = 0;
                        foreach (PostingInvoiceDetails item in model.PostingInvoiceDetails)
                        {

                            itemCode = item.productCode.ToString();
                            qty = Convert.ToDouble(item.qty);
                            objInvoiceDraft.Lines.ItemCode = itemCode;
                            objInvoiceDraft.Lines.Quantity = qty;
                            objInvoiceDraft.Lines.UnitPrice = Convert.ToDouble(item.price);
                            objInvoiceDraft.Lines.WarehouseCode = item.locationCode.ToString();
                            objInvoiceDraft.Lines.DiscountPercent = Convert.ToDouble(item.itemDiscount);
                            objInvoiceDraft.Lines.TaxCode = item.taxCode.ToString();
                            objInvoiceDraft.Lines.UserFields.Fields.Item("U_Price").Value = item.retailPrice;

                            // Lines.Add() appends a new line after the one just filled, so the
                            // next item's values go to a fresh line rather than overwriting this
                            // one.
                            objInvoiceDraft.Lines.Add();
                            ++i;
                        }

                        string draftInvoiceNo;
                        // The lock makes reading the highest U_InvNo and adding the draft one step
                        // for all callers in this process, so two concurrent posts here cannot
                        // read the same maximum. With no numbered drafts IFNULL yields 1000 and
                        // the first number is 1001; if the highest is 1057 the new draft gets
                        // 1058.
                        lock (DraftInvoiceNumberLock)
                        {
                            draftInvoiceNo = SingleQueryOrZero("Select IFNULL(max(\"U_InvNo\"),1000) + 1 from ODRF ");
                            objInvoiceDraft.UserFields.Fields.Item("U_InvNo").Value = Convert.ToInt32(draftInvoiceNo);
                            resultForDoc = objInvoiceDraft.Add();
                        }
                        // Add returns 0 on success; any other code means the add failed, and the
                        // last error text, with double quotes turned into spaces and trimmed, is
                        // returned prefixed by Invoice :.
                        if (resultForDoc != 0)
                        {
                            InvoiceReturn invoice = new InvoiceReturn();
                            // The error text is read while the company is still connected, before
                            // Disconnect runs.
                            var err = oCompany.GetLastErrorDescription().ToString();
                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }
                            invoice.Error = "Invoice :" + err.ToString().Replace('"', ' ').Trim();
                            _responseModel.ResponseData = invoice;
                            _responseModel.StatusCode = (int)StatusCodes.Failed;
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;
                        }
                        else
                        {
                            // The returned DocNum is the U_InvNo just assigned, not the draft's
                            // DocEntry.
                            invoiceRes.DocNum = draftInvoiceNo;
                            // A transaction is committed only if one is open; this method starts
                            // none itself.
                            if (oCompany.InTransaction)
                            {
                                oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                            }
                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }

                            _responseModel.ResponseData = invoiceRes;
                            _responseModel.StatusCode = (int)StatusCodes.Ok;
                            _responseModel.StatusMessage = "Invoice Created Successfully";
                            return _responseModel;

                        }

                    }

                    // Reached only when the add branch was skipped, so any non-empty invoiceNumber
                    // means update, whatever the customer and date fields hold.
                    if (invoiceNumber != "")
                    {
                        if (!oCompany.Connected)
                        {
                            oCompany.Connect();
                        }
                        // The draft is found by its U_InvNo, and its stored line count is read so
                        // every old line can be removed before the request's lines are written.
                        string docEntry = SingleQuery("Select \"DocEntry\" from ODRF where \"U_InvNo\" = '" + EscapeSqlLiteral(invoiceNumber) + "' ");
                        string lineCount = SingleQuery("Select Count(*) as NoOfLine from DRF1 T0 where T0.\"DocEntry\" = '" + EscapeSqlLiteral(docEntry) + "' ");
                        int invDocEntry = Convert.ToInt32(docEntry);
                        // If no draft has this key, GetByKey returns false and control leaves the
                        // try block for the Invalid document Number response.
                        if (objInvoiceDraft.GetByKey(invDocEntry))
                        {
                            DateTime postingDate = DateTime.ParseExact(invoiceDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                            objInvoiceDraft.DocDate = Convert.ToDateTime(postingDate);
                            objInvoiceDraft.CardCode = model.customerCode;
                            objInvoiceDraft.Comments = model.remark;

                            // Each Delete removes the current line; calling it once per stored
                            // line empties the document, so the request's lines replace the old
                            // ones rather than extend them. For example, a draft with three lines
                            // gets three deletions before any new line is added.
                            for (int p = 0; p < Convert.ToInt32(lineCount); p++)
                            {
                                objInvoiceDraft.Lines.Delete();
                            }
                            int i = 0;
                            foreach (PostingInvoiceDetails item in model.PostingInvoiceDetails)
                            {
                                itemCode = item.productCode.ToString();
                                qty = Convert.ToDouble(item.qty);
                                objInvoiceDraft.Lines.ItemCode = itemCode;
                                objInvoiceDraft.Lines.Quantity = qty;
                                objInvoiceDraft.Lines.UnitPrice = Convert.ToDouble(item.price);
                                objInvoiceDraft.Lines.WarehouseCode = item.locationCode.ToString();
                                objInvoiceDraft.Lines.DiscountPercent = Convert.ToDouble(item.itemDiscount);
                                objInvoiceDraft.Lines.TaxCode = item.taxCode.ToString();
                                objInvoiceDraft.Lines.UserFields.Fields.Item("U_Price").Value = item.retailPrice;
                                objInvoiceDraft.Lines.Add();
                                ++i;
                            }

                            int resultupdate = -1;
                            // Update returns 0 on success; failures are reported like the add
                            // branch, but prefixed Update Invoice Draft :.
                            resultupdate = objInvoiceDraft.Update();
                            if (resultupdate != 0)
                            {
                                InvoiceReturn invoice = new InvoiceReturn();
                                var err = oCompany.GetLastErrorDescription().ToString();
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                invoice.Error = "Update Invoice Draft :" + err.ToString().Replace('"', ' ').Trim();
                                _responseModel.ResponseData = invoice;
                                _responseModel.StatusCode = (int)StatusCodes.Failed;
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;
                            }
                            else
                            {
                                // Unlike the add branch, the returned DocNum is taken from
                                // model.invoiceNo, not from the number used to find the draft.
                                invoiceRes.DocNum = model.invoiceNo;
                                if (oCompany.InTransaction)
                                {
                                    oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                                }
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }

                                _responseModel.ResponseData = invoiceRes;
                                _responseModel.StatusCode = (int)StatusCodes.Ok;
                                _responseModel.StatusMessage = "Invoice Draft Updated Successfully";
                                return _responseModel;

                            }

                        }
                    }

                }
                catch (Exception ex)
                {
                    // Any exception, including date parsing and number conversion errors, is
                    // returned with its full ToString text, stack trace included.
                    if (oCompany.Connected) //If connected then disconnect the company
                    {
                        oCompany.Disconnect();
                    }

                    invoiceRes.Error = ex.ToString();
                    _responseModel.ResponseData = invoiceRes;
                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                if (oCompany.Connected) //If connected then disconnect the company
                {
                    oCompany.Disconnect();
                }

                // The connection message from DIAPIConnectCompay becomes the error text unchanged.
                invoiceRes.Error = IsConnected.ToString();
                _responseModel.ResponseData = invoiceRes;
                _responseModel.StatusCode = (int)StatusCodes.Failed;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
            // Reached only when neither branch returned: no invoice number with a missing customer
            // or date, or an invoice number whose draft GetByKey could not load.
            if (oCompany.Connected)
            {
                oCompany.Disconnect();
            }
            invoiceRes.Error = "Invalid document Number";
            _responseModel.ResponseData = invoiceRes;
            _responseModel.StatusCode = (int)StatusCodes.Failed;
            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
            return _responseModel;
        }

        #endregion

        #region Convert Invoice Draft To Invoice
        /// <summary>
        /// The Purpose Of this function is to convert
        /// an invoice draft into an invoice in SAP.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        internal ResponseModel ConvertInvoiceFromDraft(Invoice model)
        {
            // Uses the same exact-message connection check as PostingDraftInvoice.
            String isConnected = DIAPIConnectCompay();
            int resultForDoc = -1;
            InvoiceReturn invoice = new InvoiceReturn();
            if (isConnected == "Company Connected Successfully")
            {

                try
                {
                    string draftTempFilePath = "InvoiceDraft.xml";


                    string createTempFilePath = "InvoiceDraftToDef.xml";

                    // Each call gets its own export file: the Guid in N format is 32 hex digits
                    // without hyphens, so parallel conversions do not overwrite each other's XML.
                    string converInvoiceDataFilePath = "C:\\AppUser\\Draft\\draft" + Guid.NewGuid().ToString("N") + ".xml";

                    string tempFileLocation = "C:Temp/" + createTempFilePath;


                    SAPbobsCOM.Documents objInvoice = null;
                    SAPbobsCOM.Documents objInvoicenew = null;

                    int result = 0;
                    String customerCode = "";

                    try
                    {

                        objInvoice = oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oDrafts);
                        objInvoicenew = oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oInvoices);
                        // When several drafts share this U_InvNo, the highest DocEntry, the newest
                        // draft, is converted. An empty result throws, and the catch below returns
                        // Invalid document Number inside the exception text.
                        string _DocIDataEntry = SingleQueryOrZero("Select top 1 \"DocEntry\" from ODRF where \"U_InvNo\"='" + EscapeSqlLiteral(Convert.ToString(model.InvoiceNo)) + "' Order by \"DocEntry\" DESC");

                        if (_DocIDataEntry == "")
                        {
                            throw new System.Exception("Invalid document Number");
                        }

                        objInvoice.GetByKey(Convert.ToInt32(_DocIDataEntry));
                        // Export/import mode is set before SaveXML so the file is written in the
                        // layout that GetBusinessObjectFromXML reads back; the draft is saved,
                        // retargeted by ModifyXML, then loaded as a new object.
                        oCompany.XmlExportType = SAPbobsCOM.BoXmlExportTypes.xet_ExportImportMode;
                        objInvoice.SaveXML(ref converInvoiceDataFilePath);
                        ModifyXML(converInvoiceDataFilePath);

                        // Index 0 takes the first business object in the file; after ModifyXML it
                        // is an invoice carrying the draft's header and lines, and Add posts it.
                        objInvoicenew = oCompany.GetBusinessObjectFromXML(converInvoiceDataFilePath, 0);
                        result = objInvoicenew.Add();

                        if (result == 0)
                        {

                            // GetNewObjectKey gives the key of the invoice just added, its
                            // DocEntry, which is then mapped to the invoice's DocNum for the
                            // reply.
                            string NewObjeKey = oCompany.GetNewObjectKey();
                            string DocID = SingleQueryOrZero("Select \"DocNum\" from OINV where \"DocEntry\"='" + EscapeSqlLiteral(NewObjeKey) + "'");


                            invoice.DocNum = DocID;

                            if (oCompany.Connected) //If connected then disconnect the company
                            {
                                oCompany.Disconnect();
                            }

                            _responseModel.ResponseData = invoice;
                            _responseModel.StatusCode = (int)StatusCodes.Ok;
                            _responseModel.StatusMessage = "Invoice Created Successfully";
                            return _responseModel;
                        }

                        // A non-zero Add result falls through to here and returns the last error
                        // text, quotes replaced and trimmed, prefixed by Invoice :.
                        var err = oCompany.GetLastErrorDescription().ToString();
                        if (oCompany.Connected) //If connected then disconnect the company
                        {
                            oCompany.Disconnect();
                        }

                        invoice.Error = "Invoice :" + err.Replace('"', ' ').Trim();
                        _responseModel.ResponseData = invoice;
                        _responseModel.StatusCode = (int)StatusCodes.Failed;
                        _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                        return _responseModel;
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from the draft lookup, the XML export and edit, or the add
                        // land here and are returned with their full text.
                        if (oCompany.Connected) //If connected then disconnect the company
                        {
                            oCompany.Disconnect();
                        }

                        invoice.Error = ex.ToString();
                        _responseModel.ResponseData = invoice;
                        _responseModel.StatusCode = (int)StatusCodes.Failed;
                        _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                        return _responseModel;
                    }
                }
                catch (Exception ex)
                {
                    if (oCompany.Connected) //If connected then disconnect the company
                    {
                        oCompany.Disconnect();
                    }
                    invoice.Error = ex.ToString();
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
                invoice.Error = isConnected.ToString();
                _responseModel.ResponseData = invoice;
                _responseModel.StatusCode = (int)StatusCodes.Failed;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
        }

        #endregion

        // The draft exported by SaveXML becomes an invoice: its object type is set to oInvoices.
        private static void ModifyXML(string filePath)
        {
            // If the file lacks the /BOM/BO/AdmInfo/Object node, SelectSingleNode returns null and
            // the assignment throws NullReferenceException, which the catch in
            // ConvertInvoiceFromDraft reports.
            System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
            xml.Load(filePath);
            xml.SelectSingleNode("/BOM/BO/AdmInfo/Object").InnerText = ((int)SAPbobsCOM.BoObjectTypes.oInvoices).ToString();
            xml.Save(filePath);
        }

        /// <summary>
        /// Static, so one lock is shared by every BusinessLogic instance; it guards only the number
        /// assignment and draft add in PostingDraftInvoice.
        /// </summary>
        private static readonly object DraftInvoiceNumberLock = new object();

        /// <summary>
        /// Doubles single quotes so a value can be placed inside a SQL string literal.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Null becomes an empty string; for example it's becomes it''s, which the database
            // reads back as it's.
            return (value ?? string.Empty).Replace("'", "''");
        }
    }
}

#pragma warning restore 1591
