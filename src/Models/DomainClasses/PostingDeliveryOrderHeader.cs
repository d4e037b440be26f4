/*
 * Carries the header of a delivery order being posted: customer and delivery address, discounts,
 * tax, currency, status and capture data such as Signature, Image, latitude and longitude, all as
 * strings, plus its lines in PostingDeliveryOrderDetails. Because every amount and flag is a
 * string, the type enforces no number format, range or allowed value, and any conversion happens
 * wherever these objects are read.
 */
using System.Collections.Generic;
namespace DorvoTor.Models.DomainClasses
{
    public class PostingDeliveryOrderHeader
    {
        /// <summary>
        /// DONumber and DONo are separate properties; setting one leaves the other as it was.
        /// </summary>
        public string DONumber { get; set; }
        public string Mode { get; set; }
        public string DODate { get; set; }
        public string customerCode { get; set; }
        public string customerName { get; set; }
        public string address { get; set; }
        public string street { get; set; }
        public string city { get; set; }
        public string creditLimit { get; set; }
        public string remark { get; set; }
        /// <summary>
        /// DiscountPercentage and billDiscountPercentage are distinct fields; neither is derived
        /// from the other here.
        /// </summary>
        public string DiscountPercentage { get; set; }
        public string currencyName { get; set; }
        public string taxTotal { get; set; }
        public string subTotal { get; set; }
        public string total { get; set; }
        public string netTotal { get; set; }
        public string itemDiscount { get; set; }
        public string billDiscount { get; set; }
        public string totalDiscount { get; set; }
        public string billDiscountPercentage { get; set; }
        public string deliveryCode { get; set; }
        public string DelCustomerName { get; set; }
        public string delAddress1 { get; set; }
        public string delAddress2 { get; set; }
        public string delAddress3 { get; set; }
        public string delPhoneNo { get; set; }
        public string haveTax { get; set; }
        public string taxType { get; set; }
        public string taxPerc { get; set; }
        public string taxCode { get; set; }
        public string currencyCode { get; set; }
        public string currencyValue { get; set; }
        public string CurrencyRate { get; set; }
        public string status { get; set; }
        public string postalCode { get; set; }
        public string createUser { get; set; }
        public string modifyUser { get; set; }
        public string companyName { get; set; }
        public string stockUpdated { get; set; }
        public string SOType { get; set; }
        public string companyCode { get; set; }
        public string locationCode { get; set; }
        public string DONo { get; set; }
        public string Signature { get; set; }
        public string Image { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string CurrentAddress { get; set; }
        /// <summary>
        /// Has no initializer, so a header built without lines has null here rather than an empty
        /// list.
        /// </summary>
        public List<PostingDeliveryOrderDetails> PostingDeliveryOrderDetails{ get; set; }
    }
}
