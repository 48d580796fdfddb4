// Stand-in for Aspose.Cells (a paid library): workbooks, sheets, cells, merges, column widths and
// styles, with only the members the Excel helper calls, saved as a real .xlsx through
// DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace Aspose.Cells
{
    public enum TextAlignmentType { General, Center }

    /// <summary>The sheets or the styles of a workbook.</summary>
    public class IndexedList<T> where T : new()
    {
        internal readonly List<T> Items = new List<T>();

        public T this[int index] { get { return Items[index]; } }

        /// <summary>A new item at the end; its index.</summary>
        public int Add()
        {
            Items.Add(new T());
            return Items.Count - 1;
        }
    }

    public class Workbook
    {
        /// <summary>A workbook starts with one sheet.</summary>
        public Workbook()
        {
            Worksheets.Add();
        }

        public IndexedList<Worksheet> Worksheets { get; } = new IndexedList<Worksheet>();
        public IndexedList<Style> Styles { get; } = new IndexedList<Style>();

        /// <summary>
        /// Always writes the xlsx format, whatever the file extension. Aspose.Cells picks the save
        /// format from the extension.
        /// </summary>
        public void Save(string fileName)
        {
            XlsxWriter.Save(this, fileName);
        }
    }

    public class Worksheet
    {
        /// <summary>
        /// Null until it is set, and written as "Sheet" plus the position only on save. In
        /// Aspose.Cells a new sheet already reads as "Sheet1".
        /// </summary>
        public string Name { get; set; }
        public Cells Cells { get; } = new Cells();
    }

    public class Cells
    {
        internal readonly SortedDictionary<int, SortedDictionary<int, Cell>> Rows = new SortedDictionary<int, SortedDictionary<int, Cell>>();
        internal readonly List<int[]> Merges = new List<int[]>();
        internal readonly SortedDictionary<int, double> ColumnWidths = new SortedDictionary<int, double>();

        public Cell this[int row, int column]
        {
            get
            {
                if (!Rows.TryGetValue(row, out SortedDictionary<int, Cell> cells))
                {
                    cells = new SortedDictionary<int, Cell>();
                    Rows[row] = cells;
                }
                if (!cells.TryGetValue(column, out Cell cell))
                {
                    cell = new Cell();
                    cells[column] = cell;
                }
                return cell;
            }
        }

        public void Merge(int firstRow, int firstColumn, int totalRows, int totalColumns)
        {
            Merges.Add(new[] { firstRow, firstColumn, totalRows, totalColumns });
        }

        /// <summary>The width in characters.</summary>
        public void SetColumnWidth(int column, double width)
        {
            ColumnWidths[column] = width;
        }
    }

    public class Cell
    {
        internal object Value;
        internal Style Style;

        public void PutValue(string value)
        {
            Value = value;
        }

        public void PutValue(int value)
        {
            Value = (double)value;
        }

        /// <summary>With isConverted, text that reads as a number is stored as that number.</summary>
        public void PutValue(string value, bool isConverted)
        {
            // Only numbers are converted here. Aspose.Cells with isConverted also turns text that
            // reads as a date or time into that value.
            Value = isConverted && double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out double number) ? number : value;
        }

        public void SetStyle(Style style)
        {
            Style = style;
        }
    }

    public class Style
    {
        public TextAlignmentType HorizontalAlignment { get; set; }
        public TextAlignmentType VerticalAlignment { get; set; }
        public bool IsTextWrapped { get; set; }
        public Font Font { get; } = new Font();
    }

    public class Font
    {
        public string Name { get; set; } = "宋体";
        public double Size { get; set; } = 11;
    }

    internal static class XlsxWriter
    {
        internal static void Save(Workbook workbook, string fileName)
        {
            using (SpreadsheetDocument package = SpreadsheetDocument.Create(fileName, SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart main = package.AddWorkbookPart();
                List<Style> styles = workbook.Worksheets.Items.SelectMany(s => s.Cells.Rows.Values.SelectMany(r => r.Values))
                    .Select(c => c.Style).Where(s => s != null).Distinct().ToList();
                main.AddNewPart<WorkbookStylesPart>().Stylesheet = Stylesheet(styles);
                X.Sheets sheets = new X.Sheets();
                for (int i = 0; i < workbook.Worksheets.Items.Count; i++)
                {
                    Worksheet sheet = workbook.Worksheets.Items[i];
                    WorksheetPart part = main.AddNewPart<WorksheetPart>();
                    WriteSheet(part, sheet.Cells, styles);
                    sheets.Append(new X.Sheet { Name = sheet.Name ?? "Sheet" + (i + 1), SheetId = (uint)(i + 1), Id = main.GetIdOfPart(part) });
                }
                main.Workbook = new X.Workbook(sheets);
            }
        }

        /// <summary>The required defaults, then a font and a cell format for each style.</summary>
        private static X.Stylesheet Stylesheet(List<Style> styles)
        {
            X.Fonts fonts = new X.Fonts(new X.Font(new X.FontSize { Val = 11 }, new X.FontName { Val = "宋体" }));
            X.CellFormats formats = new X.CellFormats(new X.CellFormat());
            foreach (Style style in styles)
            {
                fonts.Append(new X.Font(new X.FontSize { Val = style.Font.Size }, new X.FontName { Val = style.Font.Name }));
                formats.Append(new X.CellFormat(new X.Alignment
                {
                    Horizontal = style.HorizontalAlignment == TextAlignmentType.Center ? X.HorizontalAlignmentValues.Center : X.HorizontalAlignmentValues.General,
                    Vertical = style.VerticalAlignment == TextAlignmentType.Center ? X.VerticalAlignmentValues.Center : X.VerticalAlignmentValues.Bottom,
                    WrapText = style.IsTextWrapped
                })
                { FontId = (uint)(fonts.ChildElements.Count - 1), ApplyFont = true, ApplyAlignment = true });
            }
            return new X.Stylesheet(fonts,
                new X.Fills(new X.Fill(new X.PatternFill { PatternType = X.PatternValues.None }), new X.Fill(new X.PatternFill { PatternType = X.PatternValues.Gray125 })),
                new X.Borders(new X.Border()),
                formats);
        }

        /// <summary>Streamed, as a sheet of wave data holds many cells.</summary>
        private static void WriteSheet(WorksheetPart part, Cells cells, List<Style> styles)
        {
            using (OpenXmlWriter writer = OpenXmlWriter.Create(part))
            {
                writer.WriteStartElement(new X.Worksheet());
                if (cells.ColumnWidths.Count > 0)
                {
                    writer.WriteStartElement(new X.Columns());
                    foreach (KeyValuePair<int, double> width in cells.ColumnWidths)
                    {
                        writer.WriteElement(new X.Column { Min = (uint)(width.Key + 1), Max = (uint)(width.Key + 1), Width = width.Value, CustomWidth = true });
                    }
                    writer.WriteEndElement();
                }
                writer.WriteStartElement(new X.SheetData());
                foreach (KeyValuePair<int, SortedDictionary<int, Cell>> row in cells.Rows)
                {
                    writer.WriteStartElement(new X.Row { RowIndex = (uint)(row.Key + 1) });
                    foreach (KeyValuePair<int, Cell> item in row.Value)
                    {
                        X.Cell cell = new X.Cell { CellReference = Reference(row.Key, item.Key) };
                        if (item.Value.Style != null)
                        {
                            cell.StyleIndex = (uint)(styles.IndexOf(item.Value.Style) + 1);
                        }
                        if (item.Value.Value is double number)
                        {
                            cell.CellValue = new X.CellValue(number);
                        }
                        else if (item.Value.Value != null)
                        {
                            cell.DataType = X.CellValues.InlineString;
                            cell.InlineString = new X.InlineString(new X.Text((string)item.Value.Value));
                        }
                        writer.WriteElement(cell);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                if (cells.Merges.Count > 0)
                {
                    writer.WriteStartElement(new X.MergeCells());
                    foreach (int[] m in cells.Merges)
                    {
                        writer.WriteElement(new X.MergeCell { Reference = Reference(m[0], m[1]) + ":" + Reference(m[0] + m[2] - 1, m[1] + m[3] - 1) });
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>"A1" from zero-based row and column.</summary>
        private static string Reference(int row, int column)
        {
            string letters = "";
            for (int c = column + 1; c > 0; c = (c - 1) / 26)
            {
                letters = (char)('A' + (c - 1) % 26) + letters;
            }
            return letters + (row + 1).ToString(CultureInfo.InvariantCulture);
        }
    }
}
