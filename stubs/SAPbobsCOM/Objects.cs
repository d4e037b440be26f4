// Stand-in for SAP Business One DI API (SAPbobsCOM): payments (ORCT/RCT2/RCT1/RCT4, OVPM/VPM2/VPM1/VPM4), journal
// entries (OJDT/JDT1), pick lists (OPKL/PKL1), attachments (OATC/ATC1), business partners (OCRD/CRD1) and the
// general service of user-defined objects (header table "@<code>", child tables "@<child>").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace SAPbobsCOM
{
    /// <summary>
    /// Imitates DI API business objects: each class maps its properties onto header columns through
    /// G and S, registers its line collections with AddChild, and overrides Prepare to fill
    /// defaults, totals and statuses or to reject bad input with a DiException. Payments also
    /// overrides After to add each applied sum to the invoice's PaidToDate. GeneralService writes
    /// user-defined objects straight through Company, numbering a new header as MAX(DocEntry) + 1
    /// under a table lock and giving child lines LineId 1 to n.
    /// </summary>
    public enum BoRcptTypes { rCustomer = 0, rAccount = 1, rSupplier = 2 }
    public enum BoRcptInvTypes { it_Invoice = 13, it_CredItnote = 14, it_PurchaseInvoice = 18 }
    public enum BoPaymentsObjectType { bopot_IncomingPayments = 24, bopot_OutgoingPayments = 46 }
    public enum BoCardTypes { cCustomer = 0, cSupplier = 1, cLid = 2 }

    public class Payments : BusinessObject
    {
        static readonly string[] DocTypes = { "C", "A", "S" };

        internal Payments(Company co, BoObjectTypes type) : base(co, (int)type)
        {
            AddChild(Invoices, 1, "DocNum", "InvoiceId"); AddChild(Checks, 2, "DocNum", "LineID"); AddChild(AccountPayments, 3, "DocNum", "LineId");
        }

        internal override string[] Tabs => Tables[H.Has("ObjType") ? G<int>("ObjType") : Type];
        public Payments_Invoices Invoices { get; } = new Payments_Invoices();
        public Payments_Checks Checks { get; } = new Payments_Checks();
        public Payments_Accounts AccountPayments { get; } = new Payments_Accounts();
        public BoRcptTypes DocType { get => (BoRcptTypes)Array.IndexOf(DocTypes, G<string>("DocType")); set => S("DocType", DocTypes[(int)value]); }
        public BoPaymentsObjectType DocObjectCode { get => (BoPaymentsObjectType)G<int>("ObjType"); set => S("ObjType", ((int)value).ToString()); }
        public string CardCode { get => G<string>("CardCode"); set => S("CardCode", value); }
        public DateTime DocDate { get => G<DateTime>("DocDate"); set => S("DocDate", value); }
        public DateTime TaxDate { get => G<DateTime>("TaxDate"); set => S("TaxDate", value); }
        public DateTime DueDate { get => G<DateTime>("DocDueDate"); set => S("DocDueDate", value); }
        public int Series { get => G<int>("Series"); set => S("Series", value); }
        public double CashSum { get => G<double>("CashSum"); set => S("CashSum", value); }
        public string CashAccount { get => G<string>("CashAcct"); set => S("CashAcct", value); }
        public double TransferSum { get => G<double>("TrsfrSum"); set => S("TrsfrSum", value); }
        public string TransferAccount { get => G<string>("TrsfrAcct"); set => S("TrsfrAcct", value); }
        public DateTime TransferDate { get => G<DateTime>("TrsfrDate"); set => S("TrsfrDate", value); }
        public string Reference1 { get => G<string>("Ref1"); set => S("Ref1", value); }
        public string CounterReference { get => G<string>("CounterRef"); set => S("CounterRef", value); }
        public string Remarks { get => G<string>("Comments"); set => S("Comments", value); }
        public string JournalRemarks { get => G<string>("JrnlMemo"); set => S("JrnlMemo", value); }
        public int AttachmentEntry { get => G<int>("AtcEntry"); set => S("AtcEntry", value); }

        internal override void Prepare(object key, bool isNew)
        {
            S("ObjType", Tabs[0] == "OVPM" ? "46" : "24"); S("DocEntry", key); S("DocNum", NextNum("DocNum", H.V["ObjType"])); S("Canceled", "N");
            if (!H.Has("DocDate")) S("DocDate", DateTime.Today);
            foreach (var c in new[] { "DocDueDate", "TaxDate" }) if (!H.Has(c)) S(c, H.V["DocDate"]);
            if (H.Has("CardCode")) S("CardName", Co.Scalar("SELECT \"CardName\" FROM \"OCRD\" WHERE \"CardCode\" = ?", H.V["CardCode"]));
            foreach (var i in Filled(Invoices).Where(i => !i.Has("InvType"))) i.Set("InvType", "13");
            foreach (var a in Filled(AccountPayments)) a.Set("SumApplied", a.Get<double>("GrossAmnt"));
            double checks = Filled(Checks).Sum(c => c.Get<double>("CheckSum")), total = G<double>("CashSum") + G<double>("TrsfrSum") + checks;
            double applied = Filled(Invoices).Sum(i => i.Get<double>("SumApplied")) + Filled(AccountPayments).Sum(a => a.Get<double>("SumApplied"));
            if (applied > total + 0.005) throw new DiException(-5002, $"Amount applied ({applied:0.00}) exceeds the payment total ({total:0.00})");
            S("CheckSum", checks); S("DocTotal", total);
        }

        // What is paid goes to PaidToDate of the invoices; a fully paid invoice closes.
        internal override void After(object key, bool isNew)
        {
            foreach (var i in Filled(Invoices))
            {
                double s = Math.Abs(i.Get<double>("SumApplied"));
                Co.Exec($"UPDATE \"{Tables[i.Get<int>("InvType")][0]}\" SET \"DocStatus\" = CASE WHEN COALESCE(\"PaidToDate\", 0) + ? >= \"DocTotal\" - 0.005 THEN 'C' ELSE \"DocStatus\" END, \"PaidToDate\" = COALESCE(\"PaidToDate\", 0) + ? WHERE \"DocEntry\" = ?",
                        s, s, i.V["DocEntry"]);
            }
        }
    }

    public class Payments_Invoices : Rows
    {
        public int DocEntry { get => G<int>("DocEntry"); set => S("DocEntry", value); }
        public double SumApplied { get => G<double>("SumApplied"); set => S("SumApplied", value); }
        public BoRcptInvTypes InvoiceType { get => (BoRcptInvTypes)G<int>("InvType"); set => S("InvType", ((int)value).ToString()); }
        public double TotalDiscount { get => G<double>("DcntSum"); set => S("DcntSum", value); }
        public string DistributionRule { get => G<string>("OcrCode"); set => S("OcrCode", value); }
    }

    public class Payments_Checks : Rows
    {
        public DateTime DueDate { get => G<DateTime>("DueDate"); set => S("DueDate", value); }
        public int CheckNumber { get => G<int>("CheckNum"); set => S("CheckNum", value); }
        public string BankCode { get => G<string>("BankCode"); set => S("BankCode", value); }
        public double CheckSum { get => G<double>("CheckSum"); set => S("CheckSum", value); }
        public string CheckAccount { get => G<string>("CheckAct"); set => S("CheckAct", value); }
        public string AccounttNum { get => G<string>("AcctNum"); set => S("AcctNum", value); }
        public string CountryCode { get => G<string>("CountryCod"); set => S("CountryCod", value); }
    }

    public class Payments_Accounts : Rows
    {
        public string AccountCode { get => G<string>("AcctCode"); set => S("AcctCode", value); }
        public string Decription { get => G<string>("Descrip"); set => S("Descrip", value); }
        public double GrossAmount { get => G<double>("GrossAmnt"); set => S("GrossAmnt", value); }
        public string ProfitCenter { get => G<string>("OcrCode"); set => S("OcrCode", value); }
        public string VatGroup { get => G<string>("VatGroup"); set => S("VatGroup", value); }
    }

    public class JournalEntries : BusinessObject
    {
        internal JournalEntries(Company co) : base(co, 30) { Key = "TransId"; AddChild(Lines, 1, "TransId", "Line_ID"); }

        public JournalEntries_Lines Lines { get; } = new JournalEntries_Lines();
        public DateTime ReferenceDate { get => G<DateTime>("RefDate"); set => S("RefDate", value); }
        public DateTime DueDate { get => G<DateTime>("DueDate"); set => S("DueDate", value); }
        public DateTime TaxDate { get => G<DateTime>("TaxDate"); set => S("TaxDate", value); }

        internal override void Prepare(object key, bool isNew)
        {
            S("TransId", key); S("Number", NextNum("Number", Type));
            if (!H.Has("RefDate")) S("RefDate", DateTime.Today);
            foreach (var c in new[] { "DueDate", "TaxDate" }) if (!H.Has(c)) S(c, H.V["RefDate"]);
            var lines = Filled(Lines).ToList();
            double debit = lines.Sum(l => l.Get<double>("Debit")), credit = lines.Sum(l => l.Get<double>("Credit"));
            if (lines.Count < 2 || Math.Abs(debit - credit) > 0.005) throw new DiException(-5002, $"Unbalanced transaction (debit {debit:0.00}, credit {credit:0.00})");
            foreach (var l in lines)
                foreach (var c in new[] { "RefDate", "DueDate", "TaxDate" }) l.Set(c, H.V[c]);
            S("LocTotal", debit);
        }
    }

    public class JournalEntries_Lines : Rows
    {
        public string AccountCode { get => G<string>("Account"); set { S("Account", value); S("ShortName", value); } }
        public double Debit { get => G<double>("Debit"); set => S("Debit", value); }
        public double Credit { get => G<double>("Credit"); set => S("Credit", value); }
    }

    public class PickLists : BusinessObject
    {
        internal PickLists(Company co) : base(co, 156) { Key = "AbsEntry"; AddChild(Lines, 1, "AbsEntry", "PickEntry"); }

        public PickLists_Lines Lines { get; } = new PickLists_Lines();
        public DateTime PickDate { get => G<DateTime>("PickDate"); set => S("PickDate", value); }

        // Line status: R released, P partly picked, Y picked; the list takes the least advanced.
        internal override void Prepare(object key, bool isNew)
        {
            S("AbsEntry", key);
            if (!H.Has("PickDate")) S("PickDate", DateTime.Today);
            foreach (var l in Filled(Lines))
            {
                double rel = l.Get<double>("RelQtty"), pick = l.Get<double>("PickQtty");
                l.Set("PickStatus", pick > 0 && pick >= rel ? "Y" : pick > 0 ? "P" : "R");
            }
            var st = Filled(Lines).Select(l => (string)l.V["PickStatus"]).ToList();
            S("Status", st.Count > 0 && st.All(s => s == "Y") ? "Y" : st.Any(s => s != "R") ? "P" : "R");
        }
    }

    public class PickLists_Lines : Rows
    {
        public string BaseObjectType { get => G<string>("BaseObject"); set => S("BaseObject", value); }
        public int OrderEntry { get => G<int>("OrderEntry"); set => S("OrderEntry", value); }
        public int OrderRowID { get => G<int>("OrderLine"); set => S("OrderLine", value); }
        public double ReleasedQuantity { get => G<double>("RelQtty"); set => S("RelQtty", value); }
        public double PickedQuantity { get => G<double>("PickQtty"); set => S("PickQtty", value); }
        public DocumentLinesBinAllocations BinAllocations => Sub<DocumentLinesBinAllocations>("BinAllocations");
    }

    public class Attachments2 : BusinessObject
    {
        internal Attachments2(Company co) : base(co, 221) { Key = "AbsEntry"; AddChild(Lines, 1, "AbsEntry", "Line", 1); }

        public Attachments2_Lines Lines { get; } = new Attachments2_Lines();

        // A new line's file is copied from its source folder into the attachments folder (OADP.AttachPath).
        internal override void Prepare(object key, bool isNew)
        {
            S("AbsEntry", key);
            var folder = Convert.ToString(Co.Scalar("SELECT \"AttachPath\" FROM \"OADP\""));
            foreach (var l in Filled(Lines).Where(l => !l.Has("Line")))
            {
                var name = l.Get<string>("FileName") + "." + l.Get<string>("FileExt");
                var src = Path.Combine(l.Get<string>("srcPath") ?? "", name);
                if (!File.Exists(src)) throw new DiException(-5002, "Source file does not exist: " + src);
                var dir = string.IsNullOrEmpty(folder) ? l.Get<string>("srcPath") : folder;
                var dst = Path.Combine(dir, name);
                if (Path.GetFullPath(dst) != Path.GetFullPath(src))
                {
                    if (File.Exists(dst) && l.Get<string>("Override") != "Y") throw new DiException(-5002, "File already exists in the attachments folder: " + dst);
                    File.Copy(src, dst, true);
                }
                l.Set("trgtPath", dir.TrimEnd('/', '\\')); l.Set("Date", DateTime.Today);
            }
        }
    }

    public class Attachments2_Lines : Rows
    {
        public string FileName { get => G<string>("FileName"); set => S("FileName", value); }
        public string FileExtension { get => G<string>("FileExt"); set => S("FileExt", value); }
        public string SourcePath { get => G<string>("srcPath"); set => S("srcPath", value); }
        public BoYesNoEnum Override { get => G<string>("Override") == "Y" ? BoYesNoEnum.tYES : BoYesNoEnum.tNO; set => S("Override", value == BoYesNoEnum.tYES ? "Y" : "N"); }
    }

    public class BusinessPartners : BusinessObject
    {
        static readonly string[] CardTypes = { "C", "S", "L" };

        internal BusinessPartners(Company co) : base(co, 2) { Key = "CardCode"; AddChild(Addresses, 1, "CardCode", "LineNum"); }

        public BPAddresses Addresses { get; } = new BPAddresses();
        public BoCardTypes CardType { get => (BoCardTypes)Array.IndexOf(CardTypes, G<string>("CardType")); set => S("CardType", CardTypes[(int)value]); }
        public int Series { get => G<int>("Series"); set => S("Series", value); }
        public string CardName { get => G<string>("CardName"); set => S("CardName", value); }
        public string CardForeignName { get => G<string>("CardFName"); set => S("CardFName", value); }
        public int GroupCode { get => G<int>("GroupCode"); set => S("GroupCode", value); }
        public string Cellular { get => G<string>("Cellular"); set => S("Cellular", value); }
        public string EmailAddress { get => G<string>("E_Mail"); set => S("E_Mail", value); }
        public string Phone1 { get => G<string>("Phone1"); set => S("Phone1", value); }
        public string Address { get => G<string>("Address"); set => S("Address", value); }
        public string Block { get => G<string>("Block"); set => S("Block", value); }
        public string ZipCode { get => G<string>("ZipCode"); set => S("ZipCode", value); }
        public string BillToBuildingFloorRoom { get => G<string>("Building"); set => S("Building", value); }
        public string ShipToBuildingFloorRoom { get => G<string>("MailBuildi"); set => S("MailBuildi", value); }

        // Without a code the series numbers the partner: its prefix and next number (NNM1).
        internal override object NextKey()
        {
            if (H.Has("CardCode")) return H.V["CardCode"];
            var s = Co.Rows("SELECT \"BeginStr\", \"NextNumber\" FROM \"NNM1\" WHERE \"Series\" = ?", G<int>("Series")).FirstOrDefault()
                    ?? throw new DiException(-5002, "Enter a BP code or a numbering series");
            Co.Exec("UPDATE \"NNM1\" SET \"NextNumber\" = \"NextNumber\" + 1 WHERE \"Series\" = ?", G<int>("Series"));
            return (s.TryGetValue("BeginStr", out var p) ? p : "") + Convert.ToString(s["NextNumber"]);
        }

        internal override void Prepare(object key, bool isNew)
        {
            if (Co.Scalar("SELECT 1 FROM \"OCRD\" WHERE \"CardCode\" = ?", key) != null) throw new DiException(-10, "This entry already exists in the following tables: OCRD " + key);
            S("CardCode", key);
            // Every address is stored as bill-to ("B") in this stub, whereas the DI API lets each
            // address be bill-to or ship-to through its AddressType.
            foreach (var a in Filled(Addresses)) { a.Set("AdresType", "B"); if (!a.Has("Address")) a.Set("Address", "Bill To"); }
        }
    }

    public class BPAddresses : Rows
    {
        public string AddressName2 { get => G<string>("Address2"); set => S("Address2", value); }
        public string AddressName3 { get => G<string>("Address3"); set => S("Address3", value); }
    }

    public class CompanyService
    {
        readonly Company co;
        internal CompanyService(Company c) { co = c; }
        public GeneralService GetGeneralService(string pszServiceCode) => new GeneralService(co, pszServiceCode);
    }

    // A user-defined object of document type: header "@<code>" keyed by DocEntry, children "@<child>" by DocEntry, LineId.
    public class GeneralService
    {
        readonly Company co;
        readonly string table;
        internal GeneralService(Company c, string code) { co = c; table = "@" + code; }

        public dynamic GetDataInterface(GeneralServiceDataInterfaces Interface) =>
            Interface == GeneralServiceDataInterfaces.gsGeneralData ? (object)new GeneralData() : new GeneralDataParams();

        public GeneralDataParams Add(GeneralData Data)
        {
            var p = new GeneralDataParams();
            Check(co.Run(() =>
            {
                co.Lock(table);
                var key = Convert.ToInt32(co.Scalar($"SELECT COALESCE(MAX(\"DocEntry\"), 0) + 1 FROM \"{table}\""));
                // DocNum takes the same value as DocEntry here, whereas in SAP Business One a
                // document-type user-defined object draws its DocNum from its numbering series.
                Data.Data.Set("DocEntry", key); Data.Data.Set("DocNum", key);
                co.Insert(table, Data.Data);
                WriteChildren(Data, key);
                p.SetProperty("DocEntry", key);
                co.NewKey(key);
            }));
            return p;
        }

        public GeneralData GetByParams(GeneralDataParams Params)
        {
            var d = new GeneralData();
            Check(co.Run(() =>
            {
                var k = Params.Data.V.First();
                d.Data = new Row(co.Rows($"SELECT * FROM \"{table}\" WHERE \"{k.Key}\" = ?", k.Value).FirstOrDefault() ?? throw new DiException(-2028, "No matching records found"));
                d.Load = child => co.Rows($"SELECT * FROM \"@{child}\" WHERE \"DocEntry\" = ? ORDER BY \"LineId\"", d.Data.V["DocEntry"]).Select(r => new GeneralData { Data = new Row(r) }).ToList();
            }));
            return d;
        }

        // Writes the changed header values; a child collection that was read is written anew.
        public void Update(GeneralData Data) => Check(co.Run(() =>
        {
            var key = Data.Data.V["DocEntry"];
            var set = Data.Data.Dirty.ToList();
            if (set.Count > 0)
                co.Exec($"UPDATE \"{table}\" SET {string.Join(", ", set.Select(c => $"\"{c}\" = ?"))} WHERE \"DocEntry\" = ?", set.Select(c => Data.Data.V[c]).Concat(new[] { key }).ToArray());
            foreach (var c in Data.Kids.Keys) co.Exec($"DELETE FROM \"@{c}\" WHERE \"DocEntry\" = ?", key);
            WriteChildren(Data, key);
        }));

        void WriteChildren(GeneralData d, object key)
        {
            foreach (var c in d.Kids)
                for (int i = 0; i < c.Value.Items.Count; i++)
                {
                    var r = c.Value.Items[i].Data;
                    r.Set("DocEntry", key); r.Set("LineId", i + 1);
                    co.Insert("@" + c.Key, r);
                }
        }

        void Check(int rc) { if (rc != 0) throw new COMException(co.GetLastErrorDescription(), rc); }
    }

    public class GeneralData
    {
        internal Row Data = new Row();
        internal Func<string, List<GeneralData>> Load;
        internal readonly Dictionary<string, GeneralDataCollection> Kids = new Dictionary<string, GeneralDataCollection>();
        public void SetProperty(string Name, object Value) => Data.Set(Name, Value);
        public GeneralDataCollection Child(string Name) =>
            Kids.TryGetValue(Name, out var c) ? c : Kids[Name] = new GeneralDataCollection { Items = Load?.Invoke(Name) ?? new List<GeneralData>() };
    }

    public class GeneralDataParams
    {
        internal readonly Row Data = new Row();
        public void SetProperty(string Name, object Value) => Data.Set(Name, Value);
    }

    public class GeneralDataCollection
    {
        internal List<GeneralData> Items;
        public int Count => Items.Count;
        public GeneralData Add() { var d = new GeneralData(); Items.Add(d); return d; }
        public void Remove(int Index) => Items.RemoveAt(Index);
    }
}
