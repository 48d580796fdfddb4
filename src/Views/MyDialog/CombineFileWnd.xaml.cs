/*
 * A dialog that merges sections from several .CHT sound-wave files into one new file. A tree of
 * fixed drives lists folders and .CHT files, and double-clicking a file reads it into
 * m_readFileData and m_readSectionList. RefreshView then shows its header and gives each section a
 * combo box of target tube pairs (updateSecList). OnCombineFile copies the chosen sections into
 * triangular pair slots of m_writeSectionList, and this can repeat for further files while
 * m_isCombine is set. OnSave renumbers and compacts the filled slots, writes them through
 * CAppFileController and calls Clean, which resets the merge.
 */
namespace TELLEVIK.Views.MyDialog
{
    using Microsoft.Win32;
    using TELLEVIK.Models;
    using TELLEVIK.Models.FileFormat;
    using TELLEVIK.Tools;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class CombineFileWnd : Window
    {
        /// <summary>
        /// Set by OnCombineFile once the first section is merged and cleared by Clean. While it is
        /// set, readFile checks new files against the output and keeps the tube count, and
        /// RefreshView leaves the pore angle alone.
        /// </summary>
        private bool m_isCombine;
        /// <summary>
        /// Tube count used to map pairs. It comes from the combo box (index + 2), or from the first
        /// file read when auto-pipe is checked, and readFile copies it into each file it reads.
        /// </summary>
        private int m_nPipeNum;
        /// <summary>
        /// 1-based source tube of the first section merged in the current merge (its 0-based
        /// SourPipe + 1). OnSave uses it for sections whose test points have unequal source and
        /// destination depths.
        /// </summary>
        private int m_nXieSouIndex;
        /// <summary>
        /// 1-based destination tube of that same first merged section, used alongside
        /// m_nXieSouIndex in OnSave.
        /// </summary>
        private int m_nXieDesIndex;

        #region 定义属性
        // 截面列表
        public ObservableCollection<viewSection> ViewSectionList
        {
            get
            {
                return m_viewSectionList;
            }
            set
            {
                m_viewSectionList = value;
                this.OnPropertyChanged("ViewSectionList");
            }
        }

        /// <summary>
        /// One entry per output slot. NewSecText holds the option text merged into that slot, or ""
        /// while the slot is empty. updateSecList counts the non-empty entries.
        /// </summary>
        public ObservableCollection<SecTrans> NewSectionIDList
        {
            get
            {
                return m_newSectionIDList;
            }
            set
            {
                m_newSectionIDList = value;
                this.OnPropertyChanged("NewSectionIDList");
            }
        }

        // 截面列表
        private ObservableCollection<viewSection> m_viewSectionList { get; set; } = new ObservableCollection<viewSection>();
        /// <summary>
        /// Backing list for NewSectionIDList. init fills it to SECMAX entries, and Clean blanks
        /// each text.
        /// </summary>
        private ObservableCollection<SecTrans> m_newSectionIDList { get; set; } = new ObservableCollection<SecTrans>();
        #endregion

        #region 定义数据成员
        /// <summary>
        /// Header of the output file. On the first merge it is replaced by the read file's data
        /// object, and Clean replaces it with a new empty object.
        /// </summary>
        private CCklFile m_writeFileData = new CCklFile();
        /// <summary>
        /// Output sections held in SECMAX slots. The pair a-b (a &lt; b) goes to slot (b-1)(b-2)/2
        /// + a-1. An unfilled slot holds a new CCklSection whose IsValid marks it as empty.
        /// </summary>
        private List<CCklSection> m_writeSectionList = new List<CCklSection>();
        /// <summary>
        /// Header of the file most recently read. readFile overwrites its PipeNum with m_nPipeNum.
        /// </summary>
        private CCklFile m_readFileData = new CCklFile();
        /// <summary>
        /// Sections of the file most recently read, by position. Slots past the file's section
        /// count are reset to empty sections.
        /// </summary>
        private List<CCklSection> m_readSectionList = new List<CCklSection>();
        /// <summary>
        /// Header shown by RefreshView. OnOpenFile points it at m_readFileData after each
        /// successful read.
        /// </summary>
        private CCklFile m_fileInfo = new CCklFile();
        #endregion

        /// <summary>
        /// The tree is built first, expanded toward currentFilePath. init then creates the SECMAX
        /// entries that every handler indexes directly.
        /// </summary>
        public CombineFileWnd(string currentFilePath)
        {
            InitializeComponent();
            this.load_directory(currentFilePath);
            this.init();
        }

        #region 函数定义
        /// <summary>
        /// 初始化控件数据
        /// </summary>
        private void init()
        {
            // Checked at start, so the first file read supplies the tube count.
            this.chkAutoPipe.IsChecked = true;

            // All four lists get exactly SECMAX entries. Later code only replaces entries and
            // never adds or removes them.
            for (int i = 0; i < App.SECMAX; i++)
            {
                this.ViewSectionList.Add(new viewSection());
                this.NewSectionIDList.Add(new SecTrans());
                m_readSectionList.Add(new CCklSection());
                m_writeSectionList.Add(new CCklSection());
            }
            // The list boxes bind to the observable collections, so row edits made later by Clean
            // and updateSecList show up without rebinding.
            this.lstboxSection.ItemsSource = this.ViewSectionList;
            this.lstnewSection.ItemsSource = this.NewSectionIDList;
        }

        #region 响应函数
        /// <summary>
        /// 双击打开文件
        /// </summary>
        private void OnOpenFile(object sender, MouseButtonEventArgs e)
        {
            // Runs on a double-click in the tree. Only items tagged with a FileInfo (the .CHT file
            // nodes) go on; the root, drive and folder nodes return.
            TreeView tv = sender as TreeView;
            if (null == tv)
            {
                return;
            }
            TreeViewItem tvi = (TreeViewItem)tv.SelectedValue;
            if (null == tvi)
            {
                return;
            }
            if (tvi.Tag.GetType() != typeof(FileInfo))
            {
                return;
            }
            string path = ((FileInfo)tvi.Tag).FullName;
            // readFile returns false when the file won't open or doesn't match the merge. In both
            // cases the read lists and the display stay as they were.
            if (!readFile(path))
            {
                return;
            }

            // m_fileInfo now refers to the same object as m_readFileData, so its PipeNum is
            // already the tube count set in readFile.
            m_fileInfo = m_readFileData;
            this.RefreshView();
        }

        /// <summary>
        /// 合并文件
        /// </summary>
        private void OnCombineFile(object sender, RoutedEventArgs e)
        {
            // The hole depth must be numeric and no less than slot 0's Move divided by 1000. For
            // example, Move 250 requires a depth of at least 0.25.
            if (string.IsNullOrEmpty(this.txtPileLen.Text) || !ShareElement.IsNumber(this.txtPileLen.Text, true, true))
            {
                MessageBox.Show("请输入正确的孔深！");
                return;
            }
            float curDepth = float.Parse(this.txtPileLen.Text);
            if (MyMath.GreaterThanEqual(curDepth, m_writeSectionList[0].Move / 1000.0f))
            {
                m_writeFileData.PileLen = curDepth;
            }
            else
            {
                MessageBox.Show("请输入正确的孔深！");
                return;
            }
            // Rows with no selection (-1) or set to "不并入" are skipped. Every other row is copied
            // into the slot of its chosen pair.
            for (int i = 0; i < App.SECMAX; i++)
            {
                if (this.ViewSectionList[i].SelectIndex == -1)
                {
                    continue;
                }

                if (this.ViewSectionList[i].LstTipString[this.ViewSectionList[i].SelectIndex] == "不并入")
                {
                    continue;
                }

                // On the first merged section, the read file's header object becomes the output
                // header. That section's pair, taken 1-based, is recorded for OnSave.
                if (!m_isCombine)
                {
                    m_writeFileData = m_readFileData;
                    this.m_isCombine = true;
                    this.m_nXieSouIndex = m_readSectionList[i].SourPipe + 1;
                    this.m_nXieDesIndex = m_readSectionList[i].DestPipe + 1;
                }

                string str = this.ViewSectionList[i].LstTipString[this.ViewSectionList[i].SelectIndex];
                if (str == "不并入")
                {
                    continue;
                }
                
                int nFirstPipe;
                int nSecondPipe;
                // These two texts are offered only for sections with a nonzero AltitudeIntercept
                // and map to the fixed pairs 1-2 and 1-3. Any other text is an "a-b" pair built by
                // updateSecList, so "2-4" parses to 2 and 4.
                if (str == "发射在上")
                {
                    nFirstPipe = 1;
                    nSecondPipe = 2;
                }
                else if (str == "发射在下")
                {
                    nFirstPipe = 1;
                    nSecondPipe = 3;
                }
                else
                {
                    nFirstPipe = int.Parse(str.Split('-')[0]);
                    nSecondPipe = int.Parse(str.Split('-')[1]);
                }

                // The pair is checked against the read file's PipeNum, which readFile set to
                // m_nPipeNum. Sections merged earlier in this loop stay in their slots when it
                // returns here.
                if (nFirstPipe > m_readFileData.PipeNum || nSecondPipe > m_readFileData.PipeNum)
                {
                    MessageBox.Show("管数错误");
                    return;
                }
                // Slot of pair nFirstPipe-nSecondPipe (nFirstPipe < nSecondPipe) in the triangular layout: 1-2→0, 1-3→1,
                // 2-3→2, 1-4→3, 2-4→4, 3-4→5. "发射在上" lands in slot 0 and "发射在下" in slot 1. A later
                // section mapped to the same pair replaces the earlier one.
                int index = (nSecondPipe - 1) * (nSecondPipe - 2) / 2 + (nFirstPipe - 1);
                // The slot takes the read section object itself. The second list shows the chosen
                // text at the slot's position.
                this.m_writeSectionList[index] = m_readSectionList[i];
                this.NewSectionIDList[index].NewSecText = str;
            }

            // All rows are reset and their combos disabled, and the curve is hidden. The read
            // sections are kept, but a file must be opened again before more of it can be merged.
            for (int i = 0; i < App.SECMAX; i++)
            {
                ViewSectionList[i].SecID = "";
                ViewSectionList[i].SelectIndex = -1;
                ViewSectionList[i].IsComboboxEnabled = false;
                ViewSectionList[i].LstTipString.Clear();
            }
            this.gridCurve.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 保存合并好的文件
        /// </summary>
        private void OnSave(object sender, RoutedEventArgs e)
        {
            // Same depth check as in OnCombineFile, followed by a date check. Convert.ToDateTime
            // throws on text it cannot parse, and any exception counts as an invalid date.
            if (string.IsNullOrEmpty(this.txtPileLen.Text) || !ShareElement.IsNumber(this.txtPileLen.Text, true, true))
            {
                MessageBox.Show("请输入正确的孔深！");
                return;
            }

            float curDepth = float.Parse(this.txtPileLen.Text);
            if (MyMath.GreaterThanEqual(curDepth, m_writeSectionList[0].Move / 1000.0f))
            {
                m_writeFileData.PileLen = curDepth;
            }
            else
            {
                MessageBox.Show("请输入正确的孔深！");
                return;
            }

            try
            {
                Convert.ToDateTime(this.txtDate.Text);
            }
            catch (Exception )
            {
                MessageBox.Show("请输入正确的日期！");
                return;
            }

            // Directory.GetParent gives the folder that contains App.CAppFile.StrFilePath, so the
            // dialog opens beside that path.
            SaveFileDialog dlg = new SaveFileDialog
            {
                Title = "另存为",
                Filter = "声波原始文件(*.CHT)|*.CHT",
                FileName = "",
                InitialDirectory = Directory.GetParent(App.CAppFile.StrFilePath).FullName,
                FilterIndex = 1,
                RestoreDirectory = true,
                CheckPathExists = false,
                DefaultExt = "CHT"
            };

            // If the dialog is cancelled, nothing changes and the merge stays in progress.
            var res = dlg.ShowDialog();
            if (res == true)
            {
                // write file
                this.m_writeFileData.Unit = this.cmbUnit.SelectedValue.ToString();
                this.m_writeFileData.Site = this.cmbSite.SelectedValue.ToString();
                this.m_writeFileData.Person = this.cmbPerson.SelectedValue.ToString();
                this.m_writeFileData.Date = this.txtDate.Text;
                this.m_writeFileData.Inst = this.txtInst.Text;
                this.m_writeFileData.Pileid = this.txtPileID.Text;
                this.m_writeFileData.PipeNum = m_readFileData.PipeNum;

                // Walks every pair for the tube count. Four tubes give six pairs, which fill slots
                // 0 to 5.
                for (int i = 2; i <= m_writeFileData.PipeNum; i++)
                {
                    for (int j = 1; j < i; j++)
                    {
                        // Same triangular slot as in OnCombineFile, with i as the destination tube
                        // and j as the source tube, both 1-based. Each slot's tube pair is
                        // rewritten from its position before saving.
                        int index = (i-1)*(i-2) / 2 + j - 1;

                        m_writeSectionList[index].SourPipe = j - 1;
                        m_writeSectionList[index].DestPipe = i - 1;

                        // The first test point with wave data decides. Equal depths keep the pair
                        // from the slot position. With a recorded first pair of 1-2 and three
                        // tubes, a shallower source gives 0/1. A deeper source gives (1+1)%3 = 2
                        // and (2+1)%3 = 0, which the swap turns into 0/2.
                        for (int k = 0; k < m_writeSectionList[index].TestPointList.Count; k++)
                        {
                            if (m_writeSectionList[index].TestPointList[k].WaveData != null)
                            {
                                if (MyMath.LessThan(m_writeSectionList[index].TestPointList[k].SourDepth, m_writeSectionList[index].TestPointList[k].DestDepth))
                                {
                                    m_writeSectionList[index].SourPipe = m_nXieSouIndex - 1;
                                    m_writeSectionList[index].DestPipe = m_nXieDesIndex - 1;
                                    break;
                                }
                                else if (MyMath.GreaterThan(m_writeSectionList[index].TestPointList[k].SourDepth, m_writeSectionList[index].TestPointList[k].DestDepth))
                                {
                                    m_writeSectionList[index].SourPipe = (m_nXieSouIndex + 1) % m_writeFileData.PipeNum;
                                    m_writeSectionList[index].DestPipe = (m_nXieDesIndex + 1) % m_writeFileData.PipeNum;
                                    // The swap keeps the source index at or below the destination
                                    // index.
                                    if (MyMath.GreaterThan(m_writeSectionList[index].SourPipe, m_writeSectionList[index].DestPipe))
                                    {
                                        int temp = m_writeSectionList[index].DestPipe;
                                        m_writeSectionList[index].DestPipe = m_writeSectionList[index].SourPipe;
                                        m_writeSectionList[index].SourPipe = temp;
                                    }
                                    break;
                                }
                                else
                                {
                                    break;
                                }

                            }
                        }

                    }
                }
                // Only valid slots are written, in slot order, so unfilled pairs leave no gap in
                // the saved list. The reader takes SI as the position in that list.
                List<CCklSection> tempList = new List<CCklSection>();
                // Filled slots are numbered in order. If only slots 0 and 2 are filled, they get
                // SectionIndex 0 and 1.
                for (int i = 0; i < m_writeSectionList.Count; i++)
                {
                    if (m_writeSectionList[i].IsValid)
                    {
                        m_writeSectionList[i].SectionIndex = tempList.Count;
                        tempList.Add(m_writeSectionList[i]);
                    }
                }

                // The controller writes the compacted list under the merged header. Clean then
                // resets the output state so a new merge can start, while the read file stays
                // loaded.
                CAppFileController fc = new CAppFileController()
                {
                    LstCCklSection = tempList,
                    CCklFileData = m_writeFileData
                };
                fc.SaveFile(dlg.FileName, false, true);

                this.Clean();
            }
        }
        
        /// <summary>
        /// 管数选择改变
        /// </summary>
        private void OnSelectChangePipeNum(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 means two tubes. This also runs when RefreshView sets SelectedIndex, and
            // each change of count discards the merge in progress through Clean.
            m_nPipeNum = this.cmbPipeNum.SelectedIndex + 2;
            this.Clean();
        }
        
        /// <summary>
        /// 清空按钮
        /// </summary>
        private void OnBtnClean(object sender, RoutedEventArgs e)
        {
            Clean();
        }

        /// <summary>
        /// 退出程序
        /// </summary>
        private void OnExit(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        // 读取数据文件
        private bool readFile(string filePath)
        {
            // Opens the file into a fresh controller. Nothing in the window changes until all
            // checks pass, so a false return leaves the state as it was.
            CAppFileController fc = new CAppFileController();
            if (!fc.OpenFile(filePath, false))
            {
                return false;
            }

            // From the second file on, its first section must match the first filled output slot
            // in sample length, sampling rate and step. The hole depth keeps the larger of the two.
            if (m_isCombine)
            {
                // Falls back to slot 0 if no slot is valid. m_isCombine can be set with every slot
                // empty when OnCombineFile stops on a tube-count error.
                CCklSection firstSection = m_writeSectionList.Find(p => p.IsValid) ?? m_writeSectionList[0];
                if (fc.LstCCklSection[0].DatLen != firstSection.DatLen)
                {
                    MessageBox.Show("请选择采样长度一致的文件！");
                    return false;
                }

                if (fc.LstCCklSection[0].SamplingFrequency != firstSection.SamplingFrequency)
                {
                    MessageBox.Show("请选择采样频率一致的文件！");
                    return false;
                }

                if (fc.LstCCklSection[0].Move != firstSection.Move)
                {
                    MessageBox.Show("请选择移距一致的文件！");
                    return false;
                }
                // For example, 12.5 against 15.0 keeps 15.0 as the output depth. Equal depths skip
                // the update.
                if (fc.CCklFileData.PileLen!= m_writeFileData.PileLen)
                {

                    m_writeFileData.PileLen = MyMath.GreaterThanEqual(fc.CCklFileData.PileLen, m_writeFileData.PileLen) ? fc.CCklFileData.PileLen : m_writeFileData.PileLen;
                }
            }

            // The tube count is taken from the file only before a merge starts and only in auto
            // mode. During a merge every file is mapped against the same count.
            if (!m_isCombine)
            {
                if (this.chkAutoPipe.IsChecked.Value)
                {
                    m_nPipeNum = fc.CCklFileData.PipeNum;
                }
            }
            
            // The read header is replaced by the new file's header, then given the current tube
            // count.
            this.m_readFileData = fc.CCklFileData;
            this.m_readFileData.PipeNum = m_nPipeNum;
            // Sections go in by position. The loop after this one empties the remaining slots so
            // sections from a previously read file don't linger.
            for(int i = 0; i < fc.LstCCklSection.Count; i++)
            {
                this.m_readSectionList[i] = fc.LstCCklSection[i];
            }
            for(int i = fc.LstCCklSection.Count; i < m_readSectionList.Count; i++)
            {
                this.m_readSectionList[i] = new CCklSection();
            }

            return true;
        }

        // 刷新界面
        private void RefreshView()
        {
            // A value missing from a combo is added before it is selected, so the options build up
            // across the files read.
            if (!this.cmbUnit.Items.Contains(m_fileInfo.Unit))
            {
                this.cmbUnit.Items.Add(m_fileInfo.Unit);
            }
            this.cmbUnit.SelectedItem = m_fileInfo.Unit;
            if (!this.cmbSite.Items.Contains(m_fileInfo.Site))
            {
                this.cmbSite.Items.Add(m_fileInfo.Site);
            }
            this.cmbSite.SelectedItem = m_fileInfo.Site;
            if (!this.cmbPerson.Items.Contains(m_fileInfo.Person))
            {
                this.cmbPerson.Items.Add(m_fileInfo.Person);
            }
            this.cmbPerson.SelectedItem = m_fileInfo.Person;
            this.txtDate.Text = m_fileInfo.Date;
            this.txtInst.Text = m_fileInfo.Inst;
            this.txtPileID.Text = m_fileInfo.Pileid;
            // Depth and diameter are shown with two decimals.
            this.txtPileLen.Text = m_fileInfo.PileLen.ToString("F2");
            this.txtPiled.Text = m_fileInfo.PipeD.ToString("F2");
            // In manual mode with a count already chosen, the combo is left alone and its count is
            // written back into the read header.
            if (this.chkAutoPipe.IsChecked.Value || this.cmbPipeNum.SelectedIndex == -1)
            {
                // Setting SelectedIndex raises OnSelectChangePipeNum when the index changes, and
                // that runs Clean and drops any merge in progress. A count below 2 gives -1 (no
                // selection); 3 tubes give index 1.
                this.cmbPipeNum.SelectedIndex = (m_fileInfo.PipeNum - 2 < -1) ? -1 : m_fileInfo.PipeNum - 2;
            }
            else
            {
                this.m_readFileData.PipeNum = this.cmbPipeNum.SelectedIndex + 2;
            }

            // The pore angle is shown only for a file read before a merge begins.
            if (!m_isCombine)
            {
                this.txtAPoreDeg.Text = m_fileInfo.APoreDeg.ToString();
            }

            // Rebuilds every row's options for the read file's tube count.
            this.updateSecList(this.m_readFileData.PipeNum);

            // The curve and ruler show only the first read section, over the speed-depth range
            // from the display settings. The label gives that section's pair 1-based.
            List<CDataTableInfo> viewData = MainWindow.getTableItemSource(this.m_readSectionList);
            this.curveSpeedDepth.setValue(viewData, this.m_readSectionList[0].TestPointList, App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveStart, App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveEnd);
            this.curveSpeedDepth.ReDraw(-1);
            this.rulerControl.setValue(viewData, App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveStart, App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveEnd);
            this.rulerControl.IsReDraw = true;
            this.labelCurveSecID.Content = (this.m_readSectionList[0].SourPipe + 1) + "-" + (this.m_readSectionList[0].DestPipe + 1);
            this.gridCurve.Visibility = Visibility.Visible;
        }

        // 清空
        private void Clean()
        {
            // Resets each row, output slot and slot label, and the output header. m_readFileData
            // and m_readSectionList are not touched, so the curve is hidden but the data read is
            // kept.
            for (int i = 0; i < App.SECMAX; i++)
            {
                ViewSectionList[i].SecID = "";
                ViewSectionList[i].SelectIndex = -1;
                ViewSectionList[i].IsComboboxEnabled = false;
                ViewSectionList[i].LstTipString.Clear();

                this.m_writeFileData = new CCklFile();
                this.m_writeSectionList[i] = new CCklSection();

                this.NewSectionIDList[i].NewSecText = "";
            }
            this.m_isCombine = false;
            this.gridCurve.Visibility = Visibility.Collapsed;
        }

        // 刷新截面下拉列表
        private void updateSecList(int pipeNum)
        {
            // For each valid read section, the row's label shows its own pair 1-based. When
            // AltitudeIntercept is 0, the options are every pair up to pipeNum whose output slot
            // is still empty. Otherwise a single option comes from the first valid test point.
            // "不并入" is always added last. With three tubes and slot 0 filled, the options are
            // "1-3", "2-3" and "不并入".
            for (int i = 0; i < App.SECMAX; i++)
            {
                this.ViewSectionList[i].LstTipString.Clear();

                if (m_readSectionList[i].IsValid)
                {
                    ViewSectionList[i].SecID = (this.m_readSectionList[i].SourPipe + 1) + "-" + (this.m_readSectionList[i].DestPipe + 1);
                    if (this.m_readSectionList[i].AltitudeIntercept == 0)
                    {
                        for (int nxie1 = 1; nxie1 < pipeNum; nxie1++)
                        {
                            for (int nxie2 = nxie1 + 1; nxie2 <= pipeNum; nxie2++)
                            {
                                // This is the same triangular slot formula as in OnCombineFile, so
                                // pairs merged from earlier files are not offered again.
                                if (!m_writeSectionList[(nxie2 - 1)*(nxie2 - 2) / 2 + (nxie1 - 1)].IsValid)
                                {
                                    ViewSectionList[i].LstTipString.Add(nxie1 + "-" + nxie2);
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int j = 0; j < m_readSectionList[i].TestPointList.Count; j++)
                        {
                            CCklTestPoint testPoint = m_readSectionList[i].TestPointList[j];
                            if (testPoint.IsValid)
                            {
                                // A source shallower than the destination gives "发射在上". Equal or
                                // deeper gives "发射在下".
                                if (MyMath.LessThan(testPoint.SourDepth, testPoint.DestDepth))
                                {
                                    ViewSectionList[i].LstTipString.Add("发射在上");
                                    break;
                                }
                                else
                                {
                                    ViewSectionList[i].LstTipString.Add("发射在下");
                                    break;
                                }
                            }
                        }
                    }
                    ViewSectionList[i].LstTipString.Add("不并入");
                    // Row i starts on its i-th entry, or on the last ("不并入") where it has fewer.
                    ViewSectionList[i].SelectIndex = Math.Min(i, ViewSectionList[i].LstTipString.Count - 1);
                    ViewSectionList[i].IsComboboxEnabled = true;

                    // Counts the output slots already filled, judged by their non-empty label
                    // text.
                    int newSecNum = 0;
                    for (int m = 0; m < NewSectionIDList.Count; m++)
                    {
                        if (!string.IsNullOrEmpty(NewSectionIDList[m].NewSecText))
                        {
                            newSecNum++;
                        }
                    }
                    // Rows at or past the count computed from m_nPipeNum through MyMath.JieCheng,
                    // minus the slots already filled, start on "不并入".
                    if (i >= MyMath.JieCheng(m_nPipeNum) / MyMath.JieCheng(2) / MyMath.JieCheng(m_nPipeNum-2) - newSecNum)
                    {
                        ViewSectionList[i].SelectIndex = ViewSectionList[i].LstTipString.Count - 1;
                    }
                }
                else
                {
                    // Rows with no valid section are blanked and disabled.
                    ViewSectionList[i].SecID = "";
                    ViewSectionList[i].IsComboboxEnabled = false;
                    ViewSectionList[i].SelectIndex = -1;
                }
            }
        }
        /// <summary>
        /// Builds the root "Drives" node, which is expanded when a start path is given, and hangs
        /// the fixed drives under it.
        /// </summary>
        private void load_directory(string currentFilePath)
        {
            TreeViewItem myComputer = new TreeViewItem() { Tag = "Drives", Header = "Drives" };
            if (!string.IsNullOrEmpty(currentFilePath))
            {
                myComputer.IsExpanded = true;
            }
            this.treeView.Items.Add(myComputer);
            this.add_panfu(myComputer, currentFilePath);

        }

        /// <summary>
        /// Only fixed drives are listed. The "*" child gives each drive node an expander before its
        /// contents are read. For "D:\data\a.CHT", the first segment "D:" plus "\" matches the
        /// drive named "D:\", and that drive is opened toward the file.
        /// </summary>
        private void add_panfu(TreeViewItem topNode, string currentFilePath)
        {
            foreach (DriveInfo info in DriveInfo.GetDrives())
            {
                if (info.DriveType == DriveType.Fixed)
                {
                    TreeViewItem item = new TreeViewItem()
                    {
                        Tag = info,
                        Header = "本地磁盘(" + info.ToString().Replace("\\", "") + ")"
                    };
                    item.Items.Add("*");
                    if (!string.IsNullOrEmpty(currentFilePath))
                    {
                        if (currentFilePath.Split('\\')[0] + "\\" == info.Name)
                        {
                            item.IsExpanded = true;
                            openSpecialPath(info, currentFilePath, item);
                        }
                    }
                    topNode.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Replaces the "*" placeholder with the folder's .CHT files and subfolders, each subfolder
        /// with its own placeholder. It recurses into every subfolder whose name occurs anywhere in
        /// filePath, so similar names can open more than one branch.
        /// </summary>
        private void openSpecialPath(object obj, string filePath, TreeViewItem item)
        {
            DirectoryInfo info;
            if (obj is DriveInfo)
            {
                info = ((DriveInfo)obj).RootDirectory;
            }
            else
            {
                info = (DirectoryInfo)obj;
            }
            item.Items.RemoveAt(0);


            try
            {
                foreach (FileSystemInfo subInfo in info.GetFileSystemInfos())
                {
                    // The == comparison is case-sensitive, so only files with the exact extension
                    // ".CHT" are listed.
                    if ((subInfo) is FileInfo && subInfo.Extension == ".CHT")
                    {
                        if (filePath == subInfo.FullName)
                        {
                            item.IsExpanded = true;
                        }
                        TreeViewItem fileItem = new TreeViewItem();
                        fileItem.Tag = subInfo;
                        fileItem.Header = subInfo.ToString();
                        item.Items.Add(fileItem);
                    }
                    else if (subInfo is DirectoryInfo)
                    {
                        TreeViewItem folderItem = new TreeViewItem();
                        folderItem.Tag = subInfo;
                        folderItem.Header = subInfo.ToString();
                        folderItem.Items.Add("*");
                        item.Items.Add(folderItem);
                        if (filePath.Contains(subInfo.Name))
                        {
                            item.IsExpanded = true;
                            openSpecialPath(subInfo, filePath, folderItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("获取本次磁盘目录错误" + ex.Message);
            }

        }

        /// <summary>
        /// Expanded bubbles up from nested items, so OriginalSource is the item that was actually
        /// opened. Drive and folder nodes are re-listed on every expansion, which replaces the
        /// placeholder or the earlier listing.
        /// </summary>
        private void TreeView_Expanded(object sender, RoutedEventArgs e)
        {

            TreeViewItem tvi = (TreeViewItem)e.OriginalSource;
            if (tvi.Tag.ToString() == "Drives" || tvi.Tag.GetType() == typeof(FileInfo))
            {
                return;
            }
            tvi.Items.Clear();
            DirectoryInfo info;
            if (tvi.Tag is DriveInfo)
            {
                info = ((DriveInfo)tvi.Tag).RootDirectory;
            }
            else
            {
                info = (DirectoryInfo)tvi.Tag;
            }

            try
            {
                foreach (FileSystemInfo subInfo in info.GetFileSystemInfos())
                {
                    if ((subInfo) is FileInfo && subInfo.Extension == ".CHT")
                    {
                        TreeViewItem fileItem = new TreeViewItem();
                        fileItem.Tag = subInfo;
                        fileItem.Header = subInfo.ToString();
                        tvi.Items.Add(fileItem);
                    }
                    else if (subInfo is DirectoryInfo)
                    {
                        TreeViewItem folderItem = new TreeViewItem();
                        folderItem.Tag = subInfo;
                        folderItem.Header = subInfo.ToString();
                        folderItem.Items.Add("*");
                        tvi.Items.Add(folderItem);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("获取本次磁盘目录错误" + ex.Message);
            }
        }
        #endregion

        #region 属性更改通知

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 属性更改通知
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            // The handler is copied into no local, so it is read twice, once for the null test and
            // once for the call.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }

    /// <summary>
    /// One row of the section list: the section's pair label, its option list, the selected option
    /// and whether the combo is enabled. Each setter raises PropertyChanged for the bound row.
    /// LstTipString is edited in place, and its own collection events update the combo.
    /// </summary>
    public class viewSection : INotifyPropertyChanged
    {
        #region 定义属性
        // 截面文本
        public string SecID
        {
            get { return strsecID; }
            set
            {
                strsecID = value;
                this.OnPropertyChanged("SecID");
            }
        }
        // 下拉框状态
        public bool IsComboboxEnabled
        {
            get { return bIsComboboxEnabled; }
            set
            {
                bIsComboboxEnabled = value;
                this.OnPropertyChanged("IsComboboxEnabled");
            }
        }
        // 选中项索引
        public int SelectIndex
        {
            get { return nSelectIndex; }
            set
            {
                nSelectIndex = value;
                this.OnPropertyChanged("SelectIndex");
            }
        }

        // 截面下拉列表
        public ObservableCollection<string> LstTipString
        {
            get { return lstTipString; }
            set
            {
                lstTipString = value;
                this.OnPropertyChanged("LstTipString");
            }
        }
        #endregion

        #region
        private string strsecID { get; set; } = "";
        /// <summary>
        /// New rows start enabled with no selection. updateSecList and Clean set both fields
        /// explicitly.
        /// </summary>
        private bool bIsComboboxEnabled { get; set; } = true;
        private int nSelectIndex { get; set; } = -1;
        private ObservableCollection<string> lstTipString { get; set; } = new ObservableCollection<string>();
        #endregion

        #region Implementation of INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }

    /// <summary>
    /// Label of one output slot in the second list. It is set by OnCombineFile and blanked by
    /// Clean.
    /// </summary>
    public class SecTrans: INotifyPropertyChanged
    {
        #region 定义属性
        /// <summary>
        /// Raises PropertyChanged on each set so the bound list shows the new text.
        /// </summary>
        public string NewSecText
        {
            get { return m_strNewSecText; }
            set
            {
                m_strNewSecText = value;
                this.OnPropertyChanged("NewSecText");
            }
        }
        private string m_strNewSecText { get; set; } = "";
        #endregion

        #region Implementation of INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }

}
