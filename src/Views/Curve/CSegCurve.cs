using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Drawing;
using System.Windows.Input;
using TELLEVIK.Models.FileFormat;
using TELLEVIK.Tools;
using TELLEVIK.Tools.OutPut;

namespace TELLEVIK.Views.Curve
{
    public class CSegCurve : CCurveBase
    {
        /// <summary>
        /// Width of the left axis strip in device pixels; PrepareDraw converts _dVerAxisWidth into
        /// it and then copies it into _leftMarginPixel, so the starting value here is replaced on
        /// every layout pass.
        /// </summary>
        float _fVerAxisWidthPixel = 50.0f;                //垂直坐标左侧空间宽度
        /// <summary>
        /// Width of the same axis strip in device-independent units; PrepareDraw sets it to 40
        /// before the pixel conversion.
        /// </summary>
        double _dVerAxisWidth = 50.0;                     //垂直坐标左侧空间宽度
        List<CCklTestPoint> _listRayParaInfos = new List<CCklTestPoint>(); //声线参数列表
        /// <summary>
        /// Subtracted from ActualHeight to get _heightMap and the ruler height, and it also sets
        /// the lower limit of the mouse crosshair.
        /// </summary>
        float _bottomPadding = 20;                        //底部边距
        /// <summary>
        /// Half of one slot when the usable height is split into count + 1 slots; it only feeds
        /// desiredHeight in PrepareDraw.
        /// </summary>
        private float _topPadding;                        //顶部边距
        /// <summary>
        /// Total height shared by all bands; each band is _heightMap divided by the number of test
        /// points.
        /// </summary>
        private float _heightMap;                         //曲线高度
        /// <summary>
        /// Top of the band for the first test point, pushed down by that point's SourDepth counted
        /// in bands of Move / 1000 depth units each; getSplitY measures from here.
        /// </summary>
        private double _startY;                            //第一个曲线的开始Y坐标 
        /// <summary>
        /// Y of the top (Head) marker in control coordinates; the starting 1 is replaced by
        /// getSplitY in PrepareDraw and changed by dragging or MoveSplitRec.
        /// </summary>
        private double _dSlipStartY  = 1;                //触发点首条曲线滑条
        /// <summary>
        /// Y of the bottom (End) marker, kept the same way as _dSlipStartY.
        /// </summary>
        private double _dSlipEndY  = 1;                  //触发点末条曲线滑条
        /// <summary>
        /// Width of the marker box; OnMouseLeftButtonDown also uses it as the horizontal hit zone
        /// to the right of the left margin.
        /// </summary>
        private int _nSlipRectWidth = 16;                 //滑块检测长
        private int _nSlipRectHeight = 8;                //滑块检测宽

        /// <summary>
        /// Called on mouse-up after a marker drag with the point index under the cursor, clamped to
        /// the last point, and true if the top marker was dragged.
        /// </summary>
        public Action<int, bool> actionModifySplitRec = null;
        /// <summary>
        /// Called while dragging with (Name, point, false, isTop), and on leaving through the top
        /// or bottom edge with isOverRange true; after the name, the argument order matches
        /// MoveSplitRec.
        /// </summary>
        public Action<String, System.Windows.Point, bool, bool> actionMoveSplitRec = null;   //测点触发滑动条移动
        /// <summary>
        /// The press flags are set by a hit on a marker, cleared on mouse-up, on leaving past the
        /// top or bottom edge and in PrepareDraw; mouse-down never leaves both true.
        /// </summary>
        bool _isPressTopSlipRect = false;                //鼠标在首部滑条上按下
        bool _isPressBottomSlipRect = false;             //鼠标在尾部滑条上按下

        /// <summary>
        /// Chooses the drawing branch in drawOneCurve: Wave, Normal, Line, or gray columns for any
        /// other value.
        /// </summary>
        public SegCurveMode WaveModel
        {
            get { return (SegCurveMode)GetValue(WaveModelProperty); }
            set { SetValue(WaveModelProperty, value); }
        }

        /// <summary>
        /// Amplitude multiplier for the Wave and Normal branches; it is applied before the clip
        /// test, so large values drive more samples to the clip limit.
        /// </summary>
        public int NumberZoom
        {
            get { return (int)GetValue(NumberZoomProperty); }
            set { SetValue(NumberZoomProperty, value); }
        }

        /// <summary>
        /// Scales both the amplitude and the clip limit fTempNum in drawOneCurve, so it widens the
        /// space a trace can use beyond half a band.
        /// </summary>
        public int ZoneZoom
        {
            get { return (int)GetValue(ZoneZoomProperty); }
            set { SetValue(ZoneZoomProperty, value); }
        }

        /// <summary>
        /// Threshold on the gain-normalized deviation from mid-scale; the Normal and Line branches
        /// draw only samples past it on the side chosen by WaveReverse.
        /// </summary>
        public int PValue
        {
            get { return (int)GetValue(PValueProperty); }
            set { SetValue(PValueProperty, value); }
        }

        /// <summary>
        /// Bounds of the gray range for the column mode: a zero sample maps to GrayMax and a
        /// full-scale sample maps toward GrayMin before the result is clamped to 0..255.
        /// </summary>
        public int GrayMax
        {
            get { return (int)GetValue(GrayMaxProperty); }
            set { SetValue(GrayMaxProperty, value); }
        }

        public int GrayMin
        {
            get { return (int)GetValue(GrayMinProperty); }
            set { SetValue(GrayMinProperty, value); }
        }

        /// <summary>
        /// Every default in these registrations is read from the display settings once, when the
        /// static field is set up. The wave mode is turned into text and parsed back, so the
        /// setting's name must match a SegCurveMode member, or Enum.Parse throws.
        /// </summary>
        public static readonly DependencyProperty WaveModelProperty =
            DependencyProperty.Register("WaveModel", typeof(SegCurveMode), typeof(CSegCurve),
            new PropertyMetadata((SegCurveMode)Enum.Parse(typeof(SegCurveMode), App.CSystemSetData.DisplaySetData.WaveModel.ToString())));

        public static readonly DependencyProperty NumberZoomProperty =
            DependencyProperty.Register("NumberZoom", typeof(Int32), typeof(CSegCurve),
            new PropertyMetadata(App.CSystemSetData.DisplaySetData.NumberZoom));

        public static readonly DependencyProperty ZoneZoomProperty =
            DependencyProperty.Register("ZoneZoom", typeof(Int32), typeof(CSegCurve),
            new PropertyMetadata(App.CSystemSetData.DisplaySetData.ZoneZoom));

        public static readonly DependencyProperty PValueProperty =
            DependencyProperty.Register("PValue", typeof(Int32), typeof(CSegCurve),
            new PropertyMetadata(App.CSystemSetData.DisplaySetData.PValue));

        public static readonly DependencyProperty GrayMaxProperty =
            DependencyProperty.Register("GrayMax", typeof(Int32), typeof(CSegCurve),
            new PropertyMetadata(App.CSystemSetData.DisplaySetData.GrayMax));

        public static readonly DependencyProperty GrayMinProperty =
            DependencyProperty.Register("GrayMin", typeof(Int32), typeof(CSegCurve),
            new PropertyMetadata(App.CSystemSetData.DisplaySetData.GrayMin));

        /// <summary>
        /// Points the default style key at this type, so the theme style defined for CSegCurve is
        /// used rather than the base class style.
        /// </summary>
        static CSegCurve()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CSegCurve), new FrameworkPropertyMetadata(typeof(CSegCurve)));
        }

        /// <summary>
        /// 移动滑块
        /// </summary>
        /// <param name="point">当前鼠标位置</param>
        /// <param name="isOverRange">鼠标转出曲线区域</param>
        /// <param name="isTopSplitRec">是否第一条曲线的滑块</param>
        /// <param name="isPress">是鼠标是否按下</param>
        public void MoveSplitRec(System.Windows.Point point, bool isOverRange, bool isTopSplitRec,bool isPress)
        {
            // Lets a caller set a marker from outside, for example to mirror a drag reported by
            // actionMoveSplitRec. With isOverRange the marker snaps back to section 0's Head or
            // End band centre; otherwise it follows the given Y.
            if (isTopSplitRec)
            {
                if (isOverRange)
                {
                    _dSlipStartY = getSplitY(App.CAppFile.LstCCklSection[0].Head);
                }
                else
                {
                    _dSlipStartY = point.Y;
                }
                // The press flag decides how DrawSplitSingleSplit paints the marker: magenta with
                // no depth label while pressed, green with the label otherwise.
                _isPressTopSlipRect = isPress;
            }
            else
            {
                if (isOverRange)
                {
                    _dSlipEndY = getSplitY(App.CAppFile.LstCCklSection[0].End);
                }
                else
                {
                    _dSlipEndY = point.Y;
                }
                _isPressBottomSlipRect = isPress;
            }
            // Only the overlay state changed, so a redraw by OnRender is enough; the cached bitmap
            // is painted again unchanged.
            InvalidateVisual();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // In the designer there is no loaded file data, so nothing is drawn.
            if (ShareElement.IsInDesignMode(this))
            {
                return;
            }

            // The bitmap was sized in device pixels in PrepareDraw; drawing it into a rectangle of
            // ActualWidth by ActualHeight maps it back onto the control's device-independent area.
            System.Windows.Rect rectDes = new System.Windows.Rect(0, 0, ActualWidth, ActualHeight);

            // The highlight and markers are drawn only when a bitmap exists, so they never appear
            // over an empty control.
            if (_bitmapFull != null)
            {
                drawingContext.DrawImage(_bitmapFull, rectDes);

                //高亮显示             
                HighLightSelect(drawingContext);
                //触发点              
                DrawSlipRect(drawingContext);
            }

            if (_cursorInfo != null)
            {
                // Wave-type views get the first-arrival timeline when it is switched on; other
                // views get the frequency line instead.
                if (IsWaveType && IsDisplayTLine)
                {
                    DrawAcousticTimeline(drawingContext);
                }

                if (!IsWaveType)
                {
                    DrawFrequenceLine(drawingContext);
                }

                // A mouse-down or mouse-leave clears _isDisplayMouseLine, so the crosshair is left
                // out of exactly one render; setting it back to true here lets the next render
                // show it again.
                if (_isDisplayMouseLine)
                {
                    DrawMousePointLines(drawingContext);
                }
                _isDisplayMouseLine = true;
            }

        }

        ///<summary>
        ///高亮显示选中波形
        ///</summary>
        private void HighLightSelect(DrawingContext drawingContext)
        {
            // Both lists must be non-empty and the selection inside the points, because the
            // selected entry and TestPointList[0] are indexed below.
            if (_listCCklSection.Count <= 0)
            {
                return;
            }
            if (_listCCklTestPoint.Count <= 0 || SelectedIndex < 0 || SelectedIndex >= _listCCklTestPoint.Count)
            {
                return;
            }

            //每条波形之间的高度
            float _eachWaveHeight = MyMath.ConvertFloatTo2(_heightMap / _listCCklTestPoint.Count());
            //获取当前波形显示的起始Y坐标
            float startY = _topMarginPixel + App.CAppFile.LstCCklSection[CurveNumber].TestPointList[0].SourDepth / (_listCCklSection[CurveNumber].Move / 1000.0f) * _eachWaveHeight + SelectedIndex * _eachWaveHeight;
            //起始X坐标
            float startX = _borderThickness + _leftMarginPixel;
            // The band top above is the top margin, plus SourDepth[0] / (Move / 1000) bands, plus
            // SelectedIndex bands. For example, with SourDepth 2.0, Move 500, band 20 and top
            // margin 10, selecting index 3 gives 10 + 4·20 + 3·20 = 150.
            System.Windows.Media.Pen pen1 = new System.Windows.Media.Pen(new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 0, 0)), 1.0);
            // A point marked invalid has no trace to redraw, so it is shown as a red line through
            // the centre of its band, the same way DrawWave draws it in black.
            if (!_listCCklTestPoint[SelectedIndex].IsValid)
            {
                drawingContext.DrawLine(pen1, new System.Windows.Point() { X = startX, Y = startY + _eachWaveHeight / 2 }, new System.Windows.Point() { X = _bitmapFullWidth, Y = startY + _eachWaveHeight / 2 });
            }
            else
            {
                // This is the WPF drawOneCurve with flag 1, which draws the selected trace in red
                // over the black one in the bitmap; it uses the same band height and startY as
                // DrawWave so the two line up.
                drawOneCurve(drawingContext, WaveModel, WaveReverse, NumberZoom, ZoneZoom, PValue, _eachWaveHeight, startX, startY, _eachWaveHeight, _listCCklTestPoint[SelectedIndex], CurveNumber, 1);
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Does nothing until a point is selected and the list has points, because the marker
            // positions and selection below depend on both.
            if (SelectedIndex >= 0 && _listCCklTestPoint.Count > 0)
            {
                System.Windows.Point mousePoint = e.GetPosition(this);
                // The index is worked out before the marker test but is only used when the click
                // misses both markers.
                int nPtIndex = MouseYToDepthIndex(mousePoint);
                // The marker centres are recomputed from the stored Head and End rather than taken
                // from _dSlipStartY and _dSlipEndY, so the hit zone is where the markers rest.
                double splitStartY = getSplitY(App.CAppFile.LstCCklSection[CurveNumber].Head);
                double splitEndY = getSplitY(App.CAppFile.LstCCklSection[CurveNumber].End);
                // The hit zone is the marker width right of the left margin, with Y within ±5 of
                // the centre, a little taller than the 8-pixel box. The top marker is tested
                // first, so it wins when both markers overlap.
                if (mousePoint.X > _leftMarginPixel && mousePoint.X < _leftMarginPixel + _nSlipRectWidth && 
                    mousePoint.Y > splitStartY - 5 && mousePoint.Y < splitStartY + 5)
                {
                    _isPressTopSlipRect = true;
                    _isPressBottomSlipRect = false;
                    InvalidateVisual();
                    return;
                }
                else if (mousePoint.X > _leftMarginPixel && mousePoint.X < _leftMarginPixel + _nSlipRectWidth 
                    && mousePoint.Y > splitEndY - 5 && mousePoint.Y < splitEndY + 5)
                {
                    _isPressBottomSlipRect = true;
                    _isPressTopSlipRect = false;
                    InvalidateVisual();
                    return;
                }
                // A click away from both markers cancels any drag state before the selection
                // changes.
                _isPressTopSlipRect = false;
                _isPressBottomSlipRect = false;

                // Focus gives the control keyboard focus after the click.
                this.Focus();

                // _currentPt is the crosshair position later read by DrawMousePointLines.
                _currentPt.X = mousePoint.X;
                _currentPt.Y = mousePoint.Y;

                // MouseYToDepthIndex can return the list count, one past the last index, so the
                // result is clamped to the last point of the current section.
                SelectedIndex = nPtIndex > _listCCklSection[CurveNumber].TestPointList.Count - 1 ? _listCCklSection[CurveNumber].TestPointList.Count - 1 : nPtIndex;
                // Hides the crosshair for the render caused by the selection change; OnRender
                // turns it back on afterward.
                _isDisplayMouseLine = false;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // The body only changes state when a press flag is set; a plain left-button drag
            // without a marker hit passes the outer test but neither inner branch runs.
            if (_isPressTopSlipRect || _isPressBottomSlipRect || e.LeftButton == MouseButtonState.Pressed)
            { 
                System.Windows.Point mousePoint = e.GetPosition(this);
                // Outside the band between the top margin and 3 pixels above the bitmap bottom,
                // moves are ignored, so the marker stays at its last in-range position.
                if (mousePoint.Y > _topMarginPixel && mousePoint.Y < _bitmapFullHeight - 3)
                {
                    if (_isPressTopSlipRect)
                    {
                        _dSlipStartY = mousePoint.Y;
                        // isOverRange is false during a normal drag, and the last argument says
                        // which marker moved; the control's Name lets the listener tell which
                        // curve sent the move.
                        actionMoveSplitRec?.Invoke(this.Name, mousePoint, false, true);
                    }
                    if (_isPressBottomSlipRect)
                    {
                        _dSlipEndY = mousePoint.Y;
                        actionMoveSplitRec?.Invoke(this.Name, mousePoint, false, false);
                    }
                    InvalidateVisual();
                }
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // A release counts as a marker change only if a drag was in progress; the released Y
            // becomes a point index clamped to the last point.
            if (_isPressTopSlipRect || _isPressBottomSlipRect)
            {
                System.Windows.Point mousePoint = e.GetPosition(this);
                int nPtIndex = MouseYToDepthIndex(mousePoint);
                if (nPtIndex > _listCCklTestPoint.Count - 1)
                {
                    nPtIndex = _listCCklTestPoint.Count - 1;
                }

                // Only the index is reported; the marker keeps its dragged Y until PrepareDraw
                // places it again from the section's Head and End.
                actionModifySplitRec?.Invoke(nPtIndex, _isPressTopSlipRect);
            }
            // The flags are cleared after the report, because the report reads _isPressTopSlipRect
            // to tell the listener which marker moved.
            _isPressTopSlipRect = false;
            _isPressBottomSlipRect = false;
            InvalidateVisual();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving the control always hides the crosshair; the final InvalidateVisual redraws
            // without it.
            _isDisplayMouseLine = false;
            System.Windows.Point mousePoint = e.GetPosition(this);
            // A drag is cancelled only when the pointer leaves through the top edge (within 3
            // pixels of the top margin) or the bottom edge (within 3 pixels of the bitmap bottom).
            // Leaving sideways keeps the drag, and releasing later still reports through
            // OnMouseLeftButtonUp.
            if (mousePoint.Y >= _bitmapFullHeight - 3 || mousePoint.Y < _topMarginPixel + 3)
            {
                if (_isPressTopSlipRect)
                {
                    // The marker snaps back to the band centre of section 0's Head or End, and the
                    // listener is told with isOverRange true so other views can do the same
                    // through MoveSplitRec.
                    _dSlipStartY = getSplitY(App.CAppFile.LstCCklSection[0].Head);
                    _isPressTopSlipRect = false;
                    actionMoveSplitRec?.Invoke(this.Name, mousePoint, true, true);
                }
                if (_isPressBottomSlipRect)
                {
                    _dSlipEndY = getSplitY(App.CAppFile.LstCCklSection[0].End);
                    _isPressBottomSlipRect = false;
                    actionMoveSplitRec?.Invoke(this.Name, mousePoint, true, false);
                }
                InvalidateVisual();
            }
            InvalidateVisual();
        }

        protected override void DrawFullBitmap()
        {
            base.DrawFullBitmap();
        }

        protected override void PrepareDraw()
        {
            base.PrepareDraw();
            // No layout is needed in the designer, and the file data it reads is not available
            // there.
            if (ShareElement.IsInDesignMode(this))
            {
                return;
            }

            // The axis strip is fixed at 40 device-independent units and converted to pixels; the
            // converted value replaces this temporary 40 as _leftMarginPixel a few lines below.
            _leftMarginPixel = 40; //新增垂直轴位置
            //垂直坐标左侧细长空间的宽度 ===========  开始
            _dVerAxisWidth = 40.0;
            _fVerAxisWidthPixel = (float)DrawImageTool.IndependentdeviceToPixel(_dVerAxisWidth);
            //垂直坐标左侧细长空间的宽度 ===========  结束

            _bitmapFullWidth = (int)DrawImageTool.IndependentdeviceToPixel(ActualWidth);
            // A zero width or height means the control has not been laid out yet, so layout stops
            // before any divisions by size.
            _bitmapFullHeight = (int)DrawImageTool.IndependentdeviceToPixel(ActualHeight);
            _leftMarginPixel = _fVerAxisWidthPixel; //新增垂直轴位置

            if (_bitmapFullWidth == 0 || _bitmapFullHeight == 0)
            {
                return;
            }

            // Without sections, points or a valid selection the method returns early, and the
            // ratios and marker positions from the previous pass stay in place.
            if (_listCCklSection.Count() <= 0)
            {
                return;
            }

            if (_listCCklTestPoint.Count() <= 0)
            {
                return;
            }

            if (SelectedIndex >= _listCCklTestPoint.Count || SelectedIndex < 0)
            {
                return;
            }

            // _topPadding is half of one of count + 1 equal slots. For example, with ActualHeight
            // 420, bottom padding 20 and 9 points: 400 / 10 / 2 = 20.
            _topPadding = (float)(ActualHeight - _bottomPadding) / (_listCCklTestPoint.Count() + 1) / 2;
            _minY = 0;
            // _maxY, the deepest SourDepth, is where the ruler ends; _minY fixes the ruler's start
            // at depth 0.
            _maxY = _listCCklTestPoint.Max(p => p.SourDepth);

            // From here on, the point list is the one in the section chosen by CurveNumber.
            _listCCklTestPoint = App.CAppFile.LstCCklSection[CurveNumber].TestPointList;

            float desiredHeight = (float)(ActualHeight - _bottomPadding - _topMarginPixel - _topPadding);
            // The remaining height is split into count + 2 parts, and two of them become
            // _bottomMarginPixel, which DrawMousePointLines uses to stop the crosshair above the
            // bottom.
            float heightPerCurve = desiredHeight / (_listCCklTestPoint.Count() + 1 + 1);
            _bottomMarginPixel = 2.0f * heightPerCurve;

            // The band height uses the full height less the bottom padding; _topPadding only
            // affected the crosshair margin above.
            _heightMap = (float)(ActualHeight - _bottomPadding);
            // A zero depth range or a zero horizontal range leaves the scale factors and markers
            // unchanged, which avoids a degenerate layout.
            if (_maxY == _minY || _maxX - _minX == 0)
            {
                return;
            }

            // Pixels per sample across the plot width. For example, width 840, border 1, left
            // margin 40 and DatLen 399 give (840 − 2 − 40) / 399 = 2 pixels per sample.
            _pixelRatioX = (float)(ActualWidth - 2.0f * _borderThickness - _leftMarginPixel) / _listCCklSection[CurveNumber].DatLen;
            // The band height goes through MyMath.ConvertFloatTo2, the same as in HighLightSelect,
            // DrawWave and DrawAcousticTimeline, so bands, markers and hit tests share one value;
            // DrawFrequenceLine uses the unrounded quotient.
            _pixelRatioY = MyMath.ConvertFloatTo2(_heightMap / _listCCklTestPoint.Count());
            _startY = _topMarginPixel + App.CAppFile.LstCCklSection[CurveNumber].TestPointList[0].SourDepth / (_listCCklSection[CurveNumber].Move / 1000.0f) * _pixelRatioY;
            // Each layout pass places the markers at the band centres of Head and End and clears
            // the press flags, which ends any drag in progress.
            _dSlipStartY = getSplitY(App.CAppFile.LstCCklSection[CurveNumber].Head);
            _dSlipEndY = getSplitY(App.CAppFile.LstCCklSection[CurveNumber].End);
            _isPressTopSlipRect = false;
            _isPressBottomSlipRect = false;
        }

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

            // GDI+ pens and brushes hold native handles; all three are disposed at the end of the
            // method.
            System.Drawing.Pen blackPen = new System.Drawing.Pen(System.Drawing.Color.Black, _borderThickness);
            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, _borderThickness);     //小刻度画笔
            SolidBrush brush = new SolidBrush(System.Drawing.Color.Black);

            float startYPixel = 0.0f;
            float eachWaveHeightInPixel = 0.0f;

            // The first tick sits at the centre of band 0 below the top margin and stands for
            // depth 0. Band k then stands for depth k·Move/1000, which matches DrawWave placing a
            // point of depth d at band d / (Move/1000).
            eachWaveHeightInPixel = _heightMap / _listCCklTestPoint.Count() / 2 + _topMarginPixel;
            startYPixel = eachWaveHeightInPixel;

            float startX = 0;
            int step = 1;
            // Depth covered by one band, in the ruler's units.
            float fTmpStartIndex = _listCCklSection[CurveNumber].Move / 1000.0f;
            string[] strDatLen;
            // A fractional band depth is turned into whole numbers by scaling with 10 to the
            // number of decimal digits. For example, Move 250 gives 0.25 and "0.25", two digits,
            // so step = 100. InvariantCulture keeps the separator a '.' so Split finds it.
            if (fTmpStartIndex < 1)
            {
                int nPointNum = 1;
                strDatLen = fTmpStartIndex.ToString(System.Globalization.CultureInfo.InvariantCulture).Split('.');
                if (strDatLen.Length > 1)
                {
                    nPointNum = strDatLen[1].Length;
                }

                step = (int)Math.Pow(10, nPointNum);
            }
            // Band depth in scaled whole units, used as the loop increment; Move 250 gives 0.25 ·
            // 100 = 25, and Move 1000 gives 1 with step 1.
            int fTmpMove = (int)(fTmpStartIndex * step);

            sRulerInfo rulerInfo = BitmapHelper.calculateRuler(backBufferGraphics, (float)ActualHeight - _bottomPadding, _listCCklTestPoint.Count(), _maxY, _fontRule, false);
            // The major interval is raised to a multiple of step, so every major tick has nY /
            // step as a whole depth; with step 100, an interval of 30 becomes 100.
            while (rulerInfo.BigCellUnitValue % step != 0)
            {
                rulerInfo.BigCellUnitValue++;
            }

            // Minor ticks fall on multiples of one fifth of the major interval, for example 20
            // when the major interval is 100.
            int smallStep = (int)(rulerInfo.BigCellUnitValue / 5);
            // The label size, measured from the deepest depth text, is used both to offset labels
            // left of the ticks and to space them from the bottom.
            SizeF size = backBufferGraphics.MeasureString(_maxY.ToString(), _fontRule);
            _maxY = _listCCklTestPoint.Max(p => p.SourDepth);

            // One pass per band, moving down one _pixelRatioY each time. With step 100, increment
            // 25 and minor 20, nY runs 0, 25, 50, 75, 100; only 0 and 100 are multiples of 20, and
            // both are major ticks.
            for (float nY = Convert.ToUInt16(_minY * step); MyMath.LessThan(nY, _maxY * step); nY += fTmpMove)
            {
                // Bands that miss a tick still move the pen down, so the ticks stay aligned with
                // the bands.
                if (nY % smallStep != 0)
                {
                    startYPixel = startYPixel + _pixelRatioY;
                    continue;
                }

                // A major tick is three tick lengths long. It gets a label only if the pixels left
                // to the deepest depth, (remaining scaled depth / increment) bands times the band
                // height, are at least two label heights; this leaves room for the deepest value,
                // which DrawWave writes.
                if (nY % rulerInfo.BigCellUnitValue == 0)
                {
                    backBufferGraphics.DrawLine(blackPen,
                        new PointF(startX + _leftMarginPixel - 3 * nRuleHeightPx, startYPixel),
                        new PointF(startX + _leftMarginPixel, startYPixel));
                    if (MyMath.GreaterThanEqual((_maxY * step - nY) / fTmpMove * _pixelRatioY, size.Height * 2))
                    {
                        // nY / step turns the scaled value back into a depth; the text sits left
                        // of the tick and 5 pixels higher, so it is centred on it.
                        backBufferGraphics.DrawString(
                            (nY / step).ToString(), _fontRule, brush,
                            new PointF(startX + _leftMarginPixel - 3 * nRuleHeightPx - size.Width, startYPixel - 5));
                    }
                }
                else
                {
                    // Minor ticks are one tick length long and never labelled.
                    backBufferGraphics.DrawLine(pen,
                        new PointF(startX + _leftMarginPixel - nRuleHeightPx, startYPixel),
                        new PointF(startX + _leftMarginPixel, startYPixel));
                }
                startYPixel = startYPixel + _pixelRatioY;
            }
            blackPen.Dispose();
            pen.Dispose();
            brush.Dispose();
        }

        protected override void DrawWave(System.Drawing.Graphics backBufferGraphics)
        {
            base.DrawWave(backBufferGraphics);
            if (_listCCklSection.Count() <= 0)
            {
                return;
            }
            if (_listCCklTestPoint.Count() <= 0)
            {
                return;
            }
            // DrawWave stacks the traces in list order, starting below the first point's depth
            // offset, one band per point; only the first point's SourDepth decides where the stack
            // starts.
            System.Drawing.Pen blackPen = new System.Drawing.Pen(System.Drawing.Color.Black, _borderThickness);

            //每条波形之间的高度
            float _eachWaveHeight = MyMath.ConvertFloatTo2(_heightMap / _listCCklTestPoint.Count());
            //获取当前波形显示的起始Y坐标
            float startY = _topMarginPixel + App.CAppFile.LstCCklSection[CurveNumber].TestPointList[0].SourDepth / (_listCCklSection[CurveNumber].Move / 1000.0f) * _eachWaveHeight;
            //起始X坐标
            float startX = _borderThickness + _leftMarginPixel;


            //绘制波形
            for (int num = 0; num < _listCCklTestPoint.Count; num++)
            {
                // Invalid points show as a black line through the centre of their band, out to the
                // bitmap width, instead of a trace.
                if (!_listCCklTestPoint[num].IsValid)
                {
                    backBufferGraphics.DrawLine(blackPen, startX, startY + _eachWaveHeight / 2, _bitmapFullWidth, startY + _eachWaveHeight / 2);
                }
                else
                {
                    drawOneCurve(backBufferGraphics, WaveModel, WaveReverse, NumberZoom, ZoneZoom, PValue, _eachWaveHeight, startX, startY, _eachWaveHeight, _listCCklTestPoint[num], CurveNumber, 0);
                }
                // After the loop, startY lies just below the last band; the label below is placed
                // half a band higher, at the last band's centre.
                startY += _eachWaveHeight;
            }

            // The deepest SourDepth is written left of the axis, at the same offset as the ruler
            // labels, which leave room for it near the bottom.
            SolidBrush nameBrush = new SolidBrush(System.Drawing.Color.Black);
            string strMaxDepth = _listCCklTestPoint.Max(p => p.SourDepth).ToString();
            System.Drawing.SizeF size = backBufferGraphics.MeasureString(strMaxDepth, _fontRule);
            backBufferGraphics.DrawString(_listCCklTestPoint.Max(p => p.SourDepth).ToString(), _fontRule, nameBrush,
                new PointF(startX - 3 * nRuleHeightPx - size.Width, startY - _eachWaveHeight / 2));
            nameBrush.Dispose();
            blackPen.Dispose();
        }

        /// <summary>
        /// 声纳灰度波形绘制
        /// </summary>
        /// <param name="backBufferGraphics"></param>
        /// <param name="waveModel"></param>
        /// <param name="waveReverse"></param>
        /// <param name="numberZoom"></param>
        /// <param name="zoneZoom"></param>
        /// <param name="pValue"></param>
        /// <param name="height"></param>
        /// <param name="startX"></param>
        /// <param name="startY"></param>
        /// <param name="eachWaveHeight"></param>
        /// <param name="cCklTestPoint"></param>
        /// <param name="nSecIndex"></param>
        /// <param name="nColoFlag">0:不高亮;1:为选中项-红色</param>
        private void drawOneCurve(System.Drawing.Graphics backBufferGraphics, SegCurveMode waveModel,
                                 int waveReverse, int numberZoom, int zoneZoom, int pValue,
                                 float height, float startX, float startY, float eachWaveHeight,
                                 CCklTestPoint cCklTestPoint, int nSecIndex, int nColoFlag = 0)
        {
            // The baseline is the band centre, cut to a whole pixel; all the vertical offsets
            // below are measured from it.
            startY = (int)(startY + eachWaveHeight / 2);
            short[] arrWaveData = cCklTestPoint.WaveData;
            int nWaveDatLen = arrWaveData.Length;
            // Pixels per sample unit. fTempNum is the clip limit: (MAXWAVE / 2) · (height /
            // MAXWAVE) · zoneZoom, about half a band when zoneZoom is 1 (for example, 20 pixels in
            // a 40-pixel band).
            float fTempratio = (float)(1.0 * height) / App.MAXWAVE;
            float fTempNum = App.MAXWAVE / 2 * fTempratio * zoneZoom;
            PointF p1 = new PointF() { X = startX, Y = startY };
            PointF p2 = new PointF();

            // The pen is black by default; flag 1 switches to red and any other non-zero flag to
            // white, and the black pen is disposed first.
            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(0, 0, 0), 1.0f);
            if (nColoFlag != 0)
            {
                pen.Dispose();
                pen = new System.Drawing.Pen((nColoFlag == 1) ? System.Drawing.Color.FromArgb(255, 0, 0) : System.Drawing.Color.FromArgb(255, 255, 255), 1.0f);
            }
            float fRecData = 0;
            // Wave mode draws a continuous polyline starting at the left end of the baseline. Each
            // sample's offset from mid-scale is rescaled by AverageGain / Gain, so points recorded
            // with different gains are shown on the section's common gain.
            if (waveModel == SegCurveMode.Wave)
            {
                for (int i = 0; i < nWaveDatLen; i++)
                {

                    fRecData = (App.MAXWAVE / 2 - arrWaveData[i]) * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain;

                    // Offsets past the clip limit in either direction are pinned to ±limit, so a
                    // trace stays within its own band plus whatever zoneZoom allows. waveReverse
                    // multiplies the result, so its sign flips the trace.
                    if (Math.Abs(fRecData * numberZoom * fTempratio * zoneZoom) > fTempNum)
                    {
                        if (fRecData > 0)
                        {
                            p2.Y = (int)(waveReverse * App.MAXWAVE / 2 * fTempratio * zoneZoom + startY);
                        }
                        else
                        {
                            p2.Y = (int)(-waveReverse * App.MAXWAVE / 2 * fTempratio * zoneZoom + startY);
                        }

                    }
                    else
                    {
                        p2.Y = (int)(waveReverse * (fRecData * numberZoom) * fTempratio * zoneZoom + startY);
                    }

                    // X is the sample index times pixels per sample, cut to a whole pixel and
                    // shifted to the plot's left edge.
                    p2.X = (int)(i * _pixelRatioX) + startX;
                    backBufferGraphics.DrawLine(pen, p1, p2);
                    p1 = p2;
                }
            }
            else if (waveModel == SegCurveMode.Normal)
            {
                // Normal mode draws only runs of samples whose scaled deviation, times
                // waveReverse, passes pValue. The first sample of a run sets p1, and the inner
                // loop joins consecutive qualifying samples, so gaps between runs stay empty.
                for (int i = 0; i < nWaveDatLen; i++)
                {
                    if (waveReverse * (((float)arrWaveData[i] - App.MAXWAVE / 2) * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain - pValue) >= 0)
                    {
                        // Unlike the Wave branch, this test has no Math.Abs, so only values above
                        // the limit are pinned to the limit.
                        if ((App.MAXWAVE / 2 - arrWaveData[i]) * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain * numberZoom * fTempratio * zoneZoom > fTempNum)
                        {
                            p1 = new PointF() { X = (int)(i * _pixelRatioX + startX), Y = (int)(waveReverse * App.MAXWAVE / 2 * fTempratio * zoneZoom + startY) };
                        }
                        else
                        {
                            p1 = new PointF() { X = (int)(i * _pixelRatioX + startX), Y = (int)(waveReverse * (App.MAXWAVE / 2 - (float)arrWaveData[i]) * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain * numberZoom * fTempratio * zoneZoom + startY) };
                        }
                    }
                    // The inner loop moves i forward itself and stops at the end of the array, so
                    // it never reads past the last sample.
                    while (waveReverse * (((float)arrWaveData[i] - App.MAXWAVE / 2) * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain - pValue) > 0)
                    {
                        if ((App.MAXWAVE / 2 - arrWaveData[i]) * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain * numberZoom * fTempratio * zoneZoom > fTempNum)
                        {
                            p2 = new PointF() { X = (int)(i * _pixelRatioX + startX), Y = (int)(waveReverse * App.MAXWAVE / 2 * fTempratio * zoneZoom + startY) };
                        }
                        else
                        {
                            p2 = new PointF() { X = (int)(i * _pixelRatioX + startX), Y = (int)(waveReverse * (App.MAXWAVE / 2 - (float)arrWaveData[i]) * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain * numberZoom * fTempratio * zoneZoom + startY) };
                        }
                        backBufferGraphics.DrawLine(pen, p1, p2);
                        p1 = p2;
                        i++;
                        if (i >= nWaveDatLen)
                        {
                            break;
                        }
                    }
                }
            }
            else if (waveModel == SegCurveMode.Line)
            {
                // Line mode draws the qualifying runs flat along the baseline, shading each
                // segment by sample strength instead of showing amplitude.
                for (int i = 0; i < nWaveDatLen; i++)
                {
                    if (waveReverse * (((float)arrWaveData[i] - App.MAXWAVE / 2) * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain - pValue) >= 0)
                    {
                        p1 = new PointF() { X = (int)(i * _pixelRatioX + startX), Y = startY };
                    }
                    while (waveReverse * (((float)arrWaveData[i] - App.MAXWAVE / 2) * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain - pValue) >= 0)
                    {
                        p2.Y = startY;
                        p2.X = (int)(i * _pixelRatioX + startX);
                        //不发射区域绘制
                        int lineR = (255 - (int)((double)arrWaveData[i] * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain * 1.0 / App.MAXWAVE * 255));
                        lineR = (lineR < 0) ? 0 : lineR;
                        lineR = (lineR > 255) ? 255 : lineR;
                        System.Drawing.Color lineColor;
                        if (nColoFlag == 1)
                        {
                            lineColor = System.Drawing.Color.FromArgb(255, 0, 0);
                        }
                        else if (nColoFlag == 2)
                        {
                            lineColor = System.Drawing.Color.FromArgb(255, 255, 255);
                        }
                        else
                        {
                            lineColor = System.Drawing.Color.FromArgb(lineR, lineR, lineR);
                        }
                        // A fresh GDI+ pen is made for each segment's colour, and the previous one
                        // is disposed first so native handles are not piled up.
                        pen.Dispose();
                        pen = new System.Drawing.Pen(lineColor, _borderThickness);
                        backBufferGraphics.DrawLine(pen, p1, p2);
                        p1 = p2;
                        i++;
                        if (i >= nWaveDatLen)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                // Any other mode fills each sample's share of columns, from (int)(i · ratio) up to
                // but not including (i + 1) · ratio, with a vertical line the full height of the
                // band. When the ratio is below 1, several samples land on the same column and the
                // last one drawn wins.
                int grayData = 0;
                for (int i = 0; i < nWaveDatLen; i++)
                {
                    for (int nSpace = (int)(i * _pixelRatioX); nSpace < ((i + 1) * _pixelRatioX); nSpace++)
                    {
                        p1.X = nSpace + startX;
                        p1.Y = (int)(startY - (eachWaveHeight / 2.0f) - 0.5);

                        p2.Y = (int)(startY + eachWaveHeight / 2.0f);
                        p2.X = nSpace + startX;
                        if (waveReverse == 1)
                        {
                            // With waveReverse 1, a zero sample gives GrayMax and a full-scale
                            // sample gives GrayMin. Any other value inverts the sample first. For
                            // example, GrayMax 255, GrayMin 0 and a half-scale sample give about
                            // 127.
                            grayData = (int)(GrayMax - (GrayMax - GrayMin) * arrWaveData[i] * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain * 1.0 / App.MAXWAVE);
                        }
                        else
                        {
                            grayData = (int)(GrayMax - (GrayMax - GrayMin) * (App.MAXWAVE - arrWaveData[i]) * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain * 1.0 / App.MAXWAVE);
                        }
                        grayData = (grayData < 0) ? 0 : grayData;
                        grayData = (grayData > 255) ? 255 : grayData;
                        pen.Dispose();
                        pen = new System.Drawing.Pen((nColoFlag == 2) ? System.Drawing.Color.FromArgb(255, 255, 255) : System.Drawing.Color.FromArgb(grayData, grayData, grayData), _borderThickness);
                        backBufferGraphics.DrawLine(pen, p1, p2);
                    }
                }
            }
            pen.Dispose();
        }

        /// <summary>
        /// 声纳灰度波形绘制
        /// </summary>
        /// <param name="backBufferGraphics"></param>
        /// <param name="waveModel"></param>
        /// <param name="waveReverse"></param>
        /// <param name="numberZoom"></param>
        /// <param name="zoneZoom"></param>
        /// <param name="pValue"></param>
        /// <param name="height"></param>
        /// <param name="startX"></param>
        /// <param name="startY"></param>
        /// <param name="eachWaveHeight"></param>
        /// <param name="cCklTestPoint"></param>
        /// <param name="nSecIndex"></param>
        /// <param name="nColoFlag">0:不高亮;1:为选中项-红色</param>
        private void drawOneCurve(System.Windows.Media.DrawingContext drawingContext, SegCurveMode waveModel,
                                 int waveReverse, int numberZoom, int zoneZoom, int pValue,
                                 float height, float startX, float startY, float eachWaveHeight,
                                 CCklTestPoint cCklTestPoint, int nSecIndex, int nColoFlag = 0)
        {
            // Same geometry and branches as the System.Drawing overload, but it draws into the
            // render's DrawingContext; HighLightSelect uses it to paint the selected trace on top
            // of the bitmap.
            startY = (int)(startY + eachWaveHeight / 2);
            short[] arrWaveData = cCklTestPoint.WaveData;
            int nWaveDatLen = arrWaveData.Length;
            float fTempratio = (float)(1.0 * height) / App.MAXWAVE;
            float fTempNum = App.MAXWAVE / 2 * fTempratio * zoneZoom;
            System.Windows.Point p1 = new System.Windows.Point() { X = (int)startX, Y = startY };
            System.Windows.Point p2 = new System.Windows.Point();

            // The default pen here is white, and any non-zero flag makes it red; WPF pens are
            // managed objects with nothing to dispose, so pens are simply replaced.
            System.Windows.Media.Pen pen = new System.Windows.Media.Pen(new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255)), 1.0);
            if (nColoFlag != 0)
            {
                pen = new System.Windows.Media.Pen(new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 0, 0)), 1.0);
            }
            float fRecData = 0;
            if (waveModel == SegCurveMode.Wave)
            {
                for (int i = 0; i < nWaveDatLen; i++)
                {

                    fRecData = (App.MAXWAVE / 2 - arrWaveData[i]) * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain;

                    if (Math.Abs(fRecData * numberZoom * fTempratio * zoneZoom) > fTempNum)
                    {
                        if (fRecData > 0)
                        {
                            p2.Y = (int)(waveReverse * App.MAXWAVE / 2 * fTempratio * zoneZoom + startY);
                        }
                        else
                        {
                            p2.Y = (int)(-waveReverse * App.MAXWAVE / 2 * fTempratio * zoneZoom + startY);
                        }

                    }
                    else
                    {
                        p2.Y = (int)(waveReverse * (fRecData * numberZoom) * fTempratio * zoneZoom + startY);
                    }

                    p2.X = (int)(i * _pixelRatioX) + startX;
                    drawingContext.DrawLine(pen, p1, p2);
                    p1 = p2;
                }
            }
            else if (waveModel == SegCurveMode.Normal)
            {
                for (int i = 0; i < nWaveDatLen; i++)
                {
                    if (waveReverse * (((float)arrWaveData[i] - App.MAXWAVE / 2) * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain - pValue) >= 0)
                    {
                        if ((App.MAXWAVE / 2 - arrWaveData[i]) * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain * numberZoom * fTempratio * zoneZoom > fTempNum)
                        {
                            p1 = new System.Windows.Point() { X = (int)(i * _pixelRatioX + startX), Y = (int)(waveReverse * App.MAXWAVE / 2 * fTempratio * zoneZoom + startY) };
                        }
                        else
                        {
                            p1 = new System.Windows.Point() { X = (int)(i * _pixelRatioX + startX), Y = (int)(waveReverse * (App.MAXWAVE / 2 - (float)arrWaveData[i]) * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain * numberZoom * fTempratio * zoneZoom + startY) };
                        }
                    }
                    while (waveReverse * (((float)arrWaveData[i] - App.MAXWAVE / 2) * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain - pValue) > 0)
                    {
                        if ((App.MAXWAVE / 2 - arrWaveData[i]) * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain * numberZoom * fTempratio * zoneZoom > fTempNum)
                        {
                            p2 = new System.Windows.Point() { X = (int)(i * _pixelRatioX + startX), Y = (int)(waveReverse * App.MAXWAVE / 2 * fTempratio * zoneZoom + startY) };
                        }
                        else
                        {
                            p2 = new System.Windows.Point() { X = (int)(i * _pixelRatioX + startX), Y = (int)(waveReverse * (App.MAXWAVE / 2 - (float)arrWaveData[i]) * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain * numberZoom * fTempratio * zoneZoom + startY) };
                        }
                        drawingContext.DrawLine(pen, p1, p2);
                        p1 = p2;
                        i++;
                        if (i >= nWaveDatLen)
                        {
                            break;
                        }
                    }
                }
            }
            else if (waveModel == SegCurveMode.Line)
            {
                for (int i = 0; i < nWaveDatLen; i++)
                {
                    if (waveReverse * (((float)arrWaveData[i] - App.MAXWAVE / 2) * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain - pValue) >= 0)
                    {
                        p1 = new System.Windows.Point() { X = (int)(i * _pixelRatioX + startX), Y = startY };
                    }
                    while (waveReverse * (((float)arrWaveData[i] - App.MAXWAVE / 2) * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain - pValue) >= 0)
                    {
                        p2.Y = startY;
                        p2.X = (int)(i * _pixelRatioX + startX);
                        //不发射区域绘制
                        int lineR = (255 - (int)((double)arrWaveData[i] * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain * 1.0 / App.MAXWAVE * 255));
                        lineR = (lineR < 0) ? 0 : lineR;
                        lineR = (lineR > 255) ? 255 : lineR;
                        System.Windows.Media.Color lineColor;
                        if (nColoFlag == 1)
                        {
                            lineColor = System.Windows.Media.Color.FromRgb(255, 0, 0);
                        }
                        else if (nColoFlag == 2)
                        {
                            lineColor = System.Windows.Media.Color.FromRgb(255, 255, 255);
                        }
                        else
                        {
                            lineColor = System.Windows.Media.Color.FromRgb((byte)lineR, (byte)lineR, (byte)lineR);
                        }
                        // A new WPF pen is created for each segment's shade; the Normal and Wave
                        // branches keep the single pen chosen above.
                        pen = new System.Windows.Media.Pen(new SolidColorBrush(lineColor), _borderThickness);
                        drawingContext.DrawLine(pen, p1, p2);
                        p1 = p2;
                        i++;
                        if (i >= nWaveDatLen)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                int grayData = 0;
                for (int i = 0; i < nWaveDatLen; i++)
                {
                    for (int nSpace = (int)(i * _pixelRatioX); nSpace < ((i + 1) * _pixelRatioX); nSpace++)
                    {
                        p1.X = nSpace + startX;
                        p1.Y = (int)(startY - (eachWaveHeight / 2.0f) - 0.5);

                        p2.Y = (int)(startY + eachWaveHeight / 2.0f);
                        p2.X = nSpace + startX;
                        if (waveReverse == 1)
                        {
                            grayData = (int)(GrayMax - (GrayMax - GrayMin) * arrWaveData[i] * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain * 1.0 / App.MAXWAVE);
                        }
                        else
                        {
                            grayData = (int)(GrayMax - (GrayMax - GrayMin) * (App.MAXWAVE - arrWaveData[i]) * _listCCklSection[nSecIndex].AverageGain / cCklTestPoint.Gain * 1.0 / App.MAXWAVE);
                        }
                        grayData = (grayData < 0) ? 0 : grayData;
                        grayData = (grayData > 255) ? 255 : grayData;
                        pen = new System.Windows.Media.Pen(new SolidColorBrush((nColoFlag == 2) ? System.Windows.Media.Color.FromRgb(255, 255, 255) : System.Windows.Media.Color.FromRgb((byte)grayData, (byte)grayData, (byte)grayData)), _borderThickness);
                        drawingContext.DrawLine(pen, p1, p2);
                    }
                }
            }
            // Clearing the local only drops the reference; WPF pens need no disposal.
            pen = null;
        }

        private void DrawDepthSign(System.Drawing.Graphics backBufferGraphics, float _endY, float _eachWaveHeight)
        {
            if (_listCCklSection.Count() <= 0)
            {
                return;
            }

            if (_listCCklTestPoint.Count() <= 0)
            {
                return;
            }

            SolidBrush brush = new SolidBrush(System.Drawing.Color.Black);
            SolidBrush backBrush = new SolidBrush(System.Drawing.Color.White);

            System.Drawing.SizeF size = backBufferGraphics.MeasureString(_listCCklTestPoint.Max(p => p.SourDepth).ToString("F2"), _fontRule);
            PointF point1 = new PointF(_bitmapFullWidth - size.Width - 20.0f, _borderThickness + _topMarginPixel + _listCCklTestPoint.Min(p => p.SourDepth) / (_listCCklSection[CurveNumber].Move / 1000.0f) * _eachWaveHeight);
            backBufferGraphics.FillRectangle(backBrush, new RectangleF(point1, size));
            backBufferGraphics.DrawString(_listCCklTestPoint.Min(p => p.SourDepth).ToString("F2"), _fontRule, brush,
                _bitmapFullWidth - size.Width - 20.0f, _borderThickness + _topMarginPixel + _listCCklTestPoint.Min(p => p.SourDepth) / (_listCCklSection[CurveNumber].Move / 1000.0f) * _eachWaveHeight);

            PointF point2 = new PointF(_bitmapFullWidth - size.Width - 20.0f, _endY - _eachWaveHeight - size.Height / 2);
            backBufferGraphics.FillRectangle(backBrush, new RectangleF(point2, size));
            backBufferGraphics.DrawString(_listCCklTestPoint.Max(p => p.SourDepth).ToString("F2"), _fontRule, brush,
                _bitmapFullWidth - size.Width - 20.0f, _endY - _eachWaveHeight - size.Height / 2);

            brush.Dispose();
            backBrush.Dispose();
        }

        protected override void DrawBorder(System.Drawing.Graphics backBufferGraphics)
        {
            base.DrawBorder(backBufferGraphics);
            System.Drawing.Pen blackPen = new System.Drawing.Pen(System.Drawing.Color.Black, _borderThickness);

            // Draws the axis line at the left plot edge and a closing line at the right edge, both
            // from the top margin to the bitmap bottom; the right line is pulled in by the border
            // thickness so it stays visible.
            backBufferGraphics.DrawLine(blackPen, _borderThickness + _leftMarginPixel, _topMarginPixel, _borderThickness + _leftMarginPixel, _bitmapFullHeight);
            backBufferGraphics.DrawLine(blackPen, _bitmapFullWidth - _borderThickness, _topMarginPixel, _bitmapFullWidth - _borderThickness, _bitmapFullHeight);

            blackPen.Dispose();
        }

        private double getSplitY(int nCurrentIndex)
        {
            // Centre of band nCurrentIndex. For example, _startY 10, band 20 and index 3 give 10 +
            // 60 + 10 = 80.
            return _startY + _pixelRatioY * nCurrentIndex + _pixelRatioY / 2;
        }

        private void DrawSlipRect(DrawingContext drawingContext)
        {
            // Markers need a sized bitmap and at least one section and point, because
            // DrawSplitSingleSplit reads the current section's point list.
            if (_bitmapFullWidth == 0 || _bitmapFullHeight == 0)
            {
                return;
            }

            if (_listCCklSection.Count() <= 0)
            {
                return;
            }

            if (_listCCklTestPoint.Count() <= 0)
            {
                return;
            }

            // The top marker tracks Head and the bottom marker tracks End.
            DrawSplitSingleSplit(drawingContext, _dSlipStartY, true);
            DrawSplitSingleSplit(drawingContext, _dSlipEndY, false);
        }

        private void DrawSplitSingleSplit(DrawingContext drawingContext, double splitY, bool isTop)
        {
            // A marker above the control is drawn at the top edge, not off-screen.
            if (splitY <= 0)
            {
                splitY = 0;
            }
            double offsetX = (_borderThickness + _leftMarginPixel);
            bool isValueText = true;

            System.Windows.Media.Pen splitPen = new System.Windows.Media.Pen(new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 255, 0)), 1.0);
            // The marker being dragged turns magenta and loses its label, because the label shows
            // the stored Head/End depth, which the dragged position no longer matches.
            if (_isPressTopSlipRect && isTop || _isPressBottomSlipRect && !isTop)
            {
                splitPen = new System.Windows.Media.Pen(new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 0, 255)), 1.0);
                isValueText = false;
            }

            // The box is centred on splitY at the plot's left edge, and the line runs from its
            // right side to the bitmap width.
            Rect splitRect = new Rect(offsetX, splitY - _nSlipRectHeight / 2, _nSlipRectWidth, _nSlipRectHeight);
            drawingContext.DrawRectangle(null, splitPen, splitRect);
            drawingContext.DrawLine(splitPen, new System.Windows.Point(offsetX + _nSlipRectWidth, splitY), new System.Windows.Point(_bitmapFullWidth, splitY));
            if (isValueText)
            {
                // The label is the SourDepth of the Head or End point with two decimals, drawn on
                // a white patch 70 pixels in from the right so the band traces don't show through.
                int nSectionExtreme = isTop ? App.CAppFile.LstCCklSection[CurveNumber].Head : App.CAppFile.LstCCklSection[CurveNumber].End;
                string strDepthValue = App.CAppFile.LstCCklSection[CurveNumber].TestPointList[nSectionExtreme].SourDepth.ToString("F2");
                Rect splitDepthRtc = new Rect(_bitmapFullWidth - 70, splitY - _nSlipRectHeight, 40, 20);
                SolidColorBrush solidBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
                drawingContext.DrawRectangle(solidBrush, null, splitDepthRtc);
                solidBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));

                drawingContext.DrawText(ShareElement.GetFormattedText(strDepthValue, 14, "Microsoft YaHei", solidBrush, 
                    FlowDirection.LeftToRight), new System.Windows.Point(_bitmapFullWidth - 70, splitY - _nSlipRectHeight));
            }
            splitPen = null;
        }

        protected override void DrawAcousticTimeline(DrawingContext drawingContext)
        {
            base.DrawAcousticTimeline(drawingContext);
            if (_listCCklSection.Count() <= 0)
            {
                return;
            }

            if (_listCCklTestPoint.Count() <= 0)
            {
                return;
            }

            // Joins the first-arrival positions of neighbouring points, from the centre of band n
            // to the centre of band n + 1; with one point there are no segments.
            System.Windows.Media.Pen timelinepen = new System.Windows.Media.Pen(new SolidColorBrush(TimeLineColor), _borderThickness * 2);
            float eachWaveHeight = MyMath.ConvertFloatTo2(_heightMap / _listCCklTestPoint.Count());
            float startYPixel = _topMarginPixel + App.CAppFile.LstCCklSection[CurveNumber].TestPointList[0].SourDepth / (_listCCklSection[CurveNumber].Move / 1000.0f) * eachWaveHeight + eachWaveHeight / 2;

            for (int nTestIndex = 0; nTestIndex < _listCCklTestPoint.Count() - 1; nTestIndex++)
            {
                drawingContext.DrawLine(timelinepen,
                         new System.Windows.Point() { X = ToPoint(_listCCklTestPoint[nTestIndex].FirstSoundTime), Y = startYPixel },
                         new System.Windows.Point() { X = ToPoint(_listCCklTestPoint[nTestIndex + 1].FirstSoundTime), Y = startYPixel + eachWaveHeight });
                startYPixel += eachWaveHeight;
            }

            timelinepen = null;
        }

        protected override void DrawFrequenceLine(DrawingContext drawingContext)
        {
            base.DrawFrequenceLine(drawingContext);

            if (_listCCklSection.Count() <= 0)
            {
                return;
            }

            if (_listCCklTestPoint.Count() <= 0)
            {
                return;
            }

            // Joins the FrequenceIndex positions of neighbouring points across the band centres. X
            // is FrequenceIndex · _pixelRatioX · SpectrumNum from the plot's left edge, and the
            // band height here is the unrounded quotient.
            System.Windows.Media.Pen frequencyLinePen = new System.Windows.Media.Pen(new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 255, 255)), _borderThickness * 2);
            float eachWaveHeight = (_heightMap) / _listCCklTestPoint.Count();
            float startYPixel = _topMarginPixel + App.CAppFile.LstCCklSection[CurveNumber].TestPointList[0].SourDepth / (_listCCklSection[CurveNumber].Move / 1000.0f) * eachWaveHeight + eachWaveHeight / 2;

            for (int nTestIndex = 0; nTestIndex < _listCCklTestPoint.Count() - 1; nTestIndex++)
            {
                drawingContext.DrawLine(frequencyLinePen,
                         new System.Windows.Point() { X = _listCCklTestPoint[nTestIndex].FrequenceIndex * _pixelRatioX * SpectrumNum + _borderThickness + _leftMarginPixel, Y = startYPixel },
                         new System.Windows.Point() { X = _listCCklTestPoint[nTestIndex + 1].FrequenceIndex * _pixelRatioX * SpectrumNum + _borderThickness + _leftMarginPixel, Y = startYPixel + eachWaveHeight });
                startYPixel += eachWaveHeight;
            }
            frequencyLinePen = null;
        }

        protected override void DrawMousePointLines(DrawingContext drawingContext)
        {
            base.DrawMousePointLines(drawingContext);
            // Nothing is drawn while the cursor is left of the plot or within 3 pixels of the
            // right edge.
            if (_currentPt.X < _borderThickness + _leftMarginPixel || _currentPt.X > ActualWidth - 3)
            {
                return;
            }

            System.Windows.Media.Pen mouseLinePen = new System.Windows.Media.Pen(new SolidColorBrush(Colors.Green), _borderThickness / 2);
            // Near the top or in the bottom margin the horizontal line is left out; a Y of exactly
            // −1 still gets the vertical line, so an X-only cursor can be shown.
            if (_currentPt.Y < _borderThickness || _currentPt.Y > ActualHeight - (_bottomPadding) - _bottomMarginPixel - 3)
            {
                if (_currentPt.Y == -1)
                {
                    drawingContext.DrawLine(mouseLinePen, new System.Windows.Point(_currentPt.X, _borderThickness), new System.Windows.Point(_currentPt.X, ActualHeight));
                }

                mouseLinePen = null;
                return;
            }
            // Full crosshair: a vertical line the height of the control and a horizontal line
            // across the plot area.
            drawingContext.DrawLine(mouseLinePen, new System.Windows.Point(_currentPt.X, _borderThickness), new System.Windows.Point(_currentPt.X, ActualHeight));
            drawingContext.DrawLine(mouseLinePen, new System.Windows.Point(_borderThickness + _leftMarginPixel, _currentPt.Y), new System.Windows.Point(ActualWidth - _borderThickness, _currentPt.Y));
            mouseLinePen = null;
        }

        protected override void GetCurrentWavedata()
        {
            base.GetCurrentWavedata();
        }

        public override int MouseYToDepthIndex(System.Windows.Point point)
        {
            // Points outside the plot return the current SelectedIndex, so a click in the margins
            // leaves the selection unchanged.
            if (point.X < _leftMarginPixel + _borderThickness || point.X > ActualWidth - 3
                || point.Y > ActualHeight - 3 || point.Y < _borderThickness + _topMarginPixel)
            {
                return SelectedIndex;
            }

            //获取当前张波形显示的起始Y坐标
            float startY = _topMarginPixel + App.CAppFile.LstCCklSection[CurveNumber].TestPointList[0].SourDepth / (_listCCklSection[CurveNumber].Move / 1000.0f) * _pixelRatioY;

            // Trace n is drawn from startY + n * h down to startY + (n + 1) * h, so the index is
            // truncated.
            int ptIndex = (int)((point.Y - startY) / _pixelRatioY);
            // Clicks above the first band give 0, and clicks below the last band are capped at the
            // list count. For example, startY 90, band 20 and Y 135 give (45 / 20) → 2, while Y 80
            // gives −0.5 → 0.
            if (ptIndex > 0)
            {
                return ptIndex > _listCCklTestPoint.Count ? _listCCklTestPoint.Count : ptIndex;
            }
            else
            {
                return 0;
            }
        }

        public double DepthRenderToY(int selectIndex)
        {
            // Before layout has produced a usable band height, or with no sections, the top border
            // is returned as a neutral position.
            if (double.IsNaN(_pixelRatioY) || MyMath.Equal(_pixelRatioY, 0) || _listCCklSection.Count <= 0)
            {
                return _borderThickness;
            }

            //获取当前张波形显示的起始Y坐标
            float startY = _topMarginPixel + App.CAppFile.LstCCklSection[CurveNumber].TestPointList[0].SourDepth / (_listCCklSection[CurveNumber].Move / 1000.0f) * _pixelRatioY;

            // Returns the top of the band, not its centre as getSplitY does. For example, startY
            // 90, band 20 and index 3 give 150.
            return selectIndex * _pixelRatioY + startY;
        }

        protected override void CreateBitmap()
        {
            base.CreateBitmap();
            // A zero or negative size drops the bitmap and forces a garbage collection so its
            // memory can be reclaimed; OnRender then skips the bitmap and overlays.
            if (_bitmapFullWidth <= 0 || _bitmapFullHeight <= 0)
            {
                _bitmapFull = null;
                GC.Collect();
                return;
            }

            int nOldFullPixelWidth = (_bitmapFull == null) ? 0 : _bitmapFull.PixelWidth;
            int nOldFullPixelHeight = (_bitmapFull == null) ? 0 : _bitmapFull.PixelHeight;
            // A bitmap of the right pixel size is kept, so a redraw without a resize reuses it.
            if (nOldFullPixelWidth == _bitmapFullWidth && nOldFullPixelHeight == _bitmapFullHeight)
            {
                return;
            }

            // The old bitmap is released and a full collection, including pending finalizers, runs
            // before the new 96-DPI writeable bitmap is allocated, so the two large buffers need
            // not live in memory together.
            _bitmapFull = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();

            _bitmapFull = DrawImageTool.CreateWriteableBitmap(_bitmapFullWidth, _bitmapFullHeight, 96, 96);
        }
    }
}
