/*
 * Defines property-only shapes for categories: CategoryDetails nests a list of
 * Category_ProductDetails rows, while Category, FilterCategory and CategoryList each carry a
 * category code paired with a location, an alpha value or a name.
 */
using System.Collections.Generic;

namespace DorvoTor.Models.DomainClasses
{
    public class CategoryDetails
    {
        public string CategoryCode { get; set; }
        public string CategoryName { get; set; }
        public string UserSign { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until assigned; readers must check it before
        /// iterating.
        /// </summary>
        public List<Category_ProductDetails> productDetails { get; set; }
    }

    public class Category
    {
        public string CategoryCode { get; set; }
        public string LocationCode { get; set; }
    }
    public class FilterCategory
    {
        public string CategoryCode { get; set; }
        public string AlphaValue { get; set; }
    }

    public class Category_ProductDetails
    {
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string UomCode { get; set; }
        public decimal Price { get; set; }
        public decimal PcsPerCarton { get; set; }
        public string TaxType { get; set; }
        public string TaxCode { get; set; }
        /// <summary>
        /// TaxRate is a string here while Price and PcsPerCarton are decimal, so the type does not
        /// check it as a number.
        /// </summary>
        public string TaxRate { get; set; }
        public string BarCode { get; set; }
        public string Warehouse { get; set; }
        public string StockInHand { get; set; }
        public string ImageURL { get; set; }
    }

    public class CategoryList
    {
        public string CategoryCode { get; set; }
        public string CategoryName { get; set; }
    }
}
