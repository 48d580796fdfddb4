/*
 * A WPF control that plots the waveform of one selected test point from one curve section on a
 * rectangular single-axis chart, with a red timeline and a green mouse guide line drawn on top.
 * PrepareDraw picks the current test point and computes the amplitude range and pixel scales into
 * fields shared with the base class. DrawRuler, DrawWave and DrawBorder then paint axes, ticks,
 * labels and the trace into the cached bitmap, and OnRender scales that bitmap into the control. A
 * left click writes a new TimeIndex into the selected test point, which moves the red timeline,
 * and _isDisplayMouseLine decides whether the next render also shows the guide line.
 */
namespace TELLEVIK.Views.Curve
{
    using System.Windows;
    using System.Windows.Input; // MouseEventArgs
    using System.Windows.Media;
    using System;
    using System.Linq;
    using System.Drawing;
    using TELLEVIK.Tools;
    using TELLEVIK.Models.FileFormat;
    using Pen = System.Drawing.Pen;
    using Color = System.Drawing.Color;
    using Point = System.Windows.Point;
    // 单轴图的矩形形式
    public class CSingleAxisCurve : CCurveBase
    {
        public static readonly DependencyProperty DepthDescriptionProperty;
        public static readonly DependencyProperty SliderVisibilityProperty;
        public static readonly DependencyProperty WaveHeightProperty;
        /// <summary>
        /// Horizontal insets used only by OnRender to place the cached bitmap; both are zero, so
        /// the bitmap spans the full control width.
        /// </summary>
        private double _dLeftMargin = 0;
        private double _dRightMargin = 0;
        private double _dHorAxisHeight = 30d;
        private float _fHorAxisHeightPixel = 30f;
        /// <summary>
        /// Registers the three dependency properties with defaults of "19.6", Visible and 1.0. It
        /// also overrides DefaultStyleKey, so WPF looks up a style keyed to this exact type rather
        /// than the base class.
        /// </summary>
        static CSingleAxisCurve()
        {
            CSingleAxisCurve.DepthDescriptionProperty = DependencyProperty.Register(
                "DepthDescription",
                typeof(string),
                typeof(CSingleAxisCurve),
                new PropertyMetadata("19.6")
                );
            CSingleAxisCurve.SliderVisibilityProperty =
                DependencyProperty.Register(
                "SliderVisibility", typeof(Visibility), typeof(CSingleAxisCurve),
                new PropertyMetadata(Visibility.Visible)
                );
            CSingleAxisCurve.WaveHeightProperty =
             DependencyProperty.Register(
             "WaveHeight", typeof(double), typeof(CSingleAxisCurve), new PropertyMetadata((double)(1))
             );
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CSingleAxisCurve),
            new FrameworkPropertyMetadata(typeof(CSingleAxisCurve)));
        }

        // 深度说明
        public string DepthDescription
        {
            get { return (string)GetValue(DepthDescriptionProperty); }
            set { SetValue(DepthDescriptionProperty, value); }
        }
        // slider是否显示为两边的滑块，可用于获取截面起始绝对时间
        public Visibility SliderVisibility
        {
            get { return (Visibility)GetValue(SliderVisibilityProperty); }
            set { SetValue(SliderVisibilityProperty, value); }
        }


        // 显示高度，用于滑动条
        public double WaveHeight
        {
            get { return (double)GetValue(WaveHeightProperty); }
            set { SetValue(WaveHeightProperty, value); }
        }


        CCklTestPoint _currentCCklTestPoint = new CCklTestPoint();//当前fBuffer不设置，为默认值，波形默认显示为直线


        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);
            // 设计阶段，Visual Studio会调用这个方法加载控件
            if (ShareElement.IsInDesignMode(this)) { }


        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

        }
        /// <summary>
        /// Gates the one-time copy of the bitmap height into WaveHeight inside initProperty, so
        /// later changes to WaveHeight are not overwritten on each prepare.
        /// </summary>
        public bool _isFirstPrepare = true;

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Horizontal space left for the bitmap after the two insets; with zero insets this
            // equals ActualWidth.
            double width = this.ActualWidth - _dLeftMargin - _dRightMargin;

            if (null != _bitmapFull)
            {
                Rect rect = new Rect(_dLeftMargin, 0, width, this.ActualHeight);
                drawingContext.DrawImage(_bitmapFull, rect);
            }


            // The overlays need a section, a test point and a valid selection, so nothing past the
            // bitmap is drawn otherwise.
            if (_listCCklSection.Count() <= 0) return;
            if (_listCCklTestPoint.Count() <= 0) return;
            if (SelectedIndex >= _listCCklTestPoint.Count || SelectedIndex < 0) return;
            // The timeline position is the delay plus TimeIndex times the section's
            // SamplingFrequency, converted to pixels by ToPoint inside DrawAcousticTimeline; for
            // example delay 10, TimeIndex 50 and factor 0.4 give 30.
            DrawAcousticTimeline(drawingContext, _delayX + _listCCklTestPoint[SelectedIndex].TimeIndex * _listCCklSection[CurveNumber].SamplingFrequency);
            if (_isDisplayMouseLine)
            {
                DrawMousePointLines(drawingContext);
            }
            // Re-arms the guide line so that only the single render right after a click or a mouse
            // leave skips it.
            _isDisplayMouseLine = true;
        }





        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Clicks are ignored when no file is open or the selection is outside the test point
            // list, so the index below stays in range.
            if (SelectedIndex < 0 || !App.CAppFile.IsOpen || SelectedIndex >= _listCCklTestPoint.Count)
            {
                return;
            }
            Point currentPoint = e.GetPosition(this);
            _currentPt.X = currentPoint.X;
            _currentPt.Y = currentPoint.Y;
            // Stores the clicked time index in the shared test point, so the timeline redrawn by
            // OnRender follows the click.
            _listCCklTestPoint[SelectedIndex].TimeIndex = MouseXToTimeIndex(currentPoint);
            // Suppresses the green guide line for this render, so only the red timeline marks the
            // click.
            _isDisplayMouseLine = false;
            InvalidateVisual();
        }

        /// <summary>
        /// Hides the guide line on the next render once the pointer leaves the control.
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            _isDisplayMouseLine = false;
            InvalidateVisual();
        }

        protected override void DrawFullBitmap()
        {
            base.DrawFullBitmap();
            if (null == _bitmapFull) return;
        }

        /// <summary>
        /// Fixed pixel margins are set before the guards, so the ruler and wave use them even when
        /// there is no data or selection.
        /// </summary>
        protected override void PrepareDraw()
        {
            base.PrepareDraw();
            _topMarginPixel = 3;
            _leftMarginPixel = 10;
            _AxisMarginPixel = 10f;
            if (_listCCklSection.Count() <= 0) return;
            if (_listCCklTestPoint.Count() <= 0) return;
            if (SelectedIndex >= _listCCklTestPoint.Count || SelectedIndex < 0) return;
            _currentCCklTestPoint = _listCCklTestPoint[SelectedIndex];

            // The amplitude range comes from converting the raw extremes 0 and 4095 through the
            // current algorithm with this section's channel gain.
            _minY = App.CAppFile.CurrentAlgorithm.getCurA(0, _listCCklSection[CurveNumber].ChannelGain);
            _maxY = App.CAppFile.CurrentAlgorithm.getCurA(4095, _listCCklSection[CurveNumber].ChannelGain);

            // A zero amplitude or time span would make the scale divisions below meaningless, so
            // preparation stops here.
            if (_maxY == _minY) return;
            if (_maxX - _minX == 0) return;
            initProperty();
            // Because of operator precedence, the +1 applies only when |max| is larger; min -1.2
            // and max 3.4 give 4.4, which becomes 4.
            int nMaxValue = Convert.ToInt32(MyMath.GreaterThanEqual(Math.Abs(_minY), Math.Abs(_maxY)) ? Math.Abs(_minY) : Math.Abs(_maxY) + 1);
            // 像素/单位长度
            _pixelRatioX = (float)((this.ActualWidth - 2f * _borderThickness - _leftMarginPixel - _AxisMarginPixel) / _listCCklSection[CurveNumber].DatLen);
            // Each branch leaves a 10/8 headroom, so the trace fills about 80% of the usable
            // height; for WaveHeight 200 and margin 3, a span from -0.5 to 0.5 gives 194 / 1.25 =
            // 155.2 px per unit.
            if (Math.Abs(_maxY) < 1 && Math.Abs(_minY) < 1)
            {
                _pixelRatioY = (float)(WaveHeight - 2f * _topMarginPixel) / ((_maxY - _minY) * 10 / 8);
            }
            else
            {
                // The scale is symmetric about zero; with nMaxValue 4 it is 194 / 10 = 19.4 px per
                // unit.
                _pixelRatioY = (float)(WaveHeight - 2f * _topMarginPixel) / (nMaxValue * 2 * 10 / 8f);
            }
        }

        /// <summary>
        /// Builds the caption, numbering test points relative to the section's Head, and seeds the
        /// time index of the selected point. It also, once only, sets WaveHeight to the bitmap
        /// height.
        /// </summary>
        private void initProperty()
        {
            int headSection = App.CAppFile.LstCCklSection[CurveNumber].Head;
            if (_currentCCklTestPoint.IsValid)
            {
                DepthDescription = "当前显示的是第" + (SelectedIndex - headSection) + "个测点";
            }
            else
            {
                DepthDescription = "测点" + (SelectedIndex - headSection) + "数据为空";
            }
            // A TimeIndex of 0 is treated as unset and is replaced on every prepare, including
            // after a click at index 0; first sound time 120 with delay 20 gives 100, and a result
            // below zero is clamped to 0.
            if (_listCCklTestPoint[SelectedIndex].TimeIndex == 0)
            {
                _listCCklTestPoint[SelectedIndex].TimeIndex = (_currentCCklTestPoint.FirstSoundTime < _delayX ? 0 : (int)(_currentCCklTestPoint.FirstSoundTime - _delayX));
            }
            if (_bitmapFullHeight != 0 && _isFirstPrepare)
            {
                _isFirstPrepare = false;
                WaveHeight = _bitmapFullHeight;
            }

        }

        /// <summary>
        /// Draws both axes through the bitmap's vertical middle, each with an arrowhead, the unit
        /// labels and the caption. It then draws the time ticks and mirrored amplitude ticks.
        /// </summary>
        protected override void DrawRuler(System.Drawing.Graphics backBufferGraphics)
        {
            base.DrawRuler(backBufferGraphics);
            if (_listCCklSection.Count() <= 0) return;
            if (_listCCklTestPoint.Count() <= 0) return;
            Pen pen = new Pen(Color.Black, _borderThickness);
            SolidBrush brush = new SolidBrush(Color.Black);
            // 绘制坐标轴
            backBufferGraphics.DrawLine(pen,
                _leftMarginPixel + _borderThickness,
                _bitmapFullHeight / 2, _bitmapFullWidth, _bitmapFullHeight / 2);
            // These two strokes form the arrowhead at the right end of the time axis.
            backBufferGraphics.DrawLine(pen, _bitmapFullWidth - _AxisMarginPixel, _bitmapFullHeight / 2 - _AxisMarginPixel / 2, _bitmapFullWidth, _bitmapFullHeight / 2);
            backBufferGraphics.DrawLine(pen, _bitmapFullWidth - _AxisMarginPixel, _bitmapFullHeight / 2 + _AxisMarginPixel / 2, _bitmapFullWidth, _bitmapFullHeight / 2);

            backBufferGraphics.DrawLine(pen, _leftMarginPixel + _borderThickness, _topMarginPixel, _leftMarginPixel + _borderThickness, _bitmapFullHeight - _topMarginPixel);
            // These two strokes form the arrowhead at the top of the amplitude axis.
            backBufferGraphics.DrawLine(pen, _leftMarginPixel - _AxisMarginPixel / 2 - _borderThickness, _topMarginPixel + _AxisMarginPixel, _leftMarginPixel + _borderThickness, _topMarginPixel);
            backBufferGraphics.DrawLine(pen, _leftMarginPixel + _AxisMarginPixel / 2 + _borderThickness, _topMarginPixel + _AxisMarginPixel, _leftMarginPixel + _borderThickness, _topMarginPixel);

            /*绘制单位*/
            int nFontHeight = _bitmapFullHeight / 15;
            // The label font grows with the bitmap, at 1/15 of its height.
            Font font = new Font("微软雅黑", nFontHeight);
            backBufferGraphics.DrawString("A(mv)", font, brush, (float)(_bitmapFullWidth * 0.02), (float)(_bitmapFullHeight * 0.05));
            backBufferGraphics.DrawString("T(us)", font, brush, (float)(_bitmapFullWidth * 0.95), (float)(_bitmapFullHeight * 0.65));
            font = new Font("微软雅黑", nFontHeight + 2);
            SizeF fSize = backBufferGraphics.MeasureString(DepthDescription, font);
            backBufferGraphics.DrawString(DepthDescription, font, brush, (float)(_bitmapFullWidth * 0.8), (float)(_bitmapFullHeight * 0.8));

            //x方向画刻度
            float fRulerX = _leftMarginPixel + _borderThickness;
            //像素/长度
            float fRatio = (float)((this.ActualWidth - 2f * _borderThickness - _leftMarginPixel - _AxisMarginPixel) / (_maxX - _minX));
            // Steps one time unit at a time, moving fRatio pixels per step; the first value and
            // every multiple of 100 get a label, and the multiples also get a tick. For example
            // _minX 0 and _maxX 500 label 0, 100, 200, 300, 400 and 500.
            for (float i = _minX; i <= _maxX; i++)
            {
                if (i == _minX)
                {
                    backBufferGraphics.DrawString(i.ToString(), _fontRule, brush, fRulerX - _AxisMarginPixel /2, _bitmapFullHeight / 2 + nRuleHeightPx / 2);
                    fRulerX += fRatio;
                }
                else if (i % 100 == 0)
                {
                    backBufferGraphics.DrawLine(pen, fRulerX, _bitmapFullHeight / 2 - 2 * nRuleHeightPx, fRulerX, _bitmapFullHeight / 2);
                    backBufferGraphics.DrawString(i.ToString(), _fontRule, brush, fRulerX, _bitmapFullHeight / 2 + nRuleHeightPx * 2);
                    fRulerX += fRatio;
                }
                else
                {
                    fRulerX += fRatio;
                }
            }
            //y方向画刻度
            if (Math.Abs(_maxY) < 1 && Math.Abs(_minY) < 1) return;
            // The positive ticks climb from the middle and the negative ticks mirror them
            // downward.
            float fRulerY = _bitmapFullHeight / 2;
            float fRulerY2 = _bitmapFullHeight / 2;
            fRulerX = _leftMarginPixel + _borderThickness;
            // When WaveHeight exceeds the bitmap height, only part of the amplitude range is
            // visible; bitmap 200 and WaveHeight 400 give 0.5, so a peak of 100 yields 50 labelled
            // units.
            float nDamp = _bitmapFullHeight / (float)WaveHeight;
            var nArryCountValue = MyMath.GreaterThanEqual(Math.Abs(_minY), Math.Abs(_maxY)) ? Math.Abs(_minY) : Math.Abs(_maxY);
            nArryCountValue = nArryCountValue * nDamp;
            var nArryCount = Convert.ToInt32(nArryCountValue);
            var rulerData = calculateRuler(backBufferGraphics, _bitmapFullHeight / 2, nArryCount, nArryCountValue, _fontRule);
            var fRatioY = (float)(_bitmapFullHeight - 2f * _topMarginPixel) / (nArryCount * 2);//绘制波形时用的参数，绘制刻度时应另外计算

            // The tick step equals the unit chosen by calculateRuler and is raised to a multiple
            // of 5 when above 5: a unit of 7 becomes 10, while 3 stays 3.
            int nNumOfCell = (int)(rulerData.BigCellUnitValue / 5);
            while (nNumOfCell % 5 != 0 && nNumOfCell > 5)
            {
                nNumOfCell++;
            }
            // Draws a pair of ticks every nNumOfCell units, labelled i above the axis and -i below
            // it.
            for (int i = 0; i < nArryCount; i++)
            {
                if (i % nNumOfCell == 0 && i != 0)
                {
                    backBufferGraphics.DrawLine(pen, fRulerX, fRulerY, fRulerX + nRuleHeightPx * 2, fRulerY);
                    backBufferGraphics.DrawString(i.ToString(), _fontRule, brush, fRulerX + nRuleHeightPx * 2, fRulerY - 5);

                    backBufferGraphics.DrawLine(pen, fRulerX, fRulerY2, fRulerX + nRuleHeightPx * 2, fRulerY2);
                    backBufferGraphics.DrawString((-i).ToString(), _fontRule, brush, fRulerX + nRuleHeightPx * 2 + 5, fRulerY2 - 5);
                }
                fRulerY -= fRatioY;
                fRulerY2 += fRatioY;
            }
            pen.Dispose();
            brush.Dispose();
            font.Dispose();

        }

        /// <summary>
        /// The third argument carries the integer unit count and the fourth the value whose text is
        /// measured. The unit grows until one step is at least twice the label height. For example
        /// a length of 100 and a count of 50 give 2 px per unit; with 12 px labels the unit reaches
        /// 12, SmallCellsNum becomes 5 and BigCellUnitValue 60.
        /// </summary>
        private sRulerInfo calculateRuler(Graphics backBufferGraphics, float fLength, float nArryCountValue, float fMax, Font font)
        {
            sRulerInfo sr = new sRulerInfo() { BigCellsNum = 5, BigCellUnitValue = 1f, SmallCellsNum = 10 };
            if (nArryCountValue <= 0 || MyMath.LessThanEqual(fLength, 0)) return sr;
            SizeF sizeF = backBufferGraphics.MeasureString(fMax.ToString(), font);
            float nCellHeight = fLength / nArryCountValue;
            int nUnitValue = 1;
            while (MyMath.LessThan(nCellHeight, sizeF.Height * 2))
            {
                nUnitValue++;
                nCellHeight = ((fLength / nArryCountValue) * nUnitValue);
            }
            sr.SmallCellsNum = (int)(nArryCountValue / nUnitValue) + 1;
            sr.BigCellsNum = sr.SmallCellsNum / 5;
            sr.BigCellUnitValue = nUnitValue * 5;
            return sr;
        }

        /// <summary>
        /// Centers a band of height WaveHeight on the bitmap. When the band is taller than the
        /// bitmap, the top offset goes negative and the excess is clipped evenly: WaveHeight 400,
        /// bitmap 200 and margin 3 give -97.
        /// </summary>
        protected override void DrawWave(System.Drawing.Graphics backBufferGraphics)
        {
            base.DrawWave(backBufferGraphics);
            if (_listCCklSection.Count() <= 0) return;
            if (_listCCklTestPoint.Count() <= 0) return;
            Pen pen = new Pen(Color.Black, _borderThickness);
            float fX = _borderThickness + _leftMarginPixel;
            float fTopMarginPixel = _topMarginPixel - (float)(WaveHeight - _bitmapFullHeight) / 2;
            if (!_currentCCklTestPoint.IsValid)
            {
                // An invalid test point draws a flat line at the band's middle, which with the
                // example above lands at -97 + 197 = 100, the bitmap's center.
                backBufferGraphics.DrawLine(pen, fX, fTopMarginPixel + ((float)WaveHeight - 2f * _topMarginPixel) / 2, _bitmapFullWidth, fTopMarginPixel + ((float)WaveHeight - 2f * _topMarginPixel) / 2);
            }
            else
            {
                DrawShowRectCurve(backBufferGraphics, _currentCCklTestPoint, WaveHeight, _bitmapFullHeight, fX, fTopMarginPixel);
            }

            pen.Dispose();
        }

        protected override void DrawBorder(System.Drawing.Graphics backBufferGraphics)
        {
            base.DrawBorder(backBufferGraphics);
            // Only the right edge is stroked, in grey.
            Pen pen = new Pen(Color.FromArgb(172, 172, 172), _borderThickness);

            backBufferGraphics.DrawLine(pen, _bitmapFullWidth - _borderThickness, 0, _bitmapFullWidth - _borderThickness, _bitmapFullHeight - 2 * _borderThickness);
            pen.Dispose();
        }


        #region 绘制鼠标辅助线
        /// <summary>
        /// Draws a full-height vertical guide at the last clicked X, but only inside the plot's
        /// horizontal area. When Y lies outside the usable height, the guide is drawn only for a Y
        /// of exactly -1.
        /// </summary>
        protected override void DrawMousePointLines(DrawingContext drawingContext)
        {
            base.DrawMousePointLines(drawingContext);
            //鼠标点击的区域不是可用绘图区
            if (_currentPt.X < _borderThickness + _leftMarginPixel || _currentPt.X > this.ActualWidth - _AxisMarginPixel - 3d) return;
            System.Windows.Media.Pen pen = new System.Windows.Media.Pen(new SolidColorBrush(Colors.Green), (double)(_borderThickness / 2));
            //绘制鼠标辅助线--横线可能超出范围
            if (_currentPt.Y > this.ActualHeight - 3d || _currentPt.Y < _borderThickness + _topMarginPixel)
            {
                //离开控件？
                if (_currentPt.Y == -1)
                {
                    drawingContext.DrawLine(pen, new Point(_currentPt.X, 0), new Point(_currentPt.X, ActualHeight));
                }
                pen = null;
                return;
            }
            drawingContext.DrawLine(pen, new Point(_currentPt.X, 0), new Point(_currentPt.X, ActualHeight));
            pen = null;
        }
        #endregion

        #region 绘制时间轴线
        /// <summary>
        /// Draws nothing for an invalid test point. Otherwise T is converted by ToPoint to an X
        /// pixel and marked with a full-height red line.
        /// </summary>
        protected void DrawAcousticTimeline(DrawingContext drawingContext, float T)
        {
            base.DrawMousePointLines(drawingContext);
            if (_listCCklSection.Count() <= 0) return;
            if (_listCCklTestPoint.Count() <= 0) return;
            if (!_currentCCklTestPoint.IsValid)
            {
                return;
            }
            System.Windows.Media.Pen pen = new System.Windows.Media.Pen(new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 0, 0)), _borderThickness);
            float fTimePt = ToPoint(T);
            drawingContext.DrawLine(pen, new Point(fTimePt, 0), new Point(fTimePt, ActualHeight));
            pen = null;
        }
        #endregion



        /// <summary>
        /// Drops the bitmap when either size is not positive and keeps it when its pixel size
        /// already matches. Otherwise it releases the old bitmap and forces a collection, so the
        /// old buffer can be reclaimed before a new 96 DPI writeable bitmap is allocated.
        /// </summary>
        protected override void CreateBitmap()
        {
            base.CreateBitmap();
            if (0 >= _bitmapFullWidth || 0 >= _bitmapFullHeight)
            {
                _bitmapFull = null;
                System.GC.Collect();
                return;
            }
            int nWidth = (null == _bitmapFull) ? 0 : _bitmapFull.PixelWidth;
            int nHeight = (null == _bitmapFull) ? 0 : _bitmapFull.PixelHeight;
            if (nWidth == _bitmapFullWidth && nHeight == _bitmapFullHeight)
            {
                return;
            }
            _bitmapFull = null;
            System.GC.Collect();
            _bitmapFull = DrawImageTool.CreateWriteableBitmap(_bitmapFullWidth, _bitmapFullHeight, 96, 96);
        }

    }
}
