/*
 * Yes/no prompt. The caller sets the title, message and width, shows it with ShowDialog and then
 * reads DialogResult, which confirm sets to true and cancel sets to false.
 */
using TELLEVIK.Models.FileFormat;
using TELLEVIK.Tools;
using System.Windows;
using System.Windows.Controls;

namespace TELLEVIK.Views.MyDialog
{
    /// <summary>
    /// DoubleChoiceWnd.xaml 的交互逻辑
    /// </summary>
    public partial class DoubleChoiceWnd : Window
    {
        public DoubleChoiceWnd(string title,string strContent, double dWidth)
        {
            InitializeComponent();
            Title = title;
            labelContent.Content = strContent;
            this.Width = dWidth;
        }

        private void confirm(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }

        private void cancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }
    }
}
