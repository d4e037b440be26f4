/*
 * Models a production order as nested lists: FG items split into batches and then bin allocations,
 * and RM items split into batches.
 */
using System.Collections.Generic;
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class ProductionOrder
    {
        public string OrderNo { get; set; }
        public string Date { get; set; }

        /// <summary>
        /// Both lists default to null, and nothing here checks that batch or bin quantities add up
        /// to their parent quantity.
        /// </summary>
        public List<FG> FG { get; set; }
        public List<RM> RM { get; set; }
    }

    public class RM
    {
        public string ItemCode { get; set; }
        /// <summary>
        /// Quantities use double, so sums of fractions can carry small rounding errors, unlike the
        /// decimal quantities in other models.
        /// </summary>
        public double Quantity { get; set; }
        public double BaseQty { get; set; }
        public List<RMBatch> RMBatch { get; set; }
    }
    public class RMBatch
    {
        public string Batch { get; set; }
        public double BatchQuantity { get; set; }
    }

    public class FG
    {
        public string ItemCode { get; set; }
        public double Quantity { get; set; }
        public double BaseQty { get; set; }
        public string WhsCode { get; set; }
        public List<FGBatch> FGBatch { get; set; }
    }

    public class FGBatch
    {
        public string Batch { get; set; }
        public double BatchQuantity { get; set; }
        public List<FGBinAllocation> FGBinAllocation { get; set; }
    }
    public class FGBinAllocation
    {
        public string BinLocation { get; set; }
        public double BinQuantity { get; set; }
    }
}
