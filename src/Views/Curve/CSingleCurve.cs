/*
 * Draws a single curve for the test point at SelectedIndex in section CurveNumber of
 * App.CAppFile.LstCCklSection. PrepareDraw loads the section and its test points, sets the depth
 * text and derives the Y range and pixel ratios. DrawWave then paints either the time-domain wave
 * or the FFT spectrum into a back buffer through System.Drawing. OnRender places that bitmap in
 * the view and draws WPF overlays on top: the time line and depth label, or the frequency line,
 * plus the mouse cross lines. The overlays read the lists, the current point and _pixelRatioX that
 * the preparation and wave drawing steps leave behind in shared fields.
 */
using TELLEVIK.Models.FileFormat;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using TELLEVIK.Views.Curve;
using System.Linq;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;
using Pen = System.Windows.Media.Pen;
using Point = System.Windows.Point;
using Brushes = System.Windows.Media.Brushes;


namespace TELLEVIK.Views.Curve
{
    /// <summary>
    /// Fills in the drawing hooks of CCurveBase for one section's curve, and adds a depth label and
    /// a click-to-select time index.
    /// </summary>
    public class CSingleCurve : CCurveBase
    {

        /// <summary>
        /// 是否首次绘画
        /// </summary>
        public bool _isFirstPrepare = true;

        /// <summary>
        /// 底部轴高度
        /// </summary>
        private double _dHorAxisHeight = 30;

        /// <summary>
        /// Starts as an empty test point so that the drawing code can read IsValid even when
        /// PrepareDraw returns before selecting a real point.
        /// </summary>
        private CCklTestPoint _currentCCklTestPoint = new CCklTestPoint();

        /// <summary>
        /// 深度描述文本
        /// </summary>
        public static readonly DependencyProperty DepthDescriptionProperty =
            DependencyProperty.Register("DepthDescription", typeof(string), typeof(CSingleCurve), new PropertyMetadata("0.00"));

        /// <summary>
        /// 波形高度
        /// </summary>
        public static readonly DependencyProperty WaveHeightProperty =
            DependencyProperty.Register("WaveHeight", typeof(float), typeof(CSingleCurve), new PropertyMetadata((float)App.CSystemSetData.DisplaySetData.ShowNum));

        #region 字段

        /// <summary>
        /// Both margins are private and not assigned in this class, so they stay 0 and the bitmap
        /// spans the full ActualWidth in OnRender.
        /// </summary>
        private double _dLeftMargin;
        private double _dRightMargin;

        #endregion

        #region 属性

        /// <summary>
        /// 深度描述文本
        /// </summary>
        public string DepthDescription
        {
            set { SetValue(DepthDescriptionProperty, value); }
            get { return (string)GetValue(DepthDescriptionProperty); }
        }

        /// <summary>
        /// 波形高度
        /// </summary>
        public float WaveHeight
        {
            set { SetValue(WaveHeightProperty, value); }
            get { return (float)GetValue(WaveHeightProperty); }
        }

        #endregion
        /// <summary>
        /// Points the default style key at this type so the theme style declared for CSingleCurve
        /// is applied to it.
        /// </summary>
        static CSingleCurve()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CSingleCurve),
                new FrameworkPropertyMetadata(typeof(CSingleCurve)));
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            ShareElement.IsInDesignMode(this);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Width left for the bitmap once both view margins are taken off the control width.
            var dViewW = ActualWidth - _dLeftMargin - _dRightMargin;

            if (null != _bitmapFull)
            {
                var rectInView = new Rect(_dLeftMargin, 0, dViewW, ActualHeight);
                drawingContext.DrawImage(_bitmapFull, rectInView);
            }

            // No overlays are drawn until there is a section, a test point and an in-range
            // selection, though the bitmap above is still shown.
            if (_listCCklSection.Count() <= 0) return;
            if (_listCCklTestPoint.Count() <= 0) return;
            if (SelectedIndex >= _listCCklTestPoint.Count || SelectedIndex < 0) return;

            _currentCCklTestPoint = _listCCklTestPoint[SelectedIndex];
            if (IsWaveType)
            {
                if (IsDisplayTLine)
                {
                    // The time line position is _delayX plus TimeIndex times SamplingFrequency,
                    // which ToPoint then maps to a pixel X; e.g. TimeIndex 100 and
                    // SamplingFrequency 0.5 give _delayX + 50.
                    DrawAcousticTimeline(drawingContext, _delayX + _listCCklTestPoint[SelectedIndex].TimeIndex *
                                     _listCCklSection[CurveNumber].SamplingFrequency);

                }
                DrawDepthString(drawingContext);
            }
            else
            {
                //绘制FFT频率线
                DrawFrequenceLine(drawingContext);
            }

            //鼠标指针线
            if (_isDisplayMouseLine)
            {
                DrawMousePointLines(drawingContext);
            }
            // The flag is set back after each render, so hiding the lines on a click or on mouse
            // leave lasts for one redraw only.
            _isDisplayMouseLine = true;

        }
        /// <summary>
        /// 绘制深度标注框
        /// </summary>
        /// <param name="drawingContext"></param>
        private void DrawDepthString(DrawingContext drawingContext)
        {
            // Draws the depth text in blue, 10 px right of the left margin and border, at one
            // sixth of the bitmap height (Y 50 for a 300 px bitmap).
            var brush = new SolidColorBrush(Color.FromArgb(255, 0, 120, 255));
            FormattedText formattedText = new FormattedText(DepthDescription, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Microsoft YaHei"), 14, brush);
            drawingContext.DrawText(formattedText, new Point() { X = _leftMarginPixel + _borderThickness + 10, Y = _bitmapFullHeight / 6 });
            brush = null;

        }


        /// <summary>
        /// 鼠标按下时记录缺陷位置
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Ignores clicks while there is no selection or no test points.
            if (SelectedIndex < 0 || _listCCklTestPoint.Count <= 0) return;
            var pt = e.GetPosition(this);
            _currentPt.X = pt.X;
            _currentPt.Y = pt.Y;

            //小波缺陷显示
            // On the spectrum X is a frequency bin, so only a click on the wave picks the sample.
            if (IsWaveType)
                _listCCklTestPoint[SelectedIndex].TimeIndex = MouseXToTimeIndex(pt);
            // Suppresses the cross lines for the redraw this click requests, so the new time line
            // shows without them.
            _isDisplayMouseLine = false;
            InvalidateVisual();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Hides the cross lines once the pointer leaves, since the last stored position no
            // longer matches it.
            _isDisplayMouseLine = false;
            InvalidateVisual();
        }

        protected override void DrawFullBitmap()
        {
            base.DrawFullBitmap();
        }


        protected override void PrepareDraw()
        {
            base.PrepareDraw();
            // Reserves a fixed 40 px strip on the left and no top margin inside the back-buffer
            // bitmap.
            _leftMarginPixel = 40;
            _topMarginPixel = 0;
            _listCCklSection = App.CAppFile.LstCCklSection;
            // Stops when the file has no section for this curve.
            if (_listCCklSection.Count() <= CurveNumber) return;

            _listCCklTestPoint = _listCCklSection[CurveNumber].TestPointList;
            if (_listCCklTestPoint.Count() <= 0) return;
            if (SelectedIndex >= _listCCklTestPoint.Count || SelectedIndex < 0) return;

            _currentCCklTestPoint = _listCCklTestPoint[SelectedIndex];
            // Shows the source depth with two decimals, e.g. 3.14159 becomes "3.14" in the current
            // culture's format.
            DepthDescription = _currentCCklTestPoint.SourDepth.ToString("F2");

            // The Y range is what the current algorithm's getCurA returns for raw values 0 and
            // 4095 at this section's channel gain.
            _minY = App.CAppFile.CurrentAlgorithm.getCurA(0, _listCCklSection[CurveNumber].ChannelGain);
            _maxY = App.CAppFile.CurrentAlgorithm.getCurA(4095, _listCCklSection[CurveNumber].ChannelGain);
            // Both branches give the same ratio, the drawable width over DatLen samples; e.g.
            // width 1065, border 1, margin 40 and DatLen 512 give 1024 / 512 = 2 px per sample.
            if (IsWaveType)
            {
                _pixelRatioX = (_bitmapFullWidth - _borderThickness - _leftMarginPixel) / _listCCklSection[CurveNumber].DatLen;
            }
            else
            {
                _pixelRatioX = (_bitmapFullWidth - _borderThickness - _leftMarginPixel) /
                             _listCCklSection[CurveNumber].DatLen;
            }
            // Scales the Y range to 80% of the wave height; e.g. WaveHeight 201, border 1 and top
            // 0 give 200 * 8 / 10 = 160 px, so a range of 80 gives 2 px per unit.
            _pixelRatioY = (WaveHeight - _topMarginPixel - _borderThickness) * 8 / 10 / (_maxY - _minY);

        }

        protected override void DrawRuler(System.Drawing.Graphics backBufferGraphics)
        {
            base.DrawRuler(backBufferGraphics);
        }

        protected override void DrawWave(System.Drawing.Graphics backBufferGraphics)
        {
            base.DrawWave(backBufferGraphics);
            // Without a section or test points, only what the base class draws is left in the
            // buffer.
            if (_listCCklSection.Count() <= 0) return;
            if (_listCCklTestPoint.Count() <= 0) return;
            float startX = _borderThickness + _leftMarginPixel;
            float startY = _borderThickness + _topMarginPixel;
            // One pen, as thick as the border, is shared by both curve modes and disposed once
            // drawing ends.
            var penWave = new System.Drawing.Pen(System.Drawing.Color.Black, _borderThickness);

            if (IsWaveType)
            {
                //绘制时域波形


                drawTWave(backBufferGraphics, penWave, startX, startY);
            }
            else
            {
                //绘制频谱
                drawFWave(backBufferGraphics, penWave, startX, startY);
            }

            penWave.Dispose();
        }

        private void drawTWave(System.Drawing.Graphics backBufferGraphics,
            System.Drawing.Pen penWave, float startX, float startY)
        {
            // Centres a band WaveHeight tall on the bitmap; e.g. WaveHeight 400 on a 300 px bitmap
            // with top 0 gives startY -50, so the band runs 50 px past each edge.
            startY = _topMarginPixel - (WaveHeight - _bitmapFullHeight) / 2;
            // Draws the zero line across the middle of that band; with the numbers above and
            // border 1 it sits at -50 + 199.5 = 149.5.
            backBufferGraphics.DrawLine(penWave,
                startX,
                startY + ((WaveHeight - _borderThickness - _topMarginPixel )/ 2),
                _bitmapFullWidth,
                startY + ((WaveHeight - _borderThickness - _topMarginPixel) / 2));

            // An invalid test point shows only the zero line and no curve.
            if (!_currentCCklTestPoint.IsValid)
            {
                backBufferGraphics.DrawLine(penWave,
                startX,
                startY + ((WaveHeight - _borderThickness - _topMarginPixel) / 2),
                _bitmapFullWidth,
                startY + ((WaveHeight - _borderThickness - _topMarginPixel) / 2));
                return;
            }
            // Passes the current point and the band geometry to the base class's
            // DrawShowRectCurve, which draws the time-domain curve.
            DrawShowRectCurve(backBufferGraphics, _currentCCklTestPoint,
                WaveHeight, _bitmapFullHeight,
                startX, startY);

        }

        private void drawFWave(System.Drawing.Graphics backBufferGraphics,
            System.Drawing.Pen penWave, float startX, float startY)
        {
            //绘制FFT
            if (!_currentCCklTestPoint.IsValid | _currentCCklTestPoint.ArryFFTData == null) return;
            // The spectrum spans DatLen / SpectrumNum bins in integer division; e.g. DatLen 1024
            // and SpectrumNum 2 give 512 bins.
            int len = _listCCklSection[CurveNumber].DatLen;
            len /= SpectrumNum;
   
            //find max and min
            float min, max, temp = 0;
            // Seeds the minimum and maximum from the first FFT value and then scans the first len
            // values.
            max = min = _currentCCklTestPoint.ArryFFTData[0];
            for (int i = 0; i < len; i++)
            {
                temp = _currentCCklTestPoint.ArryFFTData[i];
                if (min > temp) min = temp;
                if (max < temp) max = temp;
            }

            // A flat spectrum or zero bins draws nothing, which also keeps the ratios below from
            // dividing by zero.
            if (max == min || len == 0)
            {
                return;
            }

            // The spectrum fills 28/30 of the inner height and is shifted down by 1/30, leaving
            // 1/30 free above and below; a 300 px inner height gives a 280 px span starting 10 px
            // down.
            _pixelRatioY = (_bitmapFullHeight - _borderThickness - _topMarginPixel) * 28 / 30 / (max - min);
            startY += (_bitmapFullHeight - _borderThickness - _topMarginPixel) * 1 / 30;
            // Overwrites the shared X ratio with pixels per bin, which DrawFrequenceLine later
            // uses to place the frequency line.
            _pixelRatioX = (_bitmapFullWidth - _borderThickness - _leftMarginPixel) / len;
            // Passes len + 1 points when len is smaller than DatLen, and exactly len otherwise.
            DrawFWave(backBufferGraphics,
            startX, startY,
            _bitmapFullHeight - _borderThickness - _topMarginPixel,
            _pixelRatioX,
            _pixelRatioY,
            _currentCCklTestPoint.ArryFFTData,
            len < _listCCklSection[CurveNumber].DatLen ? len + 1 : len, penWave);
        }

        /// <summary>
        /// Outlines the plot area with four lines, from the left margin to the right edge and from
        /// the top margin to the bottom edge.
        /// </summary>
        protected override void DrawBorder(System.Drawing.Graphics backBufferGraphics)
        {
            base.DrawBorder(backBufferGraphics);
            var penBorder = new System.Drawing.Pen(System.Drawing.Color.Black, _borderThickness);

            //左边
            backBufferGraphics.DrawLine(penBorder,
            _leftMarginPixel, _topMarginPixel,
            _leftMarginPixel, _bitmapFullHeight - _borderThickness);

            //下边
            backBufferGraphics.DrawLine(penBorder,
            _borderThickness + _leftMarginPixel, _bitmapFullHeight - _borderThickness,
            _bitmapFullWidth - 2 * _borderThickness, _bitmapFullHeight - _borderThickness);

            //右边
            backBufferGraphics.DrawLine(penBorder,
            _bitmapFullWidth - _borderThickness, _topMarginPixel,
            _bitmapFullWidth - _borderThickness, _bitmapFullHeight - _borderThickness);

            //上边
            backBufferGraphics.DrawLine(penBorder,
            _leftMarginPixel, _topMarginPixel,
            _bitmapFullWidth - _borderThickness, _topMarginPixel);

            penBorder.Dispose();
        }

        protected override void DrawMousePointLines(DrawingContext drawingContext)
        {
            base.DrawMousePointLines(drawingContext);
            // Nothing is drawn when the stored X is left of the plot area or within 3 px of the
            // right edge.
            if (_currentPt.X < _borderThickness + _leftMarginPixel || _currentPt.X > ActualWidth - 3)
            {
                return;
            }

            var pen = new Pen(new SolidColorBrush(Colors.Green), _borderThickness / 2);

            // When Y is outside the plot vertically, only a vertical line is drawn, and only when
            // Y is exactly -1.
            if (_currentPt.Y > ActualHeight - 3 || _currentPt.Y < _borderThickness + _topMarginPixel)
            {
                //绘制鼠标指针竖线
                if (_currentPt.Y == -1)
                    drawingContext.DrawLine(pen,
                    new Point(_currentPt.X, _borderThickness + _topMarginPixel),
                    new Point(_currentPt.X, ActualHeight));
                pen = null;
                return;
            }

            //绘制鼠标指针竖线
            drawingContext.DrawLine(pen,
            new Point(_currentPt.X, _borderThickness + _topMarginPixel),
            new Point(_currentPt.X, ActualHeight));
            //绘制鼠标指针横线
            drawingContext.DrawLine(pen, new Point(_leftMarginPixel + _borderThickness, _currentPt.Y),
            new Point(ActualWidth, _currentPt.Y));
            pen = null;
        }


        /// <summary>
        /// 绘制声程线时间线
        /// </summary>
        /// <param name="drawingContext"></param>
        /// <param name="T">声程值</param>
        protected void DrawAcousticTimeline(DrawingContext drawingContext, float T)
        {
            base.DrawMousePointLines(drawingContext);

            #region 条件不满足，退出
            if (_listCCklSection.Count() <= 0) return;
            if (_listCCklTestPoint.Count() <= 0) return;
            if (!_currentCCklTestPoint.IsValid) return;
            #endregion

            // The time line uses TimeLineColor and the border thickness.
            var pen = new Pen(new SolidColorBrush(TimeLineColor), _borderThickness);

            // ToPoint converts the time value T into a pixel X, and the line runs from the top
            // inner edge down to above the bottom margin.
            var x = ToPoint(T);
            drawingContext.DrawLine(pen,
            new Point(x, _borderThickness + _topMarginPixel),
            new Point(x, _bitmapFullHeight - _borderThickness - _bottomMarginPixel));
            pen = null;
        }


        /// <summary>
        /// 绘制FFT频率线
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void DrawFrequenceLine(DrawingContext drawingContext)
        {
            base.DrawFrequenceLine(drawingContext);

            #region 条件不满足，退出
            // The frequency line needs a section, a test point and a valid current point.
            if (_listCCklSection.Count() <= 0) return;
            if (_listCCklTestPoint.Count() <= 0) return;
            if (!_currentCCklTestPoint.IsValid) return;
            #endregion

            var pen = new Pen(new SolidColorBrush(Color.FromRgb(0, 255, 255)), _borderThickness);

            // Maps the selected bin to pixels with the ratio left by drawFWave; e.g. index 100,
            // ratio 2, border 1 and margin 40 give x = 241.
            var x = (_currentCCklTestPoint.FrequenceIndex) * _pixelRatioX + _borderThickness + _leftMarginPixel;
            drawingContext.DrawLine(pen,
            new Point(x, _borderThickness + _topMarginPixel),
            new Point(x, _bitmapFullHeight - _borderThickness - _bottomMarginPixel));

            pen = null;
        }

        protected override void CreateBitmap()
        {
            base.CreateBitmap();
            // A zero or negative target size drops the bitmap, and OnRender then skips drawing it.
            if (0 >= _bitmapFullWidth || 0 >= _bitmapFullHeight)
            {
                _bitmapFull = null;
                GC.Collect();
                return;
            }
            var bitmapWidth = _bitmapFull == null ? 0 : _bitmapFull.PixelWidth;
            var bitmapHeight = _bitmapFull == null ? 0 : _bitmapFull.PixelHeight;
            // The existing bitmap is kept when its pixel size already matches the target.
            if (bitmapWidth == _bitmapFullWidth && bitmapHeight == _bitmapFullHeight) return;

            _bitmapFull = null;
            GC.Collect();
            // Otherwise the old bitmap is released and a new 96 dpi writeable bitmap of the target
            // size is created.
            _bitmapFull = DrawImageTool.CreateWriteableBitmap(_bitmapFullWidth, _bitmapFullHeight, 96, 96);
        }
    }
}
