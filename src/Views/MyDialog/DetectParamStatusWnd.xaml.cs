/*
 * Shows a detection file's project, hole and instrument data with a per-channel list of sections,
 * where the CrossD of the first two sections can be edited. Init remembers the original CrossD
 * values. A close through OnConfirm asks the owner to refresh through actionRefreshView when
 * either value in App.CAppFile's sections differs from what was remembered. Any other close writes
 * the remembered values back.
 */
using TELLEVIK.Models.FileFormat;
using TELLEVIK.Tools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace TELLEVIK.Views.MyDialog
{
    /// <summary>
    /// DetectParamStatusWnd.xaml 的交互逻辑
    /// </summary>
    public partial class DetectParamStatusWnd : Window
    {
        private bool  isConfirm = false;
        public Action<bool> actionRefreshView;

        /// <summary>
        /// Snapshot of the CrossD of sections 0 and 1, taken in Init. It is used both to detect a
        /// change and to undo it.
        /// </summary>
        private float crossD1 = 0.0f;
        private float crossD2 = 0.0f;
        public List<CCklSection> m_cCklSections = new List<CCklSection>();
        public DetectParamStatusWnd(CCklFile cCklFile, List<CCklSection> cCklSections, float fMove)
        {
            InitializeComponent();
            this.DataContext = this.DataContext;
            Init(cCklFile, cCklSections, fMove);
        }

        private void Init(CCklFile cCklFile, List<CCklSection> cCklSections, float fMove)
        { 
            // With no sections, nothing is bound and m_cCklSections stays empty, so Window_Closing
            // does nothing.
            if(cCklSections.Count() <= 0)
            { 
                return;
            }

            this.groupboxProject.DataContext = cCklFile;
            this.groupboxHole.DataContext = cCklFile;
            this.groupInstrument.DataContext = cCklSections[0];
            m_cCklSections = cCklSections;
            // The list shows the passed section objects themselves, so edits made there change
            // them directly. This is why a cancel must restore CrossD.
            this.itemscontrolChannel.ItemsSource = m_cCklSections;
            this.txtboxMove.Text = fMove.ToString();

            //用于判断此次操作是否修改了值
            crossD1 = cCklSections[0].CrossD;
            crossD2 = cCklSections[1].CrossD;

            isConfirm = false;
        }

        private void OnConfirm(object sender, RoutedEventArgs e)
        {
            isConfirm = true;
            this.Close();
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

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (m_cCklSections == null)
            {
                return;
            }
            if (m_cCklSections.Count <= 0)
            {
                return;
            }
            if (isConfirm)
            {
                // Compared with a MyMath tolerance. Only a change triggers the refresh, which is
                // passed false.
                if (!MyMath.Equal(App.CAppFile.LstCCklSection[0].CrossD, crossD1)
                    || !MyMath.Equal(App.CAppFile.LstCCklSection[1].CrossD, crossD2))
                {
                    actionRefreshView?.Invoke(false);
                }
            }
            else
            {
                // Undo for every close not made through OnConfirm, including the title-bar close.
                m_cCklSections[0].CrossD = crossD1;
                m_cCklSections[1].CrossD = crossD2;
            }
        }
    }
}
