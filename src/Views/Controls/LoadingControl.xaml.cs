/*
 * A loading indicator whose Text property, empty by default, is shown through the Content of the
 * message element defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace TELLEVIK.Views.Controls
{
    /// <summary>
    /// LoadingControl.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingControl : UserControl
    {
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(LoadingControl), new PropertyMetadata(string.Empty, delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
            {
                // The change callback does not capture an instance, so the control is taken from
                // sender and the cast skips any other owner.
                LoadingControl ctrl = sender as LoadingControl;
                if (ctrl != null)
                {
                    ctrl.message.Content = e.NewValue;
                }
            }));

        public LoadingControl()
        {
            InitializeComponent();
        }
    }
}
