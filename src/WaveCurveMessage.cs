/*
 * Renders a one-line caption for a wave curve: a section tag in a blue box, followed by readouts
 * such as gain, speed, depth, time, voltage and dB. RefreshData derives these readouts from a test
 * point and a time position, formats them into strings and queues RefreshStaff on the dispatcher.
 * RefreshStaff picks the item list for the current mode, reads the control size, draws the text
 * with GDI+ into the back buffer of a WriteableBitmap, and invalidates the control so OnRender
 * paints that bitmap. Size changes and IsHasDB changes also queue a redraw, but only while a file
 * is open.
 */
namespace TELLEVIK
{
    using TELLEVIK.Models;
    using TELLEVIK.Models.FileFormat;
    using TELLEVIK.Tools;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public class WaveCurveMessage : FrameworkElement
    {

        private int FFONTSIZE = 14;
        private string SFONTFAMILY = "微软雅黑";
        private int _fontSize = 14;
        /// <summary>
        /// 左边距(像素) 
        /// </summary>
        public static readonly DependencyProperty LeftMarginProperty = DependencyProperty.Register("LeftMargin", typeof(float), typeof(WaveCurveMessage), new PropertyMetadata((float)0));
        public float LeftMargin
        {
            get { return (float)GetValue(LeftMarginProperty); }
            set { SetValue(LeftMarginProperty, value); }
        }

        /// <summary>
        /// Registered with SampleMetadata carrying the SampleOption flag, so OnPropertyChanged
        /// queues a redraw when it changes; when true, curve mode also draws the dB readout.
        /// </summary>
        public static readonly DependencyProperty IsHasDBProperty = DependencyProperty.Register("IsHasDB", typeof(bool), typeof(WaveCurveMessage), new SampleMetadata(false, SampleMetadataOptions.SampleOption));
        public bool IsHasDB
        {
            get { return (bool)GetValue(IsHasDBProperty); }
            set { SetValue(IsHasDBProperty, value); }
        }
        /// <summary>
        /// Set while a redraw is queued, so further option changes do not queue another one;
        /// RefreshStaff clears it.
        /// </summary>
        private bool _bsampleStatusDirty = false;//应用设置后标志
        /// <summary>
        /// Drawing size in pixels, set in Init just before each draw; the width excludes
        /// LeftMargin.
        /// </summary>
        private int _nActualHeight = 0;//实际高度
        private int _nActualWidth = 0;//实际宽度
        private float _fTopMargin = 0;
        private float _fColumnPixel = 0;
        private WriteableBitmap _waveMsgBitmap = null;
        private string m_strSectionName = "";
        private string m_strGain = "0";
        private string m_strTime = "0";
        private string m_strA = "0";
        private string m_strAmplitude = "0";
        private string m_strSpeed = "0";
        private string m_strDepth = "0";
        private string m_strFrequence = "0";
        private bool isReDraw = false;
        /// <summary>
        /// True selects the layout with speed, time and voltage; false selects the shorter layout
        /// with gain, frequency and depth.
        /// </summary>
        private bool m_isCurveData = true;
        public WaveCurveMessage()
        {
        }

        private void Init(List<string> strCurveMessageList)
        {
            _fTopMargin = _nActualHeight /3;
            _nActualHeight = (int)this.ActualHeight;
            _nActualWidth = (int)(this.ActualWidth - this.LeftMargin);

            // With no open file or a zero height, the font size keeps its previous value.
            if (!App.CAppFile.IsOpen || _nActualHeight == 0)
                return;

            // Font size follows the control width, so a control 1160 pixels wide gets size 20.
            _fontSize = (int)this.ActualWidth / 58;
        }

        /// <summary>
        /// 刷新与关键点坐标值
        /// </summary>
        /// <param name="fT">关键点时间坐标值</param>
        /// <param name="fF">频率</param>
        public CCurvePara RefreshData(float fT, float fF, CCklTestPoint testPointInfo,float crossd,float delay, bool isCurveType, bool isMouseMove = false)
        {
            CCurvePara curveData = new CCurvePara();
            m_isCurveData = isCurveType;
            if (!testPointInfo.IsValid)
            {
                // The sample interval always comes from the first section, whatever SectionIndex
                // the point has.
                curveData = getCurveparaMessage(fT, fF, testPointInfo,crossd, delay, App.CAppFile.LstCCklSection[0].SamplingFrequency);
                SetWaveMsgValue(curveData, testPointInfo.SectionIndex);
                return curveData;
            }
            // Valid points go through the same call; getCurveparaMessage itself returns zeroed
            // readouts for points that are not valid.
            curveData = getCurveparaMessage(fT, fF, testPointInfo,crossd, delay, App.CAppFile.LstCCklSection[0].SamplingFrequency);
            SetWaveMsgValue(curveData, testPointInfo.SectionIndex);
            return curveData;
        }
        private CCurvePara getCurveparaMessage(float acousticTime, float frequency, CCklTestPoint cCklTestPoint,float crossd,float delay,float interval)
        {
            if (cCklTestPoint.IsValid)
            {
                // Clamps the time into the data window. A time below delay becomes delay; a time
                // past delay plus the sample count becomes one less than that end. For example,
                // delay 10 with 1000 samples turns 1200 into 1009.
                if (MyMath.LessThan(acousticTime, delay)) 
                {
                    acousticTime = delay;
                }
                if (MyMath.GreaterThan(acousticTime, cCklTestPoint.ArryAData.Length+delay)) 
                {
                    acousticTime = cCklTestPoint.ArryAData.Length + delay -1;
                }
                // The sample index is the time after delay divided by the sample interval, capped
                // at the last sample. For example, delay 10, interval 0.5 and time 30 give index
                // 40.
                int nIndex =(int) Math.Abs((acousticTime - delay) / interval);
                nIndex = nIndex >= cCklTestPoint.ArryAData.Length ? cCklTestPoint.ArryAData.Length - 1 : nIndex;
                float fData = cCklTestPoint.ArryAData[nIndex];
                // Speed is span in mm over time in us, which is numerically km/s: 500 mm at 125 us
                // gives 4.000 km/s. The dB value treats the sample as millivolts, relative to 1
                // uV, so 1 mV gives 60.0dB. A zero sample shows 0.0dB, which avoids taking the log
                // of zero.
                CCurvePara curvePara = new CCurvePara()
                {
                    AcousticTime =acousticTime.ToString("F1")+"us",
                    Voltage = fData.ToString("F2")+"mv",
                    Gain = cCklTestPoint.Gain.ToString(),
                    Depth = cCklTestPoint.SourDepth.ToString("F2")+"m",
                    AcousticSpeed =(crossd/ acousticTime).ToString("F3")+"km/s",
                    AmplitudeValue = MyMath.Equal(fData, 0) ? "0.0dB" : (20 * Math.Log(Math.Abs(((fData / 1000) / 0.000001)), 10)).ToString("F1")+"dB",
                    Frequence= frequency.ToString("F1")+"kHz",
                    Span=crossd.ToString()+"mm",
                };
                return curvePara;
            }
            // Points that are not valid show zero time, speed, dB and frequency, but still show
            // their own gain, depth and span.
            return new CCurvePara()
            {
                AcousticTime = "0.0us",
                Voltage = "10.00uv",
                Gain = cCklTestPoint.Gain.ToString(),
                Depth = cCklTestPoint.SourDepth.ToString("F2") + "m",
                AcousticSpeed = (0).ToString("F3") + "km/s",
                AmplitudeValue = (0).ToString("F1") + "dB",
                Frequence = 0.ToString("F1") + "kHz",
                Span = crossd.ToString() + "mm",
            }; ;
        }
        private void SetWaveMsgValue(CCurvePara cCurvePara, int secIndex)
        {
            // Section index 0 is shown as S1.
            m_strSectionName = "S" + (secIndex + 1);
            m_strGain = "Amp：" + cCurvePara.Gain;
            m_strTime = "T：" + cCurvePara.AcousticTime;
            m_strA = "A：" + cCurvePara.Voltage;
            m_strAmplitude = "dB：" + cCurvePara.AmplitudeValue;
            m_strSpeed = "Vp：" + cCurvePara.AcousticSpeed;
            m_strDepth = "H：" + cCurvePara.Depth;
            m_strFrequence = "Fre：" + cCurvePara.Frequence;
            isReDraw = true;
            // Drawing is deferred to the dispatcher and reads these fields when it runs, so a
            // later call made before then replaces what is drawn.
            this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(this.RefreshStaff));
        }

        /// <summary>
        /// 重新绘制波形尺外框
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.NewValue == e.OldValue)
            {
                return;
            }
            string pname = e.Property.Name;
            if (!App.CAppFile.IsOpen)
                return;

            // A resize always queues a redraw, even when one is already pending; other
            // SampleOption properties queue one only when none is pending.
            if ((string.Compare(pname, "ActualHeight") == 0) || (string.Compare(pname, "ActualWidth") == 0))
            {
                this._bsampleStatusDirty = true;
                this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(this.RefreshStaff));
                return;
            }
            SampleMetadata metadata = e.Property.GetMetadata(typeof(WaveCurveMessage)) as SampleMetadata;
            if (((metadata != null) && metadata.Options.HasFlag(SampleMetadataOptions.SampleOption)) && (!this._bsampleStatusDirty))
            {
                this._bsampleStatusDirty = true;
                this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(this.RefreshStaff));
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (this._waveMsgBitmap != null)
            {
                // The bitmap is stretched over the whole render size.
                drawingContext.DrawImage(this._waveMsgBitmap, new Rect(0.0, 0.0, this.RenderSize.Width, this.RenderSize.Height));
            }
            base.OnRender(drawingContext);
        }

        private void RefreshStaff()
        {
            // The flag is cleared first, so changes that arrive during this redraw can queue
            // another.
            this._bsampleStatusDirty = false;
            // Item order is the drawing order used by DrawWaveMsg. Curve mode draws items 0 to 5,
            // and the dB item 6 with IsHasDB; the other mode draws items 0 to 3.
            List<string> strCurveMessageList = new List<string>()
            {
                m_strSectionName,
                m_strGain,
                m_strFrequence,
                m_strDepth,
            }; 
            if (m_isCurveData) {
                strCurveMessageList = new List<string>()
                {
                    m_strSectionName,
                    m_strGain,
                    m_strSpeed,
                    m_strDepth,
                    m_strTime,
                    m_strA,
                };
                if (IsHasDB)
                {
                    strCurveMessageList.Add(m_strAmplitude);
                }
            }
            // Init must run before drawing so the size and font match the current layout.
            Init(strCurveMessageList);
            DrawWaveMsg(strCurveMessageList);
            this.InvalidateVisual();
            isReDraw = false;
        }

        private void DrawWaveMsg(List<string> strCurveMessageList)
        {
            CreateBitmap();
            if (_waveMsgBitmap == null)
            {
                return;
            }
            // Lock gives write access to BackBuffer; the matching Unlock follows AddDirtyRect.
            _waveMsgBitmap.Lock();

            if (strCurveMessageList.Count <= 0)
            {
                return;
            }
            SolidBrush sb = new SolidBrush(System.Drawing.Color.Black);
            Font font = new Font(SFONTFAMILY, _fontSize);
            // The GDI+ bitmap wraps the WriteableBitmap's back buffer directly, so drawing writes
            // straight into the WPF image. This relies on the buffer being laid out as 24-bit RGB
            // with the given stride.
            using (Bitmap bitmap = new Bitmap(_nActualWidth, _nActualHeight, _waveMsgBitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, _waveMsgBitmap.BackBuffer))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    //设置质量
                    graphics.SmoothingMode = SmoothingMode.Default;

                    //清空画布
                    System.Drawing.Color bgColor = System.Drawing.Color.White;

                    graphics.Clear(bgColor);

                    System.Drawing.Pen bColorPen = new System.Drawing.Pen(System.Drawing.Color.White, 1F);
                    sb = new SolidBrush(System.Drawing.Color.White);
                    SolidBrush bgSb = new SolidBrush(System.Drawing.Color.FromArgb(150, 0, 120, 255));
                    // The tag box starts at LeftMargin, is one tenth of the drawing width wide and
                    // covers the middle four sixths of the height; with height 60 it spans y 10 to
                    // 50.
                    Rectangle bgRectangle = new Rectangle((int)this.LeftMargin, _nActualHeight /6, (int)(_nActualWidth*0.1), _nActualHeight *4/ 6);
                    graphics.DrawRectangle(bColorPen, bgRectangle);
                    graphics.FillRectangle(bgSb, bgRectangle);
                   SizeF sectionSize=graphics.MeasureString(strCurveMessageList[0], font);
                    _fTopMargin = _nActualHeight / 6;
                    // Centres the text vertically in the box: with height 60 and text 20 high,
                    // fTop is 10 + (40 - 20) / 2 = 20.
                    float fTop = _fTopMargin + (_nActualHeight * 4 / 6 - sectionSize.Height)/2;
                    // The tag starts half of five percent of the width after LeftMargin, for
                    // example 25 pixels in for width 1000.
                    graphics.DrawString(strCurveMessageList[0], font, sb, this.LeftMargin + (int)(_nActualWidth * 0.05)/2, fTop);
                    bColorPen.Dispose();
                    bgSb.Dispose();
                    if (m_isCurveData)
                    {
                        font = new Font(SFONTFAMILY, _fontSize);
                        sb = new SolidBrush(System.Drawing.Color.FromArgb(0, 120, 255));
                        // Readouts sit at fixed fractions of the width after LeftMargin; with
                        // width 1000, gain starts at 110 and dB at 870. Curve mode needs at least
                        // six items, which RefreshStaff always supplies.
                        graphics.DrawString(strCurveMessageList[1], font, sb, (float)(this.LeftMargin + _nActualWidth * 0.11), fTop);
                        graphics.DrawString(strCurveMessageList[2], font, sb, (float)(this.LeftMargin + _nActualWidth * 0.26), fTop);
                        graphics.DrawString(strCurveMessageList[3], font, sb, (float)(this.LeftMargin + _nActualWidth * 0.47), fTop);
                        graphics.DrawString(strCurveMessageList[4], font, sb, (float)(this.LeftMargin + _nActualWidth * 0.6), fTop);
                        graphics.DrawString(strCurveMessageList[5], font, sb, (float)(this.LeftMargin + _nActualWidth * 0.74), fTop);
                        if (strCurveMessageList.Count > 6)
                            graphics.DrawString(strCurveMessageList[6], font, sb, (float)(this.LeftMargin + _nActualWidth * 0.87), fTop);
                    }
                    else
                    {
                        font = new Font(SFONTFAMILY, _fontSize);
                        sb = new SolidBrush(System.Drawing.Color.FromArgb(0, 120, 255));
                        // The other mode places gain, frequency and depth at 15, 30 and 50 percent
                        // of the width.
                        graphics.DrawString(strCurveMessageList[1], font, sb, (float)(this.LeftMargin + _nActualWidth * 0.15), fTop);
                        graphics.DrawString(strCurveMessageList[2], font, sb, (float)(this.LeftMargin + _nActualWidth * 0.3), fTop);
                        graphics.DrawString(strCurveMessageList[3], font, sb, (float)(this.LeftMargin + _nActualWidth * 0.5), fTop);
                    }
                    graphics.Flush();
                    graphics.Dispose();
                }
                bitmap.Dispose();
            }
            // Marking the whole area dirty makes WPF pick up the updated back buffer after Unlock.
            _waveMsgBitmap.AddDirtyRect(new Int32Rect(0, 0, _nActualWidth, _nActualHeight));
            _waveMsgBitmap.Unlock();

            sb.Dispose();
            font.Dispose();
        }

        private void CreateBitmap()
        {
            // A zero or negative size drops the bitmap, so OnRender draws nothing.
            if (0 >= _nActualWidth || 0 >= _nActualHeight)
            {
                _waveMsgBitmap = null;
                GC.Collect();
                return;
            }
            int nPixelWidth = _waveMsgBitmap == null ? 0 : _waveMsgBitmap.PixelWidth,
                nPixelHeight = _waveMsgBitmap == null ? 0 : _waveMsgBitmap.PixelHeight;
            if (nPixelWidth == _nActualWidth && nPixelHeight == _nActualHeight)//如果控件大小未改变，则直接返回
            {
                return;
            }

            // A new bitmap is made only when the size has changed; the old reference is dropped
            // and collected before the new one is created.
            _waveMsgBitmap = null;
            GC.Collect();

            _waveMsgBitmap = DrawImageTool.CreateWriteableBitmap(_nActualWidth, _nActualHeight, 96, 96);
        }

    }
}
