/*
 * Code-behind for a WPF view that shows one selected test point on two waveform curves (sections 0
 * and 1), with message panels, a data table and an optional speed-depth curve with its ruler. All
 * parts share the selected index _nSelectDepthIndex, the row list m_lstDataTableInfos and the last
 * curve parameters returned by the message panels. A table-row or speed-curve click goes through
 * clickDataRow, then changeSelectedIndex, then refreshDisplayPara, and the result is pushed to the
 * host through the public Action delegates. Clicking a waveform recomputes the point's
 * first-arrival time and then refreshes the table and panels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELLEVIK.Models;
using TELLEVIK.Models.FileFormat;
using TELLEVIK.Views.Curve;

namespace TELLEVIK
{
    /// <summary>
    ///     tableView.xaml 的交互逻辑
    /// </summary>
    public partial class TabelView
    {
        // Action是.NetFramework提供的一个 委托
        // CDataTableInfo是一个数据结构（里面存放了各种用于曲线绘制的参数）
        public Action<CDataTableInfo, CCurvePara, CCurvePara> ActionChangeMessageControl;
        // 传递点击列表的行标
        public Action<List<CDataTableInfo>, int, bool, bool> ActionChangeTableIndex;
        // 传递改变视图的时间
        public Action<int, int> ActionChangeCurrentTimeIndex;
        /// <summary>
        /// The same index addresses TestPointList in both sections and m_lstDataTableInfos, so
        /// those lists are expected to line up row for row.
        /// </summary>
        public int _nSelectDepthIndex;//是显示曲线的时标
        //表格中的数据
        private List<CDataTableInfo> m_lstDataTableInfos = new List<CDataTableInfo>();
        //上下两个波形绘制曲线参数
        private CCurvePara cCurveParaS0 = new CCurvePara();
        /// <summary>
        /// cCurveParaS0 and cCurveParaS1 hold the last values returned by the message panels'
        /// RefreshData, and are resent later by clickDataRow and refreshLeftControlMessage.
        /// </summary>
        private CCurvePara cCurveParaS1 = new CCurvePara();

        //无参构造: 先执行xaml-程序主界面, 再执行.cs-函数体中的内容
        public TabelView()
        {
            // The handler must be attached after InitializeComponent, because dataTable only
            // exists once the XAML has been loaded; table clicks then take the same path as
            // speed-curve clicks.
            InitializeComponent();
            // dataTable (< - )DataForm
            // ActionClickDataRow: 点击datatable后传过来的列表行数
            dataTable.ActionClickDataRow = clickDataRow;
        }

        #region 波形大小设置

        //滑动波形轴

        private void SliderS0SingleAxisCurve_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A resize changes ActualHeight, so both wave heights are recomputed from the current
            // slider values.
            Slider slider = (Slider)sender;
            if (s0CSingleAxisCurve != null && slider.ActualHeight != 0)
            {
                // Both wave heights scale with the s0 curve's pixel height: a slider value of 20
                // on a 300-pixel curve gives 0.05*20*300 = 300.
                s0CSingleAxisCurve.WaveHeight = 0.05 * slider.Value * (int)s0CSingleAxisCurve.ActualHeight;
                s1CSingleAxisCurve.WaveHeight = 0.05 * sliderS1SingleAxisCurve.Value * (int)s0CSingleAxisCurve.ActualHeight;
            }
        }

        /// <summary>
        /// The slider's name picks the curve it drives: a name containing "S0" scales s0, and any
        /// other name scales s1.
        /// </summary>
        private void SliderSingleAxisCurve_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider slider = (Slider)sender;
            //每次界面打开时候添加控件没有关联的初始化为0   此时添加判断
            if (s0CSingleAxisCurve == null || slider.ActualHeight == 0 || s1CSingleAxisCurve == null)
                return;
            if (slider.Name.Contains("S0"))
                s0CSingleAxisCurve.WaveHeight = 0.05 * slider.Value * (int)s0CSingleAxisCurve.ActualHeight;//设置x方向放大倍数
            else
                s1CSingleAxisCurve.WaveHeight = 0.05 * slider.Value * (int)s0CSingleAxisCurve.ActualHeight;//设置x方向放大倍数
        }
        #endregion 波形大小设置

        #region 波形显示及动态变化属性显示

        //改变首波跳零的位置
        private void CS0SingleCurve_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Every handler that reads LstCCklSection first checks IsOpen, since there is no
            // section data before a file is loaded.
            if (!App.CAppFile.IsOpen)
                return;
            if (App.CAppFile.LstCCklSection[0].TestPointList[_nSelectDepthIndex].IsValid)
            {
                //刷新初至波
                App.CAppFile.LstCCklSection[0].TestPointList[_nSelectDepthIndex].FirstSoundTime = App.CAppFile.LstCCklSection[0].TestPointList[_nSelectDepthIndex].TimeIndex * App.CAppFile.LstCCklSection[0].SamplingFrequency + App.CAppFile.LstCCklSection[0].ChannelDelay;
                // The table row is rebuilt first with isRefreshDataTable false, so only the
                // changed row is updated; the message panels then read the new FirstSoundTime.
                refreshDataTable(false);
                refreshDisplayPara(false);
            }
        }

        /// <summary>
        /// On leaving a curve, its message panel goes back to the stored values of the selected
        /// point, replacing the values shown while the mouse hovered.
        /// </summary>
        private void CSingleCurve_MouseLeave(object sender, MouseEventArgs e)
        {
            // The bound is checked only against section 0's list, although the s1 branch reads
            // section 1's list.
            if (!App.CAppFile.IsOpen || _nSelectDepthIndex >= App.CAppFile.LstCCklSection[0].TestPointList.Count())
                return;
            CCurveBase ccklSingleCurve = (CCurveBase)sender;
            CCklTestPoint cCklTestPoint = App.CAppFile.LstCCklSection[0].TestPointList[_nSelectDepthIndex];
            if (ccklSingleCurve.Name.Contains("s0"))
                s0AxisCurveMessage.RefreshData(cCklTestPoint.FirstSoundTime, cCklTestPoint.Frequence, cCklTestPoint, App.CAppFile.LstCCklSection[0].CrossD, App.CAppFile.LstCCklSection[0].ChannelDelay, true, false);
            else
            {
                cCklTestPoint = App.CAppFile.LstCCklSection[1].TestPointList[_nSelectDepthIndex];
                s1AxisCurveMessage.RefreshData(cCklTestPoint.FirstSoundTime, cCklTestPoint.Frequence, cCklTestPoint, App.CAppFile.LstCCklSection[1].CrossD, App.CAppFile.LstCCklSection[1].ChannelDelay, true, false);
            }
        }

        //鼠标在波形上移动时刷新波形信息
        private void CSingleCurve_MyMousePointChanged(object sender, RoutedPropertyChangedEventArgs<Object> e)
        {
            if (!App.CAppFile.IsOpen)
                return;
            // NewValue carries the mouse position as a Point; the curve's name decides whether
            // section 0 or section 1 and its panel get the hover details.
            Point p = (Point)e.NewValue;
            CCurveBase cCurve = (CCurveBase)sender;
            if (cCurve.Name.Contains("s0"))
                SegView.mouseChangeToInfo(p, cCurve, s0AxisCurveMessage, App.CAppFile.LstCCklSection[0], true, true);
            else
                SegView.mouseChangeToInfo(p, cCurve, s1AxisCurveMessage, App.CAppFile.LstCCklSection[1], true, true);
        }

        //波形显示改变
        private void CS1SingleCurve_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!App.CAppFile.IsOpen)
                return;
            // This mirrors the s0 handler, but with section 1's sampling frequency and channel
            // delay.
            if (App.CAppFile.LstCCklSection[1].TestPointList[_nSelectDepthIndex].IsValid)
            {
                //刷新初至波
                App.CAppFile.LstCCklSection[1].TestPointList[_nSelectDepthIndex].FirstSoundTime = App.CAppFile.LstCCklSection[1].TestPointList[_nSelectDepthIndex].TimeIndex * App.CAppFile.LstCCklSection[1].SamplingFrequency + App.CAppFile.LstCCklSection[1].ChannelDelay;
                refreshDataTable(false);
                refreshDisplayPara(false);
            }
        }
        #endregion 波形显示及动态变化属性显示

        private void curveSpeedDepth_MyMousePointChanged(object sender, RoutedPropertyChangedEventArgs<Object> e)
        {
            if (!App.CAppFile.IsOpen)
                return;
            Point p = (Point)e.NewValue;
            // The depth index from the mouse Y is lowered by one and clamped to the list. With 50
            // points, a raw 0 becomes -1 and then 0, and a raw 60 becomes 59 and then 49.
            int nSelectDepthIndex = ((CCurveBase)sender).MouseYToDepthIndex(p) - 1;
            nSelectDepthIndex = nSelectDepthIndex < 0 ? 0 : nSelectDepthIndex;
            nSelectDepthIndex = nSelectDepthIndex > App.CAppFile.LstCCklSection[0].TestPointList.Count() - 1 ? App.CAppFile.LstCCklSection[0].TestPointList.Count() - 1 : nSelectDepthIndex;
            // With an empty list the clamp yields -1, so this check is what stops the indexing
            // below.
            if (nSelectDepthIndex < 0 || nSelectDepthIndex > App.CAppFile.LstCCklSection[0].TestPointList.Count() - 1)
                return;
            // Null curve parameters send a hover preview of the row only; the curve parameters are
            // sent again on a real selection.
            ActionChangeMessageControl?.Invoke(m_lstDataTableInfos[nSelectDepthIndex], null, null);
        }

        private void CurveSpeedDepth_MouseLeave(object sender, MouseEventArgs e)
        {
            // When the pointer leaves the speed curve, the host's display goes back to the
            // selected row.
            if (!App.CAppFile.IsOpen || _nSelectDepthIndex >= m_lstDataTableInfos.Count)
                return;
            ActionChangeMessageControl?.Invoke(m_lstDataTableInfos[_nSelectDepthIndex], null, null);
        }

        ///表体数据表初始化相关参数，加载，重画界面
        public void init(int nDepthIndex, List<CDataTableInfo> cDataTableInfos)
        {
            // The fields are loaded before the table and curves are refreshed, because those
            // refreshes read them.
            _nSelectDepthIndex = nDepthIndex;
            //默认值设置为20.即为放大倍数为1.00
            sliderS0SingleAxisCurve.Value = 20;
            sliderS1SingleAxisCurve.Value = 20;
            m_lstDataTableInfos = cDataTableInfos;
            dataTable.refreshTableData(cDataTableInfos, _nSelectDepthIndex, true);
            //上下两个波形绘制; changeSelectedIndex passes over the index it holds, so that is cleared first
            _nSelectDepthIndex = -1;
            changeSelectedIndex(nDepthIndex, true);
            _nSelectDepthIndex = nDepthIndex;
            s0CSingleAxisCurve.ReDraw(_nSelectDepthIndex);
            s1CSingleAxisCurve.ReDraw(_nSelectDepthIndex);
            // The table index is initialised after the curves are redrawn, once
            // m_lstDataTableInfos holds the new list.
            dataTable.initIndex(m_lstDataTableInfos);
        }

        /// <summary>
        /// 跳转到显示范围之外
        /// </summary>
        /// <param name="nIndex"></param>
        public void ScrollToView(int nIndex)
        {
            // The table lists the points Head..End, so the point's row is its index less Head.
            dataTable.scrollToSelectIndex(Math.Max(0, Math.Min(nIndex - App.CAppFile.LstCCklSection[0].Head, dataTable.DataInfos.Count - 1)));
        }

        private void CurveSpeedDepthDataTable_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!App.CAppFile.IsOpen)
                return;
            CCurveBase curveSpeedDepth = (CCurveBase)sender;
            // A negative SelectedIndex (nothing hit) falls back to point 0. The ruler is not
            // redrawn, and the table is then scrolled so the chosen row is visible.
            clickDataRow(curveSpeedDepth.SelectedIndex >= 0 ? curveSpeedDepth.SelectedIndex : 0, false);
            ScrollToView(_nSelectDepthIndex);
        }

        /// <summary>
        /// 点击数据表格,所有曲线和控件都会刷新
        /// </summary>
        /// <param name="nSelectDepthIndex"></param>
        /// <param name="isRefreshRuler"></param>
        public void changeSelectedIndex(int nSelectDepthIndex, bool isRefreshRuler)
        {
            // Both waveforms read sections 0 and 1, so nothing is done unless at least two
            // sections exist.
            if (App.CAppFile.LstCCklSection.Count<CCklSection>() <= 1)
                return;
            // Index 0 is always re-applied even when unchanged.
            if (_nSelectDepthIndex == nSelectDepthIndex && nSelectDepthIndex != 0)
            {
                return;
            }
            // The index is stored before refreshDisplayPara runs, because that method reads
            // _nSelectDepthIndex rather than the argument.
            _nSelectDepthIndex = nSelectDepthIndex;
            s0CSingleAxisCurve.SelectedIndex = nSelectDepthIndex;
            s1CSingleAxisCurve.SelectedIndex = nSelectDepthIndex;
            refreshDisplayPara(isRefreshRuler);
            curveSpeedDepthDataTable.SelectedIndex = nSelectDepthIndex;
        }

        /// <summary>
        /// 刷新表格数据源
        /// </summary>
        /// <param name="dataTableInfos"></param>
        public void changeDataTableSource(List<CDataTableInfo> dataTableInfos, int selectedIndex, bool isFreshItemSource)
        {
            dataTable.refreshTableData(dataTableInfos, selectedIndex, isFreshItemSource);
        }

        /// <summary>
        /// 点击数据行,切换选中的检测点
        /// </summary>
        /// <param name="nSelectDepthIndex"></param>
        private void clickDataRow(int nSelectDepthIndex, bool isRefreshRuler)
        {
            // If changeSelectedIndex returns early because there are fewer than two sections, the
            // index is unchanged and both actions report the previous selection.
            if (_nSelectDepthIndex == nSelectDepthIndex)
                return;
            changeSelectedIndex(nSelectDepthIndex, isRefreshRuler);
            // The message action runs after changeSelectedIndex so it gets the curve parameters
            // that refreshDisplayPara has just refreshed.
            ActionChangeMessageControl?.Invoke(m_lstDataTableInfos[_nSelectDepthIndex], cCurveParaS0, cCurveParaS1);
            ActionChangeTableIndex?.Invoke(m_lstDataTableInfos, _nSelectDepthIndex, true, false);
        }

        /// <summary>
        /// 速度深度曲线
        /// </summary>
        /// <param name="isVisible"></param>
        /// <param name="startSpeed"></param>
        /// <param name="endSpeed"></param>
        public void refreshSpeedDepthCurve(bool isVisible, float startSpeed, float endSpeed, bool isRefreshRuler)
        {
            // An empty or reversed speed range, such as start 3000 and end 3000, hides both the
            // curve and its ruler.
            if (!isVisible || startSpeed >= endSpeed)
            {
                //不显示速度深度曲线
                curveSpeedDepthDataTable.Visibility = Visibility.Collapsed;
                rulerdataTableControl.Visibility = Visibility.Collapsed;
                return;
            }
            curveSpeedDepthDataTable.Visibility = Visibility.Visible;
            rulerdataTableControl.Visibility = Visibility.Visible;
            curveSpeedDepthDataTable.setValue(m_lstDataTableInfos, App.CAppFile.LstCCklSection[0].TestPointList, startSpeed, endSpeed);
            curveSpeedDepthDataTable.ReDraw(_nSelectDepthIndex);
            // The ruler is rebuilt only on request; selection changes from clicks pass false and
            // keep the current ruler.
            if (isRefreshRuler)
            {
                rulerdataTableControl.setValue(m_lstDataTableInfos, startSpeed, endSpeed);
                rulerdataTableControl.IsReDraw = true;
            }
        }

        /// <summary>
        /// 点击某个波形,或者点击表格某一行的信息,波形发生变化
        /// </summary>
        private void refreshDisplayPara(bool isRefreshRuler)
        {
            // When the setting is off, nothing is hidden here; only refreshSpeedDepthCurve
            // collapses the curve.
            if (App.CSystemSetData.DisplaySetData.ProcessCurveData.IsDisplaySpeedDepthCurve)
            {
                refreshSpeedDepthCurve(true, App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveStart, App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveEnd, isRefreshRuler);
            }
            // An out-of-range index leaves the panels and stored curve parameters as they were.
            if (_nSelectDepthIndex >= App.CAppFile.LstCCklSection[0].TestPointList.Count)
                return;
            CCklTestPoint testPoint = App.CAppFile.LstCCklSection[0].TestPointList[_nSelectDepthIndex];
            // The values RefreshData returns are stored in fields, so that later calls to the
            // actions can resend them without recomputing.
            cCurveParaS0 = s0AxisCurveMessage.RefreshData(testPoint.FirstSoundTime, testPoint.Frequence, App.CAppFile.LstCCklSection[0].TestPointList[_nSelectDepthIndex], App.CAppFile.LstCCklSection[0].CrossD, App.CAppFile.LstCCklSection[0].ChannelDelay, true, false);
            testPoint = App.CAppFile.LstCCklSection[1].TestPointList[_nSelectDepthIndex];
            cCurveParaS1 = s1AxisCurveMessage.RefreshData(testPoint.FirstSoundTime, testPoint.Frequence, testPoint, App.CAppFile.LstCCklSection[1].CrossD, App.CAppFile.LstCCklSection[1].ChannelDelay, true, false);
            ActionChangeMessageControl?.Invoke(m_lstDataTableInfos[_nSelectDepthIndex], cCurveParaS0, cCurveParaS1);
        }
        /// <summary>
        /// 刷新表格
        /// </summary>
        /// <param name="isRefreshDataTable"></param>
        private void refreshDataTable(bool isRefreshDataTable)
        {
            // The list is replaced by what modifyDataTableItem returns for the selected row, and
            // the table is then bound to that list.
            m_lstDataTableInfos = MainWindow.modifyDataTableItem(m_lstDataTableInfos, _nSelectDepthIndex);
            dataTable.refreshTableData(m_lstDataTableInfos, _nSelectDepthIndex, isRefreshDataTable);
        }
        /// <summary>
        /// 刷新属性控件
        /// </summary>
        public void refreshLeftControlMessage()
        {
            // With an empty list there is no row to report, so the method returns before indexing.
            if (m_lstDataTableInfos.Count <= 0)
                return;
            // This resends the stored curve parameters, so they reflect the last
            // refreshDisplayPara call.
            ActionChangeMessageControl?.Invoke(m_lstDataTableInfos[_nSelectDepthIndex], cCurveParaS0, cCurveParaS1);
            if (dataTable.DataInfos.Count > 0)
                dataTable.initIndex(m_lstDataTableInfos);
        }

        /// <summary>
        /// Channel 0 redraws s0, and any other value redraws s1; the table is then fully refreshed
        /// and the message panels are recomputed.
        /// </summary>
        public void redrawCurve(int ChannelIndex)
        {
            if (ChannelIndex == 0)
                s0CSingleAxisCurve.ReDraw(_nSelectDepthIndex);
            else
                s1CSingleAxisCurve.ReDraw(_nSelectDepthIndex);
            refreshDataTable(true);
            refreshDisplayPara(false);
        }
        public void modifyCurveColor(string strcolor)
        {
            // The colour string is converted by ShareElement.StringToColor, and the curve is
            // redrawn at the current selection so the change shows at once.
            curveSpeedDepthDataTable.TimeLineColor = ShareElement.StringToColor(strcolor);
            curveSpeedDepthDataTable.ReDraw(_nSelectDepthIndex);
        }
        public void modifyPosition(List<CDataTableInfo> cDataTableInfos)
        {
            // A new row list is applied by running init again at the current index, which also
            // resets both sliders to 20.
            init(_nSelectDepthIndex, cDataTableInfos);
        }
    }
}
