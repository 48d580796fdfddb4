/*
 * Draws a horizontal ruler for one curve into an off-screen bitmap and shows it in WPF. Changing
 * IsRedraw runs PrepareDraw, which reads the section numbered CurveNumber and the test point at
 * SelectedIndex from App.CAppFile and derives the sample count, frequency step and pixel scale;
 * DrawFullBitmap and InvalidateVisual follow, and OnRender then stretches the bitmap between the
 * margins. DrawRuler draws an X ruler through DrawImageTool for wave curves and a frequency axis
 * through DrawFAxis for spectra. The static scale fields are shared by every instance, so the last
 * PrepareDraw to get past its checks sets them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using log4net;
using TELLEVIK.Models.FileFormat;
using TELLEVIK.Tools;
using System.Windows.Threading;

namespace TELLEVIK.Views.Curve
{
    public class CTopDividingRule : CCurveBase
    {
        /// <summary>
        /// Frequency step per spectrum bin, set by PrepareDraw; 1 when the sampling frequency is
        /// zero.
        /// </summary>
        public static float fdFre = 1.0f;
        public static float fTFRatio = 1.0f;
        public static float _fdT = 1.0f;
        private CCklTestPoint _currentCCklTestPoint = new CCklTestPoint();       //测试点信息
        private float _fFreXMax;
        /// <summary>
        /// Bins per spectrum, recomputed as DatLen divided by SpectrumNum; 512 until a section has
        /// been read.
        /// </summary>
        private int _dataLen = 512;                  //频谱采样个数
        /// <summary>
        /// Defaults to false; any change of value, in either direction, triggers a full redraw in
        /// OnPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty IsRedrawProperty = DependencyProperty.Register(
         "IsRedraw", typeof(Boolean), typeof(CTopDividingRule), new PropertyMetadata(false));
        public bool IsRedraw
        {
            get { return (bool)GetValue(IsRedrawProperty); }
            set { SetValue(IsRedrawProperty, value); }
        }

        static CTopDividingRule()
        {
            // Makes the theme style keyed to this type apply instead of the base control's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CTopDividingRule), new FrameworkPropertyMetadata(typeof(CTopDividingRule)));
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
            double rectWidth = ActualWidth - _leftMarginPixel - _rightMarginPixel;
            if (null != _bitmapFull)
            {
                // 绘制位图
                Rect rect = new Rect(_leftMarginPixel, 0, rectWidth, ActualHeight);
                drawingContext.DrawImage(_bitmapFull, rect);
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.OldValue != e.NewValue && e.Property.Name == "IsRedraw")
            {
                PrepareDraw();
                DrawFullBitmap();
                InvalidateVisual();
            }
        }

        /// <summary>
        /// 重绘全屏结果
        /// </summary>
        protected override void DrawFullBitmap()
        {
            base.DrawFullBitmap();
        }

        /// <summary>
        /// 准备绘图
        /// </summary>
        protected override void PrepareDraw()
        {
            base.PrepareDraw();
            _leftMarginPixel = 20;
            // Leaves room for three ruler heights plus 10 pixels; DrawFAxis draws its ticks over
            // the two ruler heights just above this line.
            _topMarginPixel = nRuleHeightPx * 3 + 10;
            _listCCklSection = App.CAppFile.LstCCklSection;
            // Returns when the file has no section for this curve; earlier fields keep their
            // previous values.
            if (_listCCklSection.Count() <= CurveNumber)
            {
                return;
            }
            _listCCklTestPoint = _listCCklSection[CurveNumber].TestPointList;
            if (_listCCklTestPoint.Count() <= 0)
            {
                return;
            }
            // An out-of-range SelectedIndex returns before _dataLen, the static scale fields or
            // the range change, so they keep their previous values.
            if (SelectedIndex >= _listCCklTestPoint.Count || SelectedIndex < 0)
            {
                return;
            }
            _dataLen = _listCCklSection[CurveNumber].DatLen / SpectrumNum;
            _currentCCklTestPoint = _listCCklTestPoint[SelectedIndex];
            // Example: a sampling frequency of 2 gives 1000 / 1024, about 0.977; with DatLen 1024
            // and SpectrumNum 2, _dataLen is 512 and _fFreXMax is about 500.
            fdFre = MyMath.Equal(_listCCklSection[CurveNumber].SamplingFrequency, 0) ? 1 : 1000.0f / (512f * _listCCklSection[CurveNumber].SamplingFrequency);
            _fdT = _listCCklSection[CurveNumber].SamplingFrequency;
            fTFRatio = fdFre / _fdT;
            _fFreXMax = fdFre * _dataLen;
            // For a wave the X range is not touched here, and the scale below divides by _dataLen
            // instead.
            if (!IsWaveType) // 如果是频谱
            {
                // X方向范围
                _minX = 0;
                _maxX = _fFreXMax;
            }

            // 计算比例因子
            if (_maxX - _minX == 0)
            {
                return;
            }
            // Pixels per sample for a wave, per axis unit (kHz) for a spectrum.
            _pixelRatioX = (float)((ActualWidth - _borderThickness - _leftMarginPixel - _rightMarginPixel) / (IsWaveType ? _dataLen : _maxX - _minX));
        }

        /// <summary>
        /// 绘制标尺
        /// </summary>
        /// <param name="backBufferGraphics"></param>
        protected override void DrawRuler(System.Drawing.Graphics backBufferGraphics)
        {
            base.DrawRuler(backBufferGraphics);
            if (_listCCklSection.Count() <= 0)
            {
                return;
            }
            if (_listCCklTestPoint.Count() <= 0)
            {
                return;
            }
            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, _borderThickness);
            // Drawing starts just inside the left border.
            float startXPixel = _leftMarginPixel + _borderThickness;
            SolidBrush brush = new SolidBrush(System.Drawing.Color.Black);
            if (IsWaveType)
            {
                DrawImageTool.DrawXRuler(backBufferGraphics, startXPixel, _topMarginPixel, _bitmapFullWidth, _listCCklSection[CurveNumber].ChannelDelay, _listCCklSection[CurveNumber].DatLen, _listCCklSection[CurveNumber].SamplingFrequency, nRuleHeightPx, _borderThickness, false, _fontRule, pen, brush);
            }
            else
            {
                DrawFAxis(backBufferGraphics, startXPixel, pen, brush);
            }
            pen.Dispose();
            brush.Dispose();
        }

        private void DrawFAxis(Graphics backBufferGraphics, float startXPixel, System.Drawing.Pen pen, SolidBrush brush)
        {
            SizeF size = backBufferGraphics.MeasureString(_maxX.ToString(), _fontRule);
            var endFre = (int)_maxX;
            int endValue;
            int dif;
            int valueInterval;
            sRulerInfo sRulerInfoX = new sRulerInfo();
            sRulerInfoX.BigCellsNum = 5;
            sRulerInfoX.BigCellUnitValue = 1;
            sRulerInfoX.SmallCellsNum = 10;
            if (MyMath.GreaterThan(endFre, 1))
            {
                // Rounds endFre up to a multiple of 5, e.g. 43 becomes 45.
                for (; endFre % 5 != 0; endFre++)
                {
                }
            }
            endValue = 5;
            // valueInterval is the tick count and endValue the label step; they start as endFre /
            // 5 ticks, 5 apart.
            valueInterval = endFre / endValue;
            dif = 1;
            // Example: with endFre 45, width 300 and labels 40 wide, 9 ticks give 300 / 9, about
            // 33, which is too narrow, so dif becomes 2, giving 4 ticks 10 apart (300 / 4 = 75,
            // wide enough).
            while (MyMath.LessThan(_bitmapFullWidth / valueInterval, size.Width))
            {
                dif++;
                valueInterval = endFre / (sRulerInfoX.BigCellsNum * dif);
                endValue = dif * sRulerInfoX.BigCellsNum;
            }

            //保证终值要大于_maxX
            if (MyMath.LessThan(valueInterval * endValue, _maxX))
            {
                valueInterval++;
            }
            var width = (_bitmapFullWidth - _leftMarginPixel) / valueInterval;
            for (int i = 0; i < valueInterval; i++)
            {
                size = backBufferGraphics.MeasureString((i * endValue).ToString(), _fontRule);
                backBufferGraphics.DrawLine(pen, startXPixel, _topMarginPixel - (nRuleHeightPx * 2), startXPixel, _topMarginPixel);
                //满足一定空间才显示文字
                if (MyMath.GreaterThanEqual((_maxX - i) * _pixelRatioX, size.Width))
                {
                    backBufferGraphics.DrawString((i * endValue).ToString(), _fontRule, brush, startXPixel - (size.Width / 2), 0);
                }
                startXPixel += width;
            }
        }
        /// <summary>
        /// 创建位图
        /// </summary>
        protected override void CreateBitmap()
        {
            base.CreateBitmap();
            if (0 >= this._bitmapFullWidth || 0 >= this._bitmapFullHeight)
            {
                // A zero or negative size drops the bitmap and forces a collection so its memory
                // is released.
                this._bitmapFull = null;
                GC.Collect();
                return;
            }

            int nWidth = (null == _bitmapFull) ? 0 : _bitmapFull.PixelWidth;
            int nHeight = (null == _bitmapFull) ? 0 : _bitmapFull.PixelHeight;
            // A bitmap of the same pixel size is reused; otherwise it is replaced by a new 96 DPI
            // one.
            if (nWidth == _bitmapFullWidth && nHeight == _bitmapFullHeight)
            {
                return;
            }
            this._bitmapFull = null;
            GC.Collect();
            this._bitmapFull = DrawImageTool.CreateWriteableBitmap(_bitmapFullWidth, _bitmapFullHeight, 96, 96);
        }
    }
}
