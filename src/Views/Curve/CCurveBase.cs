/*
 * Base WPF control for log-curve views: it renders one section of the open application file into a
 * WriteableBitmap and reports mouse positions. Property changes and ReDraw drive the same
 * pipeline. PrepareDraw reads sizes, margins and the section's time range from App.CAppFile.
 * DrawFullBitmap then wraps the bitmap's back buffer in a GDI+ bitmap and calls the CreateBitmap,
 * DrawBorder, DrawRuler and DrawWave hooks, which are empty in this class. IsDirty gates the
 * pipeline, and CurveType decides which steps run. The remaining helpers convert between pixels,
 * times, sample indices and depths through shared ratio, margin and delay fields, and plot sample
 * arrays as polylines.
 */
using TELLEVIK.Models.FileFormat;
using TELLEVIK.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using FontFamily = System.Drawing.FontFamily;

namespace TELLEVIK.Views.Curve
{
    /// <summary>
    /// 测井曲线控件的基类
    /// </summary>
    public class CCurveBase : Control
    {
        /// <summary>
        /// CurveNumber is the index into App.CAppFile.LstCCklSection for every section lookup here.
        /// PrepareDraw checks it against the list count, but OnMouseMove, ToPoint and
        /// DrawShowRectCurve index with it directly.
        /// </summary>
        public static readonly DependencyProperty CurveNumberProperty = DependencyProperty.Register(
            "CurveNumber", typeof(int), typeof(CCurveBase), new PropertyMetadata(0));

        /// <summary>
        /// With CurveType 1, a selection change or an IsWaveType or SpectrumNum change only
        /// repaints without rebuilding the bitmap, and the wave helpers stop clamping points to
        /// their band. With 0, ReDraw returns right after assigning a new SelectedIndex.
        /// </summary>
        public static readonly DependencyProperty CurveTypeProperty = DependencyProperty.Register(
            "CurveType", typeof(int), typeof(CCurveBase), new PropertyMetadata(0));

        public static readonly DependencyProperty IsHighLightProperty = DependencyProperty.Register(
            "IsHighLight", typeof(bool), typeof(CCurveBase), new PropertyMetadata(false));

        public static readonly DependencyProperty UnitDescriptionProperty = DependencyProperty.Register(
            "UnitDescription", typeof(string), typeof(CCurveBase), new PropertyMetadata("m"));

        /// <summary>
        /// The default of -1 is not a valid list index, yet OnMouseMove and the MouseX fallbacks
        /// read the test-point list with it, so a real selection must be set before mouse input
        /// arrives. Each change rebuilds the bitmap through OnPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register(
            "SelectedIndex", typeof(int), typeof(CCurveBase), new PropertyMetadata(-1));

        /// <summary>
        /// This default and the next four are read from App.CSystemSetData once, when these static
        /// fields initialise, so later changes to the display settings do not alter them.
        /// </summary>
        public static readonly DependencyProperty IsWaveTypeProperty = DependencyProperty.Register(
            "IsWaveType", typeof(bool), typeof(CCurveBase), new PropertyMetadata(App.CSystemSetData.DisplaySetData.IsWaveDisplay));

        public static readonly DependencyProperty SpectrumNumProperty = DependencyProperty.Register(
            "SpectrumNum", typeof(int), typeof(CCurveBase), new PropertyMetadata(App.CSystemSetData.DisplaySetData.SpectrumNum));

        public static readonly DependencyProperty TimeLineColorProperty = DependencyProperty.Register(
            "TimeLineColor", typeof(Color), typeof(CCurveBase), new PropertyMetadata(ShareElement.StringToColor(App.CSystemSetData.DisplaySetData.ColorCurveTime)));

        public static readonly DependencyProperty IsDisplayTLineProperty = DependencyProperty.Register(
            "IsDisplayTLine", typeof(bool), typeof(CCurveBase), new PropertyMetadata(App.CSystemSetData.DisplaySetData.IsDisplayCurveT));

        /// <summary>
        /// A sign value: -1 when the setting asks for reversed waves, otherwise 1.
        /// DrawShowRectCurve multiplies each vertical offset by it, which flips the trace about its
        /// centre line.
        /// </summary>
        public static readonly DependencyProperty WaveReverseProperty = DependencyProperty.Register(
            "WaveReverse", typeof(int), typeof(CCurveBase), new PropertyMetadata(App.CSystemSetData.DisplaySetData.IsWaveReverse ? -1 : 1));
        /// <summary>
        /// Backs IsDirty, registered under the name "IsDirty" and defaulting to true. While it is
        /// false, OnPropertyChanged and ReDraw skip all recalculation and repainting, so changes
        /// made then appear only at a later redraw.
        /// </summary>
        public static readonly DependencyProperty IsNowRedrawProperty = DependencyProperty.Register(
            "IsDirty", typeof(bool), typeof(CSegCurve), new PropertyMetadata(true));

        public int CurveNumber
        {
            get
            {
                return (int)GetValue(CurveNumberProperty);
            }
            set
            {
                SetValue(CurveNumberProperty, value);
            }
        }

        public int CurveType
        {
            get
            {
                return (int)GetValue(CurveTypeProperty);
            }
            set
            {
                SetValue(CurveTypeProperty, value);
            }
        }

        public bool IsHighLight
        {
            get { return (bool)GetValue(IsHighLightProperty); }
            set { SetValue(IsHighLightProperty, value); }
        }

        public string UnitDescription
        {
            get { return (string)GetValue(UnitDescriptionProperty); }
            set { SetValue(UnitDescriptionProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public bool IsWaveType
        {
            get { return (bool)GetValue(IsWaveTypeProperty); }
            set { SetValue(IsWaveTypeProperty, value); }
        }

        public int SpectrumNum
        {
            get { return (int)GetValue(SpectrumNumProperty); }
            set { SetValue(SpectrumNumProperty, value); }
        }

        public Color TimeLineColor
        {
            get { return (Color)GetValue(TimeLineColorProperty); }
            set { SetValue(TimeLineColorProperty, value); }
        }

        public bool IsDisplayTLine
        {
            get { return (bool)GetValue(IsDisplayTLineProperty); }
            set { SetValue(IsDisplayTLineProperty, value); }
        }

        public int WaveReverse
        {
            get { return (int)GetValue(WaveReverseProperty); }
            set { SetValue(WaveReverseProperty, value); }
        }

        public bool IsDirty
        {
            get { return (bool)GetValue(IsNowRedrawProperty); }
            set { SetValue(IsNowRedrawProperty, value); }
        }

        /// <summary>
        /// Bubbling routed event raised from OnMouseMove. OldValue carries the raw mouse position
        /// and NewValue the point the cursor line is to use; both are boxed Point values.
        /// </summary>
        public static readonly RoutedEvent MyMousePointChangedEvent = EventManager.RegisterRoutedEvent(
           "MyMousePointChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(CCurveBase));
        public event RoutedPropertyChangedEventHandler<Object> MyMousePointChanged
        {
            add { AddHandler(MyMousePointChangedEvent, value); }
            remove { RemoveHandler(MyMousePointChangedEvent, value); }
        }
        /// <summary>
        /// Packs both values into RoutedPropertyChangedEventArgs tied to MyMousePointChangedEvent
        /// and raises it from this control, so it travels up through the ancestors.
        /// </summary>
        public void OnMyMousePointChanged(Object oldValue, Object newValue)
        {
            RoutedPropertyChangedEventArgs<Object> args
                = new RoutedPropertyChangedEventArgs<Object>(oldValue, newValue, MyMousePointChangedEvent);

            RaiseEvent(args);
        }

        // 缩放比，不缩放时的比例为1:1
        protected float _pixelRatioX = 1;
        /// <summary>
        /// Pixels per depth unit for ToDepth, DepthToY and MouseYToDepthIndex; the first two fall
        /// back to fixed values when it is zero or NaN.
        /// </summary>
        protected float _pixelRatioY = 1;
        /// <summary>
        /// End of the section's time span, set with _minX by PrepareDraw; while the two are equal,
        /// DrawFullBitmap stops before touching the bitmap.
        /// </summary>
        protected float _maxX = 20;
        protected float _maxY = 20;

        /// <summary>
        /// DrawFullBitmap returns if this is still null after CreateBitmap. It writes into the back
        /// buffer as 24-bit RGB at _bitmapFullWidth by _bitmapFullHeight, so the bitmap's format
        /// and size must match those.
        /// </summary>
        public WriteableBitmap _bitmapFull = null;
        private int _isFromOtherCurve = -1;

        protected int _bitmapFullWidth;
        protected int _bitmapFullHeight;

        protected float _minX;
        protected float _minY;
        /// <summary>
        /// Holds the SelectedIndex value from before the latest change, recorded in
        /// OnPropertyChanged.
        /// </summary>
        protected int _oldSelectIndex;

        /// <summary>
        /// Last mouse position in device-independent units, written by OnMouseMove and
        /// SetCurrentMousePt.
        /// </summary>
        protected Point _currentPt;
        // 连续道列表
        protected List<CCklSection> _listCCklSection = new List<CCklSection>();

        /// <summary>
        /// PrepareDraw replaces this with the current section's own list; the mouse fallbacks index
        /// it by SelectedIndex.
        /// </summary>
        protected List<CCklTestPoint> _listCCklTestPoint = new List<CCklTestPoint>();
        protected CCklTestPoint _currentTestPoint = new CCklTestPoint();

        // 当前波形数据信息
        protected CurrentCursorInfo _cursorInfo;

        // 延迟信息
        protected float _delayX;

        // 缩放比，当前波形的幅度显示
        protected float _ZoomRate = 1f;

        #region 界面参数
        // 波形左右控件参数
        protected float _fontSize = 11.25f;

        protected string _fontFamily = "微软雅黑";
        protected float _borderThickness = 1;

        // 标尺高度
        protected float nRuleHeightPx = 3;

        protected System.Drawing.Font _fontRule = new System.Drawing.Font("微软雅黑", 7);
        // 鼠标左键是否按下
        protected bool _isleftpressed = false;

        protected bool _isFirstInitial = true;
        protected bool _isDisplayMouseLine = true;
        #endregion

        // 定义不同尺寸距离轴坐标线边距的距离
        protected float _leftMarginPixel = 1;

        protected float _topMarginPixel = 1;
        protected float _rightMarginPixel = 1;
        protected float _bottomMarginPixel = 1;
        // 数据
        protected bool _isChangeSeg = false;   //区间变化与否
        /// <summary>
        /// ToTimeIndex clamps to _sampleLength and divides by _sampleInterval. PrepareDraw here
        /// leaves both unchanged, so the defaults of 512 and 1 hold until something else sets them.
        /// </summary>
        protected int _sampleLength = 512;
        protected float _sampleInterval = 1;

        // 刻度线
        protected float _AxisMarginPixel = 1;

        public int IsFromOtherCurve
        {
            get
            {
                return _isFromOtherCurve;
            }
            set
            {
                _isFromOtherCurve = value;
            }
        }

        private int _nReferenceMode;

        /// <summary>
        /// Assigning the same mode does nothing. A new mode triggers ReDraw at once only when
        /// CurveNumber is 2; other curves keep their current bitmap.
        /// </summary>
        public int ReferenceMode
        {
            get
            {
                return _nReferenceMode;
            }
            set
            {
                if (this._nReferenceMode != value)
                {
                    _nReferenceMode = value;
                    if (2 == this.CurveNumber)
                    {
                        this.ReDraw(this.SelectedIndex);
                    }
                }
            }
        }

        private float _fReferenceValue = 2.0f;
        /// <summary>
        /// Works like ReferenceMode: a changed value triggers ReDraw only for CurveNumber 2, and
        /// the starting value is 2.0.
        /// </summary>
        public float ReferenceValue
        {
            get
            {
                return _fReferenceValue;
            }
            set
            {
                if (_fReferenceValue != value)
                {
                    _fReferenceValue = value;
                    if (2 == this.CurveNumber)
                    {
                        this.ReDraw(this.SelectedIndex);
                    }
                }
            }
        }

        #region 初始化
        /// <summary>
        /// Creates the cursor point and cursor info before any input, because OnMouseMove writes
        /// into _currentPt's fields.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            _currentPt = new Point(0, 0);
            _cursorInfo = new CurrentCursorInfo(0, 0, 0);
        }

        #endregion

        #region 双缓存绘制
        /// <summary>
        /// Fills the whole control white, with a white 1-pixel outline. This method draws neither
        /// _bitmapFull nor any cursor or time line.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            Rect rect = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
            SolidColorBrush BorderBrush = new SolidColorBrush(Colors.White);
            Pen pen = new Pen(BorderBrush, 1);
            drawingContext.DrawRectangle(BorderBrush, pen, rect);
            BorderBrush = null;
            pen = null;
        }
        #endregion

        #region 属性设置时需要重新计算参数
        /// <summary>
        /// Routes a change by property name. SelectedIndex rebuilds the bitmap, size and wave-shape
        /// properties go through ReDraw, and time-line colour or visibility only repaint. Nothing
        /// runs while IsDirty is false.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.OldValue != e.NewValue)
            {
                if (!IsDirty)
                    return;

                if (e.Property.Name == "SelectedIndex")
                {
                    // The previous index is stored before the rebuild, so code running during the
                    // redraw can still see both the old and the new selection.
                    this._oldSelectIndex = (int)e.OldValue;
                    // CurveType 1 only repaints here. Other types run PrepareDraw before
                    // DrawFullBitmap, because DrawFullBitmap relies on the sizes, margins and
                    // range that PrepareDraw sets.
                    if (CurveType != 1)
                    {
                        this.PrepareDraw();
                        this.DrawFullBitmap();
                    }

                    this.InvalidateVisual();
                }
                else if (e.Property.Name == "ActualHeight" || e.Property.Name == "ActualWidth"
                    || e.Property.Name == "WaveHeight" || e.Property.Name == "IsWaveType" || e.Property.Name == "WaveReverse"
                    || e.Property.Name == "SpectrumNum" || e.Property.Name == "AddHeight")
                {
                    // For CurveType 1, a wave-type or spectrum-count change just repaints. Any
                    // other listed change calls ReDraw with the current SelectedIndex, which takes
                    // ReDraw's rebuild branch.
                    if (e.Property.Name == "IsWaveType" || e.Property.Name == "SpectrumNum")
                    {
                        if (CurveType == 1)
                        {
                            this.InvalidateVisual();
                            return;
                        }
                    }
                    ReDraw(SelectedIndex);
                }
                else if (e.Property.Name == "TimeLineColor" || e.Property.Name == "IsDisplayTLine")
                {
                    // Time-line colour and visibility do not touch the bitmap, so a repaint is
                    // enough.
                    this.InvalidateVisual();
                }
            }
        }
        #endregion

        #region 鼠标事件处理
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Without sections or test points no event is raised and nothing is repainted, since
            // the out-of-area branch would index empty lists.
            if (_listCCklSection.Count() <= 0)
                return;

            if (_listCCklTestPoint.Count() <= 0)
                return;

            // The raw position is stored first, so _currentPt holds the real mouse point even when
            // the event's new value is pinned below.
            Point currentPnt = e.GetPosition(this);
            _currentPt.X = currentPnt.X;
            _currentPt.Y = currentPnt.Y;
            //如果当前坐标超出边界，则直接退出并通知绘画当前坐标线变化
            if (currentPnt.X < _borderThickness + _leftMarginPixel || currentPnt.X > this.ActualWidth - _AxisMarginPixel - 3
                || currentPnt.Y > this.ActualHeight - 3 || currentPnt.Y < _borderThickness + _topMarginPixel)
            {
                // The plot area is bounded by the border plus margin on the left and top, and by a
                // 3-pixel strip on the bottom and right; the right edge also subtracts
                // _AxisMarginPixel. Outside it, the reported point sits at the selected test
                // point's time and the top edge.
                Point currentPn = new Point();
                // This reads the application's section list directly, so SelectedIndex must be 0
                // or more; its default is -1. ToPoint takes a time, TimeIndex * dT + delay.
                currentPn.X = ToPoint(App.CAppFile.LstCCklSection[CurveNumber].TestPointList[SelectedIndex].TimeIndex * App.CAppFile.LstCCklSection[CurveNumber].SamplingFrequency + _delayX);
                currentPn.Y = _borderThickness + _topMarginPixel;
                OnMyMousePointChanged(_currentPt, currentPn);
            }
            else
            {
                OnMyMousePointChanged(_currentPt, currentPnt);
            }
            // Repaints after every move that passed the list checks, whether or not the point was
            // pinned.
            this.InvalidateVisual();
        }
        #endregion

        // 画整张图
        protected virtual void DrawFullBitmap()
        {
            // CreateBitmap runs first so it can size or replace _bitmapFull. The method then stops
            // if no bitmap exists or the time range is empty.
            CreateBitmap();

            if (_bitmapFull == null)
                return;

            if (MyMath.Equal(_minX, _maxX))
                return;

            // Lock gives this code the back buffer. The GDI+ bitmap shares that memory through its
            // stride and pointer, so every GDI+ draw lands directly in the WriteableBitmap without
            // a copy.
            _bitmapFull.Lock();
            using (System.Drawing.Bitmap backBuffer = new System.Drawing.Bitmap(_bitmapFullWidth, _bitmapFullHeight,
                _bitmapFull.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, _bitmapFull.BackBuffer))
            {
                using (System.Drawing.Graphics backBufferGraphics = System.Drawing.Graphics.FromImage(backBuffer))
                {
                    // Order matters: clear to white, then border, ruler and wave. Each later hook
                    // paints over the earlier ones, so the wave ends up on top.
                    backBufferGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    System.Drawing.Color color = System.Drawing.Color.White;
                    #region 清除
                    backBufferGraphics.Clear(color);
                    #endregion 清除

                    #region 绘制边界。
                    DrawBorder(backBufferGraphics);
                    #endregion 绘制边界。

                    #region 绘制标尺
                    DrawRuler(backBufferGraphics);
                    #endregion 绘制标尺

                    #region 绘制输入数据
                    DrawWave(backBufferGraphics);
                    #endregion 绘制输入数据

                    #region 刷新
                    backBufferGraphics.Flush();
                    backBufferGraphics.Dispose();
                    #endregion 刷新
                }
                backBuffer.Dispose();
            }
            // The whole area is marked dirty before Unlock; without this, WPF keeps showing the
            // previous pixels.
            _bitmapFull.AddDirtyRect(new Int32Rect(0, 0, _bitmapFullWidth, _bitmapFullHeight));
            _bitmapFull.Unlock();
        }
        /// <summary>
        /// Redraws for selection nSel. A different index is assigned to SelectedIndex, and its
        /// change handler does the rebuild, so the rebuild is not repeated here. For CurveType 0
        /// the handler's repaint is also enough, so the method returns early. The same index
        /// rebuilds directly.
        /// </summary>
        public virtual void ReDraw(int nSel)
        {
            if (!IsDirty)
                return;

            if (nSel != SelectedIndex)
            {
                SelectedIndex = nSel;
                if (CurveType == 0)
                    return;
            }
            else
            {
                this.PrepareDraw();
                DrawFullBitmap();
            }

            this.InvalidateVisual();
        }
        #region 画之前计算相关参数

        /// <summary>
        /// Bitmap size is the control's actual size truncated to whole pixels, and all four margins
        /// equal the scaled 1-pixel border. Example: delay 10, DatLen 512 and SamplingFrequency 0.5
        /// give _minX 10 and _maxX 266. Any early return leaves the later fields at their previous
        /// values.
        /// </summary>
        protected virtual void PrepareDraw()
        {
            _bitmapFullWidth = (int)this.ActualWidth;
            _bitmapFullHeight = (int)this.ActualHeight;

            _borderThickness = (float)DrawImageTool.ScaleUIPixel(1);

            _leftMarginPixel = _borderThickness;
            _topMarginPixel = _borderThickness;
            _rightMarginPixel = _borderThickness;
            _bottomMarginPixel = _borderThickness;

            _listCCklSection = App.CAppFile.LstCCklSection;
            if (!App.CAppFile.IsOpen)
                return;

            // The curve's own section must exist before it is read. Otherwise _minX, _maxX and
            // the test-point list keep their earlier values.
            if (_listCCklSection.Count() <= CurveNumber)
                return;

            // The list is shared with App.CAppFile, not copied.
            _listCCklTestPoint = _listCCklSection[CurveNumber].TestPointList;


            if (_listCCklTestPoint.Count() <= 0)
                return;

            _minX = _listCCklSection[CurveNumber].ChannelDelay;
            _maxX = _minX + _listCCklSection[CurveNumber].DatLen * _listCCklSection[CurveNumber].SamplingFrequency;

            if (MyMath.Equal(_minX, _maxX))
                return;

            // _delayX changes only when the range is non-empty; ToTime and ToPoint both measure
            // from it.
            _delayX = _minX;
        }
        #endregion
        /// <summary>
        /// Drawing hooks that DrawFullBitmap calls after clearing the buffer; in this class they
        /// draw nothing.
        /// </summary>
        protected virtual void DrawRuler(System.Drawing.Graphics backBufferGraphics)
        {
        }

        protected virtual void DrawWave(System.Drawing.Graphics backBufferGraphics)
        {
        }
        protected virtual void DrawBorder(System.Drawing.Graphics backBufferGraphics)
        {
        }

        protected virtual void DrawAcousticTimeline(DrawingContext drawingContext)
        {
        }
        protected virtual void DrawMousePointLines(DrawingContext drawingContext)
        {
        }
        protected virtual void DrawFrequenceLine(DrawingContext drawingContext)
        {
        }

        #region 画波形图
        //矩形波
        protected void DrawShowRectCurve(System.Drawing.Graphics backBufferGraphics, CCklTestPoint currentTestPoint, double waveHeight, int recHeight, float startX, float startY)
        {
            // Plots DatLen samples of the 16-bit wave data, so WaveData must hold at least DatLen
            // values. A sample of MAXWAVE/2 lies on the centre line at recHeight/2. Larger samples
            // go upward while WaveReverse is 1 and downward when it is -1.
            short[] fData = currentTestPoint.WaveData;
            int datlen = _listCCklSection[CurveNumber].DatLen;

            // fCoefHeight scales the amplitude by waveHeight relative to recHeight; fHeight
            // converts data units to pixels of the full rectangle.
            float fCoefHeight = (float)(waveHeight / recHeight);

            int nCenterHeight = recHeight / 2;

            float fHeight = (float)recHeight / App.MAXWAVE;

            // The first segment starts on the centre line at startX, so the trace always begins
            // with a line from the centre to the first sample.
            System.Drawing.PointF lastPt = new System.Drawing.PointF(startX, nCenterHeight);

            System.Drawing.PointF curPt = new System.Drawing.PointF();

            System.Drawing.Pen _pen = new System.Drawing.Pen(System.Drawing.Color.Black, 1);

            for (int n = 0; n < datlen; n++)
            {
                // Offsets beyond about half the rectangle height are clamped to that edge.
                // Example: recHeight 100 and waveHeight 200 give fCoefHeight 2, so a sample of 0
                // would be about 100 px from centre and is drawn about 50 px away instead.
                if (((App.MAXWAVE / 2 - fData[n]) * fCoefHeight * fHeight) > App.MAXWAVE / 2 * fHeight || ((App.MAXWAVE / 2 - fData[n]) * fCoefHeight * fHeight) < -App.MAXWAVE / 2 * fHeight)
                {
                    if (((App.MAXWAVE / 2 - fData[n]) * fCoefHeight * fHeight) > App.MAXWAVE / 2 * fHeight)
                    {
                        curPt.Y = (int)(WaveReverse * App.MAXWAVE / 2 * fHeight + nCenterHeight);
                    }
                    else
                    {
                        curPt.Y = (int)(-WaveReverse * App.MAXWAVE / 2 * fHeight + nCenterHeight);
                    }
                }
                else
                {
                    curPt.Y = (int)(WaveReverse * (App.MAXWAVE / 2 - fData[n]) * fCoefHeight * fHeight + nCenterHeight);
                }
                // x is truncated to whole pixels before startX is added, and y is truncated too,
                // so the line snaps to the pixel grid.
                curPt.X = (int)(n * _pixelRatioX) + startX;
                backBufferGraphics.DrawLine(_pen, lastPt, curPt);

                lastPt = curPt;
            }

            _pen.Dispose();
        }
        /// <summary>
        /// 画波形及其颜色
        /// </summary>
        protected void DrawSingleWave(System.Drawing.Graphics backBufferGraphics, float fL, float fT, float fTopY, float fHeight, float fRatioX, float fRatioY, float[] pdatas, int datalen, float fInterval, System.Drawing.Pen _pen)
        {
            // Builds one polyline of datalen points, and pdatas must hold at least that many. x
            // advances by fRatioX * fInterval per sample from fL, and y is measured upward from
            // the band's middle, fT + fHeight/2. Example: fT 10, fHeight 100, fRatioY 10 and a
            // value of 2 give y = 60 - 20 = 40.
            System.Drawing.PointF[] allNewPoint = new System.Drawing.PointF[datalen];
            int index = 0;

            float fMiddle = fT + fHeight / 2;
            for (int i = 0; i < datalen; i++)
            {
                allNewPoint[index].X = fL + i * fRatioX * fInterval;
                allNewPoint[index].Y = fMiddle - pdatas[i] * fRatioY;
                // Except for CurveType 1, y is clamped between fTopY and the band's bottom at fT +
                // fHeight; the upper limit is fTopY, not fT.
                if (1 != CurveType && allNewPoint[i].Y < fTopY)
                {
                    allNewPoint[i].Y = (float)(fTopY);
                }
                else if (1 != CurveType && allNewPoint[i].Y > fT + fHeight)
                {
                    allNewPoint[i].Y = fT + fHeight;
                }
                index = index + 1;
            }
            if (index < datalen)
            {
                for (int i = index; i < datalen; i++)
                {
                    allNewPoint[i].X = allNewPoint[index - 1].X;
                    allNewPoint[i].Y = allNewPoint[index - 1].Y;
                }
            }
            // DrawLines joins all points in one call, as consecutive segments.
            backBufferGraphics.DrawLines(_pen, allNewPoint);
        }
        //绘谱图中的坐标二维数组，从下往上画
        protected void DrawFWave(System.Drawing.Graphics backBufferGraphics, float fX, float fY, float fHeight, float fRatioX, float fRatioY, float[] pdatas, int datalen, System.Drawing.Pen _pen)
        {
            // The reference maximum starts at 0, so it is never negative. The largest value lands
            // at fY, and each other value sits (max - value) * fRatioY below. Example: max 8,
            // value 3 and fRatioY 5 give fY + 25.
            System.Drawing.PointF[] allNewPoint = new System.Drawing.PointF[datalen];
            int index = 0;
            float fMaxValue = 0;
            for (int i = 0; i < datalen; i++)
            {
                if (pdatas[i] > fMaxValue)
                {
                    fMaxValue = pdatas[i];
                }
            }
            for (int i = 0; i < datalen; i++)
            {
                allNewPoint[index].X = fX + i * fRatioX;
                allNewPoint[index].Y = fY + (fMaxValue - pdatas[i]) * fRatioY;
                // Except for CurveType 1, points are kept within the band from fY down to fY +
                // fHeight.
                if (1 != CurveType && allNewPoint[index].Y < fY)
                {
                    allNewPoint[index].Y = fY;
                }
                else if (1 != CurveType && allNewPoint[index].Y > fY + fHeight)
                {
                    allNewPoint[index].Y = fY + fHeight;
                }
                index = index + 1;
            }
            if (index < datalen)
            {
                for (int i = index; i < datalen; i++)
                {
                    allNewPoint[i].X = allNewPoint[index - 1].X;
                    allNewPoint[i].Y = allNewPoint[index - 1].Y;
                }
            }
            backBufferGraphics.DrawLines(_pen, allNewPoint);
        }
        #endregion 画波形图

        //创建背景图
        protected virtual void CreateBitmap()
        {
        }
        /// <summary>
        /// 当鼠标左键按下置位
        /// </summary>
        /// <param name="_value"></param>
        public void SetLeftPressed(bool _value)
        {
            _isleftpressed = _value;
        }
        //设置当前坐标，都传入相对于背景图的左上角顶点的位置，后面的函数再进行修正影响横纵坐标
        public void SetCurrentMousePt(Point pt)
        {
            //当鼠标在左边缘的间隔空白处或者右边缘之内的话，坐标线可以随鼠标移动
            float fX = (float)DrawImageTool.IndependentdeviceToPixel((float)pt.X);
            // Converts to device pixels only for the range test; _currentPt keeps the original
            // device-independent values. Points left of _leftMarginPixel, or more than the bitmap
            // width past it, are ignored.
            float fY = (float)DrawImageTool.IndependentdeviceToPixel((float)pt.Y);

            if (MyMath.LessThan(fX, _leftMarginPixel) ||
               MyMath.GreaterThan(fX, _leftMarginPixel + _bitmapFullWidth))
                return;

            _currentPt.X = pt.X;
            _currentPt.Y = pt.Y;
            if (!MyMath.Equal(_pixelRatioX, 0))
            {
                this.ToTimeIndex(fX);
            }

            //加入水平线显示
            this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(() =>
             {
                 this.InvalidateVisual();
             }));
        }

        //获取当前光标处的波形数据值
        protected virtual void GetCurrentWavedata()
        {
        }

        #region 图片放大缩小相关操作
        /// <summary>
        /// 深度
        /// </summary>
        /// <returns></returns>
        public int DeepCount()
        {
            return 0;
        }

        /// <summary>
        /// 上部分波形图高度
        /// </summary>
        /// <param name="fDepth"></param>
        /// <returns></returns>
        protected float getCurDepthSWHeight(float fDepth)
        {
            return 20;
        }
        #endregion

        #region Y轴坐标操作方法
        protected float ToDepth(double dY)
        {
            // The inverse of DepthToY: depth = y / _pixelRatioY + _minY. Example: _minY 100, ratio
            // 2 and y 50 give 125, and DepthToY(125) returns 50. Neither method accounts for the
            // border or top margin. With no usable ratio, this returns _minY.
            if (double.IsNaN(_pixelRatioY) ||
                MyMath.Equal(_pixelRatioY, 0))
                return _minY;
            return (float)((dY / _pixelRatioY) + _minY);
        }

        protected double DepthToY(float fDepth)
        {
            // With a zero or NaN ratio, this returns _borderThickness instead of a scaled offset.
            if (double.IsNaN(_pixelRatioY) ||
                MyMath.Equal(_pixelRatioY, 0))
                return _borderThickness;
            return (fDepth - _minY) * _pixelRatioY;
        }
        #endregion

        #region X轴坐标操作方法

        /// <summary>
        /// 坐标值转时间值
        /// </summary>
        /// <param name="dX"></param>
        /// <returns></returns>
        protected float ToTime(double dX)
        {
            // Subtracts _delayX and the left margin from dX, then divides by the ratio. Example:
            // dX 101, _delayX 0, margin 1 and ratio 2 give 50. It returns 0 while the ratio is
            // unset.
            if (double.IsNaN(_pixelRatioX) ||
                MyMath.Equal(_pixelRatioX, 0))
                return 0;

            return (float)((dX - _delayX - _leftMarginPixel) / _pixelRatioX);
        }

        /// <summary>
        /// 坐标值转采样数索引
        /// </summary>
        /// <param name="dX"></param>
        /// <returns></returns>
        protected int ToTimeIndex(double dX)
        {
            float fTime = ToTime(dX);

            // Adding 0.5 before the cast rounds non-negative values to the nearest index. Example:
            // time 10.6 with interval 2 gives 5.3 + 0.5 = 5.8, so index 5. A zero interval yields
            // index 0.
            int nIdx = (int)(MyMath.Equal(_sampleInterval, 0) ? 0 : (fTime / _sampleInterval) + 0.5f);

            if (0 > nIdx)
                nIdx = 0;
            // Keeps the index below _sampleLength; if _sampleLength were 0, the result would be
            // -1.
            if (_sampleLength <= nIdx)
                nIdx = _sampleLength - 1;

            return nIdx;
        }

        /// <summary>
        /// 鼠标X坐标值转采样数索引
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public int MouseXToTimeIndex(Point point)
        {
            // Outside the plot area (3-pixel strip on the right and bottom, no axis margin unlike
            // OnMouseMove), the selected test point's stored TimeIndex is returned, which needs a
            // valid SelectedIndex.
            if (point.X < _leftMarginPixel + _borderThickness ||
                point.X > this.ActualWidth - 3 ||
                point.Y > this.ActualHeight - 3 ||
                point.Y < _borderThickness + _topMarginPixel)
            {
                return _listCCklTestPoint[SelectedIndex].TimeIndex;
            }

            // Convert.ToInt32 rounds halves to even. Example: x 21, border 1, margin 1 and ratio 2
            // give 9.5, so 10; x 19 gives 8.5, so 8. The result is not clamped, and a zero ratio
            // yields an infinite or NaN quotient, for which Convert.ToInt32 throws
            // OverflowException.
            return Convert.ToInt32((point.X - _borderThickness - _leftMarginPixel) / _pixelRatioX);
        }

        /// <summary>
        /// 鼠标X坐标值转频率索引
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public int MouseXToFrequenceIndex(Point point)
        {
            if (point.X < _leftMarginPixel + _borderThickness ||
                point.X > this.ActualWidth - 3 ||
                point.Y > this.ActualHeight - 3 ||
                point.Y < _borderThickness + _topMarginPixel)
            {
                // Same area test as MouseXToTimeIndex, but the fallback is the selected test
                // point's FrequenceIndex; inside the area the same pixel-to-index formula applies.
                return _listCCklTestPoint[SelectedIndex].FrequenceIndex;
            }

            return Convert.ToInt32((point.X - _borderThickness - _leftMarginPixel) / _pixelRatioX);
        }

        /// <summary>
        /// Outside the plot area it returns SelectedIndex. Inside, only the top margin is
        /// subtracted from y, not the border, before dividing by _pixelRatioY and rounding with
        /// Convert.ToInt32.
        /// </summary>
        public virtual int MouseYToDepthIndex(Point point)
        {
            if (point.X < _leftMarginPixel + _borderThickness ||
                point.X > this.ActualWidth - 3 ||
                point.Y > this.ActualHeight - 3 ||
                point.Y < _borderThickness + _topMarginPixel)
            {
                return this.SelectedIndex;
            }

            return Convert.ToInt32((point.Y - _topMarginPixel) / _pixelRatioY);
        }
        /// <summary>
        /// Maps a time to an x pixel, returning 0 when there are no sections. The time is clamped
        /// to the span from _delayX to the last sample, _delayX + (DatLen - 1) * SamplingFrequency.
        /// Example: delay 10, step 0.5, ratio 2, border 1 and margin 1 turn time 15 into 10
        /// samples, so x = 20 + 2 = 22.
        /// </summary>
        protected float ToPoint(float fT)
        {
            float fX = 0;
            if (_listCCklSection.Count <= 0)
            {
                return fX;
            }
            if (fT < _delayX)
            {
                fT = _delayX;
            }
            if (fT >= (_delayX + (_listCCklSection[CurveNumber].DatLen - 1) * _listCCklSection[CurveNumber].SamplingFrequency))
            {
                fT = _delayX + (_listCCklSection[CurveNumber].DatLen - 1) * _listCCklSection[CurveNumber].SamplingFrequency;
            }
            fX = (float)(((fT - _delayX) / _listCCklSection[CurveNumber].SamplingFrequency) * _pixelRatioX + _borderThickness + _leftMarginPixel);

            return fX;
        }

        #endregion
    }
}
