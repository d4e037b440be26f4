/*
 * Posts a mobile sales sale into the company database through the DI API and, when cash or bank
 * amounts are given, an incoming payment against it. It first checks that cash plus bank transfer
 * equals the net total. It then finds the customer from the warehouse part of the cost-center
 * string and looks up the creating user's sales person and employee ID. Next it builds an invoice
 * with one "SALES" line per detail and adds it. The payment is added inside the same transaction,
 * so it is committed or rolled back with the invoice. Each outcome disconnects oCompany, fills the
 * shared _responseModel and returns it.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Globalization;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        internal DomainClasses.ResponseModel PostingInvoiceWithPayment_App(DomainClasses.PostingInvoiceHeader model)
        {
            // The connect helper's result is matched against one literal success string; any other
            // text is returned unchanged as the error in the final else branch.
            string returnValue = DIAPIConnectCompay(model.DBName, model.Username, model.Password);
            int id = -1;
            DomainClasses.InvoiceReturn invoiceReturn = new DomainClasses.InvoiceReturn();

            
            if(returnValue == "Company Connected Successfully")
            {
                // A transaction is opened only if none is running, so the invoice and payment
                // added below are committed or rolled back together by EndTransaction.
                if (!(oCompany.InTransaction))
                    oCompany.StartTransaction();

                try {
                double cash1 = model.CashAmnt;
                double bank = model.BankTransferAmnt;
                double totalpymtmeans = cash1 + bank;
                // Both sides go through decimal, which keeps at most 15 significant digits of a
                // double. For example, cash 0.1 plus bank 0.2 gives 0.30000000000000004 as a
                // double but 0.3 as a decimal, so a net total of 0.3 passes.
                if (Convert.ToDecimal(model.netTotal) != Convert.ToDecimal(totalpymtmeans))
                    {
                        DomainClasses.InvoiceReturn invoiceReturn1 = new DomainClasses.InvoiceReturn();
                        invoiceReturn1.Error = "Total Sales amount is not matching with " +
                                                " the payment means(Cash\u00A0&\u00A0Online)";
                        _responseModel.ResponseData = invoiceReturn1;
                        _responseModel.StatusCode = (int)DomainClasses.StatusCodes.Failed;
                        _responseModel.StatusMessage = DomainClasses.StatusCodes.Failed.ToString();
                        return _responseModel;
                    }
                string inv_Entry = "";
                double inv_Amnt = 0;
                string return_Entry = string.Empty;
                double return_Amnt = 0;

                // The cost center is read as "profitCenter|warehouse"; for example, "PC01 | WH01"
                // gives prcCode "PC01" and WhsCode "WH01". A non-empty value without '|' makes
                // index 1 throw, which the catch handles by rolling back.
                string costCenter = model.CostCenterCodeAndName;
                string prcCode = "";
                string WhsCode = "";
                if (costCenter != string.Empty)
                {
                    prcCode = costCenter.Split('|')[0].Trim().ToString();
                    WhsCode = costCenter.Split('|')[1].Trim().ToString();
                }

                // Lowering both sides makes the outlet match against U_Outlet case-insensitive;
                // TOP 1 picks a single customer if several share the outlet.
                string outlet = WhsCode.ToLower();
                string custCode = SingleQuery("Select top 1 \"CardCode\" from OCRD Where \"CardType\" = 'C' and LOWER(\"U_Outlet\") = '" + EscapeSqlValue(outlet) + "' ");

                string invoicedate = model.invoiceDate;
                string invoiceNo = model.invoiceNumber;
                string salesEmp = "0";
                string DocNo1 = string.Empty;
                string createUserCode = "0";

                SAPbobsCOM.Recordset oRSQuery = (SAPbobsCOM.Recordset)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);

                // Every {0} placeholder takes the same escaped createUser, matched against
                // OHEM.firstName and OUSR.USER_CODE; only column 2 (salesPrson) and column 4
                // (empID) are read below.
                Query = @"SELECT IFNULL((SELECT T0.""Series"" FROM NNM1 T0 LEFT OUTER JOIN OUSR T1 ON T1.""Fax"" = T0.""U_UserCode"" WHERE T1.USER_CODE = '{0}' AND T0.""IsForCncl"" = 'N' AND T0.""ObjectCode"" = '13'),0) AS ""Series"", 
                        IFNULL((SELECT T0.""Series"" FROM NNM1 T0 LEFT OUTER JOIN OUSR T1 ON T1.""Fax"" = T0.""U_UserCode"" WHERE T1.USER_CODE = '{0}' AND T0.""IsForCncl"" = 'N' AND T0.""ObjectCode"" = '14'),0) AS ""SR_Series"", 
                        IFNULL(T0.""salesPrson"", 0) AS ""salesPrson"", 
                        IFNULL((SELECT T0.""Series"" FROM NNM1 T0 LEFT OUTER JOIN OUSR T1 ON T1.""Fax"" = T0.""U_UserCode"" WHERE T1.USER_CODE = '{0}' AND T0.""IsForCncl"" = 'N' AND T0.""ObjectCode"" = '24'),0) AS ""IP_Series"",
                        IFNULL(T0.""empID"", 0) AS ""Employee""
                        FROM OHEM T0 WHERE T0.""firstName"" = '{0}'";

                Query = string.Format(Query, EscapeSqlValue(model.createUser));
                oRSQuery.DoQuery(Query);

                // When no employee row matches, both values stay "0", and the zero checks further
                // down leave SalesPersonCode and DocumentsOwner unset.
                if (oRSQuery.RecordCount > 0)
                {
                    oRSQuery.MoveFirst();
                    salesEmp = Convert.ToString(oRSQuery.Fields.Item(2).Value);
                    createUserCode = Convert.ToString(oRSQuery.Fields.Item(4).Value);
                }

                    // An invoice is built only for a found customer, a given date and an empty
                    // invoice number; otherwise the else branch rolls back and reports the
                    // customer as not found.
                    if (custCode != "" & invoicedate != "" & invoiceNo == "")
                {
                    SAPbobsCOM.Documents oInvoice = (SAPbobsCOM.Documents)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oInvoices);
                    // The date must be exactly eight digits, year then month then day; any other
                    // form throws FormatException into the catch. result is reused for the
                    // payment's DocDate, DueDate and TaxDate.
                    DateTime result = DateTime.ParseExact(invoicedate, "yyyyMMdd", CultureInfo.InvariantCulture);
                    oInvoice.DocDate = Convert.ToDateTime(result);
                    oInvoice.CardCode = custCode;
                    oInvoice.Comments = model.remark;
                    oInvoice.UserFields.Fields.Item("U_CreatedBy").Value = "Mobile";

                    if (model.createUser != string.Empty)
                    {
                            if (Convert.ToInt32(salesEmp) != 0)
                        {
                            oInvoice.SalesPersonCode = Convert.ToInt32(salesEmp);
                        }

                        if (Convert.ToInt32(createUserCode) != 0)
                        {
                            oInvoice.DocumentsOwner = Convert.ToInt32(createUserCode);
                        }
                    }

                    SAPbobsCOM.Documents oCRNDoc = (SAPbobsCOM.Documents)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oCreditNotes);
                    int rowCount = 0;
                    bool posting1 = false;
                    bool posting2 = false;

                    // Each detail becomes one line with item "SALES", quantity 1 and UnitPrice 0,
                    // so the gross PriceAfterVAT from the detail sets the line value. The detail's
                    // own warehouse, discount percent and tax code are also applied to the line.
                    foreach (DomainClasses.PostingInvoiceDetails soDetail in model.PostingInvoiceDetails)
                    {
                        string productCode = soDetail.productCode.ToString();
                        // posting2 becomes true only when at least one detail exists; with an
                        // empty list no invoice is added and inv_Entry stays empty.
                        posting2 = true;
                        double qty1 = Convert.ToDouble(1);

                        oInvoice.Lines.ItemCode = "SALES";
                        oInvoice.Lines.Quantity = qty1;
                        oInvoice.Lines.COGSCostingCode = prcCode;
                        oInvoice.Lines.UnitPrice = (0);
                        oInvoice.Lines.PriceAfterVAT = Convert.ToDouble(soDetail.price);

                        string S1 = SingleQuery("Select \"Rate\" from OVTG Where \"Code\" = '" + EscapeSqlValue(soDetail.taxCode.ToString()) + "'");
                        oInvoice.Lines.WarehouseCode = soDetail.locationCode.ToString();
                        oInvoice.Lines.DiscountPercent = Convert.ToDouble(soDetail.itemDiscount);
                        oInvoice.Lines.TaxCode = soDetail.taxCode.ToString();
                        oInvoice.Lines.VatGroup = soDetail.taxCode.ToString();
						
						// UoMEntry is set only when the unit code resolves to a row; otherwise the
						// line's unit is left as it is.
						string UomE1 = SingleQuery("Select \"UomEntry\" from OUOM where \"UomCode\" = '" + EscapeSqlValue(soDetail.uomCode.ToString()) + "'");
						if(UomE1 != string.Empty) {
							oInvoice.Lines.UoMEntry = Convert.ToInt32(UomE1);
						}

                        // Lines.Add opens the next line, so the fields set on the following pass
                        // fill a new row rather than overwriting this one.
                        oInvoice.Lines.Add();
                        rowCount = rowCount + 1;
                    }

                    string invdocnum = "";
                    if (posting2 == true)
                    {
                        // Add returns 0 on success; any other value is treated as failure, and the
                        // error text is read from the company before disconnecting.
                        id = oInvoice.Add();
                            

                        if (id != 0)
                        {
                            
                            DomainClasses.InvoiceReturn invoiceReturn1 = new DomainClasses.InvoiceReturn();
                            string errMsg = oCompany.GetLastErrorDescription().ToString();

                            if (oCompany.Connected) { oCompany.Disconnect(); }
                            // Double quotes in the error text are replaced by spaces before the
                            // text is returned.
                            invoiceReturn1.Error = "Invoice :" + errMsg.ToString().Replace('"', ' ').Trim();
                            _responseModel.ResponseData = invoiceReturn1;
                            _responseModel.StatusCode = (int)DomainClasses.StatusCodes.Failed;
                            _responseModel.StatusMessage = DomainClasses.StatusCodes.Failed.ToString();
                            return _responseModel;
                        }
                        else
                        {
                            // GetNewObjectKey gives the DocEntry of the invoice just added. DocNum
                            // and DocTotal are read back by that key, and the DocTotal becomes the
                            // amount the payment applies to this invoice.
                            inv_Entry = oCompany.GetNewObjectKey().ToString();
                            string query = "Select \"DocNum\" from OINV where \"DocEntry\" = '" + inv_Entry + "'";
                            invdocnum = SingleQueryOrZero(query);

                            inv_Amnt = Convert.ToDouble(SingleQueryOrZero("Select \"DocTotal\" from OINV where \"DocEntry\" = '" + inv_Entry + "'"));
                            invoiceReturn.DocNum = invdocnum;

                            DocNo1 = DocNo1 + " Invoice ";

                        }
                    }
                    if (posting1 == true)
                    {

                        // U_InvDocE stores the invoice DocEntry on the credit note, which links
                        // the return to the sale.
                        oCRNDoc.UserFields.Fields.Item("U_InvDocE").Value = inv_Entry;
                        id = oCRNDoc.Add();
                        if (id != 0)
                        {
                            DocNo1 = DocNo1 + " & Sales Return Failed due to : " + oCompany.GetLastErrorDescription().ToString();
                        }
                        else
                        {
                            return_Entry = oCompany.GetNewObjectKey().ToString();
                            DocNo1 = DocNo1 + " & Sales Return ";
                            // The return's totals are read through the ODBC staging connection
                            // rather than a DI recordset; Rows[0] requires that the new DocEntry
                            // is already visible there.
                            Query = " Select DocNum,DocTotal from ORIN where DocEntry= '" + return_Entry + "'";
                            sqlDataAdapter = new OdbcDataAdapter(Query, con_staging);
                            datatable1 = new DataTable();
                            sqlDataAdapter.Fill(datatable1);
                            return_Amnt = Convert.ToDouble(datatable1.Rows[0]["DocTotal"].ToString());
                        }

                    }
                    // A payment is created only when cash or bank transfer is positive; otherwise
                    // the else branch commits the invoice by itself.
                    if (model.CashAmnt > 0 || model.BankTransferAmnt > 0)
                    {

                        SAPbobsCOM.Payments oPayment = (SAPbobsCOM.Payments)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oIncomingPayments);
                        oPayment.DocType = SAPbobsCOM.BoRcptTypes.rCustomer;
                        oPayment.CardCode = custCode;
                        oPayment.DocDate = Convert.ToDateTime(result);
                        oPayment.DueDate = Convert.ToDateTime(result);
                        oPayment.CounterReference = custCode;
                        oPayment.Remarks = "Adding payments from Mobile";
                        oPayment.UserFields.Fields.Item("U_Employee").Value = model.createUser;

                        oPayment.Invoices.InvoiceType = SAPbobsCOM.BoRcptInvTypes.it_Invoice;
                        // With no invoice added, inv_Entry is empty and Convert.ToInt32 throws,
                        // which ends in the catch and a rollback.
                        oPayment.Invoices.DocEntry = Convert.ToInt32(inv_Entry);
                        oPayment.Invoices.SumApplied = inv_Amnt;
                        oPayment.Invoices.DistributionRule = prcCode;
                        oPayment.Invoices.Add();

                        if(return_Entry != "")
                        {
                            oPayment.Invoices.InvoiceType = SAPbobsCOM.BoRcptInvTypes.it_CredItnote;
                            oPayment.Invoices.DocEntry = Convert.ToInt32(return_Entry);
                            // The credit note is applied with a negative sum, so the payment
                            // covers the net amount. For example, an invoice of 100 and a return
                            // of 20 give applied sums of 100 and -20, a net of 80.
                            oPayment.Invoices.SumApplied = -1 * return_Amnt;
                            oPayment.Invoices.Add();
                        }

                        if (model.CashAmnt > 0)
                        {
                            oPayment.CashSum = model.CashAmnt;
                            oPayment.TaxDate = Convert.ToDateTime(result);
                            string S1 = "";
                            string costDimCodeName1 = model.CostCenterCodeAndName;
                            string costDimCode = "";
                            // Only the profit-center part before '|' selects the OPRC row whose
                            // U_CashAcct becomes the cash account.
                            if (costDimCodeName1 != string.Empty)
                            {
                                costDimCode = costDimCodeName1.Split('|')[0].Trim().ToString();
                            }
                            if (oCompany.DbServerType == SAPbobsCOM.BoDataServerTypes.dst_HANADB)
                            {
                                // On HANA, '@' is written in place of double quotes and then
                                // replaced, giving quoted identifiers such as "U_CashAcct"; the
                                // SQL Server branch uses isnull with unquoted names.
                                string query = "Select ifnull(@U_CashAcct@,'') from OPRC Where @PrcCode@ = '" + EscapeSqlValue(costDimCode) + "' ";
                                query = query.Replace("@", "\"");
                                S1 = SingleQuery(query);
                            }
                            else
                            {
                                S1 = SingleQuery("Select isnull(U_CashAcct,'') from OPRC Where PrcCode = '" + EscapeSqlValue(costDimCode) + "' ");
                            }
                            oPayment.CashAccount = S1;
                        }

                        if (model.BankTransferAmnt > 0)
                        {
                            // BankTransferDate uses the same eight-digit format, and parsing it
                            // throws into the catch if it is malformed.
                            DateTime result1 = DateTime.ParseExact(model.BankTransferDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                            oPayment.TransferDate = Convert.ToDateTime(result1);
                            oPayment.TransferSum = model.BankTransferAmnt;

                            string S1 = SingleQuery("Select \"U_Bank\" from OCRD Where \"CardType\" = 'C' and \"CardCode\" = '" + EscapeSqlValue(custCode) + "' ");
                            // The customer's U_Bank becomes the transfer account only when it is
                            // non-empty; otherwise TransferAccount is left unset.
                            if (S1 != string.Empty)
                            {
                                oPayment.TransferAccount = S1;
                            }
                        }
                        int errCode = -1;
                        errCode = oPayment.Add();
                        // A failed payment rolls back the whole transaction, so the invoice added
                        // earlier is discarded as well, and the status message starts with "INV0
                        // but".
                        if (errCode != 0)
                        {
                            DomainClasses.InvoiceReturn invoiceReturn1 = new DomainClasses.InvoiceReturn();
                            DocNo1 = " Payment Posting Failed due to " + oCompany.GetLastErrorDescription().ToString();
                            invoiceReturn1.Error = "INV0" + DocNo1;
                            if (oCompany.InTransaction)
                                oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                            if (oCompany.Connected) { oCompany.Disconnect(); }
                            _responseModel.ResponseData = invoiceReturn1;
                            _responseModel.StatusCode = (int)DomainClasses.StatusCodes.Failed;
                            _responseModel.StatusMessage = "INV0 but"+DocNo1;

                        }
                        else
                        {
                            string payEntry = oCompany.GetNewObjectKey();
                            DocNo1 = " and Payment Posted Successfully";
                            // Commit happens only after both the invoice and the payment were
                            // added without error.
                            if (oCompany.InTransaction)
                                oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                            invoiceReturn.DocNum = invdocnum;

                            if (oCompany.Connected) { oCompany.Disconnect(); }
                            _responseModel.ResponseData = invoiceReturn;
                            _responseModel.StatusCode = (int)DomainClasses.StatusCodes.Success;
                            _responseModel.StatusMessage = "Sales Invoice Created Successfully" + DocNo1;

                        }


                    }
                    else
                    {

                        if (oCompany.InTransaction)
                            oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                        invoiceReturn.DocNum = invdocnum;
                        if (oCompany.Connected) { oCompany.Disconnect(); }
                        _responseModel.ResponseData = invoiceReturn;
                        _responseModel.StatusCode = (int)DomainClasses.StatusCodes.Success;
                        _responseModel.StatusMessage = "Sales Invoice Created Successfully";

                    }

                    return _responseModel;


                }
                else
                {
                    // Nothing has been added on this path; the rollback just closes the
                    // transaction opened above.
                    if (oCompany.InTransaction)
                        oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                    if (oCompany.Connected) { oCompany.Disconnect(); }
                    invoiceReturn.Error = "Customer not found for the outlet or invoice details are not valid";
                    _responseModel.ResponseData = invoiceReturn;
                    _responseModel.StatusCode = (int)DomainClasses.StatusCodes.Failed;
                    _responseModel.StatusMessage = DomainClasses.StatusCodes.Failed.ToString();
                    return _responseModel;
                }

                }
                catch (Exception ex)
                {
                    // Any exception raised after the transaction began rolls back everything added
                    // so far, and the full exception text is returned as the error.
                    if (oCompany.InTransaction)
                        oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                    if (oCompany.Connected) { oCompany.Disconnect(); }
                    invoiceReturn.Error = ex.ToString();
                    _responseModel.ResponseData = invoiceReturn;
                    _responseModel.StatusCode = (int)DomainClasses.StatusCodes.Failed;
                    _responseModel.StatusMessage = DomainClasses.StatusCodes.Failed.ToString();
                    return _responseModel;
                }
            }
            else
            {
                if (oCompany.Connected) { oCompany.Disconnect(); }
                invoiceReturn.Error = returnValue.ToString();
                _responseModel.ResponseData = invoiceReturn;
                _responseModel.StatusCode = (int)DomainClasses.StatusCodes.Failed;
                _responseModel.StatusMessage = DomainClasses.StatusCodes.Failed.ToString();
                return _responseModel;
            }
            return _responseModel;

        }

    }
}
