/*
 * Models scheduled salesperson activities. Each activity names a customer, dates and van, and
 * lists products with a quantity and unit. A wrapper groups several activities, and a separate
 * record gives a user with a date range.
 */
using System.Collections.Generic;
using System.Web;

namespace DorvoTor.Models.DomainClasses
{    
        public class SPActivity
        {
            public string SalesPerson { get; set; }
            public string SCDate { get; set; }
            public string DeliveryDate { get; set; }
            public string Van { get; set; }
            public string CustomerCode { get; set; }
            public string CustomerName { get; set; }
            public string Remark { get; set; }
            public string User { get; set; }
            public string Status { get; set; }           
            public List<ProdctDetails> ProdctDetails { get; set; }
        }
        public class ProdctDetails
        {
            public string ProdctCode { get; set; }
            public string ProdctName { get; set; }
            /// <summary>
            /// Quantity is a double, the only numeric field in these types.
            /// </summary>
            public double Quantity { get; set; }
            public string UOM { get; set; }
        }
        public class CurrentUserRouteScheduler
        {
            public string User { get; set; }
            /// <summary>
            /// Both dates are plain strings, and nothing here checks their format or that FromDate
            /// comes before ToDate.
            /// </summary>
            public string FromDate { get; set; }
            public string ToDate { get; set; }
        }
        public class Cre_SalesPerson
        {
            public List<SPActivity> SPActivity { get; set; }
        }
    }
