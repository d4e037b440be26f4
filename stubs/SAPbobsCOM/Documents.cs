// Stand-in for SAP Business One DI API (SAPbobsCOM): marketing documents (ORDR/RDR1, OINV/INV1, ODRF/DRF1, ...)
// and stock transfers (OWTR/WTR1, OWTQ/WTQ1). Add() numbers the document, fills what the DI API derives (names,
// prices, totals, open quantities, lines copied from a base document) and closes the base lines it draws on.
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace SAPbobsCOM
{
    public enum BoDocumentTypes { dDocument_Items = 0, dDocument_Service = 1 }
    public enum BinActionTypeEnum { batToWarehouse = 1, batFromWarehouse = 2 }
    public enum InvBaseDocTypeEnum { InventoryTransferRequest = 1250000001 }

    public abstract class DocumentBase : BusinessObject
    {
        internal readonly Rows L;
        internal object CancelOf;
        static readonly string[] Copied = { "ItemCode", "Dscription", "PriceBefDi", "DiscPrcnt", "Price", "PriceAfVAT", "WhsCode", "FromWhsCod", "TaxCode", "VatGroup", "UomEntry", "AcctCode" };

        internal DocumentBase(Company co, BoObjectTypes type, Rows lines) : base(co, (int)type) { L = lines; AddChild(lines, 1, "DocEntry", "LineNum"); }

        public DateTime DocDate { get => G<DateTime>("DocDate"); set => S("DocDate", value); }
        public string Comments { get => G<string>("Comments"); set => S("Comments", value); }
        public int SalesPersonCode { get => G<int>("SlpCode"); set => S("SlpCode", value); }

        internal override void Prepare(object key, bool isNew)
        {
            if (isNew)
            {
                // A new document needs lines and a business partner that exists, as in the DI API.
                if (!Filled(L).Any()) throw new DiException(-5002, $"Document without lines: add at least one row to {Tabs[1]}");
                if (H.Has("CardCode") && Co.Scalar("SELECT 1 FROM \"OCRD\" WHERE \"CardCode\" = ?", H.V["CardCode"]) == null)
                    throw new DiException(-10, $"[{Tabs[0]}.CardCode] Invalid BP code '{H.V["CardCode"]}'");
                S("DocEntry", key);
                if (G<int>("Series") != -1 || !H.Has("DocNum") || CancelOf != null) S("DocNum", NextNum("DocNum", Type)); // -1: manual numbering
                else if (Co.Scalar($"SELECT 1 FROM \"{Tabs[0]}\" WHERE \"DocNum\" = ?", H.V["DocNum"]) != null)
                    throw new DiException(-10, $"Document number {H.V["DocNum"]} already exists in {Tabs[0]}");
                if (Type != 112 || !H.Has("ObjType")) S("ObjType", Type == 112 ? "13" : Type.ToString());
                S("DocStatus", CancelOf == null ? "O" : "C"); S("CANCELED", CancelOf == null ? "N" : "C");
            }
            if (!H.Has("DocDate")) S("DocDate", DateTime.Today);
            foreach (var c in new[] { "DocDueDate", "TaxDate" }) if (!H.Has(c)) S(c, H.V["DocDate"]);
            foreach (var l in Filled(L))
            {
                int bt = l.Get<int>("BaseType");
                if (bt > 0 && l.Has("BaseEntry") && isNew && CancelOf == null)
                {
                    var bl = Co.Rows($"SELECT * FROM \"{Tables[bt][1]}\" WHERE \"DocEntry\" = ? AND \"LineNum\" = ?", l.V["BaseEntry"], l.Get<int>("BaseLine")).FirstOrDefault()
                             ?? throw new DiException(-5002, $"Base document line {l.V["BaseEntry"]}/{l.Get<int>("BaseLine")} of object {bt} not found");
                    foreach (var c in Copied) if (!l.Has(c) && bl.ContainsKey(c)) l.Set(c, bl[c]);
                    if (!l.Has("Quantity")) l.Set("Quantity", bl.TryGetValue("OpenQty", out var q) ? q : bl["Quantity"]);
                    if (!H.Has("CardCode") && Type != 67 && Type != 1250000001)
                        S("CardCode", Co.Scalar($"SELECT \"CardCode\" FROM \"{Tables[bt][0]}\" WHERE \"DocEntry\" = ?", l.V["BaseEntry"]));
                }
                if (isNew && l.Has("ItemCode") && Co.Scalar("SELECT 1 FROM \"OITM\" WHERE \"ItemCode\" = ?", l.V["ItemCode"]) == null)
                    throw new DiException(-10, $"[{Tabs[1]}.ItemCode] Invalid item code '{l.V["ItemCode"]}'");
                if (l.Has("ItemCode") && !l.Has("Dscription")) l.Set("Dscription", Co.Scalar("SELECT \"ItemName\" FROM \"OITM\" WHERE \"ItemCode\" = ?", l.V["ItemCode"]));
                if (isNew || !l.Has("LineNum")) { l.Set("OpenQty", l.Has("Quantity") ? l.V["Quantity"] : 0); l.Set("LineStatus", CancelOf == null ? "O" : "C"); }
            }
            if (H.Has("CardCode") && !H.Has("CardName")) S("CardName", Co.Scalar("SELECT \"CardName\" FROM \"OCRD\" WHERE \"CardCode\" = ?", H.V["CardCode"]));
        }

        // A new document closes what it draws of its base lines; the base document closes with its last open line.
        internal override void After(object key, bool isNew)
        {
            if (!isNew || Type == 112) return;
            if (CancelOf != null) { Co.Exec($"UPDATE \"{Tabs[0]}\" SET \"CANCELED\" = 'Y', \"DocStatus\" = 'C' WHERE \"DocEntry\" = ?", CancelOf); return; }
            foreach (var l in Filled(L).Where(l => l.Get<int>("BaseType") > 0 && l.Has("BaseEntry")))
            {
                var t = Tables[l.Get<int>("BaseType")];
                object e = l.V["BaseEntry"], q = l.Get<double>("Quantity");
                Co.Exec($"UPDATE \"{t[1]}\" SET \"LineStatus\" = CASE WHEN COALESCE(\"OpenQty\", 0) - ? <= 0 THEN 'C' ELSE 'O' END, \"OpenQty\" = GREATEST(COALESCE(\"OpenQty\", 0) - ?, 0) WHERE \"DocEntry\" = ? AND \"LineNum\" = ?",
                        q, q, e, l.Get<int>("BaseLine"));
                Co.Exec($"UPDATE \"{t[0]}\" SET \"DocStatus\" = 'C' WHERE \"DocEntry\" = ? AND NOT EXISTS (SELECT 1 FROM \"{t[1]}\" WHERE \"DocEntry\" = ? AND \"LineStatus\" = 'O')", e, e);
            }
        }
    }

    public class Documents : DocumentBase
    {
        internal Documents(Company co, BoObjectTypes type) : base(co, type, new Document_Lines()) { }

        public Document_Lines Lines => (Document_Lines)L;
        public int DocEntry => G<int>("DocEntry");
        public int DocNum { get => G<int>("DocNum"); set => S("DocNum", value); }
        public string CardCode { get => G<string>("CardCode"); set => S("CardCode", value); }
        public DateTime DocDueDate { get => G<DateTime>("DocDueDate"); set => S("DocDueDate", value); }
        public string NumAtCard { get => G<string>("NumAtCard"); set => S("NumAtCard", value); }
        public int DocumentsOwner { get => G<int>("OwnerCode"); set => S("OwnerCode", value); }
        public int Series { get => G<int>("Series"); set => S("Series", value); }
        public string ShipToCode { get => G<string>("ShipToCode"); set => S("ShipToCode", value); }
        public double DiscountPercent { get => G<double>("DiscPrcnt"); set => S("DiscPrcnt", value); }
        public int AttachmentEntry { get => G<int>("AtcEntry"); set => S("AtcEntry", value); }
        public BoDocumentTypes DocType { get => G<string>("DocType") == "S" ? BoDocumentTypes.dDocument_Service : BoDocumentTypes.dDocument_Items; set => S("DocType", value == BoDocumentTypes.dDocument_Service ? "S" : "I"); }
        public BoObjectTypes DocObjectCode { get => (BoObjectTypes)G<int>("ObjType"); set => S("ObjType", ((int)value).ToString()); }

        // Prices: UnitPrice is before discount; PriceAfterVAT (gross, after discount) wins when the code set it.
        internal override void Prepare(object key, bool isNew)
        {
            base.Prepare(key, isNew);
            double total = 0, vat = 0;
            foreach (var l in Filled(L))
            {
                var tax = l.Get<string>("VatGroup") ?? l.Get<string>("TaxCode");
                double rate = tax == null ? 0 : Convert.ToDouble(Co.Scalar("SELECT \"Rate\" FROM \"OVTG\" WHERE \"Code\" = ?", tax) ?? 0.0);
                double d = l.Get<double>("DiscPrcnt"), price;
                if (l.Dirty.Contains("PriceAfVAT") && l.Get<double>("PriceAfVAT") != 0)
                {
                    price = l.Get<double>("PriceAfVAT") / (1 + rate / 100);
                    l.Set("PriceBefDi", d < 100 ? price / (1 - d / 100) : price);
                }
                else price = l.Get<double>("PriceBefDi") * (1 - d / 100);
                double lt = Math.Round(price * (l.Has("Quantity") ? l.Get<double>("Quantity") : 1), 2), lv = Math.Round(lt * rate / 100, 2);
                l.Set("Price", price); l.Set("PriceAfVAT", price * (1 + rate / 100)); l.Set("LineTotal", lt); l.Set("VatSum", lv);
                total += lt; vat += lv;
            }
            double hd = 1 - G<double>("DiscPrcnt") / 100;
            S("VatSum", Math.Round(vat * hd, 2));
            S("DocTotal", Math.Round((total + vat) * hd, 2));
            if (isNew) S("PaidToDate", 0.0);
        }

        public int Cancel() => Co.Run(() =>
        {
            Co.Exec($"UPDATE \"{Tabs[0]}\" SET \"CANCELED\" = 'Y', \"DocStatus\" = 'C' WHERE \"DocEntry\" = ?", Need());
            Co.Exec($"UPDATE \"{Tabs[1]}\" SET \"LineStatus\" = 'C' WHERE \"DocEntry\" = ?", Need());
        });

        // The cancellation document copies the loaded one; adding it marks the original as cancelled.
        public Documents CreateCancellationDocument() =>
            new Documents(Co, (BoObjectTypes)Type) { H = H.Copy(), CancelOf = Need(), L = { All = L.All.Select(r => r.Copy()).ToList() } };

        // <BOM><BO><AdmInfo><Object>type</Object></AdmInfo><header table><row>columns</row></...><line table><row>...</BO></BOM>
        public void SaveXML(ref string FileName)
        {
            XElement Row(Row r) => new XElement("row", r.V
                .Select(kv => new XElement(kv.Key, kv.Value is DateTime t ? t.ToString("yyyyMMdd") : Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
            new XDocument(new XElement("BOM", new XElement("BO", new XElement("AdmInfo", new XElement("Object", Type)),
                new XElement(Tabs[0], Row(H)), new XElement(Tabs[1], Filled(L).Select(Row))))).Save(FileName);
        }
    }

    public class Document_Lines : Rows
    {
        public string ItemCode { get => G<string>("ItemCode"); set => S("ItemCode", value); }
        public string ItemDescription { get => G<string>("Dscription"); set => S("Dscription", value); }
        public double Quantity { get => G<double>("Quantity"); set => S("Quantity", value); }
        public double UnitPrice { get => G<double>("PriceBefDi"); set => S("PriceBefDi", value); }
        public double PriceAfterVAT { get => G<double>("PriceAfVAT"); set => S("PriceAfVAT", value); }
        public double DiscountPercent { get => G<double>("DiscPrcnt"); set => S("DiscPrcnt", value); }
        public string WarehouseCode { get => G<string>("WhsCode"); set => S("WhsCode", value); }
        public string TaxCode { get => G<string>("TaxCode"); set => S("TaxCode", value); }
        public string VatGroup { get => G<string>("VatGroup"); set => S("VatGroup", value); }
        public int UoMEntry { get => G<int>("UomEntry"); set => S("UomEntry", value); }
        public string AccountCode { get => G<string>("AcctCode"); set => S("AcctCode", value); }
        public string COGSCostingCode { get => G<string>("CogsOcrCod"); set => S("CogsOcrCod", value); }
        public int BaseType { get => G<int>("BaseType"); set => S("BaseType", value); }
        public int BaseEntry { get => G<int>("BaseEntry"); set => S("BaseEntry", value); }
        public int BaseLine { get => G<int>("BaseLine"); set => S("BaseLine", value); }
        public BatchNumbers BatchNumbers => Sub<BatchNumbers>("BatchNumbers");
    }

    public class BatchNumbers : Rows
    {
        public string BatchNumber { get => G<string>("BatchNum"); set => S("BatchNum", value); }
        public double Quantity { get => G<double>("Quantity"); set => S("Quantity", value); }
    }

    public class DocumentLinesBinAllocations : Rows
    {
        public int BinAbsEntry { get => G<int>("BinAbs"); set => S("BinAbs", value); }
        public double Quantity { get => G<double>("Quantity"); set => S("Quantity", value); }
        public BinActionTypeEnum BinActionType { get => (BinActionTypeEnum)G<int>("BinActTyp"); set => S("BinActTyp", (int)value); }
        public int BaseLineNumber { get => G<int>("BaseLine"); set => S("BaseLine", value); }
    }

    public class StockTransfer : DocumentBase
    {
        internal StockTransfer(Company co, BoObjectTypes type) : base(co, type, new StockTransfer_Lines()) { }

        public StockTransfer_Lines Lines => (StockTransfer_Lines)L;
        public DateTime TaxDate { get => G<DateTime>("TaxDate"); set => S("TaxDate", value); }
        public string FromWarehouse { get => G<string>("Filler"); set => S("Filler", value); }
        public string ToWarehouse { get => G<string>("ToWhsCode"); set => S("ToWhsCode", value); }
    }

    public class StockTransfer_Lines : Rows
    {
        public string ItemCode { get => G<string>("ItemCode"); set => S("ItemCode", value); }
        public double Quantity { get => G<double>("Quantity"); set => S("Quantity", value); }
        public string WarehouseCode { get => G<string>("WhsCode"); set => S("WhsCode", value); }
        public string FromWarehouseCode { get => G<string>("FromWhsCod"); set => S("FromWhsCod", value); }
        public InvBaseDocTypeEnum BaseType { get => (InvBaseDocTypeEnum)G<int>("BaseType"); set => S("BaseType", (int)value); }
        public int BaseEntry { get => G<int>("BaseEntry"); set => S("BaseEntry", value); }
        public int BaseLine { get => G<int>("BaseLine"); set => S("BaseLine", value); }
        public BatchNumbers BatchNumbers => Sub<BatchNumbers>("BatchNumbers");
        public DocumentLinesBinAllocations BinAllocations => Sub<DocumentLinesBinAllocations>("BinAllocations");
    }
}
