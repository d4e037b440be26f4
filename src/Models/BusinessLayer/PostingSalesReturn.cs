/*
 * Posts a sales return request into SAP Business One through the DI API and answers with the
 * shared _responseModel field: status 1 on success, status 2 with an Error text on failure. Every
 * call first needs a DI connection. The request is then written out twice as JSON for tracing
 * before any business object is touched. An empty SR number creates a credit note, with optional
 * signature and image attachments and batch quantities drawn from the fullest batches first; an SR
 * number with status O updates an existing return, and status C is refused.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.LogTracker;
using Newtonsoft.Json;
using SAPbobsCOM;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        #region PostingSalesReturn

        /// <summary>
        /// Chooses the work from SRNumber and status alone. Every exit writes its outcome into
        /// _responseModel, which lives on the shared BusinessLogic instance, so the same object is
        /// returned and overwritten by each call.
        /// </summary>
        internal ResponseModel PostingSalesReturn(PostingSalesReturnHeader model)
        {
            // DIAPIConnectCompay returns a message rather than a flag. Only this exact text counts
            // as a live oCompany connection; any other text is returned as the Error by the final
            // else.
            string DICompanyConnection = DIAPIConnectCompay();
            int result;
            // response collects DocNum or Error for the answer. The success paths, the outer catch
            // and the connection-failure path all use it.
            InvoiceReturn response = new InvoiceReturn();
            if (DICompanyConnection == "Company Connected Successfully")
            {
                try
                {
                    string filepathkey;
                    string filepath;
                    filepathkey = "FilePath";
                    // FilePath from the app settings is used as a bare prefix, so the file name
                    // below is appended straight to it and needs no separator of its own.
                    filepath = ConfigurationSettings.AppSettings.Get(filepathkey);
                    StreamWriter swSyncAPi = null;

                    // First trace copy: the compact JSON of the request is appended to a text file
                    // named SalesReturn plus a second-resolution timestamp. Any failure here is
                    // caught and ignored, and posting goes on.
                    try
                    {
                        var str = JsonConvert.SerializeObject(model);
                        filepath = filepath + "SalesReturn" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        swSyncAPi = System.IO.File.AppendText(filepath);
                        swSyncAPi.WriteLine(str.ToString());
                        swSyncAPi.Close();
                    }
                    catch (Exception ex)
                    {

                    }
                    // Second trace copy: the indented JSON goes into a JSON folder beside the
                    // application, which is created on first use. A write failure here is not
                    // caught locally and ends in the outer catch, so no document is posted.
                    var json = JsonConvert.SerializeObject(model, Formatting.Indented);
                    if (json != "")
                    {
                        var folderPath = AppDomain.CurrentDomain.BaseDirectory + "\\";
                        folderPath += @"JSON\";

                        if (!Directory.Exists(folderPath))
                        {
                            Directory.CreateDirectory(folderPath);
                        }

                        // The customer code is passed through FileNamePart, so a code such as A/B
                        // gives a name beginning Doc_Add_PostingSaleReturn_A_B_ followed by the
                        // date and time.
                        var jsonFileName = string.Format("Doc_Add_PostingSaleReturn_{0}_{1:yyyyMMdd_HHmmss}.json", FileNamePart(model.customerCode), DateTime.Now);
                        var filePath = folderPath + jsonFileName;

                        using (var tw = new StreamWriter(filePath))
                        {
                            tw.Write(json);
                        }
                    }

                    // ItemCode and Quantity are reused for each document line in the loops below.
                    // When VerifyStatus is Y, a goods issue follows the credit note.
                    string ItemCode = "";
                    double Quantity = 0.00;
                    string Indicator = "";
                    string Cardcode = model.customerCode;
                    string date = model.SRDate;
                    string SRNumber = model.SRNumber;
                    string status = model.status;
                    string VerifyStatus = "N";

                    SAPbobsCOM.Recordset oRecordSet = ((SAPbobsCOM.Recordset)(oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset)));

                    // An empty SRNumber means create. The create path also needs a non-empty
                    // customer code and date; when either is empty, control skips every branch and
                    // ends in the generic failure at the bottom.
                    if (SRNumber == string.Empty)
                    {
                        if (Cardcode != "" && date != "")
                        {

                            SAPbobsCOM.Documents oOrder = null;

                            // The new document is a credit note (oCreditNotes, table ORIN), which
                            // is why its DocNum is later read from ORIN, while the update path
                            // works on Returns in ORDN.
                            oOrder = ((SAPbobsCOM.Documents)(oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oCreditNotes)));

                            // date must be eight digits in year, month, day order. Any other form
                            // makes ParseExact throw a FormatException, which the outer catch
                            // turns into a status 2 answer. The same value becomes both the
                            // posting date and the due date.
                            DateTime dateSet = DateTime.ParseExact(date, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                            oOrder.DocDate = Convert.ToDateTime(dateSet);
                            oOrder.DocDueDate = Convert.ToDateTime(dateSet);
                            oOrder.CardCode = model.customerCode;
                            oOrder.NumAtCard = model.CustomerReference;
                            oOrder.Comments = model.remark;

                            // Runs only when a creator name is given. The query returns one row
                            // per employee whose firstName equals that name. Column 0 is the NNM1
                            // numbering series whose U_UserCode matches the Fax field of the user
                            // with that USER_CODE, limited to object code 14, not for cancellation
                            // and not locked. Column 1 is the employee's sales person, or 0 when
                            // it is null.
                            if (model.createUser != string.Empty)
                            {
                                String Series = String.Empty;
                                String salesPersonCode = String.Empty;
                                string createUser = "SELECT (Select T0.\"Series\" from NNM1 T0 LEFT JOIN OUSR T1 ON T1.\"Fax\" = T0.\"U_UserCode\" Where T1.\"USER_CODE\" = '{0}' and T0.\"IsForCncl\" = 'N' and T0.\"ObjectCode\" = '14' and T0.\"Locked\" = 'N') as Series, IFNULL(T0.\"salesPrson\",0) as salesPrson FROM OHEM T0 WHERE T0.\"firstName\" = '{0}'";
                                createUser = string.Format(createUser, EscapeSql(model.createUser));
                                oRecordSet.DoQuery(createUser);

                                // Only the first row is used. An empty series keeps the document's
                                // default numbering, and a sales person of 0 leaves the default in
                                // place. A value that is not numeric makes Convert.ToInt32 throw,
                                // and the outer catch handles it.
                                if (oRecordSet.RecordCount > 0)
                                {
                                    oRecordSet.MoveFirst();
                                    salesPersonCode = Convert.ToString(oRecordSet.Fields.Item(1).Value.ToString());
                                    Series = Convert.ToString(oRecordSet.Fields.Item(0).Value.ToString());

                                    if (Series != string.Empty)
                                    {
                                        oOrder.Series = Convert.ToInt32(Series);
                                    }

                                    if (Convert.ToInt32(salesPersonCode) != 0)
                                    {
                                        oOrder.SalesPersonCode = Convert.ToInt32(salesPersonCode);
                                    }
                                }
                                else
                                {
                                    oRecordSet.DoQuery("SELECT TOP 1 T0.\"salesPrson\" FROM OHEM T0 WHERE T0.\"firstName\" = '" + EscapeSql(model.createUser) + "'");

                                    if (oRecordSet.RecordCount > 0)
                                    {
                                        oRecordSet.MoveFirst();
                                        oOrder.SalesPersonCode = Convert.ToInt32(oRecordSet.Fields.Item(0).Value);
                                    }
                                }
                            }

                            // Signature is expected as base64 image data. Image.FromStream only
                            // checks that the bytes decode as an image; the original bytes are
                            // written unchanged to the OADP attachment folder under a timestamped
                            // .Bmp name. A null value, bad base64 or non-image data clears the
                            // path, so no attachment line is added, and this case is not logged.
                            string fileImage = model.Signature;
                            string imgPathSignature = string.Empty;
                            if (fileImage != string.Empty)
                            {
                                try
                                {
                                    byte[] b = Convert.FromBase64String(fileImage);

                                    using (var ms = new MemoryStream(b))
                                    {
                                        using (Image img = Image.FromStream(ms))
                                        {
                                            var sapProductImagePath = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                            imgPathSignature = sapProductImagePath + "Signature" + "_" + "SalesReturn" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                            File.WriteAllBytes(imgPathSignature, b);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    imgPathSignature = "";
                                }
                            }

                            // The same steps are done for the photo. The Image prefix keeps its
                            // file apart from the signature written in the same second. Failures
                            // here are written to the error log.
                            string fileImageJPG = model.Image;
                            string imgPathImage = string.Empty;

                            if (fileImageJPG != string.Empty)
                            {
                                try
                                {
                                    byte[] bJPG = Convert.FromBase64String(fileImageJPG);

                                    using (var ms = new MemoryStream(bJPG))
                                    {
                                        using (Image img = Image.FromStream(ms))
                                        {
                                            var sapProductImagePath = SingleQuery("Select IFNULL(\"AttachPath\",'') as \"AttachPath\" from OADP");
                                            imgPathImage = sapProductImagePath + "Image" + "_" + "SalesReturn" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".Bmp";
                                            File.WriteAllBytes(imgPathImage, bJPG);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ErrorLog.WriteLog("PostingSalesReturn : Image error : " + ex.ToString());
                                    imgPathImage = "";
                                }
                            }

                            // Each saved file becomes one attachment line with the name without
                            // extension, the extension without its dot (Substring(1) turns .Bmp
                            // into Bmp), and the folder as source path.
                            SAPbobsCOM.Attachments2 atts = oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oAttachments2) as SAPbobsCOM.Attachments2;

                            if (imgPathSignature != "")
                            {
                                atts.Lines.Add();
                                atts.Lines.FileName = Path.GetFileNameWithoutExtension(imgPathSignature);
                                atts.Lines.FileExtension = Path.GetExtension(imgPathSignature).Substring(1);
                                atts.Lines.SourcePath = Path.GetDirectoryName(imgPathSignature);
                            }

                            if (imgPathImage != "")
                            {
                                atts.Lines.Add();
                                atts.Lines.FileName = Path.GetFileNameWithoutExtension(imgPathImage);
                                atts.Lines.FileExtension = Path.GetExtension(imgPathImage).Substring(1);
                                atts.Lines.SourcePath = Path.GetDirectoryName(imgPathImage);
                            }

                            // The attachment entry is added before the credit note, and its new
                            // key links the two through AttachmentEntry. If atts.Add returns
                            // nonzero, AttachmentEntry stays unset and the credit note is still
                            // posted.
                            int attAbsEntry = -1;
                            if (atts.Add() == 0)
                            {
                                attAbsEntry = int.Parse(oCompany.GetNewObjectKey());
                                oOrder.AttachmentEntry = attAbsEntry;
                            }
                            else
                            {
                                var InvLastErrorDesc = oCompany.GetLastErrorDescription().ToString();
                            }

                            // Each product may carry several return reasons, and each reason
                            // becomes its own document line with that reason's quantity. Price,
                            // discount, tax, unit and location come from the product. Two reasons
                            // of 3 and 2 for one product give two lines, of 3 and 2.
                            foreach (PostingSalesReturnDetails branch in model.PostingSalesReturnDetails)
                            {
                                // U_ReturnQty is written once per product, onto the current line,
                                // which is the line that the product's first reason fills. Lines
                                // opened by Lines.Add for later reasons of the same product do not
                                // get this value.
                                oOrder.Lines.UserFields.Fields.Item("U_ReturnQty").Value = branch.returnQty;
                                foreach (ReturnDetails salesReson in branch.ReturnDetails)
                                {
                                    ItemCode = branch.productCode.ToString();
                                    Quantity = System.Convert.ToDouble(salesReson.ReturnQty);

                                    oOrder.Lines.ItemCode = ItemCode;
                                    oOrder.Lines.Quantity = Quantity;

                                    if (model.taxType == "I")
                                    {
                                        oOrder.Lines.UnitPrice = 0;
                                        oOrder.Lines.PriceAfterVAT = System.Convert.ToDouble(branch.price);
                                    }
                                    else
                                    {
                                        oOrder.Lines.UnitPrice = System.Convert.ToDouble(branch.price);
                                    }

                                    bool IsBatchAllocate = false;
                                    // A line with the reason Damaged/Expired goes to the fixed
                                    // warehouse DM; every other reason returns into the product's
                                    // location code. The batch search below still looks in the
                                    // product's location in both cases.
                                    if (salesReson.ReturnReason == "Damaged/Expired")
                                    {
                                        oOrder.Lines.WarehouseCode = "DM";
                                        IsBatchAllocate = true;
                                    }
                                    else
                                    {
                                        oOrder.Lines.WarehouseCode = branch.locationCode.ToString();
                                        IsBatchAllocate = false;
                                    }

                                    oOrder.Lines.DiscountPercent = System.Convert.ToDouble(branch.itemDiscount);
                                    oOrder.Lines.TaxCode = branch.taxCode.ToString();

                                    // The unit code is looked up in OUOM. An empty result becomes
                                    // -1 before it is converted to the UoMEntry.
                                    string uomAbsEntry = SingleQuery("Select \"UomEntry\" from OUOM where \"UomCode\" = '" + EscapeSql(branch.uomCode.ToString()) + "'");

                                    if (uomAbsEntry == "")
                                    {
                                        uomAbsEntry = "-1";
                                    }

                                    oOrder.Lines.UoMEntry = Convert.ToInt32(uomAbsEntry);

                                    string locationCode = branch.locationCode.ToString().Trim();
                                    string uomCode = branch.uomCode.ToString();

                                    // Builds a query over OBTQ that lists each batch of this item
                                    // in the line's warehouse, with its batch name from OBTN, its
                                    // free quantity (Quantity minus CommitQty) and PcsPerCarton
                                    // from the item's unit group (UGP1 BaseQty). It keeps only
                                    // batches whose free quantity, divided by the base quantity of
                                    // the line's unit, is above zero. Rows are sorted by AvlQty
                                    // with the largest first, so the loop below draws from the
                                    // fullest batch.
                                    string getQtyBatchQuery = "";

                                    // For INNER CTN, the carton size comes from the INNER CTN unit
                                    // of the item's group, and this variant returns no SysNumber
                                    // column.
                                    if (uomCode == "INNER CTN")
                                    {
                                        getQtyBatchQuery = " With CTE as (Select (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM  where @ItemCode@ = '" + EscapeSql(ItemCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where  @UomCode@ = 'INNER CTN')) as @PcsPerCarton@, " +
                                                            "(select @DistNumber@ from OBTN where @SysNumber@ = q.@SysNumber@ and @ItemCode@ = q.@ItemCode@ and @WhsCode@ = q.@WhsCode@) @BatchNum@,  (IFNULL(q.@Quantity@, 0) - IFNULL(q.@CommitQty@, 0))  AS @AvlQty@, " +
                                                            " 'N' as @AlreadySelected@ from OBTQ q where @ItemCode@ = '" + EscapeSql(ItemCode.Trim()) + "' and @WhsCode@ = '{0}' " +
                                                            "and(IFNULL(q.@Quantity@, 0) - IFNULL(q.@CommitQty@, 0)) / (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSql(ItemCode.Trim()) + "') " +
                                                            "and @UomEntry@ = (Select @UomEntry@ from OUOM Where @UomCode@ = '" + EscapeSql(branch.uomCode.Trim()) + "')) > 0) Select @PcsPerCarton@, " +
                                                            " CASE WHEN 'INNER CTN' = '" + EscapeSql(ItemCode.Trim()) + "' THEN @AvlQty@ " +
                                                            " ELSE @AvlQty@ / @PcsPerCarton@ END as @AvlQty@, @BatchNum@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC";
                                    }
                                    else if (uomCode == "CTN")
                                    {
                                        // For CTN, the CASE compares the literal CTN with the
                                        // line's unit code. When they match, AvlQty is the free
                                        // quantity as stored; the quantity sent per batch below is
                                        // then multiplied by PcsPerCarton.
                                        getQtyBatchQuery = " With CTE as (Select (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSql(ItemCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where @UomCode@ = 'CTN')) as @PcsPerCarton@, " +
                                                            "(select @DistNumber@ from OBTN where @SysNumber@=q.@SysNumber@  and @ItemCode@=q.@ItemCode@ and @WhsCode@=q.@WhsCode@) @BatchNum@, " +
                                                            "(IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) AS @AvlQty@,  'N' " +
                                                            "as @AlreadySelected@, q.@SysNumber@ from OBTQ q where @ItemCode@ = '" + EscapeSql(ItemCode.Trim()) + "' and @WhsCode@='{0}' and (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) / (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSql(ItemCode.Trim()) + "') and @UomEntry@ = (Select " +
                                                            " @UomEntry@ from OUOM Where @UomCode@ = '" + EscapeSql(branch.uomCode.Trim()) + "')) > 0) Select @PcsPerCarton@, " +
                                                            " CASE WHEN 'CTN' = '" + EscapeSql(branch.uomCode.ToString()) + "' THEN @AvlQty@ " +
                                                            " ELSE @AvlQty@ / @PcsPerCarton@ END as @AvlQty@, @BatchNum@, @SysNumber@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC";
                                    }
                                    else
                                    {
                                        // Any other unit takes PcsPerCarton from the item's CTN
                                        // unit. AvlQty stays as stored when the unit code is PCS
                                        // and is divided by PcsPerCarton otherwise. For example,
                                        // 48 free pieces with 12 per carton give 48 for PCS and 4
                                        // for any other unit.
                                        getQtyBatchQuery = " With CTE as (Select (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSql(ItemCode.Trim()) + "') and @UomEntry@ = (Select @UomEntry@ from OUOM Where @UomCode@ = 'CTN')) as @PcsPerCarton@, " +
                                                            "(select @DistNumber@ from OBTN where @SysNumber@=q.@SysNumber@  and @ItemCode@=q.@ItemCode@ and @WhsCode@=q.@WhsCode@) @BatchNum@, " +
                                                            "(IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) AS @AvlQty@,  'N' " +
                                                            "as @AlreadySelected@, q.@SysNumber@ from OBTQ q where @ItemCode@ = '" + EscapeSql(ItemCode.Trim()) + "' and @WhsCode@='{0}' and (IFNULL(q.@Quantity@,0)-IFNULL(q.@CommitQty@,0)) / (Select @BaseQty@ from UGP1 where @UgpEntry@ = (select @UgpEntry@ from OITM where @ItemCode@ = '" + EscapeSql(ItemCode.Trim()) + "') and @UomEntry@ = (Select " +
                                                            " @UomEntry@ from OUOM Where @UomCode@ = '" + EscapeSql(branch.uomCode.Trim()) + "')) > 0) Select @PcsPerCarton@, " +
                                                            " CASE WHEN 'PCS' = '" + EscapeSql(branch.uomCode.ToString()) + "' THEN @AvlQty@ " +
                                                            " ELSE @AvlQty@ / @PcsPerCarton@ END as @AvlQty@, @BatchNum@, @SysNumber@ from CTE Order by CAST(@AvlQty@ AS NUMERIC) DESC";
                                    }

                                    // The query text uses @ in place of the double quotes around
                                    // identifiers. Doing this swap before string.Format fills the
                                    // single {0} placeholder keeps any @ inside the inserted
                                    // warehouse code unchanged.
                                    getQtyBatchQuery = getQtyBatchQuery.Replace("@", "\"");
                                    getQtyBatchQuery = string.Format(getQtyBatchQuery, EscapeSql(locationCode.Trim()));
                                    ErrorLog.WriteLog("PostingSalesReturn Qty Batch Query : " + getQtyBatchQuery);
                                    SAPbobsCOM.Recordset getBatchNumber = ((SAPbobsCOM.Recordset)(oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset)));
                                    getBatchNumber.DoQuery(getQtyBatchQuery);

                                    // Greedy allocation: newReturnQty is what still has to be
                                    // placed. Each batch row, fullest first, takes all that
                                    // remains when it fits, or otherwise its whole AvlQty, and the
                                    // shortfall carries on to the next row. For example, returning
                                    // 10 against batches with 6 and 5 free takes 6 from the first,
                                    // leaving 4, then 4 from the second, and the loop stops.
                                    string newBatNumber = string.Empty;
                                    double newAvlQty = 0.00;
                                    double newReturnQty = 0.00;
                                    double newPcsPerCarton = 0.00;
                                    int i = 0;

                                    newReturnQty = Quantity;
                                    if (getBatchNumber.RecordCount > 0)
                                    {
                                        getBatchNumber.MoveFirst();
                                        for (i = 0; i < getBatchNumber.RecordCount; i++)
                                        {
                                            newBatNumber = Convert.ToString(getBatchNumber.Fields.Item("BatchNum").Value);
                                            newAvlQty = Convert.ToDouble(getBatchNumber.Fields.Item("AvlQty").Value);
                                            newPcsPerCarton = Convert.ToDouble(getBatchNumber.Fields.Item("PcsPerCarton").Value);

                                            if (newReturnQty <= newAvlQty)
                                            {
                                                oOrder.Lines.BatchNumbers.BatchNumber = newBatNumber;
                                                // A CTN line's batch quantity is converted to pieces
                                                // with PcsPerCarton, so 2 cartons of 12 are sent as
                                                // 24. Every other unit sends the quantity unchanged.
                                                if (branch.uomCode.ToString() != "CTN")
                                                {
                                                    oOrder.Lines.BatchNumbers.Quantity = newReturnQty;
                                                }
                                                else
                                                {
                                                    oOrder.Lines.BatchNumbers.Quantity = newReturnQty * newPcsPerCarton;
                                                }
                                                // BatchNumbers.Add opens a fresh batch row, so the
                                                // next assignment fills a new row instead of
                                                // overwriting this one.
                                                oOrder.Lines.BatchNumbers.Add();
                                                newReturnQty = 0.00;

                                            }
                                            else
                                            {
                                                oOrder.Lines.BatchNumbers.BatchNumber = newBatNumber;
                                                if (branch.uomCode.ToString() != "CTN")
                                                {
                                                    oOrder.Lines.BatchNumbers.Quantity = newAvlQty;
                                                }
                                                else
                                                {
                                                    oOrder.Lines.BatchNumbers.Quantity = newAvlQty * newPcsPerCarton;
                                                }
                                                oOrder.Lines.BatchNumbers.Add();
                                                // The whole batch went into this line, so only the
                                                // shortfall, the remaining quantity minus AvlQty,
                                                // moves on to the next row.
                                                newReturnQty = newReturnQty - newAvlQty;
                                            }

                                            // The loop stops as soon as everything is placed.
                                            // Otherwise MoveNext steps to the next batch, and the
                                            // loop ends after RecordCount rows.
                                            if (newReturnQty <= 0.00)
                                            {
                                                break;
                                            }

                                            getBatchNumber.MoveNext();
                                        }
                                    }

                                    // Runs when the warehouse stock did not cover the return or no
                                    // batch row qualified. The rest goes to one fallback batch:
                                    // the first OBTN batch of the item, with no warehouse filter
                                    // and no ordering, together with the unit's base quantity (the
                                    // CTN base quantity for INNER CTN). The two CTEs are
                                    // cross-joined, so if either one is empty no row comes back
                                    // and the remaining quantity gets no batch.
                                    if (newReturnQty > 0.00)
                                    {
                                        string getDefaultBatch = "";

                                        if (branch.uomCode.ToString() == "INNER CTN")
                                        {
                                            getDefaultBatch = "WITH PcsPerCarton AS ( SELECT @BaseQty@ AS @PcsPerCarton@ FROM UGP1 WHERE @UgpEntry@ = (SELECT @UgpEntry@ FROM OITM WHERE @ItemCode@ = '" + EscapeSql(ItemCode) + "') AND @UomEntry@ = (SELECT @UomEntry@ FROM OUOM WHERE @UomCode@ = 'CTN') ),BatchNum AS(SELECT TOP 1 @DistNumber@ as @BatchNum@ FROM OBTN WHERE @ItemCode@ = '" + EscapeSql(ItemCode) + "')SELECT PcsPerCarton.@PcsPerCarton@, BatchNum.@BatchNum@ FROM PcsPerCarton, BatchNum; ";
                                        }
                                        else
                                        {
                                            getDefaultBatch = "WITH PcsPerCarton AS ( SELECT @BaseQty@ AS @PcsPerCarton@ FROM UGP1 WHERE @UgpEntry@ = (SELECT @UgpEntry@ FROM OITM WHERE @ItemCode@ = '" + EscapeSql(ItemCode) + "') AND @UomEntry@ = (SELECT @UomEntry@ FROM OUOM WHERE @UomCode@ = '" + EscapeSql(branch.uomCode) + "') ),BatchNum AS(SELECT TOP 1 @DistNumber@ as @BatchNum@ FROM OBTN WHERE @ItemCode@ = '" + EscapeSql(ItemCode) + "')SELECT PcsPerCarton.@PcsPerCarton@, BatchNum.@BatchNum@ FROM PcsPerCarton, BatchNum; ";
                                        }

                                        getDefaultBatch = getDefaultBatch.Replace("@", "\"");

                                        SAPbobsCOM.Recordset getBatch = ((SAPbobsCOM.Recordset)(oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset)));
                                        getBatch.DoQuery(getDefaultBatch);
                                        double pcsPerCatron = 0.00;
                                        if (getBatch.RecordCount > 0)
                                        {
                                            getBatch.MoveFirst();
                                            newBatNumber = Convert.ToString(getBatch.Fields.Item("BatchNum").Value);
                                            oOrder.Lines.BatchNumbers.BatchNumber = newBatNumber;
                                            pcsPerCatron = Convert.ToDouble(getBatch.Fields.Item("PcsPerCarton").Value);
                                            // The same CTN rule as above applies: 3 remaining
                                            // cartons with 12 pieces each are sent as 36.
                                            if (branch.uomCode.ToString() != "CTN")
                                            {
                                                oOrder.Lines.BatchNumbers.Quantity = newReturnQty;
                                            }
                                            else
                                            {
                                                oOrder.Lines.BatchNumbers.Quantity = newReturnQty * pcsPerCatron;
                                            }
                                            oOrder.Lines.BatchNumbers.Add();

                                        }
                                        getBatch = null;
                                    }

                                    // Closes this reason's line and opens the next document line,
                                    // which the next reason or product fills.
                                    oOrder.Lines.Add();
                                }
                            }

                            // The credit note, and the goods issue when it runs, are posted in one
                            // DI transaction, which is started only if none is open yet.
                            if (!oCompany.InTransaction)
                            {
                                oCompany.StartTransaction();
                            }

                            // Add returns 0 on success; any other value is an error code whose
                            // text comes from GetLastErrorDescription. On failure the company is
                            // disconnected, double quotes in the message become spaces, and Image
                            // and Signature are blanked on the request before it is logged with
                            // status 2.
                            result = oOrder.Add();
                            if (result != 0)
                            {
                                InvoiceReturn model1 = new InvoiceReturn();
                                string InvLastErrorDesc = oCompany.GetLastErrorDescription().ToString();
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                model1.Error = "Sales Return :" + InvLastErrorDesc.ToString().Replace('"', ' ').Trim();
                                model.Image = "";
                                model.Signature = "";
                                ErrorLog.WriteLog("The Error is : " + InvLastErrorDesc.ToString() + "" + Environment.NewLine + "RequestData : " + model);
                                _responseModel.ResponseData = model1;
                                _responseModel.StatusCode = 2;
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;
                            }
                            else {
                                // GetNewObjectKey gives the DocEntry of the new credit note. The
                                // DocNum shown to the caller is read from ORIN by that key through
                                // SingleQueryOrZero, and status 1 is set before the optional goods
                                // issue.
                                string absEntry = oCompany.GetNewObjectKey().ToString();
                                var docnumquery = "Select \"DocNum\" from ORIN where \"DocEntry\"='"+ absEntry + "'";
                                string docnum = SingleQueryOrZero(docnumquery);
                                response.DocNum = docnum;

                                _responseModel.ResponseData = response;
                                _responseModel.StatusCode = 1;
                                _responseModel.StatusMessage = "Sales Return Created Successfully";

                                // When VerifyStatus is Y, a goods issue is posted for each product
                                // flagged DamageStock Y. Each becomes one line with the product's
                                // qty rather than the per-reason quantities, taken from warehouse
                                // DP, booked to account 510102, and carrying retailPrice in
                                // U_Price.
                                if (VerifyStatus == "Y")
                                {
                                    // Create Goods Issue
                                    SAPbobsCOM.Documents oOrderAdjust = ((SAPbobsCOM.Documents)(oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oInventoryGenExit)));

                                    oOrderAdjust.DocDate = DateTime.Now;

                                    foreach (PostingSalesReturnDetails branch in model.PostingSalesReturnDetails)
                                    {
                                        if (branch.DamageStock == "Y")
                                        {
                                            ItemCode = branch.productCode.ToString();
                                            Quantity = System.Convert.ToDouble(branch.qty);

                                            oOrderAdjust.Lines.ItemCode = ItemCode;
                                            oOrderAdjust.Lines.Quantity = Quantity;
                                            oOrderAdjust.Lines.UnitPrice = System.Convert.ToDouble(branch.price);

                                            oOrderAdjust.Lines.WarehouseCode = "DP";
                                            oOrderAdjust.Lines.DiscountPercent = System.Convert.ToDouble(branch.itemDiscount);
                                            oOrderAdjust.Lines.TaxCode = branch.taxCode.ToString();
                                            oOrderAdjust.Lines.UserFields.Fields.Item("U_Price").Value = branch.retailPrice;
                                            oOrderAdjust.Lines.AccountCode = "510102";

                                            oOrderAdjust.Lines.Add();
                                        }
                                    }

                                    int resultAdjust = -1;

                                    // On success, the goods issue key is written into the credit
                                    // note's U_GIssueNo field by a direct UPDATE through
                                    // SingleQueryOrZero, and the transaction is committed. The
                                    // commit check further down then finds no open transaction.
                                    resultAdjust = oOrderAdjust.Add();
                                    if (resultAdjust == 0)
                                    {
                                        string absentryAdj = oCompany.GetNewObjectKey().ToString();
                                        var updatequery = "UPDATE ORIN SET \"U_GIssueNo\" = '{0}' WHERE \"DocEntry\" = '{1}' ";
                                        updatequery = string.Format(updatequery, absentryAdj, absEntry);
                                        string updateAbsEntry = SingleQueryOrZero(updatequery);
                                        response.DocNum = docnum;

                                        if (oCompany.InTransaction)
                                        {
                                            oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                        }
                                    
                                    }
                                    else
                                    {
                                        // A failed goods issue replaces the success values already
                                        // in _responseModel with an error and status 2, and
                                        // returns from here.
                                        InvoiceReturn model2 = new InvoiceReturn();
                                        string InvLastErrorDesc = oCompany.GetLastErrorDescription().ToString();

                                        model2.Error = "Problem in Goods Issue :" + InvLastErrorDesc.ToString().Replace('"', ' ').Trim();
                                        ErrorLog.WriteLog("The Error is : " + InvLastErrorDesc.ToString() + "" + Environment.NewLine + "RequestData : " + model);
                                        _responseModel.ResponseData = model2;
                                        _responseModel.StatusCode = 2;
                                        _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                        return _responseModel;
                                    }
                                }

                                // Commits the open transaction that holds the credit note, then
                                // disconnects. The response already holds the DocNum and status 1.
                                if (oCompany.InTransaction)
                                {
                                    oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                }

                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }
                                
                                return _responseModel;
                            }
                        }
                    }
                        else if (SRNumber != string.Empty & status == "O")
                        {
                            SAPbobsCOM.Documents oOrder = null;
                            oOrder = ((SAPbobsCOM.Documents)(oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oReturns)));

                            // Reconnects the company first if the session is no longer connected.
                            if (!oCompany.Connected)
                            {
                                oCompany.Connect();
                            }

                            // The SR number is taken as a DocNum in ORDN and turned into its
                            // DocEntry. Text that is not numeric makes Convert.ToInt32 throw, and
                            // the outer catch handles it. If GetByKey finds no document, control
                            // falls to the generic failure at the bottom.
                            string docEntry = SingleQuery("Select \"DocEntry\" from ORDN where \"DocNum\" = '" + EscapeSql(SRNumber) + "' ");

                            if (oOrder.GetByKey(Convert.ToInt32(docEntry)))
                            {
                                // Only the due date and the remarks change. The due date uses the
                                // same eight-digit year, month, day format as the create path, and
                                // lines and customer stay as posted.
                                DateTime dueDate = DateTime.ParseExact(date, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                oOrder.DocDueDate = Convert.ToDateTime(dueDate);
                                oOrder.Comments = model.remark;

                                if (!oCompany.InTransaction)
                                {
                                    oCompany.StartTransaction();
                                }

                                result = oOrder.Update();
                                if (result != 0)
                                {

                                    InvoiceReturn model1 = new InvoiceReturn();
                                    string InvLastErrorDesc = oCompany.GetLastErrorDescription().ToString();
                                    if (oCompany.Connected)
                                    {
                                        oCompany.Disconnect();
                                    }
                                    model1.Error = "Update Sales Return :" + InvLastErrorDesc.ToString().Replace('"', ' ').Trim();
                                    ErrorLog.WriteLog("The Error is : " + InvLastErrorDesc.ToString() + "" + Environment.NewLine + "RequestData : " + model);
                                    _responseModel.ResponseData = model1;
                                    _responseModel.StatusCode = 2;
                                    
                                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                    return _responseModel;
                                }

                                // DocNum in the answer is the SR number sent in; it is not read
                                // back from the database.
                                response.DocNum = SRNumber;
                                if (oCompany.InTransaction)
                                {
                                    oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                }
                                if (oCompany.Connected)
                                {
                                    oCompany.Disconnect();
                                }

                                _responseModel.ResponseData = response;
                                _responseModel.StatusCode = 1;
                                _responseModel.StatusMessage = "Sales Return Updated Successfully";
                                return _responseModel;
                            }
                        }
                        else if (SRNumber != string.Empty & status == "C")
                        {
                            InvoiceReturn model1 = new InvoiceReturn();

                            string InvLastErrorDesc = "If you want to update Sales Return, Status must be Open";
                            if (oCompany.Connected)
                            {
                                oCompany.Disconnect();
                            }
                            model1.Error = "Faild :" + InvLastErrorDesc.ToString().Replace('"', ' ').Trim();

                            _responseModel.ResponseData = model1;
                            _responseModel.StatusCode = 2;
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;
                        }

                        // Reached when the create path lacks a customer code or date, when an SR
                        // number comes with a status other than O or C, or when the return to
                        // update is not found.
                        InvoiceReturn modelNotPosted = new InvoiceReturn();
                        if (oCompany.Connected)
                        {
                            oCompany.Disconnect();
                        }
                        modelNotPosted.Error = "Sales Return : document not found or required data missing";
                        ErrorLog.WriteLog("The Error is : " + modelNotPosted.Error + "" + Environment.NewLine + "RequestData : " + model);
                        _responseModel.ResponseData = modelNotPosted;
                        _responseModel.StatusCode = 2;
                        _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                        return _responseModel;
                }
                catch (Exception ex)
                {
                    // Any exception in the try block disconnects the company and returns the full
                    // exception text as Error with status 2. This includes a bad date, a
                    // non-numeric series, sales person or DocEntry, and a failed JSON trace write.
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    response.Error = ex.ToString();
                    ErrorLog.WriteLog("The Error is : " + response.ToString() + "" + Environment.NewLine + "RequestData : " + model);
                    _responseModel.ResponseData = response;
                    _responseModel.StatusCode = 2;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                // The connection attempt failed, so the message from DIAPIConnectCompay itself is
                // returned as the Error.
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
                response.Error = DICompanyConnection.ToString();
                ErrorLog.WriteLog("The Error is : " + response.ToString() + "" + Environment.NewLine + "RequestData : " + model);
                _responseModel.ResponseData = response;
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }
            return _responseModel;
        }
        #endregion

        /// <summary>
        /// Replaces every character listed by Path.GetInvalidFileNameChars with an underscore so
        /// the customer code can sit inside a file name; for example, A/B becomes A_B. A null value
        /// is passed through, and string.Format then prints nothing in its place.
        /// </summary>
        private static string FileNamePart(string value)
        {
            if (value == null)
            {
                return null;
            }
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                value = value.Replace(c, '_');
            }
            return value;
        }
    }
}
