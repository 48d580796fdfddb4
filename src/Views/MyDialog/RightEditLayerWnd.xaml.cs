/*
 * Dialog that edits the depth boundaries of the right-table layers. Init copies only the depths of
 * the given layers, sorted ascending, into a working list. A parallel list of names fills the list
 * box, and its selected index addresses the working list. Add, delete and end-depth edits change
 * only the working list. On closing the user is asked whether to save; a confirmed save that
 * passes validation replaces App.CAppFile.LstCklRightLayers, carrying over computed values from
 * old layers of equal depth. Whatever the choice, actionRedrawRightTable then receives the app's
 * current layer list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TELLEVIK.Models.FileFormat;
using TELLEVIK.Tools;

namespace TELLEVIK.Views.MyDialog
{
    /// <summary>
    /// RightEditLayerWnd.xaml 的交互逻辑
    /// </summary>
    public partial class RightEditLayerWnd : Window
    {
        #region 字段
        /// <summary>
        /// Working copy; the app list is replaced only in saveModify.
        /// </summary>
        private List<CCklRightLayer> m_cCklRightLayers = new List<CCklRightLayer>(); //编辑右表分层列表
        /// <summary>
        /// Only labels: the count tracks the working list, and a name's position, not its text,
        /// ties it to a layer.
        /// </summary>
        private ObservableCollection<string> m_lstLayerName { get; set; } = new ObservableCollection<string>(); //分层名
        /// <summary>
        /// Written by saveModify only when saving; Window_Closing reads it to keep the window open.
        /// </summary>
        private bool isLayerCorrect;//检测分层是否合理
        #endregion 

        #region 事件
        public Action<List<CCklRightLayer>> actionRedrawRightTable;//重绘右表事件
        #endregion 
        public RightEditLayerWnd()
        {
            InitializeComponent();
            // The list box shows this collection itself, so Add and Remove on it appear without
            // reassigning ItemsSource.
            lstLayer.ItemsSource = ListLayerName;
        }

        /// <summary>
        ///  初始化右表分层编辑窗口
        /// </summary>
        /// <param name="cCklRightLayer"></param>
        public void Init(List<CCklRightLayer> cCklRightLayer)
        {
            setEnable(false);
            lstLayer.SelectedIndex = -1;
            if (cCklRightLayer.Count <= 0) return;

            //按深度由小到大排序
            List<CCklRightLayer> lst = cCklRightLayer.OrderBy(p => p.Depth).ToList();
            for (int i = 0; i < lst.Count; i++)
            {
                // Only the depth is copied; the other values are restored from the app list by
                // depth when saving.
                m_cCklRightLayers.Add(new CCklRightLayer
                {
                    Depth = lst[i].Depth
                });
                m_lstLayerName.Add($"分层{i + 1}");
            }
        }


        /// <summary>
        /// 新增分层
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addLayer(object sender, RoutedEventArgs e)
        {
            if (lstLayer.SelectedIndex == -1)
            {
                // With no selection, a layer with end depth 0 is appended. Otherwise it is
                // inserted right after the selected one, e.g. layers A, B, C with B selected
                // become A, B, new, C.
                m_cCklRightLayers.Add(new CCklRightLayer { Depth = 0 });
            }
            else
            {
                CCklRightLayer[] cCklRightLayers = m_cCklRightLayers.ToArray();
                CCklRightLayer[] tmpLst = new CCklRightLayer[cCklRightLayers.Count() + 1];
                for (int i = 0; i < tmpLst.Length; i++)
                {
                    if (i <= lstLayer.SelectedIndex)
                    {
                        tmpLst[i] = cCklRightLayers[i];
                        continue;
                    }
                    if (i == lstLayer.SelectedIndex + 1)
                    {
                        tmpLst[i] = new CCklRightLayer
                        {
                            Depth = 0
                        };
                        continue;
                    }
                    tmpLst[i] = cCklRightLayers[i - 1];
                }
                m_cCklRightLayers = tmpLst.ToList(); 
            }

            // Names are positional, so one more name is appended wherever the layer went.
            m_lstLayerName.Add($"分层{m_cCklRightLayers.Count}");
        }

        /// <summary>
        /// 删除分层
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void deleteLayer(object sender, RoutedEventArgs e)
        {
            if (lstLayer.SelectedIndex == -1)
            {
                MessageBox.Show("请先选择分层！");
                return;
            }
            // The selected layer is removed but the last name is dropped, which keeps the names
            // numbered 1 to n for the remaining layers.
            m_cCklRightLayers.Remove(m_cCklRightLayers[lstLayer.SelectedIndex]);
            m_lstLayerName.Remove(m_lstLayerName[m_lstLayerName.Count - 1]);
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The answer decides both whether to save and whether validation may block closing.
            DoubleChoiceWnd widget = new DoubleChoiceWnd("确认","是否要保存此次修改？",240);
            widget.ShowDialog();
            //若窗口设置项合理则关闭，否则不关闭
            saveModify((bool)widget.DialogResult == true);
            // Only a confirmed save with invalid layers keeps the window open; declining closes it
            // with the app list unchanged.
            if ((bool)widget.DialogResult == true && !isLayerCorrect)
            {
                e.Cancel = true;
            }
            else
            {
                e.Cancel = false;
            }
        }

        /// <summary>
        /// 选择分层
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chooseLayer(object sender, SelectionChangedEventArgs e)
        {
            setEnable(true);
            ListBox lb = (sender as ListBox);
            if (lb.SelectedIndex == -1) return;
            // The first layer starts at the depth of the first valid test point of section 0, or
            // at 0 when there is none; every other layer starts where the previous one ends.
            if (lb.SelectedIndex == 0)
            {
                txtStart.Text = (App.CAppFile.LstCCklSection[0].TestPointList
                    .Where(p => p.IsValid == true)
                    .FirstOrDefault()?
                    .SourDepth ?? 0).ToString("F2");
            }
            else
            {
                txtStart.Text = m_cCklRightLayers[lb.SelectedIndex - 1].Depth.ToString("F2");
            }
            // Setting this text raises endDepthChanged, which writes back the depth parsed from
            // two decimals, so selecting a layer rounds its depth, e.g. 3.456 becomes 3.46.
            txtEnd.Text = m_cCklRightLayers[lb.SelectedIndex].Depth.ToString("F2");
        }

        /// <summary>
        /// 右表分层结束深度控件TextChanged事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void endDepthChanged(object sender, TextChangedEventArgs e)
        {
            if (!ShareElement.IsNumber(txtEnd.Text, true, true))
            {
                System.Windows.MessageBox.Show("请输入合法数字");
                return;
            }
            if (lstLayer.SelectedIndex < 0)
                return;
            m_cCklRightLayers[lstLayer.SelectedIndex].Depth = float.Parse(txtEnd.Text);
        }

        /// <summary>
        /// 保存修改
        /// </summary>
        /// <param name="isSave"></param>
        private void saveModify(bool isSave)
        {
            if(isSave)
            {
                // Validation runs only when saving, and it may show one message for each failing
                // pair.
                isLayerCorrect = isLayerValid();
                if(isLayerCorrect)
                {
                    for(int i = 0; i < m_cCklRightLayers.Count(); i++)
                    {
                        //深度相等的分层，赋相同的值
                        CCklRightLayer c = App.CAppFile.LstCklRightLayers.Where(p => p.Depth == m_cCklRightLayers[i].Depth).FirstOrDefault();
                        // The match uses exact float equality, so a new layer, or one whose end
                        // depth changed, keeps default values for these fields.
                        if (c == null)
                            continue;
                        m_cCklRightLayers[i].AcousticInterpretation = c.AcousticInterpretation;
                        m_cCklRightLayers[i].AverageSpeed = c.AverageSpeed;
                        m_cCklRightLayers[i].AverageTransverseSpeed = c.AverageTransverseSpeed;
                        m_cCklRightLayers[i].ConvertedCapacity = c.ConvertedCapacity;
                        m_cCklRightLayers[i].Density = c.Density;
                        m_cCklRightLayers[i].DynamicElasticModulus = c.DynamicElasticModulus;
                        m_cCklRightLayers[i].IntegrityIndex = c.IntegrityIndex;
                        m_cCklRightLayers[i].ParamPoissonRatio = c.ParamPoissonRatio;
                        m_cCklRightLayers[i].PoissonRatio = c.PoissonRatio;
                        m_cCklRightLayers[i].RockWaveSpeed = c.RockWaveSpeed;
                    }
                    // The working list object itself becomes the app list.
                    App.CAppFile.LstCklRightLayers = m_cCklRightLayers;
                }
            }
            // Runs whether or not a save happened or passed, so the table is redrawn from whatever
            // the app list now holds.
            this.actionRedrawRightTable?.Invoke(App.CAppFile.LstCklRightLayers);
        }

        /// <summary>
        /// 设置输入框的使能状态
        /// </summary>
        /// <param name="isEnable"></param>
        private void setEnable(bool isEnable)
        {
            // The start box is always disabled, because a layer's start comes from the previous
            // layer or from the first valid test point.
            txtStart.IsEnabled = false;
            txtEnd.IsEnabled = isEnable;
        }

        /// <summary>
        /// 检测分层是否合理
        /// </summary>
        /// <returns></returns>
        private bool isLayerValid()
        {
            bool isValid = true;
            // An empty list passes, so saving with no layers leaves the app list empty.
            if (m_cCklRightLayers.Count <= 0)
                return true;

            // Checks each adjacent pair without stopping early: end depths must rise strictly and
            // differ by at least 0.5. Depths 1.0 and 1.3 fail only the gap test, 2.0 and 1.0 fail
            // only the order test, and 2.0 and 1.8 fail both, showing two messages.
            for (int i = 0; i < m_cCklRightLayers.Count - 1; i++)
            {
                if (MyMath.LessThanEqual(m_cCklRightLayers[i + 1].Depth, m_cCklRightLayers[i].Depth))
                {
                    DoubleChoiceWnd dcWnd2 = new DoubleChoiceWnd("确认", $"第{i + 2}层的深度的结束位置不能比第{i + 1}层的深度的结束值小！", 400);
                    dcWnd2.ShowDialog();
                    isValid = false;
                }
                if (MyMath.LessThan(Math.Abs(m_cCklRightLayers[i + 1].Depth - m_cCklRightLayers[i].Depth), 0.5f))
                {
                    DoubleChoiceWnd dcWnd = new DoubleChoiceWnd("确认", $"第{i + 2}层和第{i + 1}层之间的距离不能小于0.5！",320);
                    dcWnd.ShowDialog();
                    isValid = false;
                }
            }
            return isValid;
        }
        #region 属性通知
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            handler?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public ObservableCollection<string> ListLayerName
        {
            get { return m_lstLayerName; }
            set
            {
                m_lstLayerName = value;
                this.OnPropertyChanged("ListLayerName");
            }
        }
        #endregion
    }
}
