/*
 * Writes measurement results to Excel workbooks through Aspose.Cells. One method writes a fixed
 * eight-column table from a list of records, under a two-row merged header. The other builds one
 * worksheet per section in App.CAppFile.LstCCklSection, each row holding a valid test point's
 * depth followed by its waveform samples. Both return true after saving and false after logging
 * the exception message, so callers see failure only through the return value and the log.
 */
using System.Collections.Generic;
using System.Linq;
using Aspose.Cells;
using TELLEVIK.Models;

namespace TELLEVIK.Tools.OutPut
{
    public class ExcelHelper
    {

        /// <summary>
        /// 将数据DataTable导出为Excel
        /// </summary>
        /// <param name="strFilePath">导出文件路径</param>
        /// <param name="lstDataTableInfos">datatable数据集合</param>
        public static bool OutputDataTableToExcel(string strFilePath, List<CDataTableInfo> lstDataTableInfos)
        {
            // Any exception, including a null list or a failed save, is caught below, so no file
            // is written once an error occurs.
            try
            {
                Workbook workbook = new Workbook();

                #region
                // A new Workbook already holds one worksheet, so the table is written into it
                // instead of adding another.
                Worksheet sheet = workbook.Worksheets[0];

                Cells cells = sheet.Cells;

                //创建样式
                Style style = workbook.Styles[workbook.Styles.Add()];

                style.HorizontalAlignment = TextAlignmentType.Center;//水平居中
                style.Font.Name = "宋体";
                style.Font.Size = 12;
                style.VerticalAlignment = TextAlignmentType.Center;//垂直居中
                style.IsTextWrapped = true; //自动换行

                //写表头
                string[] columnNames = { "测点序号", "深度\nm", "L1\nmm", "T1\nus", "L2\nmm", "T2\nus", "声时差\nus", "波速差\nkm/s" };

                for (int i = 0; i < columnNames.Length; i++)
                {
                    // Each header cell spans rows 0 and 1 of its column, which is why the data
                    // rows start at row 2.
                    cells.Merge(0, i, 2, 1);    //合并
                    sheet.Cells.SetColumnWidth(i, 15);
                    cells[0, i].SetStyle(style);
                    cells[0, i].PutValue(columnNames[i]);
                }

                //写内容
                for (int j = 0; j < lstDataTableInfos.Count; j++)
                {
                    //设置样式
                    for (int k = 0; k < 8; k++)
                    {
                        // The style is set on all eight cells of the row before values are
                        // written.
                        cells[j + 2, k].SetStyle(style);
                    }
                    cells[j + 2, 0].PutValue(lstDataTableInfos[j].NumberIndex);
                    // The true flag has Aspose convert the text to a number where it can, so the
                    // cells hold numeric values rather than plain strings.
                    cells[j + 2, 1].PutValue(lstDataTableInfos[j].Depth.ToString(), true);
                    cells[j + 2, 2].PutValue(lstDataTableInfos[j].SpanSectionS0.ToString(), true);
                    cells[j + 2, 3].PutValue(lstDataTableInfos[j].TimeSectionS0.ToString(), true);
                    cells[j + 2, 4].PutValue(lstDataTableInfos[j].SpanSectionS1.ToString(), true);
                    cells[j + 2, 5].PutValue(lstDataTableInfos[j].TimeSectionS1.ToString(), true);
                    cells[j + 2, 6].PutValue(lstDataTableInfos[j].TimeDifference.ToString(), true);
                    // Wave velocity difference is the only column rounded, to three decimals, e.g.
                    // 1.23456 is written as 1.235.
                    cells[j + 2, 7].PutValue(lstDataTableInfos[j].WaveVelocityDifference.ToString("F3"), true);
                }
                #endregion

                workbook.Save(strFilePath);

                return true;
            }
            catch (System.Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogHelper.LogType.Error);
                return false;
            }
        }

        /// <summary>
        /// 将波形数据导出为Excel
        /// </summary>
        /// <param name="strFilePath">导出文件路径</param>
        public static bool OutputWaveDataToExcel(string strFilePath)
        {

            try
            {
                Workbook workbook = new Workbook();
                //剖面数据表
                for (int i = 0; i < App.CAppFile.LstCCklSection.Count; i++)
                {
                    createSectionSheet(workbook,i);
                }
                workbook.Save(strFilePath);

                return true;
            }
            catch (System.Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogHelper.LogType.Error);
                return false;
            }
        }
        /// <summary>
        /// 创建剖面数据表
        /// </summary>
        /// <param name="workbook">工作簿</param>
        ///  <param name="sheetIndex">剖面序号</param>
        private static void createSectionSheet(Workbook workbook,int sheetIndex)
        {
            Worksheet sheet;  
            // Index 0 reuses the workbook's default sheet; each later index adds a new one, so
            // sheet order follows section order.
            if (sheetIndex>0)
	        {
        	    sheet = workbook.Worksheets[workbook.Worksheets.Add()];  
	        }
            else
            {
                sheet = workbook.Worksheets[sheetIndex];  
            }
            // Sheet names are offset by two from the index, e.g. index 0 gives "1-2" and index 1
            // gives "1-3".
            sheet.Name = "1-"+(sheetIndex + 2);

            Cells cells = sheet.Cells;
            //创建样式
            Style style = workbook.Styles[workbook.Styles.Add()];
            style.HorizontalAlignment = TextAlignmentType.Center;//水平居中
            style.Font.Name = "宋体";
            style.Font.Size = 12;
            style.VerticalAlignment = TextAlignmentType.Center;//垂直居中
            style.IsTextWrapped = true; //自动换行

            //写表头
            string[] columnNames = { "序号", "深度(m)"};
            for (int i = 0; i < columnNames.Length; i++)
            {
                cells[0, i].SetStyle(style);
                cells[0, i].PutValue(columnNames[i]);
            }
            var lstPoint = App.CAppFile.LstCCklSection[sheetIndex].TestPointList;
            int j = 0;
            // A section with no test points keeps only its header row.
            if (lstPoint.Count <= 0)
                return;
            //写内容
            for (int i = 0; i < lstPoint.Count; i++)
            {
                // Invalid points are skipped, and j counts only written rows, so the numbering in
                // column 0 stays consecutive, e.g. points valid, invalid, valid are numbered 1 and
                // 2.
                if (lstPoint[i].IsValid)
                {
                    // Styling covers the two leading columns plus one column per waveform sample,
                    // so rows can differ in width.
                    for (int k = 0; k < lstPoint[i].WaveData.Length + 2; k++)
                    {
                        cells[j+1, k].SetStyle(style);
                    }
                    cells[j+1, 0].PutValue(j+1);
                    cells[j+1, 1].PutValue(lstPoint[i].SourDepth.ToString(), true);
                    //写波形数据
                    for (int k = 0; k < lstPoint[i].WaveData.Length; k++)
                    {
                        // When the smallest WaveData value is negative, every sample in the row is
                        // written with 2048 added, e.g. -100 becomes 1948; otherwise values are
                        // written as they are.
                        if (lstPoint[i].WaveData.Min() < 0)
                        {
                            cells[j + 1, k + 2].PutValue((lstPoint[i].WaveDataCopy[k] + 2047 + 1).ToString(), true);
                        }
                        else
                        {
                            cells[j + 1, k + 2].PutValue(lstPoint[i].WaveDataCopy[k].ToString(), true);
                        }
                    }
                    // j advances only after a valid point's row is complete, so the next valid
                    // point lands on the next row.
                    j++;
                }
            }
        }
    }
}
