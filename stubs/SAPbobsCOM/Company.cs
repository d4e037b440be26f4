// Stand-in for SAP Business One DI API (SAPbobsCOM, a COM library that cannot be had here).
// Company connects through ODBC (driver "PostgreSQL Unicode") to the stand-in company database; the business
// objects write their rows there (see BusinessObject.cs). Only the members that the code under src/ calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace SAPbobsCOM
{
    public enum BoObjectTypes
    {
        oBusinessPartners = 2, oInvoices = 13, oCreditNotes = 14, oDeliveryNotes = 15, oReturns = 16, oOrders = 17,
        oPurchaseInvoices = 18, oPurchaseDeliveryNotes = 20, oPurchaseOrders = 22, oQuotations = 23, oIncomingPayments = 24,
        oJournalEntries = 30, oVendorPayments = 46, oInventoryGenEntry = 59, oInventoryGenExit = 60, oStockTransfer = 67,
        oDrafts = 112, oPickLists = 156, oAttachments2 = 221, BoRecordset = 300, oInventoryTransferRequest = 1250000001
    }
    public enum BoDataServerTypes { dst_HANADB = 9, dst_MSSQL2019 = 15 }
    public enum BoWfTransOpt { wf_RollBack = 0, wf_Commit = 1 }
    public enum BoYesNoEnum { tNO = 0, tYES = 1 }
    public enum BoXmlExportTypes { xet_ExportImportMode = 3 }
    public enum GeneralServiceDataInterfaces { gsGeneralData = 0, gsGeneralDataParams = 1 }

    public class Company
    {
        public string Server { get; set; }
        public string CompanyDB { get; set; }
        public string DbUserName { get; set; }
        public string DbPassword { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string SLDServer { get; set; }
        public BoDataServerTypes DbServerType { get; set; }
        public BoXmlExportTypes XmlExportType { get; set; }

        OdbcConnection conn;
        OdbcTransaction tx, cur;
        int errCode;
        string errMsg = "", newKey = "";

        public bool Connected => conn != null && conn.State == ConnectionState.Open;
        public bool InTransaction => tx != null;

        /// <summary>
        /// Connect reaches a PostgreSQL database over ODBC with only the Db credentials. UserName,
        /// Password, SLDServer and DbServerType are never read, whereas the DI API also signs the
        /// company user in through the license server. Any failure here returns -1.
        /// </summary>
        public int Connect()
        {
            var hp = (Server ?? "").Split(':');
            var cs = "Driver={PostgreSQL Unicode};Server=" + hp[0] + ";Port=" + (hp.Length > 1 ? hp[1] : "30015") + ";Database=" + CompanyDB +
                     ";Uid=" + DbUserName + ";Pwd=" + DbPassword + ";UseServerSidePrepare=0;SSLmode=disable";
            try { conn = new OdbcConnection(cs); conn.Open(); return 0; }
            catch (Exception e) { conn = null; return Fail(-1, e.Message); }
        }

        public void Disconnect()
        {
            if (tx != null) EndTransaction(BoWfTransOpt.wf_RollBack);
            conn?.Close();
            conn = null;
        }

        public void StartTransaction() { cur = tx = conn.BeginTransaction(); }

        public void EndTransaction(BoWfTransOpt EndType)
        {
            if (tx == null) throw new COMException("There is no active transaction");
            if (EndType == BoWfTransOpt.wf_Commit) tx.Commit(); else tx.Rollback();
            cur = tx = null;
        }

        public string GetLastErrorDescription() => errMsg;
        public string GetNewObjectKey() => newKey;

        public dynamic GetBusinessObject(BoObjectTypes Object)
        {
            switch (Object)
            {
                case BoObjectTypes.BoRecordset: return new Recordset(this);
                case BoObjectTypes.oIncomingPayments: case BoObjectTypes.oVendorPayments: return new Payments(this, Object);
                case BoObjectTypes.oStockTransfer: case BoObjectTypes.oInventoryTransferRequest: return new StockTransfer(this, Object);
                case BoObjectTypes.oJournalEntries: return new JournalEntries(this);
                case BoObjectTypes.oPickLists: return new PickLists(this);
                case BoObjectTypes.oAttachments2: return new Attachments2(this);
                case BoObjectTypes.oBusinessPartners: return new BusinessPartners(this);
                default: return new Documents(this, Object);
            }
        }

        // Reads a file written by Documents.SaveXML (the object type in BOM/BO/AdmInfo/Object).
        public dynamic GetBusinessObjectFromXML(string FileName, int Index)
        {
            // Only the first table after AdmInfo becomes the header and the second the lines. Any
            // further tables are dropped, and every value arrives as a string, unlike the DI API,
            // which loads the whole object.
            var bo = XDocument.Load(FileName).Descendants("BO").ElementAt(Index);
            var doc = new Documents(this, (BoObjectTypes)int.Parse(bo.Element("AdmInfo").Element("Object").Value));
            var tables = bo.Elements().Where(e => e.Name != "AdmInfo").ToList();
            doc.H = ReadRow(tables[0].Element("row"));
            doc.Lines.All = tables[1].Elements("row").Select(ReadRow).ToList();
            return doc;
        }

        static Row ReadRow(XElement row)
        {
            var r = new Row();
            foreach (var e in row.Elements()) r.Set(e.Name.LocalName, e.Value);
            return r;
        }

        public CompanyService GetCompanyService() => new CompanyService(this);

        internal void NewKey(object key) => newKey = Convert.ToString(key, CultureInfo.InvariantCulture);

        internal int Fail(int code, string msg) { errCode = code; errMsg = msg; return code; }

        // Runs a write atomically: in its own transaction, or under a savepoint inside the caller's.
        internal int Run(Action work, bool clear = true)
        {
            if (!Connected) return Fail(-1, "You are not connected to a company");
            var own = tx == null;
            cur = own ? conn.BeginTransaction() : tx;
            if (!own) Exec("SAVEPOINT di");
            try
            {
                work();
                if (own) cur.Commit(); else Exec("RELEASE SAVEPOINT di");
                if (clear) Fail(0, "");
                return 0;
            }
            catch (Exception e)
            {
                if (own) cur.Rollback(); else Exec("ROLLBACK TO SAVEPOINT di");
                return Fail(e is DiException d ? d.Code : -1, e.Message);
            }
            finally { cur = tx; }
        }

        OdbcCommand Cmd(string sql, object[] args)
        {
            var c = new OdbcCommand(sql, conn, cur);
            foreach (var a in args) c.Parameters.AddWithValue("?", a ?? DBNull.Value);
            return c;
        }

        internal int Exec(string sql, params object[] args) { using (var c = Cmd(sql, args)) return c.ExecuteNonQuery(); }

        // Adds to one table one at a time (until commit), so that two of them do not take the same next key.
        internal void Lock(string table) => Query("SELECT pg_advisory_xact_lock(hashtext(?))", table);

        internal void Insert(string table, Row r)
        {
            var cols = r.V.Keys.ToList();
            Exec($"INSERT INTO \"{table}\" ({string.Join(", ", cols.Select(c => "\"" + c + "\""))}) VALUES ({string.Join(", ", cols.Select(c => "?"))})",
                 cols.Select(c => r.V[c]).ToArray());
        }

        internal object Scalar(string sql, params object[] args) => Query(sql, args).Rows.Select(r => r[0]).FirstOrDefault();

        // Rows as column -> value, without the nulls.
        internal List<Dictionary<string, object>> Rows(string sql, params object[] args)
        {
            var q = Query(sql, args);
            return q.Rows.Select(r => Enumerable.Range(0, r.Length).Where(i => r[i] != null).ToDictionary(i => q.Cols[i], i => r[i])).ToList();
        }

        internal (List<string> Cols, List<Type> Types, List<object[]> Rows) Query(string sql, params object[] args)
        {
            if (!Connected) throw new DiException(-1, "You are not connected to a company");
            var rows = new List<object[]>();
            using (var c = Cmd(sql, args))
            using (var rd = c.ExecuteReader())
            {
                var names = Enumerable.Range(0, rd.FieldCount).Select(rd.GetName).ToList();
                // the stand-in database keeps a lower-case twin of each upper-case column (CANCELED, canceled): HANA has one
                var idx = Enumerable.Range(0, names.Count).Where(i => names[i] != names[i].ToLowerInvariant() || !names.Contains(names[i].ToUpperInvariant())).ToList();
                while (rd.Read()) rows.Add(idx.Select(i => rd.IsDBNull(i) ? null : Plain(rd.GetValue(i))).ToArray());
                return (idx.Select(i => names[i]).ToList(), idx.Select(rd.GetFieldType).ToList(), rows);
            }
        }

        // The DI API hands numbers out as int or double.
        internal static object Plain(object v) =>
            v is decimal m ? (object)(double)m : v is long l && l >= int.MinValue && l <= int.MaxValue ? (int)l : v is short s ? (int)s : v;

        // A query from the code, under a savepoint inside a transaction so that a bad query does not spoil it.
        internal (List<string> Cols, List<Type> Types, List<object[]> Rows) Read(string sql)
        {
            var r = default((List<string>, List<Type>, List<object[]>));
            if (Run(() => r = Query(sql), false) != 0) throw new COMException(errMsg, errCode);
            return r;
        }
    }

    class DiException : Exception
    {
        public readonly int Code;
        public DiException(int code, string msg) : base(msg) { Code = code; }
    }

    public class Recordset
    {
        readonly Company co;
        List<string> cols = new List<string>();
        List<Type> types = new List<Type>();
        List<object[]> rows = new List<object[]>();
        int pos;

        internal Recordset(Company c) { co = c; }

        public void DoQuery(string QueryStr) { (cols, types, rows) = co.Read(QueryStr); pos = 0; }
        public int RecordCount => rows.Count;
        public bool EoF => pos >= rows.Count;
        public void MoveFirst() { pos = 0; }
        public void MoveNext() { pos++; }

        public Fields Fields => new Fields(key =>
        {
            int i = key is string n ? cols.FindIndex(c => string.Equals(c, n, StringComparison.OrdinalIgnoreCase)) : Convert.ToInt32(key);
            if (i < 0 || i >= cols.Count) throw new COMException("Invalid field name or index: " + key);
            return new Field(() => (pos < rows.Count ? rows[pos][i] : null) ??
                (types[i] == typeof(string) ? "" : types[i].IsValueType ? Company.Plain(Activator.CreateInstance(types[i])) : null),
                v => throw new COMException("Field is read-only"));
        });
    }

    public class Fields
    {
        readonly Func<object, Field> item;
        internal Fields(Func<object, Field> item) { this.item = item; }
        public Field Item(object Index) => item(Index);
    }

    public class Field
    {
        readonly Func<object> get;
        readonly Action<object> set;
        internal Field(Func<object> get, Action<object> set) { this.get = get; this.set = set; }
        public dynamic Value { get => get(); set => set((object)value); }
    }

    public class UserFields
    {
        /// <summary>
        /// Any field name is accepted and stored, and an unset field reads as null, whereas the DI
        /// API rejects a name that is not a defined user field.
        /// </summary>
        internal UserFields(Row r) { Fields = new Fields(k => new Field(() => r.Get<object>((string)k), v => r.Set((string)k, v))); }
        public Fields Fields { get; }
    }
}
