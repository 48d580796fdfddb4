/*
 * Draws a depth-indexed report table as a WPF control and lets the user edit its layers. The left
 * part shows drilling layers: wrapped property text, an optional tiled image and the bottom depth.
 * The right part shows acoustic layers with depth, average speed and either an interpretation text
 * or optional numeric columns, next to a speed curve with a depth ruler. The reDraw* methods and
 * property changes set IsReDraw or queue RefreshStaff, which publishes the layer lists to
 * App.CAppFile, re-measures and redraws the bitmap. Mouse handlers share _currentPt, _recordPt and
 * currentSelectIndex to select, add, edit and delete layers and to draw a depth crosshair in
 * OnRender.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TELLEVIK.Models;
using TELLEVIK.Models.FileFormat;
using TELLEVIK.Models.FileFormat.Analysis;
using TELLEVIK.Tools;
using TELLEVIK.Tools.OutPut;
using TELLEVIK.Views.Curve;
using TELLEVIK.Views.MyDialog;
using Color = System.Windows.Media.Color;
using Image = System.Drawing.Image;
using MessageBox = System.Windows.MessageBox;
using Pen = System.Windows.Media.Pen;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using SolidBrush = System.Drawing.SolidBrush;

namespace TELLEVIK.Views.Controls
{
    public class AutoTable : AutoTableBase
    {
        /// <summary>
        /// Defaults to pure red; because OnPropertyChanged matches the name "CurveColor", any
        /// change queues a full RefreshStaff and the next curve is drawn in the new colour.
        /// </summary>
        public static readonly DependencyProperty CurveColorProperty =
            DependencyProperty.Register("CurveColor", typeof(Color), typeof(AutoTable),
                new PropertyMetadata(Color.FromRgb(255, 0, 0)));

        /// <summary>
        /// Position of the last right-click; add and delete take the depth or row from its Y, while
        /// the column test in those handlers uses _currentPt.X.
        /// </summary>
        protected Point _recordPt = new Point();

        /// <summary>
        /// Right-table layers; getIndexLayer and addLayering replace this field with a new sorted
        /// list, so any reference to the older list that App.CAppFile holds stays unchanged until
        /// it is republished.
        /// </summary>
        private List<CCklRightLayer> m_cCklRightData = new List<CCklRightLayer>();
        private List<CCklLeftLayer> m_cCklLeftData = new List<CCklLeftLayer>();
        /// <summary>
        /// Taken from App.CAppFile.LstCCklSection in prepareDraw; drawVHCurve reads element 0, so
        /// at least one section must exist before drawing.
        /// </summary>
        private List<CCklSection> _listCCklSection = new List<CCklSection>();
        /// <summary>
        /// Per-point speed rows; the curve loop uses the same index into this list and into section
        /// 0's TestPointList, so the two are read as parallel lists.
        /// </summary>
        private List<CDataTableInfo> m_lstSpeedDepthInfos = new List<CDataTableInfo>();

        public Color CurveColor
        {
            get { return (Color) GetValue(CurveColorProperty); }
            set { SetValue(CurveColorProperty, value); }
        }

        /// <summary>
        /// Queues redraws on the dispatcher so that they run after the current property change
        /// finishes, and does nothing while no file is open.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // The values are compared as object references, so this returns early only when both
            // sides are the same instance or both are null.
            if (e.NewValue == e.OldValue)
                return;
            var name = e.Property.Name;
            if (!App.CAppFile.IsOpen)
                return;
            // IsReDraw counts only when it turns true; RefreshStaff resets it to false at its end,
            // and that change passes through here without queuing another refresh.
            if ((string.Compare(name, "IsReDraw") == 0 && IsReDraw) || string.Compare(name, "CurveColor") == 0 ||
                string.Compare(name, "ActualWidth") == 0)
            {
                Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshStaff));
                return;
            }
            // Any other property only triggers a refresh if its metadata for WaveCurveMessage is
            // SampleMetadata carrying the SampleOption flag; while _bsampleStatusDirty is set,
            // further such changes do not queue another refresh.
            var metadata = e.Property.GetMetadata(typeof(WaveCurveMessage)) as SampleMetadata;
            if (metadata == null ||
                !metadata.Options.HasFlag(SampleMetadataOptions.SampleOption) ||
                _bsampleStatusDirty)
                return;
            _bsampleStatusDirty = true;
            Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshStaff));
        }

        /// <summary>
        /// The crosshair is drawn after base.OnRender, so it lies on top of whatever the base
        /// draws, and it moves without rebuilding the bitmap.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            drawMouseLine(drawingContext);
        }

        #region 鼠标事件

        /// <summary>
        /// A left-click selects a right-table row. It clears isDrawLine so that the next render
        /// skips the crosshair once. Only clicks between the start of the right table's layer
        /// columns and the drawable width are handled.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            var currentPt = e.GetPosition(this);
            _currentPt = currentPt;
            isDrawLine = false;
            if (_currentPt.X >= _fleftTableWidth + 5 * _fColumnWidth && _currentPt.X <= _nActualWidth)
            {
                // getIndexLayer sorts m_cCklRightData first, so the index refers to the sorted
                // list, which matches the order drawRightTable uses for highlighting.
                int index = getIndexLayer((float) _currentPt.Y, false);
                if (index < 0)
                    return;
                currentSelectIndex = index;
                // The sort in getIndexLayer gave the field a new list, so it is handed to
                // App.CAppFile again before the selection is reported.
                App.CAppFile.LstCklRightLayers = m_cCklRightData;
                ActionModifyMessageControl?.Invoke(currentSelectIndex);
                // Setting IsReDraw queues RefreshStaff through OnPropertyChanged, which redraws
                // the selection highlight.
                IsReDraw = true;
            }

            InvalidateVisual();
        }

        /// <summary>
        /// Builds a new context menu on every right-click, with handlers for adding, editing and
        /// deleting a layer, and stores the click point that those handlers use.
        /// </summary>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            isDrawLine = false;
            var menu = new ContextMenu();
            var add = new MenuItem();
            add.Header = "添加分层";
            add.Click += addLayering;
            menu.Items.Add(add);
            var edit = new MenuItem();
            edit.Header = "修改分层";
            edit.Click += editLayering;
            menu.Items.Add(edit);
            var delete = new MenuItem();
            delete.Header = "删除分层";
            delete.Click += deleteLayering;
            menu.Items.Add(delete);
            ContextMenu = menu;
            var currentPt = e.GetPosition(this);
            _recordPt = currentPt;
            InvalidateVisual();
        }

        /// <summary>
        /// Each move stores the pointer and invalidates, so that OnRender redraws the crosshair at
        /// the new height.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var point = e.GetPosition(this);
            _currentPt = point;
            InvalidateVisual();
        }

        #endregion

        /// <summary>
        /// The order matters. The lists are published first, prepareDraw then measures the control,
        /// the bitmap is rebuilt and only then invalidated. IsReDraw is cleared last, so any
        /// reDraw* calls made while it was already true cause no property change and merge into
        /// this refresh.
        /// </summary>
        protected override void RefreshStaff()
        {
            base.RefreshStaff();
            App.CAppFile.LstCklRightLayers = m_cCklRightData;
            App.CAppFile.LstCklLeftLayers = m_cCklLeftData;
            prepareDraw();
            DrawBitmap();
            InvalidateVisual();
            IsReDraw = false;
        }


        #region 绘图

        /// <summary>
        /// Height comes from Height and width from ActualWidth, each less its margin. hScreen is
        /// pixels per millimetre: at 96 DPI, 96 / 25.4 ≈ 3.78.
        /// </summary>
        protected override void prepareDraw()
        {
            base.prepareDraw();
            _nActualHeight = (int) (Height - _fTopMargin);
            _nActualWidth = (int) (ActualWidth - _fLeftMargin);
            hScreen = DrawImageTool.m_DPIX / 25.4f;
            // With no open file or a zero height, the section list is not reloaded and keeps its
            // previous contents.
            if (!App.CAppFile.IsOpen || _nActualHeight == 0)
                return;
            _listCCklSection = App.CAppFile.LstCCklSection;
            _listCCklSection.Count();
        }

        /// <summary>
        /// The lists are kept by reference, so the Add and Remove calls made later act on the
        /// caller's list until a sort replaces the field with a new list. The speed range set here
        /// scales the curve.
        /// </summary>
        public void reDrawFullTable(float startSpeed, float endSpeed, CCklAnalysisParams cCklAnalysisParams,
            List<CCklLeftLayer> cCklLeftLayer, List<CCklRightLayer> cCklRightLayer,
            List<CDataTableInfo> lstSpeedDepthInfos)
        {
            m_cCklRightData = cCklRightLayer;
            m_cCklLeftData = cCklLeftLayer;
            m_cCklAnalysisParams = cCklAnalysisParams;
            m_lstSpeedDepthInfos = lstSpeedDepthInfos;
            m_fSpeedStart = startSpeed;
            m_fSpeedEnd = endSpeed;
            IsReDraw = true;
        }

        /// <summary>
        /// Callback for the left edit window: it swaps in the edited list and marks the control for
        /// a redraw.
        /// </summary>
        public void reDrawLeftTable(List<CCklLeftLayer> cCklLeftLayer)
        {
            m_cCklLeftData = cCklLeftLayer;
            IsReDraw = true;
        }
        /// <summary>
        /// Callback for the right edit window, same as reDrawLeftTable but for the right-table
        /// layers.
        /// </summary>
        public void reDrawRightTable(List<CCklRightLayer> cCklRightLayer)
        {
            m_cCklRightData = cCklRightLayer;
            IsReDraw = true;
        }

        /// <summary>
        /// The base table is drawn first, so that the layer rows, the text and the curve are
        /// painted over it.
        /// </summary>
        protected override void drawTable(Graphics backBufferGraphics)
        {
            base.drawTable(backBufferGraphics);
            drawLeftTable(backBufferGraphics);
            drawRightTable(backBufferGraphics);
        }

        /// <summary>
        /// Row heights are taken from the previous layer's bottom, so the list is expected in
        /// ascending depth order, which addLayering and getIndexLayer restore by sorting.
        /// </summary>
        private void drawLeftTable(Graphics backBufferGraphics)
        {
            var brushFontColor = new SolidBrush(System.Drawing.Color.Black);
            var pen = new System.Drawing.Pen(System.Drawing.Color.Black, _borderThickness);
            var font = new Font(SFONTFAMILY, 11); //获取当前文本字体大小
            if (m_cCklLeftData.Count > 0)
            {
                float height = 0;
                float heightH = 0;
                for (int i = 0; i < m_cCklLeftData.Count; i++)
                {
                    // Example: top margin 30, border 1, first bottom at 200 px gives a 169 px row
                    // starting at 31. A second bottom at 350 px gives 350 − 200 − 2 = 148 px,
                    // starting at 202.
                    height = DrawImageTool.calculatePixelHeight(m_cCklLeftData[i].LayerBottomDepth,
                        m_cCklAnalysisParams.Ruler);
                    heightH = height - _fTopMargin - _borderThickness;
                    if (i > 0)
                        heightH =
                            height -
                            (int) DrawImageTool.calculatePixelHeight(m_cCklLeftData[i - 1].LayerBottomDepth,
                                m_cCklAnalysisParams.Ruler) -
                            2 * _borderThickness;
                    if (!string.IsNullOrEmpty(m_cCklLeftData[i].ImgPath))
                    {
                        var img = Image.FromFile(m_cCklLeftData[i].ImgPath);
                        // A picture taller than the row or wider than the column is resized to the
                        // column width but keeps its own height; the texture brush then tiles it
                        // over the row rectangle in the third column.
                        if (heightH < img.Height || _fColumnWidth < img.Width)
                            img = DrawImageTool.resizeImage(img,
                                new Size {Width = _fColumnWidth, Height = img.Height}); //按窗口宽度自动缩放
                        var imgBrush = new TextureBrush(img);
                        backBufferGraphics.FillRectangle(imgBrush, _fLeftMargin + 2 * _fColumnWidth + _borderThickness,
                            height - heightH, (int) (_fColumnWidth - 2 * _borderThickness), (int) heightH);
                        imgBrush.Dispose();
                        img.Dispose();
                    }

                    // The property text wraps within the first two columns, inset by 10 px. The
                    // bottom depth is written with two decimals in the fourth column, 20 px above
                    // the boundary line.
                    BitmapHelper.drawString(2 * _fColumnWidth - 2 * _borderThickness - 10, heightH,
                        m_cCklLeftData[i].GeotechnicalProperties, _fLeftMargin + 10, height - heightH,
                        backBufferGraphics, brushFontColor, font);
                    backBufferGraphics.DrawString(m_cCklLeftData[i].LayerBottomDepth.ToString("F2"), font, brushFontColor,
                        _fLeftMargin + 3 * _fColumnWidth + 2 * _borderThickness + 10, height - 20);
                    backBufferGraphics.DrawLine(pen, _fLeftMargin, height, _fleftTableWidth, height);
                }
            }

            brushFontColor.Dispose();
            pen.Dispose();
            font.Dispose();
        }

        /// <summary>
        /// App.CAppFile.calculateRightLayerData is called before any right-layer value is read.
        /// Style2 == 1 selects the compact style with one interpretation text column; any other
        /// value draws the extra column lines and the numeric columns.
        /// </summary>
        private void drawRightTable(Graphics backBufferGraphics)
        {
            var brushFontColor = new SolidBrush(System.Drawing.Color.Black);
            var pen = new System.Drawing.Pen(System.Drawing.Color.Black, _borderThickness);
            var font = new Font(SFONTFAMILY, FFONTSIZE); //获取当前文本字体大小
            App.CAppFile.calculateRightLayerData(m_lstSpeedDepthInfos);
            float leftTableWidth = _fleftTableWidth;
            bool isFullStyle = true;
            if (m_cCklAnalysisParams.Style2 == 1)
                isFullStyle = false;
            // The curve and the ruler are drawn before the rows, so the row lines and text lie
            // over them.
            drawVHCurve(backBufferGraphics);
            if (isFullStyle)
            {
                for (int j = 8; j < _nRightColumnCount; j++)
                {
                    backBufferGraphics.DrawLine(pen, leftTableWidth + j * _fColumnWidth, _fTopMargin,
                        leftTableWidth + j * _fColumnWidth, _nActualHeight);
                }
            }

            if (m_cCklRightData.Count > 0)
            {
                float height = 0;
                float heightH = 0;
                // A sorted local copy is used for drawing; currentSelectIndex points into this
                // order because getIndexLayer sorts the field the same way.
                var lstCklRight = m_cCklRightData.OrderBy(p => p.Depth).ToList();
                for (int i = 0; i < lstCklRight.Count; i++)
                {
                    height = DrawImageTool.calculatePixelHeight(lstCklRight[i].Depth, m_cCklAnalysisParams.Ruler);
                    heightH = height - _fTopMargin - _borderThickness;
                    if (i > 0)
                        heightH = height - DrawImageTool.calculatePixelHeight(lstCklRight[i - 1].Depth,
                                      m_cCklAnalysisParams.Ruler) - 2 * _borderThickness;
                    // The selected row is filled translucent blue (alpha 100) from the depth
                    // column to the right edge. The first row starts at the top margin instead of
                    // at a previous boundary.
                    if (i == currentSelectIndex)
                    {
                        var rect = new System.Drawing.Rectangle();
                        if (i > 0)
                            rect = new System.Drawing.Rectangle((int) (leftTableWidth + 5 * _fColumnWidth),
                                (int) (height - heightH - _borderThickness),
                                (int) (_frightTableWidth - _fColumnWidth * 5), (int) heightH);
                        else
                            rect = new System.Drawing.Rectangle((int) (leftTableWidth + 5 * _fColumnWidth),
                                (int) _fTopMargin,
                                (int) (_frightTableWidth - _fColumnWidth * 5), (int) heightH);
                        var brush = new SolidBrush(System.Drawing.Color.FromArgb(100, 71, 163, 248));
                        backBufferGraphics.FillRectangle(brush, rect);
                        brush.Dispose();
                    }

                    backBufferGraphics.DrawString(lstCklRight[i].Depth.ToString("F2"), font, brushFontColor,
                        leftTableWidth + 5 * _fColumnWidth + 10, height - 20);
                    backBufferGraphics.DrawLine(pen, leftTableWidth + 5 * _fColumnWidth, height,
                        leftTableWidth + _frightTableWidth, height);
                    backBufferGraphics.DrawString(lstCklRight[i].AverageSpeed.ToString(), font, brushFontColor,
                        leftTableWidth + 6 * _fColumnWidth + 10, height - 20);
                    if (!isFullStyle)
                    {
                        BitmapHelper.drawString(4 * _fColumnWidth - 2 * _borderThickness - 10, heightH,
                            lstCklRight[i].AcousticInterpretation,
                            leftTableWidth + 7 * _fColumnWidth + 10, height - heightH, backBufferGraphics,
                            brushFontColor, font);
                    }
                    else
                    {
                        // The optional values fill consecutive columns from 7 onwards. With Tag2 =
                        // 1, Tag1 = 0 and Tag3 = 1, capacity lands in column 7 and integrity in
                        // column 8. With all three set, the order is capacity 7, Poisson ratio 8,
                        // modulus 9, integrity 10.
                        int k = 7;
                        if (m_cCklAnalysisParams.Tag2 == 1)
                        {
                            backBufferGraphics.DrawString(lstCklRight[i].ConvertedCapacity.ToString("F1"), font,
                                brushFontColor,
                                leftTableWidth + k * _fColumnWidth + 10, height - 20);
                            k++;
                        }

                        if (m_cCklAnalysisParams.Tag1 == 1)
                        {
                            backBufferGraphics.DrawString(lstCklRight[i].PoissonRatio.ToString("F2"), font,
                                brushFontColor,
                                leftTableWidth + k * _fColumnWidth + 10, height - 20);
                            k++;
                        }

                        // The dynamic modulus is shown only when both Tag1 and Tag2 are set.
                        if (m_cCklAnalysisParams.Tag1 == 1 && m_cCklAnalysisParams.Tag2 == 1)
                        {
                            backBufferGraphics.DrawString(lstCklRight[i].DynamicElasticModulus.ToString("F1"), font,
                                brushFontColor,
                                leftTableWidth + k * _fColumnWidth + 10, height - 20);
                            k++;
                        }

                        if (m_cCklAnalysisParams.Tag3 == 1)
                        {
                            backBufferGraphics.DrawString(lstCklRight[i].IntegrityIndex.ToString("F2"), font,
                                brushFontColor,
                                leftTableWidth + k * _fColumnWidth + 10, height - 20);
                        }
                    }
                }
            }

            brushFontColor.Dispose();
            pen.Dispose();
            font.Dispose();
        }

        /// <summary>
        /// Draws the depth ruler and the speed-versus-depth curve. An empty speed range returns at
        /// once, which avoids dividing by zero. Four columns span the speed range: with 1000 to
        /// 5000 and 50 px columns, 3000 maps to 100 px right of startX.
        /// </summary>
        private void drawVHCurve(Graphics backBufferGraphics)
        {
            if (MyMath.Equal(m_fSpeedEnd, m_fSpeedStart))
                return;
            _fpixelRatioX = (4 * _fColumnWidth) / (m_fSpeedEnd - m_fSpeedStart); //根据输入波速换算比例尺
            float startX = _fleftTableWidth + _fColumnWidth;
            float startY = _fTopMargin;
            float maxWidth = 4 * _fColumnWidth;
            var font = new Font("微软雅黑", FFONTSIZE); //获取当前文本字体大小
            var pen = new System.Drawing.Pen(System.Drawing.Color.Black, _borderThickness);
            var brushFontColor = new SolidBrush(System.Drawing.Color.Black);
            startY = 0;
            startX = _fleftTableWidth + _fColumnWidth;
            float actualHeight = _nActualHeight;
            float minY = 0;
            float _maxY = App.CAppFile.CCklFileData.ReportMaxDepth;
            // Vertical pixels per sample step: with an 800 px height and 401 rows at or above the
            // report's maximum depth, each step is 2 px.
            _fpixelRatioY =
                actualHeight /
                (m_lstSpeedDepthInfos.Where(p => p.Depth <= _maxY).Count() - 1); //根据深度换算比例尺 10m*_fpixelRatioY代表10m
            //把实际展示的 _maxY-minY 折合成10米的情况再通过放大比来确定的
            float fCurrHeight = _borderThickness + startY; //绘图从标尺清0位置开始
            float width = _fleftTableWidth + _fColumnWidth;
            int nStep = 1; //移动标尺的步长
            float fMinMoveAt = _listCCklSection[0].Move / 1000f; //最小摆放
            var info = calculateRuler(backBufferGraphics, actualHeight,
                _listCCklSection[0].TestPointList.Count(), _maxY, font,
                false); //计算测试标尺的参数 以default.conf 的Ruler项控制计算大格度的单位
            // For a fractional minimum move, nStep scales depths to integers. For example, Move
            // 200 gives 0.2, whose one decimal digit gives nStep 10 and a tick step minX of 2.
            if (fMinMoveAt < 1) //考虑最小摆放为小数
            {
                var dotIndex = fMinMoveAt.ToString(System.Globalization.CultureInfo.InvariantCulture).Split('.');
                nStep = (int) Math.Pow(10, dotIndex[1].Length);
                //计算相应步长
            }

            int minX = (int) (fMinMoveAt * nStep); // 小格摆放
            // The large-division value is raised to a multiple of nStep. One fifth of it is the
            // small-division value: with nStep 10 and a value of 10, ticks fall at 2, 4, 6, 8
            // (0.2–0.8 m) and a large tick at 10 (1.00 m).
            while (info.BigCellUnitValue % nStep != 0)
                info.BigCellUnitValue++; // 大格摆放
            float cellUnitValue = info.BigCellUnitValue / 5; //计算小格数表示的刻度值（米）

            var size = backBufferGraphics.MeasureString(_maxY.ToString(), font); //计算文字宽度
            float actualStepDepth = 0; //实际换算位置
            var lstSpeedDepthInfos =
                App.CAppFile.LstCCklSection[0].TestPointList.Where(p => p.IsValid).ToList();
            // i runs over depths scaled by nStep. The loop stops at the maximum depth, or earlier
            // once it passes the deepest valid test point.
            for (float i = Convert.ToUInt16(minY * nStep);
                MyMath.LessThan(i, _maxY * nStep);
                i += minX)
            {
                if (MyMath.GreaterThan(MyMath.ConvertFloatTo2(i / nStep),
                    lstSpeedDepthInfos.Max(t => t.SourDepth))) //大于最大孔深后退出
                {
                    break;
                }

                // The starting depth and depths that are not on the small-division grid get no
                // tick.
                if (i % cellUnitValue != 0 || i == Convert.ToUInt16(minY * nStep)) //这里要考虑到当boardUnit不够用的情况
                {
                    fCurrHeight += _fpixelRatioY;
                }
                else
                {
                    if (i % info.BigCellUnitValue == 0)
                    {
                        actualStepDepth = DrawImageTool.calculatePixelHeight(i / nStep,
                            m_cCklAnalysisParams.Ruler);
                        backBufferGraphics.DrawLine(pen, width - 3 * nRuleHeightPx, actualStepDepth, width,
                            actualStepDepth); //绘制大格度
                        // A large tick is labelled only when the space left down to the maximum
                        // depth is at least twice the text height, so that its label does not
                        // overlap the maximum label drawn below.
                        if (MyMath.GreaterThanEqual((_maxY * nStep - i) / minX * _fpixelRatioY, size.Height * 2))
                            backBufferGraphics.DrawString((i / nStep).ToString("F2"), font, brushFontColor,
                                width - _fColumnWidth + 10,
                                actualStepDepth - 5);
                    }
                    else
                    {
                        actualStepDepth = DrawImageTool.calculatePixelHeight(i / nStep,
                            m_cCklAnalysisParams.Ruler);
                        backBufferGraphics.DrawLine(pen, width - nRuleHeightPx, actualStepDepth, width,
                            actualStepDepth); //绘制小格度
                    }

                    fCurrHeight += _fpixelRatioY;
                }
            }

            // The minimum and maximum depths are labelled on their own; the maximum label is
            // raised 20 px so that it stays above its line.
            actualStepDepth = DrawImageTool.calculatePixelHeight(minY, m_cCklAnalysisParams.Ruler);
            backBufferGraphics.DrawString(minY.ToString("F2"), font, brushFontColor,
                width - _fColumnWidth + 10, actualStepDepth); //单独处理最小值
            actualStepDepth = DrawImageTool.calculatePixelHeight(_maxY, m_cCklAnalysisParams.Ruler);
            backBufferGraphics.DrawString(_maxY.ToString("F2"), font, brushFontColor,
                width - _fColumnWidth + 10, actualStepDepth - 20); //单独处理最大值

            float preX = startX;
            float nextX = startX;
            float speedStart = m_fSpeedStart;
            float speedEnd = m_fSpeedEnd;
            pen =
                new System.Drawing.Pen(System.Drawing.Color.FromArgb(CurveColor.R, CurveColor.G, CurveColor.B),
                    _borderThickness); //波速曲线颜色
            if (MyMath.Equal(speedEnd, speedStart))
            {
                brushFontColor.Dispose();
                pen.Dispose();
                font.Dispose();
                return;
            }

            float calMaxWidth = startX + 4 * _fColumnWidth;
            float tempWidth = 0; //记录绘制波速曲线最大宽度
            // Each segment joins rows i and i+1. It is drawn only when both test points are valid
            // and i lies in section 0's [Head, End) range. X is offset from startX, never left of
            // it, and y is i times the row step.
            for (int i = 0; i < m_lstSpeedDepthInfos.Count() - 1; i++)
            {
                if (
                    _listCCklSection[0].TestPointList[i].IsValid &&
                    _listCCklSection[0].TestPointList[i + 1].IsValid &&
                    i >= App.CAppFile.LstCCklSection[0].Head
                    && i < App.CAppFile.LstCCklSection[0].End)
                {
                    if (MyMath.LessThanEqual(
                        m_lstSpeedDepthInfos[i].WaveVelocityDifference - speedStart,
                        0))
                        preX = 0;
                    float pixelRatio = (m_lstSpeedDepthInfos[i].WaveVelocityDifference - speedStart) /
                                       (speedEnd - speedStart) *
                                       maxWidth; //计算横坐标相应换算比例尺 以波速换算比例进行
                    tempWidth = MyMath.LessThanEqual(m_lstSpeedDepthInfos[i].WaveVelocityDifference - speedStart,
                        0)
                        ? 0
                        : pixelRatio;
                    tempWidth = MyMath.GreaterThan(tempWidth, maxWidth) ? maxWidth : tempWidth;
                    preX = startX + tempWidth <= startX ? startX : startX + tempWidth; //计算波动轨迹坐标以startX为基准
                    tempWidth =
                        MyMath.LessThanEqual(
                            m_lstSpeedDepthInfos[i + 1].WaveVelocityDifference - speedStart,
                            0)
                            ? 0
                            : (m_lstSpeedDepthInfos[i + 1].WaveVelocityDifference - speedStart) / (speedEnd - speedStart) *
                              maxWidth;
                    nextX = startX + tempWidth <= startX ? startX : startX + tempWidth;
                    // When the next point passes the right edge of the curve area, the segment is
                    // cut at the edge. With preX 150 and nextX 250 past startX and the edge at
                    // 200, the cut lands halfway between rows i and i+1.
                    if (MyMath.GreaterThan(nextX, calMaxWidth))
                    {
                        float y = _fpixelRatioY / (nextX - preX) * (calMaxWidth - preX) + startY +
                                  i * _fpixelRatioY;
                        backBufferGraphics.DrawLine(pen, preX, startY + (i) * _fpixelRatioY, calMaxWidth, y);
                        // The search looks ahead from i+2 for the first point back inside the
                        // edge, or for the last index. The points in between are not drawn, so the
                        // curve stays clipped to its four columns.
                        int step = 2;
                        if (i + step >= m_lstSpeedDepthInfos.Count())
                            break;
                        tempWidth = MyMath.LessThanEqual(
                            m_lstSpeedDepthInfos[i + step].WaveVelocityDifference - speedStart,
                            0)
                            ? 0
                            : (m_lstSpeedDepthInfos[i + step].WaveVelocityDifference - speedStart) / (speedEnd - speedStart) *
                              maxWidth;

                        var stepX = startX + tempWidth <= startX ? startX : startX + tempWidth;
                        while (MyMath.GreaterThanEqual(stepX, calMaxWidth) &&
                               i + step < m_lstSpeedDepthInfos.Count() - 1)
                        {
                            step++;
                            tempWidth = MyMath.LessThanEqual(
                                m_lstSpeedDepthInfos[i + step].WaveVelocityDifference - speedStart,
                                0)
                                ? 0
                                : (m_lstSpeedDepthInfos[i + step].WaveVelocityDifference - speedStart) /
                                  (speedEnd - speedStart) *
                                  maxWidth;
                            stepX = startX + tempWidth;
                        }

                        tempWidth = MyMath.LessThanEqual(
                            m_lstSpeedDepthInfos[i + step - 1].WaveVelocityDifference - speedStart,
                            0)
                            ? 0
                            : (m_lstSpeedDepthInfos[i + step - 1].WaveVelocityDifference - speedStart) /
                              (speedEnd - speedStart) *
                              maxWidth;
                        nextX = startX + tempWidth;
                        var y1 = _fpixelRatioY / (stepX - nextX) * (calMaxWidth - nextX) + startY +
                                 (i + step - 1) * _fpixelRatioY;
                        // When the span to the re-entry point is not positive, the re-entry y is
                        // set to row i+step−1, which avoids dividing by zero or by a negative
                        // width.
                        if (MyMath.LessThanEqual(stepX - nextX, 0))
                        {
                            y1 = startY + (i + step - 1) * _fpixelRatioY;
                        }

                        backBufferGraphics.DrawLine(pen, calMaxWidth, y1, stepX,
                            startY + (i + step) * _fpixelRatioY);
                        // Together with the loop increment, this resumes drawing from the re-entry
                        // point at row i+step.
                        i = i + step - 1;
                    }
                    else
                    {
                        backBufferGraphics.DrawLine(pen, preX, startY + (i) * _fpixelRatioY, nextX,
                            startY + (i + 1) * _fpixelRatioY);
                    }
                }
            }

            brushFontColor.Dispose();
            pen.Dispose();
            font.Dispose();
        }

        /// <summary>
        /// Draws a pink horizontal line with the depth at the pointer. It is skipped above the top
        /// margin, and skipped once after a click, when isDrawLine is cleared and re-armed here. It
        /// is drawn in the left-table zone or in the right layer zone, but not over the ruler and
        /// curve columns between them.
        /// </summary>
        private void drawMouseLine(DrawingContext drawingContext)
        {
            //水平距离
            if (_currentPt.Y <= _fTopMargin || !isDrawLine)
            {
                isDrawLine = true;
                return;
            }

            var pen = new Pen(new SolidColorBrush(Color.FromRgb(255, 105, 180)), _borderThickness);
            float currentDepth =
                MyMath.ConvertFloatTo2(DrawImageTool.pixelToDepth((float) _currentPt.Y,
                    m_cCklAnalysisParams.Ruler));
            var brush = new SolidColorBrush(Color.FromRgb(255, 105, 180));
            if (_currentPt.X <= _fleftTableWidth && _currentPt.X >= _fLeftMargin)
            {
                drawingContext.DrawLine(pen, new Point(_fLeftMargin, _currentPt.Y),
                    new Point(_fleftTableWidth + 5 * _fColumnWidth + 11 * _borderThickness, _currentPt.Y));
                drawingContext.DrawText(
                    GetFormattedText(currentDepth.ToString(), 15, brush, FlowDirection.LeftToRight),
                    new Point {X = _fLeftMargin + 5, Y = _currentPt.Y - 20});
            }

            if (_currentPt.X >= _fleftTableWidth + 5 * _fColumnWidth && _currentPt.X <= _nActualWidth)
            {
                drawingContext.DrawLine(pen, new Point(_fleftTableWidth + 5 * _borderThickness, _currentPt.Y),
                    new Point(_fleftTableWidth + _frightTableWidth + _fLeftMargin, _currentPt.Y));
                drawingContext.DrawText(
                    GetFormattedText(currentDepth.ToString(), 15, brush, FlowDirection.LeftToRight),
                    new Point
                    {
                        X = _fleftTableWidth + 5 * _fColumnWidth + 15 * _borderThickness,
                        Y = _currentPt.Y - 20
                    });
            }

            pen = null;
        }

        /// <summary>
        /// The side is chosen from _currentPt.X and the row from the right-click Y. Because
        /// getIndexLayer sorts first, the index removed is the one shown in the confirmation. A
        /// miss on the left returns before the right side is checked and without a refresh.
        /// </summary>
        private void deleteLayering(object sender, RoutedEventArgs e) //删除该行
        {
            if (_currentPt.X <= _fleftTableWidth && _currentPt.X >= _fLeftMargin)
            {
                int index = getIndexLayer((float) _recordPt.Y, true);
                if (index < 0)
                    return;
                var pop = new DoubleChoiceWnd("删除分层", "确定要删除钻探资料的第" + (index + 1) + "层吗？", 300);
                pop.ShowDialog();
                if (pop.DialogResult == true)
                {
                    m_cCklLeftData.Remove(m_cCklLeftData[index]);
                }
            }

            if (_currentPt.X >= _fleftTableWidth + 5 * _fColumnWidth && _currentPt.X <= _nActualWidth)
            {
                int index = getIndexLayer((float) _recordPt.Y, false);
                if (index < 0)
                    return;
                var pop = new DoubleChoiceWnd("删除分层", "确定要删除钻探资料的第" + (index + 1) + "层吗？", 300);
                pop.ShowDialog();
                if (pop.DialogResult == true)
                {
                   m_cCklRightData.Remove(m_cCklRightData[index]);    
                }
            }

            // The selection is cleared because removal shifts the indices; RefreshStaff
            // republishes both lists and redraws.
            currentSelectIndex = -1;
            RefreshStaff();
        }

        /// <summary>
        /// Opens a modal editor for the side under the pointer. It passes the current list and the
        /// matching reDraw callback, which swaps in the edited list and sets IsReDraw. The
        /// selection is cleared but no refresh happens here.
        /// </summary>
        private void editLayering(object sender, RoutedEventArgs e) //修改该行
        {
            currentSelectIndex = -1;
            if (_currentPt.X <= _fleftTableWidth && _currentPt.X >= _fLeftMargin)
            {
                var pop = new LeftEditLayerWnd();
                pop.Init(m_cCklLeftData);
                    pop.actionRedrawLeftTable = reDrawLeftTable;
                pop.ShowDialog();                
            }
             
            if (_currentPt.X >= _fleftTableWidth + 5 * _fColumnWidth && _currentPt.X <= _nActualWidth)
            {
                var pop = new RightEditLayerWnd();
                pop.Init(m_cCklRightData);
                    pop.actionRedrawRightTable = reDrawRightTable;
                pop.ShowDialog();
            }
        }

        /// <summary>
        /// Adds a layer boundary at the right-clicked depth. Clicks at or above the first valid
        /// test point's depth are ignored silently.
        /// </summary>
        private void addLayering(object sender, RoutedEventArgs e) //添加该行
        {
            float depth = DrawImageTool.pixelToDepth((float) _recordPt.Y, m_cCklAnalysisParams.Ruler);
            float minDepth = 0;
            minDepth = App.CAppFile.LstCCklSection[0].TestPointList.Where(p => p.IsValid).FirstOrDefault().SourDepth;

            if (MyMath.LessThanEqual(depth, minDepth))
            {
                return;
            }
            // A boundary must be at least 0.5 m from every existing boundary on its side and from
            // that first depth. With the first depth at 1.0 and a boundary at 3.0, a click at 3.3
            // is refused, while 4.0 is added and the list is re-sorted into a new list.
            if (_currentPt.X <= _fleftTableWidth && _currentPt.X >= _fLeftMargin)
            {
                if (m_cCklLeftData.Count > 0)
                {
                    for (int i = 0; i < m_cCklLeftData.Count; i++)
                    {
                        if (MyMath.LessThan(Math.Abs(m_cCklLeftData[i].LayerBottomDepth - depth), 0.5f))
                        {
                            MessageBox.Show("两层之间的距离不能小于0.5m！");
                            return;
                        }
                    }
                }

                if (MyMath.GreaterThanEqual(Math.Abs(minDepth - depth), 0.5f))
                {
                    m_cCklLeftData.Add(new CCklLeftLayer
                    {
                        LayerBottomDepth = depth
                    });
                    m_cCklLeftData =
                        m_cCklLeftData.OrderBy(p => p.LayerBottomDepth).ToList();
                }
                else
                {
                    MessageBox.Show("两层之间的距离不能小于0.5m！");
                    return;
                }
            }

            // The same rule applies to the right-table layers, with the check made against their
            // Depth values.
            if (_currentPt.X >= _fleftTableWidth + 5 * _fColumnWidth && _currentPt.X <= _nActualWidth)
            {
                if (m_cCklRightData.Count > 0)
                {
                    for (int i = 0; i < m_cCklRightData.Count; i++)
                    {
                        if (MyMath.LessThan(Math.Abs(m_cCklRightData[i].Depth - depth), 0.5f))
                        {
                            MessageBox.Show("两层之间的距离不能小于0.5m！");
                            return;
                        }
                    }
                }

                if (MyMath.GreaterThanEqual(Math.Abs(minDepth - depth), 0.5f))
                {
                    m_cCklRightData.Add(new CCklRightLayer
                    {
                        Depth = depth
                    });
                    m_cCklRightData =
                        m_cCklRightData.OrderBy(p => p.Depth).ToList();
                }
                else
                {
                    MessageBox.Show("两层之间的距离不能小于0.5m！");
                    return;
                }
            }

            currentSelectIndex = -1;
            RefreshStaff();
        }

        /// <summary>
        /// Sorts the chosen side by depth, reassigning the field, and returns the first layer whose
        /// bottom pixel is at or below currentY, which is the row containing it. With bottoms at
        /// 200 and 350 px, y 250 gives 1 and y 400 gives −1.
        /// </summary>
        private int getIndexLayer(float currentY, bool isLeft)
        {
            int index = -1;
            if (isLeft)
            {
                m_cCklLeftData =
                    m_cCklLeftData.OrderBy(p => p.LayerBottomDepth).ToList();
                for (int i = 0; i < m_cCklLeftData.Count; i++)
                {
                    if (MyMath.LessThanEqual(currentY,
                        DrawImageTool.calculatePixelHeight(m_cCklLeftData[i].LayerBottomDepth,
                            m_cCklAnalysisParams.Ruler)))
                    {
                        index = i;
                        break;
                    }
                }
            }
            else
            {
                m_cCklRightData =
                    m_cCklRightData.OrderBy(p => p.Depth).ToList();
                for (int i = 0; i < m_cCklRightData.Count; i++)
                {
                    if (MyMath.LessThanEqual(currentY,
                        DrawImageTool.calculatePixelHeight(m_cCklRightData[i].Depth,
                            m_cCklAnalysisParams.Ruler)))
                    {
                        index = i;
                        break;
                    }
                }
            }

            return index;
        }

        #endregion
    }
}
