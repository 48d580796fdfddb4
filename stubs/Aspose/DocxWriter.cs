// Part of the stand-in for Aspose.Words: writes the in-memory document as a .docx through
// DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Aspose.Words.Tables;
using W = DocumentFormat.OpenXml.Wordprocessing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using A = DocumentFormat.OpenXml.Drawing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;

namespace Aspose.Words
{
    /// <summary>
    /// Turns the in-memory document into a .docx through the Open XML SDK. Save writes the first
    /// section's body through Blocks, which sends tables to TableXml and CellXml and paragraphs to
    /// ParagraphXml. It then adds one header or footer part for each stored entry, and writes the
    /// page set-up as section properties. Blocks is handed the part being filled, so that
    /// PictureXml can add each PNG as an image part of that same part.
    /// </summary>
    internal static class DocxWriter
    {
        private static uint _pictureId;

        internal static void Save(Document doc, string fileName)
        {
            using (WordprocessingDocument package = WordprocessingDocument.Create(fileName, WordprocessingDocumentType.Document))
            {
                MainDocumentPart main = package.AddMainDocumentPart();
                W.Body body = new W.Body(Blocks(doc.FirstSection.Body, main));
                PageSetup setup = doc.FirstSection.PageSetup;
                W.SectionProperties section = new W.SectionProperties();
                foreach (KeyValuePair<HeaderFooterType, HeaderFooter> item in doc.FirstSection.HeadersFooters.Items)
                {
                    if (item.Key == HeaderFooterType.HeaderPrimary)
                    {
                        HeaderPart part = main.AddNewPart<HeaderPart>();
                        part.Header = new W.Header(Blocks(item.Value.Paragraphs, part));
                        section.Append(new W.HeaderReference { Type = W.HeaderFooterValues.Default, Id = main.GetIdOfPart(part) });
                    }
                    else
                    {
                        FooterPart part = main.AddNewPart<FooterPart>();
                        part.Footer = new W.Footer(Blocks(item.Value.Paragraphs, part));
                        section.Append(new W.FooterReference { Type = W.HeaderFooterValues.Default, Id = main.GetIdOfPart(part) });
                    }
                }
                section.Append(new W.PageSize { Width = (uint)Twips(setup.PageWidth), Height = (uint)Twips(setup.PageHeight) });
                section.Append(new W.PageMargin
                {
                    Top = Twips(setup.TopMargin), Bottom = Twips(setup.BottomMargin),
                    Left = (uint)Twips(setup.LeftMargin), Right = (uint)Twips(setup.RightMargin),
                    Header = (uint)Twips(setup.HeaderDistance), Footer = (uint)Twips(setup.FooterDistance),
                    Gutter = (uint)Twips(setup.Gutter)
                });
                W.PageNumberType numbering = new W.PageNumberType { Format = setup.PageNumberStyle == NumberStyle.UppercaseRoman ? W.NumberFormatValues.UpperRoman : W.NumberFormatValues.Decimal };
                if (setup.RestartPageNumbering)
                {
                    numbering.Start = setup.PageStartingNumber;
                }
                section.Append(numbering);
                body.Append(section);
                main.Document = new W.Document(body);
                if (doc.ViewOptions.ViewType == Settings.ViewType.PageLayout)
                {
                    main.AddNewPart<DocumentSettingsPart>().Settings = new W.Settings(new W.View { Val = W.ViewValues.Print });
                }
            }
        }

        private static int Twips(double points)
        {
            return (int)Math.Round(points * 20);
        }

        /// <summary>Paragraphs and tables; adjacent tables keep an empty paragraph between them.</summary>
        private static IEnumerable<OpenXmlElement> Blocks(List<Node> nodes, OpenXmlPart part)
        {
            List<OpenXmlElement> blocks = new List<OpenXmlElement>();
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i] is Table table)
                {
                    blocks.Add(TableXml(table, part));
                    if (i + 1 < nodes.Count && nodes[i + 1] is Table)
                    {
                        blocks.Add(new W.Paragraph());
                    }
                }
                else
                {
                    blocks.Add(ParagraphXml((Paragraph)nodes[i], part));
                }
            }
            return blocks;
        }

        private static W.Paragraph ParagraphXml(Paragraph paragraph, OpenXmlPart part)
        {
            ParagraphFormat format = paragraph.ParagraphFormat;
            W.ParagraphProperties properties = new W.ParagraphProperties();
            if (format.Borders.Top.LineStyle != LineStyle.None || format.Borders.Bottom.LineStyle != LineStyle.None)
            {
                W.ParagraphBorders borders = new W.ParagraphBorders();
                if (format.Borders.Top.LineStyle != LineStyle.None)
                    borders.Append(BorderXml(new W.TopBorder(), format.Borders.Top));
                if (format.Borders.Bottom.LineStyle != LineStyle.None)
                    borders.Append(BorderXml(new W.BottomBorder(), format.Borders.Bottom));
                properties.Append(borders);
            }
            if (format.LineSpacing > 0)
            {
                properties.Append(new W.SpacingBetweenLines { Line = Twips(format.LineSpacing).ToString(), LineRule = W.LineSpacingRuleValues.Exact });
            }
            properties.Append(new W.Justification
            {
                Val = format.Alignment == ParagraphAlignment.Center ? W.JustificationValues.Center
                    : format.Alignment == ParagraphAlignment.Right ? W.JustificationValues.Right : W.JustificationValues.Left
            });
            W.Paragraph result = new W.Paragraph(properties);
            foreach (Inline inline in paragraph.Inlines)
            {
                if (inline.FieldCode != null)
                {
                    // Every field is saved with the result text "1", whatever value was passed
                    // when it was inserted, where Aspose saves the field with its own result; Word
                    // shows "1" until the fields are updated.
                    result.Append(new W.SimpleField(new W.Run(RunProperties(inline.Font), new W.Text("1"))) { Instruction = " " + inline.FieldCode + " " });
                }
                else if (inline.IsPageBreak)
                {
                    result.Append(new W.Run(new W.Break { Type = W.BreakValues.Page }));
                }
                else if (inline.Png != null)
                {
                    result.Append(new W.Run(PictureXml(inline, part)));
                }
                else
                {
                    result.Append(new W.Run(RunProperties(inline.Font), new W.Text(inline.Text) { Space = SpaceProcessingModeValues.Preserve }));
                }
            }
            return result;
        }

        private static W.RunProperties RunProperties(Font font)
        {
            W.RunProperties properties = new W.RunProperties(new W.RunFonts { Ascii = font.Name, HighAnsi = font.Name, EastAsia = font.Name });
            if (font.Spacing != 0)
            {
                properties.Append(new W.Spacing { Val = Twips(font.Spacing) });
            }
            properties.Append(new W.FontSize { Val = ((int)Math.Round(font.Size * 2)).ToString() });
            return properties;
        }

        private static T BorderXml<T>(T element, Border border) where T : W.BorderType
        {
            element.Val = border.LineStyle == LineStyle.None ? W.BorderValues.Nil : W.BorderValues.Single;
            // Eighths of a point, at least the thinnest line Word draws.
            element.Size = (UInt32Value)(uint)Math.Max(2, Math.Round(border.LineWidth * 8));
            element.Space = (UInt32Value)(uint)Math.Max(0, Math.Round(border.DistanceFromText));
            element.Shadow = border.Shadow;
            element.Color = string.Format("{0:X2}{1:X2}{2:X2}", border.Color.R, border.Color.G, border.Color.B);
            return element;
        }

        /// <summary>
        /// A run of cells merged horizontally (First, then Previous) becomes one cell spanning
        /// their grid columns, with the right border of the last.
        /// </summary>
        private static W.Table TableXml(Table table, OpenXmlPart part)
        {
            W.TableProperties properties = new W.TableProperties();
            if (!table.AllowAutoFit)
            {
                properties.Append(new W.TableLayout { Type = W.TableLayoutValues.Fixed });
            }
            W.Table result = new W.Table(properties);
            Row widest = table.Rows.OrderByDescending(r => r.Cells.Count).FirstOrDefault();
            W.TableGrid grid = new W.TableGrid();
            foreach (Cell cell in widest?.Cells ?? new List<Cell>())
            {
                grid.Append(new W.GridColumn { Width = Twips(cell.CellFormat.Width).ToString() });
            }
            result.Append(grid);
            foreach (Row row in table.Rows)
            {
                W.TableRow rowXml = new W.TableRow();
                if (row.RowFormat.Height > 0)
                {
                    rowXml.Append(new W.TableRowProperties(new W.TableRowHeight { Val = (uint)Twips(row.RowFormat.Height), HeightType = W.HeightRuleValues.Exact }));
                }
                for (int i = 0; i < row.Cells.Count; i++)
                {
                    int last = i;
                    if (row.Cells[i].CellFormat.HorizontalMerge == CellMerge.First)
                    {
                        while (last + 1 < row.Cells.Count && row.Cells[last + 1].CellFormat.HorizontalMerge == CellMerge.Previous)
                            last++;
                    }
                    rowXml.Append(CellXml(row.Cells.GetRange(i, last - i + 1), part));
                    i = last;
                }
                result.Append(rowXml);
            }
            return result;
        }

        private static W.TableCell CellXml(List<Cell> cells, OpenXmlPart part)
        {
            CellFormat format = cells[0].CellFormat;
            W.TableCellProperties properties = new W.TableCellProperties(
                new W.TableCellWidth { Width = Twips(cells.Sum(c => c.CellFormat.Width)).ToString(), Type = W.TableWidthUnitValues.Dxa });
            if (cells.Count > 1)
            {
                properties.Append(new W.GridSpan { Val = cells.Count });
            }
            if (format.VerticalMerge != CellMerge.None)
            {
                properties.Append(new W.VerticalMerge { Val = format.VerticalMerge == CellMerge.First ? W.MergedCellValues.Restart : W.MergedCellValues.Continue });
            }
            properties.Append(new W.TableCellBorders(
                BorderXml(new W.TopBorder(), format.Borders[BorderType.Top]),
                BorderXml(new W.LeftBorder(), format.Borders[BorderType.Left]),
                BorderXml(new W.BottomBorder(), format.Borders[BorderType.Bottom]),
                BorderXml(new W.RightBorder(), cells[cells.Count - 1].CellFormat.Borders[BorderType.Right])));
            properties.Append(new W.TableCellMargin(
                new W.TopMargin { Width = Twips(format.TopPadding).ToString(), Type = W.TableWidthUnitValues.Dxa },
                new W.LeftMargin { Width = Twips(format.LeftPadding).ToString(), Type = W.TableWidthUnitValues.Dxa },
                new W.BottomMargin { Width = Twips(format.BottomPadding).ToString(), Type = W.TableWidthUnitValues.Dxa },
                new W.RightMargin { Width = Twips(format.RightPadding).ToString(), Type = W.TableWidthUnitValues.Dxa }));
            properties.Append(new W.TableCellVerticalAlignment { Val = format.VerticalAlignment == CellVerticalAlignment.Center ? W.TableVerticalAlignmentValues.Center : W.TableVerticalAlignmentValues.Top });
            W.TableCell result = new W.TableCell(properties);
            result.Append(Blocks(cells.SelectMany(c => c.Paragraphs).ToList(), part));
            return result;
        }

        private static W.Drawing PictureXml(Inline picture, OpenXmlPart part)
        {
            ImagePart imagePart = part is HeaderPart header ? header.AddImagePart(ImagePartType.Png)
                : part is FooterPart footer ? footer.AddImagePart(ImagePartType.Png) : ((MainDocumentPart)part).AddImagePart(ImagePartType.Png);
            using (MemoryStream stream = new MemoryStream(picture.Png))
            {
                imagePart.FeedData(stream);
            }
            string relationshipId = part.GetIdOfPart(imagePart);
            uint id = ++_pictureId;
            long cx = (long)(picture.Width * 12700);
            long cy = (long)(picture.Height * 12700);
            return new W.Drawing(new DW.Inline(
                new DW.Extent { Cx = cx, Cy = cy },
                new DW.DocProperties { Id = id, Name = "Picture " + id },
                new DW.NonVisualGraphicFrameDrawingProperties(new A.GraphicFrameLocks { NoChangeAspect = true }),
                new A.Graphic(new A.GraphicData(
                    new PIC.Picture(
                        new PIC.NonVisualPictureProperties(new PIC.NonVisualDrawingProperties { Id = id, Name = "image" + id + ".png" }, new PIC.NonVisualPictureDrawingProperties()),
                        new PIC.BlipFill(new A.Blip { Embed = relationshipId }, new A.Stretch(new A.FillRectangle())),
                        new PIC.ShapeProperties(new A.Transform2D(new A.Offset { X = 0, Y = 0 }, new A.Extents { Cx = cx, Cy = cy }),
                            new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle })))
                { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }))
            { DistanceFromTop = 0U, DistanceFromBottom = 0U, DistanceFromLeft = 0U, DistanceFromRight = 0U });
        }
    }
}
