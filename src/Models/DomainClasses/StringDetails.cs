/*
 * Gathers many small transfer classes in one namespace: connection and sign-in settings, repair
 * guide entries, request filters, ITHeader and GRPOHeader documents with their lines, batch and
 * serial records, item and product master rows, and result objects that pair a document number
 * with error text. Several are nested: ITHeader owns ITDetails lines, GRPOHeader owns GRPODetails
 * lines that each own BatchNum and SerialNum lists, and CashIn and CashOut each own detail lists.
 * None of the classes has logic or constructors, so every list and string starts null until a
 * caller sets it.
 */
using System.Collections.Generic;
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    /// <summary>
    /// Holds two credential sets (CompanyDB/Username/Password and Server/DBUsername/DBPassword),
    /// plus SLDServer, DBServerType and two prebuilt connection strings; nothing here keeps the
    /// prebuilt strings in step with the separate fields.
    /// </summary>
    public class StringDetails
    {
        public string CompanyDB { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }

        public string Server { get; set; }
        public string DBUsername { get; set; }
        public string DBPassword { get; set; }
        public string SLDServer { get; set; }

        public string DBServerType { get; set; }

        public string OverAllSQLConnectionString { get; set; }

        public string OverAllSAPConnect { get; set; }
    }
    public class RepairGuide
    {
        public string Guide { get; set; }
        /// <summary>
        /// Price is a double, so decimal fractions such as 0.1 are not stored exactly, and a sum of
        /// several prices can show rounding drift.
        /// </summary>
        public double Price { get; set; }
    }

    public class GetPODetails
    {
        public string DocNum { get; set; }
    }

    public class GetITDetails
    {
        public string DocDueDate { get; set; }
        public string ToWhsCode { get; set; }
    }

    /// <summary>
    /// Groups batch and serial records side by side; either list may be null or empty, and both can
    /// be set at once.
    /// </summary>
    public class SerailBatch 
    {
        public List<BatchDetails> BatchDetails { get; set; }
        public List<SerialDetails> SerialDetails { get; set; }
    }

    public class BatchDetails
    {
        public string ItemCode { get; set; }
        public string WhsCode { get; set; }
        /// <summary>
        /// Quantity is a string here, so a numeric check such as quantity greater than zero needs
        /// parsing first; AdminissionDate is likewise text.
        /// </summary>
        public string Quantity { get; set; }
        public string BatchNo { get; set; }
        public string AdminissionDate { get; set; }
    }

    /// <summary>
    /// Mirrors BatchDetails field for field, except that SerialNo takes the place of BatchNo.
    /// </summary>
    public class SerialDetails
    {
        public string ItemCode { get; set; }
        public string WhsCode { get; set; }
        public string Quantity { get; set; }
        public string SerialNo { get; set; }
        public string AdminissionDate { get; set; }
    }

    /// <summary>
    /// Warehouses and dates sit at the top and the lines sit in ITDetails; each line repeats
    /// FromWhsCode and ToWhsCode, and nothing here forces them to match the header.
    /// </summary>
    public class ITHeader
    {
        public string FromWhsCode { get; set; }
        public string ToWhsCode { get; set; }
        public string DocDate { get; set; }
        public string DocDueDate { get; set; }
        public List<ITDetails> ITDetails { get; set; }
    }

    public class ITDetails
    {
        public string DocNum { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string UomName { get; set; }
        public string FromWhsCode { get; set; }
        public string InStock { get; set; }
        public string ToWhsCode { get; set; }
        /// <summary>
        /// Qty, InStock, DocEntry and LineNum are all strings, so sorting by LineNum as text puts
        /// "10" before "2".
        /// </summary>
        public string Qty { get; set; }
        public string ObjectType { get; set; }
        public string DocEntry { get; set; }
        public string LineNum { get; set; }
        public string ItemType { get; set; }

    }

    /// <summary>
    /// Header keyed by CardCode, with NumAtCard and two date strings; its lines live in
    /// GRPODetails.
    /// </summary>
    public class GRPOHeader
    {
        public string CardCode { get; set; }
        public string CardName { get; set; }
        public string NumAtCard { get; set; }
        public string DocDate { get; set; }
        public string DocDueDate { get; set; }
        public List<GRPODetails> GRPODetails { get; set; }
    }

    public class GRPODetails
    {
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string Qty { get; set; }
        public string ObjectType { get; set; }
        public string DocEntry { get; set; }
        public string LineNum { get; set; }
        /// <summary>
        /// Each line can carry batch entries, serial entries or both. The class does not check that
        /// their Qty values add up to the line Qty; for example, a line Qty of 5 with batches of 2
        /// and 2 is accepted as is.
        /// </summary>
        public List<BatchNum> BatchNum { get; set; }
        public List<SerialNum> SerialNum { get; set; }
    }

    public class BatchNum
    {
        public string BatchNo { get; set; }
        public string Qty { get; set; }
    }

    public class SerialNum
    {
        public string SerialNo { get; set; }
        public string Qty { get; set; }
    }

    /// <summary>
    /// AvailableQty is a double while every other member is a string, and ExpDate is text rather
    /// than a date.
    /// </summary>
    public class ItemMaster
    {
        public string StockCode { get; set; }
        public string Description { get; set; }
        public double AvailableQty { get; set; }
        public string AvailableBatch { get; set; }
        public string location { get; set; }
        public string Warehouse { get; set; }
        public string uom { get; set; }
        public string ExpDate { get; set; }



    }

    public class T1
    {
        /// <summary>
        /// T1 holds one batch with its quantity and a T4 list, and each T4 gives a BinLocation and
        /// a BinQuantity. Nothing makes the BinQuantity values sum to BatchQuantity, and both use
        /// double.
        /// </summary>
        public string Batch { get; set; }
        public double BatchQuantity { get; set; }
        public List<T4> T4 { get; set; }
    }
    public class T4
    {
        public string BinLocation { get; set; }
        public double BinQuantity { get; set; }
    }
    public class Address
    {
        public string District { get; set; }
        public string City { get; set; }
        public string Area { get; set; }
        /// <summary>
        /// Pincode is a string, so leading zeros are kept.
        /// </summary>
        public string Pincode { get; set; }
    }

    public class ProductMaster
    {
        public string StockCode { get; set; }
        public string Description { get; set; }
        public string UOM { get; set; }
    }

    public class GetFinishedGoodsMaster
    {
        public string ItemCode { get; set; }
    }

    /// <summary>
    /// DraftPO and the result classes after it pair document numbers with an Error string; nothing
    /// in them stops both from being set or both from being left null, so readers must check each
    /// one.
    /// </summary>
    public class DraftPO
    {
        public string DocNum { get; set; }
        public string Error { get; set; }
    }

    /// <summary>
    /// ProdcutionGIGR carries three document numbers together, so its single Error applies to the
    /// whole set rather than to one of them.
    /// </summary>
    public class ProdcutionGIGR
    {
        public string PODocNum { get; set; }
        public string RFPDocNum { get; set; }
        public string IFPDocNum { get; set; }
        public string Error { get; set; }
    }
    public class InventoryTransferReturn
    {
        public string DocNum { get; set; }
        public string Error { get; set; }
    }
    public class IncomingPaymentReturn
    {
        public string DocNum { get; set; }
        public string Error { get; set; }
    }

    public class InvoiceReturn
    {
        public string DocNum { get; set; }
        public string Error { get; set; }
    }

    /// <summary>
    /// InvoiceReceipt adds ReceiptNo and MailStatus to the DocNum and Error pair.
    /// </summary>
    public class InvoiceReceipt
    {
        public string DocNum { get; set; }
        public string ReceiptNo { get; set; }
        public string Error { get; set; }
        public string MailStatus { get; set; }
    }

    public class DownloadPDFurl
    {
        public string ReportURL { get; set; }
    }

    /// <summary>
    /// Every amount, rate, flag and date in CashIn is a string, including PaidAmount, CurrencyRate
    /// and IsCancelled, so arithmetic or comparisons need parsing, and an unset value is null
    /// rather than zero.
    /// </summary>
    public class CashIn
    {
        /// <summary>
        /// Like PurchaseInvoiceHeader, the object carries its own database name and sign-in values.
        /// </summary>
        public string DBName { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string CostCenterCodeAndName { get; set; }
        public string ReceiptDate { get; set; }
        public string BReceiptNo { get; set; }
        public string RefNo { get; set; }
        public string Remark { get; set; }
        public string IsCancelled { get; set; }
        public string CancelledDate { get; set; }
        /// <summary>
        /// ReceiptDate and ReceiptDateString are separate strings, and nothing keeps them in step.
        /// </summary>
        public string ReceiptDateString { get; set; }
        public string AccountNo { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public string Paymode { get; set; }
        public string BankCode { get; set; }
        public string ChequeNo { get; set; }
        public string ChequeDateString { get; set; }
        public string paymentType { get; set; }
        /// <summary>
        /// Each amount appears twice, plain and F-prefixed (for example PaidAmount and
        /// FPaidAmount), and the class computes neither from the other or from CurrencyRate.
        /// </summary>
        public string CurrencyCode { get; set; }
        public string CurrencyRate { get; set; }
        public string Status { get; set; }
        public string Mode { get; set; }
        public string DepositNo { get; set; }
        public string CreditAmount { get; set; }
        public string FCreditAmount { get; set; }
        public string PaidAmount { get; set; }
        public string FPaidAmount { get; set; }
        public string DepositAmount { get; set; }
        public string FDepositAmount { get; set; }
        public string AdvancePaymentAmount { get; set; }
        public string FAdvancePaymentAmount { get; set; }
        public string Debitamount { get; set; }
        public string FDebitAmount { get; set; }
        public string DeliveryAddress { get; set; }
        public string WrightOff { get; set; }
        public string TotalCustomerPaidAmount { get; set; }
        public string ExcessPaidAmount { get; set; }
        public string Balance { get; set; }
        public string CompanyCode { get; set; }
        public string CreateUser { get; set; }
        public string BankPaymentType { get; set; }
        public string BankTransferDate { get; set; }

        

        /// <summary>
        /// Null until assigned, since no constructor creates it.
        /// </summary>
        public List<CashInDetails> CashInDetails { get; set; }
    }

    public class CashInDetails
    {
        public string AccountCode { get; set; }
        public string Description { get; set; }
        public string PaidAmount { get; set; }
        public string ChDate { get; set; }
        public string BankName { get; set; }
        public string VendorName { get; set; }
        public string TaxCode { get; set; }
    }

    /// <summary>
    /// CashOut repeats CashIn's members one for one, but its detail list uses the separate
    /// CashOutDetails type, so code written for one cannot take the other without mapping.
    /// </summary>
    public class CashOut
    {
        public string DBName { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string CostCenterCodeAndName { get; set; }
        public string ReceiptDate { get; set; }
        public string BReceiptNo { get; set; }
        public string RefNo { get; set; }
        public string Remark { get; set; }
        public string IsCancelled { get; set; }
        public string CancelledDate { get; set; }
        public string ReceiptDateString { get; set; }
        public string AccountNo { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public string Paymode { get; set; }
        public string BankCode { get; set; }
        public string ChequeNo { get; set; }
        public string ChequeDateString { get; set; }
        public string paymentType { get; set; }
        public string CurrencyCode { get; set; }
        public string CurrencyRate { get; set; }
        public string Status { get; set; }
        public string Mode { get; set; }
        public string DepositNo { get; set; }
        public string CreditAmount { get; set; }
        public string FCreditAmount { get; set; }
        public string PaidAmount { get; set; }
        public string FPaidAmount { get; set; }
        public string DepositAmount { get; set; }
        public string FDepositAmount { get; set; }
        public string AdvancePaymentAmount { get; set; }
        public string FAdvancePaymentAmount { get; set; }
        public string Debitamount { get; set; }
        public string FDebitAmount { get; set; }
        public string DeliveryAddress { get; set; }
        public string WrightOff { get; set; }
        public string TotalCustomerPaidAmount { get; set; }
        public string ExcessPaidAmount { get; set; }
        public string Balance { get; set; }
        public string CompanyCode { get; set; }
        public string CreateUser { get; set; }
        public string BankPaymentType { get; set; }
        public string BankTransferDate { get; set; }

        public List<CashOutDetails> CashOutDetails { get; set; }
    }

    /// <summary>
    /// Same members as CashInDetails, with PaidAmount and ChDate also held as text.
    /// </summary>
    public class CashOutDetails
    {
        public string AccountCode { get; set; }
        public string Description { get; set; }
        public string PaidAmount { get; set; }
        public string ChDate { get; set; }
        public string BankName { get; set; }
        public string VendorName { get; set; }
        public string TaxCode { get; set; }
    }



}
