// Stand-in for SAP Crystal Reports (CrystalDecisions.CrystalReports.Engine / CrystalDecisions.Shared), which
// cannot be had here. ReportDocument records the report file loaded, the database logon and the parameter
// values; ExportToDisk writes a one-page PDF that names the report and lists the logon (not the password)
// and each parameter, one per line. Close (and Dispose) unloads the report.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using CrystalDecisions.Shared;

namespace CrystalDecisions.Shared
{
    /// <summary>
    /// Load has to come before SetParameterValue and ExportToDisk, which throw otherwise; Close and
    /// Dispose unload the report and drop its parameters but keep the logon.
    /// </summary>
    public enum ExportFormatType
    {
        PortableDocFormat
    }
}

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        private string _fileName;
        private string _user = "", _password = "", _server = "", _database = "";
        private readonly List<KeyValuePair<string, object>> _parameters = new List<KeyValuePair<string, object>>();

        /// <summary>
        /// Only records the path, where Crystal Reports opens the file and throws when it cannot;
        /// this stub never notices a missing file.
        /// </summary>
        public void Load(string filename)
        {
            _fileName = filename;
        }

        public void SetDatabaseLogon(string user, string password, string server = "", string database = "")
        {
            _user = user ?? ""; _password = password ?? ""; _server = server ?? ""; _database = database ?? "";
        }

        public void SetParameterValue(string name, object val)
        {
            if (_fileName == null) throw new InvalidOperationException("Report not loaded.");
            _parameters.RemoveAll(p => p.Key == name);
            _parameters.Add(new KeyValuePair<string, object>(name, val));
        }

        /// <summary>
        /// formatType is ignored: unlike Crystal Reports, no report is run, and this listing PDF is
        /// written whatever format is asked for.
        /// </summary>
        public void ExportToDisk(ExportFormatType formatType, string fileName)
        {
            if (_fileName == null) throw new InvalidOperationException("Report not loaded.");
            var lines = new List<string>
            {
                "Report: " + Path.GetFileName(_fileName),
                "Logon: server=" + _server + "; database=" + _database + "; user=" + _user
            };
            lines.AddRange(_parameters.Select(p => "Parameter " + p.Key + " = " + Format(p.Value)));
            File.WriteAllBytes(fileName, Pdf(lines));
        }

        public void Close()
        {
            _fileName = null;
            _parameters.Clear();
        }

        public void Dispose()
        {
            Close();
        }

        private static string Format(object val)
        {
            if (val is DateTime d) return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            if (val is IEnumerable e && !(val is string)) return string.Join(", ", e.Cast<object>().Select(Format));
            return Convert.ToString(val, CultureInfo.InvariantCulture);
        }

        private static byte[] Pdf(List<string> lines)
        {
            var text = new StringBuilder("BT /F1 11 Tf 50 800 Td 14 TL\n");
            foreach (var line in lines)
            {
                var s = new string(line.Select(c => c < 32 || c > 126 ? '?' : c).ToArray());
                text.Append('(').Append(s.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
            }
            text.Append("ET");
            string content = text.ToString();
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int o in offsets) pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }
    }
}
