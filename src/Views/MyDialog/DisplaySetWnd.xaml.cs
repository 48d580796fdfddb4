/*
 * Edits a CDisplaySet in a WPF dialog and previews each change live: nearly every control handler
 * calls one of the public Action fields, which the owning view assigns, so the curves redraw
 * before anything is saved. The constructor sets the controls from the given settings and makes
 * that object the binding source of gridContent. OK pushes the explicit bindings into it, stores
 * it as App.CSystemSetData.DisplaySetData and writes the config file. Cancel, or closing without
 * OK, replays the saved settings through the same Action fields to undo the preview. The static
 * getAddHeight turns a position index and pile orientation into the offset sent to
 * actionModifyPosition.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using TELLEVIK.Models.Setting;
using System.Windows.Controls.Primitives;
using TELLEVIK.Views.Curve;

namespace TELLEVIK.Views.MyDialog
{
    /// <summary>
    /// DisplaySetWnd.xaml 的交互逻辑
    /// </summary>
    public partial class DisplaySetWnd : Window
    {
        //是否修改单条波曲线样式，bool，曲线is_wave_display
        public Action<bool> actionModifyCurve;

        //修改桩基显示方式
        public Action<int> actionModifyPileStyle;

        //修改单条波曲线显示位置
        public Action<int> actionModifySinglePosition;

        //缩放单条波曲线大小
        public Action<int> actionZoomSingleWave;

        //修改频谱显示长度
        public Action<int> actionModifyCurveShowNum;

        //修改频谱显示精度
        public Action<int> actionModifySpectrumNum;

        //修改频谱颜色，time颜色、速度颜色
        public Action<int, string> actionModifyColor;

        /// <summary>
        /// 修改是否显示单条波曲线。0：当前波曲线、1、T曲线，2、A曲线，3、波形反向。当前波曲线显示，实时修改
        /// </summary>
        public Action<bool, bool, bool, bool> actionModifyDisplay;

        //修改波形中心位置
        public Action<float, bool> actionModifyPosition;

        //修改波形模式，节点数、节点缩放大小、节点阈值、最大最小值范围
        public Action<int, int, int, int, int, SegCurveMode> actionModifySegCurve;

        //界面关闭是否确认修改
        private bool isConfirm = false;

        /// <summary>
        /// Last value of the spectrum slider, written by the Scroll handler. getSpectrumNum
        /// compares the new value against it to decide whether to round down (slider moved lower)
        /// or up. It starts at 1.
        /// </summary>
        private int m_nOldScroValue = 1;

        /// <summary>
        /// 本窗口是否改变了截取位置; 只有改变了, 取消时才恢复原位置
        /// </summary>
        private bool m_isPositionChanged = false;

        /// <summary>
        /// Object initializers run only after the constructor returns, so every Action field is
        /// still null here. Any handler that fires while init sets the controls invokes nothing.
        /// </summary>
        public DisplaySetWnd(CDisplaySet cDisplaySet)
        {
            // Must run first so the named controls that init touches exist.
            InitializeComponent();

            // init is public and may be called again, but only the constructor clears
            // m_isPositionChanged afterwards.
            init(cDisplaySet);
            // The radio button that init checks is the saved position, not a change.
            m_isPositionChanged = false;
        }

        /// <summary>
        /// 初始化设置界面的数据
        /// </summary>
        /// <param name="cDisplaySet"></param>
        public void init(CDisplaySet cDisplaySet)
        {
            // The dialog always opens on the display tab.
            changeView(0);
            // A Position outside 0–3 leaves every position radio unchecked. In that case
            // updateValue keeps the stored Position when OK is pressed.
            switch (cDisplaySet.Position)
            {
                case 0:
                    rdFASHE.IsChecked = true;
                    break;
                case 1:
                    rdJIESHOU1.IsChecked = true;
                    break;
                case 2:
                    rdJIESHOU2.IsChecked = true;
                    break;
                case 3:
                    rdZHONGXIN.IsChecked = true;
                    break;
            }
            //设置界面的值
            if (cDisplaySet.IsWaveDisplay)
            {
                rdIsWaveDisplay.IsChecked = true;
            }
            else
            {
                rdIsFWaveDisplay.IsChecked = true;
            }
            // Set after the radios are checked. OkBtnClick later casts this same DataContext back
            // to CDisplaySet and saves it.
            gridContent.DataContext = cDisplaySet;
        }

        /// <summary>
        /// 滑动块值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // One Scroll handler serves several sliders and picks the branch by control name. A
            // slider with any other name, or a sender that is not a ScrollBar, does nothing here.
            ScrollBar scrollBar = sender as ScrollBar;
            if (scrollBar == null)
                return;
            switch (scrollBar.Name)
            {
                // Casting the double Value to int truncates, so 12.7 is shown as 12.
                case "scroShowNum":
                    txtShowNum.Text = ((int)scrollBar.Value).ToString();
                    break;
                case "scroSpectrumNum":
                    {
                        txtSpectrumNum.Text = getSpectrumNum((int)scrollBar.Value).ToString();
                        // Stored after the text is set, so the next call of getSpectrumNum rounds
                        // relative to this value.
                        m_nOldScroValue = (int)scrollBar.Value;
                    }
                    break;
                case "scroNumberZoom":
                    {
                        txtNumberZoom.Text = ((int)scrollBar.Value).ToString();
                        // Empty or non-numeric grey limits stop the update, so a half-typed range
                        // is not sent.
                        // The slider text is still updated first.
                        if (!ShareElement.IsNumber(txtGrayMax.Text, false, false) || !ShareElement.IsNumber(txtGrayMin.Text, false, false))
                            return;
                        // The segment curve always receives six values in the order NumberZoom,
                        // ZoneZoom, PValue, GrayMax, GrayMin, mode. This slider supplies the first
                        // and the rest are read from their controls. The mode is the combo's
                        // SelectedIndex parsed as an enum number, so the combo items must follow
                        // SegCurveMode's numeric order.
                        actionModifySegCurve?.Invoke(
                        (int)scrollBar.Value,
                        (int)scroZoneZoom.Value,
                        (int)scroPValue.Value,
                        int.Parse(txtGrayMax.Text),
                        int.Parse(txtGrayMin.Text),
                        (SegCurveMode)Enum.Parse(typeof(SegCurveMode), cmbWaveModel.SelectedIndex.ToString()));
                    }
                    break;
                case "scroZoneZoom":
                    {
                        txtZoneZoom.Text = ((int)scrollBar.Value).ToString();
                        if (!ShareElement.IsNumber(txtGrayMax.Text, false, false) || !ShareElement.IsNumber(txtGrayMin.Text, false, false))
                            return;
                        // Same call as above, with this slider supplying the second value,
                        // ZoneZoom.
                        actionModifySegCurve?.Invoke((int)scroNumberZoom.Value,
                        (int)scrollBar.Value, (int)scroPValue.Value, int.Parse(txtGrayMax.Text),
                        int.Parse(txtGrayMin.Text),
                        (SegCurveMode)Enum.Parse(typeof(SegCurveMode), cmbWaveModel.SelectedIndex.ToString()));
                    }
                    break;
                case "scroPValue":
                    {
                        txtPValue.Text = ((int)scrollBar.Value).ToString();
                        if (!ShareElement.IsNumber(txtGrayMax.Text, false, false) || !ShareElement.IsNumber(txtGrayMin.Text, false, false))
                            return;
                        // Same call again, with this slider supplying the third value, PValue.
                        actionModifySegCurve?.Invoke((int)scroNumberZoom.Value, (int)scroZoneZoom.Value,
                        (int)scrollBar.Value, int.Parse(txtGrayMax.Text), int.Parse(txtGrayMin.Text),
                        (SegCurveMode)Enum.Parse(typeof(SegCurveMode), cmbWaveModel.SelectedIndex.ToString()));
                    }
                    break;
            }

        }

        /// <summary>
        /// 修改当前显示的曲线类型:single波或者fwave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void modifyCurveDisplayType(object sender, RoutedEventArgs e)
        {
            // IsChecked.Value throws InvalidOperationException if the radio is indeterminate
            // (null). Any unchecked state sends false.
            if (rdIsWaveDisplay.IsChecked.Value)
            {
                actionModifyCurve?.Invoke(true);
            }
            else
            {
                actionModifyCurve?.Invoke(false);
            }
        }

        /// <summary>
        /// 修改桩基显示方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void modifyPileStyle(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox == null)
                return;
            // The index is passed unchanged, -1 when nothing is selected. The restore code
            // compares the same index with PileStyle.
            actionModifyPileStyle?.Invoke(comboBox.SelectedIndex);
        }

        /// <summary>
        /// 修改显示单条波曲线的位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void modifyCurvePosition(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox == null)
                return;
            // Passed as is; the restore code compares it with CurvePosition.
            actionModifySinglePosition?.Invoke(comboBox.SelectedIndex);
        }


        /// <summary>
        /// 缩放单条波曲线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zoomSingleWave(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox == null)
                return;
            // Passed as is; the restore code compares it with CurveZoomNum.
            actionZoomSingleWave?.Invoke(comboBox.SelectedIndex);
        }

        /// <summary>
        /// 修改db曲线显示长度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void modifyCurveShowNum(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ScrollBar scrollBar = sender as ScrollBar;
            if (scrollBar == null)
                return;
            // Runs on every value change, not only on user scrolls, so programmatic changes to the
            // slider also reach the curve.
            actionModifyCurveShowNum?.Invoke((int)scrollBar.Value);
        }

        /// <summary>
        /// 修改频谱数量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void modifySpectrumNum(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ScrollBar scrollBar = sender as ScrollBar;
            if (scrollBar == null)
                return;
            // The slider value is rounded to the power of two that the Scroll handler shows and
            // saves; this runs first, while m_nOldScroValue still holds the previous value.
            int nIndex = getSpectrumNum((int)scrollBar.Value);
            // The text box receives the rounded value, which updateValue later pushes to
            // SpectrumNum on OK.
            txtSpectrumNum.Text = nIndex.ToString();
            actionModifySpectrumNum?.Invoke(nIndex);
        }

        /// <summary>
        /// 修改频谱颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void modifyColor(object sender, RoutedPropertyChangedEventArgs<Color?> e)
        {
            // There is no null check here, so the sender must be a ColorPicker or the Name access
            // throws.
            Xceed.Wpf.Toolkit.ColorPicker colorPicker = sender as Xceed.Wpf.Toolkit.ColorPicker;
            // Only the picker named color_Time maps to index 0. Every other picker is sent as
            // index 1, which the restore code uses for the speed colour.
            if (colorPicker.Name == "color_Time")
            {
                // SelectedColor is a Color?. With a value it prints in hex form, such as
                // #FF0000FF; with no value it prints as an empty string.
                actionModifyColor?.Invoke(0, colorPicker.SelectedColor.ToString());
            }
            else
            {
                actionModifyColor?.Invoke(1, colorPicker.SelectedColor.ToString());
            }
        }

        /// <summary>
        /// 修改显示哪个波曲线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void modifyDisplayCurve(object sender, RoutedEventArgs e)
        {

            // Each branch sends all four flags in the fixed order current wave, T, A, reverse. The
            // sender fills its own slot and the other check boxes fill the rest. A sender matching
            // none of the first three names is treated as the reverse box. A null IsChecked
            // throws, so the boxes must be two-state.
            CheckBox checkBox = sender as CheckBox;
            if (checkBox.Name == "chkIsDisplayCurrentWave")
            {
                actionModifyDisplay?.Invoke(checkBox.IsChecked.Value, chkIsDisplayCurveT.IsChecked.Value, chkIsDisplayCurveA.IsChecked.Value, chkIsWaveReverse.IsChecked.Value);
            }
            else if (checkBox.Name == "chkIsDisplayCurveT")
            {
                actionModifyDisplay?.Invoke(chkIsDisplayCurrentWave.IsChecked.Value, checkBox.IsChecked.Value, chkIsDisplayCurveA.IsChecked.Value, chkIsWaveReverse.IsChecked.Value);
            }
            else if (checkBox.Name == "chkIsDisplayCurveA")
            {
                actionModifyDisplay?.Invoke(chkIsDisplayCurrentWave.IsChecked.Value, chkIsDisplayCurveT.IsChecked.Value, checkBox.IsChecked.Value, chkIsWaveReverse.IsChecked.Value);
            }
            else
            {
                actionModifyDisplay?.Invoke(chkIsDisplayCurrentWave.IsChecked.Value, chkIsDisplayCurveT.IsChecked.Value, chkIsDisplayCurveA.IsChecked.Value, checkBox.IsChecked.Value);
            }
        }

        /// <summary>
        /// 修改曲线截取位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void modifyPosition(object sender, RoutedEventArgs e)
        {
            RadioButton radioButton = sender as RadioButton;
            // Set before the switch, so once any radio fires here, Cancel and closing also send
            // the saved position back. As with the colour handler, the sender must be a
            // RadioButton.
            m_isPositionChanged = true;
            switch (radioButton.Name)
            {
                case "rdFASHE":
                    // Pile style index 0 gives a positive offset. For example, rdJIESHOU1 sends
                    // 0.3 with index 0 and -0.3 with any other index. The second argument is false
                    // in every call in this class.
                    actionModifyPosition?.Invoke(getAddHeight(0, cmbPileStyle.SelectedIndex == 0 ? true : false), false);
                    break;
                case "rdJIESHOU1":
                    actionModifyPosition?.Invoke(getAddHeight(1, cmbPileStyle.SelectedIndex == 0 ? true : false), false);
                    break;
                case "rdJIESHOU2":
                    actionModifyPosition?.Invoke(getAddHeight(2, cmbPileStyle.SelectedIndex == 0 ? true : false), false);
                    break;
                case "rdZHONGXIN":
                    actionModifyPosition?.Invoke(getAddHeight(3, cmbPileStyle.SelectedIndex == 0 ? true : false), false);
                    break;
            }
        }

        /// <summary>
        /// 选择波形模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void modifyWaveModel(object sender, SelectionChangedEventArgs e)
        {
            // A mode change with an empty or non-numeric grey limit is dropped without a message,
            // unlike modifyGray.
            if (!ShareElement.IsNumber(txtGrayMax.Text, false, false) || !ShareElement.IsNumber(txtGrayMin.Text, false, false))
                return;
            actionModifySegCurve?.Invoke((int)scroNumberZoom.Value, (int)scroZoneZoom.Value, (int)scroPValue.Value,
            int.Parse(txtGrayMax.Text), int.Parse(txtGrayMin.Text), (SegCurveMode)Enum.Parse(typeof(SegCurveMode), cmbWaveModel.SelectedIndex.ToString()));

        }

        /// <summary>
        /// 灰色范围
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void modifyGray(object sender, RoutedEventArgs e)
        {
            // Empty and non-numeric limits show the same message, and the curve is updated only
            // when both are valid. GrayMax is passed before GrayMin, with no check of their
            // relative size.
            if (String.IsNullOrEmpty(txtGrayMax.Text) || String.IsNullOrEmpty(txtGrayMin.Text))
            {
                MessageBox.Show("请输入有效数字");
                return;
            }
            if (!ShareElement.IsNumber(txtGrayMax.Text, false, false) || !ShareElement.IsNumber(txtGrayMin.Text, false, false))
            {
                MessageBox.Show("请输入有效数字");
                return;
            }
            actionModifySegCurve?.Invoke(
            (int)scroNumberZoom.Value,
            (int)scroZoneZoom.Value,
            (int)scroPValue.Value,
            int.Parse(txtGrayMax.Text),
            int.Parse(txtGrayMin.Text),
            (SegCurveMode)Enum.Parse(typeof(SegCurveMode), cmbWaveModel.SelectedIndex.ToString()));

        }


        /// <summary>
        /// 点击确认按钮关闭窗口，保存数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkBtnClick(object sender, RoutedEventArgs e)
        {
            // Must run before the DataContext is read, because several bindings copy control
            // values to the source only when told. It writes Position into the object
            // App.CSystemSetData.DisplaySetData points to at that moment, before the next line
            // replaces that reference with the bound object.
            updateValue();
            //更新配置文件
            App.CSystemSetData.DisplaySetData = (CDisplaySet)gridContent.DataContext;
            // The whole App.CSystemSetData is written, not only its display part.
            App.CSystemSetData.writeConfigFile(App.CSystemSetData);
            // Set before Close so Window_Closing skips the restore and the previewed state stays.
            isConfirm = true;
            this.Close();
        }

        /// <summary>
        /// 取消，显示原来的设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelBtnClick(object sender, RoutedEventArgs e)
        {
            //如果曲线样式和上次设置的不同，则恢复上次设置的数据
            CDisplaySet cOldSetData = App.CSystemSetData.DisplaySetData;
            // Each control is compared with the saved object, and a callback runs only where they
            // differ. IsChecked is a bool? compared with a bool, so an indeterminate radio counts
            // as different.
            if (rdIsWaveDisplay.IsChecked != cOldSetData.IsWaveDisplay)
            {
                actionModifyCurve?.Invoke(cOldSetData.IsWaveDisplay);
            }
            if (cmbPileStyle.SelectedIndex != cOldSetData.PileStyle)
            {
                actionModifyPileStyle?.Invoke(cOldSetData.PileStyle);
            }
            if (cmbCurvePosition.SelectedIndex != cOldSetData.CurvePosition)
            {
                actionModifySinglePosition?.Invoke(cOldSetData.CurvePosition);
            }
            if (cmbCurveZoom.SelectedIndex != cOldSetData.CurveZoomNum)
            {
                actionZoomSingleWave?.Invoke(cOldSetData.CurveZoomNum);
            }
            // Slider values are compared as text: "12" matches a ShowNum of 12. The spectrum text
            // holds the rounded value from getSpectrumNum.
            if (txtShowNum.Text != cOldSetData.ShowNum.ToString())
            {
                actionModifyCurveShowNum?.Invoke(cOldSetData.ShowNum);
            }
            if (txtSpectrumNum.Text != cOldSetData.SpectrumNum.ToString())
            {
                actionModifySpectrumNum?.Invoke(cOldSetData.SpectrumNum);
            }
            // Saved colours are strings, so they are converted with StringToColor before
            // comparison with the pickers.
            if (color_Time.SelectedColor != ShareElement.StringToColor(cOldSetData.ColorCurveTime))
            {
                actionModifyColor?.Invoke(0, cOldSetData.ColorCurveTime);
            }
            if (color_Speed.SelectedColor != ShareElement.StringToColor(cOldSetData.ColorCurveSpeed))
            {
                actionModifyColor?.Invoke(1, cOldSetData.ColorCurveSpeed);
            }

            // The display flags and the segment curve are always sent back, changed or not.
            actionModifyDisplay?.Invoke(cOldSetData.IsDisplayCurrentWave, cOldSetData.IsDisplayCurveT, cOldSetData.IsDisplayCurveA, cOldSetData.IsWaveReverse);

            // Index 0 of the pile style combo is the "transmit on top" entry, and it picks the
            // sign of the offset. The position is sent back only when this dialog changed it.
            if (m_isPositionChanged)
                actionModifyPosition?.Invoke(getAddHeight(cOldSetData.Position, cOldSetData.PileStyle == 0 ? true : false), false);

            // Enum.Parse accepts either a member name or a number, so the string form of the saved
            // WaveModel must be one of those or this throws.
            actionModifySegCurve?.Invoke(
        cOldSetData.NumberZoom,
            cOldSetData.ZoneZoom,
                cOldSetData.PValue,
                cOldSetData.GrayMax,
                cOldSetData.GrayMin,
                (SegCurveMode)Enum.Parse(typeof(SegCurveMode), cOldSetData.WaveModel.ToString()));

            // Close raises Window_Closing while isConfirm is still false, so the same restore
            // sequence runs there once more.
            this.Close();
        }

        /// <summary>
        /// 显示界面布局修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurveDisPlay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the display tab header shows panel 0.
            changeView(0);
        }

        /// <summary>
        /// 曲线参数界面布局修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurveParams_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the parameters tab header shows panel 1.
            changeView(1);
        }

        /// <summary>
        /// 界面关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //界面关闭时，如果没有确定，则显示上次设置
            if (!isConfirm)
            {
                // A wait cursor is shown while the restore callbacks redraw, and is cleared at the
                // end of the block.
                Mouse.OverrideCursor = Cursors.Wait;
                //如果曲线样式和上次设置的不同，则恢复上次设置的数据
                CDisplaySet cOldSetData = App.CSystemSetData.DisplaySetData;
                // Same restore as CancelBtnClick. It covers the title-bar close and any other
                // close without OK.
                if (rdIsWaveDisplay.IsChecked != cOldSetData.IsWaveDisplay)
                {
                    actionModifyCurve?.Invoke(cOldSetData.IsWaveDisplay);
                }
                if (cmbPileStyle.SelectedIndex != cOldSetData.PileStyle)
                {
                    actionModifyPileStyle?.Invoke(cOldSetData.PileStyle);
                }
                if (cmbCurvePosition.SelectedIndex != cOldSetData.CurvePosition)
                {
                    actionModifySinglePosition?.Invoke(cOldSetData.CurvePosition);
                }
                if (cmbCurveZoom.SelectedIndex != cOldSetData.CurveZoomNum)
                {
                    actionZoomSingleWave?.Invoke(cOldSetData.CurveZoomNum);
                }
                if (txtShowNum.Text != cOldSetData.ShowNum.ToString())
                {
                    actionModifyCurveShowNum?.Invoke(cOldSetData.ShowNum);
                }
                if (txtSpectrumNum.Text != cOldSetData.SpectrumNum.ToString())
                {
                    actionModifySpectrumNum?.Invoke(cOldSetData.SpectrumNum);
                }
                if (color_Time.SelectedColor != ShareElement.StringToColor(cOldSetData.ColorCurveTime))
                {
                    actionModifyColor?.Invoke(0, cOldSetData.ColorCurveTime);
                }
                if (color_Speed.SelectedColor != ShareElement.StringToColor(cOldSetData.ColorCurveSpeed))
                {
                    actionModifyColor?.Invoke(1, cOldSetData.ColorCurveSpeed);
                }

                // Sent whether or not the flags changed, as in CancelBtnClick.
                actionModifyDisplay?.Invoke(cOldSetData.IsDisplayCurrentWave, cOldSetData.IsDisplayCurveT, cOldSetData.IsDisplayCurveA, cOldSetData.IsWaveReverse);

                if (m_isPositionChanged)
                    actionModifyPosition?.Invoke(getAddHeight(cOldSetData.Position, cOldSetData.PileStyle == 0 ? true : false), false);

                actionModifySegCurve?.Invoke(
                    cOldSetData.NumberZoom,
                    cOldSetData.ZoneZoom,
                        cOldSetData.PValue,
                        cOldSetData.GrayMax,
                        cOldSetData.GrayMin,
                        (SegCurveMode)Enum.Parse(typeof(SegCurveMode), cOldSetData.WaveModel.ToString()));
                Mouse.OverrideCursor = null;
            }
        }




        /// <summary>
        /// 修改RadioButton等没有粘贴的数据，在这更新源  
        /// </summary>
        private void updateValue()
        {
            // These pushes copy the current control values into the bound CDisplaySet. Each
            // control must have a binding on the named property, since GetBindingExpression
            // returns null otherwise and UpdateSource then throws.
            rdIsWaveDisplay.GetBindingExpression(RadioButton.IsCheckedProperty).UpdateSource();
            cmbPileStyle.GetBindingExpression(ComboBox.SelectedIndexProperty).UpdateSource();
            cmbCurvePosition.GetBindingExpression(ComboBox.SelectedIndexProperty).UpdateSource();
            cmbCurveZoom.GetBindingExpression(ComboBox.SelectedIndexProperty).UpdateSource();
            txtShowNum.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            txtSpectrumNum.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            color_Time.GetBindingExpression(Xceed.Wpf.Toolkit.ColorPicker.SelectedColorProperty).UpdateSource();
            color_Speed.GetBindingExpression(Xceed.Wpf.Toolkit.ColorPicker.SelectedColorProperty).UpdateSource();
            chkIsWaveReverse.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateSource();
            chkIsDisplayCurrentWave.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateSource();
            chkIsDisplayCurveT.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateSource();
            chkIsDisplayCurveA.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateSource();
            cmbWaveModel.GetBindingExpression(ComboBox.SelectedIndexProperty).UpdateSource();
            txtGrayMin.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            txtGrayMax.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            txtNumberZoom.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            txtZoneZoom.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            txtPValue.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            // Position has no binding. It is taken from the first checked radio in this order, and
            // stays unchanged if none is checked.
            if (rdFASHE.IsChecked.Value)
            {
                App.CSystemSetData.DisplaySetData.Position = 0;
            }
            else if (rdJIESHOU1.IsChecked.Value)
            {
                App.CSystemSetData.DisplaySetData.Position = 1;
            }
            else if (rdJIESHOU2.IsChecked.Value)
            {
                App.CSystemSetData.DisplaySetData.Position = 2;
            }
            else if (rdZHONGXIN.IsChecked.Value)
            {
                App.CSystemSetData.DisplaySetData.Position = 3;
            }
        }

        /// <summary>
        /// 布局改变
        /// </summary>
        /// <param name="nViewIndex"></param>
        private void changeView(int nViewIndex)
        {
            // New brushes are created on every call.
            SolidColorBrush blueBgBrush = new SolidColorBrush(Color.FromRgb(203, 230, 255));
            SolidColorBrush blueLabelBrush = new SolidColorBrush(Color.FromRgb(39, 151, 255));
            SolidColorBrush graybgBrush = new SolidColorBrush(Color.FromRgb(249, 249, 249));
            SolidColorBrush blackLabelBrush = new SolidColorBrush(System.Windows.Media.Colors.Black);
            // Both panels and both headers are first reset to hidden and grey/black. Index 0 or 1
            // then highlights exactly one tab; any other value leaves both panels hidden.
            this.borderCurveDisPlay.Visibility = Visibility.Collapsed;
            this.borderCurveParams.Visibility = Visibility.Collapsed;
            b_CurveDisPlay.Background = graybgBrush;
            lb_CurveDisPlay.Foreground = blackLabelBrush;
            b_CurveParams.Background = graybgBrush;
            lb_CurveParams.Foreground = blackLabelBrush;
            switch (nViewIndex)
            {
                case 0:
                    borderCurveDisPlay.Visibility = Visibility.Visible;
                    b_CurveDisPlay.Background = blueBgBrush;
                    lb_CurveDisPlay.Foreground = blueLabelBrush;
                    break;
                case 1:
                    borderCurveParams.Visibility = Visibility.Visible;
                    b_CurveParams.Background = blueBgBrush;
                    lb_CurveParams.Foreground = blueLabelBrush;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 静态资源调用
        /// </summary>
        /// <param name="nSelectIndex"></param>
        /// <param name="isSendTop"></param>
        public static float getAddHeight(int nSelectIndex, bool isSendTop)
        {
            // Offsets per index are 0 → 0, 1 → 0.3, 2 → 0.5, 3 → 0.4, each negated when isSendTop
            // is false. Index 0 and unknown indices give 0 in both orientations. modifyPosition
            // and the restore paths call this with a radio index or the saved Position.
            switch (nSelectIndex)
            {
                case 0:
                    return 0.0f;
                case 1:
                    if (isSendTop)
                        return 0.3f;
                    else
                        return -0.3f;
                case 2:
                    if (isSendTop)
                        return 0.5f;
                    else
                        return -0.5f;
                case 3:
                    if (isSendTop)
                        return 0.4f;
                    else
                        return -0.4f;
                default:
                    return 0.0f;
            }
        }

        /// <summary>
        /// 根据频谱精度数，计算频谱点数
        /// </summary>
        /// <param name="nValue"></param>
        /// <returns></returns>
        private int getSpectrumNum(int nValue)
        {
            // The default 1 is returned for values below 2 and above 32, where no interval
            // matches.
            int nReturn = 1;
            // 2 is handled on its own because the loop's first interval starts just above 2.
            if (nValue == 2)
            {
                nReturn = 2;
                return nReturn;
            }
            for (int i = 1; i < 5; i++)
            {
                // The loop covers the intervals (2,4], (4,8], (8,16] and (16,32], and snaps a
                // value to one end of its interval. For example, 5 lies in (4,8]: if the previous
                // slider value was 6 the result is 4, and if it was 4 or 5 the result is 8.
                if (nValue > Math.Pow(2, i) && nValue <= Math.Pow(2, i + 1))
                {
                    if (nValue < m_nOldScroValue)
                    {
                        nReturn = (int)Math.Pow(2, i);
                    }
                    else
                    {
                        nReturn = (int)Math.Pow(2, i + 1);
                    }
                    break;
                }
            }

            // The result is always a power of two from 1 to 32.
            return nReturn;
        }
    }
}
