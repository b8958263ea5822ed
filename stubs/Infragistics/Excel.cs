// Stand-in for the Infragistics.Excel workbook the client writes, so the client compiles; not the vendor's code. It hands the work to EPPlus.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace Infragistics.Excel
{
    public enum HorizontalCellAlignment { Default, Left, Right }
    public enum ExcelDefaultableBoolean { Default, True, False }

    /// <summary>A workbook kept in an EPPlus package; Save writes it as an .xlsx file.</summary>
    public class Workbook
    {
        private readonly ExcelPackage package = new ExcelPackage();

        public Workbook()
        {
            Worksheets = new WorksheetCollection(package);
        }

        public WorksheetCollection Worksheets { get; private set; }

        public void Save(string fileName)
        {
            foreach (Worksheet s in Worksheets.Items)
            {
                FrozenPaneSettings f = s.DisplayOptions.FrozenPaneSettings;
                if (s.DisplayOptions.PanesAreFrozen) s.Sheet.View.FreezePanes(f.FrozenRows + 1, f.FrozenColumns + 1);
            }
            package.SaveAs(new FileInfo(fileName));
        }
    }

    public class WorksheetCollection
    {
        private readonly ExcelPackage package;
        internal readonly List<Worksheet> Items = new List<Worksheet>();

        internal WorksheetCollection(ExcelPackage package)
        {
            this.package = package;
        }

        public Worksheet Add(string name)
        {
            Worksheet s = new Worksheet(package.Workbook.Worksheets.Add(name));
            Items.Add(s);
            return s;
        }
    }

    /// <summary>A sheet addressed by zero-based rows and columns.</summary>
    public class Worksheet
    {
        internal readonly ExcelWorksheet Sheet;

        internal Worksheet(ExcelWorksheet sheet)
        {
            Sheet = sheet;
            Rows = new WorksheetRows(sheet);
            Columns = new WorksheetColumns(sheet);
            DisplayOptions = new DisplayOptions();
        }

        public WorksheetRows Rows { get; private set; }
        public WorksheetColumns Columns { get; private set; }
        public DisplayOptions DisplayOptions { get; private set; }
    }

    public class DisplayOptions
    {
        public bool PanesAreFrozen { get; set; }
        public FrozenPaneSettings FrozenPaneSettings { get; } = new FrozenPaneSettings();
    }

    public class FrozenPaneSettings
    {
        public int FrozenRows { get; set; }
        public int FrozenColumns { get; set; }
    }

    public class WorksheetRows
    {
        private readonly ExcelWorksheet sheet;

        internal WorksheetRows(ExcelWorksheet sheet)
        {
            this.sheet = sheet;
        }

        public WorksheetRow this[int index] { get { return new WorksheetRow(sheet, index); } }
    }

    public class WorksheetRow
    {
        internal WorksheetRow(ExcelWorksheet sheet, int row)
        {
            Cells = new WorksheetCells(sheet, row);
        }

        public WorksheetCells Cells { get; private set; }
    }

    public class WorksheetCells
    {
        private readonly ExcelWorksheet sheet;
        private readonly int row;

        internal WorksheetCells(ExcelWorksheet sheet, int row)
        {
            this.sheet = sheet;
            this.row = row;
        }

        public WorksheetCell this[int column] { get { return new WorksheetCell(sheet.Cells[row + 1, column + 1]); } }
    }

    public class WorksheetCell
    {
        private readonly ExcelRange cell;

        internal WorksheetCell(ExcelRange cell)
        {
            this.cell = cell;
            CellFormat = new CellFormat(cell.Style);
        }

        public object Value
        {
            get { return cell.Value; }
            set { cell.Value = value; }
        }

        public CellFormat CellFormat { get; private set; }

        /// <summary>Sets a formula written the spreadsheet way, with a leading "=".</summary>
        public void ApplyFormula(string formula)
        {
            cell.Formula = formula.TrimStart('=');
        }
    }

    public class CellFormat
    {
        private readonly ExcelStyle style;

        internal CellFormat(ExcelStyle style)
        {
            this.style = style;
            Font = new CellFont(style.Font);
        }

        public CellFont Font { get; private set; }

        /// <summary>
        /// Setter only, unlike Infragistics, where Alignment can also be read; Default maps to
        /// General alignment.
        /// </summary>
        public HorizontalCellAlignment Alignment
        {
            set { style.HorizontalAlignment = value == HorizontalCellAlignment.Left ? ExcelHorizontalAlignment.Left : value == HorizontalCellAlignment.Right ? ExcelHorizontalAlignment.Right : ExcelHorizontalAlignment.General; }
        }

        public string FormatString
        {
            get { return style.Numberformat.Format; }
            set { style.Numberformat.Format = value; }
        }

        public Color FillPatternForegroundColor
        {
            set
            {
                style.Fill.PatternType = ExcelFillStyle.Solid;
                style.Fill.BackgroundColor.SetColor(value);
            }
        }
    }

    public class CellFont
    {
        private readonly ExcelFont font;

        internal CellFont(ExcelFont font)
        {
            this.font = font;
        }

        /// <summary>
        /// Default is written as not bold, whereas Infragistics leaves Default to the cell's style.
        /// </summary>
        public ExcelDefaultableBoolean Bold
        {
            set { font.Bold = value == ExcelDefaultableBoolean.True; }
        }
    }

    public class WorksheetColumns
    {
        private readonly ExcelWorksheet sheet;

        internal WorksheetColumns(ExcelWorksheet sheet)
        {
            this.sheet = sheet;
        }

        public WorksheetColumn this[int index] { get { return new WorksheetColumn(sheet.Column(index + 1)); } }
    }

    /// <summary>A column; Width is in 1/256 of a character, as the client gives it.</summary>
    public class WorksheetColumn
    {
        private readonly ExcelColumn column;

        internal WorksheetColumn(ExcelColumn column)
        {
            this.column = column;
        }

        public int Width
        {
            set { column.Width = value / 256.0; }
        }
    }
}
