/*
 * Holds a pick list's header fields as strings, including its dates, with the item lines in a
 * PickListDetails list.
 */
using System.Collections.Generic;

namespace DorvoTor.Models.DomainClasses
{
    public class PickListHeader
    {
        public string DocNum { get; set; }
        public string DocDate { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public string PickDate { get; set; }
        public string Name { get; set; }
        public string OwnerCode { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Null until assigned, as it has no initializer.
        /// </summary>
        public List<PickListDetails> PickListDetails { get; set; }
    }
}
