/*
 * Wraps a drawing table and its header. reDraw sizes the table from the report's maximum depth at
 * the given ruler, then redraws the table and the header with the same speed range and analysis
 * parameters. Layer and calculation-mode notifications raised by the inner table are passed
 * outward through two public callbacks, which the host must assign for them to reach anything.
 */
using TELLEVIK.Models;
using TELLEVIK.Models.FileFormat;
using TELLEVIK.Models.FileFormat.Analysis;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace TELLEVIK
{
    /// <summary>
    /// 成果显示视图
    /// </summary>
    public partial class AnalysisView : UserControl
    {
        /// <summary>
        /// Receives a layer index from the inner table; while this is null, the notification is
        /// dropped.
        /// </summary>
        public System.Action<int> ActionModifyMessageControl;
        /// <summary>
        /// Receives the enable flag the inner table reports; while this is null, the flag is
        /// dropped.
        /// </summary>
        public System.Action<bool> ActionSetCalculateWayEnable;
        public AnalysisView()
        {
            InitializeComponent();
            table.ActionModifyMessageControl = new Action<int>(modifyMessageControl);
            table.ActionSetCalculateWayEnable = new Action<bool>(setCalculateWayEnable);
        }

        public void reDraw(float startSpeed, float endSpeed, CCklAnalysisParams cCklAnalysisParams, List<CCklLeftLayer> cCklLeftLayer, List<CCklRightLayer> cCklRightLayer, List<CDataTableInfo> lstSpeedDepthInfos)
        {
            // The table height is the report's maximum depth converted to pixels at this ruler, so
            // the table spans the whole report before it is redrawn.
            table.Height = DrawImageTool.calculatePixelHeight(App.CAppFile.CCklFileData.ReportMaxDepth, cCklAnalysisParams.Ruler);
            table.reDrawFullTable(startSpeed, endSpeed, cCklAnalysisParams, cCklLeftLayer, cCklRightLayer, lstSpeedDepthInfos);
            tabelHeader.reDraw(startSpeed, endSpeed, cCklAnalysisParams);
        }

        public void modifyMessageControl(int indexLayer) 
        {
            ActionModifyMessageControl?.Invoke(indexLayer);
        }

        public void setCalculateWayEnable(bool isEnable) 
        {
            ActionSetCalculateWayEnable?.Invoke(isEnable);
        }

        public void modifyCurveColor(string strcolor) 
        {
            table.CurveColor = ShareElement.StringToColor(strcolor);
        }
        public void modifyPosition(List<CDataTableInfo> lstSpeedDepthInfos)
        {
            // Only the table is redrawn, not the header. The speed range comes from display
            // settings, and the parameters and layers come from the open file rather than from
            // arguments.
            table.reDrawFullTable(App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveStart, App.CSystemSetData.DisplaySetData.ProcessCurveData.SpeedDepthCurveEnd,
                 App.CAppFile.CklAnalysisParamsData, App.CAppFile.LstCklLeftLayers, App.CAppFile.LstCklRightLayers, lstSpeedDepthInfos);
        }
    }
}
