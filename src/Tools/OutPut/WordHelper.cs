/*
 * Builds the test report as an Aspose.Words document and saves it as Word, XPS or one BMP per
 * page; the XPS form is reopened for printing. ExportReport stores its inputs in static fields,
 * starts a fresh document and builder, applies page setup and derives cell, row and image sizes.
 * Then, for each enabled section, it adds one fixed 40×6 table per page, fills its header block
 * and floats into the body a curve image rendered to a temporary file. Header, footer and page
 * number come last, then the save. Every helper reads and writes the same static fields, so each
 * step relies on the ones before it.
 */
using System;
using Aspose.Words;
using System.Drawing;
using Aspose.Words.Tables;
using Aspose.Words.Saving;
using TELLEVIK.Models.Setting;
using Aspose.Words.Drawing;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using TELLEVIK.Models;
using TELLEVIK.Models.FileFormat;
using System.IO;
namespace TELLEVIK.Tools.OutPut
{
    /// <summary>
    /// All members are static and share the fields below, so the class works as a single export
    /// session: a second export started before the first ends would overwrite the document, builder
    /// and layout values in use.
    /// </summary>
    public class WordHelper
    {
        /// <summary>
        /// Raised by saveToBMP with the new folder's full path when the user saves a BMP page into
        /// a folder other than the one passed in; left null, nobody is told.
        /// </summary>
        public static Action<string> actionModifyOutputPath { get; set; } = null;

        /// <summary>
        /// 成果报告导出为当前目录下的temp.xps并打开, 用于打印和打印预览
        /// </summary>
        public static System.Windows.Xps.Packaging.XpsDocument openReportXps(CPrintSet cPrintSet)
        {
            // The path depends on the working directory, and each export overwrites the last.
            string inputFile = Directory.GetCurrentDirectory() + "\\temp.xps";
            // A failed export leaves no report to open: the caller gets null.
            if (!ExportReport(inputFile, cPrintSet, MainWindow.getTableItemSource(App.CAppFile.LstCCklSection), OutPutType.XPS))
            {
                System.Windows.MessageBox.Show("成果报告生成失败");
                return null;
            }
            // The returned document keeps temp.xps open until it is disposed, so the caller owns
            // it; printReport disposes it through a using block.
            return new System.Windows.Xps.Packaging.XpsDocument(inputFile, FileAccess.ReadWrite);
        }

        /// <summary>
        /// 用打印对话框选定的打印机打印成果报告
        /// </summary>
        public static void printReport(System.Windows.Controls.PrintDialog pdlg, CPrintSet cPrintSet)
        {
            // A null result from openReportXps is allowed in a using statement; the check below
            // then ends the call without printing, the failure message having already been shown.
            using (System.Windows.Xps.Packaging.XpsDocument doc = openReportXps(cPrintSet))
            {
                if (doc == null)
                    return;
                var fixedDocSequence = doc.GetFixedDocumentSequence();
                // The whole fixed document sequence goes to the printer chosen in the dialog,
                // under the given job name.
                pdlg.PrintDocument(fixedDocSequence.DocumentPaginator, "结果文档");
            }
        }
        #region Field

        //表头类型
        private static int m_nTableHeaderStyle = 0;
        //最小单元格宽度=(页面宽度-左右边距)/列数
        private static double m_dMinCellWidth = 0;
        //外、内边框；
        private static float m_fOuterBorder = 0;
        private static float m_fInnerBorder = 0;

        /// <summary>
        /// State for one export: ExportReport replaces the settings, app data, document and builder
        /// at the start of each call, and every helper below works through these fields rather than
        /// through parameters.
        /// </summary>
        private static CPrintSet m_cPrintSet = new CPrintSet();
        private static CAppFileController m_cAppFile = new CAppFileController();
        private static DocumentBuilder m_builder = new DocumentBuilder();
        private static Document m_wordDoc = new Document();//【编辑后】的word文档
        /// <summary>
        /// Every page table is m_nTableRows by m_nTableColumns; prepareData divides the text area
        /// by the column count, and the header builders address columns 0 to 5, so they assume six
        /// columns.
        /// </summary>
        private static int m_nTableRows = 40;//默认40行
        private static int m_nTableColumns = 6;  //默认6列
        private static int m_nHeaderRows = 3; //表头行数，一种样式3行，另一种样式5行
        private static double m_dImageHeight = 0; //图片高度，每页显示的图片高度
        /// <summary>
        /// In points, set by prepareData; each curve image is drawn at this height converted to
        /// pixels and inserted at this height.
        /// </summary>
        private static double m_dImgMaxHeight = 0; //表格显示图形区域的最大高度
        private static double m_dImgWidth = 0;//图片宽度
        private static float m_rowHeight = 1;//行高
        private static int m_nPileHeightPixels = 0;  //桩长转换成像素之后的高度
        /// <summary>
        /// Pixel height at 96 per inch of one page's image area; dividing it by m_nPileHeightPixels
        /// gives the share of the full depth shown per page.
        /// </summary>
        private static double m_fHeightCurvePerPagePixels = 0;  //每页曲线在图片中占的高度
        /// <summary>
        /// Border widths from the print settings are divided by this factor before the
        /// pixel-to-point conversion; a setting of 6 yields the width of 2 pixels.
        /// </summary>
        private static int m_nBeishu = 3;//打印后为了使选项栏宽度算起来更方便，选择性打印的页面进行3倍缩放显示。输出宽度算好后，统一除以3
        private static OutPutType m_OutputType = OutPutType.WORD;

        /// <summary>
        /// Speed axis range for the speed curve images, read from the display settings at the start
        /// of each export.
        /// </summary>
        private static float m_fSpeedStart = 0f;
        private static float m_fSpeedEnd = 0f;
        #endregion

        #region 主要方法

        /// <summary>
        /// Runs a complete export and reports success. strFilepath is the output file for Word and
        /// XPS; for BMP it only supplies the starting folder, since each page gets its own save
        /// dialog. lstSpeedDepthInfos feeds the speed-curve and analysis sections. Any exception,
        /// including one thrown by Max on an empty list or by a failed save, is logged and turned
        /// into false.
        /// </summary>
        public static bool ExportReport(string strFilepath, CPrintSet cPrintSet, List<CDataTableInfo> lstSpeedDepthInfos, OutPutType OutputType)
        {
            // Settings and app data are stored here for the helpers below, which read them from
            // these fields.
            m_cPrintSet = cPrintSet;
            m_cAppFile = App.CAppFile;
            m_fSpeedStart = App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveStart;
            m_fSpeedEnd = App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveEnd;
            m_OutputType = OutputType;
            try
            {
                //属性设置
                m_wordDoc = new Document();
                // A fresh document per export keeps earlier tables out of the table numbering that
                // MoveToCell and MergeCells rely on.
                m_builder = new DocumentBuilder(m_wordDoc);
                initDocumentPage();
                // Page setup has to come first, because prepareData reads the page size and
                // margins it sets; every table builder below then depends on the values
                // prepareData derives.
                prepareData();
                // Tables are found by their position among all tables in the document, so this
                // running index must equal the number of tables already made; each section returns
                // the next free index.
                int tableIndex = 0; //表格编号
                //---桩身速度曲线表格
                if (m_cPrintSet.IsPrintVHCurve)
                {
                    tableIndex = CreateVHCurveTable(lstSpeedDepthInfos, tableIndex);
                }
                //---模量曲线表格
                if (m_cPrintSet.IsPrintSegCurve)
                {
                    tableIndex = CreateSegCurveTable(tableIndex);
                }
                //---分析结果图表格
                if (m_cPrintSet.IsPrintAnalysisTable)
                {
                    CreateAnalysisResultTable(lstSpeedDepthInfos, tableIndex);
                }
                // Leaves the cursor at the end of the body after the cell moves of the table
                // builders, with single line spacing, before header and footer are built.
                m_builder.MoveToDocumentEnd();
                m_builder.ParagraphFormat.LineSpacing = 1;
                //插入页眉页脚
                insertPageHeaderFooter(m_builder, m_cPrintSet, true);
                insertPageHeaderFooter(m_builder, m_cPrintSet, false);
                // Page numbers come after the footer text because insertPageNumber checks whether
                // footer text is printed and, if so, appends its own paragraph below it.
                insertPageNumber(m_builder, m_wordDoc, m_cPrintSet);
                m_wordDoc.ViewOptions.ViewType = Aspose.Words.Settings.ViewType.PageLayout;
                // The switch has no default branch: any other output type saves nothing and the
                // call still returns true.
                switch (m_OutputType)
                {
                    case OutPutType.WORD:
                        m_wordDoc.Save(strFilepath);
                        break;
                    case OutPutType.XPS:
                        m_wordDoc.Save(strFilepath, SaveFormat.Xps);
                        break;
                    case OutPutType.BMP:
                        ImageSaveOptions imageSaveOptions = new ImageSaveOptions(SaveFormat.Bmp);
                        imageSaveOptions.PrettyFormat = true;
                        imageSaveOptions.UseAntiAliasing = true;
                        // Pages are saved one at a time: PageIndex selects the page to render and
                        // saveToBMP asks for a file name per page. strFilepath is updated by
                        // reference, so the next page's dialog starts in the folder the user last
                        // chose.
                        for (int pageIndex = 0; pageIndex < m_wordDoc.PageCount; pageIndex++)
                        {
                            imageSaveOptions.PageIndex = pageIndex;
                            saveToBMP(imageSaveOptions, ref strFilepath);
                        }
                        break;
                }
                // After a successful save the document is released and a collection forced;
                // m_wordDoc stays null until the next export, while m_builder still references the
                // finished document for calculateViewWidth and calculateViewHeight.
                m_wordDoc.Cleanup();
                m_wordDoc = null;
                //强制回收系统垃圾
                GC.Collect();
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogHelper.LogType.Error);
                return false;
            }
        }

        /// <summary>
        /// Proposes a name for one BMP page and saves it where the user chooses. The suggestion is
        /// the pile id, or the pile id plus the first free number: with P1.bmp and P1_1.bmp
        /// present, the loop stops at P1_2.bmp with index 3, and filename becomes P1_2. If the user
        /// cancels, the page is skipped and strFileName stays as it was.
        /// </summary>
        private static void saveToBMP(ImageSaveOptions iso, ref string strFileName)
        {
            string directory = System.IO.Directory.GetParent(strFileName).ToString();
            // The output folder is created first so that the dialog can open in it.
            if (!System.IO.Directory.Exists(directory))
            {
                System.IO.Directory.CreateDirectory(directory);
            }
            string strNewPath = directory + "\\" + App.CAppFile.CCklFileData.Pileid + ".bmp";
            int index = 1;
            while (File.Exists(strNewPath))
            {
                strNewPath = directory + "\\" + App.CAppFile.CCklFileData.Pileid + "_" + index + ".bmp";
                index++;
            }

            string filename = index == 1 ? App.CAppFile.CCklFileData.Pileid : App.CAppFile.CCklFileData.Pileid + "_" + (index - 1);
            SaveFileDialog pDiag = new SaveFileDialog()
            {
                Title = "另存为",
                Filter = "(*.bmp)|*.bmp",
                FileName = filename,
                InitialDirectory = directory,
                RestoreDirectory = true,
                CheckPathExists = true
            };
            if (pDiag.ShowDialog() == true)
            {
                // A folder other than the proposed one is reported through actionModifyOutputPath.
                if (System.IO.Directory.GetParent(pDiag.FileName).ToString() != System.IO.Directory.GetParent(strFileName).FullName)
                {
                    actionModifyOutputPath?.Invoke(System.IO.Directory.GetParent(pDiag.FileName).FullName);
                }
                strFileName = pDiag.FileName;
                // PageIndex in the options, set by the caller, decides which page is written to
                // the chosen file.
                m_wordDoc.Save(pDiag.FileName, iso);
            }
        }

        #endregion

        #region 页面参数初始化

        /// <summary>
        /// 初始化页面参数
        /// </summary>
        private static void initDocumentPage()
        {
            m_builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;//段落居中
            m_builder.PageSetup.PaperSize = PaperSize.A4; //页面设置为A4
            // Margins and gutter come in millimetres and are converted to points; the gutter adds
            // binding space that prepareData later takes out of the cell width.
            m_builder.PageSetup.LeftMargin = CPrintSet.MillimetersToPt(m_cPrintSet.LeftMargin);
            m_builder.PageSetup.TopMargin = CPrintSet.MillimetersToPt(m_cPrintSet.TopMargin);
            m_builder.PageSetup.RightMargin = CPrintSet.MillimetersToPt(m_cPrintSet.RightMargin);
            m_builder.PageSetup.BottomMargin = CPrintSet.MillimetersToPt(m_cPrintSet.BottomMargin);
            m_builder.PageSetup.Gutter = CPrintSet.MillimetersToPt(m_cPrintSet.StapleMargin);//设置装订边的边距

            //设置表头字体
            Aspose.Words.Font font = m_builder.Font;
            // Header cells and page numbers are written at 12 pt; calculateTextRow assumes this
            // size when it allows 12 pt per full-width character.
            font.Name = "宋体";
            font.Size = 12;
            font.Spacing = 0; //字符间距
        }

        private static void prepareData()
        {
            // Six equal cells span the text width. Example: a 480 pt text width gives 80 pt cells;
            // a 12 pt gutter takes 2 pt from each cell, so the table narrows to 468 pt.
            m_dMinCellWidth = (m_builder.PageSetup.PageWidth - m_builder.PageSetup.LeftMargin - m_builder.PageSetup.RightMargin) / m_nTableColumns;
            //if(装订边>0)要比其他表格宽度窄一点
            if (!MyMath.Equal(m_cPrintSet.StapleMargin, 0f))
                m_dMinCellWidth -= (CPrintSet.MillimetersToPt(m_cPrintSet.StapleMargin) / m_nTableColumns); //注意！！！减去的是装订边的平均值
            // Must agree with CreateHeader, which chooses the header layout by the same test:
            // style 0 fills three rows, any other value five.
            if (m_cPrintSet.TableHeaderStyle == 0)//0表示费A样式。A样式比B少两行
                m_nHeaderRows = 3;
            else
                m_nHeaderRows = 5;

            //按照钻孔深度和缩放比计算出桩身图片高度。
            m_rowHeight = (float)((m_builder.PageSetup.PageHeight - m_builder.PageSetup.TopMargin
                                        - m_builder.PageSetup.BottomMargin
                                        - CPrintSet.PixelsToPt(m_cPrintSet.OuterBorder / m_nBeishu) * 2
                                        - CPrintSet.PixelsToPt(m_cPrintSet.InnerBorder / m_nBeishu) * m_nHeaderRows) / (m_nTableRows + 1)) - 0.308f;   //计算行高
            // The row height above divides the text height, less two outer and m_nHeaderRows inner
            // border widths, into 41 parts and trims 0.308 pt, so the 40-row table fits on one
            // page. Example: 720 pt of text height with negligible borders gives 720 / 41 − 0.308
            // ≈ 17.25 pt. The image height computed next needs this row height, the header row
            // count and the cell width, so the order of these assignments matters.
            m_dImgMaxHeight = CalculateImageHeight(); //表格可放置桩身图片的高度
            // The image spans all six cells.
            m_dImgWidth = m_dMinCellWidth * 6; //桩身曲线图片宽度

            // Full report depth converted to pixels by DrawImageTool with the analysis ruler; the
            // section builders split this height into pages.
            m_nPileHeightPixels = (int)DrawImageTool.calculatePixelHeight(m_cAppFile.CCklFileData.ReportMaxDepth,m_cAppFile.CklAnalysisParamsData.Ruler);//转换前的桩长换算成像素之后的高度
            // Points to pixels at 96 per inch: 450 pt of image area gives 600 px per page.
            m_fHeightCurvePerPagePixels = m_dImgMaxHeight / 72 * 96;
        }
        /// <summary>
        /// 插入页码
        /// </summary>
        private static void insertPageNumber(DocumentBuilder builder, Document doc, CPrintSet cPrintSet)
        {
            // Nothing is added unless page numbers are enabled; any footer text was already
            // written by insertPageHeaderFooter.
            if (!cPrintSet.NumberIsPrint)
                return;
            builder.MoveToHeaderFooter(HeaderFooterType.FooterPrimary);//移动到页脚

            builder.Font.Size = 12;
            // Footer distance, numbering style and start apply to the section. Tables are
            // separated only by page breaks, so the document has one section and these settings
            // cover every page. NumberFormat 0 gives 1, 2, 3; any other value gives I, II, III,
            // starting from NumberStart.
            builder.PageSetup.FooterDistance = CPrintSet.MillimetersToPt(cPrintSet.FooterHeight);
            builder.PageSetup.PageNumberStyle = cPrintSet.NumberFormat == 0 ? NumberStyle.Arabic : NumberStyle.UppercaseRoman;
            builder.PageSetup.RestartPageNumbering = true;
            builder.PageSetup.PageStartingNumber = cPrintSet.NumberStart;

            Paragraph p = builder.CurrentParagraph;
            //设置段落对齐
            ParagraphAlignment alignment = getAlignment(cPrintSet.NumberPosition);
            // With no footer text, the PAGE field goes into the current footer paragraph with its
            // own top rule and alignment. Otherwise it goes on a new paragraph appended after the
            // footer text, which keeps its own alignment and already has the rule.
            if (!cPrintSet.FooterIsPrint || string.IsNullOrEmpty(cPrintSet.FooterContent))
            {
                p.ParagraphFormat.Alignment = alignment;
                builder.InsertField("PAGE", "");
                Border BorderTop = p.ParagraphFormat.Borders.Top;
                BorderTop.Shadow = false;
                BorderTop.DistanceFromText = 1f;
                BorderTop.LineStyle = LineStyle.Single;
            }
            else
            {
                Paragraph p1 = new Paragraph(doc);
                p1.ParagraphFormat.Alignment = alignment;
                p1.AppendField("PAGE", "");
                doc.FirstSection.HeadersFooters[HeaderFooterType.FooterPrimary].AppendChild(p1);

            }

        }
        /// <summary>
        /// 插入页眉页脚：页眉添加在页边距中，页脚添加在装订边中
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="cPrintSet">页面设置参数</param>
        /// <param name="isPageHeader">true 是页眉</param>
        private static void insertPageHeaderFooter(DocumentBuilder builder, CPrintSet cPrintSet, bool isPageHeader)
        {
            // Skips the part when it is switched off or its text is empty, so an empty header or
            // footer gets no rule either.
            if (!Convert.ToBoolean(isPageHeader ? (cPrintSet.HeaderIsPrint && !String.IsNullOrEmpty(cPrintSet.HeaderContent)) : (cPrintSet.FooterIsPrint && !String.IsNullOrEmpty(cPrintSet.FooterContent))))
            {
                return;
            }
            builder.MoveToHeaderFooter(isPageHeader ? HeaderFooterType.HeaderPrimary : HeaderFooterType.FooterPrimary);//移动到 页眉、页脚
            builder.ParagraphFormat.Alignment = getAlignment(isPageHeader ? cPrintSet.HeaderPosition : cPrintSet.FooterPosition);//设置段落对齐
            Border btm = null;
            if (isPageHeader) //页眉距  页边距顶部的距离
            {
                builder.PageSetup.HeaderDistance = CPrintSet.MillimetersToPt(cPrintSet.HeaderHeight);
                btm = builder.ParagraphFormat.Borders.Bottom;
            }
            else //页脚长  页底部底部的距离
            {
                builder.PageSetup.FooterDistance = CPrintSet.MillimetersToPt(cPrintSet.FooterHeight);
                btm = builder.ParagraphFormat.Borders.Top;
            }
            btm.Shadow = false;
            btm.DistanceFromText = 1f;//框线与段落的间距
            btm.LineStyle = LineStyle.Single; //框线线条样式

            Aspose.Words.Font font = builder.Font;
            font.Name = isPageHeader ? getFont(cPrintSet.HeaderFont) : getFont(cPrintSet.FooterFont);
            font.Size = 12;
            // The text is written as one paragraph; calculateViewHeight estimates how many rows it
            // wraps to.
            builder.Write(isPageHeader ? cPrintSet.HeaderContent : cPrintSet.FooterContent);//填充页眉、页脚内容

        }
        #endregion

        #region 图片、表格生成

        /// <summary>
        /// 生成的表格内容（速度曲线）和桩身速度图
        /// </summary>
        /// <returns>下一个表格编号</returns>
        private static int CreateVHCurveTable(List<CDataTableInfo> lstSpeedDepthInfos, int tabelIndex)
        {
            // Share of the whole depth that one page's image can show; with 700 px per page and a
            // 2000 px pile it is 0.35.
            float fillRate = (float)(m_fHeightCurvePerPagePixels / m_nPileHeightPixels);//(图片的高度(像素)/桩长的高度(像素))，本例是图片的高度与桩长的比例
            // Pages needed, rounded up: 2000 / 700 gives 2 with 600 left over, so 3 pages. A
            // per-page height under 1 px truncates to 0 and the division throws, which
            // ExportReport reports as failure.
            int nPageNum = m_nPileHeightPixels / (int)(m_fHeightCurvePerPagePixels) + (m_nPileHeightPixels % (int)m_fHeightCurvePerPagePixels == 0 ? 0 : 1);
            float fStartDepth = 0;
            float fEndDepth = 0;
            float fDepth = 0;
            // Each pass makes one table, fills its header, renders the depth slice from
            // fStartDepth to fDepth and floats it into the table body.
            for (int i = 0; i < nPageNum; i++)
            {
                CreateTable(m_nTableRows, m_nTableColumns, false);
                CreateHeader(tabelIndex);

                // The nominal page end grows by the same step each pass: a 50 m report at 0.35
                // steps by 17.5 m, giving ends of 17.5, 35 and 52.5 m. The last page keeps its
                // nominal end even when it lies past the report depth.
                fEndDepth += MyMath.ConvertFloatTo2(m_cAppFile.CCklFileData.ReportMaxDepth * fillRate);//手动换算，保留两位小数，画图时保留两位小数，两处统一。如果不用MyMath进行转换，计算浮点数组合相加会有误差
                List<CDataTableInfo> lstSpeeds = new List<CDataTableInfo>();
                if (i != nPageNum - 1)
                {
                    // On every page but the last, the image end snaps to the first sample at or
                    // below the nominal end. This relies on lstSpeedDepthInfos being in ascending
                    // depth order. If no sample lies that deep, the loop stops and no more pages
                    // are made; the table already made for this page still counts.
                    lstSpeeds = lstSpeedDepthInfos.Where(p => p.Depth >= fEndDepth).ToList();
                    if (lstSpeeds.Count == 0)
                    {
                        tabelIndex++;
                        break;
                    }
                    fDepth = lstSpeeds[0].Depth;
                }
                else
                {
                    fDepth = fEndDepth;
                }
                // The first section's Move value is passed to the drawing code for every page.
                float m_move = m_cAppFile.LstCCklSection[0].Move;
                if (BitmapHelper.SaveSpeedCurveBMP(App.TEMPIMGPATH, (int)(m_dImgWidth / 72 * 96), (int)(m_fHeightCurvePerPagePixels), m_move, m_fSpeedStart, m_fSpeedEnd, fStartDepth, fDepth, lstSpeedDepthInfos, 70, 50, 30, 30, 1, true))
                {
                    if (File.Exists(App.TEMPIMGPATH))
                    {
                        // Image.FromFile keeps the file locked until it is disposed, so the image
                        // is disposed before the temporary file is deleted and the path is reused
                        // by the next page.
                        Image img = Image.FromFile(App.TEMPIMGPATH);
                        m_builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Top;//顶端对齐单元格
                        // Goes to the first body cell of this page's table. The image is anchored
                        // there but placed 0 pt from the column's left and 2 pt below the top
                        // margin, at the full image width and height, with square wrapping.
                        m_builder.MoveToCell(tabelIndex, m_nHeaderRows, 0, 0);//从表头下一行开始插入图片,第一列不用偏移量
                        m_builder.InsertImage(img, RelativeHorizontalPosition.Column, 0.0, RelativeVerticalPosition.Margin, 2, m_dImgWidth, m_dImgMaxHeight, WrapType.Square);
                        img.Dispose();
                        File.Delete(App.TEMPIMGPATH);
                    }
                }
                // The next page starts at the last sample at or shallower than the nominal end, so
                // the interval between the two samples around a page break appears on both pages.
                // Example: samples every 0.25 m and a nominal end of 17.6 m give an image end of
                // 17.75 m and a next start of 17.5 m. With no sample that shallow, the nominal end
                // is used.
                lstSpeeds = lstSpeedDepthInfos.Where(p => p.Depth <= fEndDepth).ToList();
                if (lstSpeeds.Count > 0)
                    fStartDepth = lstSpeeds[lstSpeeds.Count - 1].Depth;
                else
                    fStartDepth = fEndDepth;
                tabelIndex++;
            }
            // The index the next section's first table will have.
            return tabelIndex;
        }
        /// <summary>
        /// 生成表格内容(模量曲线)
        /// </summary>
        private static int CreateSegCurveTable(int tabelIndex)
        {
            int nPageNum = 0;
            float fStartDepth = 0;
            float fEndDepth = 0;
            float HeightPerPage = 0;
            // Test points come from the first section only, down to the report depth; if none
            // remain, Max below throws and the export fails.
            float nfActualEndDepth = m_cAppFile.CCklFileData.ReportMaxDepth;

            List<CCklTestPoint> lstTestPoint = m_cAppFile.LstCCklSection[0].TestPointList.Where(p => p.SourDepth <= nfActualEndDepth).ToList();
            //根据钻孔深度深度和桩身曲线分段设置，分别计算出总页数
            switch (m_cPrintSet.PileStyle)
            {
                case 0://连续打印
                    nPageNum = 1;
                    HeightPerPage = lstTestPoint.Max(p => p.SourDepth);
                    break;
                case 1://分段打印(20米)
                    HeightPerPage = 20;
                    nPageNum = (int)(lstTestPoint.Max(p => p.SourDepth) / HeightPerPage) + (lstTestPoint.Max(p => p.SourDepth) % HeightPerPage == 0 ? 0 : 1);
                    break;
                case 2://分段打印(30米)
                    HeightPerPage = 30;
                    nPageNum = (int)(lstTestPoint.Max(p => p.SourDepth) / HeightPerPage) + (lstTestPoint.Max(p => p.SourDepth) % HeightPerPage == 0 ? 0 : 1);
                    break;

            }

            for (int i = 0; i < nPageNum; i++)
            {
                CreateTable(m_nTableRows, m_nTableColumns, false);
                CreateHeader( tabelIndex);

                // Pages here meet exactly: each starts where the previous one ended, with no
                // snapping to sample depths.
                fEndDepth += HeightPerPage;
                // Drawn at the same pixel size as the speed curve pages and inserted into the same
                // body cell at the same position.
                if (BitmapHelper.SaveSegImg(App.TEMPIMGPATH, (float)m_dImgWidth / 72f * 96f, (float)(m_fHeightCurvePerPagePixels), fStartDepth, fEndDepth, true))
                {
                    if (File.Exists(App.TEMPIMGPATH))
                    {
                        Image img = Image.FromFile(App.TEMPIMGPATH);
                        m_builder.MoveToCell(tabelIndex, m_nHeaderRows, 0, 0);//从表头下一行开始插入图片,第一列不用偏移量
                        m_builder.InsertImage(img, RelativeHorizontalPosition.Column, 0.0, RelativeVerticalPosition.Margin, 2, m_dImgWidth, m_dImgMaxHeight, WrapType.Square);
                        img.Dispose();
                        File.Delete(App.TEMPIMGPATH);
                    }
                }
                fStartDepth = fEndDepth;
                tabelIndex++;
            }
            return tabelIndex;
        }
        /// <summary>
        /// 生成分析结果图表格
        /// </summary>
        private static void CreateAnalysisResultTable(List<CDataTableInfo> lstSpeedDepthInfos, int tabelIndex)
        {
            // HeaderHeight is in pixels; four times it is taken off each page's height only when
            // pages are counted, while the depth per page still uses the full fillRate.
            float HeaderHeight = 30;//为了分页的页眉页脚,裁掉的高度
            float fillRate = (float)(m_fHeightCurvePerPagePixels / m_nPileHeightPixels);//(图片的高度(像素)/桩长的高度(像素))，本例是图片的高度与桩长的比例
            // Pages needed with 120 px less per page, rounded up: 2000 px over 700 − 120 = 580 px
            // gives 3 remainder 260, so 4 pages.
            int nPageNum = m_nPileHeightPixels / (int)(m_fHeightCurvePerPagePixels - 4 * HeaderHeight) +
                (m_nPileHeightPixels % (int)(m_fHeightCurvePerPagePixels - 4 * HeaderHeight) == 0 ? 0 : 1);
            float fStartDepth = 0;
            float fEndDepth = 0;
            float fDepth = 0;
            // Depth per page, rounded to two decimals as in the speed section: 50 m at 0.35 gives
            // 17.5 m.
            float Depth_per_page = MyMath.ConvertFloatTo2(m_cAppFile.CCklFileData.ReportMaxDepth * fillRate);//每页显示的深度

            // Drops one page when the pages before the last already reach the deepest sample: with
            // 17.5 m per page and 4 pages, 3 × 17.5 = 52.5 m covers a 50 m deepest sample, so 3
            // pages remain. An empty sample list makes Max throw and the export fails.
            nPageNum = MyMath.GreaterThanEqual((Depth_per_page * (nPageNum - 1)), lstSpeedDepthInfos.Max(p => p.Depth)) ? nPageNum - 1 : nPageNum;
            // If a single page's depth reaches the deepest sample, exactly one page is made.
            nPageNum = MyMath.GreaterThanEqual(Depth_per_page, lstSpeedDepthInfos.Max(p => p.Depth)) ? 1 : nPageNum;
            for (int i = 0; i < nPageNum; i++)
            {
                CreateTable(m_nTableRows, m_nTableColumns, false);
                CreateHeader( tabelIndex);

                fEndDepth += Depth_per_page;

                List<CDataTableInfo> lstSpeeds2 = new List<CDataTableInfo>();
                // On pages before the last, while the nominal end is shallower than the deepest
                // sample, the drawn end snaps to the first sample at or below it, which relies on
                // the list being in ascending depth order. Otherwise, and on the last page, the
                // nominal end is used.
                if (i != nPageNum - 1)
                {
                    if (MyMath.LessThan(fEndDepth, lstSpeedDepthInfos.Max(p => p.Depth)))
                    {
                        lstSpeeds2 = lstSpeedDepthInfos.Where(p => p.Depth >= fEndDepth).ToList();
                        if (lstSpeeds2.Count == 0)
                            break;
                        fDepth = lstSpeeds2[0].Depth;
                    }
                    else
                        fDepth = fEndDepth;
                }
                else
                    fDepth = fEndDepth;
                if (BitmapHelper.SaveAnalysisImg(App.TEMPIMGPATH, (float)m_dImgWidth / 72f * 96f, (float)(m_fHeightCurvePerPagePixels),
                        fStartDepth, fDepth, App.CAppFile.LstCCklSection[0].Move, Depth_per_page,
                        App.CAppFile.CklAnalysisParamsData, App.CAppFile.LstCklLeftLayers, App.CAppFile.LstCklRightLayers, lstSpeedDepthInfos))
                {
                    if (File.Exists(App.TEMPIMGPATH))
                    {
                        Image img = Image.FromFile(App.TEMPIMGPATH);
                        m_builder.MoveToCell(tabelIndex, m_nHeaderRows, 0, 0);//从表头下一行开始插入图片,第一列不用偏移量
                        m_builder.InsertImage(img, RelativeHorizontalPosition.Column, 0.0, RelativeVerticalPosition.Margin, 2, m_dImgWidth, m_dImgMaxHeight, WrapType.Square);
                        img.Dispose();
                        File.Delete(App.TEMPIMGPATH);
                    }
                }
                // The next start is chosen as in the speed section: the last sample at or
                // shallower than the nominal end, or the nominal end itself.
                lstSpeeds2 = lstSpeedDepthInfos.Where(p => p.Depth <= fEndDepth).ToList();
                if (lstSpeeds2.Count > 0)
                    fStartDepth = lstSpeeds2[lstSpeeds2.Count - 1].Depth;
                else
                    fStartDepth = fEndDepth;
                tabelIndex++;
            }
        }
        /// <summary>
        /// 计算表格显示的图形的高度
        /// </summary>
        private static double CalculateImageHeight()
        {
            float rowHeight = m_rowHeight; //行总高
            int texRows = m_nTableRows;     //总行数
            //表格总行数 - 表头占用的行数
            int headerRow = calculateTextRow("检测单位："+m_cAppFile.CCklFileData.Unit, m_dMinCellWidth * 6) + m_nHeaderRows - 1;
            return (texRows - headerRow) * rowHeight;
        }
        /// <summary>
        /// 生成表格的右侧,右侧的表头样式和数量可以在选项中选择
        /// </summary>
        private static void CreateHeader(int nTableIndex)
        {
            // Uses the same style test as prepareData, so the header layout and m_nHeaderRows
            // always agree.
            if (m_cPrintSet.TableHeaderStyle == 0)
            {
                CreateTableHeader0(nTableIndex);
            }
            else
            {
                CreateTableHeader1(nTableIndex);
            }

        }

        private static void CreateTableHeader0(int nTableIndex)
        {
            // For a horizontal merge, MergeCells takes start and end column indices and then the
            // row; for a vertical merge, start and end rows and then the column. This call joins
            // cells 0–2 of row 0, and the six calls turn rows 0 to 2 into two half-width cells
            // each.
            MergeCells(true, nTableIndex, 0, 2, 0); //参数2 表示合并2-0，2-1，2-2单元格，单元格行列数从0开始； 参数0表示换行。
            MergeCells(true, nTableIndex, 3, 5, 0); //参数3,5,0：表示合并3-0，3-1，3-2
            MergeCells(true, nTableIndex, 0, 2, 1);
            MergeCells(true, nTableIndex, 3, 5, 1);
            MergeCells(true, nTableIndex, 0, 2, 2);
            MergeCells(true, nTableIndex, 3, 5, 2);
            // Each column is merged down from the first body row to the last, and each body row
            // across all six columns, leaving the body as one large cell that holds the floating
            // image.
            for (int j = 0; j < m_nTableColumns; j++) //后面左侧表格合并单元格
            {
                MergeCells(false, nTableIndex, m_nHeaderRows, m_nTableRows - 1, j);//参数false表示纵向合并,从表头下一行合并到最后一行
            }
            for (int i = m_nHeaderRows; i < m_nTableRows; i++)
            {
                MergeCells(true, nTableIndex, 0, m_nTableColumns - 1, i);
            }
            // Labels go into cells 0 and 3, the first cells of the two merged halves.
            m_builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;    //居中显示
            m_builder.MoveToCell(nTableIndex, 0, 0, 0);
            m_builder.Write("工程名称：" + m_cAppFile.CCklFileData.Site);
            m_builder.MoveToCell(nTableIndex, 0, 3, 0); 
            m_builder.Write("测试日期：" + m_cAppFile.CCklFileData.Date);
            m_builder.MoveToCell(nTableIndex, 1, 0, 0); 
            m_builder.Write("测试单位：" + m_cAppFile.CCklFileData.Unit);
            m_builder.MoveToCell(nTableIndex, 1, 3, 0); 
            m_builder.Write("测试人员：" + m_cAppFile.CCklFileData.Person);
            m_builder.MoveToCell(nTableIndex, 2, 0, 0); 
            m_builder.Write("钻孔编号：" + m_cAppFile.CCklFileData.Pileid);
            m_builder.MoveToCell(nTableIndex, 2, 3, 0); 
            m_builder.Write("测试仪器：" + CPrintSet.getInstrument(m_cPrintSet.InstrumentType));
        }

        private static void CreateTableHeader1(int nTableIndex)
        {
            MergeCells(true, nTableIndex, 0, 2, 0); //参数2 表示合并2-0，2-1，2-2单元格，单元格行列数从0开始；参数0表示换行。
            MergeCells(true, nTableIndex, 3, 5, 0);//参数3,5,0：表示合并3-0，3-1，3-2
            MergeCells(true, nTableIndex, 0, 2, 1);
            MergeCells(true, nTableIndex, 3, 5, 1);
            // Rows 2 to 4 are split into three cells, each two columns wide.
            MergeCells(true, nTableIndex, 0, 1, 2);//本行三行合并为两行
            MergeCells(true, nTableIndex, 2, 3, 2);
            MergeCells(true, nTableIndex, 4, 5, 2);
            MergeCells(true, nTableIndex, 0, 1, 3);//本行三行合并为两行
            MergeCells(true, nTableIndex, 2, 3, 3);
            MergeCells(true, nTableIndex, 4, 5, 3);
            MergeCells(true, nTableIndex, 0, 1, 4);//本行三行合并为两行
            MergeCells(true, nTableIndex, 2, 3, 4);
            MergeCells(true, nTableIndex, 4, 5, 4);
            // Joins cell 2 of rows 3 and 4, so the coordinate label spans both rows, with X and Y
            // to its right on separate rows.
            MergeCells(false, nTableIndex, 3, 4, 2);
            for (int j = 0; j < m_nTableColumns; j++)//后面左侧表格合并单元格
            {
                // The body here starts at row 5, which equals m_nHeaderRows for this style.
                MergeCells(false, nTableIndex, 5, m_nTableRows - 1, j);//参数false表示纵向合并,从第六行合并到最后一行
            }
            for (int i = 5; i < m_nTableRows; i++)
            {
                MergeCells(true, nTableIndex, 0, m_nTableColumns - 1, i);
            }
            m_builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;    //居中显示
            m_builder.MoveToCell(nTableIndex, 0, 0, 0);
            m_builder.Write("工程名称：" + m_cAppFile.CCklFileData.Site);
            m_builder.MoveToCell(nTableIndex, 0, 3, 0); 
            m_builder.Write("测试日期：" + m_cAppFile.CCklFileData.Date);
            m_builder.MoveToCell(nTableIndex, 1, 0, 0); 
            m_builder.Write("测试单位：" + m_cAppFile.CCklFileData.Unit);
            m_builder.MoveToCell(nTableIndex, 1, 3, 0); 
            m_builder.Write("测试人员：" + m_cAppFile.CCklFileData.Person);
            m_builder.MoveToCell(nTableIndex, 2, 0, 0); 
            m_builder.Write("钻孔编号：" + m_cAppFile.CCklFileData.Pileid);
            m_builder.MoveToCell(nTableIndex, 2, 2, 0); 
            m_builder.Write("钻孔日期：" + m_cAppFile.CCklFileData.HoleDate);
            m_builder.MoveToCell(nTableIndex, 2, 4, 0); 
            m_builder.Write("测试仪器：" + CPrintSet.getInstrument(m_cPrintSet.InstrumentType));
            m_builder.MoveToCell(nTableIndex, 3, 0, 0); 
            m_builder.Write("孔口高程：" + m_cAppFile.CCklFileData.HoleHeight);
            m_builder.MoveToCell(nTableIndex, 3, 2, 0); 
            m_builder.Write("坐标（m）");
            m_builder.MoveToCell(nTableIndex, 3, 4, 0); 
            m_builder.Write("X=" + m_cAppFile.CCklFileData.HoleX);
            m_builder.MoveToCell(nTableIndex, 4, 0, 0); 
            m_builder.Write("钻孔深度：" + m_cAppFile.CCklFileData.HoleDepth);
            m_builder.MoveToCell(nTableIndex, 4, 4, 0); 
            m_builder.Write("Y=" + m_cAppFile.CCklFileData.HoleY);

        }
        /// <summary>
        ///  生成表格
        /// </summary>
        /// <param name="rowCount">行数</param>
        /// <param name="columnCount">列数</param>
        /// <param name="ln">true时表示ln换行，false时分页(第一个表格前不分页)</param>
        /// <param name="alignment">表格在页面中的位置，默认左对齐</param>
        private static void CreateTable(int rowCount, int columnCount, bool ln, ParagraphAlignment alignment = ParagraphAlignment.Left)
        {
            // Tables are always appended at the end of the body.
            m_builder.MoveToDocumentEnd();
            // Every caller passes false, so each table after the first starts a new page while the
            // first stays on page one; the check for an earlier table searches the whole document.
            if (ln)
            {
                m_builder.Writeln();
            }
            else if (m_wordDoc.GetChild(NodeType.Table, 0, true) != null)
            {
                m_builder.InsertBreak(BreakType.PageBreak);
            }
            m_builder.ParagraphFormat.Alignment = alignment;

            Aspose.Words.Tables.Table table = m_builder.StartTable();
            // Every row gets the computed row height and every cell the minimum cell width, so the
            // table is six cells wide and 40 rows high.
            m_builder.RowFormat.Height = m_rowHeight;
            m_builder.CellFormat.Width = m_dMinCellWidth;
            // Cell format on the builder carries over from cell to cell, so every side is set
            // again for each cell: sides on the table's edge get the outer width and the rest the
            // inner width, both divided by m_nBeishu and converted from pixels.
            for (int i = 0; i < rowCount; i++)
            {
                //全部表格样式 实线  单线条
                m_builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                m_builder.CellFormat.Borders.LineWidth = CPrintSet.PixelsToPt(m_cPrintSet.InnerBorder / m_nBeishu);
                if (i == 0)
                {
                    m_builder.CellFormat.Borders[BorderType.Top].LineWidth = CPrintSet.PixelsToPt(m_cPrintSet.OuterBorder / m_nBeishu);
                }
                else
                {
                    m_builder.CellFormat.Borders[BorderType.Top].LineWidth = CPrintSet.PixelsToPt(m_cPrintSet.InnerBorder / m_nBeishu);
                }
                if (i == rowCount - 1)
                {
                    m_builder.CellFormat.Borders[BorderType.Bottom].LineWidth = CPrintSet.PixelsToPt(m_cPrintSet.OuterBorder / m_nBeishu);
                }
                else
                {
                    m_builder.CellFormat.Borders[BorderType.Bottom].LineWidth = CPrintSet.PixelsToPt(m_cPrintSet.InnerBorder / m_nBeishu);
                }
                for (int j = 0; j < columnCount; j++)  //6列
                {
                    if (j == 0)
                    {
                        m_builder.CellFormat.Borders[BorderType.Left].LineWidth = CPrintSet.PixelsToPt(m_cPrintSet.OuterBorder / m_nBeishu);    //外边框粗实线
                    }
                    else
                    {
                        m_builder.CellFormat.Borders[BorderType.Left].LineWidth = CPrintSet.PixelsToPt(m_cPrintSet.InnerBorder / m_nBeishu);    //内边框细实线
                    }
                    if (j == columnCount - 1)
                    {
                        m_builder.CellFormat.Borders[BorderType.Right].LineWidth = CPrintSet.PixelsToPt(m_cPrintSet.OuterBorder / m_nBeishu);    //外边框粗实线
                    }
                    else
                    {
                        m_builder.CellFormat.Borders[BorderType.Right].LineWidth = CPrintSet.PixelsToPt(m_cPrintSet.InnerBorder / m_nBeishu);    //内边框细实线
                    }
                    m_builder.InsertCell();//插入单元格
                }
                m_builder.EndRow();
            }
            // With auto-fit off, the fixed cell widths are kept instead of being resized to the
            // content.
            table.AllowAutoFit = false;
            m_builder.EndTable();
        }
        /// <summary>
        /// 合并单元格
        /// </summary>
        /// <param name="isHorizontal">是否横向合并 true 横向合并；false 纵向合并</param>
        /// <param name="tableIndex">表格编号，第几个表格</param>
        /// <param name="startCell">开始合并的单元格</param>
        /// <param name="endCell">结束合并的单元格</param>
        /// <param name="rowOrColumnIndex">行or列下标</param>
        private static void MergeCells(bool isHorizontal, int tableIndex, int startCell, int endCell, int rowOrColumnIndex)
        {
            // A range of one cell, or a reversed range, is left unmerged.
            if (endCell - startCell < 1)
                return;
            // tableIndex counts tables across the whole document in order, so it must equal the
            // number of tables created before the target.
            Aspose.Words.Tables.Table table = (Aspose.Words.Tables.Table)m_wordDoc.GetChild(NodeType.Table, tableIndex, true);
            if (isHorizontal) //横向 合并
            {
                // The first cell is marked First and each following cell Previous; the cells stay
                // in the row, so later MoveToCell calls still address them by their original
                // column.
                table.Rows[rowOrColumnIndex].Cells[startCell].CellFormat.HorizontalMerge = CellMerge.First;
                for (int i = startCell + 1; i <= endCell; i++)
                {
                    table.Rows[rowOrColumnIndex].Cells[i].CellFormat.HorizontalMerge = CellMerge.Previous;
                }
            }
            else //纵向合并列
            {
                table.Rows[startCell].Cells[rowOrColumnIndex].CellFormat.VerticalMerge = CellMerge.First;
                for (int i = startCell + 1; i <= endCell; i++)
                {
                    table.Rows[i].Cells[rowOrColumnIndex].CellFormat.VerticalMerge = CellMerge.Previous;
                }
                // Only vertically merged ranges are centred here; horizontal merges set no
                // alignment.
                table.Rows[startCell].Cells[rowOrColumnIndex].CellFormat.VerticalAlignment = CellVerticalAlignment.Center; //设置合并后单元格垂直居中
            }
        }
        #endregion

        #region 文档/页面/表格参数计算

        /// <summary>
        /// 计算表格可以显示图片的最大长度 
        /// </summary>
        public static double calculateViewWidth()
        {
            //页面宽度-左侧边距-右侧边距
            return m_builder.PageSetup.PageWidth - m_builder.PageSetup.LeftMargin - m_builder.PageSetup.RightMargin;
        }
        /// <summary>
        /// 计算表格可以显示图片的最大高度=页面高度 - 获取页脚高度（装订边高度） - 页眉高度 - 表头高度
        /// </summary>
        public static double calculateViewHeight(double dActualWidth)
        {
            //Top to end of page：表格顶端到页面底部的高度=页面高度-页面顶部边距-页面底部边距
            double ViewHeight = m_builder.PageSetup.PageHeight - m_builder.PageSetup.TopMargin - m_builder.PageSetup.BottomMargin;
            //扣减页眉高度
            if (m_cPrintSet.HeaderIsPrint)
            {
                //获取页眉高度
                double perWidth = calculateTextRow(m_cPrintSet.HeaderContent, dActualWidth) * m_rowHeight;
                // Only the part of the header that does not fit in the top margin is taken from
                // the view height. Example: with a 72 pt top margin, a 20 pt header distance and
                // 17 pt rows, three rows reach 71 pt and nothing is taken, while four rows reach
                // 88 pt and 16 pt are taken.
                if (CPrintSet.MillimetersToPt(m_cPrintSet.HeaderHeight) + perWidth > m_builder.PageSetup.TopMargin)
                {
                    double asideTopHeight = perWidth + CPrintSet.MillimetersToPt(m_cPrintSet.HeaderHeight) - m_builder.PageSetup.TopMargin;
                    ViewHeight = ViewHeight - asideTopHeight;
                }
            }

            //扣减页脚高度
            if (m_cPrintSet.FooterIsPrint)
            {
                // The footer is measured the same way. The page number adds a row only inside this
                // branch, so with the footer switched off it takes no space here; empty footer
                // text still counts as one row.
                int texRow = calculateTextRow(m_cPrintSet.FooterContent, dActualWidth);
                if (m_cPrintSet.NumberIsPrint)
                    texRow += 1;  //如果打印页码，则提高1
                double perWidth = texRow * m_rowHeight;
                if (CPrintSet.MillimetersToPt(m_cPrintSet.FooterHeight) + perWidth > m_builder.PageSetup.BottomMargin)
                {
                    double asideTopHeight = perWidth + CPrintSet.MillimetersToPt(m_cPrintSet.FooterHeight) - m_builder.PageSetup.BottomMargin;
                    ViewHeight = ViewHeight - asideTopHeight;
                }
            }
            return ViewHeight;
        }
        /// <summary>
        /// 计算页眉或页脚Cell占用行数
        /// </summary>
        /// <param name="strContent">页眉或页脚</param>
        /// <param name="maxWidth">一页页眉或页脚占用的最大长度</param>
        /// <returns></returns>
        private static int calculateTextRow(string strContent, double maxWidth)
        {
            // Empty or null text still counts as one row.
            if (string.IsNullOrEmpty(strContent)) //如果为空按照一行处理
                return 1;
            // The length is counted in bytes of Encoding.Default and then halved. With an encoding
            // that stores a Chinese character in two bytes, each counts as one 12 pt slot and each
            // ASCII character as half a slot.
            int valueLength = System.Text.Encoding.Default.GetBytes(strContent).Length; //中文算2个字节
            // A 12 pt font gives maxWidth / 12 full-width slots per row, truncated; a width under
            // 12 pt gives 0, and the integer division below then throws.
            int num = (int)(maxWidth / 12);
            int row = 1;
            // Rows are the slot count divided by slots per row, rounded up. Example: 480 pt gives
            // 40 slots; 50 Chinese characters are 100 bytes, 50 slots, so 2 rows, while 80
            // characters fill exactly 2 rows.
            if (valueLength / 2f % num == 0)
                row = valueLength / 2 / num;
            else
                row = valueLength / 2 / num + 1;
            return row;

        }
        #endregion
        /// <summary>
        /// 打印段落对齐，0：居中；1：左对齐；2：右对齐;根据提供的索引获取段落格式
        /// </summary>
        /// <param name="nAlignmentIndex"></param>
        /// <returns>返回枚举类型</returns>
        private static ParagraphAlignment getAlignment(int nAlignmentIndex)
        {
            // Index 0, and any value outside 0–2, gives centred text.
            switch (nAlignmentIndex)
            {
                case 0:
                    return ParagraphAlignment.Center;
                case 1:
                    return ParagraphAlignment.Left;
                case 2:
                    return ParagraphAlignment.Right;
                default:
                    return ParagraphAlignment.Center;
            }
        }
        /// <summary>
        /// 字体样式，0：宋体，1：黑体，2：微软雅黑
        /// </summary>
        /// <param name="nFontIndex"></param>
        /// <returns></returns>
        private static string getFont(int nFontIndex)
        {
            // Unknown indices fall back to 宋体, as index 0 does.
            switch (nFontIndex)
            {
                case 0:
                    return "宋体";
                case 1:
                    return "黑体";
                case 2:
                    return "微软雅黑";
                default:
                    return "宋体";
            }
        }

        /// <summary>
        /// 判断文件是否被打开
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool IsOccupied(string filePath)
        {
            FileStream stream = null;
            try
            {
                // An exclusive read open fails while any other handle has the file open. Any
                // exception, including one for a missing file or denied access, is reported as
                // occupied.
                stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None);
                return false;
            }
            catch
            {
                return true;
            }
            finally
            {
                // The probe handle is closed in every case, so the check itself does not hold the
                // file.
                if (stream != null)
                    stream.Close();
            }
        }
        /// <summary>
        /// 获取生成的word的临时路径
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public static string GetTempPath(string title)
        {
            string strTitle = title;
            System.IO.Path.GetTempFileName();
            string tempPath = System.IO.Path.GetTempPath();
            // The title is followed directly by a new GUID and the .dot extension in the user's
            // temp folder; the loop only retries if that name already exists.
            string fileName = tempPath + strTitle + Guid.NewGuid().ToString() + ".dot";
            while (File.Exists(fileName))
            {
                fileName = tempPath + strTitle + Guid.NewGuid().ToString() + ".dot";
            }
            // An empty file is created and its handle closed, so the path exists and is free when
            // it is returned.
            File.Create(fileName).Close();
            return fileName;
        }

    }
}
