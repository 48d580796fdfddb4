/*
 * Builds a pile test report with Aspose.Words and saves it as a Word file or as XPS. OutPutWord
 * sets up an A4 page, then adds two tables on a ten-column grid. The first holds the report header
 * and a chart image produced through the actionCreateImage callback. The second lists the test
 * points of up to two profiles side by side. Header text, footer text and the page number are
 * added last, each moving the shared DocumentBuilder into the header or footer story. Cell and
 * font formatting set on the builder carries over to every later cell, so the order of calls
 * decides how each cell is drawn.
 */
using Aspose.Words;
using Aspose.Words.Tables;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using TELLEVIK.Models.Setting;
using TELLEVIK.Models.FileFormat;


namespace TELLEVIK.Tools
{
    public class WordHelper
    {
        /// <summary>
        /// Callback given the image width and height in 96-dpi pixels, called just before the image
        /// is read from imagepath. It must be assigned before OutPutWord runs: a null delegate
        /// throws, and the catch there turns that into a false result.
        /// </summary>
        public static Action<double,double> actionCreateImage;
        /// <summary>
        /// Returns true once the document is saved, and false if any step throws, after logging the
        /// exception message. Page margins come from App.CSystemSetData.PrintSetData, while the
        /// staple margin, header, footer and page number come from cPrintSet.
        /// </summary>
        public static bool OutPutWord(string filepath,string imagepath, CAppFileController cAppFile, CPrintSet cPrintSet,bool isOutputWord)
        {
            try
            {
                Document doc = new Document();
                DocumentBuilder builder = new DocumentBuilder(doc);

                initDocumentPage(builder, App.CSystemSetData.PrintSetData);

                // Both tables are ten columns wide, so one column is a tenth of the text width.
                // The gutter set from the staple margin narrows the text area further, so a tenth
                // of it is taken off as well. With 500pt between the margins and a 20pt gutter, a
                // column is 50 - 2 = 48pt.
                double minCellWidth = (builder.PageSetup.PageWidth - builder.PageSetup.LeftMargin - builder.PageSetup.RightMargin) / 10;
                if (!MyMath.Equal(cPrintSet.StapleMargin,0))
                {
                    minCellWidth -= (CPrintSet.MillimetersToPt(cPrintSet.StapleMargin) / 10);
                }
                insertSegTable(builder, minCellWidth, cAppFile.CCklFileData,cPrintSet, imagepath);
                insertDataTable(builder, minCellWidth, cAppFile.CCklFileData, cAppFile.LstCCklSection);
                // Header and footer text go in before the page number, so when footer text is
                // printed the page number paragraph is appended after it.
                insertPageHeaderFooter(builder, doc, cPrintSet, true);
                insertPageHeaderFooter(builder, doc, cPrintSet, false);
                insertPageNumber(builder, doc, cPrintSet);
                doc.ViewOptions.ViewType = Aspose.Words.Settings.ViewType.Reading;

                // With isOutputWord set, the save format follows the extension of filepath;
                // otherwise the file is written as XPS whatever its extension.
                if (isOutputWord)
                {
                    doc.Save(filepath);
                }else
                {
                    doc.Save(filepath, SaveFormat.Xps);
                }
                doc = null;
                return true;
            }
            catch (System.Exception e)
            {
                LogHelper.WriteLog(e.Message, LogHelper.LogType.Error);
                return false;
            }
        }

        /// <summary>
        /// Everything set here stays on the builder and applies to content written later until
        /// something overrides it.
        /// </summary>
        private static void initDocumentPage(DocumentBuilder builder,CPrintSet cPrintSet)
        {
            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;

            builder.PageSetup.PaperSize = PaperSize.A4;
            builder.PageSetup.LeftMargin = CPrintSet.MillimetersToPt(cPrintSet.LeftMargin);
            builder.PageSetup.TopMargin = CPrintSet.MillimetersToPt(cPrintSet.TopMargin);
            builder.PageSetup.RightMargin = CPrintSet.MillimetersToPt(cPrintSet.RightMargin);
            builder.PageSetup.BottomMargin = CPrintSet.MillimetersToPt(cPrintSet.BottomMargin);
            // The gutter is taken from the staple margin, which is why OutPutWord shrinks the
            // column width by it.
            builder.PageSetup.Gutter = CPrintSet.MillimetersToPt(cPrintSet.StapleMargin);

            Aspose.Words.Font font = builder.Font;
            font.Name = "宋体";
            font.Size = 12;
            font.Spacing = 0;
        }

        /// <summary>
        /// Draws the four header rows, then a row whose ten cells merge into one holding the chart
        /// image, then a borderless row.
        /// </summary>
        private static void insertSegTable(DocumentBuilder builder, double minCellWidth, CCklFile dataFormatInfo,CPrintSet cPrintSet,string imagepath)
        {
            builder.StartTable();
            insertTableHeader(builder, minCellWidth, dataFormatInfo);

            builder.InsertCell();
            // HorizontalMerge stays Previous on the builder after the next cell, so the eight
            // cells added below it join the merge and the image cell spans all ten columns.
            builder.CellFormat.HorizontalMerge = Aspose.Words.Tables.CellMerge.First;
            builder.CellFormat.VerticalMerge = Aspose.Words.Tables.CellMerge.None;
            builder.CellFormat.TopPadding = 0.5;

            double dView_Width = calculateViewWidth(builder,cPrintSet);
            double dView_Height = calculateViewHeight(builder, cPrintSet,dView_Width);

            // nRow is the number of rows the unit line needs in its five-column cell, plus four.
            // The image height is (42 - nRow) parts of the usable height split in 42, each part
            // widened by 0.158pt. Example: a usable height of 700pt and nRow 5 give 37 * (700 / 42
            // + 0.158) = 37 * 16.825 ≈ 622.5pt.
            int nRow = calculateTextRow("检测单位：" + dataFormatInfo.Unit, minCellWidth * 5) + 4;
            double dIc_Top = (42 - nRow) * (dView_Height / 42.0 + 0.158);
            double dImageWidth = dView_Width;
            // Sizes are in points; dividing by 72 and multiplying by 96 converts them to 96-dpi
            // pixels, so a 500pt width is passed as about 666.7.
            actionCreateImage(dImageWidth/72*96,dIc_Top / 72 * 96);
            Image image = Image.FromFile(imagepath);
            if (File.Exists(imagepath))
            {
                // The image is drawn at the point size computed above. Disposing the bitmap
                // releases its lock on the file, which lets the file be deleted next.
                builder.InsertImage(image, dImageWidth, dIc_Top);
                image.Dispose();
                File.Delete(imagepath);
            }
            
            builder.InsertCell();
            builder.CellFormat.HorizontalMerge = Aspose.Words.Tables.CellMerge.Previous;
            builder.CellFormat.VerticalMerge = Aspose.Words.Tables.CellMerge.None;

            builder.InsertCell();
            builder.InsertCell();
            builder.InsertCell();
            builder.InsertCell();
            builder.InsertCell();
            builder.InsertCell();
            builder.InsertCell();
            builder.InsertCell();
            builder.EndRow();

            // Borders set to none here carry over to later cells; insertTableHeader sets them back
            // to single for the data table.
            builder.CellFormat.Borders.LineStyle = Aspose.Words.LineStyle.None;

            // This last row has only five cells: a First cell, a Previous cell, and three more
            // that inherit the Previous merge.
            builder.InsertCell();
            builder.CellFormat.HorizontalMerge = Aspose.Words.Tables.CellMerge.First;
            builder.CellFormat.VerticalMerge = Aspose.Words.Tables.CellMerge.None;

            builder.InsertCell();
            builder.CellFormat.HorizontalMerge = Aspose.Words.Tables.CellMerge.Previous;
            builder.CellFormat.VerticalMerge = Aspose.Words.Tables.CellMerge.None;
            builder.InsertCell();
            builder.InsertCell();
            builder.InsertCell();
            builder.EndRow();

            builder.EndTable();
        }

        /// <summary>
        /// Does nothing for an empty list. Otherwise it draws the same header block, a row with the
        /// spans of the first two profiles, a column heading row, and one row per test point of the
        /// first profile. The first profile fills the left five columns and the second the right
        /// five.
        /// </summary>
        private static void insertDataTable(DocumentBuilder builder, double minCellWidth, CCklFile dataFormatInfo, System.Collections.Generic.List<CCklSection> cCklSectionList)
        {
            if (cCklSectionList.Count() <= 0)
            {
                return;
            }

            builder.StartTable();
            insertTableHeader(builder, minCellWidth, dataFormatInfo);

            insertCell(builder, "1-2 跨距：" + cCklSectionList[0].CrossD,5);
            // With a single profile, the second span label has no value.
            insertCell(builder, "1-3 跨距：" + (cCklSectionList.Count > 1 ? cCklSectionList[1].CrossD.ToString() : ""), 5);
            builder.EndRow();

            builder.InsertCell();
            // Merging is reset to None so these ten heading cells, and the data cells the builder
            // inserts after them, each stand alone.
            builder.CellFormat.HorizontalMerge = Aspose.Words.Tables.CellMerge.None;
            builder.CellFormat.VerticalMerge = Aspose.Words.Tables.CellMerge.None;
            builder.Write("序号");

            builder.InsertCell();
            builder.Write("深度m");

            builder.InsertCell();
            builder.Write("声速km/s");

            builder.InsertCell();
            builder.Write("声幅dB");

            builder.InsertCell();
            builder.Write("声时us");

            builder.InsertCell();
            builder.Write("序号");

            builder.InsertCell();
            builder.Write("深度m");

            builder.InsertCell();
            builder.Write("声速km/s");

            builder.InsertCell();
            builder.Write("声幅dB");

            builder.InsertCell();
            builder.Write("声时us");

            builder.EndRow();

            if (cCklSectionList.Count<1)
            {
                return;
            }
            if (cCklSectionList[0].TestPointList.Count <= 0)
            {
                return;
            }

            // The row count comes from the first profile, and the second profile is read at the
            // same index i; where it has no such point, or there is no second profile, its cells
            // stay empty.
            for (int i = 0; i < cCklSectionList[0].TestPointList.Count; ++i)
            {
                insertDataTableRow(builder, i, cCklSectionList, 0);
                insertDataTableRow(builder, i, cCklSectionList, 1);
                
                builder.EndRow();
            }

            builder.EndTable();
        }

        /// <summary>
        /// Resets the cell layout before writing four label rows: width, zero padding, single black
        /// borders, vertical centering and left-aligned text. This makes the table look the same
        /// whatever the builder held before. The first row spans all ten columns, and each of the
        /// others has two five-column cells.
        /// </summary>
        private static void insertTableHeader(DocumentBuilder builder, double minCellWidth, CCklFile dataFormatInfo)
        {
            builder.CellFormat.Width = minCellWidth;
            builder.CellFormat.LeftPadding = 0;
            builder.CellFormat.RightPadding = 0;
            builder.CellFormat.TopPadding = 0;
            builder.CellFormat.BottomPadding = 0;
            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
            builder.CellFormat.Borders.Color = System.Drawing.Color.Black;
            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
            builder.ParagraphFormat.Alignment = ParagraphAlignment.Left;

            insertCell(builder, "工程名称：" + dataFormatInfo.Site, 10);
            builder.EndRow();

            insertCell(builder, "检测单位：" + dataFormatInfo.Unit, 5);
            insertCell(builder, "仪器：" + dataFormatInfo.Inst, 5);
            builder.EndRow();

            insertCell(builder, "桩号：" + dataFormatInfo.Pileid, 5);
            insertCell(builder, "检测日期：" + dataFormatInfo.Date, 5);
            builder.EndRow();

            insertCell(builder, "桩长：" + dataFormatInfo.PileLen, 5);
            insertCell(builder, "桩径：" + dataFormatInfo.Piled, 5);
            builder.EndRow();
        }

        //插入页码
        private static void insertPageNumber(DocumentBuilder builder,Document doc, CPrintSet cPrintSet)
        {
            // Does nothing unless page numbers are enabled; otherwise it puts a PAGE field in the
            // primary footer, aligned by NumberPosition.
            if (!cPrintSet.NumberIsPrint)
            {
                return;
            }
            builder.MoveToHeaderFooter(HeaderFooterType.FooterPrimary);
            //设置字体
            builder.Font.Size = 12;

            builder.PageSetup.FooterDistance = CPrintSet.MillimetersToPt(cPrintSet.FooterHeight);
            // NumberFormat 0 gives Arabic digits; any other value gives uppercase Roman numerals.
            builder.PageSetup.PageNumberStyle = cPrintSet.NumberFormat == 0 ? NumberStyle.Arabic : NumberStyle.UppercaseRoman;
            //设置页码，从当前节开始重新编页码
            builder.PageSetup.RestartPageNumbering = true;
            //指定当前节编码从哪一页开始
            builder.PageSetup.PageStartingNumber = cPrintSet.NumberStart;

            Paragraph paragraph = builder.CurrentParagraph;

            ParagraphAlignment alignment = getAlignment(cPrintSet.NumberPosition);

            paragraph.ParagraphFormat.Alignment = alignment;

            // Without footer text, the footer is still empty, so the field goes into its current
            // paragraph. That paragraph also gets the top rule insertPageHeaderFooter would
            // otherwise have drawn. With footer text, a new paragraph is appended to the first
            // section's footer, so the number sits on its own line below the text, with its own
            // alignment.
            if (!cPrintSet.FooterIsPrint||string.IsNullOrEmpty(cPrintSet.FooterContent))
            {
                builder.InsertField("PAGE", "");
                Border footerBorder = paragraph.ParagraphFormat.Borders.Top;
                footerBorder.Shadow = false;
                footerBorder.DistanceFromText = 1;
                footerBorder.LineStyle = Aspose.Words.LineStyle.Single;
            }
            else
            {
                Paragraph paragraph_footer = new Paragraph(doc);
                paragraph_footer.ParagraphFormat.Alignment = alignment;

                paragraph_footer.AppendField("PAGE", "");

                doc.FirstSection.HeadersFooters[HeaderFooterType.FooterPrimary].AppendChild(paragraph_footer);
            }
        }

        //插入页眉页脚
        private static void insertPageHeaderFooter(DocumentBuilder builder,Document doc,CPrintSet cPrintSet,bool isPageHeader)
        {
            // Returns early unless the part is enabled and has text, so an enabled header with
            // empty content adds nothing here.
            if (!System.Convert.ToBoolean(isPageHeader?(cPrintSet.HeaderIsPrint && !string.IsNullOrEmpty(cPrintSet.HeaderContent)): (cPrintSet.FooterIsPrint && !string.IsNullOrEmpty(cPrintSet.FooterContent))))
            {
                return;
            }

            // The builder stays in this header or footer afterwards, which is where
            // insertPageNumber later finds the footer text.
            builder.MoveToHeaderFooter(isPageHeader?HeaderFooterType.HeaderPrimary: HeaderFooterType.FooterPrimary);
            builder.ParagraphFormat.Alignment = getAlignment(isPageHeader ? cPrintSet.HeaderPosition : cPrintSet.FooterPosition);

            Border sectionBorder = null;

            // A header gets a rule under its text and a footer a rule above it, one point from the
            // text. The distance from the page edge comes from HeaderHeight or FooterHeight.
            if (isPageHeader)
            {
                builder.PageSetup.HeaderDistance =CPrintSet.MillimetersToPt( cPrintSet.HeaderHeight);
                sectionBorder = builder.ParagraphFormat.Borders.Bottom;
            }else
            {
                builder.PageSetup.FooterDistance = CPrintSet.MillimetersToPt(cPrintSet.FooterHeight);
                sectionBorder = builder.ParagraphFormat.Borders.Top;
            }

            sectionBorder.Shadow = false;
            sectionBorder.DistanceFromText = 1;
            sectionBorder.LineStyle = Aspose.Words.LineStyle.Single;

            Aspose.Words.Font font = builder.Font;
            font.Name = isPageHeader ? getFont(cPrintSet.HeaderFont) : getFont(cPrintSet.FooterFont);
            font.Size = 12;
            builder.Write(isPageHeader ? cPrintSet.HeaderContent : cPrintSet.FooterContent);
        }

        /// <summary>
        /// Writes five cells for one test point of one profile: the index counted from 1, depth to
        /// two decimals, velocity to three, then amplitude and first arrival time to one. If the
        /// profile or the point does not exist, it writes five empty cells, so every row keeps ten
        /// columns.
        /// </summary>
        private static void insertDataTableRow(DocumentBuilder builder, int i, System.Collections.Generic.List<CCklSection> cCklSectionList,int sectionIndex)
        {
            if (sectionIndex >= cCklSectionList.Count || i >= cCklSectionList[sectionIndex].TestPointList.Count)
            {
                for (int j = 0; j < 5; j++)
                {
                    builder.InsertCell();
                }
                return;
            }
            builder.InsertCell();
            builder.Write((i + 1).ToString());
            builder.InsertCell();
            builder.Write(cCklSectionList[sectionIndex].TestPointList[i].SourDepth.ToString("F2"));
            builder.InsertCell();
            // Velocity is the span divided by the first arrival time. An invalid point or a zero
            // time prints 0.000, and no division is done. Example: a span of 500 and a time of
            // 125.0 print 4.000.
            if (!cCklSectionList[sectionIndex].TestPointList[i].IsValid ||
                cCklSectionList[sectionIndex].TestPointList[i].FirstSoundTime == 0.0f)
            {
                builder.Write("0.000");
            }
            else
            {
                builder.Write((cCklSectionList[sectionIndex].CrossD / cCklSectionList[sectionIndex].TestPointList[i].FirstSoundTime).ToString("F3"));
            }

            builder.InsertCell();
            builder.Write(cCklSectionList[sectionIndex].TestPointList[i].AmplitudeValue.ToString("F1"));
            builder.InsertCell();
            builder.Write(cCklSectionList[sectionIndex].TestPointList[i].FirstSoundTime.ToString("F1"));
        }

        /// <summary>
        /// Adds nSpanColumns cells merged into one that holds strContent. The second cell starts
        /// the Previous merge and the loop's cells inherit it, so a span of 5 adds 2 + 3 cells. Any
        /// span below 2 still adds two merged cells.
        /// </summary>
        private static void insertCell(DocumentBuilder builder, string strContent,int nSpanColumns)
        {
            builder.InsertCell();
            builder.CellFormat.HorizontalMerge = Aspose.Words.Tables.CellMerge.First;
            builder.CellFormat.VerticalMerge = Aspose.Words.Tables.CellMerge.None;
            builder.Write(strContent);

            builder.InsertCell();
            builder.CellFormat.HorizontalMerge = Aspose.Words.Tables.CellMerge.Previous;
            builder.CellFormat.VerticalMerge = Aspose.Words.Tables.CellMerge.None;
            for (int nCell = 0; nCell < nSpanColumns-2; ++nCell)
            {
                builder.InsertCell();
            }
        }


        /// <summary>
        /// Width between the left and right margins; the gutter is not taken off, and cPrintSet is
        /// not read.
        /// </summary>
        public static double calculateViewWidth(DocumentBuilder builder, CPrintSet cPrintSet)
        {
            return builder.PageSetup.PageWidth - builder.PageSetup.LeftMargin - builder.PageSetup.RightMargin;
        }

        /// <summary>
        /// Starts from the height between the top and bottom margins and takes off only the part of
        /// the header or footer that spills past its margin. Each text row counts as 16.6pt, and
        /// the footer gets one more row when page numbers are printed. Example: a 72pt top margin,
        /// a 30pt header distance and 3 rows give 30 + 49.8 = 79.8pt, so 7.8pt is subtracted. With
        /// 2 rows the total is 63.2pt, which fits, so nothing is subtracted.
        /// </summary>
        public static double calculateViewHeight(DocumentBuilder builder, CPrintSet cPrintSet, double dActualWidth)
        {
            double dPageAreaHeight = builder.PageSetup.PageHeight - builder.PageSetup.TopMargin - builder.PageSetup.BottomMargin;

            // An enabled header with no text still counts as one row, because calculateTextRow
            // returns 1 for empty content.
            if (cPrintSet.HeaderIsPrint)
            {
                double dHeaderHeight = calculateTextRow(cPrintSet.HeaderContent, dActualWidth) * 16.6;

                if ((CPrintSet.MillimetersToPt(cPrintSet.HeaderHeight) + dHeaderHeight) > builder.PageSetup.TopMargin)
                {
                    double CHeaderExp = (dHeaderHeight + CPrintSet.MillimetersToPt(cPrintSet.HeaderHeight) - builder.PageSetup.TopMargin);
                    dPageAreaHeight -= CHeaderExp;
                }
            }
            if (cPrintSet.FooterIsPrint)
            {
                int nTextRow = calculateTextRow(cPrintSet.FooterContent, dActualWidth);
                if (cPrintSet.NumberIsPrint)
                {
                    ++nTextRow;
                }

                double dFooterHeight = nTextRow * 16.6;

                if ((CPrintSet.MillimetersToPt(cPrintSet.FooterHeight) + dFooterHeight) > builder.PageSetup.BottomMargin)
                {
                    double dFooterExp = (dFooterHeight + CPrintSet.MillimetersToPt(cPrintSet.FooterHeight) - builder.PageSetup.BottomMargin);
                    dPageAreaHeight -= dFooterExp;
                }
            }
            return dPageAreaHeight;
        }

        /// <summary>
        /// Estimates lines of text by counting every two bytes of the system default encoding as
        /// one 12pt character. Example: maxWidth 250 fits 20 characters per row, and 50 bytes are
        /// 25 characters. Since 25 % 20 is not 0, the result is 25 / 20 + 1 = 2 rows. Null or empty
        /// text counts as one row, and maxWidth must be at least 12, or the row count divides by
        /// zero.
        /// </summary>
        private static int calculateTextRow(string strContent, double maxWidth)
        {
            if (string.IsNullOrEmpty(strContent))
            {
                return 1;
            }

            int characterNum = System.Text.Encoding.Default.GetBytes(strContent).Length;
            int nMaxFontNumber = (int)(maxWidth / 12);
            int nRowNum = 1;
            // The remainder test uses a float, so an odd byte count such as 41 (20.5 characters)
            // is not taken as filling whole rows; the row count itself then uses integer division,
            // giving 2.
            if ((characterNum / 2f % nMaxFontNumber) == 0)
            {
                nRowNum = characterNum / 2 / (nMaxFontNumber);
            }
            else
            {
                nRowNum = characterNum / 2 / (nMaxFontNumber) + 1;
            }
            return nRowNum;
        }

        /// <summary>
        /// Any index other than 0, 1 or 2 falls back to centered text.
        /// </summary>
        private static ParagraphAlignment getAlignment(int nAlignmentIndex)
        {
            switch (nAlignmentIndex)
            {
                case 0:     //居中
                    return Aspose.Words.ParagraphAlignment.Center;
                case 1:     //居左
                    return Aspose.Words.ParagraphAlignment.Left;
                case 2:     //居右
                    return Aspose.Words.ParagraphAlignment.Right;
            }
            return Aspose.Words.ParagraphAlignment.Center;
        }

        /// <summary>
        /// Maps a font index to a font name; any index other than 0, 1 or 2 gets the same name as
        /// index 0.
        /// </summary>
        private static string getFont(int nFontIndex)
        {
            switch (nFontIndex)
            {
                case 0:
                    return "宋体";
                case 1:
                    return "黑体";
                case 2:
                    return "微软雅黑";
            }
            return "宋体";
        }
    }
}
