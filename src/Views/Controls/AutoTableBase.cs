/*
 * Draws a table into a WriteableBitmap with System.Drawing and paints that bitmap in OnRender. The
 * table has a four-column left part and a right part of seven to eleven columns. A change of
 * IsReDraw to true, of ActualWidth, or of a property whose metadata carries the SampleOption flag
 * queues RefreshStaff on the dispatcher. RefreshStaff runs calColumnWidth, prepareDraw and
 * DrawBitmap in that order, because each reads what the previous one set: column widths and font
 * size, then the bitmap size, then the pixels. Derived controls add content by overriding
 * prepareDraw and drawTable and share the layout through the protected fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing.Drawing2D; //图形呈现
using System.Drawing.Imaging; //图像格式
using TELLEVIK.Views.Curve;
using TELLEVIK.Views.Controls;
using TELLEVIK.Models.FileFormat.Analysis;
using TELLEVIK.Tools;

namespace TELLEVIK.Views.Controls
{
    /// <summary>
    /// 自动绘图
    /// </summary>
    public class AutoTableBase : Control
    {
        /// <summary>
        /// Font size in points for table text; calColumnWidth resets it to 12 and shrinks it until
        /// a unit label fits a column.
        /// </summary>
        protected int FFONTSIZE = 12;
        protected string SFONTFAMILY = "微软雅黑";

        /// <summary>
        /// Pixel size of the drawing bitmap, set by prepareDraw as the control size minus the top
        /// and left margins.
        /// </summary>
        protected int _nActualHeight; //实际高度
        protected int _nActualWidth; //实际宽度
        /// <summary>
        /// 边框厚度
        /// </summary>
        protected float _borderThickness = 1f;
        /// <summary>
        /// 左边宽度，单位固定宽度
        /// </summary>
        protected float _fLeftMargin = 20f;
        /// <summary>
        /// 右边空白宽度，单位固定宽度
        /// </summary>
        protected float _fRightMargin = 20f;
        /// <summary>
        /// 上边间距
        /// </summary>
        protected float _fTopMargin;
        /// <summary>
        /// 下边间距
        /// </summary>
        protected float _fBottomMargin;
        /// <summary>
        /// 左侧表格总宽度，动态
        /// </summary>
        protected float _fleftTableWidth = 600f;

        /// <summary>
        /// 右侧表格总宽度，动态
        /// </summary>
        protected float _frightTableWidth = 500f;
        /// <summary>
        /// 行高
        /// </summary>
        protected float _fRowHeight = 50f;
        /// <summary>
        /// 默认列宽
        /// </summary>
        protected float _fColumnWidth = 145f;
        /// <summary>
        /// 右侧共7+nxcontains列
        /// </summary>
        protected int _nRightColumnCount = 7;
        protected WriteableBitmap _autoTableBitmap;//位图
        protected Point _currentPt;
        /// <summary>
        /// Set when a SampleOption change has queued a refresh, so further such changes before
        /// RefreshStaff runs queue nothing more.
        /// </summary>
        protected bool _bsampleStatusDirty;
        protected CCklAnalysisParams m_cCklAnalysisParams = new CCklAnalysisParams();
        /// <summary>
        /// 开始波速
        /// </summary>
        protected float m_fSpeedStart = 0f;
        /// <summary>
        /// 结束波速
        /// </summary>
        protected float m_fSpeedEnd = 10f;
        /// <summary>
        /// Pixels per unit of speed on the horizontal axis; derived classes set it from the column
        /// width and the speed range.
        /// </summary>
        protected float _fpixelRatioX = 1f;
        protected float _fpixelRatioY = 1f;
        protected int nRuleHeightPx = 6;
        protected float hScreen = 96f;
        protected int currentSelectIndex = -1;// 当前选择的栏目序号
        protected bool canChooseCalculateWay = true;// 计算类型是否可切换
        protected bool isDrawLine = false;  //标记时候绘制提掉线段

#region 属性

        /// <summary>
        /// Setting this to true queues a full refresh. RefreshStaff sets it back to false, so the
        /// next true is again a change.
        /// </summary>
        public bool IsReDraw
        {
            get { return (bool)GetValue(IsReDrawProperty); }
            set { SetValue(IsReDrawProperty, value); }
        }


        /// <summary>
        /// 表头是否显示
        /// </summary>
        public bool IsTableHead
        {
            // Read by DrawBorder to decide whether header lines are drawn and where column lines
            // start. It is registered with plain PropertyMetadata, not SampleMetadata.
            get { return (bool)GetValue(IsTableHeadProperty); }
            set { SetValue(IsTableHeadProperty, value); }
        }
        #endregion

#region 依赖属性

        /// <summary>
        /// 整个表格重绘
        /// </summary>
        public static readonly DependencyProperty IsReDrawProperty = DependencyProperty.Register(
            "IsReDraw", typeof(bool), typeof(AutoTableBase), new SampleMetadata(false, SampleMetadataOptions.SampleOption)
        );
        
        /// <summary>
       /// 表头是否显示
       /// </summary>
      public static readonly DependencyProperty IsTableHeadProperty = DependencyProperty.Register(
            "IsTableHead", typeof(bool), typeof(AutoTableBase), new PropertyMetadata(true)
        );
        
#endregion

        /// <summary>
        /// 改变表格提醒
        /// </summary>
        public Action<int> ActionModifyMessageControl;
        /// <summary>
        /// 切换计算方式
        /// </summary>
        public Action<bool> ActionSetCalculateWayEnable;

#region 方法
        /// <summary>
        /// Nothing happens while App.CAppFile.IsOpen is false. IsReDraw becoming true or any
        /// ActualWidth change queues RefreshStaff. Other properties queue it only if their
        /// metadata, looked up for WaveCurveMessage, is SampleMetadata with SampleOption and no
        /// such refresh is pending.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.NewValue == e.OldValue)
            {
                return;
            }
            string propertyName = e.Property.Name;

            if (!App.CAppFile.IsOpen)
            {
                return;
            }
            if (((string.Compare(propertyName, "IsReDraw") == 0 && IsReDraw) || string.Compare(propertyName, "ActualWidth") == 0))
            {
                // BeginInvoke defers the redraw to the dispatcher queue, so it runs after the
                // current property change has finished rather than inside it.
                Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshStaff));
            }
            else
            {
                var metadata = e.Property.GetMetadata(typeof(WaveCurveMessage)) as SampleMetadata;
                if (metadata != null && metadata.Options.HasFlag(SampleMetadataOptions.SampleOption) && !_bsampleStatusDirty)
                {
                    // Set before queuing so that a burst of option changes produces a single
                    // refresh; RefreshStaff clears it.
                    _bsampleStatusDirty = true;
                    Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshStaff));
                }
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (_autoTableBitmap != null)
            {
                // The bitmap is smaller than the control by the left and top margins and is
                // stretched over the whole RenderSize.
                drawingContext.DrawImage(_autoTableBitmap, new Rect(0, 0, RenderSize.Width, RenderSize.Height));
            }
            base.OnRender(drawingContext);
        }

        protected virtual void RefreshStaff()
        {
            // Before layout the size is zero and nothing is drawn. The dirty flag then stays set,
            // so SampleOption changes queue nothing until IsReDraw or ActualWidth triggers a
            // refresh.
            if (ActualHeight == 0 || ActualWidth == 0)
            {
                return;
            }
            _bsampleStatusDirty = false;
            calColumnWidth();
            prepareDraw();
            DrawBitmap();
            this.InvalidateVisual();
            IsReDraw = false;
        }

        /// <summary>
        /// 计算表格的列宽
        /// </summary>
        protected void calColumnWidth()
        {
            // The left table always has four equal columns. The right count restarts at seven on
            // every call, so the flags are never counted twice.
            int nLCount = 4;
            _nRightColumnCount = 7;

            // With Style1, each of Tag1, Tag2 and Tag3 adds a column, and Tag1 with Tag2 together
            // add one more, giving 7 to 11 columns. Style2 replaces this with a fixed 11.
            if (m_cCklAnalysisParams.Style1 == 1)
            {
                if (m_cCklAnalysisParams.Tag1 == 1)
                {
                    _nRightColumnCount++;
                }
                if (m_cCklAnalysisParams.Tag2 == 1)
                {
                    _nRightColumnCount++;
                }
                if (m_cCklAnalysisParams.Tag3 == 1)
                {
                    _nRightColumnCount++;
                }
                if (m_cCklAnalysisParams.Tag1 == 1 && m_cCklAnalysisParams.Tag2 == 1)
                {
                    _nRightColumnCount++;
                }
            }
            if (m_cCklAnalysisParams.Style2 == 1)
            {
                _nRightColumnCount = 11;
            }
            // All columns share one width. A 1540 px wide control with 11 right columns gives
            // (1540 - 20 - 20) / 15 = 100 px. The left table then ends at x = 420, and the right
            // one spans 1100 px.
            _fColumnWidth = (float)(ActualWidth - _fLeftMargin - _fRightMargin) / (nLCount + _nRightColumnCount);

            _fleftTableWidth = _fColumnWidth * nLCount + _fLeftMargin;
            _frightTableWidth = _fColumnWidth * _nRightColumnCount;

            System.Drawing.Graphics g;
            System.Drawing.Bitmap TestBitmap = new System.Drawing.Bitmap((int)ActualWidth, (int)ActualHeight);
            FFONTSIZE = 12;
            System.Drawing.Font font = new System.Drawing.Font(SFONTFAMILY, FFONTSIZE);
            g = System.Drawing.Graphics.FromImage(TestBitmap);
            //根据深度尺寸调整字体大小
            System.Drawing.SizeF sizeNow = g.MeasureString("kg/m^3", font);
            // Steps the font down one point at a time until "kg/m^3" plus 10 px of padding fits a
            // column, stopping at size 1.
            while (sizeNow.Width + 10 > _fColumnWidth && FFONTSIZE > 1)
            {
                FFONTSIZE--;
                font.Dispose();
                font = new System.Drawing.Font(SFONTFAMILY, FFONTSIZE);
                sizeNow = g.MeasureString("kg/m^3", font);
            }
            g.Dispose();
            TestBitmap.Dispose();
            font.Dispose();
        }
        /// <summary>
        /// 设置基本参数
        /// </summary>
        protected virtual void prepareDraw()
        {
            _nActualHeight = (int)(ActualHeight - _fTopMargin);
            _nActualWidth = (int)(ActualWidth - _fLeftMargin);
        }
        /// <summary>
        /// 绘制位图
        /// </summary>
        protected void DrawBitmap()
        {
            // This may replace or drop the bitmap; a null bitmap means the computed size was not
            // positive, and nothing is drawn.
            CreateBitmap();
            if (_autoTableBitmap == null)
            {
                return;
            }
            // The lock is held for the whole draw, so the back buffer pointer stays valid and WPF
            // does not pick up pixels until Unlock.
            _autoTableBitmap.Lock();

            System.Drawing.SolidBrush blackBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            System.Drawing.Pen blackPenthickness = new System.Drawing.Pen(System.Drawing.Color.Black, 3);//黑色画笔wen 
            System.Drawing.Font font = new System.Drawing.Font(SFONTFAMILY, FFONTSIZE);

            // Wraps the back buffer memory in a System.Drawing bitmap with the same stride, read
            // as 24-bit RGB. GDI+ drawing therefore lands directly in the WPF bitmap.
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(_nActualWidth, _nActualHeight, _autoTableBitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, _autoTableBitmap.BackBuffer))
            {
                using (System.Drawing.Graphics backBufferGraphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    backBufferGraphics.SmoothingMode = SmoothingMode.HighQuality;
                    System.Drawing.Color backcolor = System.Drawing.Color.White;
                    backBufferGraphics.Clear(backcolor);

                    // Border and grid lines are drawn before drawTable, so subclass text and
                    // rulers are painted over them.
                    DrawBorder(backBufferGraphics);
                    drawTable(backBufferGraphics);

                    backBufferGraphics.Flush();
                    backBufferGraphics.Dispose();
                }
                bitmap.Dispose();
            }
            // Marks the whole area as changed; this must come before Unlock for WPF to show the
            // new pixels.
            _autoTableBitmap.AddDirtyRect(new Int32Rect(0, 0, _nActualWidth, _nActualHeight));
            _autoTableBitmap.Unlock();
            blackBrush.Dispose();
            blackPenthickness.Dispose();
            font.Dispose();
        }
        /// <summary>
        /// 绘制边框
        /// </summary>
        /// <param name="backBufferGraphics"></param>
        protected void DrawBorder(System.Drawing.Graphics backBufferGraphics)
        {
            // Bottom edges sit one border thickness above the bitmap bottom, so they land inside
            // it.
            System.Drawing.Pen blackPen = new System.Drawing.Pen(System.Drawing.Color.Black, _borderThickness);

            //左侧边框
            backBufferGraphics.DrawLine(blackPen, _fLeftMargin, _fTopMargin, _fLeftMargin, _nActualHeight);
            backBufferGraphics.DrawLine(blackPen, _fLeftMargin, _nActualHeight - _borderThickness, _fleftTableWidth, _nActualHeight - _borderThickness);
            //y右侧边框
            backBufferGraphics.DrawLine(blackPen, _nActualWidth, _fTopMargin, _nActualWidth, _nActualHeight);

            float fTopStart = 0;
            // With a header, lines at the top, one row down and three rows down frame a one-row
            // title band and a two-row caption band. Column lines then start one row down, so the
            // title spans the table. Without a header, fTopStart stays 0.
            if (IsTableHead)
            {
                //横线)
                backBufferGraphics.DrawLine(blackPen, _fLeftMargin, _fTopMargin + _fRowHeight, _fleftTableWidth, _fTopMargin + _fRowHeight);
                backBufferGraphics.DrawLine(blackPen, _fLeftMargin, _fTopMargin + 3 * _fRowHeight, _fleftTableWidth, _fTopMargin + 3 * _fRowHeight);
                fTopStart = _fTopMargin + _fRowHeight;
                backBufferGraphics.DrawLine(blackPen, _fLeftMargin, _fTopMargin, _fleftTableWidth, _fTopMargin);
            }

            //竖线
            backBufferGraphics.DrawLine(blackPen, _fLeftMargin + 2 * _fColumnWidth, fTopStart, _fLeftMargin + 2 * _fColumnWidth, _nActualHeight);
            // With the line before, this splits the left table into a double-width cell followed
            // by two single-column cells.
            backBufferGraphics.DrawLine(blackPen, _fLeftMargin + 3 * _fColumnWidth, fTopStart, _fLeftMargin + 3 * _fColumnWidth, _nActualHeight);
            //右侧表格的边框
            float fLeftBorder = _fleftTableWidth;
            //边框线
            backBufferGraphics.DrawLine(blackPen, fLeftBorder, _fTopMargin, fLeftBorder, _nActualHeight);
            backBufferGraphics.DrawLine(blackPen, fLeftBorder, _nActualHeight - _borderThickness, fLeftBorder + _frightTableWidth, _nActualHeight - _borderThickness);
            // The right table starts where the left one ends. With the numbers above, its right
            // edge is at 420 + 1100 - 1 = 1519, the last pixel column of a 1520 px bitmap.
            backBufferGraphics.DrawLine(blackPen, fLeftBorder + _frightTableWidth - _borderThickness, _fTopMargin, fLeftBorder + _frightTableWidth - _borderThickness, _nActualHeight);

            if (IsTableHead)
            {
                backBufferGraphics.DrawLine(blackPen, fLeftBorder, _fTopMargin + _fRowHeight, fLeftBorder + _frightTableWidth, _fTopMargin + _fRowHeight);
                backBufferGraphics.DrawLine(blackPen, fLeftBorder, _fTopMargin + 3 * _fRowHeight, fLeftBorder + _frightTableWidth, _fTopMargin + 3 * _fRowHeight);
                backBufferGraphics.DrawLine(blackPen, fLeftBorder, _fTopMargin, fLeftBorder + _frightTableWidth, _fTopMargin);
            }

            //竖线
            backBufferGraphics.DrawLine(blackPen, fLeftBorder + _fColumnWidth, fTopStart, fLeftBorder + _fColumnWidth, _nActualHeight);
            // With the line before, these leave column 0 single, merge columns 1 to 4 into one
            // cell, then separate columns 5, 6 and 7. Lines past column 7 are left to derived
            // classes.
            backBufferGraphics.DrawLine(blackPen, fLeftBorder + 5 * _fColumnWidth, fTopStart, fLeftBorder + 5 * _fColumnWidth, _nActualHeight);
            backBufferGraphics.DrawLine(blackPen, fLeftBorder + 6 * _fColumnWidth, fTopStart, fLeftBorder + 6 * _fColumnWidth, _nActualHeight);
            backBufferGraphics.DrawLine(blackPen, fLeftBorder + 7 * _fColumnWidth, fTopStart, fLeftBorder + 7 * _fColumnWidth, _nActualHeight);
            blackPen.Dispose();
        }
        /// <summary>
        /// Empty hook called by DrawBitmap after the border, while the back buffer is locked.
        /// </summary>
        protected virtual void drawTable(System.Drawing.Graphics backBufferGraphics)
        {
        }

        protected virtual void CreateBitmap()
        {
            if (0 >= _nActualWidth || 0 >= _nActualHeight)
            {
                _autoTableBitmap = null;
                GC.Collect();
                return;
            }
            int nWidth = _autoTableBitmap == null ? 0 : _autoTableBitmap.PixelWidth;
            int nHeight = _autoTableBitmap == null ? 0 : _autoTableBitmap.PixelHeight;
            // A bitmap of the same size is kept; only a size change allocates a new one.
            if (nWidth == _nActualWidth && nHeight == _nActualHeight)
            {
                return;
            }
            _autoTableBitmap = null;
            // The old bitmap reference is released and a collection forced before the new bitmap
            // is allocated at 96 DPI.
            GC.Collect();
            _autoTableBitmap = DrawImageTool.CreateWriteableBitmap(_nActualWidth, _nActualHeight, 96, 96);
        }




        /// <summary>
        /// format text
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fontSize"></param>
        /// <param name="brush"></param>
        /// <param name="flowd"></param>
        /// <returns></returns>
        protected virtual FormattedText GetFormattedText(string text, float fontSize, SolidColorBrush brush, FlowDirection flowd = FlowDirection.LeftToRight)
        {
            return ShareElement.GetFormattedText(text, fontSize, "Microsoft YaHei", brush, flowd);
        }
        /// <summary>
        /// 计算最大最小刻度
        /// </summary>
        /// <returns></returns>
        protected virtual sRulerInfo calculateRuler(System.Drawing.Graphics backBufferGraphics, float fLength, int nArryCountValue, float fMax, System.Drawing.Font font, bool IsXaxis)
        {
            // Picks tick spacing for a ruler of fLength pixels over nArryCountValue units, so that
            // labels as wide as fMax do not crowd. Empty or zero-length input gets 5 big cells of
            // value 1 and 10 small cells.
            sRulerInfo sruleInfo = new sRulerInfo();
            sruleInfo.BigCellsNum = 5;
            sruleInfo.BigCellUnitValue = 1;
            sruleInfo.SmallCellsNum = 10;

            if (nArryCountValue <= 0 || MyMath.LessThanEqual(fLength, 0))
            {
                return sruleInfo;
            }
            System.Drawing.SizeF sizeNow = backBufferGraphics.MeasureString(fMax.ToString(), font);
            // The first step divides by count + 1. Each later try uses fLength / count × ratio,
            // grouping ratio units into one small cell. An x step needs six label widths; a y step
            // needs two and a half label heights.
            float fStep = (fLength) / (nArryCountValue + 1);
            int nRatio = 1;

            if (IsXaxis)
            {
                while (fStep < sizeNow.Width * 6)
                {
                    nRatio += 1;
                    fStep = fLength / nArryCountValue * nRatio;
                }
            }
            else
            {
                while (fStep < sizeNow.Height * 2.5)
                {
                    nRatio += 1;
                    fStep = fLength / nArryCountValue * nRatio;
                }
            }

            // This is integer division. With fLength 600, count 100 and a 20 px label, the loop
            // stops at ratio 20 (step 120). That gives 100/20 + 1 = 6 small cells, 6/5 = 1 big
            // cell and a big-cell value of 100.
            sruleInfo.SmallCellsNum = nArryCountValue / nRatio + 1;
            sruleInfo.BigCellsNum = sruleInfo.SmallCellsNum / 5;
            sruleInfo.BigCellUnitValue = nRatio * 5;
            return sruleInfo;
        }
#endregion
    }
}
