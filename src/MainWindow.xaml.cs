using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using TELLEVIK.Models;
using TELLEVIK.Models.FileFormat;

namespace TELLEVIK
{
    /// <summary>
    /// 主窗口: 菜单、工具栏、状态栏，剖面波形、测点表格、成果、打印预览视图及其信息栏
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 成果侧边栏标准下拉框的顺序
        /// </summary>
        private static readonly string[] STANDARDS = { "SL_264_2020", "SL_264_2001", "GB/T 50266-2013" };

        private List<CDataTableInfo> m_lstDataTableInfos = new List<CDataTableInfo>();
        private ViewType m_viewType = ViewType.SegView;
        private ViewType m_mainViewType = ViewType.SegView;
        private bool m_isSidebarVisible = true;
        private bool m_isAnalysisSidebarVisible = true;

        public MainWindow()
        {
            InitializeComponent();
            bindCommand(CustomCommands.OpenFileCommand, OpenFile_Executed);
            bindCommand(CustomCommands.OpenResultFileCommand, OpenResultFile_Executed);
            bindCommand(CustomCommands.OpenSingleWaveCommand, OpenSingleWave_Executed);
            bindCommand(CustomCommands.SaveFileCommand, SaveFile_Executed);
            bindCommand(CustomCommands.SaveResultFileCommand, SaveResultFile_Executed);
            bindCommand(CustomCommands.SaveAsCommand, SaveAs_Executed);
            bindCommand(CustomCommands.SaveSingleWaveCommand, SaveSingleWave_Executed);
            bindCommand(CustomCommands.ExitCommand, (s, e) => Close());
            bindCommand(CustomCommands.ChangeToMainViewCommand, (s, e) => showView(m_mainViewType));
            bindCommand(CustomCommands.ChangeToAnalysisViewCommand, ChangeToAnalysisView_Executed);
            bindCommand(CustomCommands.TableOrWaveCommand, TableOrWave_Executed);
            bindCommand(CustomCommands.ToolbarCommand, (s, e) => toggleVisibility(toolBarMain));
            bindCommand(CustomCommands.StatusBarCommand, (s, e) => toggleVisibility(statusBarMain));
            bindCommand(CustomCommands.SidebarCommand, (s, e) => { m_isSidebarVisible = !m_isSidebarVisible; showView(m_viewType); });
            bindCommand(CustomCommands.AnalysisSidebarCommand, (s, e) => { m_isAnalysisSidebarVisible = !m_isAnalysisSidebarVisible; showView(m_viewType); });

            tabelView.ActionChangeMessageControl = changeMessageControl;
            tabelView.ActionChangeTableIndex = (list, index, isRefresh, isRuler) => segView.refresh(index);
            segView.ActionChangeSelectedIndex = index =>
            {
                tabelView.changeSelectedIndex(index, false);
                tabelView.ScroToView(index);
            };
            segView.ActionChangeFirstSoundTime = index => tabelView.redrawCurve(segView.FocusSection);
            segView.ActionChangeHeadEnd = () => tabelView.init(segView.SelectedIndex, m_lstDataTableInfos);
            analysisView.ActionModefyMessageControl = analysisMessageControl.setParam;
            analysisView.ActionsetCalaulateWayEnable = analysisMessageControl.setStyleEnable;
            analysisMessageControl.actionChangeAnalysisTable = (analysisParams, rightLayers) =>
                analysisView.reDraw(App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveStart, App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveEnd,
                    analysisParams, App.CAppFile.LstCklLeftLayers, rightLayers, m_lstDataTableInfos);
            analysisMessageControl.actionChangeStandard = (index, name) =>
            {
                App.CAppFile.SetAlgorithm(name);
                redrawAnalysisView();
            };
            setStatus("就绪");
        }

        /// <summary>
        /// 测点表: 剖面0每个测点一行，行号即测点序号
        /// </summary>
        public static List<CDataTableInfo> getTableItemSource(List<CCklSection> lstCCklSection)
        {
            return CAppFileController.createDataTableInfos(lstCCklSection);
        }

        /// <summary>
        /// 测点的首波声时改变后重算该行
        /// </summary>
        public static List<CDataTableInfo> modifyDataTableItem(List<CDataTableInfo> lstDataTableInfos, int nIndex)
        {
            lstDataTableInfos[nIndex] = CAppFileController.createDataTableInfo(App.CAppFile.LstCCklSection, nIndex);
            return lstDataTableInfos;
        }

        private void bindCommand(ICommand command, ExecutedRoutedEventHandler executed)
        {
            CommandBindings.Add(new CommandBinding(command, executed));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A file named on the command line is opened at start.
            if (!string.IsNullOrEmpty(App.StartupFileName))
            {
                openFile(App.StartupFileName, false);
            }
        }

        private void setStatus(string strPrompt)
        {
            statusBarMain.DataContext = new StatusBarInfo() { PromptLabel = strPrompt, VisibleProgress = Visibility.Collapsed };
        }

        private static void toggleVisibility(UIElement element)
        {
            element.Visibility = element.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// 只显示一个视图; 信息栏在主视图旁, 成果信息栏在成果视图旁
        /// </summary>
        private void showView(ViewType viewType)
        {
            m_viewType = viewType;
            if (viewType == ViewType.SegView || viewType == ViewType.TableView)
            {
                m_mainViewType = viewType;
            }
            segView.Visibility = viewType == ViewType.SegView ? Visibility.Visible : Visibility.Collapsed;
            tabelView.Visibility = viewType == ViewType.TableView ? Visibility.Visible : Visibility.Collapsed;
            analysisView.Visibility = viewType == ViewType.AnalysisView ? Visibility.Visible : Visibility.Collapsed;
            previewViewer.Visibility = viewType == ViewType.PreViewView ? Visibility.Visible : Visibility.Collapsed;
            loadingControl.Visibility = viewType == ViewType.LoadingView ? Visibility.Visible : Visibility.Collapsed;
            messageControl.Visibility = m_isSidebarVisible && viewType == m_mainViewType ? Visibility.Visible : Visibility.Collapsed;
            analysisSidebar.Visibility = m_isAnalysisSidebarVisible && viewType == ViewType.AnalysisView ? Visibility.Visible : Visibility.Collapsed;
        }

        private void changeMessageControl(CDataTableInfo info, CCurvePara curveParaS0, CCurvePara curveParaS1)
        {
            // Hovering over the speed curve passes no readouts; then only the row values change.
            if (curveParaS0 == null || curveParaS1 == null)
            {
                messageControl.refreshSpeedDepthCurveMessage(info);
                return;
            }
            messageControl.refreshMessage(curveParaS0, curveParaS1, info);
        }

        /// <summary>
        /// 需要已打开的文件; 没有时提示
        /// </summary>
        private bool checkFileOpen()
        {
            if (App.CAppFile.IsOpen && App.CAppFile.LstCCklSection.Count > 1)
            {
                return true;
            }
            MessageBox.Show("请先打开文件", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
            return false;
        }

        private static string chooseOpenFile(string strFilter)
        {
            OpenFileDialog dialog = new OpenFileDialog() { Filter = strFilter };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        /// <summary>
        /// The reader tells the file types apart by an upper-case "CHA" or "CHT" in the path, so
        /// the extension is written in upper case.
        /// </summary>
        private static string chooseSaveFile(string strFilter, string strExtension, string strFileName)
        {
            SaveFileDialog dialog = new SaveFileDialog() { Filter = strFilter, FileName = strFileName };
            if (dialog.ShowDialog() != true)
            {
                return null;
            }
            return Path.ChangeExtension(dialog.FileName, strExtension);
        }

        /// <summary>
        /// 打开文件: 读入新的文件对象, 成功且有两个剖面才替换当前文件并刷新各视图
        /// </summary>
        private void openFile(string strFilePath, bool isSingleWaveFile)
        {
            if (!File.Exists(strFilePath))
            {
                MessageBox.Show("文件不存在: " + strFilePath, "打开文件", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            CAppFileController cAppFile = new CAppFileController();
            // OpenFile reports its own errors.
            if (!cAppFile.OpenFile(strFilePath, isSingleWaveFile))
            {
                setStatus("打开文件失败: " + strFilePath);
                return;
            }
            if (cAppFile.LstCCklSection.Count < 2 || cAppFile.LstCCklSection[0].TestPointList.Count == 0)
            {
                MessageBox.Show("文件中没有两个剖面的测点，无法显示", "打开文件", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            App.CAppFile = cAppFile;
            refreshAllViews();
            Title = "声波透射法检测分析 - " + strFilePath;
            setStatus("已打开: " + strFilePath);
        }

        /// <summary>
        /// 文件内容改变后按顺序刷新: 测点表、剖面视图、表格视图(及信息栏)、成果视图
        /// </summary>
        private void refreshAllViews()
        {
            m_lstDataTableInfos = getTableItemSource(App.CAppFile.LstCCklSection);
            int nIndex = segView.SelectedIndex < m_lstDataTableInfos.Count ? segView.SelectedIndex : 0;
            segView.refresh(nIndex);
            tabelView.init(nIndex, m_lstDataTableInfos);
            if (m_viewType == ViewType.AnalysisView)
            {
                refreshAnalysisView();
            }
        }

        private void refreshAnalysisView()
        {
            analysisMessageControl.refreshDataContext(App.CAppFile, App.CProjectData);
            analysisMessageControl.setStandard(Array.FindIndex(STANDARDS, p => p.Replace(" ", "") == App.CAppFile.CCklFileData.Standard.Replace(" ", "")));
            redrawAnalysisView();
        }

        private void redrawAnalysisView()
        {
            if (!App.CAppFile.IsOpen || App.CAppFile.LstCCklSection.Count < 2)
            {
                return;
            }
            analysisView.reDraw(App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveStart, App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveEnd,
                App.CAppFile.CklAnalysisParamsData, App.CAppFile.LstCklLeftLayers, App.CAppFile.LstCklRightLayers, m_lstDataTableInfos);
        }

        private void OpenFile_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            string strPath = chooseOpenFile("声波原始文件(*.CHT)|*.CHT");
            if (strPath != null)
            {
                openFile(strPath, false);
            }
        }

        private void OpenResultFile_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            string strPath = chooseOpenFile("声波成果文件(*.CHA)|*.CHA");
            if (strPath != null)
            {
                openFile(strPath, false);
            }
        }

        private void OpenSingleWave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            string strPath = chooseOpenFile("声波原始文件(*.CHT)|*.CHT");
            if (strPath != null)
            {
                openFile(strPath, true);
            }
        }

        private void SaveFile_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen())
                return;
            App.CAppFile.SaveFile(App.CAppFile.StrFilePath, App.CAppFile.PRTOpenFileType == OpenFileType.CHA, false);
            setStatus("已保存: " + App.CAppFile.StrFilePath);
        }

        private void SaveResultFile_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen())
                return;
            string strPath = chooseSaveFile("声波成果文件(*.CHA)|*.CHA", ".CHA", Path.GetFileNameWithoutExtension(App.CAppFile.StrFilePath));
            if (strPath == null)
                return;
            App.CAppFile.caculateRightLayerData(m_lstDataTableInfos);
            App.CAppFile.SaveFile(strPath, true, false);
            setStatus("已保存: " + strPath);
        }

        private void SaveAs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen())
                return;
            SaveFileDialog dialog = new SaveFileDialog() { Filter = "声波原始文件(*.CHT)|*.CHT|声波成果文件(*.CHA)|*.CHA", FileName = Path.GetFileNameWithoutExtension(App.CAppFile.StrFilePath) };
            if (dialog.ShowDialog() != true)
                return;
            bool isResult = dialog.FilterIndex == 2;
            string strPath = Path.ChangeExtension(dialog.FileName, isResult ? ".CHA" : ".CHT");
            App.CAppFile.SaveFile(strPath, isResult, false);
            setStatus("已保存: " + strPath);
        }

        private void SaveSingleWave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen())
                return;
            // The wave data file is named by replacing ".CHT", so the extension must be exactly that.
            string strPath = chooseSaveFile("声波原始文件(*.CHT)|*.CHT", ".CHT", "");
            if (strPath == null)
                return;
            App.CAppFile.SaveSingleWaveFile(strPath, segView.FocusSection, segView.SelectedIndex);
            setStatus("已保存: " + strPath);
        }

        private void TableOrWave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_mainViewType == ViewType.SegView)
            {
                showView(ViewType.TableView);
                tabelView.refreshLeftControlMessage();
            }
            else
            {
                showView(ViewType.SegView);
                segView.refresh(tabelView._nSelectDepthIndex);
            }
        }

        private void ChangeToAnalysisView_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen())
                return;
            showView(ViewType.AnalysisView);
            refreshAnalysisView();
        }
    }
}
