// Stand-in for the Microsoft.Reporting.WinForms report viewer the client uses, so the client compiles; not the vendor's code.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>
    /// Only FullPage is declared in this stub, while the Microsoft enum also has PageWidth and
    /// Percent. The viewer here never reads the mode it is given.
    /// </summary>
    public enum ZoomMode { FullPage }

    public class Warning
    {
    }

    public class ReportDataSource
    {
        public ReportDataSource(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public string Value { get; private set; }
    }

    public class ReportParameterInfo
    {
        internal ReportParameterInfo(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// A report run in this process. It does not lay out the report definition: it lists the title,
    /// the parameters and the rows of each data source, and renders that list as plain pages.
    /// </summary>
    public class LocalReport
    {
        private readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

        public string ReportEmbeddedResource { get; set; }
        public string DisplayName { get; set; }
        public Collection<ReportDataSource> DataSources { get; } = new Collection<ReportDataSource>();

        /// <summary>The parameters that the report definition (the embedded .rdlc of the running program) declares.</summary>
        public IList<ReportParameterInfo> GetParameters()
        {
            List<ReportParameterInfo> list = new List<ReportParameterInfo>();
            Assembly assembly = Assembly.GetEntryAssembly();
            // This stub reads parameters only from an embedded resource of the entry assembly, and
            // a missing name or resource gives an empty list. Microsoft's LocalReport takes them
            // from whichever report definition was loaded, whether by path, by stream or by
            // resource.
            Stream stream = ReportEmbeddedResource == null || assembly == null ? null : assembly.GetManifestResourceStream(ReportEmbeddedResource);
            if (stream == null) return list;
            using (stream)
            {
                foreach (XElement e in XDocument.Load(stream).Descendants().Where(x => x.Name.LocalName == "ReportParameter"))
                    list.Add(new ReportParameterInfo((string)e.Attribute("Name")));
            }
            return list;
        }

        public void SetParameters(IEnumerable<ReportParameter> values)
        {
            foreach (ReportParameter p in values) parameters[p.Name] = p.Value;
        }

        /// <summary>
        /// This does nothing in this stub. Microsoft's LocalReport.Refresh makes the report process
        /// its data again on the next render.
        /// </summary>
        public void Refresh()
        {
        }

        internal List<string> GetLines()
        {
            List<string> lines = new List<string> { DisplayName ?? ReportEmbeddedResource ?? "", "" };
            lines.AddRange(parameters.Select(p => p.Key + ": " + p.Value));
            foreach (ReportDataSource ds in DataSources)
            {
                DataTable t = ds.Value as DataTable;
                if (t == null) continue;
                lines.Add("");
                lines.Add(ds.Name);
                lines.Add(string.Join(" | ", t.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
                foreach (DataRow r in t.Rows) lines.Add(string.Join(" | ", r.ItemArray.Select(v => Convert.ToString(v, CultureInfo.CurrentCulture))));
            }
            return lines;
        }

        /// <summary>Renders the report as a PDF document; only the "PDF" format is known.</summary>
        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding, out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            // Any format other than PDF throws NotSupportedException in this stub. Microsoft's
            // LocalReport also renders Excel, Word and image output.
            if (!string.Equals(format, "PDF", StringComparison.OrdinalIgnoreCase)) throw new NotSupportedException(format);
            mimeType = "application/pdf";
            encoding = null;
            fileNameExtension = "pdf";
            streams = new string[0];
            warnings = new Warning[0];
            return WritePdf(GetLines());
        }

        /// <summary>A4 pages of 60 lines of Helvetica text.</summary>
        private static byte[] WritePdf(List<string> lines)
        {
            const int perPage = 60;
            Encoding enc = Encoding.GetEncoding(1252);
            List<string> objects = new List<string>();
            int pages = Math.Max(1, (lines.Count + perPage - 1) / perPage);
            string kids = string.Join(" ", Enumerable.Range(0, pages).Select(i => (4 + 2 * i) + " 0 R"));
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add("<< /Type /Pages /Kids [" + kids + "] /Count " + pages + " >>");
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            for (int p = 0; p < pages; p++)
            {
                StringBuilder text = new StringBuilder("BT /F1 9 Tf 12 TL 40 800 Td\n");
                foreach (string line in lines.Skip(p * perPage).Take(perPage))
                    text.Append("(").Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)").Replace("\r", " ").Replace("\n", " ")).Append(") Tj T*\n");
                text.Append("ET");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * p) + " 0 R >>");
                objects.Add("<< /Length " + enc.GetByteCount(text.ToString()) + " >>\nstream\n" + text + "\nendstream");
            }
            MemoryStream ms = new MemoryStream();
            List<long> offsets = new List<long>();
            Action<string> write = s => { byte[] b = enc.GetBytes(s); ms.Write(b, 0, b.Length); };
            write("%PDF-1.4\n");
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(ms.Position);
                write((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            long xref = ms.Position;
            write("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
            foreach (long o in offsets) write(o.ToString("D10") + " 00000 n \n");
            write("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            return ms.ToArray();
        }
    }

    /// <summary>Shows the local report's listing in a read-only text box.</summary>
    public class ReportViewer : UserControl
    {
        private readonly TextBox text = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, WordWrap = false };

        public ReportViewer()
        {
            Controls.Add(text);
        }

        public LocalReport LocalReport { get; } = new LocalReport();
        /// <summary>
        /// This is stored but ignored in this stub, whereas Microsoft's viewer zooms the rendered
        /// page by it.
        /// </summary>
        public ZoomMode ZoomMode { get; set; }

        public void RefreshReport()
        {
            text.Lines = LocalReport.GetLines().ToArray();
        }
    }
}
