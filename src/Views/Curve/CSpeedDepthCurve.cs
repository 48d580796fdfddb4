/*
 * Plots each data row's WaveVelocityDifference against depth as a polyline in the inherited
 * _bitmapFull, with an optional depth ruler on the left and a mouse crosshair on top. setValue
 * must run first: it stores the speed rows and test points, narrows both to section 0's Head to
 * End range when the ruler is drawn for a single curve, and sets SpeedStart and SpeedEnd.
 * PrepareDraw turns the control size, point count and speed range into margins, ratios and a start
 * position. DrawRuler and DrawWave then read those values from shared fields. CreateBitmap sizes
 * the bitmap, and DrawRuler, DrawWave and DrawBorder paint into it through System.Drawing, while
 * OnRender stretches it over the control and the mouse handlers map clicks to SelectedIndex.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Linq;
using TELLEVIK.Tools;
using TELLEVIK.Models;
using TELLEVIK.Models.FileFormat;
using System.Windows.Input;

namespace TELLEVIK.Views.Curve
{
    public class CSpeedDepthCurve : CCurveBase
    {
        #region 构造函数

        public CSpeedDepthCurve()
        {
        }

        #endregion
        #region  依赖属性

        public static readonly DependencyProperty IsDrawYAxisProperty;
        public static readonly DependencyProperty IsDrawXAxisProperty;
        public static readonly DependencyProperty SpeedStartProperty;
        public static readonly DependencyProperty SpeedEndProperty;
        public static readonly DependencyProperty IsCombineCurveProperty;

        public bool IsDrawYAxis
        {
            get { return (bool)GetValue(IsDrawYAxisProperty); }
            set { SetValue(IsDrawYAxisProperty, value); }
        }

        public bool IsDrawXAxis
        {
            get { return (bool)GetValue(IsDrawXAxisProperty); }
            set { SetValue(IsDrawXAxisProperty, value); }
        }

        public float SpeedStart
        {
            get { return (float)GetValue(SpeedStartProperty); }
            set { SetValue(SpeedStartProperty, value); }
        }

        public float SpeedEnd
        {
            get { return (float)GetValue(SpeedEndProperty); }
            set { SetValue(SpeedEndProperty, value); }
        }

        public bool IsCombineCurve
        {
            get { return (bool)GetValue(IsCombineCurveProperty); }
            set { SetValue(IsCombineCurveProperty, value); }
        }

        /// <summary>
        /// Both speed bounds default to 0, so OnRender shows a blank bitmap until setValue supplies
        /// a range. The style key override makes the control look up a style keyed to its own type.
        /// </summary>
        static CSpeedDepthCurve()
        {
            IsDrawYAxisProperty = DependencyProperty.Register("IsDrawYAxis", typeof(bool), typeof(CSpeedDepthCurve), new PropertyMetadata(false));
            IsDrawXAxisProperty = DependencyProperty.Register("IsDrawXAxis", typeof(bool), typeof(CSpeedDepthCurve), new PropertyMetadata(false));
            SpeedStartProperty = DependencyProperty.Register("SpeedStart", typeof(float), typeof(CSpeedDepthCurve), new PropertyMetadata((float)0));
            SpeedEndProperty = DependencyProperty.Register("SpeedEnd", typeof(float), typeof(CSpeedDepthCurve), new PropertyMetadata((float)0));
            IsCombineCurveProperty = DependencyProperty.Register("IsCombineCurve", typeof(bool), typeof(CSpeedDepthCurve), new PropertyMetadata(false));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CSpeedDepthCurve), new FrameworkPropertyMetadata(typeof(CSpeedDepthCurve)));
        }

        #endregion

        #region OnInitialized
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            ShareElement.IsInDesignMode(this);
        }
        #endregion

        #region  覆盖函数

        /// <summary>
        /// 当模板应用程序到时。
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// 这是主绘图代码
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            if (!App.CAppFile.IsOpen)
                return;



            // An empty speed range would make the X mapping divide by zero. Instead, a fresh blank
            // bitmap of the last computed pixel size replaces the cached one and is drawn.
            if (MyMath.Equal(this.SpeedEnd, this.SpeedStart))
            {
                this._bitmapFull = null;
                GC.Collect();
                _bitmapFull = DrawImageTool.CreateWriteableBitmap(_bitmapFullWidth, _bitmapFullHeight, 96, 96);
                var m_rect = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
                drawingContext.DrawImage(_bitmapFull, m_rect);
                return;
            }

            if (_bitmapFull != null)
            {
                var m_rect = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
                drawingContext.DrawImage(_bitmapFull, m_rect);

            }
            // Mouse down and mouse leave clear _isDisplayMouseLine, so the next render skips the
            // crosshair once. It is set back to true here so later renders draw it again.
            if (this._cursorInfo != null)
            {
                if (this._isDisplayMouseLine)
                {
                    this.DrawMousePointLines(drawingContext);
                }
                this._isDisplayMouseLine = true;
            }
        }
        #endregion

        #region  自有函数
        /// <summary>
        /// Space kept below the plot: 20 by default and set to 0 by PrepareDraw when the depth
        /// ruler is drawn.
        /// </summary>
        private float _bottomPadding = 20;
        /// <summary>
        /// 速度衰减列表
        /// </summary>
        public List<CDataTableInfo> m_lstSpeedDepthInfos = new List<CDataTableInfo>();
        /// <summary>
        ///区段测试点列表
        /// </summary>
        List<CCklTestPoint> m_lstcCklTestPoints = new List<CCklTestPoint>();
        /// <summary>
        /// 准备绘图参数
        /// </summary>
        protected override void PrepareDraw()
        {
            // Returns before any ratio is computed when there is no height, no test points or an
            // empty speed range, leaving the previous layout fields in place.
            base.PrepareDraw();
            //像素宽和高
            this._bitmapFullWidth = (int)DrawImageTool.IndependentdeviceToPixel(this.ActualWidth);
            this._bitmapFullHeight = (int)DrawImageTool.IndependentdeviceToPixel(this.ActualHeight);
            if (this._bitmapFullHeight == 0 || m_lstcCklTestPoints.Count <= 0 || MyMath.Equal(this.SpeedStart, this.SpeedEnd))
                return;
            // With the depth ruler, 30 px on the left holds the labels, the plot uses the full
            // height, and the ruler spans the smallest to the largest SourDepth.
            if (this.IsDrawYAxis)
            {
                this._leftMarginPixel = 30;
                this._topMarginPixel = 0;
                this._bottomPadding = 0;
                this._minY = m_lstcCklTestPoints.Min(p => p.SourDepth);
                this._maxY = m_lstcCklTestPoints.Max(p => p.SourDepth);
            }

            // Without the ruler the curve is lowered by half a row. For example, 220 px high with
            // 20 px padding and 9 points gives (220 − 20) / 10 / 2 = 10 px.
            this._topPadding = !this.IsDrawYAxis ? (float)(this.ActualHeight - this._bottomPadding) / (m_lstcCklTestPoints.Count() + 1) / 2 : 0;//垫高1/2个采样点

            if (m_lstSpeedDepthInfos.Count <= 0) return;
            //计算出像素的宽高
            var psrTestPointHeight = (float)(this.ActualHeight - this._bottomPadding - this._topMarginPixel - this._topPadding) / (m_lstcCklTestPoints.Count() + 2);
            // Two row heights go to the bottom margin. With the example above, each row is (220 −
            // 20 − 0 − 10) / 11 ≈ 17.3 px, so the margin is about 34.5 px.
            this._bottomMarginPixel = 2 * psrTestPointHeight;
            this._heightMap = (float)(this.ActualHeight - this._bottomPadding);
            // Example: 330 px wide with a 30 px left margin and speeds 0 to 10 gives 30 px per
            // speed unit.
            this._pixelRatioX = (this._bitmapFullWidth - this._leftMarginPixel) / ((float)this.SpeedEnd - (float)this.SpeedStart);
            this._pixelRatioY = MyMath.ConvertFloatTo2(this._heightMap / m_lstSpeedDepthInfos.Count());
            if (this.IsDrawYAxis)
            {
                // With the ruler the divisor is the row count minus one, so the first row sits at
                // the top and the last at the bottom. For example, 200 px and 5 rows gives 50 px,
                // with rows at 0, 50, 100, 150 and 200.
                this._pixelRatioY = MyMath.ConvertFloatTo2(this._heightMap / (m_lstSpeedDepthInfos.Count() - 1));
            }
            this.startX = this._leftMarginPixel;
            this.startY = this._topMarginPixel + this._topPadding;
        }
        /// <summary>
        /// Plot height, which is ActualHeight less the bottom padding. PrepareDraw, DrawRuler and
        /// DrawWave all base row heights on it.
        /// </summary>
        float _heightMap;
        /// <summary>
        /// 鼠标水平和垂直线
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void DrawMousePointLines(DrawingContext drawingContext)
        {
            base.DrawMousePointLines(drawingContext);

            // No crosshair is drawn left of the plot area or within 3 px of the right edge.
            if (this._currentPt.X < this._borderThickness + this._leftMarginPixel || this._currentPt.X > this.ActualWidth - 3)
            {
                return;
            }
            var myPen2 = new Pen(new SolidColorBrush(Colors.Green), this._borderThickness / 2);
            // When Y lies above the plot or in the bottom padding, no horizontal line is drawn.
            // Only a Y of exactly −1 still gets the vertical line.
            if (this._currentPt.Y < this._borderThickness + this._topMarginPixel || this._currentPt.Y > this.ActualHeight - this._bottomPadding - 3)//图例区域
            {
                if (this._currentPt.Y == -1)
                {
                    drawingContext.DrawLine(myPen2, new Point(this._currentPt.X, this._borderThickness), new Point(this._currentPt.X, this.ActualHeight - this._bottomPadding)); //垂直线
                }
                myPen2 = null;
                return;
            }
            drawingContext.DrawLine(myPen2, new Point(this._currentPt.X, this._borderThickness), new Point(this._currentPt.X, this.ActualHeight - this._bottomPadding)); //垂直线
            // The horizontal line runs from the left margin to the right border.
            drawingContext.DrawLine(myPen2, new Point(this._borderThickness + this._leftMarginPixel, this._currentPt.Y), new Point(this.ActualWidth - this._borderThickness, this._currentPt.Y)); //水平线
            myPen2 = null;
        }
        /// <summary>
        /// 鼠标按下选中当前行
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Clicks change nothing unless SelectedIndex is already zero or more.
            if (SelectedIndex < 0)
            {
                return;
            }

            this.Focus();
            var tempPt = e.GetPosition(this);
            var newIndex = this.MouseYToDepthIndex(tempPt);//根据鼠标坐标，换算成当前行
            // The row from MouseYToDepthIndex is clamped to the range 0 to point count − 1. With
            // 10 test points, −3 becomes 0 and 12 becomes 9.
            this.SelectedIndex = newIndex < 0 ? 0 : newIndex;
            this.SelectedIndex = this.SelectedIndex < m_lstcCklTestPoints.Count - 1 ? this.SelectedIndex : m_lstcCklTestPoints.Count - 1;
            _isDisplayMouseLine = false;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            _isDisplayMouseLine = false;
            // Repaints with the crosshair hidden once the pointer has left.
            InvalidateVisual();
        }
        /// <summary>
        /// 绘制深度曲线背景图
        /// </summary>
        protected override void DrawFullBitmap()
        {
            base.DrawFullBitmap();
        }
        /// <summary>
        /// 绘制深度标尺
        /// </summary>
        /// <param name="backBufferGraphics"></param>
        protected override void DrawRuler(System.Drawing.Graphics backBufferGraphics)
        {
            // The depth ruler is drawn only when IsDrawYAxis is set and there are sections and
            // test points.
            base.DrawRuler(backBufferGraphics);

            if (this._listCCklSection.Count() <= 0)
            {
                return;
            }
            if (m_lstcCklTestPoints.Count() <= 0)
            {
                return;
            }

            var blackPen = new System.Drawing.Pen(System.Drawing.Color.Black, 1);
            var blackFont = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            if (this.IsDrawYAxis)
            {
                var startX = (float)0;
                var startY = (float)0;
                var nPowOf10 = 1;
                // Move / 1000 is used as the depth step between neighbouring test points. ValueNum
                // counts such steps between the smallest and the largest depth.
                var fMove = this._listCCklSection[CurveNumber].Move / 1000.0f;
                int ValueNum = (int)((this._maxY - this._minY) / fMove);
                // Within this branch IsDrawYAxis is true, so only IsCombineCurve decides the step.
                // Combined curves step by _heightMap / ValueNum, and single curves by _heightMap /
                // (rows − 1), the unrounded spacing PrepareDraw uses.
                var cellHeight = !this.IsDrawYAxis || this.IsCombineCurve ? this._heightMap / ValueNum : this._heightMap / (m_lstSpeedDepthInfos.Count - 1);
                // This axis line at the left margin runs from the top margin to the plot bottom
                // and serves as the plot's left border.
                backBufferGraphics.DrawLine(blackPen, 0 + _leftMarginPixel, _topMarginPixel, 0 + _leftMarginPixel, _bitmapFullHeight - _bottomPadding);
                if (m_lstSpeedDepthInfos.Count <= 0)
                {
                    blackPen.Dispose();
                    blackFont.Dispose();
                    return;
                }
                // Only BigCellUnitValue from the result is used below.
                var rulerInfo = calculateRuler(backBufferGraphics, (float)this.ActualHeight - _bottomPadding, m_lstcCklTestPoints.Count(), this._maxY, this._fontRule, false);
                // A fractional step is scaled to an integer so the tick tests can use %. For
                // example, 0.25 has two decimals, which gives nPowOf10 = 100 and nMove = 25; a
                // step of 1 or more keeps nPowOf10 = 1.
                if (fMove < 1)
                {
                    var nDecimalPointDigits = fMove.ToString(System.Globalization.CultureInfo.InvariantCulture).Split('.')[1].Length;
                    nPowOf10 = (int)Math.Pow(10, nDecimalPointDigits);
                }
                var nMove = (int)(fMove * nPowOf10);
                // The big-tick interval is raised to a multiple of nPowOf10 so big ticks land on
                // whole depths. For example, 30 becomes 100, and small ticks then fall every 100 /
                // 5 = 20 scaled units.
                while (rulerInfo.BigCellUnitValue % nPowOf10 != 0)
                {
                    rulerInfo.BigCellUnitValue += 1;
                }
                var nSmallRuleNum = (int)(rulerInfo.BigCellUnitValue / 5);

                var nMaxYValue = backBufferGraphics.MeasureString(this._maxY.ToString(), this._fontRule);
                float nValue = Convert.ToUInt16(0f);
                // nValue walks from 0 to the largest depth in scaled units, one depth step per
                // pass. startY moves down one cellHeight on every pass, whether or not a tick is
                // drawn.
                while (MyMath.LessThan(nValue, this._maxY * nPowOf10))
                {
                    // Steps off the small-tick multiples get no tick, and neither does the step
                    // equal to the smallest depth.
                    if (nValue % nSmallRuleNum != 0 || nValue == Convert.ToUInt16(this._minY * nPowOf10))
                    {
                        startY += cellHeight;
                        nValue += nMove;
                        continue;
                    }
                    if (startY > this._bitmapFullHeight - this._bottomPadding)
                    {
                        return;
                    }
                    // Big ticks are 3 × nRuleHeightPx long. They are labelled only while the rows
                    // left to the largest depth, times _pixelRatioY, span at least three label
                    // heights.
                    if (nValue % rulerInfo.BigCellUnitValue == 0)//大刻度
                    {
                        backBufferGraphics.DrawLine(blackPen, startX + this._leftMarginPixel - 3 * nRuleHeightPx, startY, startX + this._leftMarginPixel, startY);
                        if (MyMath.GreaterThanEqual((this._maxY * nPowOf10 - nValue) / nMove * this._pixelRatioY, nMaxYValue.Height * 3))
                        {
                            backBufferGraphics.DrawString((nValue / nPowOf10).ToString(), this._fontRule, blackFont, startX, startY - 5);
                        }
                    }
                    else //小刻度
                    {
                        // Small ticks are nRuleHeightPx long and have no label.
                        backBufferGraphics.DrawLine(blackPen, startX + this._leftMarginPixel - nRuleHeightPx, startY, startX + this._leftMarginPixel, startY);
                    }
                    startY += cellHeight;

                    nValue += nMove;
                }
            }
            blackFont.Dispose();
            blackPen.Dispose();
        }
        /// <summary>
        /// 标尺颗粒度
        /// </summary>
        /// <param name="fLength">长度</param>
        /// <param name="nArryCountValue">数目</param>
        /// <param name="font">字体</param>
        private sRulerInfo calculateRuler(System.Drawing.Graphics backBufferGraphics, float fLength, int nArryCountValue, float fMax, System.Drawing.Font font, bool IsXaxis)
        {

            // These defaults are returned when there are no points or the length is not positive.
            var ruleInfo = new sRulerInfo
            {
                BigCellsNum = 5,
                BigCellUnitValue = 1.0f,
                SmallCellsNum = 10
            };
            if (nArryCountValue <= 0 || MyMath.LessThanEqual(fLength, 0.0f))
                return ruleInfo;
            var nMaxValueWidth = backBufferGraphics.MeasureString(fMax.ToString(), font);
            // Row spacing is widened one step at a time until it fits 2.5 label heights vertically
            // or 6 label widths horizontally. For example, 200 px over 40 points with 12 px labels
            // stops at step 6 (200 / 40 × 6 = 30), giving SmallCellsNum 7, BigCellsNum 1 and
            // BigCellUnitValue 30.
            float lineHeight = fLength / (nArryCountValue + 1);

            int nSmallStep = 1;
            if (IsXaxis)
            {
                while (lineHeight < nMaxValueWidth.Width * 6)
                {
                    nSmallStep++;
                    lineHeight = fLength / nArryCountValue * nSmallStep;
                }
            }
            else
            {
                while (lineHeight < nMaxValueWidth.Height * 2.5)
                {
                    nSmallStep++;
                    lineHeight = fLength / nArryCountValue * nSmallStep;
                }
            }

            ruleInfo.SmallCellsNum = nArryCountValue / nSmallStep + 1;
            ruleInfo.BigCellsNum = ruleInfo.SmallCellsNum / 5;
            ruleInfo.BigCellUnitValue = nSmallStep * 5;
            return ruleInfo;
        }
        /// <summary>
        /// 绘制波形
        /// </summary>
        /// <param name="backBufferGraphics"></param>
        protected override void DrawWave(System.Drawing.Graphics backBufferGraphics)
        {
            base.DrawWave(backBufferGraphics);

            if (this._listCCklSection.Count() <= 0)
            {
                return;
            }
            // Needs at least two speed rows, since each pass draws the segment from one row to the
            // next.
            if (m_lstcCklTestPoints.Count() <= 0 || m_lstSpeedDepthInfos.Count <= 0)
            {
                return;
            }

            var linePen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(TimeLineColor.R, TimeLineColor.G, TimeLineColor.B), 1);
            var selectedPen = new System.Drawing.Pen(System.Drawing.Color.Red, 1);

            this.startX = this._leftMarginPixel;
            float cellHeight = MyMath.ConvertFloatTo2(this._heightMap / m_lstcCklTestPoints.Count());
            // Without the ruler the curve starts at the first point's depth in rows plus half a
            // row. For example, depth 2.0 with a 0.5 step and 10 px rows gives 4 × 10 + 5 = 45 px;
            // with the ruler it starts at 0.
            this.startY = !this.IsDrawYAxis ? this._topMarginPixel + App.CAppFile.LstCCklSection[CurveNumber].TestPointList[0].SourDepth / (_listCCklSection[CurveNumber].Move / 1000.0f) * cellHeight + cellHeight / 2 : 0;
            if (m_lstSpeedDepthInfos.Count <= 1)
            {
                return;
            }
            float maxWidth = this._bitmapFullWidth - this._leftMarginPixel;
            var X = this.startX;
            float nY = 0;
            var X2 = this.startX;
            float nY2 = 0;
            int tempSelectedIndex = this.SelectedIndex;
            // For a single curve with the ruler, the lists begin at section 0's Head, so the
            // selection is shifted by Head. For example, Head 5 and SelectedIndex 8 give row 3,
            // and an index outside the list falls back to row 0.
            if (IsDrawYAxis && !IsCombineCurve)
            {
                tempSelectedIndex = this.SelectedIndex - App.CAppFile.LstCCklSection[0].Head;
                tempSelectedIndex = tempSelectedIndex < 0 || tempSelectedIndex > m_lstSpeedDepthInfos.Count - 1 ? 0 : tempSelectedIndex;
            }
            // Each pass handles the segment from row i to row i + 1 and advances startY by one
            // _pixelRatioY whether or not it draws. Rows therefore keep their positions when some
            // are skipped.
            for (int nNumberIndex = 0; nNumberIndex < m_lstSpeedDepthInfos.Count() - 1; nNumberIndex++)
            {
                if (nNumberIndex == tempSelectedIndex)
                {
                    // The selected row gets a red line across the full width at its y, drawn
                    // before its segment.
                    backBufferGraphics.DrawLine(selectedPen, this.startX, this.startY, _bitmapFullWidth, this.startY);
                }

                if (!this.IsDrawYAxis)
                {
                    // Without the ruler, rows before Head or at or after End of section 0 are
                    // skipped unless curves are combined.
                    if (nNumberIndex < App.CAppFile.LstCCklSection[0].Head || nNumberIndex >= App.CAppFile.LstCCklSection[0].End)
                    {
                        if (!this.IsCombineCurve)
                        {
                            this.startY += this._pixelRatioY;
                            continue;
                        }
                    }
                }
                // Reads the test point at index i + 1, so that list needs an entry for every speed
                // row. A segment is skipped when either end point is invalid.
                if (!this.m_lstcCklTestPoints[nNumberIndex].IsValid || !this.m_lstcCklTestPoints[nNumberIndex + 1].IsValid)
                {
                    this.startY += this._pixelRatioY;
                }
                else
                {
                    // Speeds map linearly from SpeedStart to SpeedEnd onto the plot width and are
                    // clamped at the left margin only. For example, a range of 0 to 10 over 300 px
                    // puts 2.5 at startX + 75.
                    X = this.startX + (float)((this.m_lstSpeedDepthInfos[nNumberIndex].WaveVelocityDifference - this.SpeedStart) / (this.SpeedEnd - this.SpeedStart) * maxWidth);
                    X = X <= this.startX ? this.startX : X;
                    X2 = this.startX + (float)((this.m_lstSpeedDepthInfos[nNumberIndex + 1].WaveVelocityDifference - this.SpeedStart) / (this.SpeedEnd - this.SpeedStart) * maxWidth);
                    X2 = X2 <= this.startX ? this.startX : X2;
                    nY = this.startY;
                    nY2 = nY + this._pixelRatioY;
                    // Both ends are clamped to the plot bottom so segments stay out of the bottom
                    // padding.
                    nY = nY > this._bitmapFullHeight - this._bottomPadding ? this._bitmapFullHeight - this._bottomPadding : nY;
                    nY2 = nY2 > this._bitmapFullHeight - this._bottomPadding ? this._bitmapFullHeight - this._bottomPadding : nY2;
                    backBufferGraphics.DrawLine(linePen, X, nY, X2, nY2);
                    this.startY += this._pixelRatioY;
                }
            }
            linePen.Dispose();
            linePen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(255, 0, 0), 1);//红色
            if (SelectedIndex == -1)
            {
                linePen.Dispose();
                selectedPen.Dispose();
                return;
            }
            linePen.Dispose();
            selectedPen.Dispose();
        }

        float _topPadding;
        float startX;
        float startY;
        /// <summary>
        /// 绘制边框
        /// </summary>
        /// <param name="backBufferGraphics"></param>
        protected override void DrawBorder(System.Drawing.Graphics backBufferGraphics)
        {
            // Draws the right edge and the plot bottom; the left edge is the ruler's axis line
            // when the ruler is drawn.
            base.DrawBorder(backBufferGraphics);
            var blackPen = new System.Drawing.Pen(System.Drawing.Color.Black, _borderThickness);
            //绘制右边线条
            backBufferGraphics.DrawLine(blackPen, this._bitmapFullWidth - _borderThickness - 0, 0, this._bitmapFullWidth - _borderThickness - 0, this._bitmapFullHeight - _bottomPadding);
            //绘制底部右侧边框
            backBufferGraphics.DrawLine(blackPen, _leftMarginPixel, this._bitmapFullHeight - this._bottomPadding, this._bitmapFullWidth - _borderThickness, this._bitmapFullHeight - this._bottomPadding);
            blackPen.Dispose();
        }

        /// <summary>
        /// 获取指定区段的测试点数据
        /// </summary>
        protected override void GetCurrentWavedata()
        {
            base.GetCurrentWavedata();
        }

        /// <summary>
        /// 设置值
        /// </summary>
        public void setValue(List<CDataTableInfo> cSpeedDepthInfos, List<CCklTestPoint> cCklTestPoints, float start, float end)
        {
            // An empty test point list is ignored, keeping the previous data and speed range.
            if (cCklTestPoints.Count <= 0)
            {
                return;
            }
            m_lstSpeedDepthInfos = cSpeedDepthInfos;
            m_lstcCklTestPoints = cCklTestPoints;
            if (this.IsDrawYAxis && !this.IsCombineCurve)
            {

                // Head and End index the unfiltered points to find the section's depth bounds.
                // Speed rows are then kept by NumberIndex from Head to End inclusive, and test
                // points by depth within those bounds.
                float startDepth = cCklTestPoints[App.CAppFile.LstCCklSection[0].Head].SourDepth;
                float endDepth = cCklTestPoints[App.CAppFile.LstCCklSection[0].End].SourDepth;
                m_lstSpeedDepthInfos = cSpeedDepthInfos.Where(p => p.NumberIndex >= App.CAppFile.LstCCklSection[0].Head && p.NumberIndex <= App.CAppFile.LstCCklSection[0].End).ToList();
                m_lstcCklTestPoints = cCklTestPoints.Where(p => MyMath.GreaterThanEqual(p.SourDepth, startDepth) && MyMath.LessThanEqual(p.SourDepth, endDepth)).ToList();
            }
            // 显示状态配置
            SpeedStart = start;
            // The range is set after the lists; OnRender, PrepareDraw and DrawWave read it through
            // these properties.
            SpeedEnd = end;
        }

        /// <summary>
        /// 创建位图
        /// </summary>
        protected override void CreateBitmap()
        {
            base.CreateBitmap();

            // A zero size drops the bitmap. A matching pixel size keeps it; any other size
            // replaces it with a new 96-DPI bitmap after a forced collection.
            if (0 >= _bitmapFullWidth || 0 >= _bitmapFullHeight)
            {
                _bitmapFull = null;
                GC.Collect();
                return;
            }
            var pixelWidth = _bitmapFull == null ? 0 : _bitmapFull.PixelWidth;
            var pixelHeight = _bitmapFull == null ? 0 : _bitmapFull.PixelHeight;
            if (pixelWidth == _bitmapFullWidth && pixelHeight == _bitmapFullHeight)
                return;
            _bitmapFull = null;
            GC.Collect();
            _bitmapFull = DrawImageTool.CreateWriteableBitmap(_bitmapFullWidth, _bitmapFullHeight, 96, 96);
        }

        #endregion
    }
}
