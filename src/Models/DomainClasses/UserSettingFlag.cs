/*
 * Per-user display and permission switches, almost all stored as strings rather than booleans, so
 * callers must compare them against whatever flag values the data source uses. The two discount
 * validation bounds are the only ints, and nothing here checks that From does not exceed To.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class UserSettingFlag
    {
        public string ShowLogo { get; set; }
        public string ShowSignature { get; set; }
        public string ShowPaidOrUnpaidImage { get; set; }
        public string ShowQRCode { get; set; }
        public string ShowUserName { get; set; }
        public string ShowUom { get; set; }
        public string ShowReturnDetails { get; set; }
        public string EditSO { get; set; }
        public string ShowOutstandingAmount { get; set; }
        public string ShowLocationPermission { get; set; }
        public string ShowDiscountAmount { get; set; }
        /// <summary>
        /// Both bounds default to 0 when unset, which gives a 0-to-0 range unless a caller assigns
        /// them.
        /// </summary>
        public int DiscountAmountValidationFrom { get; set; }
        public int DiscountAmountValidationTo { get; set; }
        public string ShowSalesOrder { get; set; }
        public string ShowDeliveryOrder { get; set; }
        public string ShowInvoice { get; set; }
        public string ShowAPInvoice { get; set; }
        public string ShowSalesReturn { get; set; }
        public string ShowCatelog { get; set; }
        public string ShowCustomer { get; set; }
        public string ShowProduct { get; set; }
        public string HaveSettlementByDate { get; set; }
        public string HaveEditPrice { get; set; }
        public string EditBillDiscount { get; set; }
    }
}
