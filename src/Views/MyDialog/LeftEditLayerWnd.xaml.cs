/*
 * Edits the list of geological layers shown in the left table, where each layer has a bottom
 * depth, a description and a legend image chosen by name. Init copies the given layers, sorted by
 * bottom depth, into a working list, and the list box rows are only position labels over that
 * list. Selecting a row loads its depths, text and image into the editors, whose change handlers
 * write back into the selected entry. The working list reaches App.CAppFile only through
 * saveModify, after isLayerValid passes. modifySource previews the list, and every close path
 * redraws the table from App.CAppFile.
 */
using TELLEVIK.Models.FileFormat;
using TELLEVIK.Tools;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;

namespace TELLEVIK.Views.MyDialog
{
    /// <summary>
    /// LeftEditLayerWnd.xaml 的交互逻辑
    /// </summary>
    public partial class LeftEditLayerWnd : Window
    {
        /// <summary>
        /// Receives the layers to draw. It is called with the working list for previews and with
        /// App.CAppFile's list after a save or discard.
        /// </summary>
        public Action<List<CCklLeftLayer>> actionRedrawLeftTable;

        /// <summary>
        /// Result of the last isLayerValid run. confirm and Window_Closing read it to decide
        /// whether the close may go ahead.
        /// </summary>
        private bool isLayerCorrect;

        /// <summary>
        /// Row labels for lstLayer. They number positions, one per entry in m_cCklLeftLayers, and
        /// are not tied to any particular layer.
        /// </summary>
        private ObservableCollection<string> m_lstLayerName { get; set; } = new ObservableCollection<string>();
        public ObservableCollection<string> ListLayerName
        {
            get
            {
                return this.m_lstLayerName;
            }
            set
            {
                this.m_lstLayerName = value;
                OnPropertyChanged("ListLayerName");

            }
        }
        /// <summary>
        /// Cleared by confirm so that Window_Closing skips the save prompt after a save that
        /// already passed.
        /// </summary>
        private bool isOpenConfirmDialog = true;
        /// <summary>
        /// Each entry is both the combo box text and the legend bitmap's file name, so chooseLayer
        /// can find the entry again from a stored path's file name.
        /// </summary>
        private List<string> imgDescriptions = new List<string>() {"冲填土","粉土","粉质亚砂土","粉质亚粘土","粉质粘土","耕表土","红粘土","黄土","黄土状亚砂土","黄土状亚粘土","软粘土","砂质粉土","素填土","亚砂土","淤泥质亚粘土","淤泥质粘土","杂填土","粘土","粘质粉土","安山岩","白云岩","白云质大理岩","白云质灰岩","板岩","变粒岩","变质砂岩","粗砂","大理岩","断层角砾岩","断层泥","粉砂","粉砂岩","粉细砂","钙质砾岩","钙质砂岩","钙质页岩","橄榄岩","硅质岩","花岗岩","辉长岩","辉岩","角跞","角砾岩","角闪岩","块石","砾粗砂","砾砂","砾岩","流纹岩","卵石","煤","泥灰岩","泥炭","泥岩","泥质灰岩","泥质砂岩","片麻岩","片岩","漂石","千枚岩","强风化","软粘土","砂砾岩","砂岩","砂质页岩","闪长岩","闪岩","石膏","石灰岩","石英片岩","石英岩","碎石","微风化","细砂","玄武岩","盐岩","页岩","淤泥","圆砾","正长岩","中粗砂","中风化","中砂","中细砂","素混凝土","钢筋混凝土","钢筋混凝土" };
        /// <summary>
        /// Working copy of the layers. Edits here reach App.CAppFile only when saveModify stores
        /// the list.
        /// </summary>
        List<CCklLeftLayer> m_cCklLeftLayers = new List<CCklLeftLayer>();

        public LeftEditLayerWnd()
        {
            InitializeComponent();
            cmbImg.ItemsSource = this.imgDescriptions;
            lstLayer.ItemsSource = ListLayerName;
        }
        public void Init(List<CCklLeftLayer> cCklLeftLayers)
        {
            // The editors stay disabled until a row is chosen, and the image is cleared.
            setEnable(false);
            cmbImg.SelectedIndex = 0;
            lstLayer.SelectedIndex = -1;
            imgRock.Source = new BitmapImage();

            if (cCklLeftLayers.Count <= 0)
            {
                return;
            }
            //按深度大小顺序排序
            List<CCklLeftLayer> sortedLst = cCklLeftLayers.OrderBy(p => p.LayerBottomDepth).ToList<CCklLeftLayer>();

            for (int i = 0; i < sortedLst.Count; i++)
            {
                // Copies the three fields into new objects, so the caller's layers stay unchanged.
                m_cCklLeftLayers.Add(new CCklLeftLayer()
                { 
                    GeotechnicalProperties = sortedLst[i].GeotechnicalProperties,
                    ImgPath = sortedLst[i].ImgPath,
                    LayerBottomDepth = sortedLst[i].LayerBottomDepth
                });
                m_lstLayerName.Add("分层" + (i+1));
            }
            
        }

        private void addLayer(object sender, RoutedEventArgs e)
        {
            // With no selection, the new layer goes at the end with a bottom depth of 0.
            if (lstLayer.SelectedIndex == -1)
            {
                m_cCklLeftLayers.Add(new CCklLeftLayer() { LayerBottomDepth = 0 });
            }
            else
            {
                CCklLeftLayer[] tmpCCklLeftLayer = m_cCklLeftLayers.ToArray();
                CCklLeftLayer[] newCCklLeftLayer = new CCklLeftLayer[tmpCCklLeftLayer.Count() + 1];
                // Inserts the new layer right after the selected row. With 3 layers and row 1
                // selected, the result is old 0, old 1, new, old 2.
                for (int i = 0; i < newCCklLeftLayer.Length; i++)
                {
                    if (i <= lstLayer.SelectedIndex)
                    {
                        newCCklLeftLayer[i] = tmpCCklLeftLayer[i];
                    }
                    else if (i == lstLayer.SelectedIndex + 1)
                    {
                        newCCklLeftLayer[i] = new CCklLeftLayer() { LayerBottomDepth = 0 };
                    }
                    else
                    {
                        newCCklLeftLayer[i] = tmpCCklLeftLayer[i - 1];
                    }
                }
                m_cCklLeftLayers = newCCklLeftLayer.ToList<CCklLeftLayer>();
            }
            // The new label goes at the end because labels only number rows. The new layer's depth
            // of 0 fails isLayerValid while it sits after a layer deeper than 0, until an end
            // depth is typed.
            m_lstLayerName.Add("分层" + m_cCklLeftLayers.Count);
        }
        private void deleteLayer(object sender, RoutedEventArgs e)
        {
            if (lstLayer.SelectedIndex == -1)
            {
                MessageBox.Show("请先选择分层！");
                return;
            }
            // Removes the selected layer but the last label, since labels only number rows by
            // position. The row left at the selection now holds the next layer, so it is shown.
            m_cCklLeftLayers.Remove(m_cCklLeftLayers[lstLayer.SelectedIndex]);
            m_lstLayerName.Remove(m_lstLayerName[m_lstLayerName.Count - 1]);
            chooseLayer(lstLayer, null);
        }

        private void modifySource(object sender, RoutedEventArgs e)
        {
            // Preview only: the working list is drawn but not stored in App.CAppFile.
            isLayerCorrect = isLayerValid();
            if (isLayerCorrect)
            {
                actionRedrawLeftTable?.Invoke(m_cCklLeftLayers);
            }
        }

        private void confirm(object sender, RoutedEventArgs e)
        {
            // saveModify sets isLayerCorrect. On an invalid list, the window stays open after
            // isLayerValid has shown its messages.
            saveModify(true);
            if (isLayerCorrect)
            {
                isOpenConfirmDialog = false;
                Close();
            }
            
        }

        private void chooseImg(object sender, SelectionChangedEventArgs e)
        {
            ComboBox chooseBox = sender as ComboBox;

            if (chooseBox.SelectedIndex < 0)
            {
                imgRock.Source = new BitmapImage();
                return;
            }

            // The legend file is looked up by name in a folder under the current working
            // directory.
            string strAbsoluteImgPath = Directory.GetCurrentDirectory() + "\\地质图例\\" + chooseBox.SelectedItem + ".bmp";
            // A missing file shows a message and leaves both the image and the layer's path as
            // they were.
            if (!File.Exists(strAbsoluteImgPath))
            {
                MessageBox.Show("文件：" + strAbsoluteImgPath + "不存在");
                return;
            }
            imgRock.Source = new BitmapImage(new Uri(strAbsoluteImgPath, UriKind.Absolute));

            if (lstLayer.SelectedIndex >= 0)
            {
                // This also runs when chooseLayer sets cmbImg, which rewrites the path from the
                // current directory and the chosen name.
                m_cCklLeftLayers[lstLayer.SelectedIndex].ImgPath = strAbsoluteImgPath;
            }
        }

        private void chooseLayer(object sender, SelectionChangedEventArgs e)
        {
            // Enables the editors before the selection is checked, so they are enabled even with
            // no row selected.
            setEnable(true);

            ListBox chooseBox = sender as ListBox;
            if (chooseBox.SelectedIndex == -1)
            {
                return;
            }

            //显示层深
            if (chooseBox.SelectedIndex == 0)
            {
                // The first layer starts at the first valid test point depth of section 0, or at
                // 0 when no point is valid.
                txtStart.Text = (App.CAppFile.LstCCklSection[0].TestPointList
                                .Where(p => p.IsValid).FirstOrDefault()?.SourDepth ?? 0).ToString("F2");
            }
            else
            {
                // A layer starts at the previous layer's bottom depth. With bottoms 2.00 and 5.50,
                // row 1 shows 2.00 to 5.50.
                txtStart.Text = m_cCklLeftLayers[chooseBox.SelectedIndex - 1].LayerBottomDepth.ToString("F2");
            }
            // Setting the text fires endDepthChanged, which writes the two-decimal value back, so
            // a depth of 1.234 becomes 1.23.
            txtEnd.Text = m_cCklLeftLayers[chooseBox.SelectedIndex].LayerBottomDepth.ToString("F2");

            //显示描述
            txtDescription.Text = m_cCklLeftLayers[chooseBox.SelectedIndex].GeotechnicalProperties;

            //显示图片
            if (!string.IsNullOrEmpty(m_cCklLeftLayers[chooseBox.SelectedIndex].ImgPath))
            {
                // Picks the name that matches the stored file name, and setting it fires
                // chooseImg, which loads the bitmap. If no name matches, the combo box is cleared.
                cmbImg.SelectedItem = imgDescriptions.Where(p => Path.GetFileNameWithoutExtension(m_cCklLeftLayers[chooseBox.SelectedIndex].ImgPath) == p).FirstOrDefault();
            }
            else
            {
                cmbImg.SelectedIndex = -1;
            }
        }
        /// <summary>
        /// Runs also while chooseLayer fills the box.
        /// </summary>
        private void descriptionChanged(object sender, TextChangedEventArgs e)
        {
            if (lstLayer.SelectedIndex < 0)
            {
                return;
            }
            m_cCklLeftLayers[lstLayer.SelectedIndex].GeotechnicalProperties = txtDescription.Text;
        }

        private void endDepthChanged(object sender, TextChangedEventArgs e)
        {
            // Any invalid text shows a message, even with no row selected, and leaves the stored
            // depth unchanged.
            if (!ShareElement.IsNumber(txtEnd.Text, isFloat: true, isContainZero: true))
            {
                MessageBox.Show("请输入合法数字");
                return;
            }
            if (lstLayer.SelectedIndex < 0)
            {
                return;
            }

            m_cCklLeftLayers[lstLayer.SelectedIndex].LayerBottomDepth = float.Parse(txtEnd.Text);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // confirm sets this to false only after a valid save. The flag is reset and the close
            // goes ahead without a prompt.
            if (!isOpenConfirmDialog)
            {
                isOpenConfirmDialog = true;
                return;
            }

            DoubleChoiceWnd dgSaveLeft = new DoubleChoiceWnd("确认", String.Format("是否要保存此次修改？"), 240);
            dgSaveLeft.ShowDialog();
            // Closing the prompt with its title bar leaves DialogResult false, so that counts as a
            // discard.
            saveModify((bool)dgSaveLeft.DialogResult);

            if (dgSaveLeft.DialogResult == true)
            {
                // Choosing save with an invalid list keeps this window open. Discarding lets it
                // close with the table redrawn from App.CAppFile.
                if (!isLayerCorrect)
                {
                    e.Cancel = true;
                }
            }
            else
            {
                e.Cancel = false;
            }
        }

        private void saveModify(bool isSave)
        {
            if (isSave)
            {
                isLayerCorrect = isLayerValid();
                if (isLayerCorrect)
                {
                    // The working list itself becomes App.CAppFile's list, so later edits in this
                    // window reach it directly.
                    App.CAppFile.LstCklLeftLayers = m_cCklLeftLayers;
                }
            }
            // Runs on both save and discard, so the table always ends up showing what App.CAppFile
            // holds.
            actionRedrawLeftTable?.Invoke(App.CAppFile.LstCklLeftLayers);
        }
        private bool isLayerValid()
        {
            bool isValid = true;
            if (m_cCklLeftLayers.Count <= 0)
            {
                // An empty list is valid, so it can be saved.
                return isValid;
            }
            // Each adjacent pair must rise in bottom depth and differ by at least 0.5. For 1.0
            // then 1.3, only the gap check fails; for 2.0 then 1.8, both fail and two messages are
            // shown. Every failing pair is reported, because the loop does not stop at the first.
            for (int i = 0; i < m_cCklLeftLayers.Count - 1; i++)
            {
                if (TELLEVIK.Tools.MyMath.LessThanEqual(m_cCklLeftLayers[i + 1].LayerBottomDepth, m_cCklLeftLayers[i].LayerBottomDepth))
                {
                    DoubleChoiceWnd dg = new DoubleChoiceWnd("确认", String.Format("第" + (i + 2) + "层的深度的结束位置不能比第" + (i + 1) + "层的深度的结束值小！"), 400);
                    dg.ShowDialog();
                    isValid = false;
                }
                if (TELLEVIK.Tools.MyMath.LessThan(Math.Abs(m_cCklLeftLayers[i + 1].LayerBottomDepth - m_cCklLeftLayers[i].LayerBottomDepth), 0.5f))
                {
                    DoubleChoiceWnd dg = new DoubleChoiceWnd("确认", String.Format("第" + (i + 2) + "层和第" + (i + 1) + "层之间的距离不能小于0.5！"), 320);
                    dg.ShowDialog();
                    isValid = false;
                }
            }
            return isValid;
        }

        private void setEnable(bool isEnable)
        {
            // The start depth is never editable, since it comes from the previous layer or from
            // the first valid test point.
            txtStart.IsEnabled = false;
            txtEnd.IsEnabled = isEnable;
            borderImg.IsEnabled = isEnable; ;
            cmbImg.IsEnabled = isEnable;
            txtDescription.IsEnabled = isEnable;
        }

        #region     property change

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
