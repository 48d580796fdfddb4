/*
 * Runs the WPF application's startup and holds its global state. The constructor registers
 * code-page encodings, configures log4net from the program folder and routes unhandled UI-thread
 * exceptions to a handler. OnStartup stops if another process with the same name is running, takes
 * a .CHT or .CHA file named on the command line, picks the UI language and prunes old logs.
 * InitializeGlobal fills the static controllers. CSystemSetData must be set before OnStartup
 * reaches its language step. The Language setter switches localized strings by reordering merged
 * resource dictionaries.
 */
namespace TELLEVIK
{
    using TELLEVIK.Controller;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing.Drawing2D;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Runtime.Versioning;
    using System.Windows;
    using System.Windows.Resources;
    using System.Windows.Threading;

    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Public, mutable GDI+ quality settings shared through static fields. Any code that reads
        /// them sees the latest value.
        /// </summary>
        public static SmoothingMode MSMOOTHINGMODE = SmoothingMode.Default;
        public static InterpolationMode MINTERPOLATIONMODE = InterpolationMode.HighQualityBilinear;
        public static CompositingQuality MCOMPOSITINGQUALITY = CompositingQuality.HighQuality;
        public static int SECMAX = 10;//最大步数
        public static int MAXWAVE = 4096;//波浪形采样点数
        /// <summary>
        /// Built once, from the current directory at type initialization. A later change of
        /// directory does not move this path.
        /// </summary>
        public static string TEMPIMGPATH = Directory.GetCurrentDirectory() + "\\tmp.emf";//临时图片路径
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);
        /// <summary>
        /// Backing field for Language. It starts null, so the first assignment always counts as a
        /// change.
        /// </summary>
        private static string language;
        public static String DefaultOutputPath = "";
        /// <summary>
        /// 命令行给出的文件, 主窗口启动后打开
        /// </summary>
        public static string StartupFileName = string.Empty;
        /// <summary>
        /// Overwritten by SetRegistryKey, which builds the same form from its argument.
        /// </summary>
        private string _strAppRegistryKey = @"Software\ExampleVendor\" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;

        public App()
        {
            // The data files are GB2312 text, an encoding .NET provides only once registered.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            // LogHelper's loggers write only once log4net is configured.
            log4net.Config.XmlConfigurator.Configure(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.config")));
            // The handler sets Handled, so an exception on the UI thread shows a message instead
            // of ending the process.
            DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
        }
        protected override void OnStartup(StartupEventArgs e)
        {
            // The base call raises the Startup event, so any Startup handler runs before the
            // checks below.
            base.OnStartup(e);
            string filename = string.Empty;
            Process instance = Process.GetCurrentProcess();

            // Processes are matched by name only, so any running process with the same executable
            // name counts as an earlier instance.
            foreach (Process process in Process.GetProcessesByName(instance.ProcessName))
            {
                if (process.Id != instance.Id)
                {
                    MessageBox.Show("程序已启动!");
                    // Shutdown does not stop this method, so the return is what skips the file,
                    // language and log steps. Command 5 to ShowWindow is the Win32 SW_SHOW, which
                    // shows the other instance's main window.
                    Application.Current.Shutdown();
                    ShowWindow(process.MainWindowHandle, 5);
                    return;
                }
            }

            #region 获取文件名称
            if (e.Args.Length > 0)
            {
                // Each argument arrives as its own piece. The first one containing ".CHT" or ".CHA"
                // (case-sensitive) is taken.
                String[] sArray = e.Args;

                for (int i = 0; i < sArray.Length; i++)
                {
                    // For example, with the arguments "-x" and "D:\data\a.CHT" the second is
                    // taken. "a.cht" in lower case would not match.
                    if (sArray[i].Contains(".CHT") || sArray[i].Contains(".CHA"))
                    {
                        // Only leading whitespace is removed. Trailing spaces or quotes remain.
                        filename = sArray[i].TrimStart();
                        break;
                    }
                }

                // When no argument matches, StartupFileName is set to empty and no file is opened.
                StartupFileName = filename;
            }
            #endregion


            #region 切换国际化语言
            // Throws NullReferenceException if CSystemSetData has not been assigned yet.
            // InitializeGlobal is where it is created.
            if (!string.IsNullOrEmpty(CSystemSetData.SLanguage))
            {
                //切换语言
                Language = CSystemSetData.SLanguage;
            }
            else
            {
                // The getter returns the static field, which is null until first set, so this
                // falls back to "zh-CN".
                Language = string.IsNullOrEmpty(Language) ? "zh-CN" : Language;
            }
            #endregion

            #region 写入日志
            // Uses the current working directory, which may differ from the executable's folder.
            string path = Environment.CurrentDirectory + "\\Log";
            int LogSaveDay = 30;//日志保留天数
            if (LogSaveDay > 0)
            {
                // Passes the Log folder and the retention of 30 days to LogHelper.
                LogHelper.DeleteLogs(path, LogSaveDay);
            }
            LogHelper.WriteLog("系统初始化成功");
            #endregion 

        }
        /// <summary>
        /// 应用的当前语言
        /// </summary>
        public static string Language
        {
            get { return language; }
            set
            {
                // Assigning the same value does nothing. A new value is stored even if no matching
                // dictionary is found below.
                if (language != value)
                {
                    language = value;
                    var dict = new List<ResourceDictionary>();
                    foreach (ResourceDictionary md in Current.Resources.MergedDictionaries)
                    {
                        // Only dictionaries loaded from a Source are considered. The language
                        // dictionary must already be merged, because this setter never loads one.
                        if (md != null && md.Source != null)
                        {
                            dict.Add(md);
                        }
                    }

                    //获取当前语言文件
                    string requestedLanguage = string.Format(@"Views/Language/StringResource.{0}.xaml", Language);
                    // An exact, case-sensitive match on the Source string. For example, "en-US"
                    // needs a Source of exactly Views/Language/StringResource.en-US.xaml.
                    var resourceDictionary = dict.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedLanguage));
                    if (resourceDictionary == null)
                    {
                        //如果没有找到相应语言的资源，则加载默认中文资源
                        requestedLanguage = @"Views/Language/StringResource.zh-CN.xaml";
                        resourceDictionary = dict.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedLanguage));
                    }

                    //切换资源
                    if (resourceDictionary != null)
                    {
                        // Removing and re-adding moves the dictionary to the end. In WPF the last
                        // merged dictionary wins key lookups, so its strings override the others.
                        Current.Resources.MergedDictionaries.Remove(resourceDictionary);
                        Current.Resources.MergedDictionaries.Add(resourceDictionary);
                    }
                }
            }
        }

        /// <summary>
        /// 当前应用
        /// </summary>
        public static CAppFileController CAppFile { get; set; }

        /// <summary>
        /// 系统配置
        /// </summary>
        public static CSystemSetController CSystemSetData { get; set; }

        public static CProjectController CProjectData { get; set; }


        /// <summary>
        /// 应用程序注册表键
        /// </summary>
        public String AppRegistryKey
        {
            get { return _strAppRegistryKey; }
        }
        /// <summary>
        /// 获取当前应用程序的程序集名。
        /// </summary>
        public static String CurrentAssemblyName
        {
            // The name of the assembly that contains this code.
            get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Name; }
        }

        private void App_Startup(object sender, StartupEventArgs e)
        {
            SetRegistryKey(@"ExampleVendor");
            InitializeGlobal();  //全局初使化
        }
        /// <summary>
        /// 设置程序注册表键
        /// </summary>
        private void SetRegistryKey(String RegistryKey)
        {

            // For example, "ExampleVendor" with an assembly named A gives
            // Software\ExampleVendor\A.
            _strAppRegistryKey = @"Software\" + RegistryKey + @"\" + CurrentAssemblyName;
            CRegeditOpt.CreateAppRegistryKey(RegistryKey);
        }

        private void InitializeGlobal()
        {
            // Fills the static controllers. Reading the system configuration here is what gives
            // OnStartup a stored language.
            CAppFile = new CAppFileController();

            //读取系统配置文件
            CSystemSetData = new CSystemSetController();
            CSystemSetData.readConfig();

            //读取工程记录
            CProjectData = new CProjectController();
            CProjectData.readProjectRecord();
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show("Error encountered! Please contact support." + System.Environment.NewLine + e.Exception.Message);
            LogHelper.WriteLog("程序崩溃了", e.Exception);
            // Marking the exception handled keeps the application running after the message and
            // log entry.
            e.Handled = true;
        }

        private void App_Exit(object sender, ExitEventArgs e)
        {

        }
    }
}
