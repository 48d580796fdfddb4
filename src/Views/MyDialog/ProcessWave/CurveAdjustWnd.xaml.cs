/*
 * Dialog for choosing the start and end of the speed-depth curve and whether it is shown, with the
 * ProcessCurve passed in as its data context. Each valid range edit, checkbox toggle or scroll
 * step is previewed at once through ActionDisplaySpeedDepthCurve, before anything is saved. After
 * OK, closing pushes the bound values into their sources, stores the data context in the app
 * settings, writes the config file and updates the criterion. Any other close sends the saved
 * settings back through the same callback to undo the preview.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TELLEVIK.Models.Setting;
using TELLEVIK.Tools;

namespace TELLEVIK.Views.MyDialog.ProcessWave
{
    /// <summary>
    /// CurveAdjustWnd.xaml 的交互逻辑
    /// </summary>
    public partial class CurveAdjustWnd : Window
    {
        #region 字段

        /// <summary>
        /// Set only by OK, and read by Window_Closed to choose between committing and restoring, so
        /// closing by any other route counts as cancel.
        /// </summary>
        private bool isConfirm = false;
        private float step = 1.0f;//滚动条步长
        #endregion

        #region 事件

        public Action<bool,float, float, bool> ActionDisplaySpeedDepthCurve; //是否显示速度深度曲线事件

        #endregion
        public CurveAdjustWnd(ProcessCurve processCurve)
        {
            InitializeComponent();
            this.DataContext = processCurve;
            // The step is fixed from the saved range when the dialog opens, e.g. start 2 and end 8
            // give 0.6. Later edits of the start leave it unchanged, and an equal start and end
            // give 0, so scrolling then sets the end equal to the start.
            step = (processCurve.SpeedDepthCurveEnd - processCurve.SpeedDepthCurveStart)/10.0f;
        }

        /// <summary>
        /// Ok按钮单击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkBtnClick(object sender, RoutedEventArgs e)
        {
            //检测输入是否合理
            if(string.IsNullOrEmpty(txtSpeedStart.Text) 
                || string.IsNullOrEmpty(txtSpeedEnd.Text)
                || txtSpeedStart.Text.EndsWith(".")
                || txtSpeedEnd.Text.EndsWith("."))
            {
                // A trailing dot, as in "3.", counts as unfinished input and is refused like an
                // empty box.
                MessageBox.Show("请输入有效数字");
                return;
            }
            if(!ShareElement.IsNumber(txtSpeedStart.Text,false,true)
                ||!ShareElement.IsNumber(txtSpeedEnd.Text,false,true))
            {
                MessageBox.Show("请输入有效数字");
                return;
            }
            // An inverted range is refused, as the previews refuse it.
            if (MyMath.GreaterThan(float.Parse(txtSpeedStart.Text), float.Parse(txtSpeedEnd.Text)))
            {
                MessageBox.Show("起始值不能大于终止值");
                return;
            }

            // The flag must be set before Close, because Window_Closed runs during Close and reads
            // it.
            isConfirm = true;
            this.Close();
        }

        /// <summary>
        /// Cancek按钮单击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelBtnClick(object sender, RoutedEventArgs e)
        {
            isConfirm = false;
            this.Close();
        }

        /// <summary>
        /// 显示速度深度曲线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDisplayCurve(object sender, RoutedEventArgs e)
        {
            // A toggle previews with the last argument false, while text edits and the cancel
            // restore pass true; empty or non-numeric text makes the toggle do nothing.
            CheckBox chk= sender as CheckBox;
            if(!chk.IsChecked.HasValue ||string.IsNullOrEmpty(txtSpeedStart.Text) || string.IsNullOrEmpty(txtSpeedEnd.Text)
                || !ShareElement.IsNumber(txtSpeedStart.Text, false, true) || !ShareElement.IsNumber(txtSpeedEnd.Text, false, true))
            {
                return;
            }


            bool isDisplay = chk.IsChecked.Value;
            ActionDisplaySpeedDepthCurve?.Invoke(isDisplay, float.Parse(txtSpeedStart.Text), float.Parse(txtSpeedEnd.Text),false);
        }

        /// <summary>
        /// 起始值和终止值TextChanged事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnModifyStartOrEnd(object sender, TextChangedEventArgs e)
        {
            // This runs on every keystroke in either box, so empty or half-typed input is skipped
            // without a message. Only text that fails the number check is reported, and an
            // inverted range is skipped silently until it becomes valid.
            if (string.IsNullOrEmpty(txtSpeedStart.Text)
                || string.IsNullOrEmpty(txtSpeedEnd.Text)
                || txtSpeedStart.Text.EndsWith(".")
                || txtSpeedEnd.Text.EndsWith("."))
            {
                return;
            }
            if (!ShareElement.IsNumber(txtSpeedStart.Text, false, true)
                || !ShareElement.IsNumber(txtSpeedEnd.Text, false, true))
            {
                MessageBox.Show("请输入有效数字");
                return;
            }
            if (MyMath.GreaterThan(float.Parse(txtSpeedStart.Text), float.Parse(txtSpeedEnd.Text)))
            {
                return;
            }
            ActionDisplaySpeedDepthCurve?.Invoke(chkIsDisPlayCurve.IsChecked.Value, float.Parse(txtSpeedStart.Text), float.Parse(txtSpeedEnd.Text),true);
        }

        /// <summary>
        /// 更新数据源
        /// </summary>
        private void updateValue()
        {

            // Pushes the three controls' current values to their binding sources; only the OK path
            // calls this.
            chkIsDisPlayCurve.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateSource();
            txtSpeedStart.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            txtSpeedEnd.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }

        /// <summary>
        /// 调整值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            ScrollBar sb = sender as ScrollBar;
            if (sb == null)
                return;

            // The end is the start plus sb.Value steps, so the scrollbar's default of 10 gives
            // back the saved end, e.g. 2 + 10 × 0.6 = 8.
            float fStart;
            if (!float.TryParse(txtSpeedStart.Text, out fStart))
                return;
            // Setting the end text raises OnModifyStartOrEnd, which previews the new range.
            txtSpeedEnd.Text = (fStart + sb.Value * step).ToString("F3");
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            if(isConfirm)
            {
                // The sources are updated first, so the object stored and written below holds the
                // edited values.
                updateValue();
                App.CSystemSetData.DisplaySetData.ProcessCurveData = (ProcessCurve)this.DataContext;
                // After the config file is written, the criterion receives the end value before
                // the start value, along with the custom checkbox state.
                App.CSystemSetData.writeConfigFile(App.CSystemSetData);
                //write data to criterion
                App.CAppFile.CCklFileData.VSet.setData(float.Parse(txtSpeedEnd.Text), float.Parse(txtSpeedStart.Text), chkCustom.IsChecked.Value, App.CAppFile.CCklFileData.VSet.Criterion);

                return;
            }
            else
            {
                // The custom checkbox is cleared, and the saved start, end and display flag are
                // sent back, undoing any preview shown while the dialog was open.
                chkCustom.IsChecked = false;
                ActionDisplaySpeedDepthCurve?.Invoke(App.CSystemSetData.DisplaySetData.ProcessCurveData.IsDisplaySpeedDepthCurve,
                    App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveStart, 
                    App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveEnd,
                    true);
            }
        }
    }
}
