/*
 * Lets the user edit page and content print settings held in one CPrintSet, then either save them
 * to the application's configuration or print a report straight away. The constructor binds both
 * settings panels to the same object, and two clickable headers switch which panel is shown.
 * Saving first pushes every control's value into that bound object through updateValue, then
 * stores it on App.CSystemSetData and writes the configuration file. Printing builds a fresh
 * CPrintSet from the controls' current values instead, so it does not touch the saved settings.
 * The top and bottom margin fields cap the header and footer heights as they change.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Xps.Packaging;
using TELLEVIK.Models;
using TELLEVIK.Models.Setting;
using TELLEVIK.Tools.OutPut;

namespace TELLEVIK.Views.MyDialog
{
    /// <summary>
    /// PrintSetWnd.xaml 的交互逻辑
    /// </summary>
    public partial class PrintSetWnd : Window
    {
        /// <summary>
        /// PrintSetWnd构造函数
        /// </summary>
        /// <param name="cPrintSet">打印参数</param>
        public PrintSetWnd(CPrintSet cPrintSet)
        {
            InitializeComponent();
            Init(cPrintSet);
        }
        /// <summary>
        /// 初始化数据源
        /// </summary>
        /// <param name="cPrintSet">打印参数</param>
        private void Init(CPrintSet cPrintSet)
        {
            // Both panels share one instance, so OkBtnClick can read the whole edited set back
            // from borderPageSet alone.
            borderPageSet.DataContext = cPrintSet;
            borderContentSet.DataContext = cPrintSet;
        }

        /// <summary>
        /// Saves the edited settings to the application and its configuration file, then closes the
        /// dialog.
        /// </summary>
        private void OkBtnClick(object sender, RoutedEventArgs e)
        {
            // Must run before the DataContext is read back below, so the stored object carries the
            // values now shown in the controls.
            updateValue();
            //更新app中打印参数的数值
            App.CSystemSetData.PrintSetData = (CPrintSet)borderPageSet.DataContext;
            //保存到配置文件
            App.CSystemSetData.writeConfigFile(App.CSystemSetData);
            Close();
        }

        /// <summary>
        /// Closes without calling updateValue or writing the configuration file.
        /// </summary>
        private void CancelBtnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The ValueChanged handlers only move the caps when a margin changes, so the caps are
            // set here from the loaded margins. For example, a stored top margin of 15 lets the
            // header height go up to 15.
            integerHeaderHeight.Maximum = XCTK_UP.Value;
            integerFooterHeight.Maximum = XCTK_Down.Value;
            // The dialog opens on the content panel.
            changeView(0);
        }

        /// <summary>
        /// The page tab maps to index 1, which shows borderPageSet.
        /// </summary>
        private void PrintPageSet_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            changeView(1);
        }

        private void PrintContentSet_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            changeView(0);
        }

        /// <summary>
        /// 切换视图
        /// </summary>
        /// <param name="nViewIndex">视图索引</param>
        private void changeView(int nViewIndex)
        {
            // The light blue background and blue text mark the chosen tab, and the near-white
            // background and black text mark the other. New brushes are made on each call.
            var brushSelected = new SolidColorBrush(Color.FromRgb(203, 230, 255));
            var brushSelected1 = new SolidColorBrush(Color.FromRgb(39, 151, 255));
            var brushNotSelected = new SolidColorBrush(Color.FromRgb(249, 249, 249));
            var brushNotSelected1 = new SolidColorBrush(Colors.Black);
            //隐藏所有控件
            borderPageSet.Visibility = Visibility.Collapsed;
            borderContentSet.Visibility = Visibility.Collapsed;
            //恢复成未选中状态
            b_PrintPageSet.Background = brushNotSelected;
            lb_PrintPageSet.Foreground = brushNotSelected1;
            b_PrintContentSet.Background = brushNotSelected;
            lb_PrintContentSet.Foreground = brushNotSelected1;
            //依次切换
            switch (nViewIndex)
            {
                // Only 0 and 1 are handled. Any other index leaves both panels hidden and both
                // tabs unselected.
                case 0:
                    borderContentSet.Visibility = Visibility.Visible;
                    b_PrintContentSet.Background = brushSelected;
                    lb_PrintContentSet.Foreground = brushSelected1;
                    break;
                case 1:
                    borderPageSet.Visibility = Visibility.Visible;
                    b_PrintPageSet.Background = brushSelected;
                    lb_PrintPageSet.Foreground = brushSelected1;
                    break;
            }
        }

        /// <summary>
        /// XAML界面选择的内容不能直接在代码里面获取，需要更新之后才能获取到
        /// </summary>
        private void updateValue()
        {
            // Calls UpdateSource on each bound control so its current value is written into the
            // shared CPrintSet. A control left out of this list is not pushed here. These four are
            // the page margins.
            XCTK_UP.GetBindingExpression(Xceed.Wpf.Toolkit.IntegerUpDown.ValueProperty).UpdateSource();
            XCTK_Down.GetBindingExpression(Xceed.Wpf.Toolkit.IntegerUpDown.ValueProperty).UpdateSource();
            XCTK_Left.GetBindingExpression(Xceed.Wpf.Toolkit.IntegerUpDown.ValueProperty).UpdateSource();
            XCTK_Right.GetBindingExpression(Xceed.Wpf.Toolkit.IntegerUpDown.ValueProperty).UpdateSource();

            // Header group: print flag, text, font index, height and position.
            DYYMEI.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateSource();
            BiaoTiTB.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            comboHeaderFont.GetBindingExpression(ComboBox.SelectedIndexProperty).UpdateSource();
            integerHeaderHeight.GetBindingExpression(Xceed.Wpf.Toolkit.IntegerUpDown.ValueProperty).UpdateSource();
            BiaoTiLocation.GetBindingExpression(ComboBox.SelectedIndexProperty).UpdateSource();

            // Footer group, in the same order as the header group.
            DYYJIAO.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateSource();
            BiaoTiTB_1.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            CBfootFamily2.GetBindingExpression(ComboBox.SelectedIndexProperty).UpdateSource();
            integerFooterHeight.GetBindingExpression(Xceed.Wpf.Toolkit.IntegerUpDown.ValueProperty).UpdateSource();
            BiaoTiLocation_1.GetBindingExpression(ComboBox.SelectedIndexProperty).UpdateSource();

            // Page number group: print flag, format index, position index and start number.
            DYYM.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateSource();
            YMYSCB.GetBindingExpression(ComboBox.SelectedIndexProperty).UpdateSource();
            YMWZCB.GetBindingExpression(ComboBox.SelectedIndexProperty).UpdateSource();
            XCTK_QSYM.GetBindingExpression(Xceed.Wpf.Toolkit.IntegerUpDown.ValueProperty).UpdateSource();

            // Content group: three print flags, then the indices of the cmbZX, cmbBT and cmbYQXH
            // combo boxes.
            chkQXT.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateSource();
            chkJGB.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateSource();
            chkBLT.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateSource();
            cmbZX.GetBindingExpression(ComboBox.SelectedIndexProperty).UpdateSource();
            cmbBT.GetBindingExpression(ComboBox.SelectedIndexProperty).UpdateSource();
            cmbYQXH.GetBindingExpression(ComboBox.SelectedIndexProperty).UpdateSource();

            // Outer and inner border values, which are bound as text.
            txtWBK.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            txtNBK.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }

        private void XCTK_UP_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The header height may not exceed the top margin; e.g. a top margin of 20 caps the
            // header height at 20. A cleared margin leaves the cap as it was.
            if (e.NewValue == null)
                return;
            // NewValue arrives boxed as object and is unboxed to int.
            int max = (int)e.NewValue;
            integerHeaderHeight.Maximum = max;
        }

        private void XCTK_Down_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The bottom margin caps the footer height in the same way, and a cleared field leaves
            // the cap unchanged.
            if (e.NewValue == null)
                return;
            int max = (int)e.NewValue;
            integerFooterHeight.Maximum = max;
        }

        /// <summary>
        /// 打印机设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintMachineSet(object sender, RoutedEventArgs e)
        {
            // Every number the report takes must be filled in, the borders as whole numbers.
            if (!XCTK_Down.Value.HasValue || !XCTK_UP.Value.HasValue || !XCTK_Left.Value.HasValue || !XCTK_Right.Value.HasValue
                || !integerHeaderHeight.Value.HasValue || !integerFooterHeight.Value.HasValue || !XCTK_QSYM.Value.HasValue
                || !ShareElement.IsNumber(txtWBK.Text, false, false) || !ShareElement.IsNumber(txtNBK.Text, false, false))
            {
                // Shown when any numeric field is empty or a border text fails the
                // ShareElement.IsNumber check. Nothing is printed in that case.
                MessageBox.Show("请输入有效数字");
                return;
            }
            System.Windows.Controls.PrintDialog pdlg = new System.Windows.Controls.PrintDialog();
            // ShowDialog returns a nullable bool, so comparing it with true treats both false and
            // null as a cancel.
            if (true == pdlg.ShowDialog())
            {
                // Built from the control values, not from the bound DataContext, so the report
                // uses what is on screen even if OK was never pressed, and App.CSystemSetData
                // stays as it was. The two borders are parsed from text that passed the IsNumber
                // check above.
                CPrintSet cPrintSet = new CPrintSet
                {
                    BottomMargin = XCTK_Down.Value.Value,
                    TopMargin = XCTK_UP.Value.Value,
                    LeftMargin = XCTK_Left.Value.Value,
                    RightMargin = XCTK_Right.Value.Value,
                    HeaderIsPrint = DYYMEI.IsChecked.Value,
                    HeaderContent = BiaoTiTB.Text,
                    HeaderFont = comboHeaderFont.SelectedIndex,
                    HeaderHeight = integerHeaderHeight.Value.Value,
                    HeaderPosition = BiaoTiLocation.SelectedIndex,
                    FooterIsPrint = DYYJIAO.IsChecked.Value,
                    FooterContent = BiaoTiTB_1.Text,
                    FooterFont = CBfootFamily2.SelectedIndex,
                    FooterHeight = integerFooterHeight.Value.Value,
                    FooterPosition = BiaoTiLocation_1.SelectedIndex,
                    NumberIsPrint = DYYM.IsChecked.Value,
                    NumberFormat = YMYSCB.SelectedIndex,
                    NumberPosition = YMWZCB.SelectedIndex,
                    NumberStart = XCTK_QSYM.Value.Value,
                    IsPrintVHCurve = chkQXT.IsChecked.Value,
                    IsPrintAnalysisTable = chkJGB.IsChecked.Value,
                    IsPrintSegCurve = chkBLT.IsChecked.Value,
                    PileStyle = cmbZX.SelectedIndex,
                    InstrumentType = cmbYQXH.SelectedIndex,
                    TableHeaderStyle = cmbBT.SelectedIndex,
                    OuterBorder = int.Parse(txtWBK.Text),
                    InnerBorder = int.Parse(txtNBK.Text)
                };
                // The report is written to temp.xps in the current directory and printed from there.
                WordHelper.printReport(pdlg, cPrintSet);
            }
        }
    }
}
