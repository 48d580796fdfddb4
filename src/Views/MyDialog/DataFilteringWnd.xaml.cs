/*
 * Lets the user edit a ProcessCurve's low-pass and high-pass filter settings and preview them
 * live. Each valid edit to a frequency box, and each chooseFilter event, sends the current values
 * through ActionDataFilter for the channel picked by rdChannel0. What happens on close decides
 * what is kept. After OK, the edited values are pushed into the bound object, stored, saved and
 * applied to both channels. Any other close reapplies the stored settings to both channels.
 */
using TELLEVIK.Models.Setting;
using TELLEVIK.Tools;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TELLEVIK.Views.MyDialog
{
    /// <summary>
    /// DataFilteringWnd.xaml 的交互逻辑
    /// </summary>
    public partial class DataFilteringWnd : Window
    {
        /// <summary>
        /// Called with the channel index (0 or 1), low-pass on, low-pass value, high-pass on,
        /// high-pass value, and a last flag that every call here passes as false.
        /// </summary>
        public Action<int, bool, float, bool, float, bool> ActionDataFilter;

        /// <summary>
        /// Set only by OkBtnClick and CancelBtnClick. A close by any other means leaves it false,
        /// so Window_Closed treats that close as a cancel.
        /// </summary>
        private bool isConfirm;  //是否点击确认键

        public DataFilteringWnd(ProcessCurve processCurveData)
        {
            InitializeComponent();

            // The controls bind to this object, and Window_Closed later stores it as the saved
            // setting.
            this.DataContext = processCurveData;
        }

        #region 按钮响应

        //操作响应
        private void OkBtnClick(object sender, RoutedEventArgs e)
        {  
            // Invalid text keeps the window open, so a confirmed close always has numbers for
            // Window_Closed to parse.
            if (!isInputValid())
            {
                MessageBox.Show("请输入有效数字！");
                return;
            }
            isConfirm = true;
            this.Close();
        }

        //更新到绑定的ProcessCurve类
        private void updateValue()
        {
            // Pushes the current control values into the bound ProcessCurve before it is stored.
            chkHigh.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateSource();
            chkLow.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateSource();
            txtHF.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            txtLF.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }
            


        //取消操作响应
        private void CancelBtnClick(object sender, RoutedEventArgs e)
        {
            isConfirm = false;
            this.Close();
        }

        //高频变化响应
        private void TxtHF_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Both boxes are checked first so that both float.Parse calls below get numeric text.
            // A half-typed value just skips the preview.
            if (!isInputValid())
            {
                return;
            }
            float hf = float.Parse((sender as TextBox).Text);
            // The high-pass value must lie in 0.01–20. For example, 25 shows the message and sends
            // nothing.
            if (MyMath.LessThan(hf, 0.01f) || MyMath.GreaterThan(hf, 20f))
            {
                MessageBox.Show("高通范围为0.01-20kHz");
                return;
            }         
            ActionDataFilter?.Invoke(rdChannel0.IsChecked.Value ? 0:1, (bool)chkLow.IsChecked, float.Parse(txtLF.Text), 
                (bool)chkHigh.IsChecked, float.Parse(txtHF.Text), false);           
        }

        private void TxtLF_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!isInputValid())
            {
                return;
            }
            float lowFrequency = float.Parse((sender as TextBox).Text);
            // The low-pass value must lie in 2–500 and must not be below the high-pass value. With
            // a high-pass of 5, a low-pass of 3 is rejected, while 5 or more is sent.
            if (MyMath.LessThan(lowFrequency,2) || MyMath.GreaterThan(lowFrequency, 500))
            {
                MessageBox.Show("低通范围为2-500kHz");
                return;
            }
            else if (MyMath.LessThan(lowFrequency, float.Parse(txtHF.Text)))
            {
                MessageBox.Show("低通值必须大于高通值");
                return;
            }

            ActionDataFilter?.Invoke(rdChannel0.IsChecked.Value ? 0 : 1, (bool)chkLow.IsChecked, float.Parse(txtLF.Text),
                (bool)chkHigh.IsChecked, float.Parse(txtHF.Text), false);
        }

        private bool isInputValid()
        {
            // The low box is checked with isContainZero false and the high box with true, so the
            // two boxes follow different ShareElement rules.
            if (!ShareElement.IsNumber(txtLF.Text, isFloat: true, isContainZero: false)
                 || !ShareElement.IsNumber(txtHF.Text, isFloat: true, isContainZero: true))
            {
                return false;
            }
            return true;
        }

        private void chooseFilter(object sender, RoutedEventArgs e)
        {
            if (!isInputValid())
            {
                return;
            }
            // Resends the current settings for the selected channel without any range check.
            ActionDataFilter?.Invoke(rdChannel0.IsChecked.Value ? 0 : 1, (bool)chkLow.IsChecked, float.Parse(txtLF.Text),
                (bool)chkHigh.IsChecked, float.Parse(txtHF.Text), false);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (isConfirm)
            {
                updateValue();
                // The bound object becomes the stored setting and is written to the config file
                // before it is applied to both channels, as cancel applies the stored one.
                App.CSystemSetData.DisplaySetData.ProcessCurveData = (ProcessCurve) this.DataContext;
                App.CSystemSetData.writeConfigFile(App.CSystemSetData);
                ActionDataFilter?.Invoke(0, (bool)chkLow.IsChecked, float.Parse(txtLF.Text),
                (bool)chkHigh.IsChecked, float.Parse(txtHF.Text), false);
                ActionDataFilter?.Invoke(1, (bool)chkLow.IsChecked, float.Parse(txtLF.Text),
                (bool)chkHigh.IsChecked, float.Parse(txtHF.Text), false);
            }
            else
            {
                // Undoes every preview sent while the window was open by restoring the stored
                // settings on both channels.
                ProcessCurve cfg = App.CSystemSetData.DisplaySetData.ProcessCurveData;
                ActionDataFilter?.Invoke(0, cfg.IsUseLowFiltering, cfg.LowFilterValue, cfg.IsUseHighFiltering, cfg.HighFilterValue, false);
                ActionDataFilter?.Invoke(1, cfg.IsUseLowFiltering, cfg.LowFilterValue, cfg.IsUseHighFiltering, cfg.HighFilterValue, false);
            }
            
        }
        #endregion
    }
}
