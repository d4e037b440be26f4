/*
 * Cancels SAP Business One sales documents through the DI API connection held in oCompany, and
 * builds read-only SQL queries for item units of measure, customer addresses and filtered product
 * lists. CancellationDocument connects, appends the request as JSON to a timestamped text file and
 * checks the settlement table for the invoice date. It then creates the invoice's cancellation
 * document and tries to cancel a credit note linked to that invoice. The query methods write their
 * SQL into the shared _stringBuilder, hand it to a new SqlConnectionData through Query, and return
 * what responseData produces for a label. Results and status go into the shared _responseModel,
 * and most cancellation paths disconnect the company before returning.
 */
using DorvoTor.Models.LogTracker;
using DorvoTor.Models.SqlConnections;
using System;
using System.Linq;
using System.Web;
using System.IO;
using System.Data.SqlClient;
using System.Configuration;
using DorvoTor.Models.DomainClasses;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Returns the shared _responseModel after filling its data, status code and message. Only
        /// an open invoice with a number and a date is cancelled. Any exception inside the
        /// connected block is caught below, the company is disconnected and the full exception text
        /// is returned as the error.
        /// </summary>
        internal ResponseModel CancellationDocument(CancellationDocument model)
        {
            // DIAPIConnectCompay signals success only through this exact text. Any other text is
            // treated as the failure reason and copied into Return.Error in the final else branch.
            string Diresult = DIAPIConnectCompay();
            InvoiceReturn Return = new InvoiceReturn();
            if (Diresult == "Company Connected Successfully")
            {
                try
                {
                    // The request log directory comes from the "FilePath" app setting. The file
                    // name is appended to it directly, so the setting must already end with a
                    // directory separator.
                    string logPath = "", FilePathname = "";

                    logPath = "FilePath";
                    FilePathname = System.Configuration.ConfigurationSettings.AppSettings.Get(logPath);

                    StreamWriter log = null;
                    try
                    {
                        string jsondata = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                        // The name carries the current time to the second, for example
                        // CancellationDocument plus a fourteen-digit MMddyyyyHHmmss stamp.
                        // File.AppendText means two requests in the same second land in the same
                        // file.
                        FilePathname = FilePathname + "CancellationDocument" + DateTime.Now.ToString("MMddyyyyHHmmss") + ".txt";
                        log = File.AppendText(FilePathname);
                        log.WriteLine(jsondata.ToString());
                        log.Close();
                    }
                    catch (Exception ex)
                    { }

                    string Deliveryno = string.Empty, Orderno = string.Empty, Customer = string.Empty, Series = string.Empty;
                    string InvoiceNo = model.InvoiceNo;
                    string InvoiceStatus = model.InvoiceStatus;
                    string InvoiceDate = model.InvoiceDate;
                    string SalesReturnNo = string.Empty;
                    string SalesReturnStatus = string.Empty;

                    // A null InvoiceNo or InvoiceDate still passes the inequality checks here. Any
                    // status other than "O" skips the invoice branch entirely.
                    if (InvoiceNo != "" && InvoiceStatus == "O" && InvoiceDate != "")
                    {
                        SAPbobsCOM.Documents OINVObj;
                        OINVObj = oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oInvoices);

                        string Docentry = string.Empty, Series1 = string.Empty;
                        // The caller supplies the document number (DocNum), but GetByKey needs the
                        // internal DocEntry, so it is looked up first.
                        Docentry = SingleQuery("Select \"DocEntry\" from OINV where \"DocNum\"='" + EscapeSqlLiteral(model.InvoiceNo) + "'");

                        string count = string.Empty;
                        string sSQLIndicatorCount = "";

                        Series1 = string.Empty;
                        string sSQLUserSeries = string.Empty;

                        // The user's cancellation numbering series is found by matching
                        // NNM1.U_UserCode against the Fax field of the OUSR row whose USER_CODE is
                        // model.User. Only series flagged IsForCncl = 'Y' for object code 13
                        // qualify.
                        sSQLUserSeries = @"Select T0.""Series"" from NNM1 T0 LEFT JOIN OUSR T1 ON T1.""Fax"" = T0.""U_UserCode"" Where T1.""USER_CODE"" = '{0}' and T0.""IsForCncl"" = 'Y' and T0.""ObjectCode"" = '13'";
                        sSQLUserSeries = string.Format(sSQLUserSeries, EscapeSqlLiteral(model.User));

                        // An empty result leaves Series1 empty, and the cancellation document then
                        // keeps the series it is created with.
                        Series1 = SingleQuery(sSQLUserSeries);
                        // InvoiceDate is compared to U_DocDate as a literal, so it must use the
                        // same text form the database accepts for that column.
                        sSQLIndicatorCount = "SELECT Count(*)  FROM \"@OSET\"  T0 WHERE T0.\"U_DocDate\" = '" + EscapeSqlLiteral(InvoiceDate) + "'";
                        count = SingleQuery(sSQLIndicatorCount);

                        // A count of 0 means no settlement exists on that date and the invoice may
                        // be cancelled. A count of 1 or more goes to the "Settlement already
                        // Created" refusal below.
                        if (Convert.ToInt32(count) == 0)
                        {
                            SAPbobsCOM.Documents OINVObj11;
                            OINVObj11 = this.oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oInvoices);

                            if (OINVObj.GetByKey(Convert.ToInt32(Docentry)))
                            {

                                // CreateCancellationDocument returns a new document object,
                                // replacing the one obtained just above. Nothing is saved until
                                // Add is called.
                                OINVObj11 = OINVObj.CreateCancellationDocument();
                                if (Series1 != "")
                                {
                                    OINVObj11.Series = Convert.ToInt32(Series1);
                                }
                                // Add returns 0 on success. On a nonzero code,
                                // GetLastErrorDescription is read before Disconnect so the message
                                // still comes from the live session.
                                int Ret = OINVObj11.Add();
                                if (Ret != 0)
                                {
                                    InvoiceReturn returns1 = new InvoiceReturn();
                                    var DI = oCompany.GetLastErrorDescription().ToString();

                                    if (oCompany.Connected)
                                        oCompany.Disconnect();
                                    // Double quotes in the DI API message are turned into spaces
                                    // and the result is trimmed, so the text can sit inside the
                                    // JSON error field.
                                    returns1.Error = "Cancel Invoice :" + DI.ToString().Replace('"', ' ').Trim();
                                    _responseModel.ResponseData = returns1;
                                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                    return _responseModel;

                                }

                                SAPbobsCOM.Documents OINVObj2;
                                OINVObj2 = this.oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oCreditNotes);
                                string Docentry1 = string.Empty;
                                SalesReturnNo = string.Empty;
                                SalesReturnStatus = string.Empty;

                                // Linked credit notes are found through the user field U_InvDocE,
                                // which holds the invoice's DocEntry rather than its DocNum.
                                Docentry1 = SingleQueryOrZero("Select \"DocEntry\" from ORIN where \"U_InvDocE\" ='" + Docentry + "'");

                                SAPbobsCOM.Documents OINVObj3;
                                OINVObj3 = this.oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oCreditNotes);

                                // When GetByKey finds no credit note, SalesReturnStatus stays
                                // empty and the success message mentions only the invoice.
                                if (OINVObj2.GetByKey(Convert.ToInt32(Docentry1)))
                                {
                                    OINVObj3 = OINVObj2.CreateCancellationDocument();
                                    int Ret1 = OINVObj3.Add();
                                    // A failed credit-note cancellation does not fail the request.
                                    // The invoice is already cancelled, so only the appended
                                    // status text records it.
                                    if (Ret1 != 0)
                                    {
                                        SalesReturnStatus = "and Sales Return Cancel Failed";
                                    }
                                    else
                                    {
                                        SalesReturnStatus = "and Sales Return Cancelled Successfully";
                                    }
                                }
                                // DocNum echoes the number the caller sent, not the number of the
                                // new cancellation document.
                                Return.DocNum = InvoiceNo;

                                if (oCompany.Connected)
                                    oCompany.Disconnect();
                                _responseModel.ResponseData = Return;
                                _responseModel.StatusCode = (int)StatusCodes.Success;
                                _responseModel.StatusMessage = "Invoice Cancelled Successfully" + SalesReturnStatus;
                                return _responseModel;
                            }
                            // Reached when the invoice's DocEntry can't be loaded. The shared
                            // _responseModel is returned as it stands, and the company is not
                            // disconnected on this path.
                            return _responseModel;
                        }
                        else
                        {
                            InvoiceReturn returns1 = new InvoiceReturn();
                            var DI = oCompany.GetLastErrorDescription().ToString();
                            if (oCompany.Connected)
                                oCompany.Disconnect();
                            // The refusal applies to any invoice dated on a day that already has a
                            // row in @OSET, however many rows there are.
                            returns1.Error = "Settlement already Created on this date, We can't Cancel";
                            _responseModel.ResponseData = returns1;
                            _responseModel.StatusCode = (int)StatusCodes.Failed;
                            _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                            return _responseModel;

                        }
                    }
                    if (Deliveryno != "" && Orderno == "O")
                    {
                        SAPbobsCOM.Documents ODLNObj;
                        ODLNObj = this.oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oOrders);

                        string ODRNEntry = string.Empty;
                        ODRNEntry = SingleQuery("Select \"DocEntry\" from ORDR where \"DocNum\" ='" + Deliveryno + "'");

                        if (ODLNObj.GetByKey(Convert.ToInt32(ODRNEntry)))
                        {
                            int Ret1 = ODLNObj.Cancel();

                            if (Ret1 != 0)
                            {
                                InvoiceReturn ReturnO = new InvoiceReturn();
                                var DI = oCompany.GetLastErrorDescription().ToString();
                                if (oCompany.Connected)
                                    oCompany.Disconnect();
                                ReturnO.Error = "Cancel Sales Order :" + DI.ToString().Replace('"', ' ').Trim();
                                _responseModel.ResponseData = ReturnO;
                                _responseModel.StatusCode = (int)StatusCodes.Failed;
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;
                            }
                            Return.DocNum = Deliveryno;
                            if (oCompany.Connected)
                                oCompany.Disconnect();
                            _responseModel.ResponseData = Return;
                            _responseModel.StatusCode = (int)StatusCodes.Success;
                            _responseModel.StatusMessage = "Sales Order Cancelled Successfully";
                            return _responseModel;
                        }
                        return _responseModel;
                    }
                    if (Customer != "" && Series == "O")
                    {
                        SAPbobsCOM.Documents ODLNObj;
                        ODLNObj = this.oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oDeliveryNotes);

                        string ODLNEntry = string.Empty;
                        ODLNEntry = SingleQuery("Select \"DocEntry\" from ODLN where \"DocNum\" = '" + Customer + "'");

                        SAPbobsCOM.Documents ODLNObj1;
                        ODLNObj1 = this.oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oDeliveryNotes);

                        if (ODLNObj.GetByKey(Convert.ToInt32(ODLNEntry)))
                        {
                            ODLNObj1 = ODLNObj.CreateCancellationDocument();
                            int Ret1 = ODLNObj1.Add();

                            if (Ret1 != 0)
                            {

                                InvoiceReturn ReturnD = new InvoiceReturn();
                                var DI = oCompany.GetLastErrorDescription().ToString();
                                if (oCompany.Connected)
                                    oCompany.Disconnect();
                                ReturnD.Error = "Cancel Delivery :" + DI.ToString().Replace('"', ' ').Trim();
                                _responseModel.ResponseData = ReturnD;
                                _responseModel.StatusCode = (int)StatusCodes.Failed;
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;
                            }

                            Return.DocNum = Deliveryno;
                            if (oCompany.Connected)
                                oCompany.Disconnect();
                            _responseModel.ResponseData = Return;
                            _responseModel.StatusCode = (int)StatusCodes.Success;
                            _responseModel.StatusMessage = "Delivery Cancelled Successfully";
                            return _responseModel;
                        }
                        return _responseModel;
                    }
                    if (SalesReturnNo != "" && SalesReturnStatus == "O")
                    {
                        SAPbobsCOM.Documents ODLNObj;
                        ODLNObj = this.oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oCreditNotes);

                        string ODLNEntry = string.Empty;
                        ODLNEntry = SingleQuery("Select \"DocEntry\" from ORIN where \"DocNum\" = '" + SalesReturnNo + "'");

                        SAPbobsCOM.Documents ODLNObj1;
                        ODLNObj1 = this.oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oCreditNotes);

                        if (ODLNObj.GetByKey(Convert.ToInt32(ODLNEntry)))
                        {
                            ODLNObj1 = ODLNObj.CreateCancellationDocument();
                            int Ret1 = ODLNObj1.Add();

                            if (Ret1 != 0)
                            {
                                InvoiceReturn ReturnT = new InvoiceReturn();
                                var DI = oCompany.GetLastErrorDescription().ToString();
                                if (oCompany.Connected)
                                    oCompany.Disconnect();
                                ReturnT.Error = "Cancel Sales Return :" + DI.ToString().Replace('"', ' ').Trim();
                                _responseModel.ResponseData = ReturnT;
                                _responseModel.StatusCode = (int)StatusCodes.Failed;
                                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                                return _responseModel;
                            }

                            Return.DocNum = Deliveryno;
                            if (oCompany.Connected)
                                oCompany.Disconnect();
                            _responseModel.ResponseData = Return;
                            _responseModel.StatusCode = (int)StatusCodes.Success;
                            _responseModel.StatusMessage = "Sales Return Cancelled Successfully";
                            return _responseModel;
                        }
                    }
                    else
                    {
                        // This failure is returned whenever none of the branches above returned,
                        // for example when the invoice status is anything other than "O".
                        InvoiceReturn returns = new InvoiceReturn();
                        var DI = "Document not found or Status must be Open";
                        if (oCompany.Connected)
                            oCompany.Disconnect();
                        returns.Error = "Cancellation Document " + DI.ToString().Replace('"', ' ').Trim();
                        _responseModel.ResponseData = returns;
                        _responseModel.StatusCode = (int)StatusCodes.Failed;
                        _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                        return _responseModel;
                    }
                }
                catch (Exception ex)
                {
                    if (oCompany.Connected)
                        oCompany.Disconnect();
                    // ex.ToString() carries the exception type, message and stack trace into the
                    // error returned to the caller.
                    Return.Error = ex.ToString();
                    _responseModel.ResponseData = Return;
                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                    return _responseModel;
                }

            }
            else
            {
                oCompany.Disconnect();
                // Diresult holds the connection failure text returned by DIAPIConnectCompay.
                Return.Error = Diresult.ToString();
                _responseModel.ResponseData = Return;
                _responseModel.StatusCode = (int)StatusCodes.Failed;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }

            return _responseModel;
        }

        /// <summary>
        /// Returns the units of measure in the given item's UoM group, with the customer code
        /// echoed on every row.
        /// </summary>
        public ResponseModel ItemUOMDetails(ItemUOMDetails model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string CompanyConnectionResult = "";

                // The CTE U lists every unit in the item's group, and C counts how many of CTN and
                // PCS are present. When both exist, each of those two rows takes its quantities
                // from the other. For example, with CTN at AltQty 1, BaseQty 12 and PCS at AltQty
                // 1, BaseQty 1, the CTN row shows BaseQty 1, AltQty 1 and the PCS row shows
                // BaseQty 1, AltQty 12. Otherwise the output aliases BaseQty and AltQty carry the
                // stored AltQty and BaseQty, swapped.
                string Query = @"WITH U AS(SELECT U.""UomCode"", G1.""AltQty"", G1.""BaseQty"", U.""UomName"", U.""UomEntry"" FROM OUGP G
  JOIN UGP1 G1 ON G.""UgpEntry"" = G1.""UgpEntry""
  JOIN OUOM U ON U.""UomEntry"" = G1.""UomEntry""
  WHERE G.""UgpEntry"" = (SELECT ""UgpEntry"" FROM OITM WHERE ""ItemCode"" = '{1}')
), C AS(SELECT COUNT(*) Cnt FROM U WHERE ""UomCode"" IN('CTN', 'PCS') )

SELECT  '{0}' AS ""CustomerCode"", '{1}' AS ""ItemCode"", U.""UomCode"", U.""UomName"", U.""UomEntry"",
  CASE
    WHEN C.Cnt = 2 AND U.""UomCode"" = 'CTN' THEN(SELECT ""AltQty"" FROM U WHERE ""UomCode"" = 'PCS')
    WHEN C.Cnt = 2 AND U.""UomCode"" = 'PCS' THEN(SELECT ""AltQty"" FROM U WHERE ""UomCode"" = 'CTN')
    ELSE U.""AltQty""
  END AS ""BaseQty"", --alt qty
 CASE
    WHEN C.Cnt = 2 AND U.""UomCode"" = 'CTN' THEN(SELECT ""BaseQty"" FROM U WHERE ""UomCode"" = 'PCS')
    WHEN C.Cnt = 2 AND U.""UomCode"" = 'PCS' THEN(SELECT ""BaseQty"" FROM U WHERE ""UomCode"" = 'CTN')
    ELSE U.""BaseQty""
  END AS ""AltQty""-- base qty
FROM U, C  ";
                // Placeholder {0} is the customer code and {1} is the item code. {1} appears
                // twice, once in the OITM lookup and once in the select list.
                Query = string.Format(Query, EscapeSqlLiteral(model.CustomerCode), EscapeSqlLiteral(model.ItemCode));
                // Because the text is appended, whatever the shared _stringBuilder already holds
                // becomes part of the query.
                _stringBuilder.Append(Query);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            // The label passed to responseData names this result. If an exception was logged
            // above, the return still uses whatever sqlDataAccessLayer currently refers to.
            return sqlDataAccessLayer.responseData("ItemUOMDetails");
        }

        /// <summary>
        /// Returns one row per distinct address of the customer in CRD1. Identical address lines
        /// collapse into a single row carrying their lowest LineNum.
        /// </summary>
        public ResponseModel CustomerAddress(Customer model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string CompanyConnectionResult = "";

                // IFNULL turns missing address parts into empty strings in the output, while
                // grouping still uses the stored column values.
                string Query = @"SELECT T1.""CardCode"", IFNULL(T1.""Address"", '') AS ""Address"", IFNULL(T1.""Street"", '') AS ""Street"", IFNULL(T1.""City"", '') AS ""City"", 
IFNULL(T1.""State"", '') AS ""State"", IFNULL(T1.""ZipCode"", '') AS ""ZipCode"", IFNULL(T1.""Country"", '') AS ""Country"", MIN(T1.""LineNum"") AS ""LineNum"" 
FROM CRD1 T1 WHERE ""CardCode"" = '{0}' GROUP BY T1.""CardCode"", T1.""Address"", T1.""Street"", T1.""City"", T1.""State"", T1.""ZipCode"", T1.""Country""";
                Query = string.Format(Query, EscapeSqlLiteral(model.CustomerCode));
                _stringBuilder.Append(Query);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("CustomerAddress");
        }

        /// <summary>
        /// Lists products in a category whose names start with a given prefix, with their list-2
        /// price, tax details, per-warehouse free stock and image path.
        /// </summary>
        public ResponseModel FilterCategory(FilterCategory model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string CompanyConnectionResult = "";
                // An empty category becomes "%" so the LIKE on ItmsGrpCod matches every item
                // group. This changes the caller's model object.
                if (model.CategoryCode == "")
                {
                    model.CategoryCode = "%";
                }
                // An empty prefix becomes "%", and with the appended "%" the pattern "%%" matches
                // every name. A prefix such as "Ab" gives LIKE 'Ab%'.
                if(model.AlphaValue == "")
                {
                    model.AlphaValue = "%";
                }
                // The WHERE filter on T3.PriceList = '2' keeps only items with a price-list-2 row.
                // The warehouse and batch joins repeat an item once per warehouse and batch.
                // StockInHand is OnHand minus IsCommited, and TaxType maps IN, EX and ZR to I, E
                // and Z, or to '' otherwise. ImageURL prefixes PicturName with the first OADP
                // BitmapPath when a picture is set.
                _stringBuilder.Append(@"SELECT T0.""ItemCode"" as ProductCode, T0.""ItemName"" as ProductName, T6.""UomCode"", IFNULL(T3.""Price"", 0.00) as Price, IFNULL((Case when T0.""VatGourpSa"" = 'IN' then 'I' when T0.""VatGourpSa"" = 'EX' then 'E' when T0.""VatGourpSa"" = 'ZR' then 'Z' end), '') as TaxType,  T0.""VatGourpSa"" as TaxCode, IFNULL(T5.""Rate"", 0.00) as TaxRate, T0.""CodeBars"" as BarCode, T1.""WhsCode"" as Warehouse, (T1.""OnHand"" - T1.""IsCommited"") as StockInHand, (Case when IFNULL(T0.""PicturName"",'') NOT IN('') then Concat((Select top 1 ""BitmapPath"" from OADP),""PicturName"") else '' end) as ImageURL FROM OITM T0 Left JOIN OITW T1 ON T0.""ItemCode"" = T1.""ItemCode"" Left JOIN OBTN T2 ON T0.""ItemCode"" = T2.""ItemCode"" LEFT JOIN ITM1 T3 ON T3.""ItemCode"" = T0.""ItemCode"" LEFT JOIN OPLN T4 ON T3.""PriceList"" = T4.""ListNum"" LEFT JOIN OVTG T5 ON T5.""Code"" = T0.""VatGourpSa"" LEFT JOIN OUOM T6 ON T6.""UomName"" = T0.""InvntryUom""  WHERE T3.""PriceList"" = '2' and T0.""ItmsGrpCod"" like '" + EscapeSqlLiteral(model.CategoryCode) + @"' and T0.""ItemName"" like ('" + EscapeSqlLiteral(model.AlphaValue) + @"%') Order by T0.""ItemName""");
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            // The result is labelled "FilterCategory"; the query text is also kept in this.Query.
            return sqlDataAccessLayer.responseData("FilterCategory");
        }
    }
}
