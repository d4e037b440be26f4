/*
 * Exposes business operations as Web API endpoints, one controller per operation. Each controller
 * has a single action that passes its request to a BusinessLogic method and returns that
 * ResponseModel unchanged. Under the api/{controller}/{id} route, the URL is the class name
 * without the Controller suffix, and Web API picks the lone action by HTTP verb. Parameterless
 * actions are GET; the rest are POST with a JSON body bound by [FromBody]. No checking, mapping or
 * error handling is done at this layer, so all outcomes come from BusinessLogic.
 */
using DorvoTor.Models.BusinessLayer;
using DorvoTor.Models.DomainClasses;
using System.Web.Http;

namespace DorvoTor.Controllers
{
    /// <summary>
    /// Serves GET api/AccountCodeList. The method name plays no part in routing because the
    /// template has no {action} segment, so renaming the method leaves the URL alone, while
    /// renaming the class moves it.
    /// </summary>
    public class AccountCodeListController : ApiController
    {
        /// <summary>
        /// Web API's default activator makes a new controller, and so a new BusinessLogic, for each
        /// request, so nothing held in BL carries over between calls.
        /// </summary>
        private BusinessLogic BL = new BusinessLogic();

        /// <summary>
        /// The action accepts GET only, so a POST to this URL gets 405 Method Not Allowed.
        /// </summary>
        [HttpGet]
        public ResponseModel accountcodelist()
        {
            // Because the action returns a plain object, the HTTP status is 200 whenever it
            // returns, whatever StatusCode the ResponseModel holds; callers must read StatusCode
            // from the body.
            return BL.AccountCodeList();
        }

    }

    /// <summary>
    /// Serves POST api/AvailableBinInWarehouse. ItemBinLocRequest is also the body of
    /// GetItemBinLocation, so a change to that type affects both endpoints.
    /// </summary>
    public class AvailableBinInWarehouseController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel availablebininwarehouse([FromBody] ItemBinLocRequest model)
        {
            // If the body is empty, model arrives as null and is passed on as null.
            return BL.AvailableBinInWarehouse(model);
        }

    }

    /// <summary>
    /// Serves POST api/BPCustomerProductList. Its Product body is shared with CustomerProductList
    /// and CustomerProductListHistory.
    /// </summary>
    public class BPCustomerProductListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel bpcustomerproductlist([FromBody] Product model)
        {
            return BL.BPCustomerProductList(model);
        }

    }

    /// <summary>
    /// Serves POST api/BPGroupList. CurrentUser is the body of many endpoints in this file, so any
    /// change to its shape reaches all of them.
    /// </summary>
    public class BPGroupListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel bpgrouplist([FromBody] CurrentUser model)
        {
            return BL.BPGroupList(model);
        }

    }

    /// <summary>
    /// Serves POST api/BPSalesOrderList, with the same CurrentUser body as BPGroupList.
    /// </summary>
    public class BPSalesOrderListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel bpsalesorderlist([FromBody] CurrentUser model)
        {
            return BL.BPSalesOrderList(model);
        }

    }

    /// <summary>
    /// Serves POST api/CheckColumn with a CheckColumnReq body; no other endpoint here uses that
    /// type.
    /// </summary>
    public class CheckColumnController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel checkcolumn([FromBody] CheckColumnReq model)
        {
            return BL.CheckColumn(model);
        }

    }

    /// <summary>
    /// Serves POST api/CustomerAddress. Customer is also the body of OutstandingInvoiceList_App,
    /// ReInvoiceList, ReOrderDOList and ReOrderSOList.
    /// </summary>
    public class CustomerAddressController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel customeraddress([FromBody] Customer model)
        {
            return BL.CustomerAddress(model);
        }

    }

    /// <summary>
    /// Serves POST api/CustomerProductList with a Product body.
    /// </summary>
    public class CustomerProductListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel customerproductlist([FromBody] Product model)
        {
            return BL.CustomerProductList(model);
        }

    }

    /// <summary>
    /// Serves POST api/CustomerProductListHistory. It takes the same Product body as
    /// CustomerProductList but calls its own BusinessLogic method.
    /// </summary>
    public class CustomerProductListHistoryController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel customerproductlisthistory([FromBody] Product model)
        {
            return BL.CustomerProductListHistory(model);
        }

    }

    /// <summary>
    /// Serves POST api/DownloadPDFCustomerStatementToDateWhatsapp. PDFRequest is shared with
    /// DownloadPDFCustomerStatementWhatsapp and EmployeeWiseSalesOrderReportWhatsapp.
    /// </summary>
    public class DownloadPDFCustomerStatementToDateWhatsappController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel downloadpdfcustomerstatementtodatewhatsapp([FromBody] PDFRequest model)
        {
            return BL.DownloadPDFCustomerStatementToDateWhatsapp(model);
        }

    }

    /// <summary>
    /// Serves POST api/DownloadPDFCustomerStatementWhatsapp with a PDFRequest body.
    /// </summary>
    public class DownloadPDFCustomerStatementWhatsappController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel downloadpdfcustomerstatementwhatsapp([FromBody] PDFRequest model)
        {
            return BL.DownloadPDFCustomerStatementWhatsapp(model);
        }

    }

    /// <summary>
    /// Serves POST api/DownloadPDFInvoiceByProduct. ReportInvByProductRequest is also the body of
    /// ReportInvByProduct and ReportInvoiceSummary.
    /// </summary>
    public class DownloadPDFInvoiceByProductController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel downloadpdfinvoicebyproduct([FromBody] ReportInvByProductRequest model)
        {
            return BL.DownloadPDFInvoiceByProduct(model);
        }

    }

    /// <summary>
    /// Serves POST api/DuplicateInvoiceDetails. Invoice is also the body of GetAPInvoiceDetails and
    /// ReInvoice.
    /// </summary>
    public class DuplicateInvoiceDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel duplicateinvoicedetails([FromBody] Invoice model)
        {
            return BL.DuplicateInvoiceDetails(model);
        }

    }

    /// <summary>
    /// Serves POST api/EditSODetails. SalesOrder is also the body of EditSODetailsWithFOC,
    /// GetSalesOrderDetails, PickListDetails and ReOrderSO.
    /// </summary>
    public class EditSODetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel editsodetails([FromBody] SalesOrder model)
        {
            return BL.EditSODetails(model);
        }

    }

    /// <summary>
    /// Serves POST api/EditSODetailsWithFOC. It takes the same SalesOrder body as EditSODetails but
    /// calls a separate BusinessLogic method.
    /// </summary>
    public class EditSODetailsWithFOCController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel editsodetailswithfoc([FromBody] SalesOrder model)
        {
            return BL.EditSODetailsWithFOC(model);
        }

    }

    /// <summary>
    /// Serves POST api/EmployeeWiseSalesOrderReportWhatsapp with a PDFRequest body.
    /// </summary>
    public class EmployeeWiseSalesOrderReportWhatsappController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel employeewisesalesorderreportwhatsapp([FromBody] PDFRequest model)
        {
            return BL.EmployeeWiseSalesOrderReportWhatsapp(model);
        }

    }

    /// <summary>
    /// Serves POST api/GetAPInvoiceDetails with an Invoice body.
    /// </summary>
    public class GetAPInvoiceDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel getapinvoicedetails([FromBody] Invoice model)
        {
            return BL.GetAPInvoiceDetails(model);
        }

    }

    /// <summary>
    /// Serves POST api/GetInvoiceForIncomingPayment with a Receipt body; no other endpoint here
    /// uses that type.
    /// </summary>
    public class GetInvoiceForIncomingPaymentController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel getinvoiceforincomingpayment([FromBody] Receipt model)
        {
            return BL.GetInvoiceForIncomingPayment(model);
        }

    }

    /// <summary>
    /// Serves POST api/GetItemBinLocation with the same ItemBinLocRequest body as
    /// AvailableBinInWarehouse.
    /// </summary>
    public class GetItemBinLocationController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel getitembinlocation([FromBody] ItemBinLocRequest model)
        {
            return BL.GetItemBinLocation(model);
        }

    }

    /// <summary>
    /// Serves POST api/GetPurchaseOrderDetails with a PurchaseOrder body.
    /// </summary>
    public class GetPurchaseOrderDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel getpurchaseorderdetails([FromBody] PurchaseOrder model)
        {
            return BL.GetPurchaseOrderDetails(model);
        }

    }

    /// <summary>
    /// Serves POST api/GetSalesOrderDetails with a SalesOrder body.
    /// </summary>
    public class GetSalesOrderDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel getsalesorderdetails([FromBody] SalesOrder model)
        {
            return BL.GetSalesOrderDetails(model);
        }

    }

    /// <summary>
    /// Serves GET api/GetSalesOrderDetailsAll. Unlike GetSalesOrderDetails, it takes no request
    /// body at all.
    /// </summary>
    public class GetSalesOrderDetailsAllController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpGet]
        public ResponseModel getsalesorderdetailsall()
        {
            return BL.GetSalesOrderDetailsAll();
        }

    }

    /// <summary>
    /// Serves POST api/GetSalesPersonActivity with an SPActivity body.
    /// </summary>
    public class GetSalesPersonActivityController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel getsalespersonactivity([FromBody] SPActivity model)
        {
            return BL.GetSalesPersonActivity(model);
        }

    }

    /// <summary>
    /// Serves GET api/GetStringDetails; it takes no input.
    /// </summary>
    public class GetStringDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpGet]
        public ResponseModel getstringdetails()
        {
            return BL.GetStringDetails();
        }

    }

    /// <summary>
    /// Serves POST api/InvoiceList_App. The underscore stays in the URL, because the controller
    /// segment is the class name minus the Controller suffix.
    /// </summary>
    public class InvoiceList_AppController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel invoicelist_app([FromBody] CurrentUser model)
        {
            return BL.InvoiceList_App(model);
        }

    }

    /// <summary>
    /// Serves GET api/ItemGroupList.
    /// </summary>
    public class ItemGroupListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpGet]
        public ResponseModel itemgrouplist()
        {
            return BL.ItemGroupList();
        }

    }

    /// <summary>
    /// Serves POST api/ItemUOMDetails. The body type and the BusinessLogic method share the name
    /// ItemUOMDetails.
    /// </summary>
    public class ItemUOMDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel itemuomdetails([FromBody] ItemUOMDetails model)
        {
            return BL.ItemUOMDetails(model);
        }

    }

    /// <summary>
    /// Serves POST api/OutgoingPaymentDetails. ReceiptNumber is also the body of ReceiptDetails.
    /// </summary>
    public class OutgoingPaymentDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel outgoingpaymentdetails([FromBody] ReceiptNumber model)
        {
            return BL.OutgoingPaymentDetails(model);
        }

    }

    /// <summary>
    /// Serves POST api/OutgoingPaymentList with a CurrentUser body.
    /// </summary>
    public class OutgoingPaymentListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel outgoingpaymentlist([FromBody] CurrentUser model)
        {
            return BL.OutgoingPaymentList(model);
        }

    }

    /// <summary>
    /// Serves POST api/OutstandingInvoiceList_App with a Customer body.
    /// </summary>
    public class OutstandingInvoiceList_AppController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel outstandinginvoicelist_app([FromBody] Customer model)
        {
            return BL.OutstandingInvoiceList_App(model);
        }

    }

    /// <summary>
    /// Serves POST api/PickList with a CurrentUser body.
    /// </summary>
    public class PickListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel picklist([FromBody] CurrentUser model)
        {
            return BL.PickList(model);
        }

    }

    /// <summary>
    /// Serves POST api/PickListDetails with a SalesOrder body.
    /// </summary>
    public class PickListDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel picklistdetails([FromBody] SalesOrder model)
        {
            return BL.PickListDetails(model);
        }

    }

    /// <summary>
    /// Serves POST api/PostingAPInvoiceWithPayment with a PurchaseInvoiceHeader body.
    /// </summary>
    public class PostingAPInvoiceWithPaymentController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel postingapinvoicewithpayment([FromBody] PurchaseInvoiceHeader model)
        {
            return BL.PostingAPInvoiceWithPayment(model);
        }

    }

    /// <summary>
    /// Serves POST api/PostingInventoryTransferBinToBin with an InventoryTransfer body.
    /// </summary>
    public class PostingInventoryTransferBinToBinController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel postinginventorytransferbintobin([FromBody] InventoryTransfer model)
        {
            return BL.PostingInventoryTransferBinToBin(model);
        }

    }

    /// <summary>
    /// Serves POST api/PostingJournalEntries. The body type and the BusinessLogic method share the
    /// name PostingJournalEntries.
    /// </summary>
    public class PostingJournalEntriesController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel postingjournalentries([FromBody] PostingJournalEntries model)
        {
            return BL.PostingJournalEntries(model);
        }

    }

    /// <summary>
    /// Serves POST api/PostingPickList with a PostingPickList body.
    /// </summary>
    public class PostingPickListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel postingpicklist([FromBody] PostingPickList model)
        {
            return BL.PostingPickList(model);
        }

    }

    /// <summary>
    /// Serves POST api/PostingScheduleCustomer with a PostingScheduleCustomerHeader body.
    /// </summary>
    public class PostingScheduleCustomerController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel postingschedulecustomer([FromBody] PostingScheduleCustomerHeader model)
        {
            return BL.PostingScheduleCustomer(model);
        }

    }

    /// <summary>
    /// Serves POST api/PostingServiceInvoice with a PostingInvoiceHeader body.
    /// </summary>
    public class PostingServiceInvoiceController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel postingserviceinvoice([FromBody] PostingInvoiceHeader model)
        {
            return BL.PostingServiceInvoice(model);
        }

    }

    /// <summary>
    /// Serves POST api/ProductListForTransfer. StockSummaryRequest is also the body of
    /// ReportStockMovement and ReportStockSummary.
    /// </summary>
    public class ProductListForTransferController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel productlistfortransfer([FromBody] StockSummaryRequest model)
        {
            return BL.ProductListForTransfer(model);
        }

    }

    /// <summary>
    /// Serves POST api/PurchaseInvoiceList with a CurrentUser body.
    /// </summary>
    public class PurchaseInvoiceListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel purchaseinvoicelist([FromBody] CurrentUser model)
        {
            return BL.PurchaseInvoiceList(model);
        }

    }

    /// <summary>
    /// Serves POST api/PurchaseOrderList with a CurrentUser body.
    /// </summary>
    public class PurchaseOrderListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel purchaseorderlist([FromBody] CurrentUser model)
        {
            return BL.PurchaseOrderList(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReInvoice with an Invoice body.
    /// </summary>
    public class ReInvoiceController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reinvoice([FromBody] Invoice model)
        {
            return BL.ReInvoice(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReInvoiceList with a Customer body.
    /// </summary>
    public class ReInvoiceListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reinvoicelist([FromBody] Customer model)
        {
            return BL.ReInvoiceList(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReOrderDO with a DeliveryOrder body.
    /// </summary>
    public class ReOrderDOController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reorderdo([FromBody] DeliveryOrder model)
        {
            return BL.ReOrderDO(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReOrderDOList with a Customer body.
    /// </summary>
    public class ReOrderDOListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reorderdolist([FromBody] Customer model)
        {
            return BL.ReOrderDOList(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReOrderSO with a SalesOrder body.
    /// </summary>
    public class ReOrderSOController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reorderso([FromBody] SalesOrder model)
        {
            return BL.ReOrderSO(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReOrderSOList with a Customer body.
    /// </summary>
    public class ReOrderSOListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reordersolist([FromBody] Customer model)
        {
            return BL.ReOrderSOList(model);
        }

    }

    /// <summary>
    /// Serves GET api/ReceiptBankTransferPayType.
    /// </summary>
    public class ReceiptBankTransferPayTypeController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpGet]
        public ResponseModel receiptbanktransferpaytype()
        {
            return BL.ReceiptBankTransferPayType();
        }

    }

    /// <summary>
    /// Serves POST api/ReceiptDetails with the same ReceiptNumber body as OutgoingPaymentDetails.
    /// </summary>
    public class ReceiptDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel receiptdetails([FromBody] ReceiptNumber model)
        {
            return BL.ReceiptDetails(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReceiptList with a CurrentUser body.
    /// </summary>
    public class ReceiptListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel receiptlist([FromBody] CurrentUser model)
        {
            return BL.ReceiptList(model);
        }

    }

    /// <summary>
    /// Serves GET api/ReportCustomerCreditTermsList.
    /// </summary>
    public class ReportCustomerCreditTermsListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpGet]
        public ResponseModel reportcustomercredittermslist()
        {
            return BL.ReportCustomerCreditTermsList();
        }

    }

    /// <summary>
    /// Serves POST api/ReportCustomerOutstandingInvoice. ReportCustomerStatementRequest also serves
    /// ReportCustomerStatement, ReportCustomerStatementToDate, ReportReceipt, ReportReceiptSummary
    /// and ReportSettlement.
    /// </summary>
    public class ReportCustomerOutstandingInvoiceController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reportcustomeroutstandinginvoice([FromBody] ReportCustomerStatementRequest model)
        {
            return BL.ReportCustomerOutstandingInvoice(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReportCustomerStatement.
    /// </summary>
    public class ReportCustomerStatementController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reportcustomerstatement([FromBody] ReportCustomerStatementRequest model)
        {
            return BL.ReportCustomerStatement(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReportCustomerStatementToDate.
    /// </summary>
    public class ReportCustomerStatementToDateController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reportcustomerstatementtodate([FromBody] ReportCustomerStatementRequest model)
        {
            return BL.ReportCustomerStatementToDate(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReportInvByProduct with a ReportInvByProductRequest body.
    /// </summary>
    public class ReportInvByProductController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reportinvbyproduct([FromBody] ReportInvByProductRequest model)
        {
            return BL.ReportInvByProduct(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReportInvoiceSummary with a ReportInvByProductRequest body.
    /// </summary>
    public class ReportInvoiceSummaryController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reportinvoicesummary([FromBody] ReportInvByProductRequest model)
        {
            return BL.ReportInvoiceSummary(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReportReceipt.
    /// </summary>
    public class ReportReceiptController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reportreceipt([FromBody] ReportCustomerStatementRequest model)
        {
            return BL.ReportReceipt(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReportReceiptSummary.
    /// </summary>
    public class ReportReceiptSummaryController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reportreceiptsummary([FromBody] ReportCustomerStatementRequest model)
        {
            return BL.ReportReceiptSummary(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReportSalesReturn with a ReportSalesReturnRequest body.
    /// </summary>
    public class ReportSalesReturnController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reportsalesreturn([FromBody] ReportSalesReturnRequest model)
        {
            return BL.ReportSalesReturn(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReportSalesSummary with a SalesSummary body.
    /// </summary>
    public class ReportSalesSummaryController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reportsalessummary([FromBody] SalesSummary model)
        {
            return BL.ReportSalesSummary(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReportSavedReceiptSummary with a ReportSavedReceiptRequest body.
    /// </summary>
    public class ReportSavedReceiptSummaryController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reportsavedreceiptsummary([FromBody] ReportSavedReceiptRequest model)
        {
            return BL.ReportSavedReceiptSummary(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReportSettlement with a ReportCustomerStatementRequest body.
    /// </summary>
    public class ReportSettlementController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reportsettlement([FromBody] ReportCustomerStatementRequest model)
        {
            return BL.ReportSettlement(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReportSettlementWithReceipt. It takes its own
    /// ReportSettlementWithReceiptRequest body, not the one ReportSettlement takes.
    /// </summary>
    public class ReportSettlementWithReceiptController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reportsettlementwithreceipt([FromBody] ReportSettlementWithReceiptRequest model)
        {
            return BL.ReportSettlementWithReceipt(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReportStockMovement with a StockSummaryRequest body.
    /// </summary>
    public class ReportStockMovementController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reportstockmovement([FromBody] StockSummaryRequest model)
        {
            return BL.ReportStockMovement(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReportStockSummary with a StockSummaryRequest body.
    /// </summary>
    public class ReportStockSummaryController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reportstocksummary([FromBody] StockSummaryRequest model)
        {
            return BL.ReportStockSummary(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReportStockSummaryAllItem. Its InventoryReport body differs from the
    /// StockSummaryRequest that ReportStockSummary takes.
    /// </summary>
    public class ReportStockSummaryAllItemController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reportstocksummaryallitem([FromBody] InventoryReport model)
        {
            return BL.ReportStockSummaryAllItem(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReportSupplierStatement. ReportSupplierStatementRequest is shared with
    /// ReportSupplierStatementToDate.
    /// </summary>
    public class ReportSupplierStatementController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reportsupplierstatement([FromBody] ReportSupplierStatementRequest model)
        {
            return BL.ReportSupplierStatement(model);
        }

    }

    /// <summary>
    /// Serves POST api/ReportSupplierStatementToDate.
    /// </summary>
    public class ReportSupplierStatementToDateController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel reportsupplierstatementtodate([FromBody] ReportSupplierStatementRequest model)
        {
            return BL.ReportSupplierStatementToDate(model);
        }

    }

    /// <summary>
    /// Serves POST api/RouteSchedulerList with a CurrentUserRouteScheduler body rather than plain
    /// CurrentUser.
    /// </summary>
    public class RouteSchedulerListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel routeschedulerlist([FromBody] CurrentUserRouteScheduler model)
        {
            return BL.RouteSchedulerList(model);
        }

    }

    /// <summary>
    /// Serves POST api/SalesOrderList with a CurrentUser body.
    /// </summary>
    public class SalesOrderListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel salesorderlist([FromBody] CurrentUser model)
        {
            return BL.SalesOrderList(model);
        }

    }

    /// <summary>
    /// Serves POST api/SalesReturnDetails with a SalesReturn body.
    /// </summary>
    public class SalesReturnDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel salesreturndetails([FromBody] SalesReturn model)
        {
            return BL.SalesReturnDetails(model);
        }

    }

    /// <summary>
    /// Serves POST api/SalesReturnList with a CurrentUser body.
    /// </summary>
    public class SalesReturnListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel salesreturnlist([FromBody] CurrentUser model)
        {
            return BL.SalesReturnList(model);
        }

    }

    /// <summary>
    /// Serves POST api/ScheduleCustomerDetails with a ScheduleCustomerHeader body.
    /// </summary>
    public class ScheduleCustomerDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel schedulecustomerdetails([FromBody] ScheduleCustomerHeader model)
        {
            return BL.ScheduleCustomerDetails(model);
        }

    }

    /// <summary>
    /// Serves GET api/ScheduleCustomerList.
    /// </summary>
    public class ScheduleCustomerListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpGet]
        public ResponseModel schedulecustomerlist()
        {
            return BL.ScheduleCustomerList();
        }

    }

    /// <summary>
    /// Serves POST api/SettlementByDate with a CurrentUser body.
    /// </summary>
    public class SettlementByDateController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel settlementbydate([FromBody] CurrentUser model)
        {
            return BL.SettlementByDate(model);
        }

    }

    /// <summary>
    /// Serves GET api/SettlementDenomination.
    /// </summary>
    public class SettlementDenominationController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpGet]
        public ResponseModel settlementdenomination()
        {
            return BL.SettlementDenomination();
        }

    }

    /// <summary>
    /// Serves POST api/SettlementDetails with a Settlement body.
    /// </summary>
    public class SettlementDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel settlementdetails([FromBody] Settlement model)
        {
            return BL.SettlementDetails(model);
        }

    }

    /// <summary>
    /// Serves GET api/SettlementExpenses.
    /// </summary>
    public class SettlementExpensesController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpGet]
        public ResponseModel settlementexpenses()
        {
            return BL.SettlementExpenses();
        }

    }

    /// <summary>
    /// Serves POST api/SettlementList with a CurrentUser body.
    /// </summary>
    public class SettlementListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel settlementlist([FromBody] CurrentUser model)
        {
            return BL.SettlementList(model);
        }

    }

    /// <summary>
    /// Serves POST api/SettlementTotalCash with a SettlementCashRequest body.
    /// </summary>
    public class SettlementTotalCashController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel settlementtotalcash([FromBody] SettlementCashRequest model)
        {
            return BL.SettlementTotalCash(model);
        }

    }

    /// <summary>
    /// Serves POST api/SettlementTotalPayment. It takes a CurrentUser body, unlike
    /// SettlementTotalCash.
    /// </summary>
    public class SettlementTotalPaymentController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel settlementtotalpayment([FromBody] CurrentUser model)
        {
            return BL.SettlementTotalPayment(model);
        }

    }

    /// <summary>
    /// Serves GET api/UomDetailList.
    /// </summary>
    public class UomDetailListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpGet]
        public ResponseModel uomdetaillist()
        {
            return BL.UomDetailList();
        }

    }

    /// <summary>
    /// Serves POST api/UserList with a CurrentUser body.
    /// </summary>
    public class UserListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel userlist([FromBody] CurrentUser model)
        {
            return BL.UserList(model);
        }

    }

    /// <summary>
    /// Serves POST api/UserSettingFlag with a CurrentUser body.
    /// </summary>
    public class UserSettingFlagController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel usersettingflag([FromBody] CurrentUser model)
        {
            return BL.UserSettingFlag(model);
        }

    }

    /// <summary>
    /// Serves POST api/VendorDetails with a Vendor body.
    /// </summary>
    public class VendorDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel vendordetails([FromBody] Vendor model)
        {
            return BL.VendorDetails(model);
        }

    }

    /// <summary>
    /// Serves GET api/VendorList.
    /// </summary>
    public class VendorListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpGet]
        public ResponseModel vendorlist()
        {
            // Calls VendorList_New rather than a method named VendorList, so renaming either one
            // must keep this pairing.
            return BL.VendorList_New();
        }

    }

    /// <summary>
    /// Serves GET api/WarehouseList.
    /// </summary>
    public class WarehouseListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpGet]
        public ResponseModel warehouselist()
        {
            return BL.WarehouseList();
        }

    }
}
