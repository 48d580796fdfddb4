/*
 * Shows measurement details for the selected wave. refreshMessage binds each detection group to
 * one of two curve parameter sets and fills the depth, time, span and velocity differences as text
 * with units. The pile style, read from display settings at construction and changeable later,
 * decides which of two labels shows F and which shows S2.
 */
using log4net;
using TELLEVIK.Models;
using System.Windows;
using System.Windows.Controls;
using TELLEVIK.Tools;

namespace TELLEVIK
{
    public partial class MessageControl : UserControl
    {
        private int m_nPileStyle = 0;
        public MessageControl()
        {
            InitializeComponent();
            init();
        }

        private void MessageControl_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void init() 
        {
            m_nPileStyle = App.CSystemSetData.DisplaySetData.PileStyle;
            modifyPileStyle(m_nPileStyle);
        }

        public void refreshMessage(CCurvePara cS1, CCurvePara cS2, CDataTableInfo cDataTableInfo)
        {
            groupBoxDetectionS0.DataContext = cS1;
            groupBoxDetectionS1.DataContext = cS2;
            refreshSpeedDepthCurveMessage(cDataTableInfo);
        }

        public void refreshSpeedDepthCurveMessage(CDataTableInfo cDataTableInfo)
        {
            // Depth shows two decimals, time difference one and velocity difference three; span
            // difference uses default number formatting.
            txtDepth.Text = cDataTableInfo.Depth.ToString("F2")+"m";
            txtTimeDifference.Text = cDataTableInfo.TimeDifference.ToString("F1")+ "us";
            txtSpanDifference.Text = cDataTableInfo.SpanDifference.ToString()+ "mm";
            txtWaveVelocityDifference.Text = cDataTableInfo.WaveVelocityDifference.ToString("F3")+"km/s";
        }

        public void modifyPileStyle(int nPileStyle) 
        {
            m_nPileStyle = nPileStyle;
            // Style 0 puts F in txtFS and S2 in txtJS; any other value swaps the two labels.
            if (nPileStyle==0)
            {
                txtFS.Text = "F";
                txtJS.Text = "S2";
                return;
            }
            txtFS.Text = "S2";
            txtJS.Text = "F";
        }
    }
}
