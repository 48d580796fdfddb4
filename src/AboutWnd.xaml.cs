/*
 * Fills the about dialog with the program name from the application resources and the given
 * version, closes it on the button, and opens a web page from the link.
 */
using System.Diagnostics;
using System.Windows;

namespace TELLEVIK
{
    /// <summary>
    /// AboutWnd.xaml 的交互逻辑
    /// </summary>
    public partial class AboutWnd : Window
    {
        public AboutWnd(string _version)
        {
            InitializeComponent();

            Init(_version);
        }

        private void Init(string _version)
        {
            //程序名称绑定全局资源
            var name = FindResource("TELLEVIK") as string;
            ProgramName.Text = name;

            //版本号
            ProgramVersion.Text = "Ver： " + _version;
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            //关闭
            this.Close();
        }

        /// <summary>
        /// Shell execution lets the system open the address in the default browser.
        /// </summary>
        private void BlogHl_Click(object sender, RoutedEventArgs e)
        {
            //跳转进入作者博客网站
            Process.Start(new ProcessStartInfo(@"http://www.vendor.example/") { UseShellExecute = true });
        }
    }
}
