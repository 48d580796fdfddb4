/*
 * Holds the status bar's prompt text, its progress value and whether the progress bar is visible;
 * it raises no change notifications.
 */
namespace TELLEVIK
{
    using TELLEVIK.Tools;
    using System.Windows;

    public class StatusBarInfo
    {
        public string PromptLabel { get; set; }//文字
        public double ValueProgress { get; set; }//进度
        public Visibility VisibleProgress { get; set; }//进度条是否显示

        /// <summary>
        /// 构造函数
        /// </summary>
        public StatusBarInfo()
        {
        }
    }
}
