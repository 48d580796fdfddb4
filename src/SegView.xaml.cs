/*
 * Shows two sections side by side, sections 0 and 1 of the open file, each with a time ruler, a
 * curve over all test points, the selected point's single wave and an info panel. One selected
 * point index is shared by both sections. A click on a section curve moves the selection and
 * redraws every curve. A click on a single wave sets that point's first arrival. Dragging a head
 * or end slider on one section curve moves the other curve's slider too, and releasing it sets
 * Head and End on every section. The set methods push display settings into all curves, and only
 * setSegCurve redraws by itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELLEVIK.Models.FileFormat;
using TELLEVIK.Views.Curve;

namespace TELLEVIK
{
    /// <summary>
    /// 剖面波形视图: 两个剖面各有时间标尺、全部测点的剖面曲线、选中测点的单道波形和波形信息
    /// </summary>
    public partial class SegView : UserControl
    {
        /// <summary>
        /// 选中的测点改变 (测点序号)
        /// </summary>
        public Action<int> ActionChangeSelectedIndex;
        /// <summary>
        /// 拾取初至后, 该测点的首波声时改变 (测点序号)
        /// </summary>
        public Action<int> ActionChangeFirstSoundTime;
        /// <summary>
        /// 拖动首尾滑块后, 比对段的起止测点改变
        /// </summary>
        public Action ActionChangeHeadEnd;

        /// <summary>
        /// Index into each section's TestPointList. Sections may hold different point counts, so
        /// refreshMessage checks it against each count.
        /// </summary>
        private int _nSelectDepthIndex = 0;
        /// <summary>
        /// CurveNumber of the last clicked curve, 0 or 1. It is set even when no file is open.
        /// </summary>
        private int _nFocusSection = 0;

        public SegView()
        {
            InitializeComponent();
            // Both section curves report slider events to the same handlers, so a drag on either
            // one changes both sections.
            s0SegCurve.actionModifySplitRec = modifySplitRec;
            s1SegCurve.actionModifySplitRec = modifySplitRec;
            s0SegCurve.actionMoveSplitRec = moveSplitRec;
            s1SegCurve.actionMoveSplitRec = moveSplitRec;
        }

        /// <summary>
        /// 选中的测点序号
        /// </summary>
        public int SelectedIndex
        {
            get { return _nSelectDepthIndex; }
        }

        /// <summary>
        /// 最后一次点击的剖面
        /// </summary>
        public int FocusSection
        {
            get { return _nFocusSection; }
        }

        /// <summary>
        /// 两个剖面的全部曲线, 依次为标尺、剖面曲线、单道波形
        /// </summary>
        public CCurveBase[] Curves
        {
            // A new array is built on each get. The curves of section k sit at 3k to 3k+2, in the
            // order ruler, section curve, single wave.
            get { return new CCurveBase[] { s0TopDividingRule, s0SegCurve, s0SingleCurve, s1TopDividingRule, s1SegCurve, s1SingleCurve }; }
        }

        public CSegCurve[] SegCurves
        {
            get { return new CSegCurve[] { s0SegCurve, s1SegCurve }; }
        }

        public CSingleCurve[] SingleCurves
        {
            get { return new CSingleCurve[] { s0SingleCurve, s1SingleCurve }; }
        }

        /// <summary>
        /// 鼠标在曲线上移动时, 以鼠标处的时间(时域)或频率(频谱)刷新波形信息
        /// </summary>
        public static void mouseChangeToInfo(Point point, CCurveBase curve, WaveCurveMessage curveMessage, CCklSection section,
                                             bool isCurveType, bool isMouseMove)
        {
            // An out-of-range selection returns without touching the panel, so it keeps its
            // previous values.
            if (curve.SelectedIndex < 0 || curve.SelectedIndex >= section.TestPointList.Count)
                return;
            CCklTestPoint testPoint = section.TestPointList[curve.SelectedIndex];
            // Only one of the two values follows the mouse. The other stays at the stored value of
            // the selected point.
            float fT = testPoint.FirstSoundTime;
            float fF = testPoint.Frequence;
            if (isCurveType)
                fT = curve.MouseXToTimeIndex(point) * section.SamplingFrequency + section.ChannelDelay;
            else
                fF = curve.MouseXToFrequenceIndex(point) * CTopDividingRule.fdFre;
            curveMessage.RefreshData(fT, fF, testPoint, section.CrossD, section.ChannelDelay, isCurveType, isMouseMove);
        }

        /// <summary>
        /// 打开文件、改变设置或选中测点后重画全部曲线
        /// </summary>
        public void refresh(int nSelectDepthIndex)
        {
            // Stored before the redraw, so that refreshMessage reads the new index.
            _nSelectDepthIndex = nSelectDepthIndex;
            foreach (CCurveBase curve in Curves)
            {
                // Redraws the rulers and single waves of both sections too, not only the section
                // curves.
                curve.ReDraw(nSelectDepthIndex);
            }
            refreshMessage();
        }

        /// <summary>
        /// 波形信息显示选中测点的初至与主频
        /// </summary>
        public void refreshMessage()
        {
            // The loop reads sections 0 and 1, so with fewer than two sections the panels are not
            // refreshed at all.
            if (!App.CAppFile.IsOpen || App.CAppFile.LstCCklSection.Count <= 1)
                return;
            WaveCurveMessage[] messages = { s0CurveMessage, s1CurveMessage };
            for (int k = 0; k < 2; k++)
            {
                CCklSection section = App.CAppFile.LstCCklSection[k];
                // A section with fewer points than the index keeps its old panel content.
                if (_nSelectDepthIndex >= section.TestPointList.Count)
                    continue;
                CCklTestPoint testPoint = section.TestPointList[_nSelectDepthIndex];
                // isMouseMove false marks these as the point's stored values rather than a hover
                // readout.
                messages[k].RefreshData(testPoint.FirstSoundTime, testPoint.Frequence, testPoint, section.CrossD, section.ChannelDelay, SingleCurves[k].IsWaveType, false);
            }
        }

        /// <summary>
        /// 单道波形的位置: 0左、1中、2右, 各占一半宽度
        /// </summary>
        public void setSinglePosition(int nPosition)
        {
            foreach (CSingleCurve singleCurve in SingleCurves)
            {
                // Each wave spans two columns starting at nPosition: 0 covers columns 0–1, 1
                // covers 1–2 and 2 covers 2–3.
                Grid.SetColumn(singleCurve, nPosition);
                Grid.SetColumnSpan(singleCurve, 2);
            }
        }

        /// <summary>
        /// 单道波形的高度: 显示长度乘放大倍数 (1、2、4、8)
        /// </summary>
        public void setSingleWaveHeight(int nShowNum, int nZoomIndex)
        {
            foreach (CSingleCurve singleCurve in SingleCurves)
            {
                // nZoomIndex 0 to 3 multiplies by 1, 2, 4 or 8. For example, nShowNum 512 with
                // index 2 gives 2048.
                singleCurve.WaveHeight = nShowNum * (1 << nZoomIndex);
            }
        }

        /// <summary>
        /// 是否显示单道波形、首波声时线、波幅, 以及波形反向
        /// </summary>
        public void setDisplay(bool isDisplayCurrentWave, bool isDisplayT, bool isDisplayA, bool isWaveReverse)
        {
            s0SinglePanel.Visibility = s1SinglePanel.Visibility = isDisplayCurrentWave ? Visibility.Visible : Visibility.Collapsed;
            foreach (CCurveBase curve in Curves)
            {
                curve.IsDisplayTLine = isDisplayT;
                // -1 flips the sign of the drawn wave and 1 leaves it as it is.
                curve.WaveReverse = isWaveReverse ? -1 : 1;
            }
            s0CurveMessage.IsHasDB = s1CurveMessage.IsHasDB = isDisplayA;
            // Refreshed so that the amplitude setting shows at once instead of on the next
            // selection.
            refreshMessage();
        }

        /// <summary>
        /// 剖面曲线的模式、节点数、节点缩放、阈值和灰度范围
        /// </summary>
        public void setSegCurve(int nNumberZoom, int nZoneZoom, int nPValue, int nGrayMax, int nGrayMin, SegCurveMode waveModel)
        {
            foreach (CSegCurve segCurve in SegCurves)
            {
                segCurve.NumberZoom = nNumberZoom;
                segCurve.ZoneZoom = nZoneZoom;
                segCurve.PValue = nPValue;
                segCurve.GrayMax = nGrayMax;
                segCurve.GrayMin = nGrayMin;
                segCurve.WaveModel = waveModel;
                // These properties do not redraw by themselves.
                segCurve.ReDraw(_nSelectDepthIndex);
            }
        }

        private void SegCurve_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CSegCurve segCurve = (CSegCurve)sender;
            // Focus moves before the checks, so a click on the already selected point still
            // changes FocusSection.
            _nFocusSection = segCurve.CurveNumber;
            // The curve has already taken the clicked point as its selection.
            if (!App.CAppFile.IsOpen || segCurve.SelectedIndex < 0 || segCurve.SelectedIndex == _nSelectDepthIndex)
                return;
            // Redraws both sections at the new index before the host is told, so the host sees the
            // updated SelectedIndex.
            refresh(segCurve.SelectedIndex);
            ActionChangeSelectedIndex?.Invoke(_nSelectDepthIndex);
        }

        private void SingleCurve_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CSingleCurve singleCurve = (CSingleCurve)sender;
            _nFocusSection = singleCurve.CurveNumber;
            if (!App.CAppFile.IsOpen || singleCurve.SelectedIndex < 0)
                return;
            // CurveNumber chooses both the section to edit and the section curve to redraw below.
            CCklSection section = App.CAppFile.LstCCklSection[singleCurve.CurveNumber];
            CCklTestPoint testPoint = section.TestPointList[singleCurve.SelectedIndex];
            // The curve has stored the clicked sample as TimeIndex; the first arrival follows it.
            // A click on the spectrum picks nothing.
            if (!testPoint.IsValid || !singleCurve.IsWaveType)
                return;
            // Converts the clicked sample to a time. For example, TimeIndex 250, SamplingFrequency
            // 0.5 and ChannelDelay 3 give 128.
            testPoint.FirstSoundTime = testPoint.TimeIndex * section.SamplingFrequency + section.ChannelDelay;
            // Only this section's curve is redrawn to show the new first arrival. The ruler and
            // the single wave are left as they are.
            SegCurves[singleCurve.CurveNumber].ReDraw(_nSelectDepthIndex);
            refreshMessage();
            ActionChangeFirstSoundTime?.Invoke(_nSelectDepthIndex);
        }

        private void SingleCurve_MouseLeave(object sender, MouseEventArgs e)
        {
            // Replaces the hover values with the selected point's stored values once the mouse
            // leaves.
            refreshMessage();
        }

        private void Curve_MyMousePointChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Same two-section guard as refreshMessage, because curves of either section may
            // report a position.
            if (!App.CAppFile.IsOpen || App.CAppFile.LstCCklSection.Count <= 1)
                return;
            CCurveBase curve = (CCurveBase)sender;
            // Curve 0 feeds the first info panel and any other number feeds the second.
            WaveCurveMessage curveMessage = curve.CurveNumber == 0 ? s0CurveMessage : s1CurveMessage;
            mouseChangeToInfo((Point)e.NewValue, curve, curveMessage, App.CAppFile.LstCCklSection[curve.CurveNumber], curve.IsWaveType, true);
        }

        /// <summary>
        /// 首尾滑块拖动结束: 两个剖面的比对段起止点一起改变
        /// </summary>
        private void modifySplitRec(int nIndex, bool isTop)
        {
            // Every section in the file gets the same Head or End, not only the two that are
            // shown.
            foreach (CCklSection section in App.CAppFile.LstCCklSection)
            {
                if (isTop)
                    section.Head = nIndex;
                else
                    section.End = nIndex;
            }
            foreach (CSegCurve segCurve in SegCurves)
            {
                segCurve.ReDraw(_nSelectDepthIndex);
            }
            // Raised after the redraw, so the host sees both curves already updated.
            ActionChangeHeadEnd?.Invoke();
        }

        /// <summary>
        /// 一条剖面曲线的滑块拖动时, 另一条跟着移动
        /// </summary>
        private void moveSplitRec(string strName, Point point, bool isOverRange, bool isTop)
        {
            // Finds the other curve by comparing names and passes it the same point and flags, so
            // both sliders move together.
            CSegCurve other = strName == s0SegCurve.Name ? s1SegCurve : s0SegCurve;
            other.MoveSplitRec(point, isOverRange, isTop, !isOverRange);
        }
    }
}
