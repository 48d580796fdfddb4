/*
 * Renders borehole acoustic test results as images: a two-channel waveform sheet for one test
 * point, a speed-versus-depth curve, a segment image of stacked waveforms for two sections, and a
 * paged analysis sheet with geology and results tables. Each public Save method reads the loaded
 * file through App.CAppFile (sections 0 and 1, their test points, ReportMaxDepth), works out
 * margins and pixel-per-unit ratios, and passes one GDI+ Graphics to private helpers that draw
 * tables, rulers and curves in a fixed order. The waveform sheet draws into a locked
 * WriteableBitmap back buffer. The other exports record into an EMF Metafile created at the target
 * path on a scratch bitmap's device context. The Save methods catch errors and return false,
 * logging them for the waveform sheet and showing a message box for the others; within the class,
 * the one field written at run time is the selected test-point index that SaveTestPointWaveBMP
 * stores for DrawHeader.
 */
using TELLEVIK.Models;
using TELLEVIK.Models.FileFormat;
using TELLEVIK.Models.FileFormat.Analysis;
using TELLEVIK.Tools.OutPut;
using TELLEVIK.Views;
using TELLEVIK.Views.Curve;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Image = System.Drawing.Image;
using Brush = System.Drawing.Brush;
using SolidBrush = System.Drawing.SolidBrush;
using Rectangle = System.Drawing.Rectangle;
using Pen = System.Drawing.Pen;
using Color = System.Drawing.Color;
using SizeF = System.Drawing.SizeF;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using Int32Rect = System.Windows.Int32Rect;
using Bitmap = System.Drawing.Bitmap;
using System.Drawing.Imaging;
using System.Drawing;
using System.Windows.Forms;

namespace TELLEVIK.Tools.OutPut
{
    /// <summary>
    /// No instance state: the drawing methods read the loaded file through App.CAppFile and display
    /// settings through App.CSystemSetData, so a file has to be loaded before any export runs.
    /// </summary>
    public class BitmapHelper
    {
        /// <summary>
        /// Point size of the table font in DrawImgVHCurve, and the base of drawString's line pitch,
        /// 12 × 1.7 = 20.4 px per wrapped line.
        /// </summary>
        private static readonly int FFONTSIZE = 12;

        /// <summary>
        /// Pen width for the segment image and for the wave pen in DrawImgWave; it is also
        /// subtracted from plot areas so lines stay inside the border.
        /// </summary>
        private static float _borderThickness = 1;

        #region 导出测点波形

        /// <summary>
        /// Written by SaveTestPointWaveBMP and read by DrawHeader, which has no index parameter, so
        /// it must hold the current point's index whenever DrawHeader runs.
        /// </summary>
        private static int m_nSelectIndex = 0; //测点索引

        /// <summary>
        /// Draws a two-row header table and, below it, the A and B waveforms at the same test-point
        /// index from sections 0 and 1, one above the other. Returns false when either point has no
        /// amplitude data or when any step throws. Margins and border are in pixels.
        /// </summary>
        public static bool SaveTestPointWaveBMP(string imgPath, int nBitmapWidth, int nBitmapHeight, int nSelectIndex, int nLeftMargin, int nTopMargin, int nBottomMargin, int nRightMargin, int nBorderThickness)
        {
            // Has to be set before DrawHeader is called, because DrawHeader indexes both sections
            // with this field.
            m_nSelectIndex = nSelectIndex;

            try
            {
                // At 96 dpi one pixel equals one device-independent unit, so the pixel margins map
                // directly onto the bitmap.
                WriteableBitmap bitmap = DrawImageTool.CreateWriteableBitmap(nBitmapWidth, nBitmapHeight, 96, 96);

                // Both sections are indexed at the same position, so section 1 needs a test point
                // at the chosen index too; an out-of-range index throws and ends up in the catch
                // below.
                var currentATestPoint = App.CAppFile.LstCCklSection[0].TestPointList[nSelectIndex];
                var currentBTestPoint = App.CAppFile.LstCCklSection[1].TestPointList[nSelectIndex];
                // An empty amplitude array would make Min and Max throw in DrawLeftYRuler, so such
                // points end the export early.
                if (currentATestPoint.ArryAData.Length == 0 || currentBTestPoint.ArryAData.Length == 0)
                {
                    return false;
                }

                // Integer division: the inner height is split into 11 row units before the border
                // is subtracted. With height 600 and 20 px top and bottom margins, 560 / 11 = 50,
                // and minus a 1 px border this gives 49 px.
                float betweenRowHeightA = (nBitmapHeight - nTopMargin - nBottomMargin) / 11 - nBorderThickness;
                // Five header columns: a width of 800 with 20 px side margins gives 760 / 5 = 152,
                // then 151 after a 1 px border.
                float betweenColumnWidthA = (nBitmapWidth - nLeftMargin - nRightMargin) / 5 - nBorderThickness;

                Pen penTable = new Pen(System.Drawing.Color.Black, nBorderThickness);
                float drawStartPointX = nLeftMargin;
                float drawStartPointY = nTopMargin;
                float width = nBitmapWidth - nLeftMargin - nRightMargin;
                // Each waveform panel gets half of the space left below the two header rows: (560
                // − 2 × 49) / 2 = 231 px in the example above.
                float height = (nBitmapHeight - nTopMargin - nBottomMargin - 2 * betweenRowHeightA) / 2;
                // Tick length in pixels, passed as ruler to both axis helpers; the Y ruler draws
                // its ticks at twice this length.
                float fRuleHeight = 3;

                Font drawFont = new Font("微软雅黑", 7);
                SolidBrush sBrush = new SolidBrush(System.Drawing.Color.Black);

                // The back buffer may only be written between Lock and Unlock, and the GDI+ bitmap
                // below draws straight into it.
                bitmap.Lock();

                // Wraps the WriteableBitmap's back buffer with its own stride instead of
                // allocating pixels. The 24bpp format given here decides how GDI+ reads and writes
                // those bytes, so it has to agree with the buffer that CreateWriteableBitmap made.
                using (Bitmap refBitmap = new Bitmap(nBitmapWidth, nBitmapHeight, bitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, bitmap.BackBuffer))
                {
                    using (var backBufferGraphics = Graphics.FromImage(refBitmap))
                    {
                        //Set the clarity
                        backBufferGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                        //Fill color
                        System.Drawing.Color backColor = System.Drawing.Color.White;
                        backBufferGraphics.Clear(backColor);

                        // The header comes first. Panel A then starts two header rows below the
                        // top margin, and panel B starts one panel height lower.
                        DrawHeader(backBufferGraphics, penTable, nBitmapWidth, nBitmapHeight, betweenRowHeightA, betweenColumnWidthA, nLeftMargin, nTopMargin, nBottomMargin, nRightMargin, nBorderThickness);

                        drawStartPointX = nLeftMargin;
                        drawStartPointY = nTopMargin + 2 * betweenRowHeightA;
                        DrawSingleWave(backBufferGraphics, 0, drawStartPointX, drawStartPointY, height, width, fRuleHeight, 0, currentATestPoint, nBorderThickness, drawFont, penTable, sBrush);

                        drawStartPointX = nLeftMargin;
                        drawStartPointY = nTopMargin + 2 * betweenRowHeightA + height;
                        DrawSingleWave(backBufferGraphics, 1, drawStartPointX, drawStartPointY, height, width, fRuleHeight, 0, currentBTestPoint, nBorderThickness, drawFont, penTable, sBrush);

                        backBufferGraphics.Flush();

                        backBufferGraphics.Dispose();
                    }
                    refBitmap.Dispose();
                }


                // Marks the whole image as changed so WPF picks up the GDI+ drawing; this must
                // happen before Unlock.
                bitmap.AddDirtyRect(new Int32Rect(0, 0, nBitmapWidth, nBitmapHeight));
                bitmap.Unlock();

                string path = imgPath;
                // The clone is taken after Unlock, so the copy holds the finished pixels.
                DrawImageTool.CreateThumbnail(path, bitmap.Clone());

                penTable.Dispose();
                sBrush.Dispose();
                drawFont.Dispose();

                bitmap = null;

                System.GC.Collect();

                return true;
            }
            catch (Exception ex)
            {
                // Every failure, including index errors from the section lists, is logged and
                // reported as false, so no exception leaves this method.
                LogHelper.WriteLog("导出测点波形错误" + ex.Message, LogHelper.LogType.Error);
                return false;
            }
        }

        /// <summary>
        /// Draws one waveform panel: a Y ruler scaled from the point's amplitude array, an X time
        /// ruler along the panel bottom, then the waveform and its two index markers. The panel
        /// height is passed as both wave height and box height, so the inner overload draws at a
        /// vertical factor of 1.
        /// </summary>
        private static void DrawSingleWave(Graphics graphics, int SecIndex, float startX, float startY,
                                           float mapHeight, float mapWidth, float ruler, int curveType, CCklTestPoint cCklTestPoint,
                                           float borderThickness, Font font, Pen pen, SolidBrush brush)
        {
            // The section's ChannelDelay, DatLen and SamplingFrequency set the X ruler's time
            // range, and its Move is handed to the Y ruler as move.
            float fChannelD = App.CAppFile.LstCCklSection[SecIndex].ChannelDelay;
            int nDatalen = App.CAppFile.LstCCklSection[SecIndex].DatLen;
            float nInterval = App.CAppFile.LstCCklSection[SecIndex].SamplingFrequency;
            float changeRatio = App.CAppFile.LstCCklSection[SecIndex].Move;

            DrawLeftYRuler(graphics, startX, startY, mapHeight, mapHeight, cCklTestPoint.ArryAData, changeRatio, ruler, borderThickness, false, font, pen, brush);
            // The X ruler sits on the panel's bottom line, raised by the border thickness.
            DrawImageTool.DrawXRuler(graphics, startX, startY + mapHeight - borderThickness, mapWidth, fChannelD, nDatalen, nInterval, ruler, borderThickness, false, font, pen, brush);

            // Pixels per sample: a 560 px panel with DatLen 1024 gives about 0.547 px per sample.
            float pixelRatio = mapWidth / nDatalen;

            // waveReverse 1 puts larger sample values toward the top. TimeIndex and AIndex become
            // vertical marker lines at those sample positions.
            DrawSingleWave(graphics, pen, cCklTestPoint, mapHeight, mapHeight, mapWidth, startX, startY, SecIndex, 1, pixelRatio, cCklTestPoint.TimeIndex, cCklTestPoint.AIndex);
        }

        #region 绘制表头

        /// <summary>
        /// Draws the outer border of the whole sheet and a two-row, five-column header grid. It
        /// fills the grid with ten labelled values of the selected A and B test points: file
        /// fields, the two first-arrival times, the depth and time differences, and the derived
        /// speed.
        /// </summary>
        private static void DrawHeader(Graphics graphics, Pen pen, int nBitmapWidth, int nBitmapHeight, float rowHeight, float columnWidth, int nLeftMargin, int nTopMargin, int nBottomMargin, int nRightMargin, int nBorderThickness)
        {
            if (App.CAppFile.LstCCklSection.Count <= 0)
            {
                return;
            }

            CCklFile cCklFile = App.CAppFile.CCklFileData;

            CCklTestPoint currentATestPoint = App.CAppFile.LstCCklSection[0].TestPointList[m_nSelectIndex];
            CCklTestPoint currentBTestPoint = App.CAppFile.LstCCklSection[1].TestPointList[m_nSelectIndex];

            Font drawFont = new Font("微软雅黑", 10);
            SolidBrush sBrush = new SolidBrush(System.Drawing.Color.Black);

            // The four outer lines enclose the header and both panels. The two row separators and
            // four column separators below span only the header.
            graphics.DrawLine(pen, nLeftMargin, nTopMargin, nBitmapWidth - nRightMargin, nTopMargin);
            graphics.DrawLine(pen, nLeftMargin, nBitmapHeight - nBottomMargin, nBitmapWidth - nRightMargin, nBitmapHeight - nBottomMargin);
            graphics.DrawLine(pen, nLeftMargin, nTopMargin, nLeftMargin, nBitmapHeight - nBottomMargin);
            graphics.DrawLine(pen, nBitmapWidth - nRightMargin, nTopMargin, nBitmapWidth - nRightMargin, nBitmapHeight - nBottomMargin);

            graphics.DrawLine(pen, nLeftMargin, nTopMargin + rowHeight, nBitmapWidth - nRightMargin, nTopMargin + rowHeight);
            graphics.DrawLine(pen, nLeftMargin, nTopMargin + 2 * rowHeight, nBitmapWidth - nRightMargin, nTopMargin + 2 * rowHeight);

            graphics.DrawLine(pen, nLeftMargin + columnWidth, nTopMargin, nLeftMargin + columnWidth, nTopMargin + 2 * rowHeight);
            graphics.DrawLine(pen, nLeftMargin + 2 * columnWidth, nTopMargin, nLeftMargin + 2 * columnWidth, nTopMargin + 2 * rowHeight);
            graphics.DrawLine(pen, nLeftMargin + 3 * columnWidth, nTopMargin, nLeftMargin + 3 * columnWidth, nTopMargin + 2 * rowHeight);
            graphics.DrawLine(pen, nLeftMargin + 4 * columnWidth, nTopMargin, nLeftMargin + 4 * columnWidth, nTopMargin + 2 * rowHeight);

            // 计算波速： 距离 / (T2-T1)
            float speed = 0;
            // Equal first-arrival times would divide by zero, so in that case the speed stays 0.
            if (currentATestPoint.FirstSoundTime != currentBTestPoint.FirstSoundTime)
            {
                // This is the CrossD difference over the time difference. The label below shows
                // CrossD / 10 as cm, so CrossD is in mm, and mm per µs equals km/s. For example,
                // CrossD 0 and 500 with times 120 and 220 µs give 500 / 100 = 5.00 km/s.
                speed = Math.Abs(App.CAppFile.LstCCklSection[0].CrossD - App.CAppFile.LstCCklSection[1].CrossD) / Math.Abs(currentATestPoint.FirstSoundTime - currentBTestPoint.FirstSoundTime);
            }

            string[] tableHeaders = new string[] { "孔号："+cCklFile.Pileid,
                                                    "孔深：" +cCklFile.PileLen+"m",
                                                     "T1："+currentATestPoint.FirstSoundTime+"us",
                                                     "T2："+currentBTestPoint.FirstSoundTime+"us",
                                                     "深度："+currentATestPoint.SourDepth+"m",
                                                     "深度差：" + (Math.Abs(App.CAppFile.LstCCklSection[0].CrossD - App.CAppFile.LstCCklSection[1].CrossD))/10f+"cm",
                                                     "时间差："+ Math.Abs(currentATestPoint.FirstSoundTime - currentBTestPoint.FirstSoundTime)+ "us",
                                                     "波速："+ speed.ToString("F2")+"km/s",
                                                     "日期："+cCklFile.Date,
                                                     "仪器："+cCklFile.Inst};

            for (int i = 0; i < tableHeaders.Length; i++)
            {
                // Indexes 0–4 go to the first row and 5–9 to the second row at column i − 5. Text
                // starts 15 px into its column and at the vertical middle of its row, so index 7
                // lands in column 2 of the second row.
                if (i < 5)
                {
                    graphics.DrawString(tableHeaders[i], drawFont, sBrush, nLeftMargin + i * columnWidth + 15, nTopMargin + rowHeight / 2);
                }
                else
                {
                    int drawIndex = i - 5;
                    graphics.DrawString(tableHeaders[i], drawFont, sBrush, nLeftMargin + drawIndex * columnWidth + 15, nTopMargin + (rowHeight * 3) / 2);

                }
            }

            drawFont.Dispose();
            sBrush.Dispose();
        }

        #endregion 绘制表头

        /// <summary>
        /// Plots WaveData as a polyline around the panel's centre line. A sample s maps to y =
        /// (MAXWAVE/2 − s) × pixelRatioY × curveHeightRatio + middle. With waveReverse 1 and equal
        /// heights, s = MAXWAVE/2 lies on the centre, s = 0 on the bottom edge and s = MAXWAVE on
        /// the top edge. Values beyond either edge are pinned to that edge.
        /// </summary>
        private static void DrawSingleWave(Graphics backBufferGraphics, Pen penWave, CCklTestPoint currentTestPoint,
                                           float waveHeight, float recHeight, float recWidth, float startX, float startY,
                                           int curveNumber, int waveReverse, float pixelRatioX,
                                           int nTimeIndex, int nFIndex)
        {
            // The centre line is drawn before the wave, so the curve lies on top of it.
            backBufferGraphics.DrawLine(penWave, startX, startY + recHeight / 2, startX + recWidth, startY + recHeight / 2);

            short[] pShortData = currentTestPoint.WaveData;
            // The sample count comes from the section, not from the array, so WaveData must hold
            // at least DatLen values.
            int datalen = App.CAppFile.LstCCklSection[curveNumber].DatLen;
            // The outer overload passes the same height twice, which makes this 1. Any other ratio
            // would stretch the wave vertically around the centre.
            float pixelRatioY = (float)(waveHeight / recHeight);
            float middlePos = (float)(startY + recHeight / 2);
            // Maps the full sample range MAXWAVE onto the panel height.
            float curveHeightRatio = (float)recHeight / App.MAXWAVE;

            // The first segment starts on the centre line at the left edge, so the curve opens
            // with a line from there to sample 0.
            PointF point1 = new PointF() { X = startX, Y = middlePos }, point2;
            point2 = new PointF();

            for (int i = 0; i < datalen; i++)
            {
                // An offset of more than half the panel, above or below, is clamped to the
                // matching edge instead of being drawn outside the panel.
                if (Math.Abs(App.MAXWAVE / 2 - pShortData[i]) * pixelRatioY * curveHeightRatio > (App.MAXWAVE / 2) * curveHeightRatio ||
                    (App.MAXWAVE / 2 - pShortData[i]) * pixelRatioY * curveHeightRatio < -App.MAXWAVE / 2 * curveHeightRatio)
                {
                    // A positive offset means a sample below MAXWAVE/2, which belongs below the
                    // centre. With waveReverse −1 the clamp flips to the other edge.
                    if ((App.MAXWAVE / 2 - pShortData[i]) * pixelRatioY * curveHeightRatio > (App.MAXWAVE / 2) * curveHeightRatio)
                    {
                        point2.Y = (int)(waveReverse * App.MAXWAVE / 2 * curveHeightRatio + middlePos);
                    }
                    else
                    {
                        point2.Y = (int)(-waveReverse * App.MAXWAVE / 2 * curveHeightRatio + middlePos);
                    }
                }
                else
                {
                    point2.Y = (int)(waveReverse * (App.MAXWAVE / 2 - pShortData[i]) * pixelRatioY * curveHeightRatio + middlePos);
                }
                // X is truncated to a whole pixel before startX is added, so samples spaced under
                // 1 px apart share a column.
                point2.X = (int)(i * pixelRatioX) + startX;
                backBufferGraphics.DrawLine(penWave, point1, point2);

                // PointF is a struct, so this copies the point, and point2 can be overwritten on
                // the next pass.
                point1 = point2;
            }

            // Two vertical markers run across the full panel height at the given sample indexes.
            // An index maps to x the same way the samples do.
            float x = startX + nTimeIndex * pixelRatioX;
            backBufferGraphics.DrawLine(penWave, x, startY, x, startY + recHeight);
            x = startX + nFIndex * pixelRatioX;
            backBufferGraphics.DrawLine(penWave, x, startY, x, startY + recHeight);
        }

        /// <summary>
        /// Draws the vertical axis line and symmetric ± labels centred on the panel's middle. The
        /// largest amplitude magnitude, rounded to a whole number n, is scaled so that ±n would
        /// span 80% of the panel height. Labels are placed every scale1 units, derived from
        /// calculateLeftYRuler; positive labels run upward from the middle and negative ones
        /// downward.
        /// </summary>
        private static void DrawLeftYRuler(Graphics graphics, float startX, float startY, float mapHeight, float waveHeight,
                                           float[] arryAValue, float move, float rulerWidth, float borderThickness, bool isContainsTriangle, Font font, Pen penSmallCellRuler, SolidBrush brush)
        {
            graphics.DrawLine(penSmallCellRuler, startX, startY, startX, startY + mapHeight);
            // Min throws on an empty array; SaveTestPointWaveBMP checks the length before drawing.
            float minValue = arryAValue.Min();
            float maxValue = arryAValue.Max();
            // When every value lies inside (−1, 1) there is nothing to label, so only the axis
            // line is drawn.
            if (Math.Abs(maxValue) < 1 && Math.Abs(minValue) < 1)
            {
                return;
            }
            // Two cursors start at the centre: one walks up for the positive labels, the other
            // down for the negative ones.
            float nextsmallCellY = startY + mapHeight / 2;
            float nextsmallCellY2 = startY + mapHeight / 2;
            // This is 1 when both heights are equal, which is how DrawSingleWave passes them.
            float curtainRatio = mapHeight / (float)waveHeight;
            // Takes the larger magnitude of the two extremes: min −37 and max 25 give 37, which
            // becomes nLengthValue 37.
            float f = MyMath.GreaterThanEqual(Math.Abs(minValue), Math.Abs(maxValue)) ? Math.Abs(minValue) : Math.Abs(maxValue);
            float fMax = f * curtainRatio;
            // Convert.ToInt32 rounds to the nearest integer, with halves going to even, so 2.5
            // becomes 2 and 3.5 becomes 4.
            int nLengthValue = Convert.ToInt32(fMax);


            sRulerInfo sRulerDataInfo = calculateLeftYRuler(graphics, (mapHeight) / 2, nLengthValue, fMax, font);
            // Pixel pitch per unit: with a 231 px panel and nLengthValue 37, 184.8 / 74 ≈ 2.50 px.
            float y = (mapHeight * 8 / 10) / (nLengthValue * 2);
            if (Math.Abs(maxValue) < 1 && Math.Abs(minValue) < 1)
            {
                y = (mapHeight * 8 / 10) / (maxValue - minValue);
            }
            // Label spacing in units is a fifth of the big-cell value, raised to the next multiple
            // of 5 when it is above 5. BigCellUnitValue 45 gives 9, then 10. A value of 20 gives
            // 4, which is kept because the loop stops at 5 or below.
            int scale1 = (int)sRulerDataInfo.BigCellUnitValue / 5;
            for (; scale1 % 5 != 0 && scale1 > 5; scale1 += 1) ;

            // Index 0 is the centre and gets no label. Every scale1-th unit gets a tick and a
            // label on both sides, with the lower label placed 5 px further right.
            for (int index = 0; index < nLengthValue; ++index)
            {
                {
                    if (index % scale1 == 0 && index != 0)
                    {
                        graphics.DrawLine(penSmallCellRuler, startX, nextsmallCellY, startX + rulerWidth * 2, nextsmallCellY);
                        graphics.DrawString(index.ToString(), font, brush, startX + rulerWidth * 2, nextsmallCellY - 5);

                        graphics.DrawLine(penSmallCellRuler, startX, nextsmallCellY2, startX + rulerWidth * 2, nextsmallCellY2);
                        graphics.DrawString((-index).ToString(), font, brush, startX + rulerWidth * 2 + 5, nextsmallCellY2 - 5);
                    }
                }
                // Both cursors move one unit per index whether or not it was labelled, so
                // positions stay proportional to value.
                nextsmallCellY -= y;
                nextsmallCellY2 += y;
            }
        }

        //计算列尺信息
        private static sRulerInfo calculateLeftYRuler(Graphics backBufferGraphics, float fLength,
                                          float nArryCountValue, float fMax, Font font)
        {
            // Returns these defaults unchanged for a non-positive count or length. Otherwise it
            // raises num, the units per labelled step, until a step is at least twice the height
            // of the fMax text. For example, length 115, count 40 and a measured height of 12 px
            // need 2.875 × num ≥ 24, so num = 9, BigCellUnitValue 45, SmallCellsNum (int)(40 / 9)
            // + 1 = 5 and BigCellsNum 1.
            sRulerInfo sRulerInfo = new sRulerInfo()
            {
                BigCellsNum = 5,
                BigCellUnitValue = 1,
                SmallCellsNum = 10
            };

            //保护
            if (nArryCountValue <= 0 || MyMath.LessThanEqual(fLength, 0))
            {
                return sRulerInfo;
            }

            SizeF numSize = backBufferGraphics.MeasureString(fMax.ToString(), font);
            float fWith = fLength / nArryCountValue;

            int num = 1;
            while (MyMath.LessThan(fWith, numSize.Height * 2))
            {
                num++;
                fWith = fLength / nArryCountValue * num;
            }

            sRulerInfo.SmallCellsNum = (int)((nArryCountValue) / num) + 1;
            sRulerInfo.BigCellsNum = sRulerInfo.SmallCellsNum / 5;
            sRulerInfo.BigCellUnitValue = num * 5;

            return sRulerInfo;
        }


        #endregion


        #region 导出波速曲线
        /// <summary>
        /// Exports the speed-versus-depth curve between fStartDepth and fEndDepth to an EMF file.
        /// Both data lists are trimmed to ReportMaxDepth and then to the depth window. The window's
        /// lower end is the smaller of fEndDepth and the deepest speed row, while the untrimmed
        /// fEndDepth still sets the depth axis. Any exception, including Max on an empty speed
        /// list, shows a message box and returns false.
        /// </summary>
        public static bool SaveSpeedCurveBMP(string imgPath, int imageWidth, int imageHeight, float move, float fSpeedStart, float fSpeedEnd, float fStartDepth, float fEndDepth, List<CDataTableInfo> lstSpeedDepthInfos, int nLeftMargin, int nTopMargin, int nBottomMargin, int nRightMargin, int borderThickness, bool isDrawBorder = false)
        {
            try
            {
                // Only section 0's test points are plotted alongside the speed rows.
                List<CCklTestPoint> listCCklTestPoint = App.CAppFile.LstCCklSection[0].TestPointList.Where(p => p.SourDepth <= App.CAppFile.CCklFileData.ReportMaxDepth).ToList();
                lstSpeedDepthInfos = lstSpeedDepthInfos.Where(p => p.Depth <= App.CAppFile.CCklFileData.ReportMaxDepth).ToList();
                // For example, fEndDepth 20 with speed rows down to 18.5 limits both lists to
                // 18.5, while the axis passed on still runs to 20.
                double end = fEndDepth > lstSpeedDepthInfos.Max(p => p.Depth) ? lstSpeedDepthInfos.Max(p => p.Depth) : fEndDepth;
                listCCklTestPoint = listCCklTestPoint.FindAll(p => p.SourDepth >= fStartDepth && p.SourDepth <= end);
                lstSpeedDepthInfos = lstSpeedDepthInfos.FindAll(p => p.Depth >= fStartDepth && p.Depth <= end);
                DrawImgVHCurve(imgPath, imageWidth, imageHeight, move, fSpeedStart, fSpeedEnd, fStartDepth, fEndDepth, lstSpeedDepthInfos, listCCklTestPoint, nLeftMargin, nTopMargin, nBottomMargin, nRightMargin, borderThickness, isDrawBorder);
                return true;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Records the curve into an EMF at strPath: an optional border, a speed ruler across the
        /// top, a depth ruler on the left and the curve itself, all drawn by DrawImageTool using
        /// shared pixel ratios. When there are no speed rows it returns false before the file is
        /// created.
        /// </summary>
        private static bool DrawImgVHCurve(string strPath, int imageWidth, int imageHeight, float move, float fSpeedStart, float fSpeedEnd, float fStartDepth, float fEndDepth, List<CDataTableInfo> lstSpeedDepthInfos, List<CCklTestPoint> listCCklTestPoint, int nLeftMargin, int nTopMargin, int nBottomMargin, int nRightMargin, int borderThickness, bool isDrawBorder = false)
        {
            // Gap in pixels around the rulers: the plot begins 2 × 6 = 12 px right of the left
            // margin, and the speed ruler sits 18 px above the top margin.
            const int copyTopRuleMargin = 6;
            Pen penBorder = new Pen(System.Drawing.Color.Black, borderThickness);
            Font drawFont = new Font("宋体", 9);
            Font fontStr = new Font("宋体", 8);
            SolidBrush blackBrush = new SolidBrush(System.Drawing.Color.Black);
            Font FFONTTABLE = new Font("宋体", FFONTSIZE);
            GC.Collect();

            if (lstSpeedDepthInfos.Count() <= 0)
            {
                return false;
            }

            // Drawing goes to bitMapGraphics, which records into the EMF at strPath. The scratch
            // bitmap only supplies the reference device context, and the frame is given in pixels
            // of imageWidth by imageHeight.
            using (Bitmap emfBmp = new Bitmap(imageWidth, imageHeight))
            {
                using (Graphics backBufferGraphics = Graphics.FromImage(emfBmp))
                {
                    Rectangle refRect = new Rectangle(0, 0, imageWidth, imageHeight);
                    Metafile metafile = new Metafile(strPath, backBufferGraphics.GetHdc(), refRect, MetafileFrameUnit.Pixel);
                    Graphics bitMapGraphics = Graphics.FromImage(metafile);
                    // set the clarity
                    bitMapGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    // Fill color
                    System.Drawing.Color backColor = System.Drawing.Color.White;
                    bitMapGraphics.Clear(backColor);

                    if (isDrawBorder) // 是否绘制边框
                    {
                        DrawImageTool.DrawSpeedTableBorder(bitMapGraphics, imageWidth, imageHeight, nLeftMargin, nTopMargin, nBottomMargin, nRightMargin, penBorder, copyTopRuleMargin);
                    }

                    float remainWidth = imageWidth - nLeftMargin - nRightMargin - 2 * copyTopRuleMargin;
                    float startX = nLeftMargin + 2 * copyTopRuleMargin;
                    float remainHeight = imageHeight - nTopMargin - nBottomMargin;
                    // Pixels per speed unit: an 800 px image with margins of 50 and 30 leaves 800
                    // − 80 − 12 = 708 px, so a range of 2–6 gives 177 px per unit.
                    float pixelRatio = remainWidth / (fSpeedEnd - fSpeedStart);
                    DrawImageTool.DrawTopSpeedRuler(bitMapGraphics, startX, nTopMargin - 3 * copyTopRuleMargin, 100, imageWidth - nRightMargin, true, copyTopRuleMargin,
                                      pixelRatio, fSpeedStart, fSpeedEnd, FFONTTABLE); // 绘制顶部波速标尺

                    // move is in thousandths of a depth unit, hence the division by 1000: depths
                    // 0–10 with move 250 give 40 rows. Dividing by DepthColumns − 1 puts the first
                    // and last rows on the top and bottom edges of the plot.
                    int DepthColumns = (int)((fEndDepth - fStartDepth) / (move / 1000));
                    float fPixelRatioY = remainHeight / (DepthColumns - 1);

                    DrawImageTool.DrawVHCurveYaxis(bitMapGraphics, fStartDepth, fEndDepth, move, remainHeight, copyTopRuleMargin, nLeftMargin, nTopMargin,
                        borderThickness, penBorder, FFONTTABLE, 55, fPixelRatioY); // 绘制深度标尺
                    DrawImageTool.DrawVHCurve(bitMapGraphics, imageWidth - nLeftMargin - nRightMargin - 2 * copyTopRuleMargin, move, remainHeight,
                        fStartDepth, fEndDepth, fSpeedStart, fSpeedEnd, nLeftMargin + 2 * copyTopRuleMargin, nTopMargin, borderThickness,
                        lstSpeedDepthInfos, listCCklTestPoint, copyTopRuleMargin, penBorder, fPixelRatioY);// 绘制波速曲线
                    // Save only stores the graphics state. The EMF recording ends when
                    // bitMapGraphics is disposed, and that has to happen before the metafile is
                    // disposed.
                    bitMapGraphics.Save();
                    bitMapGraphics.Flush();
                    bitMapGraphics.Dispose();
                    metafile.Dispose();
                }
                emfBmp.Dispose();
            }
            System.GC.Collect();
            penBorder.Dispose();
            drawFont.Dispose();
            fontStr.Dispose();
            blackBrush.Dispose();
            FFONTTABLE.Dispose();
            return true;
        }
        #endregion

        #region 导出分段图片
        /// <summary>
        /// Exports a segment image: the waveforms of sections 0 and 1 for the same depth window,
        /// side by side in two equal halves. Each half has a time ruler at the top and bottom and,
        /// when hasVerticalAxis is set, a depth ruler on its left. All layout sizes are fixed
        /// fractions of the half width. Returns false when no section is loaded, when section 0 has
        /// fewer than two test points, or when drawing throws.
        /// </summary>
        public static bool SaveSegImg(string imgPath, float width, float height, float fStartDepth, float fEndDepth, bool hasVerticalAxis)
        {
            try
            {
                // For a 1000 px image each half is 500 px. rowHeight 0.154 × 500 = 77 px is the
                // space above the waveforms, leftAlongWidth 77 px is the depth-ruler strip,
                // topRulerHeight 7.5 px is the tick length, and betweenColumnWidth 92.5 px is the
                // space below.
                float borderWidth = width / 2;
                float rowHeight = 0.154f * borderWidth;
                float leftAlongWidth = 0.154f * borderWidth;
                float topRulerHeight = 0.015f * borderWidth;
                // Without the depth ruler, the waveforms start at the left edge of each half.
                if (!hasVerticalAxis)
                {
                    leftAlongWidth = 0;
                }
                float betweenColumnWidth = 0.185f * borderWidth;

                Pen penTable = new Pen(System.Drawing.Color.Black, _borderThickness);
                SolidBrush sBrush = new SolidBrush(System.Drawing.Color.Black);

                if (App.CAppFile.LstCCklSection.Count <= 0)
                {
                    return false;
                }

                CCklSection cCklSection = App.CAppFile.LstCCklSection[0];
                if (cCklSection.TestPointList.Count() <= 1)
                {
                    return false;
                }

                float fChannelD = cCklSection.ChannelDelay;
                // SamplingFrequency is multiplied once per sample, so here it acts as the time per
                // sample. The trace ends at the delay plus DatLen times that value, for example 20
                // + 512 × 0.8 = 429.6.
                float fChannelD1 = fChannelD + cCklSection.DatLen * cCklSection.SamplingFrequency;
                // Pixels per time unit across one half: (500 − 2 − 77) / 409.6 ≈ 1.03 with the
                // numbers above. Section 1 reuses this ratio.
                float pixelRatioX = ((float)borderWidth - 2 * _borderThickness - leftAlongWidth) / ((fChannelD1 - fChannelD));

                // The depth step per row comes from section 0's Move in thousandths, made
                // positive, so 250 gives 0.25.
                float move = MyMath.ConvertFloatTo2(Math.Abs(App.CAppFile.LstCCklSection[0].Move / 1000f));
                int DepthColumns = (int)((fEndDepth - fStartDepth) / move);
                // Row pitch: the height between the two rulers divided into DepthColumns + 1 rows.
                // DrawImgWave computes its pitch with the same formula.
                float fWith = (float)(height - rowHeight - betweenColumnWidth - 2 * _borderThickness) / (DepthColumns + 1);

                using (Bitmap emfBmp = new Bitmap((int)width, (int)height))
                {
                    using (Graphics backBufferGraphics = Graphics.FromImage(emfBmp))
                    {
                        Rectangle refRect = new Rectangle(0, 0, (int)width, (int)height);
                        Metafile metafile = new Metafile(imgPath, backBufferGraphics.GetHdc(), refRect, MetafileFrameUnit.Pixel);
                        Graphics bitMapGraphics = Graphics.FromImage(metafile);

                        bitMapGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                        System.Drawing.Color backColor = System.Drawing.Color.White;
                        bitMapGraphics.Clear(backColor);

                        // Width of one half's plot box, shared by both halves; only leftAlongWidth
                        // moves the second box to the right.
                        float temWidth = borderWidth - leftAlongWidth - _borderThickness;
                        DrawImgRuler(bitMapGraphics, cCklSection, (int)temWidth, (int)height, fStartDepth, fEndDepth,
                            topRulerHeight, leftAlongWidth, rowHeight, betweenColumnWidth, pixelRatioX, fWith, sBrush, _borderThickness,
                            hasVerticalAxis, fChannelD, fChannelD1);
                        DrawImgWave(bitMapGraphics, cCklSection, (int)temWidth, (int)height, DepthColumns, fStartDepth, fEndDepth,
                            topRulerHeight, _borderThickness, leftAlongWidth, rowHeight, betweenColumnWidth, pixelRatioX, hasVerticalAxis);

                        // For the second half, the time range is recomputed from section 1 and the
                        // box is shifted by one half width. pixelRatioX, the row pitch and
                        // DepthColumns stay those of section 0.
                        cCklSection = App.CAppFile.LstCCklSection[1];
                        fChannelD = cCklSection.ChannelDelay;
                        fChannelD1 = fChannelD + cCklSection.DatLen * cCklSection.SamplingFrequency;
                        leftAlongWidth += borderWidth;
                        DrawImgRuler(bitMapGraphics, cCklSection, (int)temWidth, (int)height, fStartDepth, fEndDepth,
                            topRulerHeight, leftAlongWidth, rowHeight, betweenColumnWidth, pixelRatioX, fWith, sBrush, _borderThickness,
                            hasVerticalAxis, fChannelD, fChannelD1);
                        DrawImgWave(bitMapGraphics, cCklSection, (int)temWidth, (int)height, DepthColumns, fStartDepth, fEndDepth,
                            topRulerHeight, _borderThickness, leftAlongWidth, rowHeight, betweenColumnWidth, pixelRatioX, hasVerticalAxis);

                        bitMapGraphics.Save();
                        bitMapGraphics.Flush();
                        bitMapGraphics.Dispose();
                        metafile.Dispose();
                    }
                    emfBmp.Dispose();
                }

                penTable.Dispose();
                sBrush.Dispose();

                GC.Collect();

                return true;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// 绘制标尺 轴注释.
        /// </summary>
        /// <param name="backBufferGraphics"> Graphics对象.</param>
        private static void DrawImgRuler(Graphics backBufferGraphics, CCklSection cCklSection, int imgwidth, int imgheight,
                                         float fStartDepth, float fEndDepth,
                                         float fRuleHeight, float leftMargin, float topMargin, float bottomMargin,
                                         float imgpixelRatioX, float imgpixelRatioY, SolidBrush borderBr, float _borderThickness,
                                         bool hasVerticalAxis, float minX, float maxX)
        {
            // Draws one half's frame and rulers: top and bottom time axes with a tick every 20
            // time units and a label every 100, then the side lines and, with hasVerticalAxis,
            // depth ticks and labels to the left. A section without test points gets nothing.
            if (cCklSection.TestPointList.Count <= 0)
            {
                return;
            }
            Pen penBorder = new Pen(System.Drawing.Color.Black, _borderThickness);
            Pen penSmallCell = new Pen(System.Drawing.Color.Black, _borderThickness);
            Font drawFont = new Font("宋体", 9);
            Font fontStr = new Font("宋体", 7);
            // Width of "us" measured in fontStr, used to right-align the unit label on both axes.
            float standard = backBufferGraphics.MeasureString("us", fontStr).Width;

            //绘制X轴
            backBufferGraphics.DrawLine(penBorder, leftMargin, topMargin, leftMargin + imgwidth, topMargin);//绘制顶部
            // The top labels sit at 60% of the space above the ruler ticks.
            backBufferGraphics.DrawString("us", drawFont, borderBr, leftMargin + imgwidth - standard, (topMargin - (float)fRuleHeight * 2) * 0.6f);
            backBufferGraphics.DrawLine(penBorder, leftMargin, imgheight - bottomMargin, leftMargin + imgwidth, imgheight - bottomMargin);//绘制底部
            backBufferGraphics.DrawString("us", drawFont, borderBr, leftMargin + imgwidth - standard, imgheight - bottomMargin + (float)fRuleHeight * 2 + 5);

            // A cursor that moves one pixel step per time unit, starting just inside the left
            // frame line.
            float nextsmallCellX = leftMargin + _borderThickness;
            SizeF textSize = backBufferGraphics.MeasureString(maxX.ToString(), fontStr);
            // Walks the time range one unit at a time. From minX 0 to maxX 409.6, the tick at 0 is
            // short because labels skip minX, 100 to 400 get long ticks with labels, and the other
            // multiples of 20 get short ticks. Non-multiples of 20 only advance the cursor.
            for (float index = minX; index <= maxX; index++)
            {
                if (index % 20 != 0)
                {
                    nextsmallCellX += imgpixelRatioX;
                    continue;
                }
                if (index % 100 == 0 && index != minX)
                {
                    backBufferGraphics.DrawLine(penBorder, nextsmallCellX, topMargin - fRuleHeight * 2, nextsmallCellX, topMargin);
                    backBufferGraphics.DrawLine(penBorder, nextsmallCellX, imgheight - bottomMargin + (float)fRuleHeight * 2, nextsmallCellX, imgheight - bottomMargin);
                    // A label whose text would end within 20 px of the right frame is left out,
                    // but its tick is still drawn.
                    if (nextsmallCellX + backBufferGraphics.MeasureString(index.ToString(), drawFont).Width < leftMargin + imgwidth - 20)//数字超出右边界值不做绘画
                    {
                        backBufferGraphics.DrawString(index.ToString(), drawFont, borderBr, nextsmallCellX - textSize.Width / 2, (topMargin - (float)fRuleHeight * 2) * 0.6f);
                        backBufferGraphics.DrawString(index.ToString(), drawFont, borderBr, nextsmallCellX - textSize.Width / 2, imgheight - bottomMargin + (float)fRuleHeight * 2 + 5);
                    }
                }
                else
                {
                    backBufferGraphics.DrawLine(penSmallCell, nextsmallCellX, topMargin - (float)fRuleHeight, nextsmallCellX, topMargin);
                    backBufferGraphics.DrawLine(penSmallCell, nextsmallCellX, imgheight - bottomMargin + (float)fRuleHeight, nextsmallCellX, imgheight - bottomMargin);
                }
                nextsmallCellX += imgpixelRatioX;
            }



            //绘制Y轴
            backBufferGraphics.DrawLine(penBorder, leftMargin, topMargin, leftMargin, imgheight - bottomMargin);
            backBufferGraphics.DrawLine(penBorder, leftMargin + imgwidth, topMargin, leftMargin + imgwidth, imgheight - bottomMargin);
            // Without the depth axis, the method ends after the side lines.
            if (!hasVerticalAxis)
            {
                return;
            }
            // Same depth step as in SaveSegImg, |Move| / 1000, for example 0.25.
            float move = MyMath.ConvertFloatTo2(Math.Abs(cCklSection.Move / 1000f));
            int depthColumns = (int)((fEndDepth - fStartDepth) / move);
            // The first depth label sits half of the axis span over depthColumns below the top
            // ruler, near the middle of the first waveform row.
            float nextsmallCellY = (float)(imgheight - topMargin - bottomMargin - _borderThickness * 2) / depthColumns / 2 + _borderThickness + topMargin;
            // On the Y axis, the big-cell value grows until steps are 2.5 text heights apart.
            sRulerInfo sRulerDataInfo = calculateRuler(backBufferGraphics, imgheight - _borderThickness * 2 - topMargin - bottomMargin, depthColumns, fEndDepth, drawFont, false);

            //注释孔深度
            //1.保证小数点保留位数,导出测深保证精度
            int iDecimalTimes = 1;
            // Depths are counted in scaled integers. iDecimalTimes is 10 to the power of move's
            // decimal count, so move 0.25 ("0.25", two decimals) gives 100 and step 25. A move of
            // 1 or more keeps factor 1.
            if (move < 1)
            {
                int countBDot = 1;
                // InvariantCulture guarantees '.' as the separator, whatever the user's locale.
                string[] bDotStr = move.ToString(System.Globalization.CultureInfo.InvariantCulture).Split('.');
                if (bDotStr.Length > 1)
                {
                    countBDot = bDotStr[1].Length;
                }
                iDecimalTimes = (int)Math.Pow(10, countBDot);
            }
            int step = (int)(move * iDecimalTimes);
            // Big ticks must fall on whole depth units, so the big-cell value is raised to the
            // next multiple of iDecimalTimes; with factor 100, 10 becomes 100, which is one whole
            // unit.
            while (sRulerDataInfo.BigCellUnitValue % iDecimalTimes != 0)
            {
                sRulerDataInfo.BigCellUnitValue += 1;
            }
            // Small ticks fall at a fifth of a big cell, so 100 gives 20. With step 25, only
            // multiples of both 20 and 25, meaning multiples of 100, are drawn, and all of those
            // are big ticks.
            int smallUnitValue = (int)(sRulerDataInfo.BigCellUnitValue / 5);
            SizeF depthTextSize = backBufferGraphics.MeasureString(fEndDepth.ToString("F2"), fontStr);

            float ruler = App.CAppFile.CCklFileData.ReportMaxDepth;
            // Convert.ToUInt16 throws OverflowException for a scaled start above 65535 or below
            // zero, for example a start depth of 700 with factor 100; SaveSegImg catches this.
            for (float index = Convert.ToUInt16(fStartDepth * iDecimalTimes); MyMath.LessThan(index, fEndDepth * iDecimalTimes); index += step)
            {
                // Stops at the report depth, so no depth ticks are drawn below the hole bottom.
                if (MyMath.GreaterThanEqual(MyMath.ConvertFloatTo2(index / iDecimalTimes), ruler) || nextsmallCellY > nextsmallCellY + imgheight - topMargin - bottomMargin - _borderThickness * 2)
                {
                    break;
                }

                // The first row is always labelled, whether or not it falls on a tick multiple,
                // and it gets no tick line.
                if (index == Convert.ToUInt16(fStartDepth * iDecimalTimes))
                {
                    backBufferGraphics.DrawString((index / iDecimalTimes).ToString(),
                                                  drawFont, borderBr,
                                                  leftMargin - 2 * fRuleHeight - depthTextSize.Width,
                                                  nextsmallCellY - 10);
                    nextsmallCellY += imgpixelRatioY;
                    continue;
                }
                if (index % smallUnitValue != 0)
                {
                    nextsmallCellY += imgpixelRatioY;
                    continue;
                }
                if (index % sRulerDataInfo.BigCellUnitValue == 0)
                {
                    // A big tick is drawn only when the hole bottom is at least two label heights
                    // further down, which keeps it clear of the bottom label drawn after the loop.
                    // Its number also needs two label heights of room before fEndDepth.
                    if (MyMath.GreaterThanEqual(((ruler * iDecimalTimes - index) / step * imgpixelRatioY), depthTextSize.Height * 2))
                    {
                        backBufferGraphics.DrawLine(penBorder, leftMargin - 2 * fRuleHeight, nextsmallCellY, leftMargin, nextsmallCellY);
                        if (MyMath.GreaterThanEqual(((fEndDepth * iDecimalTimes - index) / step * imgpixelRatioY), depthTextSize.Height * 2))
                        {
                            backBufferGraphics.DrawString((index / iDecimalTimes).ToString(),
                                                      drawFont, borderBr,
                                                      leftMargin - 2 * fRuleHeight - depthTextSize.Width,
                                                      nextsmallCellY - 10);
                        }
                    }
                }
                else
                {
                    // Short tick, half the length of a big one.
                    backBufferGraphics.DrawLine(penSmallCell, leftMargin - fRuleHeight, nextsmallCellY, leftMargin, nextsmallCellY);
                }
                nextsmallCellY += imgpixelRatioY;
            }
            //绘制孔底
            if (MyMath.LessThanEqual(ruler, fEndDepth))
            {
                // When the hole bottom falls inside this window, it is marked where the loop
                // stopped, with a long tick from the frame and the report depth as its label.
                nextsmallCellX = leftMargin + _borderThickness;
                backBufferGraphics.DrawLine(penBorder, nextsmallCellX, nextsmallCellY, nextsmallCellX - 2 * fRuleHeight, nextsmallCellY);
                backBufferGraphics.DrawString(ruler.ToString(), drawFont, borderBr, leftMargin - 2 * fRuleHeight - depthTextSize.Width, (float)nextsmallCellY - 5);
            }

            penBorder.Dispose();
            penSmallCell.Dispose();
            drawFont.Dispose();
            fontStr.Dispose();
        }
        /// <summary>
        /// 绘制波形.
        /// </summary>
        /// <param name="backBufferGraphics"> Graphics对象.</param>
        private static void DrawImgWave(Graphics backBufferGraphics, CCklSection cCklSection, int imgwidth, int imgheight, int count, float fStartDepth, float fEndDepth,
                                         float fRuleHeight, float borderThickness, float leftMargin, float topMargin, float bottomMargin,
                                         float imgpixelRatioX, bool hasVerticalAxis)
        {
            //获取参数，数据列表
            List<CCklTestPoint> testPointLis = cCklSection.TestPointList;
            //筛选出当前页数据
            testPointLis = testPointLis.FindAll(p => (p.SourDepth >= fStartDepth && p.SourDepth < fEndDepth) || MyMath.Equal(p.SourDepth, fEndDepth));
            //为空则不进行绘制
            if (testPointLis.Count <= 0)
            {
                return;
            }
            // Draws one waveform per filtered test point (depth in [start, end), or matching
            // fEndDepth by MyMath.Equal), in list order from the top, using the same row pitch as
            // SaveSegImg. A flat or invalid trace becomes a straight line across the row middle.
            // Every other trace is scaled so its peak-to-peak range fills 80% of the row.
            Pen penWave = new Pen(System.Drawing.Color.Black, _borderThickness);

            //频谱占图像上下10%，高度重置
            float imgpixelRatioY = (imgheight - topMargin - bottomMargin - _borderThickness * 2) / (count + 1);

            // Rows stack from just below the top ruler, and nextsmallCellY is the top of the
            // current row.
            float nextsmallCellY = _borderThickness + topMargin;
            float nextsmallCellX = _borderThickness + leftMargin;

            //绘制波形
            float fMin = 0;
            float fMax = 0;
            float imgpixelRatioY2 = 1;
            float maxDepth = App.CAppFile.CCklFileData.ReportMaxDepth;
            for (int index = 0; index < testPointLis.Count; index++)
            {
                if (MyMath.GreaterThan(testPointLis[index].SourDepth, maxDepth))
                {
                    break;
                }
                // A point deeper than ReportMaxDepth, or a row that would start at or below the
                // bottom ruler, ends the drawing even if points remain.
                if (nextsmallCellY >= imgheight - bottomMargin - _borderThickness * 2)
                {
                    break;
                }

                // Min equal to Max means a constant trace, which would make the scale below divide
                // by zero.
                if (testPointLis[index].ArryAData.Min() == testPointLis[index].ArryAData.Max() ||
                    testPointLis[index].IsValid == false)
                {
                    backBufferGraphics.DrawLine(penWave, nextsmallCellX,
                        nextsmallCellY + imgpixelRatioY / 2,
                        nextsmallCellX + imgwidth,
                        nextsmallCellY + imgpixelRatioY / 2);
                }
                else
                {
                    fMin = testPointLis[index].ArryAData.Min();
                    fMax = testPointLis[index].ArryAData.Max();
                    // The 80% fill works like this: a 20 px row pitch with values from −50 to 50
                    // gives 20 / (100 × 1.25) = 0.16 px per unit, so the trace spans 16 px.
                    imgpixelRatioY2 = imgpixelRatioY / ((fMax - fMin) * 10 / 8);
                    DrawImgSingleWave(backBufferGraphics, nextsmallCellX, nextsmallCellY,
                        imgpixelRatioY, imgpixelRatioX, imgpixelRatioY2,
                        testPointLis[index].ArryAData, cCklSection.DatLen, cCklSection.SamplingFrequency,
                        penWave);
                }
                nextsmallCellY += imgpixelRatioY;
            }
            penWave.Dispose();
        }
        /// <summary>
        /// 绘制单个波形
        /// </summary>
        private static void DrawImgSingleWave(Graphics backBufferGraphics, float fL, float fT, float fHeight, float fRatioX, float fRatioY, float[] pdatas, int datalen, float fInterval, Pen _pen)
        {
            //声谱数据
            PointF[] pData = new PointF[datalen];
            // Builds one point per sample and draws them as a single polyline. X is left + i ×
            // fRatioX × fInterval, because the sample index times the sample interval gives time,
            // and time times pixels per time unit gives x. Y is the row middle minus value ×
            // fRatioY, so positive values go up. DrawLines needs at least two points, and pdatas
            // must hold datalen values.
            int count = 0;
            float y0 = fT + fHeight / 2;
            for (int i = 0; i < datalen; i++)
            {
                pData[count].X = fL + i * fRatioX * fInterval;
                pData[count].Y = y0 - pdatas[i] * fRatioY;
                count++;
            }
            if (count < datalen)
            {
                for (int i = count; i < datalen; i++)
                {
                    pData[i].X = pData[count - 1].X;
                    pData[i].Y = pData[count - 1].Y;
                }
            }
            backBufferGraphics.DrawLines(_pen, pData);
            pData = null;
        }
        //计算标尺信息
        public static sRulerInfo calculateRuler(Graphics backBufferGraphics, float fLength,
                                          int nArryCountValue, float fMax, Font font, bool IsXaxis)
        {
            // Same search as calculateLeftYRuler, but the axis decides the target spacing: X steps
            // must be six text widths apart and Y steps 2.5 text heights. The first estimate
            // divides by count + 1, later ones by count. For Y with length 600, count 40 and
            // height 12, the target is 30 px; 600 / 41 ≈ 14.6 is too small, and 15 × 2 = 30 is
            // enough, so num = 2, BigCellUnitValue 10, SmallCellsNum 21 and BigCellsNum 4.
            sRulerInfo sRulerInfo = new sRulerInfo()
            {
                BigCellsNum = 5,
                BigCellUnitValue = 1,
                SmallCellsNum = 10
            };

            //保护
            if (nArryCountValue <= 0 || MyMath.LessThanEqual(fLength, 0))
            {
                return sRulerInfo;
            }

            SizeF numSize = backBufferGraphics.MeasureString(fMax.ToString(), font);
            float fWith = fLength / (nArryCountValue + 1);

            int num = 1;

            if (IsXaxis)
            {
                while (fWith < numSize.Width * 6)
                {
                    ++num;
                    fWith = fLength / nArryCountValue * num;
                }
            }
            else
            {
                while (fWith < numSize.Height * 2.5)
                {
                    ++num;
                    fWith = fLength / nArryCountValue * num;
                }
            }

            sRulerInfo.SmallCellsNum = nArryCountValue / num + 1;
            sRulerInfo.BigCellsNum = sRulerInfo.SmallCellsNum / 5;
            sRulerInfo.BigCellUnitValue = num * 5;

            return sRulerInfo;
        }
        #endregion

        #region 导出分析成果
        /// <summary>
        /// 保存图片到图片路径.
        /// </summary>
        /// <param name="imgPath"> 图片缓存路径.</param>
        /// <param name="width"> 缓存图片宽度（像素）.</param>
        /// <param name="height"> 缓存图片高度（像素，必须是每页高度换算成像素的整数倍）.</param>
        /// <param name="fStartDepth"> 截取开始深度.</param>
        /// <param name="fEndDepth"> 截取结束深度.</param>
        /// <param name="move"> 变异位置（mm）.</param>
        /// <param name="fPerPageDepth"> 每页深度.</param>
        /// <param name="cCklAnalysisParams"> 分析参数.</param>
        /// <param name="cCklLeftLayer"> 地质分层.</param>
        /// <param name="cCklRightLayer"> 右边分层数据.</param>
        public static bool SaveAnalysisImg(string imgPath, float width, float height,
                                          float fStartDepth, float fEndDepth, float move, float fPerPageDepth,
                                          CCklAnalysisParams cCklAnalysisParams, List<CCklLeftLayer> cCklLeftLayer, List<CCklRightLayer> cCklRightLayer,
                                          List<CDataTableInfo> lstSpeedDepthInfos)
        {
            try
            {
                // Creates three fonts and passes them to DrawEmfAnalysisImage. The 11-point font
                // arrives there as fontTableHeader for the header captions, one 8-point font as
                // fontStr for the left-table text, and the other as fontDW for units and the right
                // table.
                bool bResult = true;

                float fRuleHeight = DrawImageTool.calculatePixelHeight(App.CAppFile.CCklFileData.ReportMaxDepth, cCklAnalysisParams.Ruler);
                Font drawFont = new Font("宋体", 11);
                Font fontTableHeader = new Font("宋体", 8);
                Font fontStr = new Font("宋体", 8);
                DrawEmfAnalysisImage(imgPath, fRuleHeight, (int)width, (int)height, fStartDepth, fEndDepth, move, fPerPageDepth,
                                                 cCklAnalysisParams, cCklLeftLayer, cCklRightLayer, lstSpeedDepthInfos,
                                                 drawFont, fontTableHeader, fontStr);

                System.GC.Collect();
                fontTableHeader.Dispose();
                fontStr.Dispose();
                drawFont.Dispose();
                return bResult;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// 创建emf分析成果图
        /// </summary>
        public static bool DrawEmfAnalysisImage(string strPath, float curveHeight, int imageWidth, int imageHeight,
                                       float fStartDepth, float fEndDepth, float move, float fPerPageDepth,
                                       CCklAnalysisParams cCklAnalysisParams, List<CCklLeftLayer> cCklLeftLayer, List<CCklRightLayer> cCklRightLayer,
                                       List<CDataTableInfo> lstSpeedDepthInfos,
                                       Font fontTableHeader, Font fontStr, Font fontDW)
        {
            // Lays out the analysis sheet as 15 equal columns inside 20 px margins: four for the
            // left geology table and up to eleven for the right results table, under a four-row
            // header with 30 px rows. pixelRatioY makes one page of depth, fPerPageDepth, fill the
            // space under the header. When there are no speed rows it returns false before the
            // file is created.
            float leftMargin = 20;
            float rightMargin = 20;
            float topMargin = 20;
            float bottomMargin = 20;
            float fRowHeight = 4;

            Pen penBorder = new Pen(System.Drawing.Color.Black, _borderThickness);
            SolidBrush blackBrush = new SolidBrush(System.Drawing.Color.Black);

            if (lstSpeedDepthInfos.Count() <= 0)
            {
                return false;
            }

            float nRuleHeight = 1;                          //标尺高度
            // For example, a 1540 px wide image gives (1540 − 40) / 15 = 100 px per column and a
            // 400 px left table.
            float fColumnWidth = (imageWidth - rightMargin - leftMargin) / 15;                //宽度等分，设定一个竖格子长度
            float fLeftTableWidth = fColumnWidth * 4;            //左边表格长度
            float fRowHeight2 = 30;                       //第二行开始打印，竖格子高度
            int emfHeight = imageHeight;
            //打印高度根据打印深度增加
            int DepthColumns = (int)(fPerPageDepth / (move / 1000));
            float pixelRatioY = (imageHeight - topMargin - bottomMargin - 4 * fRowHeight2) / (DepthColumns - 1);
            // On the last page the tables are cut short, with their bottom set by the remaining
            // test points of section 0. For example, 12 points give 120 + 26.67 × 11 + 40 ≈ 453
            // px. The metafile frame keeps the full imageHeight.
            if (MyMath.GreaterThanEqual(fEndDepth, App.CAppFile.CCklFileData.ReportMaxDepth))
            {
                List<CCklTestPoint> listCCklTestPoint = App.CAppFile.LstCCklSection[0].TestPointList.Where(p => p.SourDepth <= fEndDepth).ToList();
                listCCklTestPoint = listCCklTestPoint.FindAll(p => p.SourDepth >= fStartDepth && p.SourDepth <= App.CAppFile.CCklFileData.ReportMaxDepth);
                emfHeight = (int)(fRowHeight2 * 4 + pixelRatioY * (listCCklTestPoint.Count() - 1) + topMargin + bottomMargin);
            }


            using (Bitmap emfBmp = new Bitmap(imageWidth, imageHeight))
            {

                using (Graphics backBufferGraphics = Graphics.FromImage(emfBmp))
                {
                    Rectangle refRect = new Rectangle(0, 0, imageWidth, imageHeight);
                    Metafile metafile = new Metafile(strPath, backBufferGraphics.GetHdc(), refRect, MetafileFrameUnit.Pixel);
                    Graphics bitMapGraphics = Graphics.FromImage(metafile);

                    bitMapGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    System.Drawing.Color backColor = System.Drawing.Color.White;
                    bitMapGraphics.Clear(backColor);


                    // The header is drawn with the original topMargin. Argument order maps
                    // nRuleHeight (1) to the helpers' borderThickness, the pen width, and
                    // fRowHeight (4) to their nRuleHeight, the ruler tick size. Afterwards
                    // topMargin moves down four header rows, and both tables receive move / 1000
                    // as the depth per row and emfHeight as their height.
                    drawImgHeader(bitMapGraphics, imageWidth, emfHeight, nRuleHeight,
                                     leftMargin, rightMargin, topMargin, bottomMargin,
                                   fLeftTableWidth, fColumnWidth,
                                     cCklAnalysisParams, cCklRightLayer, lstSpeedDepthInfos,
                                     fRowHeight2, fRowHeight,
                                     fontTableHeader, fontDW);
                    //修改绘图起点，防止表格和表头重叠
                    topMargin += 4 * fRowHeight2;
                    //绘制左边表格
                    drawImgLeftTable(bitMapGraphics, imageWidth, emfHeight, fStartDepth, fEndDepth, move / 1000, pixelRatioY,
                                        nRuleHeight, leftMargin, rightMargin, topMargin, bottomMargin,
                                   fLeftTableWidth, fColumnWidth,
                                        cCklLeftLayer, fontStr);
                    //绘制右边表格
                    drawImgRightTable(bitMapGraphics, imageWidth, emfHeight, fStartDepth, fEndDepth, move / 1000, pixelRatioY, fPerPageDepth,
                                        nRuleHeight, leftMargin, rightMargin, topMargin, bottomMargin,
                                   fLeftTableWidth, fColumnWidth,
                                      cCklAnalysisParams, cCklRightLayer, lstSpeedDepthInfos,
                                     fRowHeight2, fRowHeight, fontDW);
                    bitMapGraphics.Save();
                    bitMapGraphics.Flush();
                    bitMapGraphics.Dispose();
                    metafile.Dispose();

                }
                emfBmp.Dispose();

            }
            return true;
        }

        /// <summary>
        /// 获取分析成果图写内存文件
        /// </summary>
        private static WriteableBitmap DrawAnalysisImage(float curveHeight, int imageWidth, int imageHeight,
                                        float fStartDepth, float fEndDepth, float move, float fPerPageDepth,
                                        CCklAnalysisParams cCklAnalysisParams, List<CCklLeftLayer> cCklLeftLayer, List<CCklRightLayer> cCklRightLayer,
                                        List<CDataTableInfo> lstSpeedDepthInfos,
                                        Font fontTableHeader, Font fontStr, Font fontDW)
        {
            // Same layout as DrawEmfAnalysisImage, drawn into a 96 dpi WriteableBitmap instead of
            // a file. With no speed rows, the bitmap is returned as created and is never locked.
            float leftMargin = 20;
            float rightMargin = 20;
            float topMargin = 20;
            float bottomMargin = 20;
            float fRowHeight = 4;

            Pen penBorder = new Pen(System.Drawing.Color.Black, _borderThickness);
            SolidBrush blackBrush = new SolidBrush(System.Drawing.Color.Black);
            GC.Collect();

            WriteableBitmap bitmap = DrawImageTool.CreateWriteableBitmap(imageWidth, imageHeight, 96, 96);
            // 无波速数据，直接返回
            if (lstSpeedDepthInfos.Count() <= 0)
            {
                return bitmap;
            }
            // Locked before the GDI+ wrapper is built over the back buffer; AddDirtyRect and
            // Unlock close it after drawing.
            bitmap.Lock();
            float nRuleHeight = 1;                          //标尺高度
            float fColumnWidth = (imageWidth - rightMargin - leftMargin) / 15;                //宽度等分，设定一个竖格子长度
            float fLeftTableWidth = fColumnWidth * 4;            //左边表格长度
            float fRowHeight2 = 30;                       //第二行开始打印，竖格子高度
            int emfHeight = imageHeight;
            //打印高度根据打印深度增加
            int DepthColumns = (int)(fPerPageDepth / (move / 1000));
            float pixelRatioY = (imageHeight - topMargin - bottomMargin - 4 * fRowHeight2) / (DepthColumns - 1);
            if (MyMath.GreaterThanEqual(fEndDepth, App.CAppFile.CCklFileData.ReportMaxDepth))
            {
                List<CCklTestPoint> listCCklTestPoint = App.CAppFile.LstCCklSection[0].TestPointList.Where(p => p.SourDepth <= fEndDepth).ToList();
                listCCklTestPoint = listCCklTestPoint.FindAll(p => p.SourDepth >= fStartDepth && p.SourDepth <= App.CAppFile.CCklFileData.ReportMaxDepth);
                emfHeight = (int)(fRowHeight2 * 4 + pixelRatioY * (listCCklTestPoint.Count() - 1) + topMargin + bottomMargin);
            }


            using (Bitmap bitmap2 = new Bitmap(imageWidth, imageHeight, bitmap.BackBufferStride,
                                                PixelFormat.Format24bppRgb, bitmap.BackBuffer))
            {
                using (Graphics backBufferGraphics = Graphics.FromImage(bitmap2))
                {
                    backBufferGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    System.Drawing.Color backColor = System.Drawing.Color.White;
                    backBufferGraphics.Clear(backColor);

                    drawImgHeader(backBufferGraphics, imageWidth, emfHeight, nRuleHeight,
                                     leftMargin, rightMargin, topMargin, bottomMargin,
                                   fLeftTableWidth, fColumnWidth,
                                     cCklAnalysisParams, cCklRightLayer, lstSpeedDepthInfos,
                                     fRowHeight2, fRowHeight,
                                     fontTableHeader, fontDW);
                    //修改绘图起点，防止表格和表头重叠
                    topMargin += 4 * fRowHeight2;
                    //绘制左边表格
                    drawImgLeftTable(backBufferGraphics, imageWidth, emfHeight, fStartDepth, fEndDepth, move / 1000, pixelRatioY,
                                        nRuleHeight, leftMargin, rightMargin, topMargin, bottomMargin,
                                   fLeftTableWidth, fColumnWidth,
                                        cCklLeftLayer, fontStr);
                    //绘制右边表格
                    drawImgRightTable(backBufferGraphics, imageWidth, emfHeight, fStartDepth, fEndDepth, move / 1000, pixelRatioY, fPerPageDepth,
                                        nRuleHeight, leftMargin, rightMargin, topMargin, bottomMargin,
                                   fLeftTableWidth, fColumnWidth,
                                      cCklAnalysisParams, cCklRightLayer, lstSpeedDepthInfos,
                                     fRowHeight2, fRowHeight, fontDW);
                    backBufferGraphics.Flush();
                    backBufferGraphics.Dispose();
                }
                bitmap2.Dispose();
            }
            bitmap.AddDirtyRect(new Int32Rect(0, 0, imageWidth, imageHeight));
            bitmap.Unlock();
            penBorder.Dispose();
            blackBrush.Dispose();

            return bitmap;
        }
        /// <summary>
        /// 绘制左边表格.
        /// </summary>
        /// <param name="backBufferGraphics"> Graphics对象.</param>
        private static void drawImgLeftTable(Graphics backBufferGraphics, int imageWidth, int imageHeight,
                                       float fStartDepth, float fEndDepth, float move, float fpixelRatioY,
                                       float borderThickness, float leftMargin,
                                       float rightMargin, float topMargin, float bottomMargin,
                                        float fLeftTableWidth, float fColumnWidth,
                                       List<CCklLeftLayer> allLeftLayerLst, Font fontRule)
        {
            // Fills the geology table below the header. For each layer whose bottom lies on this
            // page, the span above its boundary gets the wrapped description in columns 0–1, the
            // layer pattern tiled in column 2 and the bottom depth in column 3, followed by a
            // boundary line across the table. The layer continuing below the page is then drawn
            // from the last boundary to the table bottom.
            SolidBrush blackBrush = new SolidBrush(System.Drawing.Color.Black);
            Pen penBorder = new Pen(System.Drawing.Color.Black, borderThickness);

            //绘制表格左右
            backBufferGraphics.DrawLine(penBorder, leftMargin, topMargin, leftMargin,
                                             imageHeight - bottomMargin);
            backBufferGraphics.DrawLine(penBorder, leftMargin, imageHeight - bottomMargin,
                                         fLeftTableWidth, imageHeight - bottomMargin);

            // Only layers ending within [fStartDepth, fEndDepth) get boundaries on this page. A
            // layer ending exactly at fEndDepth is treated as nextLayer instead.
            List<CCklLeftLayer> cCklLeftLayer = allLeftLayerLst.FindAll(p => p.LayerBottomDepth >= fStartDepth && p.LayerBottomDepth < fEndDepth);
            // The layer that goes on below the page: from the last boundary, or from the top of a
            // page with none.
            CCklLeftLayer nextLayer = allLeftLayerLst.Where(p => p.LayerBottomDepth >= fEndDepth).OrderBy(p => p.LayerBottomDepth).FirstOrDefault();
            float vertical = topMargin;
            if (cCklLeftLayer.Count > 0)
            {
                //绘制图片和文字
                float drawheight = 0;
                float lastheight = 0;
                for (int i = 0; i < cCklLeftLayer.Count; i++)
                {
                    // Boundary y from depth: with a page start of 10, a bottom of 12.5, move 0.25
                    // and 26.67 px per row, the boundary is 10 rows, or 266.7 px, below the table
                    // top. Values past the table bottom are clamped to it on the next line.
                    vertical = MyMath.ConvertFloatTo2((cCklLeftLayer[i].LayerBottomDepth - fStartDepth) / move) * fpixelRatioY + topMargin;
                    vertical = vertical > imageHeight - bottomMargin ? imageHeight - bottomMargin : vertical;
                    // The cell height runs from the previous boundary, less the pen width on each
                    // side, or from the table top for the first layer. It is never more than the
                    // distance to the top.
                    drawheight = vertical - topMargin - borderThickness;
                    if (i > 0)
                    {
                        lastheight = MyMath.ConvertFloatTo2((cCklLeftLayer[i - 1].LayerBottomDepth - fStartDepth) / move) * fpixelRatioY + topMargin;
                        drawheight = vertical - lastheight - 2 * borderThickness;
                    }
                    drawheight = drawheight > vertical - topMargin ? vertical - topMargin : drawheight;
                    //图片存在且存在画笔填充
                    if (!string.IsNullOrEmpty(cCklLeftLayer[i].ImgPath))
                    {
                        // A pattern that is taller than the cell or wider than the column goes
                        // through resizeImage with the column width and its own height before
                        // tiling.
                        Image bitmap = Image.FromFile(cCklLeftLayer[i].ImgPath);

                        //绘图区图片高度大于图片或者表格宽度大于图片需要重新裁剪图片
                        if (drawheight < bitmap.Height || fColumnWidth < bitmap.Width)
                        {
                            bitmap = DrawImageTool.resizeImage(bitmap, new System.Windows.Size() { Width = fColumnWidth, Height = bitmap.Height });
                        }
                        // TextureBrush repeats the image across the cell rectangle in column 2.
                        TextureBrush texture = new TextureBrush(bitmap);
                        backBufferGraphics.FillRectangle(texture, leftMargin + 2 * fColumnWidth + borderThickness,
                                                    vertical - drawheight, (int)(fColumnWidth - 2 * borderThickness), (int)drawheight);
                        bitmap.Dispose();
                    }


                    // The description wraps within two columns less 10 px of padding, starting at
                    // the top of the cell.
                    drawString(2 * fColumnWidth - 2 * borderThickness - 10, drawheight, cCklLeftLayer[i].GeotechnicalProperties,
                                     leftMargin + 10, vertical - drawheight,
                             backBufferGraphics, blackBrush, fontRule);

                    // The depth text sits 20 px above the boundary, inside column 3.
                    backBufferGraphics.DrawString(cCklLeftLayer[i].LayerBottomDepth.ToString("F2"),
                                               fontRule, blackBrush,
                                             leftMargin + 3 * fColumnWidth + 2 * borderThickness + 5, vertical - 20);//此处采用height调整竖向位置


                    // The boundary line spans the full width of the left table.
                    backBufferGraphics.DrawLine(penBorder, leftMargin, vertical, fLeftTableWidth + leftMargin, vertical);
                }
            }

            // Only pages above the report depth get a continuing layer. Its pattern always goes
            // through resizeImage and fills from the last boundary down to the table bottom.
            if (fEndDepth < App.CAppFile.CCklFileData.ReportMaxDepth && nextLayer != null)
            {
                if (!string.IsNullOrEmpty(nextLayer.ImgPath))
                {
                    Image bitmap2 = Image.FromFile(nextLayer.ImgPath);
                    bitmap2 = DrawImageTool.resizeImage(bitmap2, new System.Windows.Size() { Width = fColumnWidth, Height = bitmap2.Height });
                    TextureBrush texture = new TextureBrush(bitmap2);
                    backBufferGraphics.FillRectangle(texture, leftMargin + 2 * fColumnWidth + borderThickness,
                                                vertical, (int)(fColumnWidth - 2 * borderThickness), (int)(imageHeight - bottomMargin - vertical));
                    texture.Dispose();
                    bitmap2.Dispose();
                }
                drawString(2 * fColumnWidth - 2 * borderThickness - 10, (int)(imageHeight - bottomMargin - vertical), nextLayer.GeotechnicalProperties,
                                 leftMargin + 10, vertical,
                         backBufferGraphics, blackBrush, fontRule);
            }

            blackBrush.Dispose();
            penBorder.Dispose();
        }

        /// <summary>
        /// 绘制右边表格.
        /// </summary>
        /// <param name="backBufferGraphics"> Graphics对象.</param>
        private static void drawImgRightTable(Graphics backBufferGraphics, int imageWidth, int imageHeight, float fStartDepth, float fEndDepth, float move, float fpixelRatioY, float fPerPageDepth,
                                    float borderThickness, float leftMargin,
                                   float rightMargin, float topMargin, float bottomMargin,
                                    float fLeftTableWidth, float fColumnWidth,
                                  CCklAnalysisParams cCklAnalysisParams, List<CCklRightLayer> cCklRightLayer, List<CDataTableInfo> lstSpeedDepthInfos,
                                 float fRowHeight, float nRuleHeight, Font fontRule)
        {
            // Fills the results table to the right of the geology table: column 0 holds the depth
            // ruler, columns 1–4 the Vp-H curve, column 5 boundary depths and column 6 average
            // speeds, followed by optional columns. Style1 adds one column per set Tag, plus one
            // more when Tag1 and Tag2 are both set. Style2 instead uses four columns of
            // interpretation text, 11 in all. drawImgHeader draws this table's frame and its lines
            // at columns 1, 5, 6 and 7.
            SolidBrush blackBrush = new SolidBrush(System.Drawing.Color.Black);
            Pen penBorder = new Pen(System.Drawing.Color.Black, borderThickness);
            float nextsmallCellX = fLeftTableWidth + leftMargin;
            int columnsNumber = 7;//预留两列用于绘制波速曲线,
            bool showAnalysisResult = true;

            #region 绘制分析表格
            if (cCklAnalysisParams.Style1 == 1)
            {
                if (cCklAnalysisParams.Tag1 == 1)
                {
                    columnsNumber += 1;
                }
                if (cCklAnalysisParams.Tag2 == 1)
                {
                    columnsNumber += 1;
                }
                if (cCklAnalysisParams.Tag3 == 1)
                {
                    columnsNumber += 1;
                }
                if (cCklAnalysisParams.Tag1 == 1 && App.CAppFile.CklAnalysisParamsData.Tag2 == 1)
                {
                    columnsNumber += 1;
                }
            }
            if (cCklAnalysisParams.Style2 == 1)
            {
                columnsNumber = 11;
                showAnalysisResult = false;
            }
            // Table width in pixels, used as the right end of the boundary lines.
            float fCurveWidth = columnsNumber * fColumnWidth;

            //绘制表格竖线
            float fStartDepthCurve = App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveStart;
            // Horizontal range of the curve, read from display settings; drawImgHeader uses the
            // same pair for the speed ruler above the curve.
            float fEndDepthCurve = App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveEnd;

            //绘制波速曲线,列表长度至少为2
            List<CCklTestPoint> listCCklTestPoint = App.CAppFile.LstCCklSection[0].TestPointList.Where(p => p.SourDepth <= fEndDepth).ToList();
            // Trimmed to the page and to the deepest speed row, as in SaveSpeedCurveBMP. Max
            // throws on an empty speed list, and DrawEmfAnalysisImage returns before this point
            // when the list is empty.
            double end = fEndDepth > lstSpeedDepthInfos.Max(p => p.Depth) ? lstSpeedDepthInfos.Max(p => p.Depth) : fEndDepth;
            listCCklTestPoint = listCCklTestPoint.FindAll(p => p.SourDepth >= fStartDepth && p.SourDepth <= end);
            lstSpeedDepthInfos = lstSpeedDepthInfos.FindAll(p => p.Depth >= fStartDepth && p.Depth <= end);

            // move is multiplied back by 1000 because the caller passed it divided. The curve
            // spans columns 1–4 and shares fpixelRatioY with the layer rows.
            DrawImageTool.DrawVHCurveYaxis(backBufferGraphics, fStartDepth, fEndDepth, move * 1000, imageHeight - topMargin - bottomMargin, nRuleHeight,
               nextsmallCellX+fColumnWidth - 2*nRuleHeight, topMargin, borderThickness, penBorder, fontRule,30, fpixelRatioY); // 绘制深度标尺
            DrawImageTool.DrawVHCurve(backBufferGraphics, 4 * fColumnWidth, move * 1000, imageHeight - topMargin - bottomMargin,
                fStartDepth, fEndDepth, fStartDepthCurve, fEndDepthCurve, nextsmallCellX + fColumnWidth, topMargin, borderThickness,
                lstSpeedDepthInfos, listCCklTestPoint, nRuleHeight,
                penBorder, fpixelRatioY);// 绘制波速曲线                      
            if (showAnalysisResult)
            {
                // Draws the column lines from 8 upward; the lines of columns 1, 5, 6 and 7 and the
                // right edge come from drawImgHeader.
                for (int i = 8; i < columnsNumber; i += 1)
                {
                    backBufferGraphics.DrawLine(penBorder, nextsmallCellX + i * fColumnWidth, topMargin,
                                                    nextsmallCellX + i * fColumnWidth, imageHeight - bottomMargin);
                }
            }

            //绘制地层信息
            if (cCklRightLayer.Count > 0)
            {
                // With no boundary on the page, the layer going on below it starts at the top.
                float vertical = topMargin;
                float lastheight = 0;
                float drawheight = 0;
                //获取当前页数据
                List<CCklRightLayer> currentPageLayer = cCklRightLayer.FindAll(p => p.Depth >= fStartDepth && p.Depth < fEndDepth).OrderBy(p => p.Depth).ToList();
                //绘制当前页数据
                for (int i = 0; i < currentPageLayer.Count; i++)
                {
                    // Same depth-to-y mapping as in the left table, but without rounding the row
                    // count; the next line clamps it to the table bottom.
                    vertical = (float)((currentPageLayer[i].Depth - fStartDepth) / move * fpixelRatioY + topMargin);//vertical为当前绘制点y轴坐标位置

                    //刷新当前页绘制的y轴起点
                    vertical = vertical > imageHeight - bottomMargin ? imageHeight - bottomMargin : vertical;
                    drawheight = vertical - topMargin - borderThickness;
                    if (i > 0)
                    {
                        lastheight = (float)((currentPageLayer[i - 1].Depth - fStartDepth) / move * fpixelRatioY + topMargin);
                        drawheight = vertical - lastheight - 2 * borderThickness;
                    }

                    // At each boundary, the depth goes in column 5 and the layer's average speed
                    // in column 6, both 20 px above a line that runs from column 5 to the right
                    // edge.
                    backBufferGraphics.DrawString(currentPageLayer[i].Depth.ToString("F2"),
                                                     fontRule, blackBrush,
                                                     nextsmallCellX + 5 * fColumnWidth + 10,
                                                     vertical - 20);//此处采用height调整竖向位置
                    //横线
                    backBufferGraphics.DrawLine(penBorder, nextsmallCellX + 5 * fColumnWidth, vertical,
                                                  nextsmallCellX + fCurveWidth, vertical);
                    backBufferGraphics.DrawString(currentPageLayer[i].AverageSpeed.ToString(),
                                                      fontRule, blackBrush,
                                                      nextsmallCellX + 6 * fColumnWidth + 10,
                                                      vertical - 20);//此处采用height调整竖向位置

                    // Seven columns means no optional data, so nothing more is written for this
                    // boundary.
                    if (columnsNumber != 7)
                    {
                        if (!showAnalysisResult)
                        {
                            // Under Style2, the interpretation text wraps across columns 7–10 in
                            // the span above this boundary.
                            drawString(4 * fColumnWidth - 2 * borderThickness - 10, drawheight, currentPageLayer[i].AcousticInterpretation,
                                                                       nextsmallCellX + 7 * fColumnWidth + 10, vertical - drawheight,
                                                               backBufferGraphics, blackBrush, fontRule);
                        }
                        else
                        {
                            // Value columns are filled in the order Tag2, Tag1, both, Tag3, which
                            // is also the order drawImgHeader labels them in; each one moves
                            // nByColumns on by one.
                            int nByColumns = 7;
                            if (cCklAnalysisParams.Tag2 == 1)
                            {
                                backBufferGraphics.DrawString(currentPageLayer[i].ConvertedCapacity.ToString("F1"), fontRule, blackBrush,
                                                             nextsmallCellX + nByColumns * fColumnWidth + 10,
                                                             vertical - 20);
                                nByColumns += 1;
                            }
                            if (cCklAnalysisParams.Tag1 == 1)
                            {
                                backBufferGraphics.DrawString(currentPageLayer[i].PoissonRatio.ToString("F2"), fontRule, blackBrush,
                                                             nextsmallCellX + nByColumns * fColumnWidth + 10,
                                                             vertical - 20);
                                nByColumns += 1;
                            }
                            if (cCklAnalysisParams.Tag1 == 1 && cCklAnalysisParams.Tag2 == 1)
                            {
                                backBufferGraphics.DrawString(currentPageLayer[i].DynamicElasticModulus.ToString("F1"), fontRule, blackBrush,
                                                             nextsmallCellX + nByColumns * fColumnWidth + 10,
                                                             vertical - 20);
                                nByColumns += 1;
                            }
                            if (cCklAnalysisParams.Tag3 == 1)
                            {
                                backBufferGraphics.DrawString(currentPageLayer[i].IntegrityIndex.ToString("F2"), fontRule, blackBrush,
                                                             nextsmallCellX + nByColumns * fColumnWidth + 10,
                                                             vertical - 20);
                            }

                        }
                    }
                }

                //绘制孔底: the layer that goes on below the page
                CCklRightLayer nextLayer = cCklRightLayer.Where(p => p.Depth >= fEndDepth).OrderBy(p => p.Depth).FirstOrDefault();
                // The interpretation of the layer continuing below the page fills from the last
                // boundary to the table bottom. Pages that reach the report depth skip it.
                if (fEndDepth < App.CAppFile.CCklFileData.ReportMaxDepth && nextLayer != null)
                {
                    drawString(4 * fColumnWidth - 2 * borderThickness - 10, (int)(imageHeight - bottomMargin - vertical),
                                     nextLayer.AcousticInterpretation,
                                                                  nextsmallCellX + 7 * fColumnWidth + 10, vertical,
                                                          backBufferGraphics, blackBrush, fontRule);
                }
            }
            #endregion

            blackBrush.Dispose();
            penBorder.Dispose();
        }

        /// <summary>
        /// 绘制表头.
        /// </summary>
        /// <param name="backBufferGraphics"> Graphics对象.</param>
        private static void drawImgHeader(Graphics backBufferGraphics, int imageWidth, int imageHeight, float borderThickness,
                                        float leftMargin, float rightMargin, float topMargin, float bottomMargin,
                                        float fLeftTableWidth, float fColumnWidth,
                                        CCklAnalysisParams cCklAnalysisParams, List<CCklRightLayer> cCklRightLayer, List<CDataTableInfo> lstSpeedDepthInfos,
                                        float fRowHeight2, float nRuleHeight,
                                        Font fontRule, Font fontDW)
        {
            // Draws both table headers: titles in the 30 px top row, column captions in rows 2–4,
            // the frames and fixed column lines of both tables down to imageHeight − bottomMargin,
            // and the speed ruler above the curve columns. Optional captions follow the Tag flags.
            SolidBrush blackBrush = new SolidBrush(System.Drawing.Color.Black);
            Pen penBorder = new Pen(System.Drawing.Color.Black, borderThickness);

            //绘制表格左
            backBufferGraphics.DrawLine(penBorder, leftMargin, topMargin, leftMargin, imageHeight - bottomMargin);
            backBufferGraphics.DrawLine(penBorder, leftMargin, topMargin, fLeftTableWidth + leftMargin, topMargin);
            backBufferGraphics.DrawLine(penBorder, leftMargin, imageHeight - bottomMargin,
                                        fLeftTableWidth + leftMargin, imageHeight - bottomMargin);
            backBufferGraphics.DrawLine(penBorder, leftMargin, topMargin + fRowHeight2,
                                        fLeftTableWidth + leftMargin, topMargin + fRowHeight2);
            backBufferGraphics.DrawLine(penBorder, leftMargin, topMargin + 4 * fRowHeight2,
                                                     fLeftTableWidth + leftMargin, topMargin + 4 * fRowHeight2);
            backBufferGraphics.DrawLine(penBorder, leftMargin + 2 * fColumnWidth, topMargin + fRowHeight2,
                                                     leftMargin + 2 * fColumnWidth, imageHeight - bottomMargin);
            backBufferGraphics.DrawLine(penBorder, leftMargin + 3 * fColumnWidth, topMargin + fRowHeight2,
                                                     leftMargin + 3 * fColumnWidth, imageHeight - bottomMargin);
            backBufferGraphics.DrawString("钻探资料", fontRule, blackBrush,
                                                 leftMargin + fColumnWidth,                   // X-coordinate
                                                 topMargin + 5);      //标题与两条线上下居中间距
            // Captions are placed at thirds of a column: 2/3 for the description columns, 7/3
            // inside column 2, and 9/3 at column 3's left line.
            backBufferGraphics.DrawString("岩", fontRule, blackBrush,
                                                 leftMargin + fColumnWidth*2/3,                   // X-coordinate
                                                 topMargin + fRowHeight2 + 10);
            backBufferGraphics.DrawString("性", fontRule, blackBrush,
                                                leftMargin + fColumnWidth*2/3,                   // X-coordinate
                                                topMargin + fRowHeight2 + 40);
            backBufferGraphics.DrawString("柱", fontRule, blackBrush,
                                                 leftMargin + fColumnWidth *7/3,                   // X-coordinate
                                                 topMargin + fRowHeight2 + 10);
            backBufferGraphics.DrawString("状", fontRule, blackBrush,
                                                 leftMargin + fColumnWidth* 7 / 3,                   // X-coordinate
                                                 topMargin + fRowHeight2 + 40);
            backBufferGraphics.DrawString("图", fontRule, blackBrush,
                                                 leftMargin + fColumnWidth * 7 / 3,                   // X-coordinate
                                                 topMargin + fRowHeight2 + 70);
            backBufferGraphics.DrawString("层底", fontRule, blackBrush,
                                                 leftMargin + fColumnWidth *9/3, topMargin + fRowHeight2 + 10);
            backBufferGraphics.DrawString("深度", fontRule, blackBrush,
                                                 leftMargin + fColumnWidth *9/3, topMargin + fRowHeight2 + 40);
            backBufferGraphics.DrawString("（m）", fontRule, blackBrush,
                                                 leftMargin + fColumnWidth * 9 / 3, topMargin + fRowHeight2 + 70);

            //绘制表格右
            float nextsmallCellX = fLeftTableWidth + leftMargin;
            // For example, Style1 with Tag1 and Tag2 set and Tag3 clear gives 7 + 1 + 1 + 1 = 10
            // columns. Style2 overrides this to 11 and switches to interpretation text.
            int nColumns = 7;
            bool showAnalysisResult = true;
            if (cCklAnalysisParams.Style1 == 1)
            {
                if (cCklAnalysisParams.Tag1 == 1)
                {
                    nColumns += 1;
                }
                if (cCklAnalysisParams.Tag2 == 1)
                {
                    nColumns += 1;
                }
                if (cCklAnalysisParams.Tag3 == 1)
                {
                    nColumns += 1;
                }
                if (cCklAnalysisParams.Tag1 == 1 && cCklAnalysisParams.Tag2 == 1)
                {
                    nColumns += 1;
                }
            }

            if (cCklAnalysisParams.Style2 == 1)
            {
                nColumns = 11;
                showAnalysisResult = false;
            }

            float fCurveWidth = nColumns * fColumnWidth;
            backBufferGraphics.DrawLine(penBorder, nextsmallCellX, topMargin, nextsmallCellX,
                                                    imageHeight - bottomMargin);
            backBufferGraphics.DrawLine(penBorder, nextsmallCellX, topMargin, nextsmallCellX + fCurveWidth,
                                                    topMargin);
            backBufferGraphics.DrawLine(penBorder, nextsmallCellX, imageHeight - bottomMargin,
                                                     nextsmallCellX + fCurveWidth, imageHeight - bottomMargin);

            backBufferGraphics.DrawLine(penBorder, nextsmallCellX + fCurveWidth, topMargin, nextsmallCellX + fCurveWidth,
                                                   imageHeight - bottomMargin);
            backBufferGraphics.DrawLine(penBorder, nextsmallCellX, topMargin + fRowHeight2, nextsmallCellX + fCurveWidth, topMargin + fRowHeight2);
            backBufferGraphics.DrawLine(penBorder, nextsmallCellX, topMargin + 4 * fRowHeight2, nextsmallCellX + fCurveWidth,
                                            topMargin + 4 * fRowHeight2);
            backBufferGraphics.DrawLine(penBorder, nextsmallCellX + fColumnWidth, topMargin + fRowHeight2,
                                                    nextsmallCellX + fColumnWidth, imageHeight - bottomMargin);
            backBufferGraphics.DrawLine(penBorder, nextsmallCellX + 5 * fColumnWidth, topMargin + fRowHeight2,
                                                          nextsmallCellX + 5 * fColumnWidth, imageHeight - bottomMargin);
            backBufferGraphics.DrawLine(penBorder, nextsmallCellX + 6 * fColumnWidth, topMargin + fRowHeight2,
                                                          nextsmallCellX + 6 * fColumnWidth, imageHeight - bottomMargin);
            backBufferGraphics.DrawLine(penBorder, nextsmallCellX + 7 * fColumnWidth, topMargin + fRowHeight2,
                                                          nextsmallCellX + 7 * fColumnWidth, imageHeight - bottomMargin);
            // Splits the curve columns below the first caption row, leaving rows 3–4 beneath for
            // the speed ruler.
            backBufferGraphics.DrawLine(penBorder, nextsmallCellX + fColumnWidth, topMargin + 2 * fRowHeight2,
                                                    nextsmallCellX + 5 * fColumnWidth, topMargin + 2 * fRowHeight2);

            backBufferGraphics.DrawString("声波测试成果", fontRule, blackBrush,
                                                 nextsmallCellX + fCurveWidth / 2 - 50,
                                                 topMargin + 5);      //标题与两条线上下居中间距
            backBufferGraphics.DrawString("标尺", fontRule, blackBrush,
                                                nextsmallCellX + borderThickness,                   // X-coordinate
                                                topMargin + fRowHeight2 + 10);
            backBufferGraphics.DrawString("(m)", fontDW, blackBrush,                  // 字体距离左边2个边距
                                               nextsmallCellX + borderThickness,                   // X-coordinate
                                               topMargin + fRowHeight2 + 40);
            // The scale text comes from App.CAppFile's analysis parameters, not from the
            // cCklAnalysisParams argument.
            backBufferGraphics.DrawString("1:" + App.CAppFile.CklAnalysisParamsData.Ruler, fontDW, blackBrush,            // 字体距离左边2个边距
                                              nextsmallCellX + borderThickness,                   // X-coordinate
                                              topMargin + fRowHeight2 + 70);
            backBufferGraphics.DrawString("Vp-H曲线", fontRule, blackBrush,
                                                nextsmallCellX + fColumnWidth * 3 / 2,                   // X-coordinate
                                                topMargin + fRowHeight2 + 10);
            backBufferGraphics.DrawString("深", fontRule, blackBrush,
                                                nextsmallCellX + fColumnWidth * 16 / 3,                   // X-coordinate
                                                topMargin + fRowHeight2 + 10);
            backBufferGraphics.DrawString("度", fontRule, blackBrush,
                                                nextsmallCellX + fColumnWidth * 16 / 3,                   // X-coordinate
                                                topMargin + fRowHeight2 + 40);
            backBufferGraphics.DrawString("m", fontDW, blackBrush,                  // 字体距离左边2个边距
                                               nextsmallCellX + fColumnWidth * 16 / 3,
                                               topMargin + fRowHeight2 + 70);
            backBufferGraphics.DrawString("平均", fontRule, blackBrush,
                                                nextsmallCellX + fColumnWidth * 18 / 3,                   // X-coordinate
                                                topMargin + fRowHeight2 + 10);
            backBufferGraphics.DrawString("波速", fontRule, blackBrush,
                                                nextsmallCellX + fColumnWidth * 18 / 3,                   // X-coordinate
                                                topMargin + fRowHeight2 + 40);
            backBufferGraphics.DrawString("m/s", fontDW, blackBrush,
                                               nextsmallCellX + fColumnWidth * 18 / 3 + 5,                  // X-coordinate 美观
                                               topMargin + fRowHeight2 + 70);

            //绘制波速标尺
            float fStartDepthCurve = App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveStart;
            float fEndDepthCurve = App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveEnd;
            // Pixels per unit over the four curve columns: 400 px for a range of 1–5 gives 100.
            float pixelRatioX = fColumnWidth * 4 / (fEndDepthCurve - fStartDepthCurve);

            // The ruler baseline sits three header rows plus four ruler heights below the top
            // margin; the ruler height is 4 here, as passed by the callers.
            DrawImageTool.DrawTopSpeedRuler(backBufferGraphics, nextsmallCellX + fColumnWidth, topMargin + 3 * fRowHeight2 + 4 * nRuleHeight, 40, fColumnWidth * 4, false, (int)nRuleHeight,
                             pixelRatioX, fStartDepthCurve, fEndDepthCurve, fontDW); // 绘制顶部波速标尺
            // With only the seven fixed columns there are no optional captions.
            if (nColumns == 7)
            {
                return;
            }
            if (!showAnalysisResult)
            {
                // The Style2 title is placed at 26 / 3.5 ≈ 7.4 columns, over the interpretation
                // columns.
                backBufferGraphics.DrawString("声波解释", fontRule, blackBrush,
                                                            (float)(nextsmallCellX + fColumnWidth * 26 / 3.5),
                                                            topMargin + 1.5f * fRowHeight2 + 10);
            }
            else
            {
                for (int i = 8; i < nColumns; i += 1)
                {
                    backBufferGraphics.DrawLine(penBorder, nextsmallCellX + i * fColumnWidth, topMargin + fRowHeight2,
                                                    nextsmallCellX + i * fColumnWidth, imageHeight - bottomMargin);
                }

                // Caption x is counted in thirds of a column. 18 is column 6, where the
                // average-speed caption sits, and each enabled column adds 3, so the first
                // optional caption lands at column 7 and the next at column 8.
                int nTemporary = 18;
                if (cCklAnalysisParams.Tag2 == 1)
                {
                    nTemporary += 3;

                    backBufferGraphics.DrawString("换算", fontRule, blackBrush,
                                                          (float)(nextsmallCellX + fColumnWidth * nTemporary / 3),
                                                          topMargin + fRowHeight2 + 10);
                    backBufferGraphics.DrawString("容量", fontRule, blackBrush,
                                                            (float)(nextsmallCellX + fColumnWidth * nTemporary / 3),
                                                           topMargin + fRowHeight2 + 40);
                    backBufferGraphics.DrawString("kg/m^3", fontDW, blackBrush,
                                               (float)(nextsmallCellX + fColumnWidth * nTemporary / 3),
                                               topMargin + fRowHeight2 + 70);
                }
                if (cCklAnalysisParams.Tag1 == 1)
                {
                    nTemporary += 3;


                    backBufferGraphics.DrawString("动泊", fontRule, blackBrush,
                                                               (float)(nextsmallCellX + fColumnWidth * nTemporary / 3),
                                                              topMargin + fRowHeight2 + 10);
                    backBufferGraphics.DrawString("松比", fontRule, blackBrush,
                                                             (float)(nextsmallCellX + fColumnWidth * nTemporary / 3),
                                                            topMargin + fRowHeight2 + 40);
                    backBufferGraphics.DrawString("μd", fontDW, blackBrush,
                                               (float)(nextsmallCellX + fColumnWidth * nTemporary / 3) + 7,
                                               topMargin + fRowHeight2 + 70);
                }
                if (cCklAnalysisParams.Tag1 == 1 && cCklAnalysisParams.Tag2 == 1)
                {
                    nTemporary += 3;
                    backBufferGraphics.DrawString("动弹", fontRule, blackBrush,
                                                                (float)(nextsmallCellX + fColumnWidth * nTemporary / 3),
                                                               topMargin + fRowHeight2 + 10);

                    backBufferGraphics.DrawString("模Ed", fontRule, blackBrush,
                                                                (float)(nextsmallCellX + fColumnWidth * nTemporary / 3),
                                                               topMargin + fRowHeight2 + 40);
                    backBufferGraphics.DrawString("Gpa", fontDW, blackBrush,
                                               (float)(nextsmallCellX + fColumnWidth * nTemporary / 3) + 5,
                                               topMargin + fRowHeight2 + 70);
                }
                if (cCklAnalysisParams.Tag3 == 1)
                {
                    nTemporary += 3;
                    backBufferGraphics.DrawString("完整", fontRule, blackBrush,
                                                                (float)(nextsmallCellX + fColumnWidth * nTemporary / 3),
                                                               topMargin + fRowHeight2 + 5);

                    backBufferGraphics.DrawString("性指", fontRule, blackBrush,
                                                                (float)(nextsmallCellX + fColumnWidth * nTemporary / 3),
                                                               topMargin + fRowHeight2 + 25);
                    backBufferGraphics.DrawString("数", fontRule, blackBrush,
                                                                (float)(nextsmallCellX + fColumnWidth * nTemporary / 3),
                                                               topMargin + fRowHeight2 + 45);
                    backBufferGraphics.DrawString("Kv", fontDW, blackBrush,
                                               (float)(nextsmallCellX + fColumnWidth * nTemporary / 3) + 7,
                                               topMargin + fRowHeight2 + 70);
                }
            }

            blackBrush.Dispose();
            penBorder.Dispose();
        }

        /// <summary>
        ///  自动换行绘制字符串 宽度必须为浮点型，整数型自动换行失常
        /// </summary>
        /// <param name="width">字符串宽度，绘制区域宽度</param>
        /// <param name="height">绘制区域高度</param>
        /// <param name="content">将要绘制的字符串</param>
        /// <param name="fStartX">x</param>
        /// <param name="fStartY">y</param>
        /// <param name="backBufferGraphics">绘图窗口</param>
        /// <param name="brush">画刷</param>
        /// <param name="fontRule">字体格式</param>
        public static void drawString(float width, float height, string content,
                                      float fStartX, float fStartY,
                                      Graphics backBufferGraphics, SolidBrush brush, Font fontRule)
        {
            // Returns without drawing for empty text or a box with no positive width or height.
            if (string.IsNullOrEmpty(content) || MyMath.LessThanEqual(width, 0) || MyMath.LessThanEqual(height, 0))
            {
                return;
            }
            // The line estimate counts each character as half of its byte length in
            // Encoding.Default, so a two-byte code page gives one unit per character.
            int currentStrLength = System.Text.Encoding.Default.GetBytes(content).Length;
            // Characters per line: the width divided by size × 96 / 71 px. An 8-point font gives
            // about 10.8 px, so a 150 px box holds 13 characters.
            int areableCount = (int)(width / (fontRule.Size * 96 / 71));
            int loopCount = 1;
            // The line count is rounded up: 30 units at 13 per line give 3 lines, while 26 units
            // give exactly 2.
            if ((currentStrLength / 2.0f) % areableCount == 0)
            {
                loopCount = currentStrLength / 2 / areableCount;
            }
            else
            {
                loopCount = currentStrLength / 2 / areableCount + 1;
            }
            //所需高度大于绘制区域高度时减少行数
            if (loopCount > 1)
            {
                // Each line takes FFONTSIZE × 1.7 = 20.4 px, and lines are dropped until they fit,
                // so a 50 px box keeps 2 of 3. Only multi-line text is checked, and a box under
                // 20.4 px can end up with no lines at all.
                double drawHeight = loopCount * FFONTSIZE * 1.7;
                while (drawHeight > height) //字符串所需求的高度大于绘制区域高度
                {
                    loopCount--;
                    drawHeight = loopCount * FFONTSIZE * 1.7;
                }
            }
            int substrStart = 0;
            for (int i = 0; i < loopCount; i++)
            {
                //最后一个循环次数宽度减少
                if (substrStart + areableCount >= content.Length)
                {
                    // Substring counts characters, so the last line takes only what remains, and
                    // any lines after the text runs out are empty.
                    areableCount = content.Length - substrStart;
                }
                backBufferGraphics.DrawString(content.Substring(substrStart, areableCount),
                                              fontRule, brush,
                                              fStartX, fStartY);
                // The next line starts 20.4 px lower, matching the height estimate above.
                fStartY += (float)(FFONTSIZE * 1.7);
                substrStart += areableCount;
            }
        }
        #endregion
    }
}
