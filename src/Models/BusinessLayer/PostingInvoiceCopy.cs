/*
 * Posts a sales invoice from a mobile request through the DI API, optionally with a matching
 * credit note for returned goods and an incoming payment that settles both. The request is first
 * written to a JSON log file. An ODBC lookup then finds the user's numbering series and sales
 * employee, and a recordset count rejects a request whose CurrentDateTime was already used by that
 * employee. Each detail can add a priced line, a zero-priced line and return lines; the first two
 * take stock from batches and can link to an order or delivery row by position. The invoice must
 * be added first, because its DocEntry, DocNum and total feed the credit note's user fields and
 * the payment.
 */
using FirebaseAdmin;
using Google.Apis.Auth.OAuth2;
using Newtonsoft.Json;
using SAPbobsCOM;
using System;
using System.Data.Odbc;
using System.Data;
using DorvoTor.Models.DomainClasses;
using System.Configuration;
using System.Net.Mail;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Returns the shared _responseModel with StatusCode 1 once the invoice step is reached
        /// without an exception, and StatusCode 2 for a failed connection, a duplicate request,
        /// failed validation, a failed invoice add or any exception. Credit-note and payment
        /// failures do not change the status code; they only change the text of StatusMessage.
        /// ResponseData is always an InvoiceReturn, carrying DocNum on success or Error on failure.
        /// </summary>
        internal ResponseModel PostingInvoice_Copy(PostingInvoiceHeader model)
        {
            // The returned text is compared with a fixed success message. Any other text skips the
            // whole posting and is sent back as the error at the end of the method.
            var connect = DIAPIConnectCompay();
            // Holds the result code of each DI API Add call; zero means success.
            int num = -1;
            InvoiceReturn invoiceReturn = new InvoiceReturn();
            if (connect == "Company Connected Successfully")
            {

                try
                {
                    string FilePath = "";
                    string path = "";
                    FilePath = "FilePath";
                    // The setting is joined straight onto the file name below, so it has to end
                    // with a directory separator or the log lands in the parent folder under a
                    // merged name.
                    path = System.Configuration.ConfigurationSettings.AppSettings.Get(FilePath);

                    StreamWriter writer = null;
                    // Logging is best effort: any exception while writing the log is swallowed and
                    // posting carries on.
                    try
                    {
                        string jSONString1 = JsonConvert.SerializeObject((object)model);
                        // The timestamp has one-second resolution, so two requests in the same
                        // second share a file name, and AppendText adds the second entry to the
                        // same file.
                        path = path + "Invoice" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";

                        writer = File.AppendText(path);
                        writer.WriteLine(jSONString1.ToString());
                        writer.Close();


                    }
                    catch (Exception e)
                    {

                    }


                    // The connection string is read by name and opened as ODBC. The connection
                    // feeds every parameterised query in this method and is closed in the finally
                    // block.
                    string connectionString = ConfigurationManager.ConnectionStrings["sqlConnectionString"].ToString();

                    con_staging = new OdbcConnection(connectionString);
                    con_staging.Open();


                    string ItemCode = "";
                    double qty = 0;
                    string docentrys = "";
                    double docAmounts = 0;

                    string dAINV = "";
                    string sAR = string.Empty;
                    double dAR = 0;
                    string dARC = string.Empty;

                    string dDOC = string.Empty;
                    string CardCode = model.customerCode;
                    string InvoiceDate = model.invoiceDate;

                    string convertedinvoiceNo = model.invoiceNumber;

                    string remarks = string.Empty;

                    string salesReturnDoc = "0";

                    string seriesSRI = string.Empty;
                    string seriesAR = string.Empty;
                    string seriesIP = string.Empty;

                    // One row per employee whose firstName equals createUser. The three scalar
                    // subqueries pick the unlocked, non-cancellation series linked to the user for
                    // object codes 13, 14 and 24; the code uses them as the invoice, credit-note
                    // and payment series. Each subquery may return at most one row, or the query
                    // fails.
                    Query = " " +

                  "SELECT " +

                  "(Select T0.Series from NNM1 T0 LEFT JOIN OUSR T1 ON T1.Fax = T0.U_UserCode " +
                   "Where T1.USER_CODE = ? and T0.IsForCncl = 'N' and T0.ObjectCode = '13'  " +
                   "and T0.Locked = 'N') as Series, " +

                   "(Select T0.Series from NNM1 T0 LEFT JOIN OUSR T1 ON T1.Fax = T0.U_UserCode " +
                   "Where T1.USER_CODE = ? and T0.IsForCncl = 'N' and T0.ObjectCode = '14' " +
                   "and T0.Locked = 'N') as SR_Series, " +

                    " IFNULL(T0.salesPrson,0) as salesPrson, " +

                    "(Select T0.Series from NNM1 T0 LEFT JOIN OUSR T1 ON T1.Fax = T0.U_UserCode " +
                    "Where T1.USER_CODE = ? and T0.IsForCncl = 'N' and T0.ObjectCode = '24'  " +
                    "and T0.Locked = 'N') as IP_Series " +

                    "FROM OHEM T0 " +

                    "WHERE T0.firstName = ? ";


                    // ODBC binds ? placeholders by position, not by name, so the four values must
                    // be added in the order the placeholders appear. All four are the same user
                    // name, and null is sent as an empty string.
                    sqlDataAdapter = new OdbcDataAdapter(Query, con_staging);
                    sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@createUser1", model.createUser ?? string.Empty);
                    sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@createUser2", model.createUser ?? string.Empty);
                    sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@createUser3", model.createUser ?? string.Empty);
                    sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@createUser4", model.createUser ?? string.Empty);
                    datatable = new DataTable();
                    sqlDataAdapter.Fill(datatable);
                    // With no matching employee the series stay empty and salesReturnDoc stays
                    // "0". Later code reads an empty series as "leave the default series" and zero
                    // as "set no sales person".
                    if (datatable.Rows.Count > 0)
                    {
                        seriesAR = Convert.ToString(datatable.Rows[0]["Series"]);
                        seriesSRI = Convert.ToString(datatable.Rows[0]["SR_Series"]);
                        seriesIP = Convert.ToString(datatable.Rows[0]["IP_Series"]);

                        salesReturnDoc = Convert.ToString(datatable.Rows[0]["salesPrson"]);
                    }

                    // The same recordset is reused later to read unit, batch-management and tax
                    // data for return lines.
                    Recordset CheckSO = oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);

                    // Duplicate guard: counts invoices that carry the same U_DateTime for the
                    // sales employee named createUser. Because each posted invoice is stamped with
                    // model.CurrentDateTime below, resending the same request gives a count above
                    // zero and takes the else branch. Both values are spliced into the SQL text,
                    // so they go through EscapeSqlValue.
                    CheckSO.DoQuery("SELECT Count(*) from OINV Where U_DateTime = '" + EscapeSqlValue(model.CurrentDateTime) + "' " +
                        "and SlpCode = " +
                        "(SELECT TOP 1 T0.salesPrson FROM OHEM T0 WHERE T0.firstName = '" + EscapeSqlValue(model.createUser) + "') ");
                    int fieldcount = 0;
                    if (CheckSO.RecordCount > 0)
                    {
                        fieldcount = CheckSO.Fields.Item(0).Value;
                    }


                    // Zero means no earlier invoice matched. Any other count leads to the "already
                    // exist" failure further down.
                    if (fieldcount == 0)
                    {



                        // The non-short-circuit & still gives a plain AND here: a customer code
                        // and an invoice date are required, and invoiceNumber must be empty. If
                        // this fails, control falls through to the validation failure after the
                        // else branch.
                        if (CardCode != "" & InvoiceDate != "" & convertedinvoiceNo == "")
                        {

                            Documents oDoc = (Documents)oCompany.GetBusinessObject(BoObjectTypes.oInvoices);

                            // InvoiceDate must be an eight-digit year-month-day string. Any other
                            // format throws, and the outer catch returns the exception text.
                            DateTime Invoice = DateTime.ParseExact(InvoiceDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                            oDoc.DocDate = Convert.ToDateTime(Invoice);
                            oDoc.CardCode = model.customerCode;
                            oDoc.Comments = model.remark;
                            oDoc.UserFields.Fields.Item("U_CreatedBy").Value = "Mobile";
                            // This stamp is what the duplicate count above searches for on later
                            // requests.
                            oDoc.UserFields.Fields.Item("U_DateTime").Value = model.CurrentDateTime;
                            // Series and sales person are only overridden when they were found.
                            // seriesAR must hold an integer, and salesReturnDoc defaults to "0",
                            // which means no override.
                            if (model.createUser != string.Empty)
                            {
                                if (seriesAR != string.Empty)
                                {
                                    oDoc.Series = Convert.ToInt32(seriesAR);
                                }
                                if (Convert.ToInt32(salesReturnDoc) != 0)
                                {
                                    oDoc.SalesPersonCode = Convert.ToInt32(salesReturnDoc);
                                }
                            }





                            #region File Adding
                            string Signature = model.Signature;


                            string uploadpath_creditNote_Sq = string.Empty;


                            // A null Signature passes this check too, but Convert.FromBase64String
                            // throws on null, so the catch clears the path and no attachment is
                            // made, just as for bad data.
                            if (Signature != string.Empty)
                            {
                                try
                                {
                                    byte[] imageBytes = Convert.FromBase64String(Signature);
                                    // Decoding through Image.FromStream means only bytes that form
                                    // a readable image get saved, and they are saved as BMP
                                    // whatever their source format.
                                    using (MemoryStream ms = new MemoryStream(imageBytes))
                                    using (Image newImage = Image.FromStream(ms))
                                    {


                                    // The target folder is the attachment path stored in OADP.
                                    // After it passes through SingleBackslashes, it is used as a
                                    // direct prefix of the file name.
                                    string checkPath = SingleQuery("Select IFNULL(AttachPath,'') as AttachPath from OADP");

                                    string AttachPathSalesOrder = SingleBackslashes(checkPath);

                                    uploadpath_creditNote_Sq = AttachPathSalesOrder + "Signature_Invoice" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";

                                    newImage.Save(uploadpath_creditNote_Sq, System.Drawing.Imaging.ImageFormat.Bmp);
                                    }
                                }
                                catch (Exception e)
                                {
                                    // Any decode or save failure leaves the path empty, so the
                                    // attachment block below is skipped and the invoice is still
                                    // posted.
                                    uploadpath_creditNote_Sq = "";
                                }
                            }

                            if (uploadpath_creditNote_Sq != "")
                            {

                                Attachments2 objAtt2 = oCompany.GetBusinessObject(BoObjectTypes.oAttachments2) as Attachments2;
                                objAtt2.Lines.Add();
                                objAtt2.Lines.FileName = System.IO.Path.GetFileNameWithoutExtension(uploadpath_creditNote_Sq);
                                // Substring(1) drops the leading dot, so ".Bmp" becomes "Bmp", the
                                // form the attachment line takes. Name, extension and folder are
                                // split from the one saved path.
                                objAtt2.Lines.FileExtension = System.IO.Path.GetExtension(uploadpath_creditNote_Sq).Substring(1);
                                objAtt2.Lines.SourcePath = System.IO.Path.GetDirectoryName(uploadpath_creditNote_Sq);
                                objAtt2.Lines.Override = BoYesNoEnum.tYES;
                                int errorCode = -1;
                                // When the attachment record is added, its new key is linked to
                                // the invoice through AttachmentEntry. When the add fails, the
                                // invoice still goes ahead without an attachment.
                                if (objAtt2.Add() == 0)
                                {
                                    errorCode = int.Parse(oCompany.GetNewObjectKey());
                                    oDoc.AttachmentEntry = errorCode;
                                }
                                else
                                {
                                    string errMsg = oCompany.GetLastErrorDescription().ToString();
                                }
                            }
                            #endregion

                            // The defaults "" and "0" mean no base document, so the linking branch
                            // inside the loop is never entered.
                            string SQEntry = string.Empty;
                            string lineCount = "0";
                            int baseline = 0;

                            // An order number takes precedence over a delivery number. Only one
                            // base document is used per invoice.
                            if (model.soNo != "")
                            {
                                // Returns one row per line of the order with that DocNum. The rows
                                // come back in whatever order the database gives, since there is
                                // no ORDER BY, and invoice details are paired with them by
                                // position.
                                Query = "Select T0.DocEntry, T1.LineNum from ORDR T0 " +
                                    "LEFT JOIN RDR1 T1 ON T1.DocEntry = T0.DocEntry where  T0.DocNum = ?";

                                sqlDataAdapter = new OdbcDataAdapter(Query, con_staging);
                                sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@soNo", model.soNo ?? string.Empty);
                                datatable = new DataTable();
                                sqlDataAdapter.Fill(datatable);
                                // Keeps the DocEntry, the first row's LineNum and the row count.
                                // The datatable field is left holding these rows because the loop
                                // reads later rows from it to advance the base line.
                                if (datatable.Rows.Count > 0)
                                {
                                    SQEntry = Convert.ToString(datatable.Rows[0]["DocEntry"]);
                                    baseline = Convert.ToInt32(datatable.Rows[0]["LineNum"]);
                                    lineCount = Convert.ToString(datatable.Rows.Count);
                                }

                            }

                            else if (model.doNo != "")
                            {
                                // Same lookup as for orders, but against delivery headers and
                                // lines.
                                Query = "Select T0.DocEntry, T1.LineNum from ODLN T0 " +
                                   "LEFT JOIN DLN1 T1 ON T1.DocEntry = T0.DocEntry where  T0.DocNum = ?";

                                sqlDataAdapter = new OdbcDataAdapter(Query, con_staging);
                                sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@doNo", model.doNo ?? string.Empty);
                                datatable = new DataTable();
                                sqlDataAdapter.Fill(datatable);
                                if (datatable.Rows.Count > 0)
                                {
                                    SQEntry = Convert.ToString(datatable.Rows[0]["DocEntry"]);
                                    baseline = Convert.ToInt32(datatable.Rows[0]["LineNum"]);
                                    lineCount = Convert.ToString(datatable.Rows.Count);
                                }
                            }


                            // The credit note is created up front, but its header is only filled
                            // on the first return line and it is only added when returnadd becomes
                            // true.
                            Documents oDocReturn = (Documents)oCompany.GetBusinessObject(BoObjectTypes.oCreditNotes);
                            // returncount is never incremented, so the header condition below is
                            // true only before the first return line has been added.
                            int returncount = 0;
                            int returnlinecount = 0;

                            bool LinesAdd = false;

                            bool returnadd = false;


                            // Position of the current detail. It increments for every detail and
                            // selects which base-document row the next priced line links to.
                            int lineC = 0;

                            foreach (PostingInvoiceDetails invoice in model.PostingInvoiceDetails)
                            {
                                ItemCode = invoice.productCode.ToString();
                                // Sends three statements in one batch, giving three result tables:
                                // [0] the UomEntry of the line's unit; [1] batches in the line's
                                // warehouse with free stock, converted into the line's unit, with
                                // PcsPerCarton and BatchNum; [2] the tax rate of the line's tax
                                // code. AvlQty is (Quantity − CommitQty) / BaseQty, so 48 free
                                // pieces at 12 per carton gives 4, and only batches above zero are
                                // returned.
                                Query = " " +

                                  " Select UomEntry from OUOM where UomCode = ? " +

                                  "  select (Select BaseQty from UGP1 where UgpEntry = (select UgpEntry from OITM where ItemCode = ?) and UomEntry " +
                    "= (Select UomEntry from OUOM Where UomCode = ?)) as PcsPerCarton, " +

                  "(select DistNumber from OBTN where SysNumber=q.SysNumber  and ItemCode=q.ItemCode and WhsCode=q.WhsCode) 'BatchNum', " +

                  "(IFNULL(q.Quantity,0)-IFNULL(q.CommitQty,0)) / (Select BaseQty from UGP1 where UgpEntry = (select UgpEntry from OITM where ItemCode " +
                  "= ?) and UomEntry = (Select UomEntry from OUOM Where UomCode = ?)) as 'AvlQty',  " +

                  "'N' as AlreadySelected " +

                  "from OBTQ q where ItemCode=? and WhsCode=? and (IFNULL(q.Quantity,0)-IFNULL(q.CommitQty,0)) / (Select BaseQty from UGP1 where UgpEntry " +
                  "= (select UgpEntry from OITM where ItemCode = ?) and UomEntry = (Select UomEntry from OUOM Where " +
                  "UomCode = ?)) > 0 "

                  + "  Select Rate from OVTG Where Code = ?";

                                // Ten positional values matching the ten ? marks in order: unit,
                                // item, unit, item, unit, item, warehouse, item, unit, tax code.
                                // Reordering either the SQL or these calls silently binds the
                                // wrong values.
                                sqlDataAdapter = new OdbcDataAdapter(Query, con_staging);
                                sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@uomCode1", invoice.uomCode.ToString());
                                sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@itemCode1", ItemCode);
                                sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@uomCode2", invoice.uomCode.ToString());
                                sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@itemCode2", ItemCode);
                                sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@uomCode3", invoice.uomCode.ToString());
                                sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@itemCode3", ItemCode);
                                sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@locationCode", invoice.locationCode.ToString());
                                sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@itemCode4", ItemCode);
                                sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@uomCode4", invoice.uomCode.ToString());
                                sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@taxCode", invoice.taxCode.ToString());
                                dataset = new DataSet();
                                sqlDataAdapter.Fill(dataset);

                                // A detail with zero or negative qty adds no priced line, but
                                // lineC still advances at the end of the detail.
                                if (Convert.ToDouble(invoice.qty) > 0)
                                {
                                    LinesAdd = true;
                                    qty = Convert.ToDouble(invoice.qty);
                                    if (SQEntry != "" && lineC < Convert.ToInt32(lineCount))
                                    {
                                        if (model.soNo != "")
                                        {
                                            string lineNum = Convert.ToString(baseline);
                                            // The literal 17 is used as the base type for the
                                            // order branch; the delivery branch converts the
                                            // oDeliveryNotes enum instead.
                                            oDoc.Lines.BaseType = 17;
                                            oDoc.Lines.BaseEntry = Convert.ToInt32(SQEntry);
                                            oDoc.Lines.BaseLine = Convert.ToInt32(lineNum);

                                            int newlineC = lineC + 1;

                                            if (newlineC < Convert.ToInt32(lineCount))
                                            {
                                                // Pre-loads the LineNum for the next detail from the
                                                // base-document rows still held in datatable.
                                                // Reassigning datatable before this point would
                                                // break the pairing.
                                                baseline = Convert.ToInt32(datatable.Rows[lineC + 1]["LineNum"]);
                                            }
                                        }

                                        else if (model.doNo != "")
                                        {
                                            string lineNum = Convert.ToString(baseline);
                                            oDoc.Lines.BaseType = Convert.ToInt32(BoObjectTypes.oDeliveryNotes);
                                            oDoc.Lines.BaseEntry = Convert.ToInt32(SQEntry);
                                            oDoc.Lines.BaseLine = Convert.ToInt32(lineNum);

                                            int newlineC = lineC + 1;

                                            if (newlineC < Convert.ToInt32(lineCount))
                                            {
                                                baseline = Convert.ToInt32(datatable.Rows[lineC + 1]["LineNum"]);
                                            }
                                        }
                                    }




                                    oDoc.Lines.ItemCode = ItemCode;
                                    oDoc.Lines.Quantity = qty;

                                    // For tax type "I" the given price is treated as the price
                                    // after tax and UnitPrice is zeroed, leaving the net price to
                                    // be worked out from PriceAfterVAT. Any other type sends the
                                    // price as net.
                                    if (model.taxType == "I")
                                    {
                                        oDoc.Lines.UnitPrice = 0;
                                        oDoc.Lines.PriceAfterVAT = Convert.ToDouble(invoice.price);
                                    }
                                    else
                                    {
                                        oDoc.Lines.UnitPrice = Convert.ToDouble(invoice.price);
                                    }


                                    // These user fields record the zero-priced and returned
                                    // quantities on the priced line. The return quantity is
                                    // explicitly zeroed when there is none.
                                    if (Convert.ToDouble(invoice.focQty) > 0)
                                    {
                                        oDoc.Lines.UserFields.Fields.Item("U_FocQty").Value = Convert.ToInt32(invoice.focQty);
                                    }

                                    if (Convert.ToDouble(invoice.returnQty) > 0)
                                    {
                                        oDoc.Lines.UserFields.Fields.Item("U_ReturnQty").Value = Convert.ToInt32(invoice.returnQty);
                                    }
                                    else
                                    {
                                        oDoc.Lines.UserFields.Fields.Item("U_ReturnQty").Value = 0;
                                    }



                                    string rate = string.Empty;
                                    if (dataset.Tables[2].Rows.Count > 0)
                                    {
                                        rate = dataset.Tables[2].Rows[0]["Rate"].ToString();
                                    }



                                    oDoc.Lines.WarehouseCode = invoice.locationCode.ToString();
                                    oDoc.Lines.DiscountPercent = Convert.ToDouble(invoice.itemDiscount);
                                    oDoc.Lines.TaxCode = invoice.taxCode.ToString();


                                    // The column is read as "uomEntry" although the query names it
                                    // UomEntry; DataRow lookup by name is case-insensitive, so
                                    // this still resolves. Without a row, the line keeps its
                                    // default unit.
                                    if (dataset.Tables[0].Rows.Count > 0)
                                    {
                                        oDoc.Lines.UoMEntry = Convert.ToInt32(dataset.Tables[0].Rows[0]["uomEntry"]);
                                    }


                                    string BatchCode = string.Empty;
                                    double avlQty = 0;
                                    double newqty = 0;
                                    double perPallet = 0;



                                    newqty = qty;

                                    int counting = CheckSO.RecordCount;


                                    // Fills the line from batches in the order returned. With qty
                                    // 10 and batches of 4 and 8, the first batch gives 4 (left 6),
                                    // the second gives 6 (left 0) and the loop stops. If the
                                    // batches run out first, the remainder stays unallocated on
                                    // the line.
                                    for (int i = 0; i < dataset.Tables[1].Rows.Count; i++)
                                    {
                                        BatchCode = Convert.ToString(dataset.Tables[1].Rows[i]["BatchNum"]);
                                        avlQty = Convert.ToDouble(dataset.Tables[1].Rows[i]["AvlQty"]);
                                        perPallet = Convert.ToDouble(dataset.Tables[1].Rows[i]["PcsPerCarton"]);

                                        if (newqty <= avlQty)
                                        {
                                            oDoc.Lines.BatchNumbers.BatchNumber = BatchCode;




                                            // AvlQty and qty are in the line's unit, but batch
                                            // quantities for "CTN" are written in pieces: 2
                                            // cartons at 12 per carton give 24 on the batch. Every
                                            // other unit is written unchanged.
                                            if (invoice.uomCode.ToString() != "CTN")
                                            {
                                                oDoc.Lines.BatchNumbers.Quantity = newqty;
                                            }
                                            else
                                            {
                                                oDoc.Lines.BatchNumbers.Quantity = perPallet * newqty;
                                            }
                                            oDoc.Lines.BatchNumbers.Add();
                                            newqty = 0;
                                        }
                                        else
                                        {
                                            oDoc.Lines.BatchNumbers.BatchNumber = BatchCode;

                                            if (invoice.uomCode.ToString() != "CTN")
                                            {
                                                oDoc.Lines.BatchNumbers.Quantity = avlQty;
                                            }
                                            else
                                            {
                                                oDoc.Lines.BatchNumbers.Quantity = perPallet * avlQty;
                                            }

                                            oDoc.Lines.BatchNumbers.Add();
                                            newqty = newqty - avlQty;
                                        }

                                        if (newqty <= 0)
                                            break;
                                    }

                                    // Lines.Add finishes the current line, so the setters for the
                                    // next line or detail start on a fresh one.
                                    oDoc.Lines.Add();


                                }

                                // The zero-priced line repeats the item with focQty, price 0 and a
                                // 100% discount. It takes batches with the same rules and the same
                                // availability figures read for this detail, and it does not
                                // consume a base-document row.
                                if (Convert.ToDouble(invoice.focQty) > 0)
                                {
                                    LinesAdd = true;
                                    ItemCode = invoice.productCode.ToString();

                                    qty = Convert.ToDouble(invoice.focQty);

                                    oDoc.Lines.ItemCode = ItemCode;
                                    oDoc.Lines.Quantity = qty;
                                    oDoc.Lines.UnitPrice = 0;
                                    oDoc.Lines.WarehouseCode = invoice.locationCode.ToString();
                                    oDoc.Lines.DiscountPercent = 100;
                                    oDoc.Lines.TaxCode = invoice.taxCode.ToString();



                                    if (dataset.Tables[0].Rows.Count > 0)
                                    {
                                        oDoc.Lines.UoMEntry = Convert.ToInt32(dataset.Tables[0].Rows[0]["uomEntry"]);
                                    }


                                    string BatchCode = string.Empty;
                                    double avlQty = 0;
                                    double newqty = 0;
                                    double perPallet = 0;

                                    newqty = qty;

                                    int counting = CheckSO.RecordCount;

                                    for (int i = 0; i < dataset.Tables[1].Rows.Count; i++)
                                    {
                                        BatchCode = Convert.ToString(dataset.Tables[1].Rows[i]["BatchNum"]);
                                        avlQty = Convert.ToDouble(dataset.Tables[1].Rows[i]["AvlQty"]);
                                        perPallet = Convert.ToDouble(dataset.Tables[1].Rows[i]["PcsPerCarton"]);

                                        if (newqty <= avlQty)
                                        {
                                            oDoc.Lines.BatchNumbers.BatchNumber = BatchCode;




                                            if (invoice.uomCode.ToString() != "CTN")
                                            {
                                                oDoc.Lines.BatchNumbers.Quantity = newqty;
                                            }
                                            else
                                            {
                                                oDoc.Lines.BatchNumbers.Quantity = perPallet * newqty;
                                            }
                                            oDoc.Lines.BatchNumbers.Add();
                                            newqty = 0;
                                        }
                                        else
                                        {
                                            oDoc.Lines.BatchNumbers.BatchNumber = BatchCode;

                                            if (invoice.uomCode.ToString() != "CTN")
                                            {
                                                oDoc.Lines.BatchNumbers.Quantity = avlQty;
                                            }
                                            else
                                            {
                                                oDoc.Lines.BatchNumbers.Quantity = perPallet * avlQty;
                                            }

                                            oDoc.Lines.BatchNumbers.Add();
                                            newqty = newqty - avlQty;
                                        }

                                        if (newqty <= 0)
                                            break;
                                    }


                                    oDoc.Lines.Add();




                                }


                                // Each ReturnDetails entry of this detail becomes one credit-note
                                // line for the same item, at the same price, discount and tax code
                                // as the invoice detail.
                                if (Convert.ToDouble(invoice.returnQty) > 0)
                                {

                                    returnadd = true;

                                    // Fills the credit-note header once. It uses the invoice date
                                    // for both document and due date, and the return series and
                                    // sales person when found.
                                    if (returncount == returnlinecount)
                                    {
                                        DateTime dt = DateTime.ParseExact(InvoiceDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                        oDocReturn.DocDate = Convert.ToDateTime(dt);
                                        oDocReturn.DocDueDate = Convert.ToDateTime(dt);
                                        oDocReturn.DocType = BoDocumentTypes.dDocument_Items;
                                        oDocReturn.CardCode = model.customerCode;
                                        oDocReturn.Comments = model.remark;

                                        if (model.createUser != string.Empty)
                                        {
                                            if (seriesSRI != string.Empty)
                                            {
                                                oDocReturn.Series = Convert.ToInt32(seriesSRI);
                                            }
                                            if (Convert.ToInt32(salesReturnDoc) != 0)
                                            {
                                                oDocReturn.SalesPersonCode = Convert.ToInt32(salesReturnDoc);
                                            }
                                        }

                                    }

                                    foreach (ReturnDetails sales in invoice.ReturnDetails)
                                    {
                                        ItemCode = invoice.productCode.ToString();
                                        qty = Convert.ToDouble(sales.ReturnQty);


                                        oDocReturn.Lines.ItemCode = ItemCode;
                                        oDocReturn.Lines.Quantity = qty;

                                        if (model.taxType == "I")
                                        {
                                            oDocReturn.Lines.UnitPrice = 0;
                                            oDocReturn.Lines.PriceAfterVAT = Convert.ToDouble(invoice.price);
                                        }
                                        else
                                        {
                                            oDocReturn.Lines.UnitPrice = Convert.ToDouble(invoice.price);
                                        }

                                        bool fromDM = false;
                                        // Stock returned as "Damaged/Expired" goes to warehouse
                                        // "DM" and is given no batch. Any other reason returns to
                                        // the detail's own warehouse.
                                        if (sales.ReturnReason == "Damaged/Expired")
                                        {
                                            oDocReturn.Lines.WarehouseCode = "DM";
                                            fromDM = true;
                                        }
                                        else
                                        {
                                            oDocReturn.Lines.WarehouseCode = invoice.locationCode.ToString();
                                            fromDM = false;
                                        }

                                        oDocReturn.Lines.DiscountPercent = Convert.ToDouble(invoice.itemDiscount);
                                        oDocReturn.Lines.TaxCode = invoice.taxCode.ToString();
                                        oDocReturn.Lines.UserFields.Fields.Item("U_InvLineNum").Value = invoice.returnQty;

                                        // Builds one string "UomEntry-ManBtchNum-Rate" from the
                                        // unit, the item's batch-management flag (N when null) and
                                        // the tax rate. All three values are spliced into the SQL,
                                        // so each one is escaped.
                                        CheckSO.DoQuery("Select Concat(Concat(UomEntry, Concat('-', (SELECT IFNULL(ManBtchNum, 'N') " +
                                            " FROM OITM WHERE ItemCode = '" + EscapeSqlValue(invoice.productCode.ToString()) + "'))),Concat('-', " +
                                             "(Select Rate from OVTG Where Code = '" + EscapeSqlValue(invoice.taxCode.ToString()) + "'))) from OUOM where UomCode = '" + EscapeSqlValue(invoice.uomCode.ToString()) + "' ");


                                        string ber = CheckSO.Fields.Item(0).Value;

                                        // Splitting on '-' expects exactly these three parts; for
                                        // example "5-Y-7" gives unit entry 5, managed "Y" and rate
                                        // "7". A value that contains its own '-' would shift the
                                        // parts.
                                        string stringUOM = ber.Split('-')[0];
                                        string stringmanaged = ber.Split('-')[1];
                                        string taxvalue = ber.Split('-')[2];

                                        oDocReturn.Lines.UoMEntry = Convert.ToInt32(stringUOM);


                                        // Only batch-managed items returned to their own warehouse
                                        // get a batch. The batch is made up rather than looked up.
                                        if (stringmanaged.Trim() == "Y" && fromDM == false)
                                        {
                                            int lineNum = 0;

                                            // Add Batch Numbers
                                            BatchNumbers oBatchNumbers = oDocReturn.Lines.BatchNumbers;
                                            oBatchNumbers.SetCurrentLine(lineNum);

                                            DateTime fdt = System.DateTime.Now;
                                            DateTime firstdayofthemonth = fdt.Date;
                                            string fdate = firstdayofthemonth.ToString("yyyyMMdd");

                                            // The batch number is "SR" + customer code + today's
                                            // date as yyyyMMdd, so every return for one customer
                                            // on one day shares a batch number.
                                            oBatchNumbers.BatchNumber = "SR" + model.customerCode + Convert.ToString(fdate);
                                            oBatchNumbers.Quantity = qty;
                                            lineNum++;

                                        }

                                        oDocReturn.Lines.Add();
                                        // Counting added lines is what makes the header condition
                                        // above false after the first return line.
                                        returnlinecount++;
                                    }


                                }
                                lineC++;
                            }


                            string docNum = string.Empty;
                            // The invoice is only added if at least one priced or zero-priced line
                            // was built. A request with only returns skips it and leaves docentrys
                            // and docNum empty.
                            if (LinesAdd == true)
                            {
                                // A failed invoice add returns at once, so neither the credit note
                                // nor the payment is attempted.
                                num = oDoc.Add();
                                if (num != 0)
                                {
                                    InvoiceReturn invoice = new InvoiceReturn();
                                    string errMsg = oCompany.GetLastErrorDescription().ToString();

                                    if (oCompany.Connected == true)
                                    {
                                        oCompany.Disconnect();
                                    }

                                    // Double quotes in the DI API message are replaced with spaces
                                    // and the result is trimmed before it goes into the JSON
                                    // response.
                                    @invoice.Error = "Invoice :" + errMsg.ToString().Replace('"', ' ').Trim();
                                    _responseModel.ResponseData = @invoice;
                                    _responseModel.StatusCode = 2;
                                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                    return _responseModel;
                                }
                                else
                                {
                                    // GetNewObjectKey gives the new invoice's DocEntry; DocNum and
                                    // DocTotal are then read back over ODBC. DocTotal becomes the
                                    // amount the payment applies to the invoice.
                                    docentrys = oCompany.GetNewObjectKey().ToString();
                                    Query = " Select DocNum,DocTotal from OINV where DocEntry= '" + docentrys + "' ";
                                    sqlDataAdapter = new OdbcDataAdapter(Query, con_staging);
                                    datatable1 = new DataTable();
                                    sqlDataAdapter.Fill(datatable1);
                                    docNum = datatable1.Rows[0]["DocNum"].ToString();
                                    docAmounts = Convert.ToDouble(datatable1.Rows[0]["DocTotal"].ToString());
                                    invoiceReturn.DocNum = docNum;



                                    dAINV = " Invoice ";
                                }
                            }

                            if (returnadd == true)
                            {

                                // Links the credit note to the invoice through its DocEntry and
                                // DocNum. Both are empty when no invoice was added in this
                                // request.
                                oDocReturn.UserFields.Fields.Item("U_InvDocE").Value = docentrys;
                                oDocReturn.UserFields.Fields.Item("U_InvNo").Value = docNum;
                                num = oDocReturn.Add();
                                if (num != 0)
                                {
                                    // A failed credit note is only reported in the status text.
                                    // dAR stays 0, so the payment covers the full invoice total.
                                    dARC = " & Sales Return Failed due to : " + oCompany.GetLastErrorDescription().ToString();
                                }
                                else
                                {

                                    dDOC = oCompany.GetNewObjectKey().ToString();
                                    dARC = " & Sales Return ";
                                    Query = " Select DocNum,DocTotal from ORIN where DocEntry= '" + dDOC + "'";

                                    sqlDataAdapter = new OdbcDataAdapter(Query, con_staging);
                                    datatable1 = new DataTable();
                                    sqlDataAdapter.Fill(datatable1);

                                    // The credit-note total is read back so the payment can
                                    // subtract it.
                                    dAR = Convert.ToDouble(datatable1.Rows[0]["DocTotal"].ToString());
                                }
                            }




                            // Net amount due: invoice total minus credit-note total, so 150
                            // invoiced with 30 returned gives 120. A payment is only built when
                            // this is positive and a pay mode was given.
                            double totalAmount = ((-1 * dAR) + docAmounts);

                            if (model.Paymode != "" && totalAmount > 0)
                            {
                                #region PaymentCreation
                                Payments oPayment = (Payments)oCompany.GetBusinessObject(BoObjectTypes.oIncomingPayments);

                                oPayment.DocType = BoRcptTypes.rCustomer;
                                oPayment.CardCode = CardCode;
                                oPayment.DocDate = System.DateTime.Now;
                                oPayment.Reference1 = CardCode;
                                oPayment.CounterReference = CardCode;

                                if (seriesIP != string.Empty)
                                {
                                    oPayment.Series = Convert.ToInt32(seriesIP);
                                }
                                oPayment.UserFields.Fields.Item("U_Employee").Value = model.createUser;

                                //Invoice Amount
                                oPayment.Remarks = "Adding payments from Mobile";

                                // Applies the full invoice total to the invoice. The credit note,
                                // when present, is applied as a negative amount, so the applied
                                // lines add up to the net amount paid.
                                oPayment.Invoices.InvoiceType = BoRcptInvTypes.it_Invoice;
                                oPayment.Invoices.DocEntry = Convert.ToInt32(docentrys);
                                oPayment.Invoices.SumApplied = docAmounts;
                                oPayment.Invoices.Add();

                                if (dDOC != "")
                                {
                                    oPayment.Invoices.InvoiceType = BoRcptInvTypes.it_CredItnote;
                                    oPayment.Invoices.DocEntry = Convert.ToInt32(dDOC);
                                    oPayment.Invoices.SumApplied = dAR * -1;
                                    oPayment.Invoices.Add();
                                }

                                double totalAmountPayment = ((-1 * dAR) + docAmounts);


                                // Two result sets: [0] the first account marked for payment mode
                                // 'Cheque', [1] the first marked 'BankTransfer'. The cheque and
                                // transfer branches read these below.
                                Query = " SELECT Top 1 AcctCode FROM OACT T0 WHERE T0.[U_PaymentMode] <> '' and T0.[U_PaymentMode] = 'Cheque' " +

                                    "   SELECT Top 1 AcctCode FROM OACT T0 WHERE T0.[U_PaymentMode] <> '' and T0.[U_PaymentMode] = 'BankTransfer' ";


                                sqlDataAdapter = new OdbcDataAdapter(Query, con_staging);
                                dataset = new DataSet();
                                sqlDataAdapter.Fill(dataset);

                                // Any pay mode other than "Cheque" or "Cash" falls to the
                                // bank-transfer branch, which then requires BankTransferDate in
                                // yyyyMMdd.
                                if (model.Paymode == "Cheque")
                                {

                                    // ChequeDateString must be yyyyMMdd or the exception ends the
                                    // request, even though the invoice and credit note are already
                                    // posted.
                                    DateTime ChequeDateEntry = DateTime.ParseExact(model.ChequeDateString, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                    oPayment.Checks.DueDate = Convert.ToDateTime(ChequeDateEntry);
                                    oPayment.Checks.CheckSum = totalAmountPayment;

                                    if (model.BankCode != "")
                                    {
                                        // A bank code, when given, is always sent with country
                                        // code "SG".
                                        oPayment.Checks.CountryCode = "SG";
                                        oPayment.Checks.BankCode = model.BankCode;
                                    }

                                    oPayment.Checks.AccounttNum = model.AccountNo;
                                    if (model.ChequeNo != string.Empty)
                                    {
                                        // A non-empty ChequeNo must parse as an integer; otherwise
                                        // the exception path is taken.
                                        oPayment.Checks.CheckNumber = Convert.ToInt32(model.ChequeNo);
                                    }

                                    string checkAccount = string.Empty;



                                    if (dataset.Tables[0].Rows.Count > 0)
                                    {
                                        checkAccount = dataset.Tables[0].Rows[0]["AcctCode"].ToString();

                                    }

                                    // Without a marked account, CheckAccount is left unset.
                                    if (checkAccount != string.Empty)
                                    {
                                        oPayment.Checks.CheckAccount = checkAccount;
                                    }
                                }
                                else if (model.Paymode == "Cash")
                                {
                                    // Cash pays the whole net amount and sets the tax date to now.
                                    oPayment.CashSum = totalAmountPayment;
                                    oPayment.TaxDate = System.DateTime.Now;
                                }
                                else
                                {
                                    DateTime BankTransferDateEntry = DateTime.ParseExact(model.BankTransferDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                    oPayment.TransferDate = BankTransferDateEntry;
                                    oPayment.TransferSum = totalAmountPayment;

                                    string bankAccount = string.Empty;

                                    if (dataset.Tables[1].Rows.Count > 0)
                                    {
                                        bankAccount = dataset.Tables[1].Rows[0]["AcctCode"].ToString();
                                    }
                                    // Without a marked bank account, TransferAccount is left
                                    // unset.
                                    if (bankAccount != string.Empty)
                                    {
                                        oPayment.TransferAccount = bankAccount;
                                    }
                                }



                                #endregion

                                int newnum1 = -1;
                                newnum1 = oPayment.Add();
                                // As with the credit note, a failed payment is only appended to
                                // the status text; the invoice and credit note stay posted.
                                if (newnum1 != 0)
                                {
                                    string errMsg = oCompany.GetLastErrorDescription().ToString();
                                    dARC = dARC + " and Payment Posting Failed due to " + errMsg;

                                }
                                else
                                {
                                    string DocEntrys = oCompany.GetNewObjectKey();
                                    dARC += " & Payment ";
                                }
                            }



                            // Disconnects before returning so the DI API session is not kept
                            // between requests.
                            if (oCompany.Connected == true)
                            {
                                oCompany.Disconnect();
                            }

                            _responseModel.ResponseData = invoiceReturn;
                            _responseModel.StatusCode = 1;
                            // The text is built from the steps that ran, for example " Invoice  &
                            // Sales Return  & Payment  Created Successfully". With returns only,
                            // it starts with the return part.
                            _responseModel.StatusMessage = dAINV + "" + dARC + " Created Successfully";
                            return _responseModel;

                        }
                    }
                    else
                    {

                        // Duplicate branch: nothing is posted, and the same CurrentDateTime cannot
                        // be reused by this employee.
                        if (oCompany.Connected == true)
                        {
                            oCompany.Disconnect();
                        }

                        invoiceReturn.Error = "Invoice : Based on CurrentDateTime this entry already exist for this user";
                        _responseModel.ResponseData = invoiceReturn;
                        _responseModel.StatusCode = 2;
                        _responseModel.StatusMessage = "Failed";
                        return _responseModel;
                    }

                    // Reached only when the required fields at the top of the posting branch are
                    // missing or invoiceNumber is not empty.
                    if (oCompany.Connected == true)
                    {
                        oCompany.Disconnect();
                    }
                    invoiceReturn.Error = "Invoice : Customer code and invoice date are required and invoice number must be empty";
                    _responseModel.ResponseData = invoiceReturn;
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;

                }
                catch (Exception ex)
                {
                    // Any exception, including format errors in dates or numbers, returns the full
                    // exception text. Documents that were already added stay posted.
                    if (oCompany.Connected == true)
                    {
                        oCompany.Disconnect();
                    }
                    invoiceReturn.Error = ex.ToString();
                    _responseModel.ResponseData = invoiceReturn;
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;

                }
                finally
                {
                    // Runs on every return from the try block, so the ODBC connection opened above
                    // is closed on each path.
                    con_staging.Close();
                }
            }
            // Reached only when the connection text was not the success message; that text becomes
            // the error.
            if (oCompany.Connected == true)
            {
                oCompany.Disconnect();
            }
            invoiceReturn.Error = connect.ToString();
            _responseModel.ResponseData = invoiceReturn;
            _responseModel.StatusCode = 2;
            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
            return _responseModel;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example,
        /// ab'c becomes ab''c. A null value becomes an empty string through Convert.ToString.
        /// </summary>
        private static string EscapeSqlValue(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
