/*
 * Creates a goods receipt PO through the SAPbobsCOM DI API from a PurchaseOrderHeader and returns
 * the new DocNum, or an error, in an InvoiceReturn. After DIAPIConnectCompay succeeds, it fills
 * the header and may resolve a sales employee from the creating user's first name. It then adds
 * one document line per detail and calls Add. The finally block disconnects after success, failure
 * or exception, but the early return for a failed connection happens before the try.
 */
using DorvoTor.Models.DomainClasses;
using SAPbobsCOM;
using System;
using System.Globalization;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        // A goods receipt PO, posted as PostingPurchaseOrder_ToAPInvoice posts its purchase invoice.
        internal ResponseModel PostingGRPO(PurchaseOrderHeader model)
        {
            string Conn_status = DIAPIConnectCompay();
            InvoiceReturn _InvoiceReturn = new InvoiceReturn();

            if (Conn_status != "Company Connected Successfully")
            {
                _InvoiceReturn.Error = Conn_status;
                _responseModel.ResponseData = _InvoiceReturn;
                _responseModel.StatusCode = (int)StatusCodes.Failed;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                return _responseModel;
            }

            try
            {
                Documents oDocument = (Documents)oCompany.GetBusinessObject(BoObjectTypes.oPurchaseDeliveryNotes);
                // PODate must be exactly eight digits in year, month, day order. Any other form
                // throws a FormatException, which the catch returns as the error.
                oDocument.DocDate = DateTime.ParseExact(model.PODate, "yyyyMMdd", CultureInfo.InvariantCulture);
                oDocument.CardCode = model.VendorCode;
                oDocument.Comments = model.Remark;
                oDocument.NumAtCard = model.CustomerRefNo;
                oDocument.UserFields.Fields.Item("U_CreatedBy").Value = "Mobile";
                if (model.createUser != string.Empty)
                {
                    // The creating user is matched on OHEM first name, with a null salesPrson read
                    // as 0. An empty result or 0 leaves the document's sales employee unset.
                    string SalesPrson = SingleQuery("SELECT IFNULL(T0.\"salesPrson\", 0) as \"salesPrson\" FROM OHEM T0 WHERE T0.\"firstName\" = '" + EscapeSqlValue(model.createUser) + "' ");
                    if (SalesPrson != string.Empty && Convert.ToInt32(SalesPrson) != 0)
                    {
                        oDocument.SalesPersonCode = Convert.ToInt32(SalesPrson);
                    }
                }

                // Each detail fills the current Lines row, and Lines.Add then opens the next row.
                // The same tax code goes to both TaxCode and VatGroup, and Price is set as the
                // price after VAT.
                foreach (PurchaseOrderDetails _item in model.PurchaseOrderDetails)
                {
                    oDocument.Lines.ItemCode = _item.ProductCode;
                    oDocument.Lines.Quantity = Convert.ToDouble(_item.Qty);
                    oDocument.Lines.TaxCode = _item.TaxCode;
                    oDocument.Lines.VatGroup = _item.TaxCode;
                    oDocument.Lines.PriceAfterVAT = Convert.ToDouble(_item.Price);
                    oDocument.Lines.WarehouseCode = _item.WarehouseCode;
                    oDocument.Lines.Add();
                }

                // Add returns 0 on success. On any other result, the last DI API error is returned
                // with its double quotes turned into spaces and a "GRPO :" prefix.
                if (oDocument.Add() != 0)
                {
                    _InvoiceReturn.Error = "GRPO :" + oCompany.GetLastErrorDescription().Replace('"', ' ').Trim();
                    _responseModel.ResponseData = _InvoiceReturn;
                    _responseModel.StatusCode = (int)StatusCodes.Failed;
                    _responseModel.StatusMessage = StatusCodes.Failed.ToString();
                }
                else
                {
                    // GetNewObjectKey gives the new document's key, which is matched against
                    // DocEntry to read its DocNum.
                    _InvoiceReturn.DocNum = SingleQuery("Select \"DocNum\" from OPDN where \"DocEntry\" = '" + oCompany.GetNewObjectKey() + "'");
                    _responseModel.ResponseData = _InvoiceReturn;
                    _responseModel.StatusCode = (int)StatusCodes.Success;
                    _responseModel.StatusMessage = "GRPO Created Successfully";
                }
            }
            catch (Exception ex)
            {
                _InvoiceReturn.Error = ex.Message;
                _responseModel.ResponseData = _InvoiceReturn;
                _responseModel.StatusCode = (int)StatusCodes.Failed;
                _responseModel.StatusMessage = StatusCodes.Failed.ToString();
            }
            finally
            {
                if (oCompany.Connected)
                {
                    oCompany.Disconnect();
                }
            }
            return _responseModel;
        }
    }
}
