/*
 * Posts one mobile sales visit to SAP Business One through the DI API. It builds an A/R invoice
 * from the request's detail lines, adds a credit note for any returned goods, records an incoming
 * payment for the net amount, and can e-mail the invoice as a PDF. PostingInvoice_focadded
 * connects through the shared oCompany object and logs the request as JSON. It then rejects a
 * request whose CurrentDateTime already appears on an invoice for the same sales employee, and
 * fills the invoice and credit note in one pass over PostingInvoiceDetails, drawing batches from
 * warehouse stock, largest batch first. The invoice is added before the credit note, and the
 * credit note before the payment, because each later document uses keys read back from the earlier
 * ones. The outcome is written into the shared _responseModel: status 1 when the posting branch
 * completes, status 2 for a connection failure, a duplicate, a rejected invoice or an exception.
 */
using System;
using System.Data.SqlClient;
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.LogTracker;
using System.Web;
using System.Web.Hosting;
using System.Configuration;
using System.Net.Mail;
using Newtonsoft.Json;
using System.IO;
using System.Net;
using System.Globalization;
using SAPbobsCOM;
using System.Drawing;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        //-----------------POSTING INVOICE WITH FOC ADDED--------------//
        internal ResponseModel PostingInvoice_focadded(PostingInvoiceHeader model)
        {
       
            // result holds the return code of the most recent DI API Add call. A value of 0 means
            // the object was accepted; any other value means it was rejected, and
            // GetLastErrorDescription then gives the reason.
            int result = -1;
            // oinvoicereceipt becomes the ResponseData on the returning paths below, except the
            // invoice-rejection path, which builds its own receipt. DocNum, ReceiptNo, MailStatus
            // and Error are filled as each stage finishes.
            InvoiceReceipt oinvoicereceipt = new InvoiceReceipt();
                // DIAPIConnectCompay reports its outcome as text. Only the exact string compared
                // below lets the method go on; any other text is sent back to the caller as the
                // error.
                string Result = DIAPIConnectCompay();
            if (Result == "Company Connected Successfully")
            {
                try
                {
                    string FilePath = "";
                    string FilePath1 = "";
                    FilePath = "FilePath";
                    // The FilePath app setting names a folder for a raw copy of the request,
                    // stored as one JSON line in a file stamped to the second.
                    FilePath1 = ConfigurationSettings.AppSettings.Get(FilePath);
                    System.IO.StreamWriter file = null;
                    // Writing this copy is best-effort. Any failure, including a missing FilePath
                    // setting, is swallowed by the empty catch so that it cannot stop the posting.
                    try
                    {
                        var jsonObj2 = JsonConvert.SerializeObject(model);
                        // The setting value is used as a prefix with no separator added, so it
                        // must already end with a path separator for the file to land inside that
                        // folder.
                        FilePath1 = FilePath1 + "Invoice" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        file = File.AppendText(FilePath1);
                        file.WriteLine(jsonObj2.ToString());
                    }
                    catch (Exception ex)
                    {

                    }
                    // A second, indented copy of the request is written under a JSON folder beside
                    // the application's base directory. The folder is created the first time it is
                    // needed.
                    var jsonObj = JsonConvert.SerializeObject(model, Formatting.Indented);

                    if (jsonObj != "")
                    {
                        string JSonDirPath = AppDomain.CurrentDomain.BaseDirectory + "\\";
                        JSonDirPath += @"JSON\";
                        if (!Directory.Exists(JSonDirPath))
                        {
                            Directory.CreateDirectory(JSonDirPath);
                        }
                        // Path.GetFileName keeps only the last segment of the customer code. A
                        // code containing slashes therefore cannot steer the file outside the JSON
                        // folder. The name also carries the date and time to the second.
                        string fileName = string.Format("Doc_Add_PostingInvoice_{0}_{1:yyyyMMdd_HHmmss}.json", Path.GetFileName(model.customerCode), DateTime.Now);
                        string FilePath2 = JSonDirPath + fileName;

                        ErrorLog.WriteLog("Doc_Add_PostingInvoice_FilePath\u00A0" + FilePath2);
                        using (System.IO.StreamWriter sw = new StreamWriter(FilePath2))
                        {
                            sw.Write(jsonObj);
                        }


                    }
                    // Values collected across the stages. totalamount and DocNum come from the
                    // posted invoice, CNTotal and CNNo from the posted credit note, and CNamount
                    // is the difference that becomes the payment amount.
                    double totalamount = 0;
                    string invoice = "";
                    string CNNo = string.Empty;
                    double invamt = 0;
                    string DocNum = string.Empty;
                    double CNTotal = 0;
                    string productCode = "";
                    double CNamount = 0;
                    string custcode = model.customerCode;
                    string invdate = model.invoiceDate;
                    string invno = model.invoiceNumber;
                    // The series and sales-person strings below are filled from the first row of
                    // the next query. sriesvalue starts at "0" so that Convert.ToInt32 still
                    // succeeds when no employee matches.
                    string seriesvalue = string.Empty;
                    string doseriesvalue = string.Empty;
                    string sriesvalue = "0";
                    string rpseriesvalue = string.Empty;

                    // This one Recordset is reused for several lookups in the method, so each
                    // DoQuery replaces the rows read before it.
                    Recordset sqlrecod = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                    // For the employee whose first name equals createUser, the query reads three
                    // numbering series from NNM1 (object codes 13, 14 and 24) plus the employee's
                    // sales person. The series belong to the user linked by OUSR.Fax =
                    // NNM1.U_UserCode and must be unlocked and not for cancellation. Each series
                    // subquery is wrapped in IFNULL(...,0), so a missing series arrives as 0
                    // rather than as an empty value.
                    Query = @"SELECT IFNULL((SELECT T0.""Series"" FROM NNM1 T0 LEFT OUTER JOIN OUSR T1 ON T1.""Fax"" = T0.""U_UserCode"" WHERE T1.USER_CODE = '{0}' AND T0.""IsForCncl"" = 'N' AND T0.""Locked"" = 'N' AND T0.""ObjectCode"" = '13'),0) AS ""Series"", IFNULL((SELECT T0.""Series"" FROM NNM1 T0 LEFT OUTER JOIN OUSR T1 ON T1.""Fax"" = T0.""U_UserCode"" WHERE T1.USER_CODE = '{0}' AND T0.""IsForCncl"" = 'N' AND T0.""Locked"" = 'N' AND T0.""ObjectCode"" = '14'),0) AS ""SR_Series"",  IFNULL(T0.""salesPrson"", 0) AS ""salesPrson"",  IFNULL((SELECT T0.""Series"" FROM NNM1 T0 LEFT OUTER JOIN OUSR T1 ON T1.""Fax"" = T0.""U_UserCode"" WHERE T1.USER_CODE = '{0}' AND T0.""IsForCncl"" = 'N' AND T0.""Locked"" = 'N' AND T0.""ObjectCode"" = '24'),0) AS ""IP_Series"" FROM OHEM T0 WHERE T0.""firstName"" = '{0}'";
                    // The placeholder {0} appears four times, and every occurrence receives the
                    // same escaped user name.
                    Query = string.Format(Query, EscapeSqlLiteral(model.createUser));
                    sqlrecod.DoQuery(Query);
                    if (sqlrecod.RecordCount > 0)
                    {
                        sqlrecod.MoveFirst();
                        // Column positions are 0 Series, 1 SR_Series, 2 salesPrson and 3
                        // IP_Series. doseriesvalue numbers the invoice, rpseriesvalue the credit
                        // note, and sriesvalue carries the sales person code. The assignment order
                        // here does not follow the column order.
                        doseriesvalue = Convert.ToString(sqlrecod.Fields.Item(0).Value).ToString();
                        rpseriesvalue = Convert.ToString(sqlrecod.Fields.Item(1).Value).ToString();
                        seriesvalue = Convert.ToString(sqlrecod.Fields.Item(3).Value).ToString();
                        sriesvalue = Convert.ToString(sqlrecod.Fields.Item(2).Value).ToString();
                    }
                    
                    // Duplicate guard: the query counts invoices whose U_DateTime equals the
                    // request's CurrentDateTime and whose sales person is the creating employee's
                    // (TOP 1 picks one employee if several share the first name). A second request
                    // with the same CurrentDateTime from the same employee gives a nonzero count
                    // and is answered with the "already exist" failure instead of posting again.
                    string sql = "SELECT Count(*) from OINV Where @U_DateTime@ = '" + EscapeSqlLiteral(Convert.ToString(model.CurrentDateTime)) + "' and @SlpCode@ = (SELECT TOP 1 T0.@salesPrson@ FROM OHEM T0 WHERE T0.@firstName@ = '" + EscapeSqlLiteral(model.createUser) + "') ";
                    // Identifiers are written with @ inside the C# literal and turned into the
                    // double quotes that delimit identifiers here. The later queries use the same
                    // pattern.
                    sql = sql.Replace("@", "\"");
                    sqlrecod.DoQuery(sql);
                    int Invcount = 0;
                    if (sqlrecod.RecordCount > 0)
                    {
                        Invcount = Convert.ToInt32(sqlrecod.Fields.Item(0).Value);
                    }

                    // Only a request with no matching invoice is posted. The else branch at the
                    // end of this block returns the duplicate failure.
                    if (Invcount == 0)
                    {
                        // An invoice is built only when a customer code and date are present and
                        // no invoiceNumber is supplied.
                        if (custcode != "" && invdate != "" && invno == "")
                        {
                            Documents oinvoice = null;
                            // oinvoice collects the header, lines, batches and attachment key in
                            // memory. Nothing reaches the company database until oinvoice.Add
                            // further down.
                            oinvoice = (Documents)oCompany.GetBusinessObject(BoObjectTypes.oInvoices);

                            ErrorLog.WriteLog("PostingInvoice : Date format : " + invdate);
                            // invoiceDate must be eight digits in year, month, day order. Any
                            // other text throws FormatException, which the outer catch turns into
                            // a status 2 response before anything is posted.
                            DateTime myDate = DateTime.ParseExact(invdate, "yyyyMMdd", CultureInfo.InvariantCulture);
                            ErrorLog.WriteLog("PostingInvoice : DateTime : " + Convert.ToString(myDate));
                            oinvoice.DocDate = Convert.ToDateTime(myDate);
                            oinvoice.CardCode = model.customerCode;
                            oinvoice.Comments = model.remark;
                            // Header-level discount percentage for the whole document, separate
                            // from the per-line DiscountPercent set inside the loop.
                            oinvoice.DiscountPercent = Convert.ToDouble(model.DiscountPercentage);
                            
                            oinvoice.ShipToCode = model.ShipCode;

                            // U_CreatedBy, U_DateTime and the location fields are user-defined
                            // header fields. U_DateTime is the value the duplicate guard above
                            // searches for, so it must be stored exactly as received.
                            oinvoice.UserFields.Fields.Item("U_CreatedBy").Value = "Mobile";
                            oinvoice.UserFields.Fields.Item("U_DateTime").Value = model.CurrentDateTime;
                            // A null coordinate is stored as an empty string rather than assigned
                            // as null to the user field.
                            if (model.latitude == null)
                            {
                                oinvoice.UserFields.Fields.Item("U_Latitude").Value = "";
                            }
                            else
                            {
                                oinvoice.UserFields.Fields.Item("U_Latitude").Value = model.latitude;
                            }
                            if (model.longitude == null)
                            {
                                oinvoice.UserFields.Fields.Item("U_Longitude").Value = "";
                            }
                            else
                            {
                                oinvoice.UserFields.Fields.Item("U_Longitude").Value = model.longitude;
                            }

                            oinvoice.UserFields.Fields.Item("U_CurrentAddress").Value = model.CurrentAddress;

                            // Series and sales person are set only for a non-empty createUser. A
                            // series of "0" from the IFNULL default is still assigned, while a
                            // sales person code of 0 leaves SalesPersonCode unset.
                            if (model.createUser != string.Empty)
                            {
                            
                                if (doseriesvalue != string.Empty)
                                {
                                    oinvoice.Series = Convert.ToInt32(doseriesvalue);
                                }
                                if (Convert.ToInt32(sriesvalue) != 0)
                                {
                                    oinvoice.SalesPersonCode = Convert.ToInt32(sriesvalue);
                                }

                            }

                            // Signature arrives as base64 text. Image.FromStream is used only to
                            // prove the bytes form an image. The original bytes, not a re-encoded
                            // bitmap, are written to the attachment folder read from OADP, under a
                            // .Bmp name.
                            string Signature = model.Signature;
                            string filepath = string.Empty;

                            // A null Signature also enters this block. Convert.FromBase64String
                            // then throws, and the catch logs the error and leaves filepath empty,
                            // so no attachment line is created.
                            if (Signature != string.Empty)
                            {


                                try
                                {
                                    byte[] bytesignature = Convert.FromBase64String(Signature);
                                    using (var sig = new MemoryStream(bytesignature))
                                    {
                                        using (System.Drawing.Image signature = System.Drawing.Image.FromStream(sig))
                                        {
                                            string AttachPath = SingleQuery(@"Select IFNULL(""AttachPath"",'') as ""AttachPath"" from OADP");
                                            // AttachPath is joined to the file name without a
                                            // separator, so the OADP value must end with one. The
                                            // name is stamped to the second.
                                            filepath = AttachPath + "Signature_Invoice" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                            ErrorLog.WriteLog("PostingInvoice : Signature FilePath : " + filepath.ToString());
                                            System.IO.File.WriteAllBytes(filepath, bytesignature);
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    // Any decoding, image or file error is logged, the signature
                                    // is dropped, and the invoice is still posted.
                                    ErrorLog.WriteLog("PostingInvoice : Signature error : " + e.ToString());
                                    filepath = "";
                                }
                            }


                            // The optional photo goes through the same steps as the signature but
                            // is saved under OADP's BitmapPath with an Image_Invoice prefix.
                            string Image = model.Image;
                            string filepath1 = string.Empty;

                            if (Image != string.Empty)
                            {

                                try
                                {
                                    byte[] compimage = Convert.FromBase64String(Image);
                                    using (var sig = new MemoryStream(compimage))
                                    {
                                        using (System.Drawing.Image compressimage = System.Drawing.Image.FromStream(sig))
                                        {
                                            string BitmapPath = SingleQuery(@"Select IFNULL(""BitmapPath"",'') as ""BitmapPath"" from OADP");
                                            filepath1 = BitmapPath + "Image_Invoice" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                            ErrorLog.WriteLog("PostingInvoice : Image FilePath : " + filepath1.ToString());
                                            System.IO.File.WriteAllBytes(filepath1, compimage);
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    ErrorLog.WriteLog("PostingInvoice : Image error : " + e.ToString());
                                    // Clearing filepath1 keeps a failed image out of the
                                    // attachment entry below.
                                    filepath1 = "";
                                }
                            }
                            // A single attachment entry holds up to two lines, the signature first
                            // and then the image. Each file is split into name, extension and
                            // folder, as the Attachments2 lines expect.
                            Attachments2 oatt = oCompany.GetBusinessObject(BoObjectTypes.oAttachments2) as Attachments2;
                            if (filepath != "")
                            {
                                oatt.Lines.Add();
                                oatt.Lines.FileName = System.IO.Path.GetFileNameWithoutExtension(filepath);
                                // GetExtension returns ".Bmp"; Substring(1) drops the leading dot
                                // to give "Bmp".
                                oatt.Lines.FileExtension = System.IO.Path.GetExtension(filepath).Substring(1);
                                oatt.Lines.SourcePath = System.IO.Path.GetDirectoryName(filepath);
                            }
                            if (filepath1 != "")
                            {
                                oatt.Lines.Add();
                                oatt.Lines.FileName = System.IO.Path.GetFileNameWithoutExtension(filepath1);
                                oatt.Lines.FileExtension = System.IO.Path.GetExtension(filepath1).Substring(1);
                                oatt.Lines.SourcePath = System.IO.Path.GetDirectoryName(filepath1);
                            }
                            int retval = -1;
                            // The attachment entry is added before the invoice so that its key can
                            // be stored in AttachmentEntry. On failure the error text is read and
                            // the invoice goes ahead with no attachment.
                            if (oatt.Add() == 0)
                            {
                                // GetNewObjectKey returns, as a string, the key of the object just
                                // added, here the attachment entry number.
                                retval = int.Parse(oCompany.GetNewObjectKey());
                                oinvoice.AttachmentEntry = retval;
                            }
                            else
                            {
                                var error = oCompany.GetLastErrorDescription().ToString();
                            }

                            // DocEntry, Baselineno and count describe the base document chosen
                            // below: its internal key, the line number under the cursor, and how
                            // many rows the lookup returned. While DocEntry stays empty, every
                            // detail takes the unlinked path.
                            string DocEntry = string.Empty;
                            string count = "0";

                            //Add SO Reference,Doctype and Doclineno


                            int Baselineno = 0;

                            // qrysalesql stays positioned after the lookup because the detail loop
                            // walks its rows with MoveNext, linking successive details to
                            // successive base lines.
                            Recordset qrysalesql = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);

                            // A sales order number takes precedence. The delivery number is used
                            // only when soNo is empty. Either lookup returns one row per document
                            // line, and the cursor is left on the first row.
                            if (model.soNo != "")
                            {

                                // The order is matched on DocNum, the number users see, and its
                                // DocEntry is read back because line links need the internal key.
                                Query = "Select T0.@DocEntry@, T1.@LineNum@ from ORDR T0 LEFT JOIN RDR1 T1 ON T1.@DocEntry@ = T0.@DocEntry@ where  T0.@DocNum@ = '" + EscapeSqlLiteral(model.soNo) + "'";
                                Query = Query.Replace("@", "\"");
                                qrysalesql.DoQuery(Query);
                                if (qrysalesql.RecordCount > 0)
                                {
                                    qrysalesql.MoveFirst();
                                    DocEntry = Convert.ToString(qrysalesql.Fields.Item("DocEntry").Value);
                                    Baselineno = Convert.ToInt32(qrysalesql.Fields.Item("LineNum").Value);
                                    // count caps how many details can be linked: details at
                                    // positions 0 to count-1 get base references, later ones
                                    // become plain lines.
                                    count = Convert.ToString(qrysalesql.RecordCount);

                                }
                                
                            }
                            else if (model.doNo != "")
                            {
                                Query = "Select T0.@DocEntry@, T1.@LineNum@ from ODLN T0 LEFT JOIN DLN1 T1 ON T1.@DocEntry@ = T0.@DocEntry@ where  T0.@DocNum@ = '" + EscapeSqlLiteral(model.doNo) + "'";
                                Query = Query.Replace("@", "\"");
                                qrysalesql.DoQuery(Query);
                                if (qrysalesql.RecordCount > 0)
                                {
                                    qrysalesql.MoveFirst();
                                    DocEntry = Convert.ToString(qrysalesql.Fields.Item("DocEntry").Value);
                                    Baselineno = Convert.ToInt32(qrysalesql.Fields.Item("LineNum").Value);
                                    count = Convert.ToString(qrysalesql.RecordCount);
                                }


                            }


                            // The credit note is filled in the same loop as the invoice but added
                            // only after it, so it can carry the invoice's keys in its header
                            // fields.
                            Documents oCreditNote = null;
                            oCreditNote = (Documents)oCompany.GetBusinessObject(BoObjectTypes.oCreditNotes);

                            // returnlineno counts credit-note lines added. linenumber keeps its
                            // value of 0, so the header test below is true only before the first
                            // return line, and the header is filled once.
                            int returnlineno = 0;

                            int linenumber = 0;

                            // flag records that a return line was put on the credit note, and
                            // flag1 that an invoice line was made. Each decides whether its
                            // document is added at all.
                            bool flag = false;
                            bool flag1 = false;

                            // Loopcounting is the position of the current detail and grows for
                            // every detail, whether or not it produces a line. Linecounting is the
                            // number of invoice lines closed so far, which is also the index of
                            // the open empty line.
                            int Loopcounting = 0;

                            int Linecounting = 0;

                            // Each detail can yield a sold or free main line with batches; an
                            // extra free line for focQty on the unlinked path; a zero-priced
                            // exchange line for ExcQty; and one credit-note line per ReturnDetails
                            // row.
                            foreach (var item in model.PostingInvoiceDetails)
                            {
                                productCode = item.productCode.ToString();

                                // A main line is made only when the detail has a sold quantity or
                                // a free quantity. A detail with only returns or exchanges skips
                                // straight to those blocks.
                                if (Convert.ToDouble(item.qty) > 0 || Convert.ToDouble(item.focQty) > 0)
                                {
                                    flag1 = true;
                                    invamt = Convert.ToDouble(item.qty);

                                    // The line quantity is qty, or focQty when nothing is sold.
                                    // For qty 5 and focQty 2 the line is 5; for qty 0 and focQty 3
                                    // it is 3.
                                    invamt = Convert.ToDouble(item.qty) == 0 && Convert.ToDouble(item.focQty) > 0 ? Convert.ToDouble(item.focQty) : invamt;


                                    // Linked path: a base order or delivery was found, so details
                                    // are tied to its lines in order of position.
                                    if (DocEntry != "")
                                    {

                                        // a product beyond the base document's lines gets a line of its own
                                        {
                                            // With a sales order number, the invoice's Series is
                                            // set to -1 and its DocNum to that number. soNo must
                                            // therefore be numeric, or Convert.ToInt32 throws into
                                            // the outer catch. The assignment repeats for every
                                            // detail with the same values.
                                            if (model.soNo != "")
                                            {
                                                oinvoice.Series = -1;
                                                oinvoice.DocNum = Convert.ToInt32(model.soNo);
                                            }

                                    // The detail at position Loopcounting is linked to the base
                                    // row under the cursor while positions below count remain.
                                    // BaseType, BaseEntry and BaseLine together point the invoice
                                    // line at that order line. A detail that made no main line
                                    // still advances Loopcounting but does not move the cursor.
                                    if (model.soNo != "" && Loopcounting < Convert.ToInt32(count))
                                    {

                                        string FilterStatus = Convert.ToString(Baselineno);
                                        oinvoice.Lines.BaseType = 17;// Marketing Documents - Orders = 17
                                        oinvoice.Lines.BaseEntry = Convert.ToInt32(DocEntry);
                                        oinvoice.Lines.BaseLine = Convert.ToInt32(FilterStatus);

                                        //Move Next

                                        var currentloopcounting = Loopcounting + 1;

                                        // The cursor moves only after a link is made, so
                                        // Baselineno is ready for the next linked detail. On the
                                        // last row it is not moved past the end.
                                        if (currentloopcounting < Convert.ToInt32(count))
                                        {
                                            qrysalesql.MoveNext();
                                            Baselineno = Convert.ToInt32(qrysalesql.Fields.Item("LineNum").Value);
                                        }


                                    }
                                    else if (model.doNo != "" && Loopcounting < Convert.ToInt32(count))
                                    {
                                        // The delivery case mirrors the order case but links to
                                        // DLN1 rows of the delivery.
                                        string FilterStatus = Convert.ToString(Baselineno);
                                        oinvoice.Lines.BaseType = 15;// Marketing Documents - Delivery notes =15
                                        oinvoice.Lines.BaseEntry = Convert.ToInt32(DocEntry);
                                        oinvoice.Lines.BaseLine = Convert.ToInt32(FilterStatus);

                                        //Move Next
                                        var currentloopcounting = Loopcounting + 1;
                                        if (currentloopcounting < Convert.ToInt32(count))
                                        {
                                            qrysalesql.MoveNext();
                                            Baselineno = Convert.ToInt32(qrysalesql.Fields.Item("LineNum").Value);
                                        }

                                    }



                                    // Item, quantity and price go onto the line currently open in
                                    // oinvoice.Lines. The values stay on that line until Lines.Add
                                    // below opens the next one.
                                    oinvoice.Lines.ItemCode = productCode;

                                            oinvoice.Lines.Quantity = invamt;

                                            if (model.taxType == "I")
                                            {
                                                if (model.soNo == "")
                                                {
                                                    oinvoice.Lines.UnitPrice = 0;
                                                    oinvoice.Lines.PriceAfterVAT = Convert.ToDouble(item.price);
                                                }

                                            }
                                            else
                                            {
                                                oinvoice.Lines.UnitPrice = Convert.ToDouble(item.price);
                                            }

                                            // A line is flagged as a free item only when it is
                                            // wholly free: price 0, qty 0 and a positive focQty.
                                            if (Convert.ToDouble(item.price) == 0 && Convert.ToDouble(item.qty) == 0 && Convert.ToDouble(item.focQty) > 0)
                                            {
                                                oinvoice.Lines.UserFields.Fields.Item("U_FocItem").Value = "Yes";
                                            }

                                            // U_FocQty, U_ExcQty and U_ReturnQty copy the detail's
                                            // quantities onto the main line as whole numbers.
                                            // U_ReturnQty is written as 0 when there is no return.
                                            if (Convert.ToDouble(item.focQty) > 0)
                                            {
                                                oinvoice.Lines.UserFields.Fields.Item("U_FocQty").Value = Convert.ToInt32(item.focQty);
                                            }
                                            if (Convert.ToDouble(item.ExcQty) > 0)
                                            {
                                                oinvoice.Lines.UserFields.Fields.Item("U_ExcQty").Value = Convert.ToInt32(item.ExcQty);
                                            }

                                            if (Convert.ToDouble(item.returnQty) > 0)
                                            {
                                                oinvoice.Lines.UserFields.Fields.Item("U_ReturnQty").Value = Convert.ToInt32(item.returnQty);
                                            }
                                            else
                                            {
                                                oinvoice.Lines.UserFields.Fields.Item("U_ReturnQty").Value = 0;
                                            }
                                            oinvoice.Lines.WarehouseCode = item.locationCode.ToString();

                                            oinvoice.Lines.DiscountPercent = Convert.ToDouble(item.itemDiscount);
                                            oinvoice.Lines.TaxCode = item.taxCode.ToString();
                                            // The UoM entry is looked up by code and the item's
                                            // UoM group by item code. An unknown UoM code leaves
                                            // UoMEntry unset; ugpentry only steers the choice of
                                            // batch query below.
                                            string uomentry = SingleQuery(@"Select ""UomEntry"" from OUOM where ""UomCode"" = '" + EscapeSqlLiteral(item.uomCode.ToString()) + "'");

                                            string ugpentry = SingleQuery(@"Select ""UgpEntry"" from OITM where ""ItemCode"" = '" + EscapeSqlLiteral(productCode.Trim()) + "'");

                                            if (uomentry != string.Empty)
                                            {
                                                oinvoice.Lines.UoMEntry = Convert.ToInt32(uomentry);
                                            }
                                                                                      
                                            string branch = item.locationCode.ToString().Trim();

                                            // Builds the batch-availability query for the line's
                                            // unit. Each variant lists OBTQ rows for the item in
                                            // the warehouse, with free stock as Quantity minus
                                            // CommitQty. It keeps rows whose free stock divided by
                                            // the BaseQty of the line's unit is above zero, and
                                            // sorts by free stock descending. The variant is
                                            // chosen by unit: INNER CTN, then CTN, then PCS when
                                            // UgpEntry is 37, else a fallback. PcsPerCarton is the
                                            // BaseQty of the unit named in the variant, CTN in the
                                            // fallback.
                                            string qry1 = item.uomCode.ToString() == "INNER CTN" ? (" With CTE as (Select (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM  where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where  @UomCode@ = 'INNER CTN')) as @PcsPerCarton@, (select @DistNumber@ from OBTN where @SysNumber@ = q.@SysNumber@ and @ItemCode@ = q.@ItemCode@ and @WhsCode@ = q.@WhsCode@) @BatchNum@,  (IFNULL(q.@Quantity@, 0) - IFNULL(q.@CommitQty@, 0))  AS @AvlQty@,  'N' as @AlreadySelected@ from OBTQ q where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "' and @WhsCode@ = '{0}' and(IFNULL(q.@Quantity@, 0) - IFNULL(q.@CommitQty@, 0)) / (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where @UomCode@ = '" + EscapeSqlLiteral(item.uomCode.Trim()) + "')) > 0) Select @PcsPerCarton@,  CASE WHEN 'INNER CTN' = '" + EscapeSqlLiteral(productCode.Trim()) + "' THEN @AvlQty@  ELSE @AvlQty@ / @PcsPerCarton@ END as @AvlQty@, @BatchNum@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC") : item.uomCode.ToString() == "CTN" ? (" With CTE as (Select (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where @UomCode@ = 'CTN')) as @PcsPerCarton@, (select @DistNumber@ from OBTN where @SysNumber@=q.@SysNumber@  and @ItemCode@=q.@ItemCode@ and @WhsCode@=q.@WhsCode@) @BatchNum@, (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) AS @AvlQty@,  'N' as @AlreadySelected@, q.@SysNumber@ from OBTQ q where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "' and @WhsCode@='{0}' and (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) / (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where @UomCode@ = '" + EscapeSqlLiteral(item.uomCode.Trim()) + "')) > 0) Select @PcsPerCarton@, CASE WHEN 'CTN' = '" + EscapeSqlLiteral(item.uomCode.ToString()) + "' THEN @AvlQty@ ELSE @AvlQty@ / @PcsPerCarton@ END as @AvlQty@, @BatchNum@, @SysNumber@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC") : (item.uomCode.ToString() == "PCS" && ugpentry == "37") ? (" With CTE as (Select (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where @UomCode@ = 'PCS')) as @PcsPerCarton@, (select @DistNumber@ from OBTN where @SysNumber@=q.@SysNumber@  and @ItemCode@=q.@ItemCode@ and @WhsCode@=q.@WhsCode@) @BatchNum@, (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) AS @AvlQty@,  'N' as @AlreadySelected@, q.@SysNumber@ from OBTQ q where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "' and @WhsCode@='{0}' and (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) / (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where @UomCode@ = '" + EscapeSqlLiteral(item.uomCode.Trim()) + "')) > 0) Select @PcsPerCarton@, CASE WHEN 'PCS' = '" + EscapeSqlLiteral(item.uomCode.ToString()) + "' THEN @AvlQty@ ELSE @AvlQty@ / @PcsPerCarton@ END as @AvlQty@, @BatchNum@, @SysNumber@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC") : (" With CTE as (Select (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where @UomCode@ = 'CTN')) as @PcsPerCarton@, (select @DistNumber@ from OBTN where @SysNumber@=q.@SysNumber@  and @ItemCode@=q.@ItemCode@ and @WhsCode@=q.@WhsCode@) @BatchNum@, (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) AS @AvlQty@,  'N' as @AlreadySelected@, q.@SysNumber@ from OBTQ q where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "' and @WhsCode@='{0}' and (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) / (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where @UomCode@ = '" + EscapeSqlLiteral(item.uomCode.Trim()) + "')) > 0) Select @PcsPerCarton@, CASE WHEN 'PCS' = '" + EscapeSqlLiteral(item.uomCode.ToString()) + "' THEN @AvlQty@ ELSE @AvlQty@ / @PcsPerCarton@ END as @AvlQty@, @BatchNum@, @SysNumber@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC");
                                            qry1 = qry1.Replace("@", "\"");
                                            // {0} is filled with the escaped warehouse only after
                                            // the @ markers have become quotes.
                                            qry1 = string.Format(qry1, EscapeSqlLiteral(branch.Trim()));
                                            ErrorLog.WriteLog("PostingInvoice Qty Batch Query : " + qry1);

                                            // The outer CASE compares a unit name with the line's
                                            // unit. In the CTN and PCS variants a match returns
                                            // raw free stock in base units. In the fallback, a PCS
                                            // line gets raw stock and any other unit gets stock
                                            // divided by the CTN BaseQty.
                                            Recordset batch = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                                            batch.DoQuery(qry1);
                                            string batnumber = string.Empty;
                                            double quantity = 0;
                                            double qty = 0;
                                            double sqty = 0;
                                            // qty is the quantity still to cover, in the line's
                                            // unit. It starts at the full line quantity.
                                            qty = invamt;
                                            if (batch.RecordCount > 0)
                                            {
                                                batch.MoveFirst();
                                                for (int idx = 0; idx < batch.RecordCount; idx++)
                                                {
                                                    batnumber = Convert.ToString(batch.Fields.Item("BatchNum").Value);
                                                    quantity = Convert.ToDouble(batch.Fields.Item("AvlQty").Value);
                                                    sqty = Convert.ToDouble(batch.Fields.Item("PcsPerCarton").Value);
                                                    // For CTN lines the remaining cartons are converted
                                                    // to base units (cartons times PcsPerCarton) before
                                                    // being compared with the batch's free stock. Other
                                                    // units are compared as they are.
                                                    double pcsqty = item.uomCode.ToString() != "CTN" ? qty : qty * sqty;

                                                    // If the whole remainder fits in this batch, it is
                                                    // booked (in base units for CTN) and the remainder
                                                    // ends. Otherwise the entire batch is taken, and for
                                                    // CTN the booked units are converted back to
                                                    // cartons. Example: 3 CTN at 12 per carton against
                                                    // batches of 30 and 20. The first batch gives 30 and
                                                    // leaves 3 - 30/12 = 0.5 cartons; the second gives
                                                    // 0.5 × 12 = 6, so 36 units are booked.
                                                    if (pcsqty <= quantity)
                                                    {


                                                        oinvoice.Lines.BatchNumbers.BatchNumber = batnumber;
                                                        if (item.uomCode.ToString() != "CTN")
                                                        {
                                                            oinvoice.Lines.BatchNumbers.Quantity = qty;
                                                        }
                                                        else
                                                        {
                                                            oinvoice.Lines.BatchNumbers.Quantity = qty * sqty;
                                                        }

                                                        // BatchNumbers.Add opens a fresh batch row for the
                                                        // next assignment on this line.
                                                        oinvoice.Lines.BatchNumbers.Add();
                                                        qty = 0;
                                                    }
                                                    else
                                                    {
                                                        oinvoice.Lines.BatchNumbers.BatchNumber = batnumber;
                                                        oinvoice.Lines.BatchNumbers.Quantity = quantity;
                                                        oinvoice.Lines.BatchNumbers.Add();
                                                        qty = item.uomCode.ToString() != "CTN" ? qty - quantity : qty - quantity / sqty;
                                                    }

                                                    // The loop ends once the remainder is covered. If
                                                    // the batches run out first, the line keeps only
                                                    // what was booked.
                                                    if (qty <= 0)
                                                    {
                                                        break;
                                                    }
                                                    batch.MoveNext();


                                                }
                                            }
                                        }



                                        // Closes this line and opens the next. Linecounting then
                                        // equals the index of the new empty line.
                                        oinvoice.Lines.Add();
                                        Linecounting = Linecounting + 1;

                                    }
                                    else
                                    {

                                        oinvoice.Lines.ItemCode = productCode;

                                        oinvoice.Lines.Quantity = invamt;

                                        if (model.taxType == "I")
                                        {
                                            oinvoice.Lines.UnitPrice = 0;
                                            oinvoice.Lines.PriceAfterVAT = Convert.ToDouble(item.price);
                                        }
                                        else
                                        {
                                            oinvoice.Lines.UnitPrice = Convert.ToDouble(item.price);
                                        }

                                        if (Convert.ToDouble(item.price) == 0 && Convert.ToDouble(item.qty) == 0 && Convert.ToDouble(item.focQty) > 0)
                                        {
                                            oinvoice.Lines.UserFields.Fields.Item("U_FocItem").Value = "Yes";
                                        }
                                        if (Convert.ToDouble(item.focQty) > 0)
                                        {
                                            oinvoice.Lines.UserFields.Fields.Item("U_FocQty").Value = Convert.ToInt32(item.focQty);
                                        }
                                        if (Convert.ToDouble(item.ExcQty) > 0)
                                        {
                                            oinvoice.Lines.UserFields.Fields.Item("U_ExcQty").Value = Convert.ToInt32(item.ExcQty);
                                        }
                                        if (Convert.ToDouble(item.returnQty) > 0)
                                        {
                                            oinvoice.Lines.UserFields.Fields.Item("U_ReturnQty").Value = Convert.ToInt32(item.returnQty);
                                        }
                                        else
                                        {
                                            oinvoice.Lines.UserFields.Fields.Item("U_ReturnQty").Value = 0;
                                        }

                                        oinvoice.Lines.WarehouseCode = item.locationCode.ToString();
                                        

                                        oinvoice.Lines.DiscountPercent = Convert.ToDouble(item.itemDiscount);
                                        oinvoice.Lines.TaxCode = item.taxCode.ToString();
                                        string uomentry = SingleQuery(@"Select ""UomEntry"" from OUOM where ""UomCode"" = '" + EscapeSqlLiteral(item.uomCode.ToString()) + "'");
                                        string ugpentry = SingleQuery(@"Select ""UgpEntry"" from OITM where ""ItemCode"" = '" + EscapeSqlLiteral(productCode.Trim()) + "'");

                                        if (uomentry != string.Empty)
                                        {
                                            oinvoice.Lines.UoMEntry = Convert.ToInt32(uomentry);
                                        }
                                      
                                        string branch = item.locationCode.ToString().Trim();

                                        string qry1 = item.uomCode.ToString() == "INNER CTN" ? (" With CTE as (Select (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM  where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where  @UomCode@ = 'INNER CTN')) as @PcsPerCarton@, (select @DistNumber@ from OBTN where @SysNumber@ = q.@SysNumber@ and @ItemCode@ = q.@ItemCode@ and @WhsCode@ = q.@WhsCode@) @BatchNum@,  (IFNULL(q.@Quantity@, 0) - IFNULL(q.@CommitQty@, 0))  AS @AvlQty@,  'N' as @AlreadySelected@ from OBTQ q where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "' and @WhsCode@ = '{0}' and(IFNULL(q.@Quantity@, 0) - IFNULL(q.@CommitQty@, 0)) / (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where @UomCode@ = '" + EscapeSqlLiteral(item.uomCode.Trim()) + "')) > 0) Select @PcsPerCarton@,  CASE WHEN 'INNER CTN' = '" + EscapeSqlLiteral(productCode.Trim()) + "' THEN @AvlQty@  ELSE @AvlQty@ / @PcsPerCarton@ END as @AvlQty@, @BatchNum@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC") : item.uomCode.ToString() == "CTN" ? (" With CTE as (Select (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where @UomCode@ = 'CTN')) as @PcsPerCarton@, (select @DistNumber@ from OBTN where @SysNumber@=q.@SysNumber@  and @ItemCode@=q.@ItemCode@ and @WhsCode@=q.@WhsCode@) @BatchNum@, (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) AS @AvlQty@,  'N' as @AlreadySelected@, q.@SysNumber@ from OBTQ q where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "' and @WhsCode@='{0}' and (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) / (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where @UomCode@ = '" + EscapeSqlLiteral(item.uomCode.Trim()) + "')) > 0) Select @PcsPerCarton@, CASE WHEN 'CTN' = '" + EscapeSqlLiteral(item.uomCode.ToString()) + "' THEN @AvlQty@ ELSE @AvlQty@ / @PcsPerCarton@ END as @AvlQty@, @BatchNum@, @SysNumber@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC") : (item.uomCode.ToString() == "PCS" && ugpentry =="37") ? (" With CTE as (Select (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where @UomCode@ = 'PCS')) as @PcsPerCarton@, (select @DistNumber@ from OBTN where @SysNumber@=q.@SysNumber@  and @ItemCode@=q.@ItemCode@ and @WhsCode@=q.@WhsCode@) @BatchNum@, (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) AS @AvlQty@,  'N' as @AlreadySelected@, q.@SysNumber@ from OBTQ q where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "' and @WhsCode@='{0}' and (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) / (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where @UomCode@ = '" + EscapeSqlLiteral(item.uomCode.Trim()) + "')) > 0) Select @PcsPerCarton@, CASE WHEN 'PCS' = '" + EscapeSqlLiteral(item.uomCode.ToString()) + "' THEN @AvlQty@ ELSE @AvlQty@ / @PcsPerCarton@ END as @AvlQty@, @BatchNum@, @SysNumber@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC") : (" With CTE as (Select (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where @UomCode@ = 'CTN')) as @PcsPerCarton@, (select @DistNumber@ from OBTN where @SysNumber@=q.@SysNumber@  and @ItemCode@=q.@ItemCode@ and @WhsCode@=q.@WhsCode@) @BatchNum@, (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) AS @AvlQty@,  'N' as @AlreadySelected@, q.@SysNumber@ from OBTQ q where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "' and @WhsCode@='{0}' and (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) / (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where @UomCode@ = '" + EscapeSqlLiteral(item.uomCode.Trim()) + "')) > 0) Select @PcsPerCarton@, CASE WHEN 'PCS' = '" + EscapeSqlLiteral(item.uomCode.ToString()) + "' THEN @AvlQty@ ELSE @AvlQty@ / @PcsPerCarton@ END as @AvlQty@, @BatchNum@, @SysNumber@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC");
                                        qry1 = qry1.Replace("@", "\"");
                                        qry1 = string.Format(qry1, EscapeSqlLiteral(branch.Trim()));
                                        ErrorLog.WriteLog("PostingInvoice Qty Batch Query : " + qry1);

                                        Recordset batch = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                                        batch.DoQuery(qry1);
                                        string batnumber = string.Empty;
                                        double quantity = 0;
                                        double qty = 0;
                                        double sqty = 0;
                                        qty = invamt;
                                        if (batch.RecordCount > 0)
                                        {
                                            batch.MoveFirst();
                                            for (int idx = 0; idx < batch.RecordCount; idx++)
                                            {
                                                batnumber = Convert.ToString(batch.Fields.Item("BatchNum").Value);
                                                quantity = Convert.ToDouble(batch.Fields.Item("AvlQty").Value);
                                                sqty = Convert.ToDouble(batch.Fields.Item("PcsPerCarton").Value);

                                                // Here the remainder is compared with the batch's
                                                // free stock as it stands, with no carton
                                                // conversion. Only a CTN remainder that fits is
                                                // multiplied by PcsPerCarton when booked. Example
                                                // for PCS: 10 pieces against batches of 6 and 5
                                                // books 6, leaves 4, then books 4.
                                                if (qty <= quantity)
                                                {


                                                    oinvoice.Lines.BatchNumbers.BatchNumber = batnumber;
                                                    if (item.uomCode.ToString() != "CTN")
                                                    {
                                                        oinvoice.Lines.BatchNumbers.Quantity = qty;
                                                    }
                                                    else
                                                    {
                                                        oinvoice.Lines.BatchNumbers.Quantity = qty * sqty;
                                                    }

                                                    oinvoice.Lines.BatchNumbers.Add();
                                                    qty = 0;
                                                }
                                                else
                                                {
                                                    // A partial batch selects row idx before filling it.
                                                    // Add then opens the next row, and the remainder
                                                    // drops by the whole batch quantity.
                                                    oinvoice.Lines.BatchNumbers.SetCurrentLine(idx);
                                                    oinvoice.Lines.BatchNumbers.BatchNumber = batnumber;
                                                    oinvoice.Lines.BatchNumbers.Quantity = quantity;
                                                    oinvoice.Lines.BatchNumbers.Add();
                                                    qty = qty - quantity;
                                                }

                                                if (qty <= 0)
                                                {
                                                    break;
                                                }
                                                batch.MoveNext();


                                            }
                                        }

                                        oinvoice.Lines.Add();
                                        Linecounting = Linecounting + 1;


                                        //New FOC funcionality to add foc for respective qty no

                                        if (Convert.ToDouble(item.focQty) > 0 && Convert.ToDouble(item.price) > 0)
                                        {
                                            flag1 = true;
                                            productCode = item.productCode.ToString();
                                            invamt = Convert.ToDouble(item.focQty);

                                            // Linecounting is the index of the empty line opened
                                            // by the last Lines.Add. Selecting it makes the free
                                            // line fill that slot instead of overwriting an
                                            // earlier line.
                                            oinvoice.Lines.SetCurrentLine(Linecounting);

                                            oinvoice.Lines.ItemCode = productCode;

                                            oinvoice.Lines.Quantity = invamt;

                                            oinvoice.Lines.UnitPrice = 0;


                                            oinvoice.Lines.WarehouseCode = item.locationCode.ToString();

                                            oinvoice.Lines.DiscountPercent = 100;

                                            oinvoice.Lines.TaxCode = item.taxCode.ToString();

                                            // The PCS unit's entry is looked up by code. If none
                                            // exists, UoMEntry is left unset.
                                            string focuomentry = SingleQuery(@"Select ""UomEntry"" from OUOM where ""UomCode"" = 'PCS'");

                                            if (focuomentry != string.Empty)
                                            {
                                                oinvoice.Lines.UoMEntry = Convert.ToInt32(focuomentry);
                                            }

                                            string focbranch = item.locationCode.ToString().Trim();


                                            // This query matches the fallback variant but fixes
                                            // the unit to PCS, so free stock comes back in base
                                            // units and the free quantity is booked without
                                            // conversion.
                                            string focqry = " With CTE as (Select (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where @UomCode@ = 'CTN')) as @PcsPerCarton@, (select @DistNumber@ from OBTN where @SysNumber@=q.@SysNumber@  and @ItemCode@=q.@ItemCode@ and @WhsCode@=q.@WhsCode@) @BatchNum@, (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) AS @AvlQty@,  'N' as @AlreadySelected@, q.@SysNumber@ from OBTQ q where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "' and @WhsCode@='{0}' and (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) / (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where @UomCode@ = 'PCS')) > 0) Select @PcsPerCarton@, CASE WHEN 'PCS' = 'PCS' THEN @AvlQty@ ELSE @AvlQty@ / @PcsPerCarton@ END as @AvlQty@, @BatchNum@, @SysNumber@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC";
                                            focqry = focqry.Replace("@", "\"");
                                            focqry = string.Format(focqry, EscapeSqlLiteral(focbranch.Trim()));

                                            Recordset focbatch = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                                            focbatch.DoQuery(focqry);
                                            string focbatnumber = string.Empty;
                                            double focquantity = 0;
                                            double focqty = 0;
                                            double focsqty = 0;
                                            focqty = invamt;
                                            if (focbatch.RecordCount > 0)
                                            {
                                                focbatch.MoveFirst();
                                                for (int idx = 0; idx < focbatch.RecordCount; idx++)
                                                {
                                                    focbatnumber = Convert.ToString(focbatch.Fields.Item("BatchNum").Value);
                                                    focquantity = Convert.ToDouble(focbatch.Fields.Item("AvlQty").Value);
                                                    focsqty = Convert.ToDouble(focbatch.Fields.Item("PcsPerCarton").Value);

                                                    // Allocation follows the main line's pattern: take
                                                    // from the largest batch, take whole batches while
                                                    // the remainder is larger, and stop when it reaches
                                                    // zero.
                                                    if (focqty <= focquantity)
                                                    {
                                                        oinvoice.Lines.BatchNumbers.BatchNumber = focbatnumber;
                                                        oinvoice.Lines.BatchNumbers.Quantity = focqty;
                                                        oinvoice.Lines.BatchNumbers.Add();
                                                        focqty = 0;
                                                    }
                                                    else
                                                    {
                                                        oinvoice.Lines.BatchNumbers.BatchNumber = focbatnumber;
                                                        oinvoice.Lines.BatchNumbers.Quantity = focquantity;
                                                        oinvoice.Lines.BatchNumbers.Add();
                                                        focqty = focqty - focquantity;
                                                    }

                                                    if (focqty <= 0)
                                                    {
                                                        break;
                                                    }
                                                    focbatch.MoveNext();


                                                }
                                            }
                                            oinvoice.Lines.Add();
                                            Linecounting = Linecounting + 1;

                                        }
                                    }

                                }

                                // New FOCFOR Exchange
                                if (Convert.ToDouble(item.ExcQty) > 0)
                                {
                                    flag1 = true;
                                    productCode = item.productCode.ToString();
                                    invamt = Convert.ToDouble(item.ExcQty);

                                    oinvoice.Lines.SetCurrentLine(Linecounting);

                                    oinvoice.Lines.ItemCode = productCode;

                                    oinvoice.Lines.Quantity = invamt;

                                    oinvoice.Lines.UnitPrice = 0;


                                    oinvoice.Lines.WarehouseCode = item.locationCode.ToString();

                                    oinvoice.Lines.DiscountPercent = 100;

                                    oinvoice.Lines.TaxCode = item.taxCode.ToString();

                                    string uomentry = SingleQuery(@"Select ""UomEntry"" from OUOM where ""UomCode"" = 'PCS'");

                                    if (uomentry != string.Empty)
                                    {
                                        oinvoice.Lines.UoMEntry = Convert.ToInt32(uomentry);
                                    }


                                    string branch = item.locationCode.ToString().Trim();


                                    // Batch lookup identical to the free-goods query, returning
                                    // free stock in pieces for the detail's warehouse, largest
                                    // batch first.
                                    string qry1 = " With CTE as (Select (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where @UomCode@ = 'CTN')) as @PcsPerCarton@, (select @DistNumber@ from OBTN where @SysNumber@=q.@SysNumber@  and @ItemCode@=q.@ItemCode@ and @WhsCode@=q.@WhsCode@) @BatchNum@, (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) AS @AvlQty@,  'N' as @AlreadySelected@, q.@SysNumber@ from OBTQ q where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "' and @WhsCode@='{0}' and (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) / (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSqlLiteral(productCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where @UomCode@ = 'PCS')) > 0) Select @PcsPerCarton@, CASE WHEN 'PCS' = 'PCS' THEN @AvlQty@ ELSE @AvlQty@ / @PcsPerCarton@ END as @AvlQty@, @BatchNum@, @SysNumber@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC";
                                    qry1 = qry1.Replace("@", "\"");
                                    qry1 = string.Format(qry1, EscapeSqlLiteral(branch.Trim()));
                                    ErrorLog.WriteLog("PostingInvoice Exchange Batch Query : " + qry1);

                                    Recordset batch = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                                    batch.DoQuery(qry1);
                                    string batnumber = string.Empty;
                                    double quantity = 0;
                                    double qty = 0;
                                    double sqty = 0;
                                    qty = invamt;

                                    if (batch.RecordCount > 0)
                                    {
                                        batch.MoveFirst();
                                        for (int idx = 0; idx < batch.RecordCount; idx++)
                                        {
                                            batnumber = Convert.ToString(batch.Fields.Item("BatchNum").Value);
                                            quantity = Convert.ToDouble(batch.Fields.Item("AvlQty").Value);
                                            // Plain allocation in pieces. For example, 4 exchanged
                                            // pieces against batches of 3 and 2 book 3, then 1.
                                            if (qty <= quantity)
                                            {
                                                oinvoice.Lines.BatchNumbers.BatchNumber = batnumber;
                                                oinvoice.Lines.BatchNumbers.Quantity = qty;
                                                oinvoice.Lines.BatchNumbers.Add();
                                                qty = 0;
                                            }
                                            else
                                            {
                                                
                                                    oinvoice.Lines.BatchNumbers.BatchNumber = batnumber;
                                                    oinvoice.Lines.BatchNumbers.Quantity = quantity;
                                                    oinvoice.Lines.BatchNumbers.Add();
                                                    qty = qty - quantity;
                                                
                                            }

                                            if (qty <= 0)
                                            {
                                                break;
                                            }

                                            batch.MoveNext();
                                        }
                                    }

                                    oinvoice.Lines.Add();
                                    Linecounting = Linecounting + 1;

                                }

                                // Returned quantities go onto the credit note, not the invoice.
                                // flag marks that the credit note must be added after the loop.
                                if (Convert.ToDouble(item.returnQty) > 0)
                                {

                                    flag = true;


                                    // The header is filled only by the first detail with returns.
                                    // Its date and due date both take the invoice date. Series
                                    // comes from SR_Series, and the sales person is set when
                                    // nonzero.
                                    if (returnlineno == linenumber)
                                    {
                                        DateTime returnDate = DateTime.ParseExact(invdate, "yyyyMMdd", CultureInfo.InvariantCulture);
                                        oCreditNote.DocDate = Convert.ToDateTime(returnDate);
                                        oCreditNote.DocDueDate = Convert.ToDateTime(returnDate);
                                        oCreditNote.DocType = BoDocumentTypes.dDocument_Items;
                                        oCreditNote.CardCode = model.customerCode;
                                        oCreditNote.Comments = model.remark;

                                        if (model.createUser != string.Empty)
                                        {
                                            
                                            if (rpseriesvalue != string.Empty)
                                            {
                                                oCreditNote.Series = Convert.ToInt32(rpseriesvalue);
                                            }
                                            if (Convert.ToInt32(sriesvalue) != 0)
                                            {
                                                oCreditNote.SalesPersonCode = Convert.ToInt32(sriesvalue);
                                            }
                                        }

                                    }

                                    // Each ReturnDetails row becomes one credit-note line for the
                                    // detail's product. The line takes the row's own quantity and
                                    // reason, but the detail's price, discount and tax code.
                                    foreach (var item1 in item.ReturnDetails)
                                    {

                                        productCode = item.productCode.ToString();
                                        invamt = Convert.ToDouble(item1.ReturnQty);

                                        oCreditNote.Lines.ItemCode = productCode;

                                        oCreditNote.Lines.Quantity = invamt;

                                        if (model.taxType == "I")
                                        {
                                            oCreditNote.Lines.UnitPrice = 0;
                                            oCreditNote.Lines.PriceAfterVAT = Convert.ToDouble(item.price);
                                        }
                                        else
                                        {
                                            oCreditNote.Lines.UnitPrice = Convert.ToDouble(item.price);
                                        }

                                        bool stat = false;

                                        // Goods with the reason "Damaged/Expired" go into
                                        // warehouse DM and get no batch row below. Any other
                                        // reason returns the goods to the detail's own warehouse.
                                        if (item1.ReturnReason == "Damaged/Expired")
                                        {
                                            oCreditNote.Lines.WarehouseCode = "DM";
                                            stat = true;
                                        }
                                        else
                                        {
                                            oCreditNote.Lines.WarehouseCode = item.locationCode.ToString();
                                            stat = false;
                                        }
                                        oCreditNote.Lines.DiscountPercent = Convert.ToDouble(item.itemDiscount);
                                        oCreditNote.Lines.TaxCode = item.taxCode.ToString();

                                        // U_InvLineNum receives the detail's total returnQty, not
                                        // a line number.
                                        oCreditNote.Lines.UserFields.Fields.Item("U_InvLineNum").Value = item.returnQty;

                                        // Fetches three values joined by '-': the UoM entry for
                                        // the detail's unit, the item's ManBtchNum flag ('N' when
                                        // null), and the rate of the detail's tax code. For
                                        // "3-Y-18" the split gives UoMEntry 3 and batch flag Y,
                                        // with the rate last.
                                        string query = "Select Concat(Concat(@UomEntry@, Concat('-', (SELECT IFNULL(@ManBtchNum@, 'N')  FROM OITM WHERE @ItemCode@ = '" + EscapeSqlLiteral(item.productCode.ToString()) + "'))),Concat('-', (Select @Rate@ from OVTG Where @Code@ = '" + EscapeSqlLiteral(item.taxCode.ToString()) + "'))) from OUOM where @UomCode@ = '" + EscapeSqlLiteral(item.uomCode.ToString()) + "' ";
                                        query = query.Replace("@", "\"");
                                        sqlrecod.DoQuery(query);
                                        string retunval = Convert.ToString(sqlrecod.Fields.Item(0).Value);
                                        string uom = retunval.Split('-')[0];
                                        string combatch = retunval.Split('-')[1];
                                        string taxRate = retunval.Split('-')[2];
                                        oCreditNote.Lines.UoMEntry = Convert.ToInt32(uom);



                                        // A batch-managed item returned to a normal warehouse gets
                                        // one batch row, named SR + customer code + today's date
                                        // as eight digits, holding the full row quantity. For
                                        // customer code C1 the name starts with SRC1. j starts at
                                        // 0 for each return row, so row 0 of the line's batch
                                        // collection is the one set.
                                        if (combatch.Trim() == "Y" && stat == false)
                                        {
                                            int j = 0;
                                            BatchNumbers oBatch = oCreditNote.Lines.BatchNumbers;
                                            oBatch.SetCurrentLine(j);
                                            DateTime a = DateTime.Now;
                                            DateTime b = a.Date;
                                            string s = b.ToString("yyyyMMdd");
                                            oBatch.BatchNumber = "SR" + model.customerCode + Convert.ToString(s);
                                            oBatch.Quantity = invamt;
                                            j++;
                                        }

                                        // Closes this return line. The counter then makes the
                                        // header test false for every later detail.
                                        oCreditNote.Lines.Add();
                                        returnlineno += 1;



                                    }


                                }

                                // Advances once per detail, after all of that detail's lines. The
                                // linked-path test compares it with count.
                                Loopcounting = Loopcounting + 1;

                            }

                            string retvalinv = string.Empty;
                            // The invoice is added only if some detail produced an invoice line.
                            // Otherwise DocNum and retvalinv stay empty and totalamount stays 0.
                            if (flag1)
                            {

                                // Add sends the whole invoice, with its lines, batches and
                                // attachment key, in one call. A rejection returns at once, so no
                                // credit note or payment follows a failed invoice.
                                result = oinvoice.Add();
                                if (result != 0)
                                {


                                    InvoiceReceipt oinvreceipt = new InvoiceReceipt();
                                    var error = oCompany.GetLastErrorDescription().ToString();

                                    if (oCompany.Connected)
                                    {
                                        oCompany.Disconnect();
                                    }

                                    // Double quotes in the DI API message are replaced by spaces
                                    // before the text is returned as the error.
                                    oinvreceipt.Error = "Invoice :" + error.ToString().Replace('"', ' ').Trim();

                                    // Image and Signature are cleared before the request is
                                    // written to the log. Every error log in this method does the
                                    // same, after which the model no longer holds the uploaded
                                    // data.
                                    model.Image = "";
                                    model.Signature = "";
                                    ErrorLog.WriteLog("The Error is : " + error.ToString()
                                              + System.Environment.NewLine
                                              + "RequestData : " + (model == null ? null : model.ToString()));


                                    _responseModel.ResponseData = oinvreceipt;
                                    _responseModel.StatusCode = 2;
                                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                    return _responseModel;
                                }
                                else
                                {

                                    //Getting Invoice Docnum and total
                                    DocNum = oCompany.GetNewObjectKey().ToString();


                                    // DocNum holds the new invoice's DocEntry key from
                                    // GetNewObjectKey. This query reads back the user-facing
                                    // document number and the system-computed document total,
                                    // which becomes the payment amount.
                                    Query = @"Select ""DocNum"",""DocTotal"" from OINV where ""DocEntry"" = '" + DocNum + "' ";

                                    Query = Query.Replace("@", "\"");
                                    Recordset rs = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);

                                    rs.DoQuery(Query);

                                    retvalinv = Convert.ToString(rs.Fields.Item(0).Value);
                                    totalamount = Convert.ToDouble(rs.Fields.Item(1).Value);
                                    oinvoicereceipt.DocNum = retvalinv;
                                    // invoice collects the parts of the final status text. A full
                                    // run yields " Invoice  & Sales Return " before " Created
                                    // Successfully" is appended.
                                    invoice = invoice + " Invoice ";
                                }
                            }


                            // The credit note is added even when no invoice was posted. Its
                            // invoice link fields are then empty strings.
                            if (flag)
                            {
                                // U_InvDocE stores the invoice's internal key and U_InvNo its
                                // document number, tying the return to the invoice.
                                oCreditNote.UserFields.Fields.Item("U_InvDocE").Value = DocNum;
                                oCreditNote.UserFields.Fields.Item("U_InvNo").Value = retvalinv;
                                // A rejected credit note does not undo the invoice. The error is
                                // appended to the status text, CNTotal stays 0, and the method
                                // goes on to the payment.
                                result = oCreditNote.Add();
                                if (result != 0)
                                {
                                    invoice = invoice + " & Sales Return Failed due to : " + oCompany.GetLastErrorDescription().ToString();

                                    model.Image = "";
                                    model.Signature = "";
                                    ErrorLog.WriteLog("The Error is : " + invoice.ToString()
                                              + System.Environment.NewLine
                                              + "RequestData : " + (model == null ? null : model.ToString()));
                                }
                                else
                                {
                                    CNNo = oCompany.GetNewObjectKey().ToString();

                                    invoice = invoice + " & Sales Return ";
                                    Query = @"Select ""DocNum"",""DocTotal"" from ORIN where ""DocEntry"" = '" + CNNo + "'";
                                    Query = Query.Replace("@", "\"");
                                    sqlrecod.DoQuery(Query);
                                    // Only the total is read back. CNNo keeps the DocEntry key,
                                    // which the payment uses to apply the credit note.
                                    CNTotal = Convert.ToDouble(sqlrecod.Fields.Item(1).Value);
                                }
                            }
                            // The net amount to collect is the invoice total less the return
                            // total: an invoice of 1000 with a return of 150 gives 850. A return
                            // larger than the invoice makes this zero or negative, and no payment
                            // is made.
                            CNamount = -1 * CNTotal + totalamount;
                            // The single & evaluates both tests. A null Paymode counts as present,
                            // because null differs from "".
                            if (model.Paymode != "" & CNamount > 0)
                            {


                                Payments oPayment = null;
                                oPayment = (Payments)oCompany.GetBusinessObject(BoObjectTypes.oIncomingPayments);

                                // The incoming payment is for the customer and is dated at the
                                // time of posting, not on the invoice date.
                                oPayment.DocType = BoRcptTypes.rCustomer;
                                oPayment.CardCode = custcode;

                                oPayment.DocDate = DateTime.Now;
                                oPayment.Reference1 = custcode;
                                oPayment.CounterReference = custcode;
                                oPayment.Remarks = "Adding payments from Mobile";
                                oPayment.UserFields.Fields.Item("U_Employee").Value = model.createUser;

                                // The invoice is applied in full. When a credit note exists it is
                                // applied as a negative amount, so the applied sums add up to
                                // CNamount. For 1000 and 150 the rows are +1000 and -150, balanced
                                // by a cash or transfer sum of 850.
                                oPayment.Invoices.InvoiceType = BoRcptInvTypes.it_Invoice;

                                oPayment.Invoices.DocEntry = Convert.ToInt32(DocNum);

                                oPayment.Invoices.SumApplied = totalamount;
                                oPayment.Invoices.Add();

                                if (CNNo != "")
                                {
                                    oPayment.Invoices.InvoiceType = BoRcptInvTypes.it_CredItnote;
                                    oPayment.Invoices.DocEntry = Convert.ToInt32(CNNo);

                                    oPayment.Invoices.SumApplied = -1 * CNTotal;
                                    oPayment.Invoices.Add();
                                }
                                CNamount = -1 * CNTotal + totalamount;
                                // Only the exact text "Cash" selects a cash payment. Any other pay
                                // mode is posted as a bank transfer.
                                if (model.Paymode == "Cash")
                                {
                                    string cashAccount = "";

                                    oPayment.CashSum = CNamount;
                                    oPayment.TaxDate = DateTime.Now;
                                    // The cash account is taken from the OUDG row whose Code
                                    // equals createUser. If that is empty, the first account in
                                    // OACT marked with U_PaymentMode 'Cash' is used.
                                    if (oCompany.DbServerType == BoDataServerTypes.dst_HANADB)
                                        cashAccount = SingleQuery(@"SELECT  ""CashAcct"" FROM OUDG T0 WHERE T0.""Code"" ='" + EscapeSqlLiteral(model.createUser) + "' ");
                                    else
                                        cashAccount = SingleQuery(@"SELECT  ""CashAcct"" FROM OUDG T0 WHERE T0.""Code"" ='" + EscapeSqlLiteral(model.createUser) + "' ");

                                    if (string.IsNullOrEmpty(cashAccount))
                                        cashAccount = SingleQuery(@"SELECT Top 1 ""AcctCode"" FROM OACT T0 WHERE T0.""U_PaymentMode"" <> '' and T0.""U_PaymentMode"" = 'Cash'");

                                    oPayment.CashAccount = cashAccount;

                                    string paymentMode = string.Empty;
                                    // Only the cash branch records the pay mode in U_PayMode.
                                    paymentMode = model.Paymode ?? "";
                                    if (paymentMode.ToString()!="")
                                    {
                                        oPayment.UserFields.Fields.Item("U_PayMode").Value = paymentMode;
                                    }
                                
                                }

                                else
                                {
                                    // BankTransferDate must be eight digits in year, month, day
                                    // order. A missing or malformed value throws into the outer
                                    // catch, after the invoice and credit note have already been
                                    // added.
                                    DateTime bankTransferDate = DateTime.ParseExact(model.BankTransferDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                                    oPayment.TransferDate = bankTransferDate;

                                    oPayment.TransferSum = CNamount;
                                    string bankAccount = string.Empty;
                                    // The transfer account comes from the first row of the second
                                    // table in the shared dataset field, which must already hold
                                    // at least two tables. When that table has no rows,
                                    // TransferAccount is left unset.
                                    if (dataset.Tables[1].Rows.Count > 0)
                                    {
                                        bankAccount = dataset.Tables[1].Rows[0]["AcctCode"].ToString();
                                    }
                                    if (bankAccount != string.Empty)
                                    {
                                        oPayment.TransferAccount = bankAccount;
                                    }
                                }

                                int NCRst = -1;
                                // A rejected payment leaves the invoice and credit note in place
                                // and only extends the status text. The response still reports
                                // success.
                                NCRst = oPayment.Add();
                                if (NCRst != 0)
                                {
                                    var oper = oCompany.GetLastErrorDescription().ToString();
                                    invoice = invoice + " and Payment Posting Failed due to " + oper;

                                    model.Image = "";
                                    model.Signature = "";
                                    ErrorLog.WriteLog("The Error is : " + invoice.ToString()
                                              + System.Environment.NewLine
                                              + "RequestData : " + (model == null ? null : model.ToString()));
                                }
                                else
                                {
                                    // The receipt's key is converted to its document number for
                                    // the response.
                                    string CNRefe = oCompany.GetNewObjectKey().ToString();
                                    Query = @"Select ""DocNum"" from ORCT where ""DocEntry"" = '" + CNRefe + "'";
                                    Query = Query.Replace("@", "\"");
                                    Recordset rs = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                                    rs.DoQuery(Query);
                                    string CNRef = Convert.ToString(rs.Fields.Item(0).Value);
                                    oinvoicereceipt.ReceiptNo = CNRef;
                                }


                            }


                            // Mail is attempted only when SendMail is "Yes" and an invoice number
                            // exists. Failures inside the sending block are reported in
                            // MailStatus; errors while building the report fall to the outer
                            // catch.
                            if (model.SendMail == "Yes")
                            {
                                DownloadPDF download = new DownloadPDF();

                                if (!string.IsNullOrEmpty(retvalinv))
                                {
                                    // The invoice PDF comes from a Crystal report at a configured
                                    // path. The database login uses the fifth and sixth
                                    // semicolon-separated parts of the SAPConnect setting, so that
                                    // setting needs at least six parts.
                                    string crpath = ConfigurationSettings.AppSettings.Get("CrystalReportPathEmail");
                                    string sapconnect = ConfigurationSettings.AppSettings.Get("SAPConnect");
                                    string[] SAPConnect = sapconnect.Split(';');
                                    string user = SAPConnect[4];
                                    string pwd = SAPConnect[5];
                                    CrystalDecisions.CrystalReports.Engine.ReportDocument rd = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                                    rd.Load(crpath);
                                    rd.SetDatabaseLogon(user, pwd);
                                    string invDoc = retvalinv;
                                    string invDocEntry = SingleQuery(@"SELECT ""DocEntry"" FROM OINV WHERE ""DocNum"" = '" + invDoc + "'");

                                    string invCustomerEmail = SingleQuery(@"SELECT C.""E_Mail"" AS ""CustomerEmail"" FROM OINV I JOIN OCRD C ON I.""CardCode"" = C.""CardCode"" WHERE I.""DocNum"" = '" + invDoc + "'");


                                    // The export folder setting is used as a prefix without a
                                    // separator, so it must end with one. The folder is created if
                                    // missing.
                                    string crExportPath = ConfigurationSettings.AppSettings.Get("CrystalReportExportPath");

                                    string MailPDF = ConfigurationSettings.AppSettings.Get("pdfURL");

                                    // The report parameter DocKey@ takes the invoice DocEntry,
                                    // looked up again from the document number.
                                    rd.SetParameterValue("DocKey@", invDocEntry);

                                    string folderpath = crExportPath;
                                    if (!System.IO.Directory.Exists(folderpath))
                                    {
                                        System.IO.Directory.CreateDirectory(folderpath);
                                    }
                                    string filename = "MailInvoiceNo_" + invDoc + ".pdf";
                                    string pdfFilePath = folderpath + filename;
                                    rd.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, folderpath + "MailInvoiceNo_" + invDoc + ".pdf");
                                    rd.Close();
                                    rd.Dispose();
                                    // PdfURL is the pdfURL setting followed by the same
                                    // MailInvoiceNo_ file name used for the export.
                                    download.PdfURL = MailPDF + "MailInvoiceNo_" + invDoc + ".pdf";


                                    //-------------Email Part----------------------//
                                    Query = "SELECT IFNULL(@U_MailID@, '') AS @MailID@, IFNULL(@U_MailPwd@, '') AS @MailPwd@, IFNULL(@U_Server@, '') AS @Server@,IFNULL(@U_UPort@, '') AS @Port@ FROM OADM";
                                    Query = Query.Replace("@", "\"");

                                    sqlrecod.DoQuery(Query);
                                    // Sender address, password, SMTP server and port come from
                                    // user-defined fields on OADM. Each is read as an empty string
                                    // when null.
                                    string fromEmail = Convert.ToString(sqlrecod.Fields.Item("MailID").Value);
                                    string fromPassword = Convert.ToString(sqlrecod.Fields.Item("MailPwd").Value);
                                    string strsmtpkey = Convert.ToString(sqlrecod.Fields.Item("Server").Value);
                                    int port;
                                    // A non-numeric or empty port leaves port at 0 after TryParse.
                                    int.TryParse(Convert.ToString(sqlrecod.Fields.Item("Port").Value), out port);
                                    string toEmail = invCustomerEmail;



                                    try
                                    {
                                        // A message is sent only when both the customer's e-mail
                                        // from OCRD and the sender address are present. Subject
                                        // and body are empty, so the PDF is the only content.
                                        if (!string.IsNullOrEmpty(toEmail) && !string.IsNullOrEmpty(fromEmail))
                                        {
                                            MailAddress to = new MailAddress(toEmail);
                                            MailAddress from = new MailAddress(fromEmail);

                                            MailMessage message = new MailMessage();

                                            message.From = from;
                                            message.To.Add(to);

                                            message.Subject = "";
                                            message.Body = "";
                                            message.Attachments.Add(new Attachment(pdfFilePath));
                                            SmtpClient smtp = new SmtpClient(strsmtpkey, port);
                                            smtp.Credentials = new NetworkCredential(fromEmail, fromPassword);

                                            // SSL is always switched on, so the configured server
                                            // and port must accept an encrypted connection.
                                            smtp.EnableSsl = true;
                                            smtp.Send(message);
                                            oinvoicereceipt.MailStatus = "Email sent successfully";
                                        }
                                        else
                                        {
                                            // This branch disconnects early. The Disconnect before
                                            // the final return then finds the company not
                                            // connected and does nothing.
                                            if (oCompany.Connected)
                                            {
                                                oCompany.Disconnect();
                                            }

                                            if (string.IsNullOrEmpty(toEmail))
                                            {
                                                oinvoicereceipt.MailStatus = "Failed to send email: Customer Email is not provided";
                                            }
                                            else if (string.IsNullOrEmpty(fromEmail))
                                            {
                                                oinvoicereceipt.MailStatus = "Failed to send email: Sender Email is not provided";
                                            }
                                        }
                                    }


                                    catch (FormatException ex)
                                    {
                                        // MailAddress throws FormatException for a malformed
                                        // address. That case is reported in MailStatus without
                                        // being logged.
                                        oinvoicereceipt.MailStatus = "Failed to send email: Invalid email address. Error: " + ex.Message;
                                    }
                                    catch (Exception ex)
                                    {
                                        // Any other mail failure, such as an SMTP error, is
                                        // reported and logged. The invoice result is not affected.
                                        oinvoicereceipt.MailStatus = "Failed to send email: " + ex.Message;

                                        model.Image = "";
                                        model.Signature = "";
                                        ErrorLog.WriteLog("The Error is : " + ex.Message.ToString()
                                                  + System.Environment.NewLine
                                                  + "RequestData : " + (model == null ? null : model.ToString()));
                                    }
                                }
                            }



                            //----------Email Part Ends---------------//
                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }
                            _responseModel.ResponseData = oinvoicereceipt;
                            // Status 1 is returned even if the credit note, payment or mail
                            // failed. Those outcomes appear only in StatusMessage and the receipt
                            // fields.
                            _responseModel.StatusCode = 1;
                            _responseModel.StatusMessage = invoice + " Created Successfully";
                            return _responseModel;

                        }
                    }

                    else
                    {
                        if (oCompany.Connected)
                        {
                            oCompany.Disconnect();
                        }
                        // Duplicate request: nothing is posted, and the caller gets status 2 with
                        // this message.
                        oinvoicereceipt.Error = "Invoice : Based on CurrentDateTime this entry already exist for this user";
                        _responseModel.ResponseData = oinvoicereceipt;
                        _responseModel.StatusCode = 2;
                        _responseModel.StatusMessage = "Failed";
                        return _responseModel;

                    }

                }
                catch (Exception ex)
                {
                    // Any exception after connecting ends here, including one thrown after the
                    // invoice or credit note was added. A status 2 response therefore does not by
                    // itself mean nothing was posted.
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    // The full exception text, stack trace included, is returned in Error.
                    oinvoicereceipt.Error = ex.ToString();
                    _responseModel.ResponseData = oinvoicereceipt;
                    model.Image = "";
                    model.Signature = "";
                    ErrorLog.WriteLog("The Error is : " + oinvoicereceipt.ToString()
                                    + System.Environment.NewLine
                                    + "RequestData : " + (model == null ? null : model.ToString()));
                    _responseModel.StatusCode = 2;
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
                // The connection failed. The text returned by DIAPIConnectCompay is passed back as
                // the error.
                oinvoicereceipt.Error = Result.ToString();
                _responseModel.ResponseData = oinvoicereceipt;
                model.Image = "";
                model.Signature = "";
                ErrorLog.WriteLog("The Error is : " + oinvoicereceipt.ToString()
                                  + System.Environment.NewLine
                                  + "RequestData : " + (model == null ? null : model.ToString()));
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
            // Reached only when the customer, date and invoice-number test fails. _responseModel
            // is then returned without being updated by this call.
            return _responseModel;
        }
    }
}
