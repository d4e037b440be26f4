/*
 * Posts a mobile sales transaction into the company database through the SAPbobsCOM company
 * object. One call can create an invoice, a credit note for returned goods and an incoming payment
 * for the net amount, in that order. It first logs the request as JSON and opens an ODBC
 * connection for lookups. It then reads the user's numbering series and sales employee, and
 * refuses the request when an invoice with the same CurrentDateTime stamp already exists for that
 * employee. The invoice's entry and total then feed the credit note's link fields and the
 * payment's applied sums, and every exit path disconnects the company and fills the shared
 * _responseModel.
 */
using DorvoTor.Models.DomainClasses;
using Newtonsoft.Json;
using SAPbobsCOM;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Odbc;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Web;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// StatusCode 1 means the method reached its end after adding what the details called for.
        /// A later credit-note or payment failure still gives 1 and is only described in
        /// StatusMessage. StatusCode 2 comes from a failed connection, a duplicate, missing header
        /// fields or a failed invoice. It also comes from an exception, which can stop the method
        /// after some documents were already added.
        /// </summary>
        internal ResponseModel PostingServiceInvoice(PostingInvoiceHeader model)
        {
            // DIAPIConnectCompay reports its outcome as text. Only the exact success string
            // compared below lets the posting run; any other text becomes the error returned at
            // the end of the method.
            string cmpString = DIAPIConnectCompay();
            int returnCode;
            InvoiceReturn invoicereturn = new InvoiceReturn();
            if (cmpString == "Company Connected Successfully")
            {
                try
                {
                    string key = "";
                    string path = "";
                    key = "FilePath";
                    // The configured folder is used as a plain string prefix, so the setting needs
                    // its own trailing separator for the log file to land inside that folder.
                    path = ConfigurationSettings.AppSettings.Get(key);

                    #region Writing Json To a File Path
                    StreamWriter SW = null;
                    // Any exception while serialising or writing the log is swallowed by the empty
                    // catch, so the posting goes on without a log file.
                    try
                    {
                        var Json = JsonConvert.SerializeObject(model);
                        // The file name carries the local time down to the second, so two requests
                        // in the same second share one file, which AppendText opens for appending.
                        path = path + "Invoice" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        SW = File.AppendText(path);
                        SW.WriteLine(Json.ToString());
                        SW.Close();
                    }
                    catch (Exception e)
                    {
                    }
                    #endregion

                    // con_staging is a class field rather than a local. Here it is only used for
                    // SELECT lookups, while documents are written through oCompany, and the
                    // finally block closes it.
                    var dbcon = ConfigurationManager.ConnectionStrings["sqlConnectionString"].ToString();
                    con_staging = new OdbcConnection(dbcon);
                    con_staging.Open();

                    string itemCode = "";
                    double quantity = 0.0;
                    // newinvoice_no and newInvoiceSR_no end up holding the invoice's DocNum and
                    // DocEntry. invoicenet and SRnet hold the posted totals of invoice and credit
                    // note and stay 0 when that document is not added, which the payment step
                    // relies on.
                    string newinvoice_no = "";
                    string newInvoiceSR_no = string.Empty;
                    double invoicenet = 0.0;
                    string newpaymentnumber = string.Empty;
                    double SRnet = 0.0;
                    string customerCode = model.customerCode;
                    string invoiceDate = model.invoiceDate;
                    string invoiceNum = model.invoiceNumber;
                    string id = string.Empty;
                    string salesEmployee = "0";
                    string selectedSeries = string.Empty;
                    string selectedSRSeries = string.Empty;
                    string selectedSeriesForIP = string.Empty;
                    #region to get Series based on User
                    // Reads one row for the employee whose first name equals createUser. Each
                    // sub-select picks an unlocked, non-cancellation numbering series linked to
                    // that user through the user record's Fax column, one per object code. The
                    // Series, SR_Series and IP_Series columns feed the invoice, the credit note
                    // and the payment respectively, and IFNULL gives 0 when the employee has no
                    // sales person.
                    Query = "SELECT (SELECT T0.\"Series\" FROM NNM1 T0 LEFT OUTER JOIN OUSR T1 ON T1.\"Fax\" = T0.\"U_UserCode\" WHERE T1.\"USER_CODE\" = '" + EscapeSqlLiteral(model.createUser) + "' AND T0.\"IsForCncl\" = 'N' AND T0.\"ObjectCode\" = '13' AND T0.\"Locked\" = 'N') AS \"Series\", (SELECT T0.\"Series\" FROM NNM1 T0 LEFT OUTER JOIN OUSR T1 ON T1.\"Fax\" = T0.\"U_UserCode\" WHERE T1.USER_CODE = '" + EscapeSqlLiteral(model.createUser) + "' AND T0.\"IsForCncl\" = 'N' AND T0.\"ObjectCode\" = '14' AND T0.\"Locked\" = 'N') AS \"SR_Series\", IFNULL(T0.\"salesPrson\", 0) AS \"salesPrson\", (SELECT T0.\"Series\" FROM NNM1 T0 LEFT OUTER JOIN OUSR T1 ON T1.\"Fax\" = T0.\"U_UserCode\" WHERE T1.USER_CODE = '" + EscapeSqlLiteral(model.createUser) + "' AND T0.\"IsForCncl\" = 'N' AND T0.\"ObjectCode\" = '24' AND T0.\"Locked\" = 'N') AS \"IP_Series\"    FROM OHEM T0 WHERE T0.\"firstName\" = '" + EscapeSqlLiteral(model.createUser) + "'";
                    // Replace turns every @ in the finished text into a double quote, including
                    // any @ inside the escaped user values; the same step follows every query in
                    // this method.
                    Query = Query.Replace("@", "\"");
                    sqlDataAdapter = new OdbcDataAdapter(Query, con_staging);
                    datatable = new DataTable();
                    sqlDataAdapter.Fill(datatable);
                    // With no matching employee the three series stay empty and salesEmployee
                    // stays "0", so later steps leave Series and SalesPersonCode at the document
                    // defaults.
                    if (datatable.Rows.Count > 0)
                    {
                        selectedSeries = Convert.ToString(datatable.Rows[0]["Series"]);
                        selectedSRSeries = Convert.ToString(datatable.Rows[0]["SR_Series"]);
                        selectedSeriesForIP = Convert.ToString(datatable.Rows[0]["IP_Series"]);
                        salesEmployee = Convert.ToString(datatable.Rows[0]["salesPrson"]);
                    }
                    #endregion
                    // This recordset is reused later for the UoM lookup of every return line,
                    // which overwrites its result, so CheckCount has to be read from it first.
                    Recordset recordSet = oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                    string checkQuery;
                    // Duplicate guard: counts invoices that already carry this CurrentDateTime in
                    // U_DateTime for the user's sales employee. The invoice header below writes
                    // the same value into U_DateTime. Resending an identical request after a
                    // successful post therefore finds a count of 1 and is rejected by the else
                    // branch further down.
                    checkQuery = "SELECT Count(*) from OINV Where \"U_DateTime\" = '" + EscapeSqlLiteral(model.CurrentDateTime) + "' and \"SlpCode\" = (SELECT TOP 1 T0.\"salesPrson\" FROM OHEM T0 WHERE T0.\"firstName\" = '" + EscapeSqlLiteral(model.createUser) + "') ";
                    checkQuery = checkQuery.Replace("@", "\"");
                    recordSet.DoQuery(checkQuery);

                    int CheckCount = 0;
                    if (recordSet.RecordCount > 0)
                    {
                        CheckCount = recordSet.Fields.Item(0).Value;
                    }

                    if (CheckCount == 0)
                    {
                        // The invoice is built only for a new transaction: a customer and an
                        // invoice date are required and invoiceNumber must be empty. Otherwise
                        // control skips this block and reaches the generic failure response, which
                        // has no error text.
                        if (customerCode != "" && invoiceDate != "" && invoiceNum == "")
                        {
                            Documents oInvoices = null;
                            oInvoices = (Documents)oCompany.GetBusinessObject(BoObjectTypes.oInvoices);
                            // invoiceDate must be exactly eight digits in yyyyMMdd order.
                            // ParseExact throws FormatException for anything else, and the outer
                            // catch turns that into a failure before any document is added.
                            DateTime newinvoiceDate = DateTime.ParseExact(invoiceDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                            oInvoices.DocDate = Convert.ToDateTime(newinvoiceDate);
                            oInvoices.CardCode = model.customerCode;
                            oInvoices.Comments = model.remark;
                            // U_CreatedBy marks the source as "Mobile", and U_DateTime stores the
                            // client stamp that the duplicate check compares against.
                            oInvoices.UserFields.Fields.Item("U_CreatedBy").Value = "Mobile";
                            oInvoices.UserFields.Fields.Item("U_DateTime").Value = model.CurrentDateTime;
                            // Series and sales employee are applied only when a user name was
                            // given and the lookup returned them; otherwise the document defaults
                            // are kept.
                            if (model.createUser != string.Empty)
                            {
                                if (selectedSeries != string.Empty)
                                {
                                    oInvoices.Series = Convert.ToInt32(selectedSeries);
                                }
                                if (Convert.ToInt32(salesEmployee) != 0)
                                {
                                    oInvoices.SalesPersonCode = Convert.ToInt32(salesEmployee);
                                }
                            }
                            #region To Post Signature as an attachment
                            // The signature arrives as Base64 image data, which is decoded, loaded
                            // as an image and saved as a BMP in the folder read from OADP. Any
                            // failure clears the path, so the invoice is posted without an
                            // attachment. That includes a null value (FromBase64String throws),
                            // invalid Base64, bytes that are not an image, or a failed save.
                            string signaturlString = model.Signature;
                            string PostingAttachmentFilePath = string.Empty;
                            if (!(signaturlString == string.Empty))
                            {
                                try
                                {
                                    byte[] imageBytes = Convert.FromBase64String(signaturlString);

                                    Image image;
                                    using (MemoryStream ms = new MemoryStream(imageBytes))
                                    using (image = Image.FromStream(ms))
                                    {
                                        // The folder text passes through SingleBackslashes and is
                                        // used as a plain prefix; the file name carries the same
                                        // second-level time stamp as the log file.
                                        string AttchPath = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                        string NewAttchPath = SingleBackslashes(AttchPath);
                                        PostingAttachmentFilePath = NewAttchPath + "Signature_Invoice" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                        image.Save(PostingAttachmentFilePath, System.Drawing.Imaging.ImageFormat.Bmp);
                                    }
                                }
                                catch (Exception e)
                                {
                                    PostingAttachmentFilePath = "";
                                }
                            }
                            if (PostingAttachmentFilePath != "")
                            {
                                // The attachment line is described by the saved file's name
                                // without extension, its folder, and its extension with the
                                // leading dot removed by Substring(1), so ".Bmp" becomes "Bmp".
                                SAPbobsCOM.Attachments2 oAttachments = oCompany.GetBusinessObject(BoObjectTypes.oAttachments2) as SAPbobsCOM.Attachments2;
                                oAttachments.Lines.Add();
                                oAttachments.Lines.FileName = Path.GetFileNameWithoutExtension(PostingAttachmentFilePath);
                                oAttachments.Lines.FileExtension = Path.GetExtension(PostingAttachmentFilePath).Substring(1);
                                oAttachments.Lines.SourcePath = Path.GetDirectoryName(PostingAttachmentFilePath);
                                oAttachments.Lines.Override = BoYesNoEnum.tYES;

                                var num = -1;
                                // On success the new attachment's key is parsed as an integer and
                                // linked to the invoice through AttachmentEntry. On failure the
                                // error text is only read, and the invoice goes ahead without a
                                // signature.
                                if (oAttachments.Add() == 0)
                                {
                                    num = int.Parse(oCompany.GetNewObjectKey());
                                    oInvoices.AttachmentEntry = num;
                                }
                                else
                                {
                                    string test = oCompany.GetLastErrorDescription().ToString();
                                }
                            }
                            #endregion
                            // baseEntry, baseLineNumber and baseCount describe an optional base
                            // document. baseCount stays "0" when neither soNo nor doNo is given,
                            // so the index test in the loop sends every sales line down the
                            // standalone path.
                            string baseEntry = string.Empty;
                            string baseCount = "0";
                            int baseLineNumber = 0;
                            // soNo wins over doNo when both are set. The LEFT JOIN yields one row
                            // per base-document line, so baseCount is its line count and
                            // baseLineNumber starts at the first row's LineNum. These rows stay in
                            // datatable and the detail loop reads them again by index, so nothing
                            // between here and the loop may reassign datatable.
                            if (model.soNo != "")
                            {
                                Query = "Select T0.\"DocEntry\", T1.\"LineNum\" from ORDR T0 LEFT JOIN RDR1 T1 ON T1.\"DocEntry\" = T0.\"DocEntry\" where  T0.\"DocNum\" = '" + EscapeSqlLiteral(model.soNo) + "'";
                                Query = Query.Replace("@", "\"");
                                sqlDataAdapter = new OdbcDataAdapter(Query, con_staging);
                                datatable = new DataTable();
                                sqlDataAdapter.Fill(datatable);
                                if (datatable.Rows.Count > 0)
                                {
                                    baseEntry = Convert.ToString(datatable.Rows[0]["DocEntry"]);
                                    baseLineNumber = Convert.ToInt32(datatable.Rows[0]["LineNum"]);
                                    baseCount = Convert.ToString(datatable.Rows.Count);
                                }
                            }
                            else if (model.doNo != "")
                            {
                                Query = "Select T0.\"DocEntry\", T1.\"LineNum\" from ODLN T0 LEFT JOIN DLN1 T1 ON T1.\"DocEntry\" = T0.\"DocEntry\" where  T0.\"DocNum\" = '" + EscapeSqlLiteral(model.doNo) + "'";
                                Query = Query.Replace("@", "\"");
                                sqlDataAdapter = new OdbcDataAdapter(Query, con_staging);
                                datatable = new DataTable();
                                sqlDataAdapter.Fill(datatable);
                                if (datatable.Rows.Count > 0)
                                {
                                    baseEntry = Convert.ToString(datatable.Rows[0]["DocEntry"]);
                                    baseLineNumber = Convert.ToInt32(datatable.Rows[0]["LineNum"]);
                                    baseCount = Convert.ToString(datatable.Rows.Count);
                                }
                            }

                            // The credit note object is created up front but is only filled and
                            // added when some detail has a return quantity.
                            Documents creditNotes = null;
                            creditNotes = (Documents)oCompany.GetBusinessObject(BoObjectTypes.oCreditNotes);
                            // rowCount never changes, so rowCount == rowCount4 holds only until
                            // the first credit-note line is added; that is how the credit-note
                            // header gets filled once. index counts every detail row and drives
                            // the pairing with base-document lines.
                            int rowCount = 0;
                            int rowCount4 = 0;
                            bool isReturn = false;
                            bool isInvoice = false;
                            int index = 0;
                            // Each detail can yield up to three kinds of line. A sales line goes
                            // on the invoice when qty > 0 and a free line when focQty > 0. When
                            // returnQty > 0, one credit-note line is added per ReturnDetails
                            // entry.
                            foreach (PostingInvoiceDetails _PostingInvoiceDetails in model.PostingInvoiceDetails)
                            {
                                #region To get Product based on Item Code
                                itemCode = _PostingInvoiceDetails.productCode.ToString();
                                #endregion
                                #region to Get UomEntry,PackQty and List of Batch details based on Selected Warehouse
                                // Three lookups per detail, read back as dataset.Tables[0], [1]
                                // and [2] in this order. They return the UoM entry for uomCode,
                                // the item's batches in the line's warehouse with free stock in
                                // that UoM, and the rate for taxCode. Free stock is (Quantity −
                                // CommitQty) / BaseQty, only batches above 0 are returned, and
                                // PcsPerCarton is that BaseQty. Example: 50 on hand, 10 committed
                                // and BaseQty 12 give AvlQty 40 / 12 ≈ 3.33.
                                string[] Queries = { " Select \"UomEntry\" from OUOM where \"UomCode\" = '"
                                + EscapeSqlLiteral(_PostingInvoiceDetails.uomCode.ToString()) + "' ",
                                " select (Select \"BaseQty\" from UGP1 where \"UgpEntry\" = (select \"UgpEntry\" from OITM where \"ItemCode\" = '" + EscapeSqlLiteral(itemCode) + "') and \"UomEntry\" = (Select \"UomEntry\" from OUOM Where \"UomCode\" = '" + EscapeSqlLiteral(_PostingInvoiceDetails.uomCode) + "')) as \"PcsPerCarton\", (select \"DistNumber\" from OBTN where \"SysNumber\"=q.\"SysNumber\"  and \"ItemCode\"=q.\"ItemCode\" and \"WhsCode\"=q.\"WhsCode\") \"BatchNum\", (IFNULL(q.\"Quantity\",0)-IFNULL(q.\"CommitQty\",0)) / (Select \"BaseQty\" from UGP1 where \"UgpEntry\" = (select \"UgpEntry\" from OITM where \"ItemCode\" = '" + EscapeSqlLiteral(itemCode) + "') and \"UomEntry\" = (Select \"UomEntry\" from OUOM Where \"UomCode\" = '" + EscapeSqlLiteral(_PostingInvoiceDetails.uomCode) + "')) as \"AvlQty\",  'N' as \"AlreadySelected\" from OBTQ q where \"ItemCode\" = '" + EscapeSqlLiteral(itemCode) + "' and \"WhsCode\"='" + EscapeSqlLiteral(_PostingInvoiceDetails.locationCode.ToString()) + "' " +
                                "and (IFNULL(q.\"Quantity\",0)-IFNULL(q.\"CommitQty\",0)) / (Select \"BaseQty\" from UGP1 where \"UgpEntry\" = (select \"UgpEntry\" from OITM where \"ItemCode\" = '" + EscapeSqlLiteral(itemCode) + "') and \"UomEntry\" = (Select \"UomEntry\" from OUOM Where \"UomCode\" = '" + EscapeSqlLiteral(_PostingInvoiceDetails.uomCode) + "')) > 0 ",
                                " Select \"Rate\" from OVTG Where \"Code\" = '" + EscapeSqlLiteral(_PostingInvoiceDetails.taxCode.ToString()) + "'" };
                                dataset = FillEach(Array.ConvertAll(Queries, OneQuery => OneQuery.Replace("@", "\"")));
                                #endregion
                                #region To Sales
                                if (Convert.ToDouble(_PostingInvoiceDetails.qty) > 0)
                                {
                                    isInvoice = true;
                                    quantity = Convert.ToDouble(_PostingInvoiceDetails.qty);
                                    // Base-linked path: while index is below the number of base
                                    // lines, this sales line refers to the base line at the same
                                    // position. Example: an order with 3 lines gives baseCount 3,
                                    // so detail rows 0, 1 and 2 link to those lines and a fourth
                                    // detail row falls to the standalone branch.
                                    if (baseEntry != "" && index < Convert.ToInt32(baseCount))
                                    {
                                        if (index < Convert.ToInt32(baseCount))
                                        {
                                            if (model.soNo != "")
                                            {
                                                // The current baseLineNumber is used, then advanced
                                                // to the LineNum in row index + 1 of datatable when
                                                // that row exists, ready for the next linked line.
                                                string BaseLineString = Convert.ToString(baseLineNumber);
                                                oInvoices.Lines.BaseType = (int)BoObjectTypes.oOrders;
                                                oInvoices.Lines.BaseEntry = Convert.ToInt32(baseEntry);
                                                oInvoices.Lines.BaseLine = Convert.ToInt32(BaseLineString);

                                                var rowi = index + 1;
                                                if (rowi < Convert.ToInt32(baseCount))
                                                {
                                                    baseLineNumber = Convert.ToInt32(datatable.Rows[index + 1]["LineNum"]);
                                                }
                                            }
                                            else if (model.doNo != "")
                                            {
                                                string BaseLineString = Convert.ToString(baseLineNumber);
                                                oInvoices.Lines.BaseType = Convert.ToInt32(BoObjectTypes.oDeliveryNotes);
                                                oInvoices.Lines.BaseEntry = Convert.ToInt32(baseEntry);
                                                oInvoices.Lines.BaseLine = Convert.ToInt32(BaseLineString);

                                                var rowi = index + 1;
                                                if (rowi < Convert.ToInt32(baseCount))
                                                {
                                                    baseLineNumber = Convert.ToInt32(datatable.Rows[index + 1]["LineNum"]);
                                                }
                                            }
                                        }
                                        // On a base-linked line only the base reference and
                                        // Quantity are set here; no item, price, tax, UoM or batch
                                        // is assigned by this code.
                                        oInvoices.Lines.Quantity = quantity;
                                        oInvoices.Lines.Add();
                                    }
                                    else
                                    {
                                        // Standalone path: the line is built from the detail's own
                                        // item, price, discount, tax code, UoM and warehouse, with
                                        // stock drawn from batches below.
                                        oInvoices.Lines.ItemCode = itemCode;
                                        oInvoices.Lines.Quantity = quantity;
                                        //Based on Tax Type Call Unit Price or Price after VAT
                                        if (model.taxType == "I")
                                        {
                                            // For tax type "I" the price is tax-inclusive, so
                                            // UnitPrice is cleared and PriceAfterVAT carries the
                                            // price. Any other tax type treats price as the net
                                            // unit price.
                                            oInvoices.Lines.UnitPrice = 0;
                                            oInvoices.Lines.PriceAfterVAT = Convert.ToDouble(_PostingInvoiceDetails.price);
                                        }
                                        else
                                        {
                                            oInvoices.Lines.UnitPrice = Convert.ToDouble(_PostingInvoiceDetails.price);
                                        }
                                        //Posting Foc/Return Quantity
                                        if (Convert.ToDouble(_PostingInvoiceDetails.focQty) > 0)
                                        {
                                            // U_FocQty and U_ReturnQty record on the sales line
                                            // how much of the same item went out free or came
                                            // back. U_ReturnQty is written as 0 when there is no
                                            // return, while U_FocQty is then left unset.
                                            oInvoices.Lines.UserFields.Fields.Item("U_FocQty").Value = Convert.ToInt32(_PostingInvoiceDetails.focQty);
                                        }
                                        if (Convert.ToDouble(_PostingInvoiceDetails.returnQty) > 0)
                                        {
                                            oInvoices.Lines.UserFields.Fields.Item("U_ReturnQty").Value = Convert.ToInt32(_PostingInvoiceDetails.returnQty);
                                        }
                                        else
                                        {
                                            oInvoices.Lines.UserFields.Fields.Item("U_ReturnQty").Value = 0;
                                        }
                                        string InvType = string.Empty;
                                        // InvType holds the rate text from the third lookup and
                                        // stays empty when taxCode matched no row.
                                        if (dataset.Tables[2].Rows.Count > 0)
                                        {
                                            InvType = dataset.Tables[2].Rows[0]["Rate"].ToString();
                                        }
                                        //Other Line Item Details
                                        oInvoices.Lines.WarehouseCode = _PostingInvoiceDetails.locationCode.ToString();
                                        oInvoices.Lines.DiscountPercent = Convert.ToDouble(_PostingInvoiceDetails.itemDiscount);
                                        oInvoices.Lines.TaxCode = _PostingInvoiceDetails.taxCode.ToString();
                                        //UomEntry
                                        if (dataset.Tables[0].Rows.Count > 0)
                                        {
                                            // The column is read as "uomEntry" while the query
                                            // returns "UomEntry". DataRow lookup by name falls
                                            // back to a case-insensitive match, so both refer to
                                            // the same column.
                                            oInvoices.Lines.UoMEntry = Convert.ToInt32(dataset.Tables[0].Rows[0]["uomEntry"]);
                                        }
                                        string TempBatchno = string.Empty;
                                        double TempAvalQty = 0; double qtyleft = 0; double PackQty = 0;
                                        // Batch allocation: qtyleft starts at the line quantity in
                                        // the line's UoM, and batches are taken in the order the
                                        // query returned them. Each batch either covers the rest
                                        // or is used up entirely. For UoM "CTN" the batch quantity
                                        // is multiplied by PcsPerCarton; any other UoM writes the
                                        // amount as is. Example with "CTN", PcsPerCarton 12,
                                        // quantity 5 and batches of 3 and 4: the first batch gets
                                        // 36 and leaves 2, and the second gets 24 and ends the
                                        // loop. If the batches run out first, the rest is not
                                        // assigned to any batch.
                                        qtyleft = quantity;
                                        int RsCount = recordSet.RecordCount;
                                        for (int i = 0; i < dataset.Tables[1].Rows.Count; i++)  //Getting Batch details
                                        {
                                            TempBatchno = Convert.ToString(dataset.Tables[1].Rows[i]["BatchNum"]);
                                            TempAvalQty = Convert.ToDouble(dataset.Tables[1].Rows[i]["AvlQty"]);
                                            PackQty = Convert.ToDouble(dataset.Tables[1].Rows[i]["PcsPerCarton"]);
                                            if (qtyleft <= TempAvalQty)
                                            {
                                                oInvoices.Lines.BatchNumbers.BatchNumber = TempBatchno;
                                                if (_PostingInvoiceDetails.uomCode.ToString() != "CTN")
                                                {
                                                    oInvoices.Lines.BatchNumbers.Quantity = qtyleft;
                                                }
                                                else
                                                {
                                                    oInvoices.Lines.BatchNumbers.Quantity = PackQty * qtyleft;
                                                }
                                                oInvoices.Lines.BatchNumbers.Add();
                                                qtyleft = 0;
                                            }
                                            else
                                            {
                                                oInvoices.Lines.BatchNumbers.BatchNumber = TempBatchno;
                                                oInvoices.Lines.BatchNumbers.Quantity = _PostingInvoiceDetails.uomCode.ToString() != "CTN" ? TempAvalQty : PackQty * TempAvalQty;
                                                oInvoices.Lines.BatchNumbers.Add();
                                                qtyleft = qtyleft - TempAvalQty;
                                            }
                                            if (qtyleft <= 0)
                                            {
                                                break;
                                            }
                                        }
                                        // Lines.Add finishes the line being edited and opens a new
                                        // one, so every field of a line must be set before this
                                        // call; the same order holds for the base-linked, free and
                                        // credit-note lines.
                                        oInvoices.Lines.Add();
                                    }
                                }
                                #endregion
                                #region To FOC
                                // Free goods go on their own invoice line at zero price and 100%
                                // discount, never linked to a base document. They use focQty as
                                // the quantity, with the same warehouse, tax code, UoM and batch
                                // rule as the sales line.
                                if (Convert.ToDouble(_PostingInvoiceDetails.focQty) > 0)
                                {
                                    isInvoice = true;
                                    itemCode = _PostingInvoiceDetails.productCode.ToString();
                                    quantity = Convert.ToDouble(_PostingInvoiceDetails.focQty);

                                    oInvoices.Lines.ItemCode = itemCode;
                                    oInvoices.Lines.Quantity = quantity;

                                    oInvoices.Lines.UnitPrice = 0;

                                    oInvoices.Lines.WarehouseCode = _PostingInvoiceDetails.locationCode.ToString();
                                    oInvoices.Lines.DiscountPercent = 100;
                                    oInvoices.Lines.TaxCode = _PostingInvoiceDetails.taxCode.ToString();
                                    if (dataset.Tables[0].Rows.Count > 0)
                                    {
                                        oInvoices.Lines.UoMEntry = Convert.ToInt32(dataset.Tables[0].Rows[0]["uomEntry"]);
                                    }
                                    string TempBatchno = string.Empty;
                                    double TempAvalQty = 0; double qtyleft = 0; double PackQty = 0;
                                    qtyleft = quantity;
                                    // The free line draws from the same batch rows, read once for
                                    // this detail, as the sales line of the same detail.
                                    int RsCount = recordSet.RecordCount;
                                    for (int i = 0; i < dataset.Tables[1].Rows.Count; i++)  //Getting Batch details
                                    {
                                        TempBatchno = Convert.ToString(dataset.Tables[1].Rows[i]["BatchNum"]);
                                        TempAvalQty = Convert.ToDouble(dataset.Tables[1].Rows[i]["AvlQty"]);
                                        PackQty = Convert.ToDouble(dataset.Tables[1].Rows[i]["PcsPerCarton"]);
                                        if (qtyleft <= TempAvalQty)
                                        {
                                            oInvoices.Lines.BatchNumbers.BatchNumber = TempBatchno;
                                            if (_PostingInvoiceDetails.uomCode.ToString() != "CTN")
                                            {
                                                oInvoices.Lines.BatchNumbers.Quantity = qtyleft;
                                            }
                                            else
                                            {
                                                oInvoices.Lines.BatchNumbers.Quantity = PackQty * qtyleft;
                                            }
                                            oInvoices.Lines.BatchNumbers.Add();
                                            qtyleft = 0;
                                        }
                                        else
                                        {
                                            oInvoices.Lines.BatchNumbers.BatchNumber = TempBatchno;
                                            oInvoices.Lines.BatchNumbers.Quantity = _PostingInvoiceDetails.uomCode.ToString() != "CTN" ? TempAvalQty : PackQty * TempAvalQty;
                                            oInvoices.Lines.BatchNumbers.Add();
                                            qtyleft = qtyleft - TempAvalQty;
                                        }
                                        if (qtyleft <= 0)
                                        {
                                            break;
                                        }
                                    }
                                    oInvoices.Lines.Add();
                                }
                                #endregion
                                #region To Posting Sales Return
                                if (Convert.ToDouble(_PostingInvoiceDetails.returnQty) > 0)
                                {
                                    isReturn = true;

                                    // The header is set only while no credit-note line exists yet.
                                    // invoiceDate is used for both posting and due date, and
                                    // series and sales employee follow the same rules as the
                                    // invoice.
                                    if (rowCount == rowCount4)
                                    {
                                        DateTime salereturnInvoiceDate = DateTime.ParseExact(invoiceDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                        creditNotes.DocDate = Convert.ToDateTime(salereturnInvoiceDate);
                                        creditNotes.DocDueDate = Convert.ToDateTime(salereturnInvoiceDate);

                                        creditNotes.DocType = BoDocumentTypes.dDocument_Items;
                                        creditNotes.CardCode = model.customerCode;
                                        creditNotes.Comments = model.remark;
                                        if (model.createUser != string.Empty)
                                        {
                                            if (selectedSRSeries != string.Empty)
                                            {
                                                creditNotes.Series = Convert.ToInt32(selectedSRSeries);
                                            }
                                            if (Convert.ToInt32(salesEmployee) != 0)
                                            {
                                                creditNotes.SalesPersonCode = Convert.ToInt32(salesEmployee);
                                            }
                                        }
                                    }

                                    //======== For Item details =========
                                    foreach (ReturnDetails _ReturnDetails in _PostingInvoiceDetails.ReturnDetails)
                                    {
                                        // Each ReturnDetails entry becomes one credit-note line
                                        // for the detail's item. It takes that entry's ReturnQty
                                        // as quantity and the detail's price, discount and tax
                                        // code, with the same tax-inclusive rule as the invoice.
                                        itemCode = _PostingInvoiceDetails.productCode.ToString();
                                        quantity = Convert.ToDouble(_ReturnDetails.ReturnQty);

                                        creditNotes.Lines.ItemCode = itemCode;
                                        creditNotes.Lines.Quantity = quantity;

                                        if (model.taxType == "I")
                                        {
                                            creditNotes.Lines.UnitPrice = 0;
                                            creditNotes.Lines.PriceAfterVAT = Convert.ToDouble(_PostingInvoiceDetails.price);
                                        }
                                        else
                                        {
                                            creditNotes.Lines.UnitPrice = Convert.ToDouble(_PostingInvoiceDetails.price);
                                        }

                                        bool damageExpiryReturn = false;

                                        // Returns with the exact reason "Damaged/Expired" go to
                                        // warehouse "DM" and skip the batch assignment below;
                                        // every other reason goes back to the detail's own
                                        // warehouse.
                                        if (_ReturnDetails.ReturnReason == "Damaged/Expired")
                                        {
                                            creditNotes.Lines.WarehouseCode = "DM";
                                            damageExpiryReturn = true;
                                        }
                                        else
                                        {
                                            creditNotes.Lines.WarehouseCode = _PostingInvoiceDetails.locationCode.ToString();
                                            damageExpiryReturn = false;
                                        }

                                        creditNotes.Lines.DiscountPercent = Convert.ToDouble(_PostingInvoiceDetails.itemDiscount);
                                        creditNotes.Lines.TaxCode = _PostingInvoiceDetails.taxCode.ToString();
                                        // U_InvLineNum is filled with the detail's returnQty, the
                                        // same value on every credit-note line of this detail.
                                        creditNotes.Lines.UserFields.Fields.Item("U_InvLineNum").Value = _PostingInvoiceDetails.returnQty;

                                        //To Assign Unit of Measure 
                                        string Sqlquery4 = "Select Concat(Concat(\"UomEntry\", Concat('-', (SELECT IFNULL(\"ManBtchNum\", 'N')  FROM OITM WHERE \"ItemCode\" = '" + EscapeSqlLiteral(_PostingInvoiceDetails.productCode.ToString()) + "'))),Concat('-', (Select \"Rate\" from OVTG Where \"Code\" = '" + EscapeSqlLiteral(_PostingInvoiceDetails.taxCode.ToString()) + "'))) from OUOM where \"UomCode\" = '"
                                            + EscapeSqlLiteral(_PostingInvoiceDetails.uomCode.ToString()) + "' ";
                                        Sqlquery4 = Sqlquery4.Replace("@", "\"");
                                        // The query returns one text value joining UomEntry, the
                                        // item's ManBtchNum value (N when null) and the tax rate
                                        // with hyphens. The three Split calls take it apart by
                                        // position, so "7-Y-9" gives UomEntry 7, Yn "Y" and
                                        // TaxRate "9". This relies on none of the three parts
                                        // containing a hyphen.
                                        recordSet.DoQuery(Sqlquery4);
                                        String combineValue = recordSet.Fields.Item(0).Value;
                                        string UomEntry = combineValue.Split('-')[0];
                                        string Yn = combineValue.Split('-')[1];
                                        string TaxRate = combineValue.Split('-')[2];
                                        creditNotes.Lines.UoMEntry = Convert.ToInt32(UomEntry);
                                        // For items whose ManBtchNum is "Y" and that are not
                                        // damaged, the returned stock gets one batch holding the
                                        // full line quantity. Its name is "SR", then the customer
                                        // code, then today's date as yyyyMMdd, so returns for one
                                        // customer on the same day share a batch name. i is local
                                        // to this block, so SetCurrentLine always addresses the
                                        // first batch row of the current line.
                                        if (Yn.Trim() == "Y" && damageExpiryReturn == false)
                                        {
                                            int i = 0;
                                            BatchNumbers oBatchNumbers = creditNotes.Lines.BatchNumbers;
                                            oBatchNumbers.SetCurrentLine(i);
                                            DateTime d = DateTime.Now;
                                            var justDate = d.Date;
                                            var dateFrm = justDate.ToString("yyyyMMdd");
                                            oBatchNumbers.BatchNumber = "SR" + model.customerCode + Convert.ToString(dateFrm);
                                            oBatchNumbers.Quantity = quantity;
                                            i = i + 1;
                                        }
                                        // rowCount4 counts credit-note lines; once it is above 0
                                        // the header block is skipped for later details.
                                        creditNotes.Lines.Add();
                                        rowCount4 = rowCount4 + 1;
                                    }
                                }
                                #endregion
                                // index moves on for every detail, whatever its quantities, so it
                                // always equals the detail's position when pairing with base
                                // lines.
                                index = index + 1;
                            }

                            #region to add sales invoice
                            string newSRSR_no = string.Empty;
                            // The invoice is added only when a sales or free line was built. If
                            // Add fails, the company is disconnected and the error text comes back
                            // under StatusCode 2, with double quotes turned into spaces. The
                            // credit note and payment are then not attempted.
                            if (isInvoice)
                            {
                                returnCode = oInvoices.Add();
                                if (returnCode != 0)
                                {
                                    InvoiceReturn _invoicereturn = new InvoiceReturn();
                                    string oErr2 = oCompany.GetLastErrorDescription().ToString();
                                    if (oCompany.Connected) { oCompany.Disconnect(); }
                                    _invoicereturn.Error = "Invoice :" + oErr2.ToString().Replace('"', ' ').Trim();
                                    _responseModel.ResponseData = _invoicereturn;
                                    _responseModel.StatusCode = 2;
                                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                    return _responseModel;
                                }

                                // newInvoiceSR_no holds the new invoice's DocEntry key. DocNum and
                                // DocTotal are read back over ODBC, so the response, the
                                // credit-note link and the payment use the posted figures.
                                newInvoiceSR_no = oCompany.GetNewObjectKey().ToString();
                                Query = "Select \"DocNum\",\"DocTotal\" from OINV where \"DocEntry\" = '" + newInvoiceSR_no + "' ";
                                Query = Query.Replace("@", "\"");
                                sqlDataAdapter = new OdbcDataAdapter(Query, con_staging);
                                datatable1 = new DataTable();
                                sqlDataAdapter.Fill(datatable1);
                                newinvoice_no = datatable1.Rows[0]["DocNum"].ToString();
                                invoicenet = Convert.ToDouble(datatable1.Rows[0]["DocTotal"].ToString());
                                invoicereturn.DocNum = newinvoice_no;
                                // newpaymentnumber accumulates the status text. A full run gives "
                                // Invoice  & Sales Return  & Payment " before " Created
                                // Successfully" is appended at the end.
                                newpaymentnumber = newpaymentnumber + " Invoice ";
                            }
                            #endregion

                            #region for return
                            if (isReturn)
                            {
                                // The credit note records the invoice's entry and number in
                                // U_InvDocE and U_InvNo, which are empty strings when no invoice
                                // was added. A failed credit note does not stop the method: its
                                // error text is appended to the status message and SRnet stays 0.
                                creditNotes.UserFields.Fields.Item("U_InvDocE").Value = newInvoiceSR_no;
                                creditNotes.UserFields.Fields.Item("U_InvNo").Value = newinvoice_no;
                                returnCode = creditNotes.Add();
                                if (returnCode != 0)
                                {
                                    newpaymentnumber = newpaymentnumber + " & Sales Return Failed due to : " + oCompany.GetLastErrorDescription().ToString();
                                }
                                else
                                {
                                    newSRSR_no = oCompany.GetNewObjectKey().ToString();
                                    newpaymentnumber = newpaymentnumber + " & Sales Return ";
                                    Query = "Select \"DocNum\",\"DocTotal\" from ORIN where \"DocEntry\" = '" + newSRSR_no + "'";
                                    Query = Query.Replace("@", "\"");
                                    sqlDataAdapter = new OdbcDataAdapter(Query, con_staging);
                                    datatable1 = new DataTable();
                                    sqlDataAdapter.Fill(datatable1);
                                    SRnet = Convert.ToDouble(datatable1.Rows[0]["DocTotal"].ToString());
                                }
                            }
                            #endregion

                            // amount is the net the customer still owes after the return. Example:
                            // an invoice total of 120 and a credit-note total of 20 give 100. With
                            // no invoice, invoicenet is 0, so a return-only request gives 0 or
                            // less and no payment.
                            double amount = (-1 * SRnet) + invoicenet;
                            #region For Payment
                            // A payment is posted only when a pay mode is given and the net is
                            // positive. With a non-negative credit-note total, this also means an
                            // invoice was added, so newInvoiceSR_no converts to a valid entry
                            // below.
                            if (model.Paymode != "" && amount > 0)
                            {
                                #region to get account code, IP series details
                                // Two account lookups by U_PaymentMode, read as Tables[0] for
                                // cheques and Tables[1] for bank transfers; they replace the
                                // per-detail dataset, which the loop no longer needs.
                                string[] Queries = { "SELECT Top 1 \"AcctCode\" FROM OACT T0 WHERE T0.\"U_PaymentMode\" <> '' and T0.\"U_PaymentMode\" = 'Cheque'",
                                          "SELECT Top 1 \"AcctCode\" FROM OACT T0 WHERE T0.\"U_PaymentMode\" <> '' and T0.\"U_PaymentMode\" = 'BankTransfer'" };
                                dataset = FillEach(Array.ConvertAll(Queries, OneQuery => OneQuery.Replace("@", "\"")));
                                #endregion
                                #region to Post Payment Transactions
                                Payments oPayment = null;
                                // The payment is for the customer, dated now, tagged with
                                // createUser in U_Employee, and uses the payment series when the
                                // user lookup returned one.
                                oPayment = oCompany.GetBusinessObject(BoObjectTypes.oIncomingPayments);
                                oPayment.DocType = SAPbobsCOM.BoRcptTypes.rCustomer;
                                oPayment.CardCode = customerCode;
                                oPayment.DocDate = DateTime.Now;
                                oPayment.Reference1 = customerCode;
                                oPayment.CounterReference = customerCode;
                                if (selectedSeriesForIP != string.Empty)
                                {
                                    oPayment.Series = Convert.ToInt32(selectedSeriesForIP);
                                }
                                oPayment.Remarks = "Adding payments from Mobile";
                                oPayment.UserFields.Fields.Item("U_Employee").Value = model.createUser;
                                // The invoice is applied for its full DocTotal and the credit
                                // note, when one was added, for the negative of its total. The
                                // applied sums therefore net to amount, which is also the cheque,
                                // cash or transfer sum set below.
                                oPayment.Invoices.InvoiceType = SAPbobsCOM.BoRcptInvTypes.it_Invoice;
                                oPayment.Invoices.DocEntry = Convert.ToInt32(newInvoiceSR_no);
                                oPayment.Invoices.SumApplied = invoicenet;
                                oPayment.Invoices.Add();

                                if (newSRSR_no != "")
                                {
                                    oPayment.Invoices.InvoiceType = SAPbobsCOM.BoRcptInvTypes.it_CredItnote;
                                    oPayment.Invoices.DocEntry = Convert.ToInt32(newSRSR_no);
                                    oPayment.Invoices.SumApplied = -1 * SRnet;
                                    oPayment.Invoices.Add();
                                }
                                //Final payable amount
                                amount = (-1 * SRnet) + invoicenet;
                                // "Cheque" and "Cash" are matched exactly; any other non-empty pay
                                // mode, including a misspelt one, is posted as a bank transfer.
                                if (model.Paymode == "Cheque")
                                {
                                    // ChequeDateString must be yyyyMMdd. A parse error here, or in
                                    // BankTransferDate below, is caught by the outer catch after
                                    // the invoice and credit note were already added, and the
                                    // request is reported as failed.
                                    DateTime cheqeuDate = DateTime.ParseExact(model.ChequeDateString, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                    oPayment.Checks.DueDate = Convert.ToDateTime(cheqeuDate);
                                    oPayment.Checks.CheckSum = amount;

                                    // Country code "SG" is set only together with a bank code. A
                                    // non-numeric ChequeNo makes Convert.ToInt32 throw, with the
                                    // same outcome as a bad date.
                                    if (model.BankCode != "")
                                    {
                                        oPayment.Checks.CountryCode = "SG";
                                        oPayment.Checks.BankCode = model.BankCode;
                                    }
                                    oPayment.Checks.AccounttNum = model.AccountNo;

                                    if (model.ChequeNo != string.Empty)
                                    {
                                        oPayment.Checks.CheckNumber = Convert.ToInt32(model.ChequeNo);
                                    }

                                    string checkcode = string.Empty;
                                    // The check account is set only when an account tagged
                                    // 'Cheque' was found; otherwise CheckAccount keeps its
                                    // default.
                                    if (dataset.Tables[0].Rows.Count > 0)
                                    {
                                        checkcode = dataset.Tables[0].Rows[0]["AcctCode"].ToString();
                                    }

                                    if (checkcode != string.Empty)
                                    {
                                        oPayment.Checks.CheckAccount = checkcode;
                                    }
                                }
                                else if (model.Paymode == "Cash")
                                {
                                    // A cash payment needs only the sum; TaxDate is set to the
                                    // current time.
                                    oPayment.CashSum = amount;
                                    oPayment.TaxDate = DateTime.Now;
                                }
                                else //Bank Transfer
                                {
                                    DateTime banktransferdate = DateTime.ParseExact(model.BankTransferDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                    oPayment.TransferDate = banktransferdate;
                                    oPayment.TransferSum = amount;

                                    string banktransfercode = string.Empty;
                                    // The transfer account is set only when an account tagged
                                    // 'BankTransfer' was found.
                                    if (dataset.Tables[1].Rows.Count > 0)
                                    {
                                        banktransfercode = dataset.Tables[1].Rows[0]["AcctCode"].ToString();
                                    }

                                    if (banktransfercode != string.Empty)
                                    {
                                        oPayment.TransferAccount = banktransfercode;
                                    }
                                }

                                int returnCode1 = -1;
                                // A failed payment does not undo the invoice or credit note; its
                                // error text is appended to the status message and the response
                                // still reports StatusCode 1.
                                returnCode1 = oPayment.Add();
                                if (returnCode1 != 0)
                                {
                                    string oErr2 = oCompany.GetLastErrorDescription().ToString();
                                    newpaymentnumber = newpaymentnumber + " and Payment Posting Failed due to " + oErr2;
                                }
                                else
                                {
                                    string newpayment_no = oCompany.GetNewObjectKey();
                                    newpaymentnumber = newpaymentnumber + " & Payment ";
                                }
                                #endregion
                            }
                            #endregion
                            // The success response carries invoicereturn, whose DocNum is set only
                            // when an invoice was added. When no detail had any positive quantity,
                            // nothing is posted and the message is just " Created Successfully".
                            if (oCompany.Connected) { oCompany.Disconnect();}
                            _responseModel.ResponseData = invoicereturn;
                            _responseModel.StatusCode = 1;
                            _responseModel.StatusMessage = newpaymentnumber + " Created Successfully";
                            return _responseModel;
                        }
                    }
                    else
                    {
                        // A matching U_DateTime and sales employee means this request was already
                        // posted, so nothing is created and StatusCode 2 is returned with an
                        // explanatory error.
                        if (oCompany.Connected) { oCompany.Disconnect(); }
                        invoicereturn.Error = "Invoice : Based on CurrentDateTime this entry already exist for this user";
                        _responseModel.ResponseData = invoicereturn;
                        _responseModel.StatusCode = 2;
                        _responseModel.StatusMessage = "Failed";
                        return _responseModel;
                    }
                    // Reached only when the header-field check for a new transaction fails;
                    // invoicereturn.Error stays unset.
                    if (oCompany.Connected) { oCompany.Disconnect(); }
                    _responseModel.ResponseData = invoicereturn;
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
                catch (Exception ex)
                {
                    // Any exception is returned with its full text, including the stack trace;
                    // documents added before it are kept.
                    if (oCompany.Connected) { oCompany.Disconnect(); }
                    invoicereturn.Error = ex.ToString();
                    _responseModel.ResponseData = invoicereturn;
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
                finally
                {
                    // Runs after every return inside the try as well, so the ODBC connection is
                    // closed on success and on failure.
                    con_staging.Close();
                }
            }
            // Reached only when the company connection did not succeed; the returned error is the
            // text DIAPIConnectCompay produced.
            if (oCompany.Connected) { oCompany.Disconnect(); }
            invoicereturn.Error = cmpString.ToString();
            _responseModel.ResponseData = invoicereturn;
            _responseModel.StatusCode = 2;
            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
            return _responseModel;
        }
    }
}
