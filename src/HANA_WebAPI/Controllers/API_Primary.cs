/*
 * Exposes business operations over HTTP as ASP.NET Web API controllers, each with one action that
 * hands its request model straight to a BusinessLogic method and returns that method's
 * ResponseModel unchanged. Lookups that take no input are GET actions. The rest are POST actions
 * whose single parameter is bound from the request body. No controller validates, transforms or
 * catches anything, so input checks, error reporting and the shape of each ResponseModel are all
 * decided inside BusinessLogic. Each controller creates its own BusinessLogic in a field
 * initializer, so these fields share no state between controllers.
 */
using DorvoTor.Models.BusinessLayer;
using DorvoTor.Models.DomainClasses;
using System.Net.Http;
using System.Web.Http;

namespace DorvoTor.Controllers
{
    /// <summary>
    /// Lists cash-out records for the posted CurrentUser. The same CurrentUser type also drives the
    /// GRPO list, invoice list and location-based login endpoints, so a change to that class
    /// reaches all of them.
    /// </summary>
    public class CashOutListController : ApiController
    {
        /// <summary>
        /// Runs when the controller is constructed. Web API's default activator builds a controller
        /// for each request, so each call gets a fresh BusinessLogic and nothing it keeps in fields
        /// carries over to the next request.
        /// </summary>
        private BusinessLogic BL = new BusinessLogic();

        /// <summary>
        /// [FromBody] makes Web API read this parameter from the request body with its media-type
        /// formatter. An empty or unreadable body leaves model null, and it is passed on as it is.
        /// </summary>
        [HttpPost]
        public ResponseModel cashoutlist([FromBody] CurrentUser model)
        {
            // Web API serializes the returned ResponseModel as the response body with a 200
            // status. An exception thrown by BusinessLogic is not caught here and reaches the
            // framework, which turns it into an error response.
            return BL.CashOutList(model);
        }

    }

    public class CategoryDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        /// <summary>
        /// Posts a Category model to read details for one category, while CategoryListController
        /// below returns categories without any input.
        /// </summary>
        [HttpPost]
        public ResponseModel categorydetails([FromBody] Category model)
        {
            return BL.CategoryDetails(model);
        }

    }

    public class CategoryListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        /// <summary>
        /// A GET with no parameters, so the result cannot depend on anything the caller sends, only
        /// on BusinessLogic and the data it reads.
        /// </summary>
        [HttpGet]
        public ResponseModel categorylist()
        {
            return BL.CategoryList();
        }

    }

    public class ConvertInvoiceFromDraftController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        /// <summary>
        /// Binds the same Invoice type as InvoiceDetailsController but calls the draft-conversion
        /// operation, so the two endpoints differ only in which BusinessLogic method receives the
        /// model.
        /// </summary>
        [HttpPost]
        public ResponseModel convertinvoicefromdraft([FromBody] Invoice model)
        {
            return BL.ConvertInvoiceFromDraft(model);
        }

    }

    public class DownloadPDFReceiptController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        /// <summary>
        /// The receipt, sales order and invoice PDF endpoints all post a DownloadPDFRequest and
        /// differ only in the BusinessLogic method they call. Because the return type is
        /// ResponseModel, any document content goes back inside that serialized object, not as a
        /// raw file stream.
        /// </summary>
        [HttpPost]
        public ResponseModel downloadpdfreceipt([FromBody] DownloadPDFRequest model)
        {
            return BL.DownloadPDFReceipt(model);
        }

    }

    public class DownloadPDFSalesOrderController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel downloadpdfsalesorder([FromBody] DownloadPDFRequest model)
        {
            return BL.DownloadPDFSalesorder(model);
        }

    }

    public class PostingBPCustomerController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        /// <summary>
        /// Binds a BPCustomer from the body and forwards it to PostingBPCustomer. The action name
        /// is used as written, and a rename changes the action name Web API exposes.
        /// </summary>
        [HttpPost]
        public ResponseModel PostingBPCustome([FromBody] BPCustomer model)
        {
            return BL.PostingBPCustomer(model);
        }

    }

    public class CustomerController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel customer([FromBody] Customer model)
        {
            return BL.Customer(model);
        }

    }

    public class CustomerListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        /// <summary>
        /// Takes a BPGroupList rather than a Customer, so the filter for the list is whatever that
        /// model carries.
        /// </summary>
        [HttpPost]
        public ResponseModel customerList([FromBody] BPGroupList model)
        {
            return BL.CustomerList(model);
        }
    }

    /// <summary>
    /// All four dashboard endpoints accept the same DashboardRequest, so a field added to it
    /// becomes available to collection, invoice, purchase and sales details alike.
    /// </summary>
    public class DashboardCollectionDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel dashboardcollectiondetails([FromBody] DashboardRequest model)
        {
            return BL.DashboardCollectionDetails(model);
        }

    }

    public class DashboardInvoiceDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel dashboardinvoicedetails([FromBody] DashboardRequest model)
        {
            return BL.DashboardInvoiceDetails(model);
        }

    }

    public class DashboardPurchaseDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel dashboardpurchasedetails([FromBody] DashboardRequest model)
        {
            return BL.DashboardPurchaseDetails(model);
        }

    }

    public class DashboardSalesDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel dashboardsalesdetails([FromBody] DashboardRequest model)
        {
            return BL.DashboardSalesDetails(model);
        }

    }

    public class DeliveryOrderDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel deliveryOrder([FromBody] DeliveryOrder model)
        {
            // Forwards to the DeliveryOrderDetails_New method of BusinessLogic. Pointing this at
            // another method changes the result for every caller of this endpoint.
            return BL.DeliveryOrderDetails_New(model);
        }
    }

    public class DeliveryOrderListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel Deliveryorderlist([FromBody] DeliveryOrderList model)
        {
            return BL.DeliveryList(model);
        }
    }

    /// <summary>
    /// The customer statement, receipt details, receipt summary and settlement report downloads all
    /// post a ReportCustomerStatementRequest, so changing that type affects all four.
    /// </summary>
    public class DownloadPDFCustomerStatementController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel downloadpdfcustomerstatement([FromBody] ReportCustomerStatementRequest model)
        {
            return BL.DownloadPDFCustomerStatement(model);
        }

    }

    public class DownloadPDFInvoiceController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel downloadpdfinvoice([FromBody] DownloadPDFRequest model)
        {
            return BL.DownloadPDFInvoice(model);
        }

    }

    public class DownloadPDFInvoiceSummaryController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        /// <summary>
        /// Uses ReportInvByProductRequest, the only report download here that does not take
        /// ReportCustomerStatementRequest or DownloadPDFRequest.
        /// </summary>
        [HttpPost]
        public ResponseModel downloadpdfinvoicesummary([FromBody] ReportInvByProductRequest model)
        {
            return BL.DownloadPDFInvoiceSummary(model);
        }

    }

    public class DownloadPDFReceiptDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel downloadpdfreceiptdetails([FromBody] ReportCustomerStatementRequest model)
        {
            return BL.DownloadPDFReceiptDetails(model);
        }

    }

    public class DownloadPDFReceiptSummaryController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel downloadpdfreceiptsummary([FromBody] ReportCustomerStatementRequest model)
        {
            return BL.DownloadPDFReceiptSummary(model);
        }

    }

    public class DownloadPDFSettlementReportController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel downloadpdfsettlementreport([FromBody] ReportCustomerStatementRequest model)
        {
            // The settlement report endpoint forwards to DownloadPDFSettlementStatement, so the
            // route name and the BusinessLogic name differ.
            return BL.DownloadPDFSettlementStatement(model);
        }

    }

    public class FilterCategoryController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();
        [HttpPost]
        public ResponseModel filtercategory([FromBody] FilterCategory model)
        {
            return BL.FilterCategory(model);
        }
    }

    public class GetStockDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        /// <summary>
        /// A GET without input. Whatever stock scope it covers is fixed inside GetStockDetails.
        /// </summary>
        [HttpGet]
        public ResponseModel stockdetails()
        {
            return BL.GetStockDetails();
        }

    }

    public class GRPODetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel grpodetails([FromBody] GRPORequest model)
        {
            // Reads one goods receipt from a GRPORequest, while GRPOListController lists them for
            // a CurrentUser.
            return BL.GRPODetails(model);
        }

    }

    public class GRPOListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel grpolist([FromBody] CurrentUser model)
        {
            return BL.GRPOList(model);
        }

    }

    public class InventoryTransferDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel inventorytransferdetails([FromBody] InventoryTransfer model)
        {
            return BL.InventoryTransferDetails(model);
        }

    }

    public class InventoryTransferListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        /// <summary>
        /// The transfer list and the transfer request list share StockTransferListRequest.
        /// </summary>
        [HttpPost]
        public ResponseModel inventorytransferlist([FromBody] StockTransferListRequest model)
        {
            return BL.InventoryTransferList(model);
        }

    }

    public class InventoryTransferRequestDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel inventorytransferrequestdetails([FromBody] InventoryTransReq model)
        {
            // Request details bind InventoryTransReq, unlike the posting endpoints, which bind
            // InventoryTransfer.
            return BL.InventoryTransferRequestDetails(model);
        }

    }

    public class InventoryTransferRequestListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel inventorytransferrequestlist([FromBody] StockTransferListRequest model)
        {
            return BL.InventoryTransferRequestList(model);
        }

    }

    public class InvoiceDetailsAllController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        /// <summary>
        /// A GET without input that forwards to GetInvoiceDetailsAll, whereas
        /// InvoiceDetailsController below posts an Invoice to narrow the lookup.
        /// </summary>
        [HttpGet]
        public ResponseModel invoicedetailsall()
        {
            return BL.GetInvoiceDetailsAll();
        }

    }

    public class InvoiceDetailsController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();
        [HttpPost]
        public ResponseModel invoice([FromBody] Invoice model)
        {
            return BL.GetInvoiceDetails(model);
        }
    }

    public class InvoiceListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel invoicelist([FromBody] CurrentUser model)
        {
            return BL.InvoiceList(model);
        }

    }

    public class LocationBasedLoginController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        /// <summary>
        /// Unlike the two login endpoints below, which bind a Login model, this one binds
        /// CurrentUser.
        /// </summary>
        [HttpPost]
        public ResponseModel locationbasedlogin([FromBody] CurrentUser model)
        {
            return BL.LocationBasedLogin(model);
        }
    }

    public class BPLoginController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        /// <summary>
        /// BPLogin and Login accept the same Login type and differ only in the BusinessLogic method
        /// they call.
        /// </summary>
        [HttpPost]
        public ResponseModel BPlogin([FromBody] Login model)
        {
            return BL.BPLogin(model);
        }

    }

    public class LoginController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel login([FromBody] Login model)
        {
            return BL.Login(model);
        }

    }

    public class OutstandingInvoiceListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        /// <summary>
        /// Takes a Customer model, the same type CustomerController posts, so both endpoints read
        /// whichever customer fields BusinessLogic uses from it.
        /// </summary>
        [HttpPost]
        public ResponseModel outstandinginvoicelist([FromBody] Customer model)
        {
            return BL.OutstandingInvoiceList(model);
        }

    }

    public class PostingAPInvoiceController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        /// <summary>
        /// Binds PostingInvoiceHeader. The draft, regular, particular-customer and app invoice
        /// posting endpoints bind the same header type and differ only in the BusinessLogic method
        /// they call.
        /// </summary>
        [HttpPost]
        public ResponseModel postingapinvoice([FromBody] PostingInvoiceHeader model)
        {
            return BL.PostingAPInvoice(model);
        }
    }

    public class PostingCashInController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        /// <summary>
        /// Cash-in and cash-out postings bind separate CashIn and CashOut types, while
        /// CashOutListController lists records by CurrentUser.
        /// </summary>
        [HttpPost]
        public ResponseModel postingcashin([FromBody] CashIn model)
        {
            return BL.PostingCashIn(model);
        }
    }

    public class PostingCashOutController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel postingcashout([FromBody] CashOut model)
        {
            return BL.PostingCashOut(model);
        }
    }

    public class PostingDeliveryOrderController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        /// <summary>
        /// Posts a PostingDeliveryOrderHeader. Reading delivery orders goes through
        /// DeliveryOrderDetailsController and DeliveryOrderListController, which bind other types.
        /// </summary>
        [HttpPost]
        public ResponseModel postingdeliveryorder([FromBody] PostingDeliveryOrderHeader model)
        {
            return BL.PostingDeliveryOrder(model);
        }

    }

    public class PostingDraftInvoiceController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel postingdraftinvoice([FromBody] PostingInvoiceHeader model)
        {
            return BL.PostingDraftInvoice(model);
        }
    }

    public class PostingGRPOController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        /// <summary>
        /// Binds PurchaseOrderHeader, the same type PostingPurchaseOrderController posts, so one
        /// header shape feeds both the goods receipt and the purchase order postings.
        /// </summary>
        [HttpPost]
        public ResponseModel postinggrpo([FromBody] PurchaseOrderHeader model)
        {
            return BL.PostingGRPO(model);
        }
    }

    public class PostingInventoryTransferController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel postinginventorytransfer([FromBody] InventoryTransfer model)
        {
            // Posts an InventoryTransfer, the same type InventoryTransferDetailsController binds
            // to read a transfer.
            return BL.PostingInventoryTransfer(model);
        }
    }

    public class PostingInventoryTransferRequestController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        /// <summary>
        /// Posting a transfer request binds InventoryTransfer, the same type as the transfer
        /// posting above, not the InventoryTransReq used to read request details.
        /// </summary>
        [HttpPost]
        public ResponseModel postinginventorytransferrequest([FromBody] InventoryTransfer model)
        {
            return BL.PostingInventoryTransferRequest(model);
        }
    }

    public class PostingInvoiceController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel postinginvoice([FromBody] PostingInvoiceHeader model)
        {
            return BL.PostingInvoice(model);
        }
    }

    public class PostingInvoiceForParticularCustomerController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel postinginvoiceforparticularcustomer([FromBody] PostingInvoiceHeader model)
        {
            // Same header type as PostingInvoiceController, routed to the particular-customer
            // posting method.
            return BL.PostingInvoiceForParticularCustomer(model);
        }
    }

    public class PostingInvoice_AppController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel postinginvoice_app([FromBody] PostingInvoiceHeader model)
        {
            // The route name ends in _app, but the call goes to PostingInvoiceWithPayment_App.
            return BL.PostingInvoiceWithPayment_App(model);
        }
    }

    public class PostingPurchaseOrderController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel postingpurchaseorder([FromBody] PurchaseOrderHeader model)
        {
            // Forwards to PostingPurchaseOrder_ToAPInvoice, so the endpoint named for purchase
            // orders calls the method whose name ends in ToAPInvoice.
            return BL.PostingPurchaseOrder_ToAPInvoice(model);
        }
    }

    public class PostingReceiptController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel postingreceipt([FromBody] IncomingPayment model)
        {
            // The receipt endpoint binds IncomingPayment and forwards it to
            // PostingIncomingPayment.
            return BL.PostingIncomingPayment(model);
        }
    }

    public class PostingSalesOrderByMobileNumberController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        /// <summary>
        /// The action keeps the controller's mixed-case name. It shares PostingSalesOrderHeader
        /// with PostingSalesOrderController and calls the mobile-number variant.
        /// </summary>
        [HttpPost]
        public ResponseModel PostingSalesOrderByMobileNumber([FromBody] PostingSalesOrderHeader model)
        {
            return BL.PostingSalesOrderByMobileNumber(model);
        }

    }

    public class PostingSalesOrderController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel postingsalesorder([FromBody] PostingSalesOrderHeader model)
        {
            return BL.PostingSalesOrder(model);
        }
    }

    public class PostingSalesReturnController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel postingsalesreturn([FromBody] PostingSalesReturnHeader model)
        {
            // Sales returns bind their own PostingSalesReturnHeader rather than the sales order
            // header.
            return BL.PostingSalesReturn(model);
        }
    }

    public class PostingSettlementController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel settlement([FromBody] PostingSettlementHeader model)
        {
            // The action is named settlement, and it forwards a PostingSettlementHeader to
            // PostingSettlement.
            return BL.PostingSettlement(model);
        }

    }

    public class ProductController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel product([FromBody] Product model)
        {
            // Posts a Product model for a single product, while ProductListController lists
            // products.
            return BL.Product(model);
        }

    }
    public class ProductListController : ApiController
    {
        private BusinessLogic BL = new BusinessLogic();

        [HttpPost]
        public ResponseModel productList([FromBody] StockSummaryRequest model)
        {
            // The product list takes a StockSummaryRequest, so any filtering or stock scope comes
            // from that model inside BusinessLogic.ProductList.
            return BL.ProductList(model);
        }

    }


}
