/*
 * Defines the application's commands as shared WPF RoutedUICommand instances, covering file open,
 * save and print, display and sidebar toggles, wave scaling and processing, export, copy and
 * paste, the log and About. The static constructor builds each command once with its text, name
 * and owner type and attaches one KeyGesture to it. Read-only static properties then hand out
 * those same instances. Routed commands are matched by object identity, so a CommandBinding and
 * the control that raises a command must both get it through these properties. Only nine commands
 * get a real shortcut; each of the others gets a gesture with Key.None and an empty display
 * string.
 */
using System.Windows.Input;
using System.Windows;

namespace TELLEVIK
{
    public class CustomCommands
    {
        /// <summary>
        /// Each backing field is assigned only in the static constructor and never reassigned, so
        /// each property returns one instance for the life of the process.
        /// </summary>
        private static RoutedUICommand _openfileCommand;
        private static RoutedUICommand _openResultFileCommand;
        private static RoutedUICommand _openSingleWaveCommand;
        private static RoutedUICommand _saveSingleWaveCommand;
        private static RoutedUICommand _printSetCommand;
        private static RoutedUICommand _printCommand;
        private static RoutedUICommand _printPreviewCommand;


        /// <summary>
        /// How the fields are grouped has no effect on behaviour; each field is reached only
        /// through its own property.
        /// </summary>
        private static RoutedUICommand _saveFileCommand;
        private static RoutedUICommand _saveResultFileCommand;
        private static RoutedUICommand _saveAsCommand;
        private static RoutedUICommand _exportSingleWaveCommand;
        private static RoutedUICommand _exitCommand;
        private static RoutedUICommand _mergeFileCommand;

        private static RoutedUICommand _languageCommand;
        private static RoutedUICommand _displaySetCommand;
        private static RoutedUICommand _detectParamStatusCommand;
        private static RoutedUICommand _chooseStandardCommand;
        private static RoutedUICommand _toolbarCommand;
        private static RoutedUICommand _statusBarCommand;
        private static RoutedUICommand _sidebarCommand;
        private static RoutedUICommand _analysisSidebarCommand;
        private static RoutedUICommand _tableOrWaveCommand;

        private static RoutedUICommand _enlargeWaveCommand;
        private static RoutedUICommand _narrowWaveCommand;
        private static RoutedUICommand _digitalFilteringCommand;
        private static RoutedUICommand _soundTimeCorrectCommand;
        private static RoutedUICommand _curveAdjustmentCommand;
        private static RoutedUICommand _changeToMainViewCommand;
        private static RoutedUICommand _exportToExcelCommand;
        private static RoutedUICommand _exportToWordCommand;
        private static RoutedUICommand _exportToBMPCommand;
        private static RoutedUICommand _exportDataToExcelCommand;

        private static RoutedUICommand _copyWaveCommand;
        private static RoutedUICommand _pasteWaveCommand;
        private static RoutedUICommand _automaticInterpretationCommand;
        private static RoutedUICommand _changeToAnalysisViewCommand;

        private static RoutedUICommand _viewLogCommand;

        private static RoutedUICommand _aboutCommand;


        /// <summary>
        /// The runtime runs this constructor once, before the first access to any CustomCommands
        /// member, so each command already has its gesture when a property returns it. Each
        /// RoutedUICommand takes Text first, then Name, then the owner type. Text is what a bound
        /// MenuItem shows when it has no Header of its own, and Name together with the owner type
        /// identifies the command.
        /// </summary>
        static CustomCommands()
        {
            //自定义打开文件命令
            _openfileCommand = new RoutedUICommand(
                "OpenFile",
                "OpenFile",
                typeof(CustomCommands)
                );
            // Ctrl+O. The third KeyGesture argument is only the display string shown as shortcut
            // text and has no effect on which keys trigger the command. The same keys are also the
            // default gesture of WPF's separate ApplicationCommands.Open.
            _openfileCommand.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Control,"Ctrl+O"));

            // Text and Name differ here: a menu item showing Text would read
            // "OpenResultFileCommand", while Name is "OpenResultFile". Most commands below follow
            // this pattern.
            _openResultFileCommand = new RoutedUICommand(
                "OpenResultFileCommand",
                "OpenResultFile",
                typeof(CustomCommands)
                );
            // This gesture has Key.None, no modifiers and an empty display string, so the command
            // carries a gesture entry but no shortcut text. Every command below without a real key
            // gets the same gesture.
            _openResultFileCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            _openSingleWaveCommand = new RoutedUICommand(
                "OpenSingleWaveCommand",
                "OpenSingleWave",
                typeof(CustomCommands)
                );
            _openSingleWaveCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            //自定义保存文件命令
            _saveFileCommand = new RoutedUICommand(
                "SaveFileCommand",
                "SaveFile",
                typeof(CustomCommands)
                );
            // Ctrl+S, the same keys as WPF's built-in ApplicationCommands.Save. That command is a
            // different object, so a binding for one does not handle the other.
            _saveFileCommand.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control, "Ctrl+S"));

            _saveResultFileCommand = new RoutedUICommand(
                "SaveResultFileCommand",
                "SaveResultFile",
                typeof(CustomCommands)
                );
            _saveResultFileCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            // Saving a single wave is a separate command from saving the whole file and has no
            // shortcut.
            _saveSingleWaveCommand = new RoutedUICommand(
                "SaveSingleWaveCommand",
                "SaveSingleWave",
                typeof(CustomCommands)
                );
            _saveSingleWaveCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None, ""));

            _saveAsCommand = new RoutedUICommand(
                "SaveAsCommand",
                "SaveAs",
                typeof(CustomCommands)
                );
            // Save As has no key of its own, so only a control bound to it can raise it.
            _saveAsCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            //自定义打印设置命令
            _printSetCommand = new RoutedUICommand(
                "PrintSetCommand",
                "PrintSet",
                typeof(CustomCommands)
                );
            _printSetCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            //自定义打印操作命令
            _printCommand = new RoutedUICommand(
                "PrintCommand",
                "Print",
                typeof(CustomCommands)
                );
            // Ctrl+P is attached to printing itself; print setup and print preview get only the
            // keyless gesture.
            _printCommand.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Control, "Ctrl+P"));

            //自定义打印预览命令
            _printPreviewCommand = new RoutedUICommand(
                "PrintPreviewCommand",
                "PrintPreview",
                typeof(CustomCommands)
                );
            _printPreviewCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            _exportSingleWaveCommand = new RoutedUICommand(
                "ExportSingleWaveCommand",
                "ExportSingleWave",
                typeof(CustomCommands)
                );
            _exportSingleWaveCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            // MergeFile's Text and Name follow the "…Command" and short-name pattern of the other
            // file commands.
            _mergeFileCommand = new RoutedUICommand(
                "MergeFileCommand",
                "MergeFile",
                typeof(CustomCommands)
                );
            _mergeFileCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            //自定义退出命令
            _exitCommand = new RoutedUICommand(
                "Exit",
                "Exit",
                typeof(CustomCommands)
                );
            // Alt+F4 is the only gesture in this class that uses Alt instead of Control.
            _exitCommand.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Alt,"Alt+F4"));

            // Unlike the others, Text and Name here are both the lowercase "language", so a menu
            // item showing Text would read "language".
            _languageCommand = new RoutedUICommand(
                "language",
                "language",
                typeof(CustomCommands)
                );
            _languageCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            // Display settings, parameter status and standard selection each get a separate
            // keyless command, so each can be bound to its own handler.
            _displaySetCommand = new RoutedUICommand(
                "DisplaySetCommand",
                "DisplaySet",
                typeof(CustomCommands)
                );
            _displaySetCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            _detectParamStatusCommand = new RoutedUICommand(
                "DetectParamStatusCommand",
                "DetectParamStatus",
                typeof(CustomCommands)
                );
            _detectParamStatusCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            _chooseStandardCommand = new RoutedUICommand(
                "ChooseStandardCommand",
                "ChooseStandard",
                typeof(CustomCommands)
                );
            _chooseStandardCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            //自定义工具栏命令
            _toolbarCommand = new RoutedUICommand(
                "OnToolbar",
                "OnToolbar",
                typeof(CustomCommands)
                );
            // The toolbar, status bar and sidebar commands use the same string for Text and Name,
            // with no "Command" suffix.
            _toolbarCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            //自定义状态栏命令
            _statusBarCommand = new RoutedUICommand(
                "OnStatusBar",
                "OnStatusBar",
                typeof(CustomCommands)
                );
            _statusBarCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            //自定义侧边栏命令
            _sidebarCommand = new RoutedUICommand(
                "OnSidebar",
                "OnSidebar",
                typeof(CustomCommands)
                );
            _sidebarCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            // This command is separate from the sidebar command, so the two sidebars can be bound
            // to different handlers.
            _analysisSidebarCommand = new RoutedUICommand(
                "OnAnalysisSidebar",
                "OnAnalysisSidebar",
                typeof(CustomCommands)
                );
            _analysisSidebarCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            //自定义共振峰表或频率变化曲线命令
            _tableOrWaveCommand = new RoutedUICommand(
                "OnTableOrWave",
                "OnTableOrWave",
                typeof(CustomCommands)
                );
            // Like the other view toggles above, this command has no keyboard shortcut.
            _tableOrWaveCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            //自定义增加或减小波形显示比例命令
            _enlargeWaveCommand = new RoutedUICommand(
                "EnlargeWaveCommand",
                "EnlargeWave",
                typeof(CustomCommands)
                );
            // Ctrl+D and, just below, Ctrl+B are the enlarge and narrow pair for the wave scale;
            // they are the only shortcuts between the view and processing groups.
            _enlargeWaveCommand.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Control,"Ctrl+D"));

            _narrowWaveCommand = new RoutedUICommand(
                "NarrowWaveCommand",
                "NarrowWave",
                typeof(CustomCommands)
                );
            _narrowWaveCommand.InputGestures.Add(new KeyGesture(Key.B, ModifierKeys.Control,"Ctrl+B"));

            //自定义数据处理命令
            _digitalFilteringCommand = new RoutedUICommand(
                "DigitalFilteringCommand",
                "DigitalFiltering",
                typeof(CustomCommands)
                );
            // Digital filtering, sound time correction and curve adjustment have only the keyless
            // gesture.
            _digitalFilteringCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            _soundTimeCorrectCommand = new RoutedUICommand(
                "SoundTimeCorrectCommand",
                "SoundTimeCorrect",
                typeof(CustomCommands)
                );
            _soundTimeCorrectCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            _curveAdjustmentCommand = new RoutedUICommand(
                "CurveAdjustmentCommand",
                "CurveAdjustment",
                typeof(CustomCommands)
                );
            _curveAdjustmentCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            //自定义切换视图命令
            _changeToMainViewCommand = new RoutedUICommand(
                "ChangeToMainViewCommand",
                "ChangeToMainView",
                typeof(CustomCommands)
                );
            // The switch to the main view has no key; its counterpart for the analysis view, built
            // further down, has none either.
            _changeToMainViewCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            //自定义导出命令
            _exportToExcelCommand = new RoutedUICommand(
                "ExportToExcelCommand",
                "ExportToExcel",
                typeof(CustomCommands)
                );
            // None of the four export commands has a keyboard shortcut.
            _exportToExcelCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            _exportToWordCommand = new RoutedUICommand(
                "ExportToWordCommand",
                "ExportToWord",
                typeof(CustomCommands)
                );
            _exportToWordCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            _exportToBMPCommand = new RoutedUICommand(
                "ExportToBMPCommand",
                "ExportToBMP",
                typeof(CustomCommands)
                );
            _exportToBMPCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            // Exporting data to Excel is a separate command from exporting to Excel, with its own
            // name.
            _exportDataToExcelCommand = new RoutedUICommand(
                "ExportDataToExcelCommand",
                "ExportDataToExcel",
                typeof(CustomCommands)
                );
            _exportDataToExcelCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            //自定义复制粘贴命令
            _copyWaveCommand = new RoutedUICommand(
                "CopyWaveCommand",
                "CopyWave",
                typeof(CustomCommands)
                );
            // Ctrl+C and, below, Ctrl+V are also the default gestures of WPF's
            // ApplicationCommands.Copy and Paste. Those are separate command objects, and a
            // handler bound to one pair does not receive the other.
            _copyWaveCommand.InputGestures.Add(new KeyGesture(Key.C, ModifierKeys.Control,"Ctrl+C"));

            _pasteWaveCommand = new RoutedUICommand(
                "PasteWaveCommand",
                "PasteWave",
                typeof(CustomCommands)
                );
            _pasteWaveCommand.InputGestures.Add(new KeyGesture(Key.V, ModifierKeys.Control,"Ctrl+V"));

            //自定义自动处理命令
            _automaticInterpretationCommand = new RoutedUICommand(
                "AutomaticInterpretationCommand",
                "AutomaticInterpretation",
                typeof(CustomCommands)
                );
            // Ctrl+E is the only shortcut among the processing commands.
            _automaticInterpretationCommand.InputGestures.Add(new KeyGesture(Key.E, ModifierKeys.Control,"Ctrl+E"));

            //自定义切换视图命令
            _changeToAnalysisViewCommand = new RoutedUICommand(
                "ChangeToAnalysisViewCommand",
                "ChangeToAnalysisView",
                typeof(CustomCommands)
                );
            _changeToAnalysisViewCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            //自定义查看历史日志命令
            _viewLogCommand = new RoutedUICommand(
                "ViewLog",
                "ViewLog",
                typeof(CustomCommands)
                );
            // Viewing the log and, below, About have only the keyless gesture.
            _viewLogCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));

            // This is the last command built, so every backing field is non-null once the
            // constructor returns.
            _aboutCommand = new RoutedUICommand(
                "About",
                "About",
                typeof(CustomCommands)
                );
            _aboutCommand.InputGestures.Add(new KeyGesture(Key.None, ModifierKeys.None,""));
        }

        /// <summary>
        /// Each property is a getter with no setter, so callers cannot replace a command, and each
        /// read returns the instance the static constructor built.
        /// </summary>
        public static RoutedUICommand OpenFileCommand
        {
            get
            {
                return _openfileCommand;
            }
        }

        public static RoutedUICommand OpenResultFileCommand
        {
            get
            {
                return _openResultFileCommand;
            }
        }

        public static RoutedUICommand OpenSingleWaveCommand
        {
            get
            {
                return _openSingleWaveCommand;
            }
        }

        public static RoutedUICommand SaveSingleWaveCommand
        {
            get
            {
                return _saveSingleWaveCommand;
            }
        }

        /// <summary>
        /// Carries the Ctrl+S gesture.
        /// </summary>
        public static RoutedUICommand SaveFileCommand
        {
            get
            {
                return _saveFileCommand;
            }
        }

        public static RoutedUICommand SaveResultFileCommand
        {
            get
            {
                return _saveResultFileCommand;
            }
        }

        public static RoutedUICommand SaveAsCommand
        {
            get
            {
                return _saveAsCommand;
            }
        }

        public static RoutedUICommand PrintSetCommand
        {
            get
            {
                return _printSetCommand;
            }
        }

        /// <summary>
        /// Carries the Alt+F4 gesture.
        /// </summary>
        public static RoutedUICommand ExitCommand
        {
            get
            {
                return _exitCommand;
            }
        }

        /// <summary>
        /// Carries the Ctrl+P gesture; print setup and print preview have no key.
        /// </summary>
        public static RoutedUICommand PrintCommand
        {
            get
            {
                return _printCommand;
            }
        }

        public static RoutedUICommand PrintPreviewCommand
        {
            get
            {
                return _printPreviewCommand;
            }
        }

        public static RoutedUICommand ExportSingleWaveCommand
        {
            get
            {
                return _exportSingleWaveCommand;
            }
        }

        public static RoutedUICommand MergeFileCommand
        {
            get
            {
                return _mergeFileCommand;
            }
        }

        public static RoutedUICommand LanguageCommand
        {
            get
            {
                return _languageCommand;
            }
        }

        public static RoutedUICommand DisplaySetCommand
        {
            get
            {
                return _displaySetCommand;
            }
        }

        public static RoutedUICommand DetectParamStatusCommand
        {
            get
            {
                return _detectParamStatusCommand;
            }
        }

        public static RoutedUICommand ChooseStandardCommand
        {
            get
            {
                return _chooseStandardCommand;
            }
        }

        public static RoutedUICommand ToolbarCommand
        {
            get
            {
                return _toolbarCommand;
            }
        }

        public static RoutedUICommand StatusBarCommand
        {
            get
            {
                return _statusBarCommand;
            }
        }

        public static RoutedUICommand SidebarCommand
        {
            get
            {
                return _sidebarCommand;
            }
        }

        public static RoutedUICommand AnalysisSidebarCommand
        {
            get
            {
                return _analysisSidebarCommand;
            }
        }

        public static RoutedUICommand TableOrWaveCommand
        {
            get
            {
                return _tableOrWaveCommand;
            }
        }

        /// <summary>
        /// Carries Ctrl+D, paired with Ctrl+B on NarrowWaveCommand.
        /// </summary>
        public static RoutedUICommand EnlargeWaveCommand
        {
            get
            {
                return _enlargeWaveCommand;
            }
        }

        /// <summary>
        /// Carries Ctrl+B, the opposite of Ctrl+D on EnlargeWaveCommand.
        /// </summary>
        public static RoutedUICommand NarrowWaveCommand
        {
            get
            {
                return _narrowWaveCommand;
            }
        }

        public static RoutedUICommand DigitalFilteringCommand
        {
            get
            {
                return _digitalFilteringCommand;
            }
        }

        public static RoutedUICommand SoundTimeCorrectCommand
        {
            get
            {
                return _soundTimeCorrectCommand;
            }
        }

        public static RoutedUICommand CurveAdjustmentCommand
        {
            get
            {
                return _curveAdjustmentCommand;
            }
        }

        public static RoutedUICommand ChangeToMainViewCommand
        {
            get
            {
                return _changeToMainViewCommand;
            }
        }

        public static RoutedUICommand ExportToExcelCommand
        {
            get
            {
                return _exportToExcelCommand;
            }
        }

        public static RoutedUICommand ExportToWordCommand
        {
            get
            {
                return _exportToWordCommand;
            }
        }

        public static RoutedUICommand ExportToBMPCommand
        {
            get
            {
                return _exportToBMPCommand;
            }
        }

        public static RoutedUICommand ExportDataToExcelCommand
        {
            get
            {
                return _exportDataToExcelCommand;
            }
        }

        /// <summary>
        /// Carries Ctrl+C.
        /// </summary>
        public static RoutedUICommand CopyWaveCommand
        {
            get
            {
                return _copyWaveCommand;
            }
        }

        /// <summary>
        /// Carries Ctrl+V.
        /// </summary>
        public static RoutedUICommand PasteWaveCommand
        {
            get
            {
                return _pasteWaveCommand;
            }
        }

        /// <summary>
        /// Carries Ctrl+E.
        /// </summary>
        public static RoutedUICommand AutomaticInterpretationCommand
        {
            get
            {
                return _automaticInterpretationCommand;
            }
        }

        public static RoutedUICommand ChangeToAnalysisViewCommand
        {
            get
            {
                return _changeToAnalysisViewCommand;
            }
        }

        public static RoutedUICommand ViewLogCommand
        {
            get
            {
                return _viewLogCommand;
            }
        }

        /// <summary>
        /// Has only the keyless gesture, like ViewLogCommand above.
        /// </summary>
        public static RoutedUICommand AboutCommand
        {
            get
            {
                return _aboutCommand;
            }
        }

    }
}
