/*
 * Lists wave rows in a data grid bound to DataInfos. The rows are filtered to the first section's
 * NumberIndex range, from Head to End inclusive. initIndex loads the rows and selects the first.
 * refreshTableData either reloads every row or replaces one row, then selects the grid row that
 * matches an absolute index. A selection made in the grid is reported through ActionClickDataRow
 * with that row's NumberIndex. Both load methods do nothing when the open file has no sections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TELLEVIK.Models;
using TELLEVIK.Models.FileFormat;
using System.Collections.ObjectModel;

namespace TELLEVIK
{
    /// <summary>
    /// 波形列表
    /// </summary>
    public partial class DataForm : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Receives the selected row's NumberIndex and a flag; the grid handler here always passes
        /// false.
        /// </summary>
        public System.Action<int,bool> ActionClickDataRow;
        private ObservableCollection<CDataTableInfo> m_DataInfos { get; set; } = new ObservableCollection<CDataTableInfo>();
        public DataForm()
        {
            this.InitializeComponent();
            // The control is its own DataContext, so the grid binds to the DataInfos property
            // below.
            this.DataContext = this;
        }

        public ObservableCollection<CDataTableInfo> DataInfos
        {
            get { return this.m_DataInfos; }
            // Replacing the whole collection raises PropertyChanged so the bound grid switches to
            // the new rows; edits inside the collection are announced by the collection itself.
            set
            {
                m_DataInfos = value;
                this.OnPropertyChanged("DataInfos");
            }
        }

        public void initIndex(List<CDataTableInfo> dataTableInfos)
        {
            if (App.CAppFile.LstCCklSection.Count<=0)
            {
                return;
            }
           
            int nStartIndex = App.CAppFile.LstCCklSection[0].Head;
            int nEndIndex = App.CAppFile.LstCCklSection[0].End;
            // Keeps NumberIndex from Head through End inclusive. For example, Head 100 and End 199
            // keep 100 rows.
            DataInfos = new ObservableCollection<CDataTableInfo>(dataTableInfos.Where(p => p.NumberIndex >= nStartIndex && p.NumberIndex < nEndIndex + 1));
            scrollToSelectIndex(0);
        }

        public void refreshTableData(List<CDataTableInfo> dataTableInfos,int selectedIndex,bool isFreshAllSource)
        {
            if (App.CAppFile.LstCCklSection.Count<=0)
            {
                return;
            }
            int nStartIndex = App.CAppFile.LstCCklSection[0].Head;
            int nEndIndex = App.CAppFile.LstCCklSection[0].End;
            // selectedIndex is an absolute NumberIndex. Subtracting Head gives the row position,
            // which is clamped to 0..Count-1. For example, Head 100 and index 103 give row 3. The
            // clamp uses the row count after any reload.
            int nSelectedIndex = selectedIndex - nStartIndex < 0 ? 0 : selectedIndex - nStartIndex;

            if (isFreshAllSource)
            {
                DataInfos = new ObservableCollection<CDataTableInfo>(dataTableInfos.Where(p => p.NumberIndex >= nStartIndex && p.NumberIndex < nEndIndex + 1));
            }
            // Clamps the row to the last row; an empty list gives -1, which leaves the grid with
            // no selection.
            nSelectedIndex = nSelectedIndex >= DataInfos.Count ? DataInfos.Count - 1 : nSelectedIndex;
            if (!isFreshAllSource)
            {
                // The passed list is indexed by the absolute selectedIndex, so the intended row is
                // found only when list positions equal NumberIndex. The grid row that gets
                // replaced is the computed position.
                refreshOneRow(dataTableInfos[selectedIndex], nSelectedIndex);
            }
            gDataGrid.SelectedIndex = nSelectedIndex;
        }

        public void refreshOneRow(CDataTableInfo info,int nIndex) 
        {
            // The row is swapped for a new object rather than edited in place, so the
            // ObservableCollection raises a replace notification and the grid redraws that row.
            DataInfos[nIndex] = new CDataTableInfo()
            {
                Depth = info.Depth,
                NumberIndex = info.NumberIndex,
                SpanDifference = info.SpanDifference,
                SpanSectionS0 = info.SpanSectionS0,
                SpanSectionS1 = info.SpanSectionS1,
                TimeDifference = info.TimeDifference,
                TimeSectionS0 = info.TimeSectionS0,
                TimeSectionS1 = info.TimeSectionS1,
                WaveS0Data = info.WaveS0Data,
                WaveS1Data = info.WaveS1Data,
                WaveVelocityDifference = info.WaveVelocityDifference
            };
        }

        public void scrollToSelectIndex(int nIndex)
        {
            // If the row is already selected, or there are no rows, nothing is scrolled.
            if (gDataGrid.SelectedIndex == nIndex || gDataGrid.Items.Count == 0)
            {
                return;
            }
            gDataGrid.SelectedIndex = nIndex;
            object o = gDataGrid.SelectedItem;
            // Scrolling to the last row and then back to the selected row leaves a row that lay
            // below the view at the top of the view.
            gDataGrid.ScrollIntoView(gDataGrid.Items[gDataGrid.Items.Count - 1]);
            gDataGrid.ScrollIntoView(o);
        }

        /// <summary>
        /// 当单元格选择改变时更新选择项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdateCurrentSelectItem(object sender, SelectedCellsChangedEventArgs e)
        {
            CDataTableInfo selectedItem= (CDataTableInfo)gDataGrid.SelectedItem;
            if (selectedItem == null)
                return;

            ActionClickDataRow?.Invoke(selectedItem.NumberIndex,false);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show the zero-based position in the filtered list, not NumberIndex.
            e.Row.Header = e.Row.GetIndex();
        }
    }
}
