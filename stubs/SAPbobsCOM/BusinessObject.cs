// Stand-in for SAP Business One DI API (SAPbobsCOM): the common part of the business objects. An object holds its
// header row and its line collections as column -> value (SAP Business One column names); Add() inserts them with
// the next key, GetByKey() reads them back, Update() writes the changed header values and rewrites the lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace SAPbobsCOM
{
    // One row; Dirty holds the columns set since it was read. Sub-collections (batches, bins) stay in memory.
    class Row
    {
        internal readonly Dictionary<string, object> V;
        internal readonly HashSet<string> Dirty = new HashSet<string>();
        readonly Dictionary<string, object> subs = new Dictionary<string, object>();
        internal Row(Dictionary<string, object> v = null) { V = v ?? new Dictionary<string, object>(); }
        internal bool Empty => V.Count == 0;
        internal bool Has(string c) => V.ContainsKey(c);
        internal T Get<T>(string c) => V.TryGetValue(c, out var v) ? (T)(typeof(T) == typeof(object) ? v : Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture)) : default(T);
        internal void Set(string c, object v) { V[c] = v; Dirty.Add(c); }
        internal T Sub<T>(string k) where T : new() => (T)(subs.TryGetValue(k, out var o) ? o : subs[k] = new T());
        internal Row Copy() { var r = new Row(); foreach (var kv in V) r.Set(kv.Key, kv.Value); return r; }
    }

    public abstract class Fieldset
    {
        internal abstract Row R { get; }
        internal T G<T>(string c) => R.Get<T>(c);
        // SAP keeps a document's dates (DocDate, TaxDate, DocDueDate, ...) without the time of day.
        internal void S(string c, object v) => R.Set(c, v is DateTime d ? d.Date : v);
        public UserFields UserFields => new UserFields(R);
    }

    // A line collection: the properties read and write the current line.
    public abstract class Rows : Fieldset
    {
        internal List<Row> All = new List<Row> { new Row() };
        internal int Cur;
        internal override Row R => All[Cur];
        public int Count => All.Count;
        public void Add() { All.Add(new Row()); Cur = All.Count - 1; }
        public void SetCurrentLine(int LineNum)
        {
            if (LineNum < 0 || LineNum >= All.Count) throw new COMException("Row " + LineNum + " does not exist");
            Cur = LineNum;
        }
        public void Delete() { All.RemoveAt(Cur); if (All.Count == 0) All.Add(new Row()); Cur = Math.Min(Cur, All.Count - 1); }
        internal T Sub<T>(string k) where T : new() => R.Sub<T>(k);
    }

    public abstract class BusinessObject : Fieldset
    {
        // Object type -> header table, line tables.
        internal static readonly Dictionary<int, string[]> Tables = new Dictionary<int, string[]>
        {
            [2] = new[] { "OCRD", "CRD1" }, [13] = new[] { "OINV", "INV1" }, [14] = new[] { "ORIN", "RIN1" },
            [15] = new[] { "ODLN", "DLN1" }, [16] = new[] { "ORDN", "RDN1" }, [17] = new[] { "ORDR", "RDR1" },
            [18] = new[] { "OPCH", "PCH1" }, [20] = new[] { "OPDN", "PDN1" }, [22] = new[] { "OPOR", "POR1" },
            [23] = new[] { "OQUT", "QUT1" }, [24] = new[] { "ORCT", "RCT2", "RCT1", "RCT4" }, [30] = new[] { "OJDT", "JDT1" },
            [46] = new[] { "OVPM", "VPM2", "VPM1", "VPM4" }, [59] = new[] { "OIGN", "IGN1" }, [60] = new[] { "OIGE", "IGE1" },
            [67] = new[] { "OWTR", "WTR1" }, [112] = new[] { "ODRF", "DRF1" }, [156] = new[] { "OPKL", "PKL1" },
            [221] = new[] { "OATC", "ATC1" }, [1250000001] = new[] { "OWTQ", "WTQ1" },
        };

        class Child { internal Rows Rows; internal int Tab; internal string Fk, LineKey; internal int First; }

        internal readonly Company Co;
        internal readonly int Type;
        internal Row H = new Row();
        internal override Row R => H;
        internal string Key = "DocEntry";
        internal object Loaded;
        readonly List<Child> children = new List<Child>();

        internal BusinessObject(Company co, int type)
        {
            // Only the object types listed in Tables can be built here, unlike the DI API, which
            // serves many more; any other type fails with a COMException.
            if (!Tables.ContainsKey(type)) throw new COMException("Object type " + type + " is not supported");
            Co = co; Type = type;
        }

        internal virtual string[] Tabs => Tables[Type];
        internal void AddChild(Rows rows, int tab, string fk, string lineKey, int first = 0) =>
            children.Add(new Child { Rows = rows, Tab = tab, Fk = fk, LineKey = lineKey, First = first });
        internal IEnumerable<Row> Filled(Rows rows) => rows.All.Where(r => !r.Empty);
        internal int Next(string col) => Convert.ToInt32(Co.Scalar($"SELECT COALESCE(MAX(\"{col}\"), 0) + 1 FROM \"{Tabs[0]}\""));
        /// <summary>
        /// The new DocEntry is the table's highest key plus one, so 40 gives 41, whereas the DI API
        /// takes the key from its own object numbering.
        /// </summary>
        internal virtual object NextKey() => Next(Key);

        // The document number comes from the numbering series (NNM1): the one set if it is the object's, else its first.
        internal int NextNum(string col, object objCode)
        {
            var series = Co.Scalar("SELECT \"Series\" FROM \"NNM1\" WHERE \"Series\" = ? AND \"ObjectCode\" = ?", G<int>("Series"), objCode.ToString())
                         ?? Co.Scalar("SELECT MIN(\"Series\") FROM \"NNM1\" WHERE \"ObjectCode\" = ?", objCode.ToString());
            var n = series == null ? null : Co.Scalar("SELECT \"NextNumber\" FROM \"NNM1\" WHERE \"Series\" = ?", series);
            if (n == null) return Next(col);
            Co.Exec("UPDATE \"NNM1\" SET \"NextNumber\" = \"NextNumber\" + 1 WHERE \"Series\" = ?", series);
            S("Series", series);
            return Convert.ToInt32(n);
        }
        internal virtual void Prepare(object key, bool isNew) { }
        internal virtual void After(object key, bool isNew) { }
        internal object Need() => Loaded ?? throw new DiException(-1, "No record is loaded; call GetByKey first");

        public bool GetByKey(int DocEntry) => Co.Run(() =>
        {
            var h = Co.Rows($"SELECT * FROM \"{Tabs[0]}\" WHERE \"{Key}\" = ?", DocEntry);
            if (h.Count == 0) throw new DiException(-2028, "No matching records found");
            H = new Row(h[0]);
            foreach (var c in children)
            {
                c.Rows.All = Co.Rows($"SELECT * FROM \"{Tabs[c.Tab]}\" WHERE \"{c.Fk}\" = ? ORDER BY \"{c.LineKey}\"", DocEntry).Select(d => new Row(d)).ToList();
                if (c.Rows.All.Count == 0) c.Rows.All.Add(new Row());
                c.Rows.Cur = 0;
            }
            Loaded = DocEntry;
        }) == 0;

        public int Add() => Co.Run(() =>
        {
            Co.Lock(Tabs[0]);
            var key = NextKey();
            Prepare(key, true);
            Co.Insert(Tabs[0], H);
            WriteLines(key);
            After(key, true);
            Co.NewKey(key);
        });

        public int Update() => Co.Run(() =>
        {
            var key = Need();
            Prepare(key, false);
            var set = H.Dirty.Where(c => c != Key).ToList();
            if (set.Count > 0)
                Co.Exec($"UPDATE \"{Tabs[0]}\" SET {string.Join(", ", set.Select(c => $"\"{c}\" = ?"))} WHERE \"{Key}\" = ?",
                        set.Select(c => H.V[c]).Concat(new[] { key }).ToArray());
            // Update deletes every stored line and inserts the filled in-memory lines again,
            // rather than changing lines in place as the DI API does.
            foreach (var c in children) Co.Exec($"DELETE FROM \"{Tabs[c.Tab]}\" WHERE \"{c.Fk}\" = ?", key);
            WriteLines(key);
            After(key, false);
        });

        void WriteLines(object key)
        {
            foreach (var c in children)
            {
                var rows = Filled(c.Rows).ToList();
                int next = rows.Where(r => r.Has(c.LineKey)).Select(r => r.Get<int>(c.LineKey) + 1).DefaultIfEmpty(c.First).Max();
                foreach (var r in rows)
                {
                    r.Set(c.Fk, key);
                    if (!r.Has(c.LineKey)) r.Set(c.LineKey, next++);
                    Co.Insert(Tabs[c.Tab], r);
                }
            }
        }
    }
}
