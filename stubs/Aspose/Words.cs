// Stand-in for Aspose.Words (a paid library): the document model the report helpers build, with
// only the members they call. Document.Save writes a real .docx through DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Words.Tables;

namespace Aspose.Words
{
    /// <summary>
    /// Imitates the Aspose.Words document model in a single section. A DocumentBuilder keeps a
    /// cursor paragraph and the list that holds it, and inserts text, fields, pictures and tables
    /// there. Document.Save hands the model to DocxWriter or PageStandIn. While the cursor is in a
    /// cell, the builder's CellFormat and its borders are templates that also pass each change on
    /// to that cell through follower links.
    /// </summary>
    public enum ParagraphAlignment { Left, Center, Right }
    public enum PaperSize { A4 }
    public enum LineStyle { None, Single }
    public enum HeaderFooterType { HeaderPrimary, FooterPrimary }
    public enum NumberStyle { Arabic, UppercaseRoman }
    public enum SaveFormat { Docx, Xps, Bmp }
    public enum NodeType { Paragraph, Table }
    public enum BorderType { Top, Bottom, Left, Right }
    public enum BreakType { PageBreak }

    public abstract class Node
    {
    }

    public class Font
    {
        public string Name { get; set; } = "宋体";
        public double Size { get; set; } = 12;
        public double Spacing { get; set; }

        internal Font Clone()
        {
            return (Font)MemberwiseClone();
        }
    }

    /// <summary>
    /// A border side. A builder's template border also sets the border of the cell it is in.
    /// </summary>
    public class Border
    {
        private LineStyle _lineStyle = LineStyle.None;
        private double _lineWidth = 0.5;
        internal System.Drawing.Color Color = System.Drawing.Color.Black;
        internal Border Follower;

        public LineStyle LineStyle
        {
            get { return _lineStyle; }
            set { _lineStyle = value; if (Follower != null) Follower.LineStyle = value; }
        }

        public double LineWidth
        {
            get { return _lineWidth; }
            set { _lineWidth = value; if (Follower != null) Follower.LineWidth = value; }
        }

        public bool Shadow { get; set; }
        public double DistanceFromText { get; set; }

        internal void CopyFrom(Border other)
        {
            _lineStyle = other._lineStyle;
            _lineWidth = other._lineWidth;
            Color = other.Color;
            Shadow = other.Shadow;
            DistanceFromText = other.DistanceFromText;
        }
    }

    public class BorderCollection
    {
        private readonly Border[] _sides = { new Border(), new Border(), new Border(), new Border() };

        public Border Top { get { return _sides[(int)BorderType.Top]; } }
        public Border Bottom { get { return _sides[(int)BorderType.Bottom]; } }
        public Border this[BorderType type] { get { return _sides[(int)type]; } }

        public LineStyle LineStyle { set { foreach (Border b in _sides) b.LineStyle = value; } }
        public double LineWidth { set { foreach (Border b in _sides) b.LineWidth = value; } }
        public System.Drawing.Color Color { set { foreach (Border b in _sides) { b.Color = value; if (b.Follower != null) b.Follower.Color = value; } } }

        internal void Follow(BorderCollection other)
        {
            for (int i = 0; i < 4; i++) _sides[i].Follower = other?._sides[i];
        }

        internal void CopyFrom(BorderCollection other)
        {
            for (int i = 0; i < 4; i++) _sides[i].CopyFrom(other._sides[i]);
        }
    }

    public class ParagraphFormat
    {
        public ParagraphAlignment Alignment { get; set; }
        /// <summary>The line height in points; 0 keeps single spacing.</summary>
        public double LineSpacing { get; set; }
        public BorderCollection Borders { get; } = new BorderCollection();

        internal void CopyFrom(ParagraphFormat other)
        {
            Alignment = other.Alignment;
            LineSpacing = other.LineSpacing;
        }
    }

    /// <summary>The items of a paragraph: text, a field or a picture, each with its font.</summary>
    internal class Inline
    {
        internal string Text;
        internal string FieldCode;
        internal bool IsPageBreak;
        internal byte[] Png;
        internal double Width;
        internal double Height;
        internal Font Font;
    }

    public class Paragraph : Node
    {
        internal readonly List<Inline> Inlines = new List<Inline>();

        public Paragraph(Document doc)
        {
        }

        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();

        /// <summary>
        /// fieldValue is ignored, and the field is saved with the result "1", where Aspose keeps
        /// the given value.
        /// </summary>
        public void AppendField(string fieldCode, string fieldValue)
        {
            Inlines.Add(new Inline { FieldCode = fieldCode, Font = new Font() });
        }
    }

    public class HeaderFooter : Node
    {
        internal readonly List<Node> Paragraphs = new List<Node>();

        public Node AppendChild(Node node)
        {
            Paragraphs.Add(node);
            return node;
        }
    }

    public class HeaderFooterCollection
    {
        internal readonly Dictionary<HeaderFooterType, HeaderFooter> Items = new Dictionary<HeaderFooterType, HeaderFooter>();

        /// <summary>
        /// A type that has no header or footer yet gets a new empty one here, where Aspose returns
        /// null.
        /// </summary>
        public HeaderFooter this[HeaderFooterType type]
        {
            get
            {
                if (!Items.TryGetValue(type, out HeaderFooter hf))
                {
                    hf = new HeaderFooter();
                    Items[type] = hf;
                }
                return hf;
            }
        }
    }

    /// <summary>Sizes in points. A4 unless set otherwise.</summary>
    public class PageSetup
    {
        public PaperSize PaperSize { get; set; } = PaperSize.A4;
        /// <summary>
        /// Width and height are fixed at A4 and cannot be set, and PaperSize changes nothing,
        /// whereas in Aspose both can be set and setting PaperSize resizes the page.
        /// </summary>
        public double PageWidth { get { return 595.3; } }
        public double PageHeight { get { return 841.9; } }
        public double LeftMargin { get; set; } = 90;
        public double RightMargin { get; set; } = 90;
        public double TopMargin { get; set; } = 72;
        public double BottomMargin { get; set; } = 72;
        public double Gutter { get; set; }
        public double HeaderDistance { get; set; } = 36;
        public double FooterDistance { get; set; } = 36;
        public NumberStyle PageNumberStyle { get; set; }
        public bool RestartPageNumbering { get; set; }
        public int PageStartingNumber { get; set; } = 1;
    }

    public class Section
    {
        internal readonly List<Node> Body = new List<Node>();
        internal readonly PageSetup PageSetup = new PageSetup();

        public HeaderFooterCollection HeadersFooters { get; } = new HeaderFooterCollection();
    }

    public class Document
    {
        public Document()
        {
            FirstSection.Body.Add(new Paragraph(this));
        }

        public Section FirstSection { get; } = new Section();

        public Settings.ViewOptions ViewOptions { get; } = new Settings.ViewOptions();

        /// <summary>
        /// Stand-in: without a layout engine the pages are counted as the tables of the body,
        /// as the report puts one table on each page.
        /// </summary>
        public int PageCount
        {
            get { return Math.Max(1, FirstSection.Body.OfType<Table>().Count()); }
        }

        /// <summary>
        /// isDeep is ignored: only the top-level tables or paragraphs of the first section's body
        /// are searched. Tables inside cells, headers or footers are not found, unlike Aspose with
        /// isDeep true.
        /// </summary>
        public Node GetChild(NodeType nodeType, int index, bool isDeep)
        {
            IEnumerable<Node> nodes = nodeType == NodeType.Table ? FirstSection.Body.OfType<Table>() : FirstSection.Body.OfType<Paragraph>();
            return nodes.ElementAtOrDefault(index);
        }

        /// <summary>The format follows the extension: .xps, .bmp, otherwise .docx.</summary>
        public void Save(string fileName)
        {
            string extension = Path.GetExtension(fileName).ToLowerInvariant();
            // Any other extension, .pdf or .doc included, is written as .docx, where Aspose saves
            // in the format matching the extension.
            Save(fileName, extension == ".xps" ? SaveFormat.Xps : extension == ".bmp" ? SaveFormat.Bmp : SaveFormat.Docx);
        }

        public void Save(string fileName, SaveFormat saveFormat)
        {
            switch (saveFormat)
            {
                case SaveFormat.Xps:
                    // The XPS pages are blank, unlike Aspose, which renders the content.
                    PageStandIn.SaveXps(fileName, PageCount, FirstSection.PageSetup);
                    break;
                case SaveFormat.Bmp:
                    // A blank white page is written whatever the content, and the options'
                    // PageIndex is not read, unlike Aspose, which renders the chosen page.
                    PageStandIn.SaveBmp(fileName, FirstSection.PageSetup);
                    break;
                default:
                    DocxWriter.Save(this, fileName);
                    break;
            }
        }

        public void Save(string fileName, Saving.SaveOptions saveOptions)
        {
            Save(fileName, saveOptions.SaveFormat);
        }

        /// <summary>
        /// Empty here; Aspose removes unused styles and lists.
        /// </summary>
        public void Cleanup()
        {
        }
    }

    /// <summary>
    /// Writes at a cursor: a paragraph of the body, of a header or footer, or of a table cell.
    /// Its CellFormat, RowFormat and Font are templates for what it inserts next; CellFormat also
    /// changes the cell the cursor is in.
    /// </summary>
    public class DocumentBuilder
    {
        private readonly Document _doc;
        private List<Node> _container;
        private Paragraph _paragraph;
        private Table _table;
        private Row _row;
        private List<Node> _tableContainer;
        private Paragraph _afterTable;

        public DocumentBuilder() : this(new Document())
        {
        }

        public DocumentBuilder(Document doc)
        {
            _doc = doc;
            MoveToDocumentEnd();
        }

        public PageSetup PageSetup { get { return _doc.FirstSection.PageSetup; } }
        public ParagraphFormat ParagraphFormat { get { return _paragraph.ParagraphFormat; } }
        public Font Font { get; } = new Font();
        public CellFormat CellFormat { get; } = new CellFormat();
        public RowFormat RowFormat { get; } = new RowFormat();
        public Paragraph CurrentParagraph { get { return _paragraph; } }

        /// <summary>A new table before the cursor paragraph.</summary>
        public Table StartTable()
        {
            _table = new Table();
            _tableContainer = _container;
            _afterTable = _paragraph;
            _container.Insert(_container.IndexOf(_paragraph), _table);
            return _table;
        }

        public void InsertCell()
        {
            if (_row == null)
            {
                _row = new Row();
                _row.RowFormat.Height = RowFormat.Height;
                _table.Rows.Add(_row);
            }
            Cell cell = new Cell();
            cell.CellFormat.CopyFrom(CellFormat);
            _row.Cells.Add(cell);
            enterCell(cell);
        }

        public void EndRow()
        {
            _row = null;
            CellFormat.Follow(null);
        }

        public void EndTable()
        {
            EndRow();
            _table = null;
            _container = _tableContainer;
            _paragraph = _afterTable;
        }

        public void Write(string text)
        {
            _paragraph.Inlines.Add(new Inline { Text = text, Font = Font.Clone() });
        }

        public void Writeln()
        {
            Paragraph next = new Paragraph(_doc);
            next.ParagraphFormat.CopyFrom(_paragraph.ParagraphFormat);
            _container.Insert(_container.IndexOf(_paragraph) + 1, next);
            _paragraph = next;
        }

        /// <summary>A page break at the cursor; the cursor goes on in a new paragraph after it.</summary>
        public void InsertBreak(BreakType breakType)
        {
            _paragraph.Inlines.Add(new Inline { IsPageBreak = true, Font = Font.Clone() });
            Writeln();
        }

        public void InsertField(string fieldCode, string fieldValue)
        {
            // fieldValue is ignored and nothing is returned, where Aspose returns the inserted
            // Field with the given value as its result.
            _paragraph.Inlines.Add(new Inline { FieldCode = fieldCode, Font = Font.Clone() });
        }

        /// <summary>An inline picture, width and height in points.</summary>
        public void InsertImage(System.Drawing.Image image, double width, double height)
        {
            _paragraph.Inlines.Add(new Inline { Png = PageStandIn.ToPng(image, width, height), Width = width, Height = height, Font = Font.Clone() });
        }

        /// <summary>A floating picture, written inline at the cursor.</summary>
        public void InsertImage(System.Drawing.Image image, Drawing.RelativeHorizontalPosition horzPos, double left, Drawing.RelativeVerticalPosition vertPos,
                                double top, double width, double height, Drawing.WrapType wrapType)
        {
            // horzPos, left, vertPos, top and wrapType are ignored.
            InsertImage(image, width, height);
        }

        public void MoveToHeaderFooter(HeaderFooterType type)
        {
            HeaderFooter hf = _doc.FirstSection.HeadersFooters[type];
            if (hf.Paragraphs.Count == 0)
            {
                hf.Paragraphs.Add(new Paragraph(_doc));
            }
            leaveCell();
            _container = hf.Paragraphs;
            _paragraph = (Paragraph)hf.Paragraphs.Last(p => p is Paragraph);
        }

        /// <summary>The cell of a body table, counted as stored, merged cells included.</summary>
        public void MoveToCell(int tableIndex, int rowIndex, int columnIndex, int characterIndex)
        {
            Table table = (Table)_doc.GetChild(NodeType.Table, tableIndex, true);
            // characterIndex is ignored; the cursor goes to the cell's first paragraph rather than
            // to that character position as in Aspose.
            enterCell(table.Rows[rowIndex].Cells[columnIndex]);
        }

        public void MoveToDocumentEnd()
        {
            leaveCell();
            _container = _doc.FirstSection.Body;
            _paragraph = (Paragraph)_container.Last(p => p is Paragraph);
        }

        private void enterCell(Cell cell)
        {
            CellFormat.Follow(cell.CellFormat);
            _container = cell.Paragraphs;
            _paragraph = (Paragraph)cell.Paragraphs[0];
        }

        private void leaveCell()
        {
            CellFormat.Follow(null);
            _row = null;
        }
    }
}

namespace Aspose.Words.Settings
{
    public enum ViewType { PageLayout, Reading }

    public class ViewOptions
    {
        public ViewType ViewType { get; set; } = ViewType.PageLayout;
    }
}

namespace Aspose.Words.Tables
{
    public enum CellMerge { None, First, Previous }
    public enum CellVerticalAlignment { Top, Center }

    public class Table : Node
    {
        public bool AllowAutoFit { get; set; } = true;
        public List<Row> Rows { get; } = new List<Row>();
    }

    public class Row
    {
        public List<Cell> Cells { get; } = new List<Cell>();
        internal RowFormat RowFormat { get; } = new RowFormat();
    }

    public class Cell
    {
        internal readonly List<Node> Paragraphs = new List<Node> { new Paragraph(null) };
        public CellFormat CellFormat { get; } = new CellFormat();
    }

    public class RowFormat
    {
        /// <summary>Points; 0 lets the row grow with its content.</summary>
        public double Height { get; set; }
    }

    /// <summary>Sizes in points. Cells have single borders unless set otherwise.</summary>
    public class CellFormat
    {
        public CellFormat()
        {
            Borders.LineStyle = LineStyle.Single;
        }

        private CellFormat _follower;
        private double _width, _left, _right, _top, _bottom;
        private CellMerge _horizontalMerge, _verticalMerge;
        private CellVerticalAlignment _verticalAlignment;

        public double Width { get { return _width; } set { _width = value; if (_follower != null) _follower.Width = value; } }
        public double LeftPadding { get { return _left; } set { _left = value; if (_follower != null) _follower.LeftPadding = value; } }
        public double RightPadding { get { return _right; } set { _right = value; if (_follower != null) _follower.RightPadding = value; } }
        public double TopPadding { get { return _top; } set { _top = value; if (_follower != null) _follower.TopPadding = value; } }
        public double BottomPadding { get { return _bottom; } set { _bottom = value; if (_follower != null) _follower.BottomPadding = value; } }
        public CellMerge HorizontalMerge { get { return _horizontalMerge; } set { _horizontalMerge = value; if (_follower != null) _follower.HorizontalMerge = value; } }
        public CellMerge VerticalMerge { get { return _verticalMerge; } set { _verticalMerge = value; if (_follower != null) _follower.VerticalMerge = value; } }
        public CellVerticalAlignment VerticalAlignment { get { return _verticalAlignment; } set { _verticalAlignment = value; if (_follower != null) _follower.VerticalAlignment = value; } }
        public BorderCollection Borders { get; } = new BorderCollection();

        /// <summary>The cell whose format changes with this template, or null.</summary>
        internal void Follow(CellFormat cellFormat)
        {
            _follower = cellFormat;
            Borders.Follow(cellFormat?.Borders);
        }

        internal void CopyFrom(CellFormat other)
        {
            _width = other._width;
            _left = other._left;
            _right = other._right;
            _top = other._top;
            _bottom = other._bottom;
            _horizontalMerge = other._horizontalMerge;
            _verticalMerge = other._verticalMerge;
            _verticalAlignment = other._verticalAlignment;
            Borders.CopyFrom(other.Borders);
        }
    }
}

namespace Aspose.Words.Saving
{
    public abstract class SaveOptions
    {
        internal SaveFormat SaveFormat;
    }

    public class ImageSaveOptions : SaveOptions
    {
        public ImageSaveOptions(SaveFormat saveFormat)
        {
            SaveFormat = saveFormat;
        }

        public bool PrettyFormat { get; set; }
        public bool UseAntiAliasing { get; set; }
        public int PageIndex { get; set; }
    }
}

namespace Aspose.Words.Drawing
{
    public enum RelativeHorizontalPosition { Column }
    public enum RelativeVerticalPosition { Margin }
    public enum WrapType { Square }
}
