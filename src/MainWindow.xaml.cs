/*
 * Wires each menu and toolbar command to a handler, then links the section view, the table view,
 * the analysis view and their sidebars through delegates, so that a selection or an edit in one
 * reaches the others. The open file lives in App.CAppFile and the settings in App.CSystemSetData.
 * m_lstDataTableInfos is the per-point table, rebuilt from the sections whenever waves, times or
 * positions change, and handed to the table view, the analysis view and the exports. Opening
 * builds a new file object and swaps it in only after it passes its checks; refreshAllViews then
 * refreshes the views in a fixed order. Most file commands start with checkFileOpen and do nothing
 * when it fails.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Xps.Packaging;
using TELLEVIK.Models;
using TELLEVIK.Models.FileFormat;
using TELLEVIK.Models.Setting;
using TELLEVIK.Tools.OutPut;
using TELLEVIK.Views.Curve;
using TELLEVIK.Views.MyDialog;
using TELLEVIK.Views.MyDialog.ProcessWave;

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

        /// <summary>
        /// Replaced by a fresh list whenever the sections change (open, position, filtering, time
        /// correction, paste) and then passed to the table and analysis views; result saving and
        /// the Excel and Word exports read it as it stands.
        /// </summary>
        private List<CDataTableInfo> m_lstDataTableInfos = new List<CDataTableInfo>();
        /// <summary>
        /// The view now shown, which can also be the analysis, preview or loading view.
        /// </summary>
        private ViewType m_viewType = ViewType.SegView;
        /// <summary>
        /// Only ever SegView or TableView: the main view that ChangeToMainView returns to, and the
        /// only view the information sidebar stands beside.
        /// </summary>
        private ViewType m_mainViewType = ViewType.SegView;
        /// <summary>
        /// Flipping either sidebar flag has no effect until showView runs again.
        /// </summary>
        private bool m_isSidebarVisible = true;
        private bool m_isAnalysisSidebarVisible = true;
        /// <summary>
        /// Kept open while the preview shows it, so that closePreview can close it.
        /// </summary>
        private XpsDocument m_previewDocument;
        /// <summary>
        /// A private copy of one point's samples, so later edits to that point leave it unchanged;
        /// while it is null, paste does nothing.
        /// </summary>
        private short[] m_copiedWave;
        /// <summary>
        /// 剖面1的声时修正值(us); 剖面0的保存在设置中
        /// </summary>
        private int m_nCorrectTimeS1 = 0;

        public MainWindow()
        {
            // Must come first: the bindings and delegates below use the named controls, which
            // exist only after it.
            InitializeComponent();
            // The three open commands differ only in the filter and the single-wave flag passed to
            // openFile.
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
            // The flag is flipped, then showView(m_viewType) reapplies visibility to the current
            // view so the change appears at once.
            bindCommand(CustomCommands.SidebarCommand, (s, e) => { m_isSidebarVisible = !m_isSidebarVisible; showView(m_viewType); });
            bindCommand(CustomCommands.AnalysisSidebarCommand, (s, e) => { m_isAnalysisSidebarVisible = !m_isAnalysisSidebarVisible; showView(m_viewType); });
            // The open preview document is closed before the print settings dialog opens.
            bindCommand(CustomCommands.PrintSetCommand, (s, e) => { closePreview(); new PrintSetWnd(App.CSystemSetData.PrintSetData) { Owner = this }.ShowDialog(); });
            bindCommand(CustomCommands.PrintCommand, Print_Executed);
            bindCommand(CustomCommands.PrintPreviewCommand, PrintPreview_Executed);
            bindCommand(CustomCommands.DisplaySetCommand, DisplaySet_Executed);
            bindCommand(CustomCommands.DetectParamStatusCommand, DetectParamStatus_Executed);
            bindCommand(CustomCommands.ChooseStandardCommand, ChooseStandard_Executed);
            bindCommand(CustomCommands.CurveAdjustmentCommand, CurveAdjustment_Executed);
            bindCommand(CustomCommands.DigitalFilteringCommand, DigitalFiltering_Executed);
            bindCommand(CustomCommands.SoundTimeCorrectCommand, SoundTimeCorrect_Executed);
            bindCommand(CustomCommands.MergeFileCommand, MergeFile_Executed);
            bindCommand(CustomCommands.ExportSingleWaveCommand, ExportSingleWave_Executed);
            bindCommand(CustomCommands.ExportToExcelCommand, ExportToExcel_Executed);
            bindCommand(CustomCommands.ExportDataToExcelCommand, ExportDataToExcel_Executed);
            bindCommand(CustomCommands.ExportToWordCommand, ExportToWord_Executed);
            bindCommand(CustomCommands.ExportToBMPCommand, ExportToBMP_Executed);
            // Both zoom commands go through stepZoom, which also saves the new zoom.
            bindCommand(CustomCommands.EnlargeWaveCommand, (s, e) => stepZoom(true));
            bindCommand(CustomCommands.NarrowWaveCommand, (s, e) => stepZoom(false));
            bindCommand(CustomCommands.CopyWaveCommand, CopyWave_Executed);
            bindCommand(CustomCommands.PasteWaveCommand, PasteWave_Executed);
            bindCommand(CustomCommands.LanguageCommand, Language_Executed);
            bindCommand(CustomCommands.ViewLogCommand, ViewLog_Executed);
            bindCommand(CustomCommands.AutomaticInterpretationCommand, AutomaticInterpretation_Executed);
            bindCommand(CustomCommands.AboutCommand, (s, e) => new AboutWnd(MyAppVersionInfo.AppVersion) { Owner = this }.ShowDialog());
            // The folder chosen for one BMP export is proposed for the next.
            WordHelper.actionModifyOutputPath = strPath => App.DefaultOutputPath = strPath;

            // The table view reports its selected row and readouts to the information sidebar.
            tabelView.ActionChangeMessageControl = changeMessageControl;
            // A row chosen in the table moves the section view to the same point; the other
            // arguments are not used.
            tabelView.ActionChangeTableIndex = (list, index, isRefresh, isRuler) => segView.refresh(index);
            // A point chosen in the section view is selected in the table and scrolled into sight,
            // so both views show the same point.
            segView.ActionChangeSelectedIndex = index =>
            {
                tabelView.changeSelectedIndex(index, false);
                tabelView.ScrollToView(index);
            };
            // After a first-arrival time changes in the section view, the table redraws the curve
            // of the focused section; the point index is not used.
            segView.ActionChangeFirstSoundTime = index => tabelView.redrawCurve(segView.FocusSection);
            // The table is re-initialised at the current point with the existing list, which is
            // not rebuilt here.
            segView.ActionChangeHeadEnd = () => tabelView.init(segView.SelectedIndex, m_lstDataTableInfos);
            analysisView.ActionModifyMessageControl = analysisMessageControl.setParam;
            analysisView.ActionSetCalculateWayEnable = analysisMessageControl.setStyleEnable;
            // The sidebar's parameters are drawn with the file's own left and right layers; the
            // layers passed by the sidebar are not used.
            analysisMessageControl.actionChangeAnalysisTable = (analysisParams, rightLayers) =>
                analysisView.reDraw(App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveStart, App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveEnd,
                    analysisParams, App.CAppFile.LstCklLeftLayers, App.CAppFile.LstCklRightLayers, m_lstDataTableInfos);
            // Only the standard's name is used: it sets the file's algorithm and the analysis is
            // redrawn.
            analysisMessageControl.actionChangeStandard = (index, name) =>
            {
                App.CAppFile.SetAlgorithm(name);
                redrawAnalysisView();
            };
            // Saved display settings that the curves' defaults don't take, applied as Display
            // settings applies them.
            CDisplaySet displaySet = App.CSystemSetData.DisplaySetData;
            // setSingleWaveHeight takes the number of waves shown and the zoom index together.
            segView.setSinglePosition(displaySet.CurvePosition);
            segView.setSingleWaveHeight(displaySet.ShowNum, displaySet.CurveZoomNum);
            // Goes through setDisplay so the table view's single-wave curves get the same
            // time-line and reverse settings.
            setDisplay(displaySet.IsDisplayCurrentWave, displaySet.IsDisplayCurveT, displaySet.IsDisplayCurveA, displaySet.IsWaveReverse);
            // The speed curve colour is given to both views that draw it.
            tabelView.modifyCurveColor(displaySet.ColorCurveSpeed);
            analysisView.modifyCurveColor(displaySet.ColorCurveSpeed);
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
            // Row nIndex is replaced in place, so nIndex must lie within the list; the same list
            // object is returned.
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
                // Opened in normal, not single-wave, mode as soon as the window has loaded.
                openFile(App.StartupFileName, false);
            }
        }

        private void setStatus(string strPrompt)
        {
            // A new status object each time, which also hides the progress bar.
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
                // The analysis, preview and loading views leave m_mainViewType unchanged, so the
                // main view command returns to whichever of the section or table view was shown
                // last.
                m_mainViewType = viewType;
            }
            // Exactly one of the five views is visible after these lines.
            segView.Visibility = viewType == ViewType.SegView ? Visibility.Visible : Visibility.Collapsed;
            tabelView.Visibility = viewType == ViewType.TableView ? Visibility.Visible : Visibility.Collapsed;
            analysisView.Visibility = viewType == ViewType.AnalysisView ? Visibility.Visible : Visibility.Collapsed;
            previewViewer.Visibility = viewType == ViewType.PreViewView ? Visibility.Visible : Visibility.Collapsed;
            loadingControl.Visibility = viewType == ViewType.LoadingView ? Visibility.Visible : Visibility.Collapsed;
            // The information sidebar shows only when its flag is on and the main view itself is
            // on screen.
            messageControl.Visibility = m_isSidebarVisible && viewType == m_mainViewType ? Visibility.Visible : Visibility.Collapsed;
            // The analysis sidebar likewise needs its flag and the analysis view.
            analysisSidebar.Visibility = m_isAnalysisSidebarVisible && viewType == ViewType.AnalysisView ? Visibility.Visible : Visibility.Collapsed;
        }

        private void changeMessageControl(CDataTableInfo info, CCurvePara curveParaS0, CCurvePara curveParaS1)
        {
            // Hovering over the speed curve passes no readouts; then only the row values change.
            if (curveParaS0 == null || curveParaS1 == null)
            {
                // Only the speed-depth readouts of the row are refreshed; the two section readouts
                // keep their values.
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
            // Needs at least two sections, the same condition openFile checks before accepting a
            // file.
            if (App.CAppFile.IsOpen && App.CAppFile.LstCCklSection.Count > 1)
            {
                return true;
            }
            MessageBox.Show("请先打开文件", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
            return false;
        }

        private static string chooseOpenFile(string strFilter)
        {
            OpenFileDialog dialog = new OpenFileDialog() { Filter = strFilter, RestoreDirectory = true };
            // Null on cancel; every caller treats null as "do nothing".
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        /// <summary>
        /// The extension is written in upper case, as the program names its files.
        /// </summary>
        private static string chooseSaveFile(string strFilter, string strExtension, string strFileName)
        {
            SaveFileDialog dialog = new SaveFileDialog() { Filter = strFilter, FileName = strFileName, RestoreDirectory = true };
            if (dialog.ShowDialog() != true)
            {
                return null;
            }
            // Whatever extension the user typed is replaced, e.g. "pile.txt" with ".CHA" becomes
            // "pile.CHA".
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
            // A separate file object, so a failed or rejected open leaves App.CAppFile and the
            // views as they were.
            CAppFileController cAppFile = new CAppFileController();
            // OpenFile reports its own errors.
            if (!cAppFile.OpenFile(strFilePath, isSingleWaveFile))
            {
                setStatus("打开文件失败: " + strFilePath);
                return;
            }
            // Also rejects a file whose first section has no points, because the table is built
            // from section 0.
            if (cAppFile.LstCCklSection.Count < 2 || cAppFile.LstCCklSection[0].TestPointList.Count == 0)
            {
                MessageBox.Show("文件中没有两个剖面的测点，无法显示", "打开文件", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // The swap happens only here, after every check has passed.
            App.CAppFile = cAppFile;
            refreshAllViews();
            refreshTitle();
            setStatus("已打开: " + strFilePath);
        }

        /// <summary>
        /// 标题: 当前语言的程序名, 打开文件后加上文件路径
        /// </summary>
        private void refreshTitle()
        {
            // With no file open the title is left unchanged.
            if (App.CAppFile.IsOpen)
                Title = FindResource("TELLEVIK") + " - " + App.CAppFile.StrFilePath;
        }

        /// <summary>
        /// 文件内容改变后按顺序刷新: 测点表、剖面视图、表格视图(及信息栏)、成果视图;
        /// 选中第一个测点
        /// </summary>
        private void refreshAllViews()
        {
            // Rebuilt first, as the table and analysis views below read the new list.
            m_lstDataTableInfos = getTableItemSource(App.CAppFile.LstCCklSection);
            // TabelView.init refreshes the readouts and the speed curve only for point 0.
            segView.refresh(0);
            tabelView.init(0, m_lstDataTableInfos);
            // The analysis view keeps the layer lists it was given, so it takes the new file's
            // even while hidden.
            if (m_viewType == ViewType.AnalysisView)
            {
                // In the analysis view the sidebar's data and standard are reset as well;
                // otherwise only the drawing is redone.
                refreshAnalysisView();
            }
            else
            {
                redrawAnalysisView();
            }
        }

        private void refreshAnalysisView()
        {
            analysisMessageControl.refreshDataContext(App.CAppFile, App.CProjectData);
            // Names are compared with spaces removed and '-' turned into '_': a file standard
            // "SL-264-2020" becomes "SL_264_2020" and selects entry 0. No match passes −1.
            analysisMessageControl.setStandard(Array.FindIndex(STANDARDS, p => p.Replace(" ", "").Replace('-', '_') == App.CAppFile.CCklFileData.Standard.Replace(" ", "").Replace('-', '_')));
            redrawAnalysisView();
        }

        private void redrawAnalysisView()
        {
            // Nothing to draw without an open file of at least two sections.
            if (!App.CAppFile.IsOpen || App.CAppFile.LstCCklSection.Count < 2)
            {
                return;
            }
            // The speed range of the analysis comes from the saved curve settings, not from the
            // file.
            analysisView.reDraw(App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveStart, App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveEnd,
                App.CAppFile.CklAnalysisParamsData, App.CAppFile.LstCklLeftLayers, App.CAppFile.LstCklRightLayers, m_lstDataTableInfos);
        }

        private void OpenFile_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Raw and result files open through the same openFile; the file type is left to the
            // file object.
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
                // The same raw-file filter as Open, but opened in single-wave mode.
                openFile(strPath, true);
            }
        }

        private void SaveFile_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen())
                return;
            // Saved over the current path, as a result file only when the open file was a CHA.
            App.CAppFile.SaveFile(App.CAppFile.StrFilePath, App.CAppFile.PRTOpenFileType == OpenFileType.CHA, false);
            setStatus("已保存: " + App.CAppFile.StrFilePath);
        }

        private void SaveResultFile_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen())
                return;
            // Proposes the current file's name with a CHA extension.
            string strPath = chooseSaveFile("声波成果文件(*.CHA)|*.CHA", ".CHA", Path.GetFileNameWithoutExtension(App.CAppFile.StrFilePath));
            if (strPath == null)
                return;
            // The right-layer data are recomputed from the current table before a result file is
            // written; plain Save does not do this.
            App.CAppFile.calculateRightLayerData(m_lstDataTableInfos);
            App.CAppFile.SaveFile(strPath, true, false);
            setStatus("已保存: " + strPath);
        }

        private void SaveAs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen())
                return;
            SaveFileDialog dialog = new SaveFileDialog() { Filter = "声波原始文件(*.CHT)|*.CHT|声波成果文件(*.CHA)|*.CHA", FileName = Path.GetFileNameWithoutExtension(App.CAppFile.StrFilePath), RestoreDirectory = true };
            if (dialog.ShowDialog() != true)
                return;
            // FilterIndex counts from 1, so 2 is the CHA entry of the filter.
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
            // Writes the selected point of the focused section.
            App.CAppFile.SaveSingleWaveFile(strPath, segView.FocusSection, segView.SelectedIndex);
            setStatus("已保存: " + strPath);
        }

        private void TableOrWave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_mainViewType == ViewType.SegView)
            {
                showView(ViewType.TableView);
                // Entering the table view refreshes its sidebar; entering the section view moves
                // it to the table's selected point.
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
            // The view is shown before its data are refreshed.
            showView(ViewType.AnalysisView);
            refreshAnalysisView();
        }

        private void closePreview()
        {
            // The preview holds temp.xps open, which the next export overwrites.
            previewViewer.Document = null;
            // Closing the document releases the file behind it; the viewer is cleared first so it
            // no longer shows it.
            m_previewDocument?.Close();
            m_previewDocument = null;
        }

        private void Print_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen())
                return;
            System.Windows.Controls.PrintDialog pdlg = new System.Windows.Controls.PrintDialog();
            if (pdlg.ShowDialog() == true)
            {
                // The preview is closed only after the user confirms printing.
                closePreview();
                WordHelper.printReport(pdlg, App.CSystemSetData.PrintSetData);
            }
        }

        private void PrintPreview_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen())
                return;
            closePreview();
            m_previewDocument = WordHelper.openReportXps(App.CSystemSetData.PrintSetData);
            // On failure the current view stays as it is.
            if (m_previewDocument == null)
                return;
            // The preview view is shown only once the viewer has a document.
            previewViewer.Document = m_previewDocument.GetFixedDocumentSequence();
            showView(ViewType.PreViewView);
        }

        /// <summary>
        /// 显示设置: 对话框改动的就是当前设置对象, 各项改动即时作用到视图上
        /// </summary>
        private void DisplaySet_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The dialog edits this same settings object, and each callback below applies its
            // change to the views at once.
            CDisplaySet displaySet = App.CSystemSetData.DisplaySetData;
            DisplaySetWnd wnd = new DisplaySetWnd(displaySet) { Owner = this };
            // Local copies, because single-wave height needs both values: after a zoom index
            // change to 3 and then a show count change to 5, the call is setSingleWaveHeight(5,
            // 3).
            int nShowNum = displaySet.ShowNum;
            int nZoomIndex = displaySet.CurveZoomNum;
            wnd.actionModifyCurve = isWave =>
            {
                foreach (CCurveBase curve in segView.Curves)
                {
                    // Switches every section curve between wave and other drawing, then refreshes
                    // the readouts.
                    curve.IsWaveType = isWave;
                }
                segView.refreshMessage();
            };
            wnd.actionModifyPileStyle = messageControl.modifyPileStyle;
            wnd.actionModifySinglePosition = segView.setSinglePosition;
            wnd.actionZoomSingleWave = index => segView.setSingleWaveHeight(nShowNum, nZoomIndex = index);
            wnd.actionModifyCurveShowNum = num => segView.setSingleWaveHeight(nShowNum = num, nZoomIndex);
            wnd.actionModifySpectrumNum = num =>
            {
                foreach (CCurveBase curve in segView.Curves)
                {
                    // Each curve gets at least 1.
                    curve.SpectrumNum = Math.Max(1, num);
                }
            };
            wnd.actionModifyColor = (index, strColor) =>
            {
                // Index 0 sets the first-arrival line colour on the six curves of both views; any
                // other index sets the speed curve colour.
                if (index == 0)
                {
                    foreach (CCurveBase curve in new CCurveBase[] { segView.SegCurves[0], segView.SegCurves[1], segView.SingleCurves[0], segView.SingleCurves[1], tabelView.s0CSingleAxisCurve, tabelView.s1CSingleAxisCurve })
                    {
                        curve.TimeLineColor = ShareElement.StringToColor(strColor);
                    }
                    return;
                }
                tabelView.modifyCurveColor(strColor);
                analysisView.modifyCurveColor(strColor);
            };
            wnd.actionModifyDisplay = setDisplay;
            wnd.actionModifyPosition = (fAddHeight, isRefresh) =>
            {
                // A position change needs an open file; the table is rebuilt from the moved
                // sections and given to both table views before the section view redraws.
                if (!App.CAppFile.IsOpen || App.CAppFile.LstCCklSection.Count < 2)
                    return;
                App.CAppFile.modifyPosition(fAddHeight);
                m_lstDataTableInfos = getTableItemSource(App.CAppFile.LstCCklSection);
                tabelView.modifyPosition(m_lstDataTableInfos);
                analysisView.modifyPosition(m_lstDataTableInfos);
                segView.refresh(segView.SelectedIndex);
            };
            wnd.actionModifySegCurve = segView.setSegCurve;
            wnd.ShowDialog();
        }

        /// <summary>
        /// 单道波形、首波声时线、波幅的显示及波形反向; 表格视图的波形跟随声时线和反向
        /// </summary>
        private void setDisplay(bool isCurrentWave, bool isT, bool isA, bool isReverse)
        {
            segView.setDisplay(isCurrentWave, isT, isA, isReverse);
            foreach (CCurveBase curve in new CCurveBase[] { tabelView.s0CSingleAxisCurve, tabelView.s1CSingleAxisCurve })
            {
                curve.IsDisplayTLine = isT;
                // Stored as a multiplier: −1 reversed, 1 normal.
                curve.WaveReverse = isReverse ? -1 : 1;
            }
        }

        private void DetectParamStatus_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen())
                return;
            // The dialog gets the point spacing of section 0.
            DetectParamStatusWnd wnd = new DetectParamStatusWnd(App.CAppFile.CCklFileData, App.CAppFile.LstCCklSection, App.CAppFile.LstCCklSection[0].Move) { Owner = this };
            // The spans changed, so the table, the curves and the analysis are rebuilt.
            wnd.actionRefreshView = isRefresh => refreshAllViews();
            wnd.ShowDialog();
        }

        private void ChooseStandard_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter is the standard's name; IndexOf needs an exact match with STANDARDS
            // and gives −1 otherwise.
            string strName = e.Parameter as string;
            if (string.IsNullOrEmpty(strName))
                return;
            App.CAppFile.SetAlgorithm(strName);
            analysisMessageControl.setStandard(Array.IndexOf(STANDARDS, strName));
            redrawAnalysisView();
            setStatus("标准: " + strName);
        }

        private void CurveAdjustment_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CurveAdjustWnd wnd = new CurveAdjustWnd(App.CSystemSetData.DisplaySetData.ProcessCurveData) { Owner = this };
            wnd.ActionDisplaySpeedDepthCurve = (isVisible, fStart, fEnd, isRefreshRuler) =>
            {
                // The speed-depth curve is redrawn only when a file of at least two sections is
                // open.
                if (App.CAppFile.IsOpen && App.CAppFile.LstCCklSection.Count > 1)
                    tabelView.refreshSpeedDepthCurve(isVisible, fStart, fEnd, isRefreshRuler);
            };
            wnd.ShowDialog();
            // The analysis table follows the speed range now saved.
            redrawAnalysisView();
        }

        private void DigitalFiltering_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen())
                return;
            DataFilteringWnd wnd = new DataFilteringWnd(App.CSystemSetData.DisplaySetData.ProcessCurveData) { Owner = this };
            // The dialog passes its cut-offs in kHz.
            wnd.ActionDataFilter = (nChannel, isLow, fLow, isHigh, fHigh, isRefresh) =>
            {
                // Filters the chosen section, then only that channel's curve is redrawn.
                App.CAppFile.filterSection(nChannel, isLow, fLow, isHigh, fHigh);
                redrawChannels(nChannel);
            };
            wnd.ShowDialog();
        }

        /// <summary>
        /// 剖面的波形或声时改变后, 重画曲线并刷新表格
        /// </summary>
        private void redrawChannels(params int[] channels)
        {
            // The section view redraws first, then the table is rebuilt and re-initialised at the
            // table's own selection, then each listed section's curve is redrawn.
            segView.refresh(segView.SelectedIndex);
            m_lstDataTableInfos = getTableItemSource(App.CAppFile.LstCCklSection);
            tabelView.init(tabelView._nSelectDepthIndex, m_lstDataTableInfos);
            foreach (int nChannel in channels)
            {
                tabelView.redrawCurve(nChannel);
            }
        }

        private void SoundTimeCorrect_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen())
                return;
            ProcessCurve processCurve = App.CSystemSetData.DisplaySetData.ProcessCurveData;
            // Section 0's correction comes from the settings, section 1's from the field, which
            // starts at 0 with every new window.
            TimeCorrectWnd wnd = new TimeCorrectWnd((int)processCurve.CorrectTimeS0Value, m_nCorrectTimeS1) { Owner = this };
            wnd.ActionCorrectTime = (nS0, nS1) =>
            {
                processCurve.CorrectTimeS0Value = nS0;
                m_nCorrectTimeS1 = nS1;
                // Only section 0's value is stored in the configuration file; section 1's lives in
                // the field alone.
                App.CSystemSetData.writeConfigFile(App.CSystemSetData);
                // Both sections are corrected and both curves redrawn, even when only one value
                // changed.
                App.CAppFile.correctTime(0, nS0);
                App.CAppFile.correctTime(1, nS1);
                redrawChannels(0, 1);
            };
            wnd.ShowDialog();
        }

        private void MergeFile_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen())
                return;
            new CombineFileWnd(App.CAppFile.StrFilePath) { Owner = this }.ShowDialog();
        }

        private void ExportSingleWave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen())
                return;
            // The pile id is proposed as the file name.
            string strPath = chooseSaveFile("位图(*.bmp)|*.bmp", ".bmp", App.CAppFile.CCklFileData.Pileid);
            if (strPath == null)
                return;
            // Draws the selected point's wave into the file; the status reports whether that
            // succeeded.
            bool isSuccess = BitmapHelper.SaveTestPointWaveBMP(strPath, 1000, 1100, segView.SelectedIndex, 70, 50, 30, 30, 1);
            setStatus((isSuccess ? "已导出: " : "导出失败: ") + strPath);
        }

        private void ExportToExcel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen())
                return;
            string strPath = chooseSaveFile("Excel(*.xlsx)|*.xlsx", ".xlsx", App.CAppFile.CCklFileData.Pileid);
            // The status line shows success or failure with the path.
            if (strPath != null)
                setStatus((ExcelHelper.OutputDataTableToExcel(strPath, m_lstDataTableInfos) ? "已导出: " : "导出失败: ") + strPath);
        }

        private void ExportDataToExcel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen())
                return;
            string strPath = chooseSaveFile("Excel(*.xlsx)|*.xlsx", ".xlsx", App.CAppFile.CCklFileData.Pileid);
            if (strPath != null)
                setStatus((ExcelHelper.OutputWaveDataToExcel(strPath) ? "已导出: " : "导出失败: ") + strPath);
        }

        private void ExportToWord_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen())
                return;
            string strPath = chooseSaveFile("Word(*.docx)|*.docx", ".docx", App.CAppFile.CCklFileData.Pileid);
            if (strPath != null)
                setStatus((WordHelper.ExportReport(strPath, App.CSystemSetData.PrintSetData, m_lstDataTableInfos, OutPutType.WORD) ? "已导出: " : "导出失败: ") + strPath);
        }

        private void ExportToBMP_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen())
                return;
            // Each page asks for its file, starting in the folder of the last export.
            string strFolder = string.IsNullOrEmpty(App.DefaultOutputPath) ? Path.GetDirectoryName(App.CAppFile.StrFilePath) : App.DefaultOutputPath;
            WordHelper.ExportReport(Path.Combine(strFolder, App.CAppFile.CCklFileData.Pileid + ".bmp"), App.CSystemSetData.PrintSetData, m_lstDataTableInfos, OutPutType.BMP);
        }

        /// <summary>
        /// 放大或缩小剖面曲线的节点数, 按 getZoomBeishu 的倍数逐级改变并保存
        /// </summary>
        private void stepZoom(bool isEnlarge)
        {
            CDisplaySet displaySet = App.CSystemSetData.DisplaySetData;
            // The next zoom step is chosen from the current one, applied to the section view, and
            // only then saved.
            displaySet.NumberZoom = CDisplaySet.getNextZoom(displaySet.NumberZoom, isEnlarge);
            segView.setSegCurve(displaySet.NumberZoom, displaySet.ZoneZoom, displaySet.PValue, displaySet.GrayMax, displaySet.GrayMin,
                (SegCurveMode)Enum.Parse(typeof(SegCurveMode), displaySet.WaveModel.ToString()));
            App.CSystemSetData.writeConfigFile(App.CSystemSetData);
            setStatus("节点数: " + displaySet.NumberZoom);
        }

        private void CopyWave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen())
                return;
            // The focused section's selected point is the source.
            CCklTestPoint testPoint = App.CAppFile.LstCCklSection[segView.FocusSection].TestPointList[segView.SelectedIndex];
            if (testPoint.WaveData == null)
                return;
            // A clone, so editing the point later leaves the copy unchanged.
            m_copiedWave = (short[])testPoint.WaveData.Clone();
            setStatus("已复制波形");
        }

        private void PasteWave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen() || m_copiedWave == null)
                return;
            CCklSection section = App.CAppFile.LstCCklSection[segView.FocusSection];
            CCklTestPoint testPoint = section.TestPointList[segView.SelectedIndex];
            // A wave can only replace one of the same section length.
            if (m_copiedWave.Length != section.DatLen)
            {
                MessageBox.Show("波形长度不同，不能粘贴", "粘贴波形", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // Two separate clones, so the point's stored copy and its wave data never share one
            // array.
            testPoint.WaveDataCopy = (short[])m_copiedWave.Clone();
            App.CAppFile.setWaveData(section, testPoint, (short[])m_copiedWave.Clone());
            // Only the focused section's curve is redrawn.
            redrawChannels(segView.FocusSection);
        }

        private void Language_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A missing parameter selects zh-CN.
            string strLanguage = e.Parameter as string ?? "zh-CN";
            App.Language = strLanguage;
            refreshTitle();
            // The choice is saved so the next start uses it.
            App.CSystemSetData.SLanguage = strLanguage;
            App.CSystemSetData.writeConfigFile(App.CSystemSetData);
        }

        /// <summary>
        /// 自动判读全部有效测点的初至, 再像手动拾取一样重建表格并重画
        /// </summary>
        private void AutomaticInterpretation_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!checkFileOpen())
                return;
            int nCount;
            try
            {
                // Returns the number of points picked.
                nCount = App.CAppFile.autoPickFirstArrivals();
            }
            catch (DllNotFoundException ex)
            {
                LogHelper.WriteLog("自动判读库加载失败", ex);
                // Only a missing library is handled here; any other exception leaves this method.
                MessageBox.Show("找不到自动判读库 " + TELLEVIK.Algorithms.CCalFirstAlgorithms.dllPath, "自动判读", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // Rebuilds everything like a new file, so the selection goes back to point 0.
            refreshAllViews();
            setStatus("自动判读: " + nCount + " 个测点");
        }

        private void ViewLog_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // log4net writes under the program's folder (log4net.config).
            string strLogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            // Creates the folder when missing, so the shell always has a folder to open.
            Directory.CreateDirectory(strLogPath);
            // Opens the folder with the shell's default handler.
            Process.Start(new ProcessStartInfo(strLogPath) { UseShellExecute = true });
        }
    }
}
