/*
 * Dialog that edits one of two integer time-correction values, one per channel, through a single
 * text box. The radio buttons choose which stored value the box shows and which one OK overwrites.
 * OK then reports both values through ActionCorrectTime, and Cancel closes without reporting.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TELLEVIK.Tools;

namespace TELLEVIK.Views.MyDialog.ProcessWave
{
    /// <summary>
    /// TimeCorrectWnd.xaml 的交互逻辑
    /// </summary>
    public partial class TimeCorrectWnd : Window
    {
        #region 字段

        private int _nCorrectValueS0;//通道1校正值
        private int _nCorrectValueS1;//通道2校正值
        #endregion

        #region 事件

        public Action<int, int> ActionCorrectTime;//时间校正事件

        #endregion

        public TimeCorrectWnd(int CorrectValueS0,int CorrectValueS1)
        {
            InitializeComponent();
            _nCorrectValueS0 = CorrectValueS0;
            _nCorrectValueS1 = CorrectValueS1;
            // The box starts on the channel-1 value.
            txtCorrectValue.Text = _nCorrectValueS0.ToString();
        }

        /// <summary>
        /// Ok按钮单击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkBtnClick(object sender, RoutedEventArgs e)
        {
            if(!ShareElement.IsNumber(txtCorrectValue.Text,false,true))
            {
                MessageBox.Show("请输入有效数字");
                return;
            }


            if (rdChannel1.IsChecked.Value)
            {
                // The cast truncates toward zero, e.g. "12.7" becomes 12 and "-3.9" becomes -3.
                _nCorrectValueS0 = (int)float.Parse(txtCorrectValue.Text);
            }
            else
            {
                _nCorrectValueS1 = (int)float.Parse(txtCorrectValue.Text);
            }
            // The channel not being edited passes its value unchanged.
            ActionCorrectTime?.Invoke(_nCorrectValueS0, _nCorrectValueS1);
            this.Close();
        }

        /// <summary>
        /// Cancel按钮单击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelBtnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ChooseChannel(object sender, RoutedEventArgs e)
        {
            // Switching channel replaces the box text with the stored value, so unconfirmed typing
            // is dropped.
            if(rdChannel1.IsChecked.Value)
            {
                txtCorrectValue.Text = _nCorrectValueS0.ToString();
            }
            else
            {
                txtCorrectValue.Text = _nCorrectValueS1.ToString();
            }
        }
    }
}
