/*
 * Draws the header band of the analysis table on top of the base grid. reDraw stores the analysis
 * settings and the speed range, then sets IsReDraw, which the base class turns into a queued
 * refresh; prepareDraw fixes the top margin before the base sizes the bitmap. drawTable writes the
 * left and right column captions and a speed ruler across right columns 1 to 4. When the right
 * table has more than seven columns, it also adds captions and separators for the extra columns.
 * Caption x positions are given in thirds of a column, and caption lines sit 10, 40 and 70 px into
 * the caption band.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing.Drawing2D; //图形呈现
using System.Drawing.Imaging; //图像格式
using TELLEVIK.Views.Curve;
using TELLEVIK.Models.FileFormat.Analysis;
using TELLEVIK.Tools;

namespace TELLEVIK.Views.Controls
{
    /// <summary>
    /// 表格表头
    /// </summary>
    public class AutoTableHeader : AutoTableBase
    {
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
     }

        protected override void OnRender(DrawingContext drawingContext)
        {
            
            base.OnRender(drawingContext);
        }

        protected override void RefreshStaff()
        {
            base.RefreshStaff();
        }


        /// <summary>
        /// The header keeps 10 px above the table; the base size is computed with it.
        /// </summary>
        protected override void prepareDraw()
        {
            _fTopMargin = 10;
            base.prepareDraw();
        }

        /// <summary>
        /// 由窗体Slider事件触发重绘
        /// </summary>
        /// <param name="startSpeed"></param>
        /// <param name="endSpeed"></param>
        /// <param name="cCklAnalysisParams"></param>
        public void reDraw(float startSpeed, float endSpeed, CCklAnalysisParams cCklAnalysisParams)
        {
            // The Style and Tag values of these settings are read again on each refresh by
            // calColumnWidth and drawTable.
            m_cCklAnalysisParams = cCklAnalysisParams;
            m_fSpeedStart = startSpeed;
            m_fSpeedEnd = endSpeed;
            // Only the property change triggers drawing. WPF raises no change when IsReDraw is
            // already true, so a new redraw depends on RefreshStaff having reset it.
            IsReDraw = true;
        }

        /// <summary>
        /// 绘制顶部及左侧
        /// </summary>
        /// <param name="backBufferGraphics"></param>
        protected override void drawTable(System.Drawing.Graphics backBufferGraphics)
        {
            base.drawTable(backBufferGraphics);
            System.Drawing.SolidBrush blackBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            System.Drawing.Pen blackPen = new System.Drawing.Pen(System.Drawing.Color.Black, _borderThickness);//黑色画笔wen 
            System.Drawing.Font font = new System.Drawing.Font(SFONTFAMILY, FFONTSIZE);
            //左侧合并文字~~
            backBufferGraphics.DrawString("钻探资料", font, blackBrush, _fLeftMargin + _fColumnWidth * 2, _fTopMargin + 10);
            // Offsets in thirds of a column: 2/3 places this vertical caption in the double-width
            // first cell, 7/3 falls a third into column 2 and 10/3 a third into column 3.
            backBufferGraphics.DrawString("岩", font, blackBrush, _fLeftMargin + _fColumnWidth * 2f / 3, _fTopMargin + _fRowHeight + 10);
            backBufferGraphics.DrawString("性", font, blackBrush, _fLeftMargin + _fColumnWidth * 2f / 3, _fTopMargin + _fRowHeight + 40);
            backBufferGraphics.DrawString("柱", font, blackBrush, _fLeftMargin + _fColumnWidth * 7f / 3, _fTopMargin + _fRowHeight + 10);
            backBufferGraphics.DrawString("状", font, blackBrush, _fLeftMargin + _fColumnWidth * 7f / 3, _fTopMargin + _fRowHeight + 40);
            backBufferGraphics.DrawString("图", font, blackBrush, _fLeftMargin + _fColumnWidth * 7f / 3, _fTopMargin + _fRowHeight + 70);
            backBufferGraphics.DrawString("层   底", font, blackBrush, _fLeftMargin + _fColumnWidth * 10f / 3, _fTopMargin + _fRowHeight + 10);
            backBufferGraphics.DrawString("深   度", font, blackBrush, _fLeftMargin + _fColumnWidth * 10f / 3, _fTopMargin + _fRowHeight + 40);
            backBufferGraphics.DrawString("（m）", font, blackBrush, _fLeftMargin + _fColumnWidth * 10f / 3, _fTopMargin + _fRowHeight + 70);

            //右侧合并文字~~
            float fLeftBorder = _fleftTableWidth;
            // Style2 selects one merged caption for the extra columns instead of one caption per
            // computed value.
            bool IsStartWith0 = true; //从0开始
            if (m_cCklAnalysisParams.Style2 == 1)
            {
                IsStartWith0 = false;
            }
           //右侧表头分割线
            _frightTableWidth = _nRightColumnCount * _fColumnWidth;
            // Splits the wide curve cell, columns 1 to 4, two rows down, so the lower row can hold
            // the speed ruler.
            backBufferGraphics.DrawLine(blackPen, fLeftBorder + _fColumnWidth * 1, _fTopMargin + 2 * _fRowHeight, fLeftBorder + 5 * _fColumnWidth, _fTopMargin + 2 * _fRowHeight);

            backBufferGraphics.DrawString("声波测试成果", font, blackBrush, fLeftBorder + _frightTableWidth / 2 - 50, _fTopMargin + 10);
            //第一列 第一行 文字~~
            backBufferGraphics.DrawString("标  尺", font, blackBrush, fLeftBorder + _fColumnWidth / 3, _fTopMargin + _fRowHeight + 10);
            backBufferGraphics.DrawString("(m)", font, blackBrush, fLeftBorder + _fColumnWidth / 3, _fTopMargin + _fRowHeight + 40);
            // The scale figure is read from App.CAppFile.CklAnalysisParamsData, not from the
            // settings passed to reDraw.
            backBufferGraphics.DrawString("1:" + App.CAppFile.CklAnalysisParamsData.Ruler, font, blackBrush, fLeftBorder + _fColumnWidth / 3, _fTopMargin + _fRowHeight + 70);
            //第二列 第一行 文字~~
            backBufferGraphics.DrawString("Vp - H 曲线", font, blackBrush, fLeftBorder + _fColumnWidth * 3 / 2, _fTopMargin + _fRowHeight + 10);

            //第三列 第一行 文字~~
            backBufferGraphics.DrawString("深", font, blackBrush, fLeftBorder + _fColumnWidth * 16f / 3, _fTopMargin + _fRowHeight + 10);
            backBufferGraphics.DrawString("度", font, blackBrush, fLeftBorder + _fColumnWidth * 16f / 3, _fTopMargin + _fRowHeight + 40);
            backBufferGraphics.DrawString("m", font, blackBrush, fLeftBorder + _fColumnWidth * 16f / 3, _fTopMargin + _fRowHeight + 70);

            //第四列 第一行 文字~~
            backBufferGraphics.DrawString("平  均", font, blackBrush, fLeftBorder + _fColumnWidth * 19f / 3, _fTopMargin + _fRowHeight + 10);
            backBufferGraphics.DrawString("波速", font, blackBrush, fLeftBorder + _fColumnWidth * 19f / 3, _fTopMargin + _fRowHeight + 40);
            backBufferGraphics.DrawString("m/s", font, blackBrush, fLeftBorder + _fColumnWidth * 19f / 3, _fTopMargin + _fRowHeight + 70);

            // Four columns cover the speed range; with 100 px columns and speeds 0 to 10 this
            // gives 400 / 10 = 40 px per unit.
            _fpixelRatioX = 4 * _fColumnWidth / (m_fSpeedEnd - m_fSpeedStart);

            // The ruler starts at column 1 of the right table, spans four columns and sits 3 ×
            // nRuleHeightPx = 18 px above the header bottom.
            DrawImageTool.DrawTopSpeedRuler(backBufferGraphics, _fleftTableWidth + _fColumnWidth, _fTopMargin + 3 * _fRowHeight - 3 * nRuleHeightPx, 60, 4 * _fColumnWidth, false, nRuleHeightPx, _fpixelRatioX, m_fSpeedStart, m_fSpeedEnd, font);
            // Seven columns means no Tag columns were added, since Style2 always gives 11. Only
            // the drawing resources are released before returning.
            if (_nRightColumnCount == 7)
            {
                blackBrush.Dispose();
                blackPen.Dispose();
                font.Dispose();
                return;
            }
            if (!IsStartWith0)
            {
                //第五列以后
                backBufferGraphics.DrawString("声波解释", font, blackBrush, fLeftBorder + _fColumnWidth * 26f / 3, _fTopMargin + _fRowHeight * 1.5f + 10);
            }
            else
            {
                //防止处理后统计图到最右边界了
                for (int i = 8; i < _nRightColumnCount; i++)
                {
                    //竖线
                    backBufferGraphics.DrawLine(blackPen, fLeftBorder + i * _fColumnWidth, _fTopMargin + _fRowHeight, fLeftBorder + i * _fColumnWidth, _nActualHeight);
                }
                // nPos counts in thirds of a column and starts at 19, a third into column 6. Each
                // present value adds 3, so the first extra caption falls at 22/3, inside column 7,
                // and the next one inside column 8. The loop above drew the separators from column
                // 8 onwards.
                int nPos = 19;
                // The caption order (Tag2, Tag1, both together, Tag3) uses the same flags
                // calColumnWidth counted, so each caption gets its own column.
                if (m_cCklAnalysisParams.Tag2 == 1)
                {
                    nPos += 3;
                    //第五列 第一行 文字~~
                    backBufferGraphics.DrawString("换算", font, blackBrush, fLeftBorder + _fColumnWidth * nPos / 3, _fTopMargin + _fRowHeight + 10);
                    //第五列 第二行 文字~~
                    backBufferGraphics.DrawString("容量", font, blackBrush, fLeftBorder + _fColumnWidth * nPos / 3, _fTopMargin + _fRowHeight + 40);

                    // This is the label calColumnWidth sized the font for; it starts 5 px left of
                    // the other captions.
                    backBufferGraphics.DrawString("kg/m^3", font, blackBrush, fLeftBorder + _fColumnWidth * nPos / 3 - 5, _fTopMargin + _fRowHeight + 70);
                }
                if (m_cCklAnalysisParams.Tag1 == 1)
                {
                    //第五列 第一行 文字~~
                    nPos += 3;
                    backBufferGraphics.DrawString("动泊", font, blackBrush, fLeftBorder + _fColumnWidth * nPos / 3, _fTopMargin + _fRowHeight + 10);
                    //第五列 第二行 文字~~
                    backBufferGraphics.DrawString("松比", font, blackBrush, fLeftBorder + _fColumnWidth * nPos / 3, _fTopMargin + _fRowHeight + 40);

                    backBufferGraphics.DrawString("μd", font, blackBrush, fLeftBorder + _fColumnWidth * nPos / 3, _fTopMargin + _fRowHeight + 70);
                }
                if (m_cCklAnalysisParams.Tag1 == 1 && m_cCklAnalysisParams.Tag2 == 1)
                {
                    nPos += 3;
                    //第六列 第一行 文字~~
                    backBufferGraphics.DrawString("动弹", font, blackBrush, fLeftBorder + _fColumnWidth * nPos / 3, _fTopMargin + _fRowHeight + 10);
                    //第六列 第二行 文字~~
                    backBufferGraphics.DrawString("模", font, blackBrush, fLeftBorder + _fColumnWidth * nPos / 3, _fTopMargin + _fRowHeight + 40);

                    backBufferGraphics.DrawString("Gpa", font, blackBrush, fLeftBorder + _fColumnWidth * nPos / 3, _fTopMargin + _fRowHeight + 70);
                }
                if (m_cCklAnalysisParams.Tag3 == 1)
                {
                    //第七列 第一行 文字~~
                    nPos += 3;
                    backBufferGraphics.DrawString("完整", font, blackBrush, fLeftBorder + _fColumnWidth * nPos / 3, _fTopMargin + _fRowHeight + 10);
                    //第七列 第二行 文字~~
                    backBufferGraphics.DrawString("性指", font, blackBrush, fLeftBorder + _fColumnWidth * nPos / 3, _fTopMargin + _fRowHeight + 40);

                    backBufferGraphics.DrawString("数Kv", font, blackBrush, fLeftBorder + _fColumnWidth * nPos / 3, _fTopMargin + _fRowHeight + 70);
                }


            }
            // Font, pen and brush are released here and on the early return above.
            blackBrush.Dispose();
            blackPen.Dispose();
            font.Dispose();
        }
    }
}
