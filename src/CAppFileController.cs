/*
 * Reads and writes a pair of test files. One is a text file (.CHA or .CHT) made of titled segments
 * separated by blank lines; the other is a binary .CHD companion holding 16-bit waveform samples.
 * The parsed data is kept for the rest of the program as sections, test points, layer tables and
 * analysis settings. OpenFile loads the text file, getDicParaBytes cuts it into segments keyed by
 * title, the read methods fill CCklFileData, m_lstCCklSection and the layer lists in a fixed
 * order, and readTestPointInfo copies each point's samples out of the CHD file at its 1-based Seek
 * offset, adding 2048 to each. SaveFile writes the segments back in the order the reader expects
 * and then rebuilds the CHD file from the Seek values, subtracting 2048; the Single variants do
 * the same for one section and one point. The remaining public methods recompute wave-derived
 * values, arrival times, depths, table rows and layer figures on the loaded data through
 * m_algorithm.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using TELLEVIK.Algorithms;
using TELLEVIK.Models;
using TELLEVIK.Models.FileFormat;
using TELLEVIK.Models.FileFormat.Analysis;
using TELLEVIK.Tools;

namespace TELLEVIK
{
    /// <summary>
    /// Holds the state of one opened file between OpenFile and the save methods. Each list property
    /// hands out the same list object that the parser and the writers use, so a list assigned
    /// through a setter is what the next save writes. ClearCPRTByteMessage empties the file data,
    /// sections and layers at each open, while the analysis parameters and the algorithm stay as
    /// they were.
    /// </summary>
    public class CAppFileController
    {
        /// <summary>
        /// CKL文件结构体对象(包括文件头部,所有剖面info和数据,最后的跟踪数据info和数据)
        /// </summary>
        public CCklFile CCklFileData { get; set; }
        /// <summary>
        /// 解析后的剖面集合
        /// </summary>
        private List<CCklSection> m_lstCCklSection { get; set; } = new List<CCklSection>();
        /// <summary>
        /// Sections in file order. readTestPointInfo indexes this list by each point's SI, and the
        /// full-save writers loop over list positions, so positions and SectionIndex values are
        /// expected to match, starting at 0.
        /// </summary>
        public List<CCklSection> LstCCklSection
        {
            get { return m_lstCCklSection; }
            set { m_lstCCklSection = value; }
        }
        /// <summary>
        /// 分析项数据（包括显示比例尺 标尺 斜率 单位换算系数 显示方式 分析方式 资料解释方法 及首波初至时差相减啊几种方法）
        /// </summary>
        private CCklAnalysisParams m_cCklAnalysisParams { get; set; } = new CCklAnalysisParams()
        {
            Ruler=100,
            Style1= 1,
            Style2 = 0,
            CalculateWay = 0,
            Tag1 = 1,
            Tag2 = 1,
            Tag3 = 1
        };

        /// <summary>
        /// The initial values are Ruler 100, Style1 1, Style2 0, CalculateWay 0 and Tag1 to Tag3
        /// set to 1. A CHA file with an m_ruler segment overwrites them, and writem_rulerInfo
        /// stores them back, with CalculateWay written one higher. Style1 equal to 1 is what makes
        /// calculateRightLayerData fill in the Poisson ratio, the modulus and the integrity index.
        /// </summary>
        public CCklAnalysisParams CklAnalysisParamsData
        {
            get { return m_cCklAnalysisParams; }
            set { m_cCklAnalysisParams = value; }
        }

        /// <summary>
        /// 左侧分层信息集合
        /// </summary>
        private List<CCklLeftLayer> m_cCklLeftLayers { get; set; } = new List<CCklLeftLayer>();
        /// <summary>
        /// Left layers are read from the m_ruler segment in blocks of three lines (depth, describe,
        /// picName) and written back in the same blocks by writem_rulerInfo.
        /// </summary>
        public List<CCklLeftLayer> LstCklLeftLayers
        {
            get { return m_cCklLeftLayers; }
            set { m_cCklLeftLayers = value; }
        }
        /// <summary>
        /// 右侧分层信息集合
        /// </summary>
        private List<CCklRightLayer> m_cCklRightLayers { get; set; } = new List<CCklRightLayer>();
        /// <summary>
        /// Right layers use blocks of thirteen lines, ten values and three TEMP placeholders.
        /// calculateRightLayerData fills in their derived values in list order, each layer's range
        /// running from the previous layer's Depth.
        /// </summary>
        public List<CCklRightLayer> LstCklRightLayers
        {
            get { return m_cCklRightLayers; }
            set { m_cCklRightLayers = value; }
        }
        /// <summary>
        /// 所打开的文件类型
        /// </summary>
        private OpenFileType m_OpenFileType { get; set; } = OpenFileType.Error;
        /// <summary>
        /// OpenFile sets this from the extension before parsing. CHA makes ReadFileData also read
        /// the Curve and m_ruler segments, and makes getIndexDictionary use a four-byte SI column
        /// for the section-parameter table. Error means the last open was refused.
        /// </summary>
        public OpenFileType PRTOpenFileType
        {
            get { return m_OpenFileType; }
            set { m_OpenFileType = value; }
        }
        /// <summary>
        /// 文件是否已打开的标志
        /// </summary>
        private bool _bIsOpen { get; set; }
        /// <summary>
        /// When an open attempt does not end with a loaded file, OpenFile puts this flag back to
        /// the value it had before the call.
        /// </summary>
        public bool IsOpen
        {
            get { return this._bIsOpen; }
            set { this._bIsOpen = value; }
        }
        /// <summary>
        /// 当前打开的文件的路径
        /// </summary>
        private string m_StrFilePath { get; set; } = "";
        /// <summary>
        /// Path passed to the last OpenFile call, stored even when that open fails.
        /// readTestPointInfo derives the CHD path from it, and WriteCHDFile takes the output size
        /// from that CHD file unless the path is empty.
        /// </summary>
        public string StrFilePath
        {
            get { return m_StrFilePath; }
            set { m_StrFilePath = value; }
        }

        /// <summary>
        /// 是否已进行分析处理
        /// </summary>
        private bool m_isDeal { get; set; }

        public bool BIsDeal
        {
            get { return m_isDeal; }
            set { m_isDeal = value; }
        }
        /// <summary>
        /// 是否已保存
        /// </summary>
        private bool m_isSave { get; set; }

        public bool BIsSave
        {
            get { return m_isSave; }
            set { m_isSave = value; }
        }

        /// <summary>
        /// 综合分析算法（主要用于处理各种标准下的公式计算,如 声速 波幅计算等）
        /// </summary>
        private Algorithm m_algorithm { get; set; } = new Algorithm();

        /// <summary>
        /// Every numeric step in this class goes through this object: voltages, FFT, dB, filtering,
        /// layer values and the analysis rows of writeResult. Assigning it here does not change
        /// CCklFileData.Standard; SetAlgorithm does both.
        /// </summary>
        public Algorithm CurrentAlgorithm
        {
            get { return m_algorithm; }
            set { m_algorithm = value; }
        }

        /// <summary>
        /// 数字字符表示的长度
        /// </summary>
        private int m_nTagSILength = 2;
        /// <summary>
        /// 以每段参数段标题为key   对应的段信息段每行数据为集合元素的字典
        /// </summary>
        private Dictionary<string, List<byte[]>> m_dicPara = new Dictionary<string, List<byte[]>>();
        /// <summary>
        /// 声测线信息段头信息字典缓存（解决多个版本及不同文件类型的头信息位置不一样的问题）
        /// </summary>
        private Dictionary<int, string> m_dicSectionFieldName = new Dictionary<int, string>();
        /// <summary>
        /// 声测点信息段头信息字典缓存（解决多个版本及不同文件类型的头信息位置不一样的问题）
        /// </summary>
        private Dictionary<int, string> m_dicTestPointFieldName = new Dictionary<int, string>();

        /// <summary>
        /// 所有的段标题对应的的参数段对应的字典   通过Key 值查找到对应的段信息集合（byte数组集合）
        /// </summary>
        private static string[] m_arryStrParaTitle = {
            "WHRSM_CrsHlDat_DatFormat",
            "WHRSM_CrsHlDat_PilePipePara",
            "WHRSM_CrsHlDat_Section",
            "WHRSM_CrsHlDat_DefectPara",
            "WHRSM_CrsHlDat_SectionPara",
            "WHRSM_CrsHlDat_Curve",
            "WHRSM_CrsHlDat_Analysis",
            "m_ruler",
            "WHRSM_CrsHlDat_RayPara"
        };

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <returns></returns>
        public CAppFileController()
        {
            //创建CKL文件结构体对象
            CCklFileData = new CCklFile();
            //初始化Cpt剖面对象列表
            m_lstCCklSection = new List<CCklSection>();
            //初始化分析类并设置默认的标准
            m_algorithm = AlgorithmFactory.CreateAlgorithm("");
        }
      
        /// <summary>
        /// 打开CKL文件并解析文件中的各项内容
        /// </summary>
        /// <param name="filePath">CklPrt文件路径</param>
        /// <param name="isSingleWaveFile">如果是cht文件是否是单道波形文件</param>
        /// <returns></returns>
        public bool OpenFile(string filePath,bool isSingleWaveFile=false)
        {
            // Returns true only when the file exists, its extension is CHA or CHT and ReadFileData
            // finishes without throwing. An exception is logged, shown in a message box and turned
            // into false.
            bool isSuccess = false;//文件解析是否成功成功表示
            // Kept so that a failed attempt can restore the open state the controller had before
            // this call.
            bool isFlag = IsOpen; //保存文件的打开状态
            bool isHasThisFile = File.Exists(filePath); //文件是否存在
            // Stored before parsing because readTestPointInfo builds the companion CHD path from
            // this field while the file is read.
            m_StrFilePath = filePath;//赋值当前打开的文件路径
            m_OpenFileType = OpenFileType.Error;
            if (isHasThisFile)
            {
                try
                {
                    // The whole text file is read into one array, and getDicParaBytes then cuts
                    // all segments from it.
                    FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                    long nLen = fs.Length;
                    byte[] bArry = new byte[nLen];
                    fs.Read(bArry, 0, (int) nLen); //读入文件  
                    fs.Close();//关闭打开对象
                    // The type is decided from the extension alone; the content is only checked as
                    // it is parsed.
                    m_OpenFileType = GetFileType(filePath);//重新获取文件类型
                    // Earlier data must be cleared first because the read methods append sections
                    // and layers to the existing lists rather than replacing them.
                    ClearCPRTByteMessage();//清除记录的上一次文件信息
                    // CHA and CHT share one parse path; ReadFileData checks the type again to read
                    // the extra CHA segments. GetFileType returns only CHA, CHT or Error, so these
                    // cases cover every result.
                    switch (m_OpenFileType)
                    {
                        case OpenFileType.CHA:
                        case OpenFileType.CHT:
                            ReadFileData(bArry, isSingleWaveFile); //解析文件
                            isSuccess = true;
                            IsOpen = true;
                            LogHelper.WriteLog(String.Format("打开文件成功！文件类型为:{0}；文件路径:{1}。", m_OpenFileType, filePath));
                            break;
                        case OpenFileType.Error:
                            MessageBox.Show("文件格式错误", "文件格式错误", MessageBoxButton.OK, MessageBoxImage.Error);
                            IsOpen = false;
                            isSuccess = false;
                            break;
                    }
                }
                catch (Exception exception)
                {
                    string strPrompt = "打开文件异常！";

                    //写入日志
                    LogHelper.WriteLog(strPrompt);
                    LogHelper.WriteLog(strPrompt, exception);
                    System.Windows.MessageBox.Show(exception.Message);
                    //返回解析失败
                    return false;
                }
            }
            else
            {
                IsOpen = false;
                isSuccess = false;
            }

            if (!IsOpen)
            {
                this.IsOpen = isFlag;
            }
            return isSuccess;
        }

        /// <summary>
        /// 保存文件 用指定文件名保存一个副本内容至工程目录中
        /// </summary>
        /// <param name="savefilePath">要保存的文件路径</param>
        /// <param name="isContainsResultInfo">是否包括分析结果信息段</param>
        /// <param name="isRefreshSeek">是否刷新seek值</param>
        /// <returns></returns>
        public bool SaveFile(string savefilePath, bool isContainsResultInfo,bool isRefreshSeek)
        {
            //保存成CKL文件
            WriteFileData(savefilePath, isContainsResultInfo, isRefreshSeek);
            //保存CKT文件
            WriteCHDFile(savefilePath);
            // The CHD file is written after the text file because writeRayParaInfo may refresh the
            // Seek values that WriteCHDFile then uses as byte offsets. True is returned whenever
            // neither call throws.
            return true;
        }

        /// <summary>
        /// 保存文件 用指定文件名保存一个副本内容至工程目录中
        /// </summary>
        /// <param name="savefilePath">要保存的文件路径</param>
        /// <param name="SecIndex">剖面索引</param>
        /// <param name="nSelectIndex">声测点选择索引</param>
        /// <returns></returns>
        public bool SaveSingleWaveFile(string savefilePath,int SecIndex, int nSelectIndex)
        {
            //保存成CKL文件
            WriteSingleData(savefilePath, SecIndex, nSelectIndex);
            //保存CKT文件
            string strCKTPath = savefilePath.Replace(".CHT", ".CHD");
            // The companion path is savefilePath with the text ".CHT" replaced by ".CHD". The text
            // file was written first with a single row whose Seek is 1, which matches the one
            // point written from offset 0 here.
            WriteSingleCHDFile(strCKTPath, SecIndex, nSelectIndex);
            return true;
        }
        /// <summary>
        /// 计算右侧分层信息参数（包含平均速度  波阻抗  动弹性模量 泊松比 完整性指标）
        /// </summary>
        public void calculateRightLayerData(List<CDataTableInfo> lstSpeedDepthInfos)
        {
            // With no right layers there is nothing to compute. lstSpeedDepthInfos only supplies
            // the start depth of the first layer, through GetMinHeight.
            if (m_cCklRightLayers.Count <= 0)
            {
                return;
            }
            //修正平均速度 修正波阻抗
            for (int i = 0; i < m_cCklRightLayers.Count; i++)
            {
                // Each layer's mean speed is taken over its own depth range. The first layer runs
                // from the table's minimum height to its Depth, and each later layer from the
                // previous layer's Depth. For example, layers at 5.0 m and 12.0 m give the ranges
                // up to 5.0 and 5.0 to 12.0, so the list order sets the ranges.
                if (i == 0)
                {
                    m_cCklRightLayers[i].AverageSpeed = m_algorithm.CalculateV(m_algorithm.GetMinHeight(lstSpeedDepthInfos), m_cCklRightLayers[i].Depth);
                }
                else
                {
                    m_cCklRightLayers[i].AverageSpeed = m_algorithm.CalculateV(m_cCklRightLayers[i-1].Depth, m_cCklRightLayers[i].Depth);
                }
                // ConvertedCapacity is overwritten with Density for every layer, whatever Style1
                // is.
                m_cCklRightLayers[i].ConvertedCapacity = m_cCklRightLayers[i].Density;
                // Only Style1 equal to 1 fills in the Poisson ratio, the modulus and the integrity
                // index; with other styles these keep the values read from the file.
                if (m_cCklAnalysisParams.Style1 == 1)
                {
                    // CalculateWay 0 derives the Poisson ratio from the mean transverse and
                    // longitudinal speeds, and 1 takes the layer's ParamPoissonRatio as given. Any
                    // other value uses CalculateMoveFilmNew for the modulus. readAnalysisParams
                    // maps the stored m_way onto these three values.
                    if (m_cCklAnalysisParams.CalculateWay == 0)
                    {
                        m_cCklRightLayers[i].PoissonRatio = m_algorithm.CalculateRate(m_cCklRightLayers[i].AverageTransverseSpeed, m_cCklRightLayers[i].AverageSpeed);
                        m_cCklRightLayers[i].DynamicElasticModulus = m_algorithm.CalculateMoveFilm(true, m_cCklRightLayers[i].ParamPoissonRatio, m_cCklRightLayers[i].Density, m_cCklRightLayers[i].AverageSpeed, m_cCklRightLayers[i].AverageTransverseSpeed);
                    }
                    //泊松比参数干预
                    else if (m_cCklAnalysisParams.CalculateWay == 1)
                    {
                        m_cCklRightLayers[i].PoissonRatio = m_cCklRightLayers[i].ParamPoissonRatio;
                        m_cCklRightLayers[i].DynamicElasticModulus = m_algorithm.CalculateMoveFilm(false, m_cCklRightLayers[i].ParamPoissonRatio, m_cCklRightLayers[i].Density, m_cCklRightLayers[i].AverageSpeed, m_cCklRightLayers[i].AverageTransverseSpeed);
                    }
                    //新方法
                    else
                    {
                        m_cCklRightLayers[i].PoissonRatio = m_algorithm.CalculateRate(m_cCklRightLayers[i].AverageTransverseSpeed, m_cCklRightLayers[i].AverageSpeed);
                        m_cCklRightLayers[i].DynamicElasticModulus = m_algorithm.CalculateMoveFilmNew(m_cCklRightLayers[i].Density, m_cCklRightLayers[i].AverageSpeed, m_cCklRightLayers[i].AverageTransverseSpeed);
                    }
                    // The integrity index compares RockWaveSpeed with the AverageSpeed set earlier
                    // in this same iteration, so it has to stay after that update.
                    m_cCklRightLayers[i].IntegrityIndex = m_algorithm.CalculateIndex(m_cCklRightLayers[i].RockWaveSpeed, m_cCklRightLayers[i].AverageSpeed);
                }
            }
        }
        /// <summary>
        /// 指定算法
        /// </summary>
        /// <param name="name">算法名</param>
        public void SetAlgorithm(string name)
        {
            // Standard is written to the m_standard header line when results are saved, so the
            // chosen name travels with the file.
            m_algorithm = AlgorithmFactory.CreateAlgorithm(name);
            CCklFileData.Standard = name;
        }
        /// <summary>
        /// 读取CHA文件数据
        /// </summary>
        /// <param name="bytesArry"></param>
        private void ReadFileData(byte[] bytesArry,bool isSingleWaveFile)
        {
            // The order of the reads matters. The header must come before the sections, because
            // readSectionInfo copies PileLen into each section, and the sections must come before
            // the points, because readTestPointInfo places each point in m_lstCCklSection by its
            // SI.
            try
            {
               
                //转换为字典
                m_dicPara=getDicParaBytes(bytesArry);
                // An empty dictionary means no segments were found. The method returns without an
                // error, so OpenFile still reports success with nothing loaded.
                if (m_dicPara.Count == 0)
                {
                    return;
                }
                CCklFileData.initAnalysisSet();
                //开始解析文件头部信息段
                readBasicFileInfo();
                //开始解析剖面信息段
                readSectionInfo();
                // CHT files have no Curve or m_ruler segment, so only CHA files read them.
                if (m_OpenFileType==OpenFileType.CHA)
                {
                    //开始解析分析设置信息段
                    readAnalysisSetInfo();
                    //开始解析分析结果信息段
                    readAnalysisParams();
                }
                //开始解析声测线信息段
                readTestPointInfo();
               
                // A single-wave file holds one point, so the pile-length rounding, padding and
                // trimming below are skipped for it.
                if (!isSingleWaveFile)
                {
                    //根据桩顶的高程反算出桩尖的高程
                    float f = CCklFileData.PileLen;
                    // Move is held in mm, so dividing by 1000 gives the step in metres that the
                    // depths use. The pile length is then snapped to section 0's depth grid.
                    findpilenheight(ref f, m_lstCCklSection[0].Move / 1000f);
                    CCklFileData.PileLen = f;
                    // ReportMaxDepth is the pile length unless section 0's deepest point is
                    // shallower. For example, a 20.0 m pile logged down to 18.5 m reports 18.5 m.
                    CCklFileData.ReportMaxDepth = CCklFileData.PileLen;
                    if (m_lstCCklSection[0].TestPointList.Max(t => t.SourDepth).LessThan(CCklFileData.PileLen))
                    {
                        CCklFileData.ReportMaxDepth = m_lstCCklSection[0].TestPointList.Max(t => t.SourDepth);
                    }
                    for (int i = 0; i < m_lstCCklSection.Count; i++)
                    {
                        List<CCklTestPoint> coll = m_lstCCklSection[i].TestPointList;
                        // Sections with no points, or already marked invalid, are left as they
                        // are.
                        if (coll.Count > 0 && m_lstCCklSection[i].IsValid)
                        {
                            // Padding runs when the shallowest point lies below 0 or the deepest
                            // lies above the pile length. For example, points from 2.0 m to 15.0 m
                            // on an 18.0 m pile get invalid points added above 2.0 m, and from
                            // 15.0 m plus one step down to 18.0 m.
                            if (coll.Min(p => p.SourDepth).GreaterThan(0) || coll.Max(p => p.SourDepth).LessThan(CCklFileData.PileLen))
                            {
                                coll = completionRayInfo(coll, coll.Max(p => p.SourDepth), CCklFileData.PileLen, m_lstCCklSection[i].DatLen, m_lstCCklSection[i].Move / 1000f, m_lstCCklSection[i].ChannelDelay, m_lstCCklSection[i].ChannelGain, m_lstCCklSection[i].SectionIndex);
                            }
                            // Points deeper than the pile length are then removed, so the list
                            // ends at or above PileLen.
                            deletePoint(coll, CCklFileData.PileLen);
                            // Each list gets its own sorted list built from the same point
                            // objects. Edits to a point show in both lists, while reordering one
                            // list leaves the other as it is.
                            m_lstCCklSection[i].TestPointList = coll.OrderBy(p => p.SourDepth).ToList();
                            m_lstCCklSection[i].TestPointListCopy = coll.OrderBy(p => p.SourDepth).ToList();
                            // Head and End span the whole sorted list, from the first point index
                            // to the last.
                            m_lstCCklSection[i].Head = 0;
                            m_lstCCklSection[i].End = m_lstCCklSection[i].TestPointList.Count - 1;
                            //现在版本的增益调整为：用户设置值与仪器默认值取大
                            for (int j = 0; j < m_lstCCklSection[i].TestPointList.Count; j++)
                            {
                                // Every point's Gain becomes the section's ChannelGain, or 1 when
                                // that value is zero or negative, whatever the point's row in the
                                // file held.
                                m_lstCCklSection[i].TestPointList[j].Gain = (m_lstCCklSection[i].ChannelGain > 0) ? m_lstCCklSection[i].ChannelGain : 1; ;
                            }

                            // All gains were just set to one value, so the average equals that
                            // value.
                            m_lstCCklSection[i].AverageGain = getAvgGain(m_lstCCklSection[i].TestPointList);

                        }
                    }
                }
                
                
            }
            catch (Exception ex)
            {
                // Only the message is kept; OpenFile catches this exception, logs it and shows it.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 截桩
        /// </summary>
        /// <param name="testpoints"></param>
        /// <param name="pileLen"></param>
        private void deletePoint(List<CCklTestPoint> testpoints, float pileLen)
        {
            // Deepest points beyond the pile length are removed one at a time, whatever the list's
            // order; an empty list throws in Max.
            if (testpoints.Max(p => p.SourDepth).LessThanEqual(pileLen))
            {
                return;
            }
            // Sorting picks the deepest point. For example, a pile of 18.0 m with points at 18.25
            // m and 18.5 m removes 18.5 first, then 18.25, and stops.
            testpoints.Remove(testpoints.OrderBy(p => p.SourDepth).Last());
            deletePoint(testpoints, pileLen);
        }
        /// <summary>
        /// Snaps pilen to a grid of step move counted upward from the deepest point of section 0,
        /// rounding to the deeper neighbouring grid depth. A pile length at or below that deepest
        /// point is left as it is. Example: deepest point 20.0 m, step 0.5 m, pilen 18.3 m. No grid
        /// depth equals 18.3, and m = 3 gives the interval 18.5 to 18.0, so pilen becomes 18.5.
        /// </summary>
        private void findpilenheight(ref float pilen, float move)
        {
            var pileh = m_lstCCklSection[0].TestPointList.Max(t => t.SourDepth);
            if (pilen < pileh)
            {
                int nMatched = 0;
                // Move is in metres here, like the depths; the exact-match test uses float
                // equality.
                for (int m = 0; m < ((float)pileh / move); m++)
                {
                    // A pile length already on a grid depth, such as 18.5 in the example above,
                    // ends the search and is kept unchanged.
                    if (pilen == (pileh - (m * move)))
                    {
                        nMatched = 1;
                        break;
                    }
                }
                if (nMatched == 0)
                {
                    for (int m = 0; m < ((float)pileh / move); m++)
                    {
                        // Both comparisons are strict, so only values strictly between two grid
                        // depths are moved to the upper one of the pair, which is the deeper
                        // depth.
                        if (pilen < (pileh - (m * move)) && pilen > (pileh - (m + 1) * move))
                        {
                            pilen = (pileh - (m * move));
                            return;
                        }
                    }
                }
            }

        }
        /// <summary>
        /// 读取分析设置信息段
        /// </summary>
        private void readAnalysisSetInfo()
        {
            try
            {

                // When nothing matches, FirstOrDefault yields a default pair whose Value is null;
                // that is how a missing Curve segment is detected below.
                List<byte[]> arryByte = m_dicPara.Where(p => p.Key.Contains(m_arryStrParaTitle[5])).FirstOrDefault().Value;
                if (arryByte == null)
                {
                    return;
                }
                //查找段信息标识
                string strTitle = "";
                string strValue = "";
                // Element 0 is the segment title, so a segment with only that element has no
                // settings to read.
                if (arryByte.Count <= 1)
                {
                    return;
                }
                // Each line holds a name, a colon and a value. Spaces are removed before
                // splitting, so the name compares without padding. Numeric values are taken from
                // the last 8 bytes of the line, the fixed width that writeCurveInfo pads them to.
                for (int i = 1; i < arryByte.Count; i++)
                {
                    string[] arryStr = BitConverterHelper.GetString(arryByte[i], 0, arryByte[i].Length).Replace(" ", "").Split(':');
                    strTitle = arryStr[0];
                    strValue = arryStr[1];
                    // Names not listed in the switch are skipped, so extra lines in this segment
                    // do not stop the read.
                    switch (strTitle)
                    {
                        case "vmax":
                            this.CCklFileData.VSet.Max =
                                getFloatValue(BitConverterHelper.GetString(arryByte[i], arryByte[i].Length - 8, 8));
                            continue;
                        case "vmin":
                            this.CCklFileData.VSet.Min =
                                getFloatValue(BitConverterHelper.GetString(arryByte[i], arryByte[i].Length - 8, 8));
                            continue;
                        // Manual flags are false only for the exact text "0"; any other value,
                        // such as "1", reads as true.
                        case "vmanual":
                            this.CCklFileData.VSet.Manual =
                                strValue == "0" ? false : true;
                            continue;
                        case "vc":
                            this.CCklFileData.VSet.Criterion =
                                getFloatValue(BitConverterHelper.GetString(arryByte[i], arryByte[i].Length - 8, 8));
                            continue;
                        case "tmax":
                            this.CCklFileData.TSet.Max =
                                getFloatValue(BitConverterHelper.GetString(arryByte[i], arryByte[i].Length - 8, 8));
                            continue;
                        case "tmin":
                            this.CCklFileData.TSet.Min =
                                getFloatValue(BitConverterHelper.GetString(arryByte[i], arryByte[i].Length - 8, 8));
                            continue;
                        case "tmanual":
                            this.CCklFileData.TSet.Manual =
                                strValue == "0" ? false : true;
                            continue;
                        case "tc":
                            this.CCklFileData.TSet.Criterion =
                                getFloatValue(BitConverterHelper.GetString(arryByte[i], arryByte[i].Length - 8, 8));
                            continue;
                        case "fmax":
                            this.CCklFileData.FSet.Max =
                                getFloatValue(BitConverterHelper.GetString(arryByte[i], arryByte[i].Length - 8, 8));
                            continue;
                        case "fmin":
                            this.CCklFileData.FSet.Min =
                                getFloatValue(BitConverterHelper.GetString(arryByte[i], arryByte[i].Length - 8, 8));
                            continue;
                        case "fmanual":
                            this.CCklFileData.FSet.Manual =
                                strValue == "0" ? false : true;
                            continue;
                        case "fc":
                            this.CCklFileData.FSet.Criterion =
                                getFloatValue(BitConverterHelper.GetString(arryByte[i], arryByte[i].Length - 8, 8));
                            continue;
                        case "amax":
                            this.CCklFileData.ASet.Max =
                                getFloatValue(BitConverterHelper.GetString(arryByte[i], arryByte[i].Length - 8, 8));
                            continue;
                        case "amin":
                            this.CCklFileData.ASet.Min =
                                getFloatValue(BitConverterHelper.GetString(arryByte[i], arryByte[i].Length - 8, 8));
                            continue;
                        case "amanual":
                            this.CCklFileData.ASet.Manual =
                                strValue == "0" ? false : true;
                            continue;
                        case "ac":
                            this.CCklFileData.ASet.Criterion =
                                getFloatValue(BitConverterHelper.GetString(arryByte[i], arryByte[i].Length - 8, 8));
                            continue;
                        case "pmax":
                            // pmax is written 9 bytes wide, so its whole value is taken.
                            this.CCklFileData.PsdSet.Max = getFloatValue(strValue);
                            continue;
                        case "pmin":
                            this.CCklFileData.PsdSet.Min =
                                getFloatValue(BitConverterHelper.GetString(arryByte[i], arryByte[i].Length - 8, 8));
                            continue;
                        case "pmanual":
                            this.CCklFileData.PsdSet.Manual =
                                strValue == "0" ? false : true;
                            continue;
                        case "pc":
                            this.CCklFileData.PsdSet.Criterion =
                                getFloatValue(BitConverterHelper.GetString(arryByte[i], arryByte[i].Length - 8, 8));
                            continue;
                    }

                }

            }
            catch (Exception ex)
            {
                throw new Exception("读取WHRSM_CrsHlDat_Curve出错" + ex.Message);
            }


        }
        /// <summary>
        /// 将文件的解析内容转换成相应的字典
        /// </summary>
        /// <param name="bytesArry"></param>
        ///<returns>键值对集合</returns>
        private Dictionary<string, List<byte[]>> getDicParaBytes(byte[] bytesArry)
        {
            // Splits the file in two passes: first into segments at each blank line (\r\n\r\n),
            // then each segment into lines at \r\n. The key is the text before the first colon on
            // the segment's first line, with spaces removed; for example, a segment starting
            // "WHRSM_CrsHlDat_Curve:" is stored under that name. Two segments with the same key
            // make Dictionary.Add throw, which OpenFile reports as a failed open.
            Dictionary<string, List<byte[]>> dicParaBytes = new Dictionary<string, List<byte[]>>();
            //文件内容的长度小于4 肯定不是CHA文件
            if(bytesArry.Length<4)
            {
                return dicParaBytes;
            }
            byte[] bArrySeg = new byte[4];
            //查找相关段的结束位置  存储在集合中
            List<byte[]> listSegByte = new List<byte[]>();
            byte[] bArrySegCopy = new byte[bytesArry.Length];
            int nStartLocate = 0;
            // The scan stops four bytes before the end, so each four-byte comparison stays inside
            // the array.
            for (int i = 0; i < bytesArry.Length - 4; i++)
            {
                if (BitConverterHelper.GetString(bytesArry, i, 4) == "\r\n\r\n")
                {
                    int nLen = i - nStartLocate;
                    // The index falls below nStartLocate inside a run of blank lines. In
                    // "\r\n\r\n\r\n" the second match overlaps the first, so only the start is
                    // moved past it and no empty segment is added.
                    if (i < nStartLocate)
                    {
                        nStartLocate = i + 4;
                    }
                    else
                    {
                        bArrySegCopy = new byte[nLen];
                        Buffer.BlockCopy(bytesArry, nStartLocate, bArrySegCopy, 0, nLen);
                        listSegByte.Add(bArrySegCopy);
                        nStartLocate = i + 4;
                    }
                }
            }
            // The bytes after the last blank line form the final segment; in files written here
            // that is the point table, which is written last.
            if (bytesArry.Length - 1 > nStartLocate)
            {
                bArrySegCopy = new byte[bytesArry.Length - 1 - nStartLocate];
                Buffer.BlockCopy(bytesArry, nStartLocate, bArrySegCopy, 0, bytesArry.Length - 1 - nStartLocate);
                listSegByte.Add(bArrySegCopy);
            }
            //没有段信息的返回
            if (listSegByte.Count <= 0)
            {
                return dicParaBytes;
            }
            //这里以每次换行当作段分隔符  接着解析
            byte[] arrayLineCopy = new byte[bytesArry.Length];
            for (int i = 0; i < listSegByte.Count; i++)
            {
                //存储信息段里每行数据集合
                List<byte[]> listLineByte = new List<byte[]>();
                nStartLocate = 0;
                int nLen = listSegByte[i].Length;
                // Lines are kept as raw bytes; the read methods decode them later at fixed byte
                // offsets.
                for (int j = 0; j < listSegByte[i].Length - 1; j++)
                {
                    if (BitConverterHelper.GetString(listSegByte[i], j, 2) == "\r\n")
                    {
                        nLen = j - nStartLocate;
                        arrayLineCopy = new byte[nLen];
                        Buffer.BlockCopy(listSegByte[i], nStartLocate, arrayLineCopy, 0, nLen);
                        listLineByte.Add(arrayLineCopy);
                        nStartLocate = j + 2;
                    }
                }
                // Text after the last \r\n becomes one more line when at least two bytes remain.
                if (listSegByte[i].Length - 1 > nStartLocate)
                {
                    arrayLineCopy = new byte[listSegByte[i].Length - nStartLocate];
                    Buffer.BlockCopy(listSegByte[i], nStartLocate, arrayLineCopy, 0, listSegByte[i].Length - nStartLocate);
                    listLineByte.Add(arrayLineCopy);
                }
                //添加到成员字典
                if (listLineByte.Count() > 0)
                {
                    string strTitle = BitConverterHelper.GetString(listLineByte[0], 0, listLineByte[0].Length).Split(':')[0].Replace(" ", "");
                    //增益的版本判断   
                    if (strTitle.Contains("depth") || strTitle.Contains("height"))
                    {
                        // writem_rulerInfo ends each layer block with a blank line, so each later
                        // block becomes its own segment whose first line is depthN or heightN.
                        // Their lines are appended to the m_ruler list, giving one list in which
                        // the layers follow the nine setting lines. This relies on the m_ruler
                        // segment coming earlier in the file, where the writer puts it.
                        List<byte[]> listValue = dicParaBytes.Where(p => p.Key == "m_ruler").FirstOrDefault().Value;
                        for (int j = 0; j < listLineByte.Count(); j++)
                        {
                            listValue.Add(listLineByte[j]);
                        }
                        // listValue is the list already stored under m_ruler, so the appended
                        // lines are already in the dictionary; removing the key and adding it
                        // again keeps that same list.
                        dicParaBytes.Remove("m_ruler");
                        dicParaBytes.Add("m_ruler", listValue);
                    }
                    else
                    {
                        dicParaBytes.Add(strTitle, listLineByte);
                    }

                }
            }
            return dicParaBytes;
        }


        /// <summary>
        /// 读取文件头部信息段
        /// </summary>
        private void readBasicFileInfo()
        {
            // First throws when either segment is missing, and the catch below turns that into its
            // error text. Both segments are needed in every file.
            try
            {
                //先从字典中取出文件头部信息段对应的byte数组
                List<byte[]> arryByte = m_dicPara.Where(p => p.Key.Contains(m_arryStrParaTitle[0])).First().Value;
                //从字典中取出桩和声测管倾角信息段对应的byte数组
                List<byte[]> arryByte2 = m_dicPara.Where(p => p.Key.Contains(m_arryStrParaTitle[1])).First().Value;
                string strTitle = "";
                string strValue = "";
                if (arryByte.Count == 0)
                {
                    return;
                }

                for (int i = 1; i < arryByte.Count; i++)//第一行标题行不需要处理  从i=1开始
                {
                    // The header lines have free-width values, so the name is matched without
                    // padding and the value is the text after the first colon.
                    string[] arryStr = BitConverterHelper.GetString(arryByte[i], 0, arryByte[i].Length).Replace(" ", "").Split(':');
                    strTitle = arryStr[0];
                    strValue = arryStr[1];
                    switch (strTitle)
                    {
                        case "SITE":
                            CCklFileData.Site = strValue;
                            continue;
                        case "DATE":
                            try
                            {
                                // Convert.ToDateTime only checks the text. When the current
                                // culture cannot parse it, the date becomes today's date in
                                // yyyy-MM-dd form.
                                Convert.ToDateTime(strValue);
                                CCklFileData.Date = strValue;
                            }
                            catch (Exception)
                            {
                                    CCklFileData.Date = DateTime.Now.ToString("yyyy-MM-dd");
                            }

                            continue;
                        case "UNIT":
                            CCklFileData.Unit = strValue;
                            continue;
                        case "PERSON":
                            CCklFileData.Person = strValue;
                            continue;
                        case "INST":
                            CCklFileData.Inst = strValue;
                            continue;
                        case "PILEID":
                            CCklFileData.Pileid = strValue;
                            continue;
                        case "m_holeHeight":
                            // An empty value, which writeBasicFileInfo writes when results are not
                            // saved, reads as 0.
                            CCklFileData.HoleHeight = string.IsNullOrEmpty(strValue) ? 0 : getFloatValue(strValue);
                            continue;
                        case "m_holeDepth":
                            CCklFileData.HoleDepth = string.IsNullOrEmpty(strValue) ? 0 : getFloatValue(strValue);
                            continue;
                        case "m_holeX":
                            CCklFileData.HoleX = string.IsNullOrEmpty(strValue) ? 0 : getFloatValue(strValue);
                            continue;
                        case "m_holeY":
                            CCklFileData.HoleY = string.IsNullOrEmpty(strValue) ? 0 : getFloatValue(strValue);
                            continue;
                        case "m_holeDate":
                            CCklFileData.HoleDate = strValue;
                            continue;
                        case "m_standard":
                            CCklFileData.Standard = strValue;
                            continue;
                    }
                }
                //兼容以前保存的文件
                if (string.IsNullOrEmpty(CCklFileData.HoleDate))
                {
                    // A file without a hole date gets the day before DATE.
                    var date = Convert.ToDateTime(CCklFileData.Date);
                    CCklFileData.HoleDate = date.AddDays(-1).ToString("yyyy-MM-dd");
                }
                if (arryByte2.Count == 0)
                {
                    return;
                }
                int nPipeNum = -1;
                for (int i = 1; i < arryByte2.Count; i++)
                {
                    // Pile lines are a name, a colon and an 8-byte value, so dropping the last 9
                    // bytes leaves the name. For example, "PILELen m:   12.50" gives "PILELenm"
                    // once spaces are removed. Both the PIPE and PILE spellings of the speed and
                    // width lines are accepted, while writePilePipeInfo writes PIPE.
                    strTitle = BitConverterHelper.GetString(arryByte2[i], 0, arryByte2[i].Length - 9).Split(':')[0].Replace(" ", "");
                    switch (strTitle)
                    {
                        case "PILEDm":
                            CCklFileData.Piled = getFloatValue(BitConverterHelper.GetString(arryByte2[i], arryByte2[i].Length - 8, 8));
                            continue;
                        case "PILELenm":
                            CCklFileData.PileLen = getFloatValue(BitConverterHelper.GetString(arryByte2[i], arryByte2[i].Length - 8, 8));
                            CCklFileData.PileLenCopy = CCklFileData.PileLen;
                            continue;
                        case "PILELm":
                            CCklFileData.PileL = getFloatValue(BitConverterHelper.GetString(arryByte2[i], arryByte2[i].Length - 8, 8));
                            continue;
                        case "PIPEVm/s":
                        case "PILEVm/s":
                            CCklFileData.PileV = getFloatValue(BitConverterHelper.GetString(arryByte2[i], arryByte2[i].Length - 8, 8));
                            continue;
                        case "PIPEWmm":
                        case "PILEWmm":
                            CCklFileData.PileW = getFloatValue(BitConverterHelper.GetString(arryByte2[i], arryByte2[i].Length - 8, 8));
                            continue;
                        // The element index of PIPENUM is kept because the pipe distances are the
                        // lines right after it.
                        case "PIPENUM":
                            CCklFileData.PipeNum = getIntValue(BitConverterHelper.GetString(arryByte2[i], arryByte2[i].Length - 8, 8));
                            nPipeNum = i;
                            continue;
                        case "PIPEDmm":
                            CCklFileData.PipeD = getFloatValue(BitConverterHelper.GetString(arryByte2[i], arryByte2[i].Length - 8, 8));
                            continue;
                        case "SENSORDmm":
                            CCklFileData.Sensord = getFloatValue(BitConverterHelper.GetString(arryByte2[i], arryByte2[i].Length - 8, 8));
                            continue;
                        case "APoreDeg":
                            CCklFileData.APoreDeg = getIntValue(BitConverterHelper.GetString(arryByte2[i], arryByte2[i].Length - 8, 8));
                            continue;
                        case "DIRECTION":
                            // DIRECTION has a longer label than the other lines, so its value is
                            // taken from the byte after "DIRECTION :" to the end of the line.
                            int m = Encoding.Default.GetByteCount("DIRECTION :");
                            CCklFileData.Direction = getIntValue(BitConverterHelper.GetString(arryByte2[i], m, arryByte2[i].Length - m));
                            continue;

                    }
                }
                //声测管的距离数据
                if (nPipeNum > 0 && CCklFileData.PipeNum > 0)
                {
                    // Distances fill ArryPipeDp from index 0, one per line after PIPENUM, stopping
                    // after PipeNum lines or at the end of the segment. In files written by
                    // writePilePipeInfo, PIPENUM is element 15, so 3 pipes read elements 16 to 18.
                    int nDpIndex = 0;
                    for (int j = nPipeNum + 1; j <= nPipeNum + CCklFileData.PipeNum && j < arryByte2.Count; j++)
                    {
                        CCklFileData.ArryPipeDp[nDpIndex] = getFloatValue(BitConverterHelper.GetString(arryByte2[j], arryByte2[j].Length - 8, 8));
                        nDpIndex = nDpIndex + 1;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("读取CrsHlDat_DatFormat或CrsHlDat_PilePipePara出错" + ex.Message);
            }
        }
        /// <summary>
        /// 初始化测线配置
        /// 有些文件中可能没有按顺序保存
        /// </summary>
        /// <returns></returns>
        private List<CCklSection> initSection()
        {
            // Builds one section per configured slot. SourPipe and DestPipe for slot j come from
            // lines named SourPipej and DestPipej anywhere in the segment, so the order of slots
            // in the file does not matter. Placeholder lines named SourPipeI never match.
            List<CCklSection> lstCCklSections = new List<CCklSection>();
            // Key.Contains with this title also matches the section-parameter segment, whose title
            // begins with the same text, and First takes whichever of the two the dictionary
            // yields first.
            List<byte[]> arryByte3 = m_dicPara.Where(p => p.Key.Contains(m_arryStrParaTitle[2])).First().Value;
            if (arryByte3.Count == 0)
            {
                return lstCCklSections;
            }
            string strTitle = "";
            int nSecNum = -1;
            for (int i = 1; i < arryByte3.Count; i++)
            {
                strTitle = BitConverterHelper.GetString(arryByte3[i], 0, arryByte3[i].Length - 9).Split(':')[0].Replace(" ", "");
                if (strTitle == "SectNum")
                {
                    nSecNum = getIntValue(BitConverterHelper.GetString(arryByte3[i], arryByte3[i].Length - 8, 8));
                    break;
                }
            }
            // SectNum must be between 1 and App.SECMAX. A missing SectNum line leaves -1, which
            // also fails here.
            if (nSecNum > App.SECMAX || nSecNum <= 0)
            {
                throw new Exception("文件中WHRSM_CrsHlDat_Section:数据中，剖面数目（secNum）错误!");
            }
            for (int j = 0; j < nSecNum; j++)
            {
                CCklSection cCklSection = new CCklSection();
                for (int i = 1; i < arryByte3.Count; i++)
                {
                    strTitle = BitConverterHelper.GetString(arryByte3[i], 0, arryByte3[i].Length - 9).Split(':')[0].Replace(" ", "");
                    // Pipe numbers are 0-based here; writeSectionInfo shows them 1-based only in
                    // the SectID text.
                    if (strTitle == "SourPipe"+j)
                    {
                        cCklSection.SourPipe = getIntValue(BitConverterHelper.GetString(arryByte3[i], arryByte3[i].Length - 8, 8));
                        continue;
                    }
                    if (strTitle == "DestPipe" + j)
                    {
                        cCklSection.DestPipe = getIntValue(BitConverterHelper.GetString(arryByte3[i], arryByte3[i].Length - 8, 8));
                    }
                }
                lstCCklSections.Add(cCklSection);
            }
            return lstCCklSections;
        }
        /// <summary>
        /// 读取剖面信息段
        /// </summary>
        private void readSectionInfo()
        {
            try
            {
                //先初始化剖面配置集合
                List<CCklSection> lstInitSections = initSection();
                //接着赋值剖面基本信息段
                List<byte[]> arryByte = m_dicPara.Where(p => p.Key.Contains(m_arryStrParaTitle[4])).First().Value;
                // Element 0 is the title and element 1 is the column header, so fewer than three
                // elements means there are no section rows, and the list stays empty.
                if (arryByte.Count <= 2)
                {
                    return;
                }
                // Column offsets are taken once from the header row and reused for every row. This
                // call also sets m_nTagSILength, which the SI lookup below reads.
                m_dicSectionFieldName = getIndexDictionary(arryByte[1], true);
                for (int i = 2; i < arryByte.Count; i++)
                {
                    byte[] byRowSection = arryByte[i];
                    // Rows that start with SI are the placeholder rows for unused slots, and
                    // reading stops at the first one.
                    if (BitConverterHelper.GetString(byRowSection, 0, 2) == "SI")
                    {
                        break;
                    }
                    CCklSection cCklSection = new CCklSection();
                    cCklSection.SectionIndex = getIntValue(getValueFromDictionary("SI", m_dicSectionFieldName, byRowSection, m_nTagSILength));
                    // CrossD and Move are in metres in the file and held in mm here; 0.85 becomes
                    // 850, and writeSectionParaInfo divides by 1000 again.
                    cCklSection.CrossD = getFloatValue(getValueFromDictionary("CrossD", m_dicSectionFieldName, byRowSection, 8)) * 1000;//mm
                    cCklSection.Move = getFloatValue(getValueFromDictionary("Move", m_dicSectionFieldName, byRowSection, 8)) * 1000;//mm
                    cCklSection.ChannelGain = getFloatValue(getValueFromDictionary("Gain", m_dicSectionFieldName, byRowSection, 8));
                    cCklSection.ZeroCalibration = getFloatValue(getValueFromDictionary("T0(us)", m_dicSectionFieldName, byRowSection, 8));
                    cCklSection.SamplingFrequency = getFloatValue(getValueFromDictionary("dT(us)", m_dicSectionFieldName, byRowSection, 8));
                    cCklSection.ChannelDelay = getFloatValue(getValueFromDictionary("Delay", m_dicSectionFieldName, byRowSection, 8));
                    int nDatLen = 0;
                    int.TryParse(this.getValueFromDictionary("DatLen", m_dicSectionFieldName, byRowSection, 8), out nDatLen);
                    // A DatLen of 5120 is held as 512. Any other value is kept as read, and a
                    // field that does not parse gives 0.
                    cCklSection.DatLen = nDatLen == 5120 ? 512 : nDatLen;
                    cCklSection.FiltL = getFloatValue(getValueFromDictionary("FiltL", m_dicSectionFieldName, byRowSection, 8));
                    cCklSection.FiltH = getFloatValue(getValueFromDictionary("FiltH", m_dicSectionFieldName, byRowSection, 8));
                    cCklSection.AltitudeIntercept = getFloatValue(getValueFromDictionary("Sen_dH", m_dicSectionFieldName, byRowSection, 8));
                    // Each section takes the pile length from the header, before findpilenheight
                    // rounds it.
                    cCklSection.SectionPileLen = CCklFileData.PileLen;
                    cCklSection.IsValid = true;//将剖面是否有效赋值为true

                    /*测线配置在文件头部有3种情况
  1、没有内容，测线号（SI）从小到大配置的默认测线都取桩中心孔；
  2、测线号（SI）从小到大配置，超过实际测线数的用“********”代替；
  3、配置的顺序没有规则，测线号也会打乱，要按SourPipe0标题名给出的测线号找到对应的行，并按照测线的声源管（SourPipe）和接收管（DestPipe）依次赋值给对应的测线。
                    */

                    //如果测线数大于设备管线数说明测线配置信息错误，就取桩中心孔
                    if (lstInitSections.Count<=cCklSection.SectionIndex)
                    {
                        // When SI has no configured slot, the pipes default to 0 and 1.
                        cCklSection.SourPipe = 0;
                        cCklSection.DestPipe = 1;
                    }
                    else
                    {
                        cCklSection.SourPipe = lstInitSections[cCklSection.SectionIndex].SourPipe;
                        cCklSection.DestPipe = lstInitSections[cCklSection.SectionIndex].DestPipe;
                    }
                    // Sections are appended in row order. readTestPointInfo later indexes this
                    // list by SI, so rows are expected in SI order starting from 0.
                    m_lstCCklSection.Add(cCklSection);
                }
            }
            catch (Exception)
            {
                throw new Exception("读取CrsHlDat_SectionPara出错");
            }
        }
 
        /// <summary>
        /// 读取分析结果信息段
        /// </summary>
        private void readAnalysisParams()
        {
            try
            {
                // Under the m_ruler key are the nine setting lines followed by every layer line,
                // merged into one list by getDicParaBytes.
                List<byte[]> arryByte =  m_dicPara.Where(p => p.Key.Contains(m_arryStrParaTitle[7])).FirstOrDefault().Value;
                if (arryByte == null)
                {
                    return;
                }
                if (arryByte.Count <= 0)
                {
                    return;
                }
                string strTitle = "";
                string strValue = "";
                int nLeftLayCount = 0;
                int nRightLayCount = 0;
                // The nine setting lines are matched by name, so their order among themselves does
                // not matter, but the list must hold at least nine elements.
                for (int i = 0; i < 9; i++)
                {
                    string[] arryStr = BitConverterHelper.GetString(arryByte[i], 0, arryByte[i].Length).Replace(" ", "").Split(':');
                    strTitle = arryStr[0];
                    strValue = arryStr[1];
                    switch (strTitle)
                    {
                        case "m_ruler":
                            CCklFileData.Ruler = strValue;
                            m_cCklAnalysisParams.Ruler = getIntValue(strValue);
                            continue;
                        case "m_style1":
                            m_cCklAnalysisParams.Style1 = getIntValue(strValue);
                            continue;
                        case "m_style2":
                            m_cCklAnalysisParams.Style2 = getIntValue(strValue);
                            continue;
                        case "m_way":
                            // m_way is stored one higher than CalculateWay: 1 reads as 0, 2 as 1
                            // and 3 as 2, while a stored 0 gives -1, which becomes 1.
                            int nCalculateWay = getIntValue(strValue) - 1;
                            m_cCklAnalysisParams.CalculateWay = nCalculateWay == -1 ? 1 : nCalculateWay;
                            continue;
                        case "m_tag1":
                            m_cCklAnalysisParams.Tag1 = getIntValue(strValue);
                            continue;
                        case "m_tag2":
                            m_cCklAnalysisParams.Tag2 = getIntValue(strValue);
                            continue;
                        case "m_tag3":
                            m_cCklAnalysisParams.Tag3 = getIntValue(strValue);
                            continue;
                        case "leftlayer":
                            nLeftLayCount = getIntValue(strValue);
                            continue;
                        case "rightlayer":
                            nRightLayCount = getIntValue(strValue);
                            continue;
                    }
                }

                // Layers are read by position from element 9: all left layers first, three lines
                // each, then the right layers, thirteen lines each. For example, 2 left layers and
                // 1 right layer use elements 9 to 14 and 15 to 27.
                if (nLeftLayCount > 0 || nRightLayCount > 0)
                {
                    //从第10行开始解析分层信息
                    int nLastIndex = 9;
                    //左侧分层信息
                    for (int i = 0; i < nLeftLayCount; i++)
                    {
                        CCklLeftLayer cCklLeftLayer = new CCklLeftLayer();
                        for (int j = 0; j < 3; j++)//  CPTLayLeftColomn= 3
                        {
                            string[] arryStr = BitConverterHelper.GetString(arryByte[nLastIndex], 0, arryByte[nLastIndex].Length).Replace(" ", "").Split(':');
                            strTitle = arryStr[0];
                            strValue = arryStr[1];
                            if (strTitle.Contains("depth"))
                            {
                                cCklLeftLayer.LayerBottomDepth = getFloatValue(strValue);
                            }
                            if (strTitle.Contains("describe"))
                            {
                                cCklLeftLayer.GeotechnicalProperties = strValue;
                            }
                            //如果通过属性面板修改了岩土特性，那么ImgPath就会为null
                            if ((!string.IsNullOrEmpty(strValue))&&strTitle.Contains("picName"))
                            {
                                // Only the picture's name is stored in the file; the path is
                                // rebuilt as a .bmp file in a legend folder under the current
                                // working directory.
                                cCklLeftLayer.ImgPath = Directory.GetCurrentDirectory() + "\\地质图例\\" + strValue+ ".bmp";
                            }
                            nLastIndex++;
                        }
                        m_cCklLeftLayers.Add(cCklLeftLayer);
                    }
                    //右侧分层信息
                    for (int i = 0; i < nRightLayCount; i++)
                    {
                        CCklRightLayer cCklRightLayer = new CCklRightLayer();
                        //13代表右侧分层信息行数
                        for (int j = 0; j < 13; j++)
                        {
                            string[] arryStr = BitConverterHelper.GetString(arryByte[nLastIndex], 0, arryByte[nLastIndex].Length).Replace(" ", "").Split(':');
                            strTitle = arryStr[0];
                            strValue = arryStr[1];
                            if (strTitle.Contains("height"))
                            {
                                cCklRightLayer.Depth = getFloatValue(strValue);
                            }
                            if (strTitle.Contains("vp"))
                            {
                                cCklRightLayer.AverageSpeed = getIntValue(strValue);
                            }
                            if (strTitle.Contains("capacity"))
                            {
                                cCklRightLayer.ConvertedCapacity = getFloatValue(strValue);
                            }
                            // Names are matched with Contains, and "u" is a single letter, so this
                            // test holds only while no other right-layer name contains a lowercase
                            // u; the ten names written by writem_rulerInfo keep to that.
                            // ParamPoissonRatio starts out equal to the stored ratio.
                            if (strTitle.Contains("u"))
                            {
                                cCklRightLayer.PoissonRatio = getFloatValue(strValue);
                                cCklRightLayer.ParamPoissonRatio = cCklRightLayer.PoissonRatio;
                            }
                            if (strTitle.Contains("movefilm"))
                            {
                                cCklRightLayer.DynamicElasticModulus = getFloatValue(strValue);
                            }
                            if (strTitle.Contains("index"))
                            {
                                cCklRightLayer.IntegrityIndex = getFloatValue(strValue);
                            }
                            if (strTitle.Contains("explain"))
                            {
                                cCklRightLayer.AcousticInterpretation = strValue;
                            }
                            if (strTitle.Contains("twave"))
                            {
                                cCklRightLayer.AverageTransverseSpeed = getIntValue(strValue);
                            }
                            if (strTitle.Contains("density"))
                            {
                                // Density is parsed as a float and truncated to an int; 2450.7
                                // becomes 2450.
                                cCklRightLayer.Density = (int)getFloatValue(strValue); ;
                            }
                            if (strTitle.Contains("vwave"))
                            {
                                cCklRightLayer.RockWaveSpeed = getIntValue(strValue);
                            }
                            nLastIndex++;
                        }
                        m_cCklRightLayers.Add(cCklRightLayer);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("读取分析结果信息段出错" + ex.Message);
            }
        }
        /// <summary>
        /// 读取声测线信息段
        /// </summary>
        private void readTestPointInfo()
        {
            try
            {
                //声波数据信息表（csv格式）
                List<byte[]> arryByte = m_dicPara.Where(p => p.Key.Contains(m_arryStrParaTitle[8])).First().Value;
                // With no point rows or no sections nothing is read, and the CHD file is not
                // opened.
                if (arryByte.Count <= 2 || m_lstCCklSection.Count <= 0)
                {
                    return;
                }
                string cdpPath= Directory.GetParent(m_StrFilePath).FullName + "\\" + Path.GetFileName(m_StrFilePath).Split('.')[0] + ".CHD";
                // The CHD path is the opened path with its extension text replaced by ".CHD".
                string cdp = m_StrFilePath.Replace(Path.GetExtension(m_StrFilePath), ".CHD");
                // Point columns use a two-byte SI tag, and this call also sets m_nTagSILength to
                // 2.
                m_dicTestPointFieldName = getIndexDictionary(arryByte[1], false);
                using (FileStream fsReadCPT = new FileStream(cdp, FileMode.Open, FileAccess.Read))
                {
                    BinaryReader br = new BinaryReader(fsReadCPT);
                    //读取全部声波数据
                    byte[] bytesArry = new byte[fsReadCPT.Length];
                    br.Read(bytesArry, 0, bytesArry.Length);
                    // Every point is read with section 0's DatLen, so all sections are taken to
                    // share one sample count. Each point takes DatLen × 2 bytes; 512 samples take
                    // 1024 bytes.
                    int nSampleLength = m_lstCCklSection[0].DatLen;
                    int nTestPointByteLength = nSampleLength * 2;
                    for (int i = 2; i < arryByte.Count; i++)
                    {
                        CCklTestPoint cCklTestPointData = new CCklTestPoint();
                        byte[] bytesRow = arryByte[i];
                        cCklTestPointData.SectionIndex = getIntValue(this.getValueFromDictionary("SI", m_dicTestPointFieldName, bytesRow, 2));
                        cCklTestPointData.SourDepth = getFloatValue(this.getValueFromDictionary("SourL", m_dicTestPointFieldName, bytesRow, 8));
                        cCklTestPointData.DestDepth = getFloatValue(this.getValueFromDictionary("DestL", m_dicTestPointFieldName, bytesRow, 8));
                        cCklTestPointData.DepthCopy = cCklTestPointData.SourDepth;
                        cCklTestPointData.FirstSoundTime = getFloatValue(getValueFromDictionary("T(us)", m_dicTestPointFieldName, bytesRow, 8));
                        cCklTestPointData.AmplitudeTime = getFloatValue(getValueFromDictionary("Ta(us)", m_dicTestPointFieldName, bytesRow, 8));
                        // The A(dB) value from the file, with -inf read as 0, is replaced by
                        // setWaveData below, which computes AmplitudeValue from the sample at
                        // AIndex.
                        cCklTestPointData.AmplitudeValue = getValueFromDictionary("A(dB)", m_dicTestPointFieldName, bytesRow, 8).Replace(" ", "")=="-inf"?0:getFloatValue(getValueFromDictionary("A(dB)", m_dicTestPointFieldName, bytesRow, 8));
                        cCklTestPointData.Tf1 = getFloatValue(getValueFromDictionary("Tf1(us)", m_dicTestPointFieldName, bytesRow, 8));
                        cCklTestPointData.Tf2 = getFloatValue(getValueFromDictionary("Tf2(us)", m_dicTestPointFieldName, bytesRow, 8));
                        cCklTestPointData.AbsMax = getFloatValue(getValueFromDictionary("AbsMax", m_dicTestPointFieldName, bytesRow, 8));
                        cCklTestPointData.Del = getFloatValue(getValueFromDictionary("Del", m_dicTestPointFieldName, bytesRow, 8));
                        // Seek is a 1-based byte offset into the CHD file. With 512 samples, Seek
                        // 1 starts at byte 0 and the next point's Seek 1025 starts at byte 1024.
                        cCklTestPointData.Seek = getIntValue(getValueFromDictionary("Seek", m_dicTestPointFieldName, bytesRow, 8));
                        cCklTestPointData.Gain = getFloatValue(getValueFromDictionary("Gain", m_dicTestPointFieldName, bytesRow, 8));
                        cCklTestPointData.Delay = getFloatValue(getValueFromDictionary("Delay", m_dicTestPointFieldName, bytesRow, 8));
                        cCklTestPointData.IsValid =true;
                        // The time index is the first-arrival time minus the point delay, divided
                        // by the section's sample interval; for example T 120.0us, Delay 20.0us
                        // and dT 0.4us give index 250. SectionIndex is used directly as a
                        // position in m_lstCCklSection, so SI values must match list order.
                        int nInputFirstIndex = (int)((cCklTestPointData.FirstSoundTime - cCklTestPointData.Delay) / m_lstCCklSection[cCklTestPointData.SectionIndex].SamplingFrequency);//计算声速读数在声速波形图上对应的时间索引
                        nInputFirstIndex = nInputFirstIndex < 0 ? 0 : nInputFirstIndex;//做个判断大于边界直接指到最边界上
                        nInputFirstIndex = nInputFirstIndex >= m_lstCCklSection[cCklTestPointData.SectionIndex].DatLen ? m_lstCCklSection[cCklTestPointData.SectionIndex].DatLen - 1 : nInputFirstIndex;
                        cCklTestPointData.TimeIndex = nInputFirstIndex;//设置声速标签索引
                        int nInputMaxIndex = (int)((cCklTestPointData.AmplitudeTime - cCklTestPointData.Delay) / m_lstCCklSection[cCklTestPointData.SectionIndex].SamplingFrequency);//计算波幅读数在波形图上对应的时间索引
                        nInputMaxIndex = nInputMaxIndex < 0 ? 0 : nInputMaxIndex;//做个判断大于边界直接指到最边界上
                        nInputMaxIndex = nInputMaxIndex >= m_lstCCklSection[cCklTestPointData.SectionIndex].DatLen ? m_lstCCklSection[cCklTestPointData.SectionIndex].DatLen - 1 : nInputMaxIndex;
                        cCklTestPointData.AIndex = nInputMaxIndex;//设置波幅标签索引
                        short[] bytes = new short[nSampleLength];
                        // BlockCopy moves the point's raw bytes into the short array, two bytes
                        // per sample, in the machine's byte order.
                        int nSeekLocate = cCklTestPointData.Seek-1;
                        Buffer.BlockCopy(bytesArry, nSeekLocate, bytes, 0, nTestPointByteLength);
                        for (int j = 0; j < bytes.Length; j++)
                        {
                            // Samples are shifted by 2048 on load and the writers subtract the same
                            // 2048; keep the two constants in step if either side changes.
                            bytes[j] = (Int16)(bytes[j] + 2047 + 1);
                        }
                        // AIndex has to be set before this call because setWaveData reads the
                        // sample at AIndex.
                        setWaveData(m_lstCCklSection[cCklTestPointData.SectionIndex], cCklTestPointData, bytes);
                        cCklTestPointData.WaveDataCopy = bytes;
                        cCklTestPointData.ArryADataCopy = cCklTestPointData.ArryAData;
                        // A point is kept only if its section exists and holds no point at the
                        // same depth yet, so for a repeated depth the first row read is the one
                        // kept.
                        if (m_lstCCklSection.Where(p => p.SectionIndex == cCklTestPointData.SectionIndex).Count() > 0)
                        {
                            var item = m_lstCCklSection.Where(p => p.SectionIndex == cCklTestPointData.SectionIndex).First();
                            if (item.TestPointList.Where(p => p.SourDepth.Equal(cCklTestPointData.SourDepth)).Count() <= 0)
                            {
                                item.TestPointList.Add(cCklTestPointData);
                                item.TestPointListCopy.Add(cCklTestPointData);
                            }

                        }
                    }
                    // A section that received no point is marked invalid. The writers then give it
                    // a placeholder row and leave it out of the CHD file.
                    for (int i = 0; i < m_lstCCklSection.Count; i++)
                    {
                        if (m_lstCCklSection[i].TestPointList.Count == 0)
                        {
                            m_lstCCklSection[i].IsValid = false;
                        }

                    }
                    br.Dispose();
                    fsReadCPT.Dispose();
                }
            }
            catch (Exception)
            {
                throw new Exception("读取CrsHlDat_RayPara或二进制文件出错");
            }
        }
        /// <summary>
        /// 获取字段索引字典
        /// </summary>
        /// <param name="bytesRowSection">某声测线或某声测点的byte数组</param>
        /// <param name="isSectionHeaderRow">默认默认未声测线头行  是则为true 否则false</param>
        /// <returns>键值对索引字典对象</returns>
        private Dictionary<int, string> getIndexDictionary(byte[] bytesRowSection, bool isSectionHeaderRow)
        {
            // m_nTagSILength is shared state: it is reset on every call and read by
            // readSectionInfo's SI lookup, so a header must be indexed right before its rows are
            // read.
            m_nTagSILength = 2;
            Dictionary<int, string> dicFieldIndex = new Dictionary<int, string>();
            if (isSectionHeaderRow)
            {
                //CHA文件中SourPipe和DestPipe占用4个字节符位置
                if (m_OpenFileType == OpenFileType.CHA)
                {
                    m_nTagSILength = 4;
                }
                else
                {
                    //CKL文件中ScannerPipe和ReceivePipe占用4个字节符 其他均为2个字节符
                    if (BitConverterHelper.GetString(bytesRowSection, 0, 5) == "SI")
                    {
                        m_nTagSILength = 4;
                    }
                    else
                    {
                        m_nTagSILength = 2;
                    }
                }
                
            }
            // Keys are byte offsets and values are column names; after the SI tag every column is
            // 8 bytes wide. With a four-byte tag the section header gives CrossD at 4, Move at 12
            // and Gain at 20; with a two-byte tag the point header gives SourL at 2 and DestL at
            // 10.
            dicFieldIndex.Add(0, BitConverterHelper.GetString(bytesRowSection, 0, m_nTagSILength));
            int nIndex = m_nTagSILength;
            if (bytesRowSection.Length < 7)
            {
                return dicFieldIndex;
            }
            // The bound keeps each 8-byte slice inside the row, so a shorter trailing piece is not
            // indexed.
            for (int i = m_nTagSILength; i < bytesRowSection.Length - 7; i += 8)
            {
                string strCurField = BitConverterHelper.GetString(bytesRowSection, i, 8).Replace(" ", "");
                dicFieldIndex.Add(nIndex, strCurField);
                nIndex = nIndex + 8;
            }
            return dicFieldIndex;
        }
        /// <summary>
        /// 从字典缓存中获取指定字段的值
        /// </summary>
        /// <param name="fieldName">字段名称</param>
        /// <param name="dicFieldIndex">对应声测线或声测点的索引-字段字典对象（缓存数据）</param>
        /// <param name="bytesArry">某声测线或某声测点的byte数组</param>
        /// <param name="nLength">字段值的字节长度</param>
        /// <returns>字段值</returns>
        private string getValueFromDictionary(string fieldName, Dictionary<int, string> dicFieldIndex, byte[] bytesArry, int nLength)
        {
            // The first offset whose name equals fieldName is used. A missing column makes First
            // throw, which the calling read method turns into its own error.
            int nSection = dicFieldIndex.Where(p => p.Value == fieldName).First().Key;
            return BitConverterHelper.GetString(bytesArry, nSection, nLength);
        }
        /// <summary>
        /// 补全声测点数据(解决标定点的测线下局部测试区段无数据问题)
        /// </summary>
        /// <param name="listIncompleteRayParaInfo">不完全声线参数集合</param>
        /// <param name="maxMeasuringDepth">最大测深</param>
        /// <param name="fPileLen">桩长</param>
        /// <param name="nSampleLength">采样长度</param>
        /// <param name="fMove">测距间隔</param>
        /// <param name="fDelay">延时</param>
        /// <param name="fGain">增益</param>
        /// <param name="nSectionIndex">剖面索引</param>
        /// <returns></returns>
        public static List<CCklTestPoint> completionRayInfo(List<CCklTestPoint> listIncompleteRayParaInfo, float maxMeasuringDepth, float fPileLen, int nSampleLength, float fMove, float fDelay, float fGain, int nSectionIndex)
        {
            // One zero-filled array serves every padded point as both ArryAData and ArryADataCopy.
            // Padded points get no WaveData and are marked invalid, so the CHD writers,
            // filterSection and autoPickFirstArrivals pass over them.
            float[] floatData = new float[nSampleLength];
            float fMinDepth = listIncompleteRayParaInfo.Min(p => p.SourDepth);

            // A step of zero gives no grid, so the list comes back unchanged.
            if (fMove == 0)
            {
                return listIncompleteRayParaInfo;
            }
            // Depths are scaled by the number of decimals in the step so that the padding steps in
            // whole units. A step of 0.25 has two decimals, so nBase is 100 and nPointInterval is
            // 25.
            int nBase = 1;
            if (fMove < 1)
            {
                // The decimal count is read from the invariant-culture text of fMove; a step of 1
                // or more keeps nBase at 1.
                int nLen = fMove.ToString(System.Globalization.CultureInfo.InvariantCulture).Split('.').Length == 1 ? 1 : fMove.ToString(System.Globalization.CultureInfo.InvariantCulture).Split('.')[1].Length;
                nBase = (int)Math.Pow(10, nLen);
            }

            int nPointInterval = (int)(fMove * nBase);
            float fRemainder = 0;
            // The remainder is the offset of the measured grid from 0. With the deepest point at
            // 10.1 m and a step of 0.25, (10.1 + 0.25) × 100 is about 1035, and 1035 mod 25 is 10,
            // so the offset is about 0.1 m and top padding uses 0.1, 0.35, 0.6 and so on.
            if ((((listIncompleteRayParaInfo.Max(p => p.SourDepth) + fMove) * nBase) % nPointInterval).GreaterThan(0))
            {

                fRemainder = MyMath.ConvertFloatTo2(((listIncompleteRayParaInfo.Max(p => p.SourDepth) + fMove) * nBase) % nPointInterval / nBase);
            }
            // A remainder equal to a whole step means the grid starts at 0.
            if (fRemainder.Equal(fMove))
            {
                fRemainder = 0;
            }

            //补充声测点检查数据的最的大测深 到桩的顶端位置
            float fsDepth = fRemainder * nBase;
            // Top padding adds points from the grid offset downward in depth until it reaches the
            // shallowest measured point. Offset 0, step 0.25 and a shallowest point at 1.0 m add
            // points at 0, 0.25, 0.5 and 0.75 m.
            while (fsDepth.LessThan(fMinDepth * nBase))
            {
                listIncompleteRayParaInfo.Add(new CCklTestPoint()
                {
                    SourDepth = fsDepth / nBase,
                    DestDepth = fsDepth / nBase,
                    DepthCopy = fsDepth / nBase,
                    FirstSoundTime = 0,
                    AmplitudeTime = 0,
                    AmplitudeValue = 0,
                    AbsMax = 0,
                    Delay = fDelay,
                    Gain = fGain,
                    SectionIndex = nSectionIndex,
                    ArryAData = floatData,
                    ArryADataCopy = floatData,
                    IsValid = false
                });
                fsDepth = fsDepth + nPointInterval;
            }
            //补充声测点检查数据的最的大测深 向下延申
            float fDepth = (maxMeasuringDepth + fMove) * nBase;
            // Bottom padding starts one step below the deepest measured point and includes the
            // pile length itself. Deepest 10.0 m, step 0.25 and pile 11.0 m add 10.25, 10.5, 10.75
            // and 11.0.
            while (fDepth.LessThanEqual(fPileLen * nBase))
            {
                listIncompleteRayParaInfo.Add(new CCklTestPoint()
                {
                    SourDepth = fDepth / nBase,
                    DestDepth = fDepth / nBase,
                    DepthCopy = fDepth / nBase,
                    FirstSoundTime = 0,
                    AmplitudeTime = 0,
                    AmplitudeValue = 0,
                    AbsMax = 0,
                    Delay = fDelay,
                    Gain = fGain,
                    SectionIndex = nSectionIndex,
                    ArryAData = floatData,
                    ArryADataCopy = floatData,
                    IsValid = false
                });
                fDepth = fDepth + nPointInterval;
            }
            // Padded points are appended after the measured ones, so the caller sorts by depth
            // afterwards. The input list itself is changed and returned.
            return listIncompleteRayParaInfo;
        }
        /// <summary>
        /// 计算声测点的平均增益
        /// </summary>
        /// <param name="cCklTestPoints"></param>
        /// <returns></returns>
        private static float getAvgGain(List<CCklTestPoint> cCklTestPoints)
        {
            // An empty list gives 1 instead of dividing by zero.
            if (cCklTestPoints.Count<=0)
            {
                return 1;
            }
            float fSum =0;
            int nCount = 0;
            for (int i = 0; i < cCklTestPoints.Count; i++)
            {
                fSum += cCklTestPoints[i].Gain;
                nCount++;
            }
            return fSum / nCount;
        }
        /// <summary>
        /// 将字符转成数字
        /// </summary>
        /// <param name="strSource"></param>
        /// <returns></returns>
        private int getIntValue(string strSource)
        {
            int n;
            // TryParse accepts surrounding spaces, so space-padded fixed-width fields parse
            // directly; text that does not parse, such as the ******** placeholders, gives 0.
            int.TryParse(strSource, out n);
            return n;
        }
        /// <summary>
        /// 将字符转成浮点数
        /// </summary>
        /// <param name="strSource"></param>
        /// <returns></returns>
        private float getFloatValue(string strSource)
        {
            float n;
            // float.TryParse uses the current culture and accepts surrounding spaces; a failed
            // parse gives 0.
            float.TryParse(strSource, out n);
            return n;
        }

        #region 写文件
        /// <summary>
        /// 将数据给保存成CPK格式文件
        /// </summary>
        /// <param name="savefilePath"></param>
        /// <param name="isContainsResultInfo">文件中是否所括分析计算结果信息段</param>
        private void WriteFileData(string savefilePath, bool isContainsResultInfo, bool isRefreshSeek)
        {
            // Segments are written in the order the reader expects: header, pile and pipes,
            // section configuration, defects, section parameters, then (when results are saved)
            // the curve, analysis and m_ruler blocks, and the point table last. FileMode.Create
            // replaces any existing file.
            using (FileStream fileStream = new FileStream(savefilePath, FileMode.Create, System.IO.FileAccess.ReadWrite))
            {
                writeBasicFileInfo(fileStream, isContainsResultInfo);
                writePilePipeInfo(fileStream);
                writeSectionInfo(fileStream, false);
                writeDefectParaInfo(fileStream, false);
                writeSectionParaInfo(fileStream, false);
                if (isContainsResultInfo)
                {
                    writeCurveInfo(fileStream);
                    writeResult(fileStream);
                    writem_rulerInfo(fileStream);
                }
                // The point table is the final segment. With isRefreshSeek it also rewrites each
                // valid point's Seek, which WriteCHDFile uses afterwards.
                writeRayParaInfo(fileStream, isContainsResultInfo, isRefreshSeek);
                fileStream.Flush();
                fileStream.Close();
            }
        }
        /// <summary>
        /// 将数据给保存成CPK格式文件
        /// </summary>
        /// <param name="savefilePath">文件保存路径</param>
        /// <param name="nSecIndex">要保存的声测点所在的剖面索引</param>
        /// <param name="nSelectDepthIndex">要保存的声测点索引</param>
          private void WriteSingleData(string savefilePath,int nSecIndex,int nSelectDepthIndex)
        {
            // Writes the same header segments, but with the chosen section as slot 0 and a point
            // table of one row. No curve or m_ruler segments are written, and the reader skips
            // those segments for a CHT file.
            using (FileStream fileStream = new FileStream(savefilePath, FileMode.Create, System.IO.FileAccess.ReadWrite))
            {
                //基础头部信息
                writeBasicFileInfo(fileStream, false);
                //桩和管
                writePilePipeInfo(fileStream);
                //声测线配置信息
                writeSectionInfo(fileStream,true, nSecIndex);
                //参数信息
                writeDefectParaInfo(fileStream, true, nSecIndex);
                //剖面位置信息
                writeSectionParaInfo(fileStream, true, nSecIndex);
                //声测线基本信息段
                writeSingleRayParaInfo(fileStream,nSecIndex,nSelectDepthIndex);
                fileStream.Flush();
                fileStream.Close();
            }
        }
         /// <summary>
        /// 将声波波数据还原成原始波数据（即减去读入时加上的2048） 并重新保存成CKD（声波数据文件） 
        /// </summary>
        /// <param name="strResultCHDFilePath">CHD文件路径</param>
        /// <param name="nSecIndex">剖面索引</param>
        /// <param name="nSelectDepthIndex">声测点索引</param>
        private void WriteSingleCHDFile(string strResultCHDFilePath,int nSecIndex,int nSelectDepthIndex)
        {
            // csv数据信息
            //读原始文件并获取文件内容的长度
            long cdpLength = m_lstCCklSection[nSecIndex].DatLen*2;
            // This CHD file holds only the one point's samples, DatLen × 2 bytes from offset 0,
            // which matches the Seek of 1 written by writeSingleRayParaInfo.
            FileStream fscdp = new FileStream(strResultCHDFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            BinaryWriter bw = new BinaryWriter(fscdp);
            byte[] bytesNewContent = new byte[cdpLength];
            int nDepthDataLen = m_lstCCklSection[nSecIndex].DatLen*2;
            short[] shortDataArry = m_lstCCklSection[nSecIndex].TestPointList[nSelectDepthIndex].WaveData;
            short[] shortContents = new short[shortDataArry.Length];
            //还原
            for (int j = 0; j < shortDataArry.Length; j++)
            {
                // This takes off the 2048 that loading added.
                shortContents[j] = (Int16)(shortDataArry[j] - 2048);
            }
            // nDepthDataLen bytes are copied, so WaveData must hold at least DatLen samples.
            Buffer.BlockCopy(shortContents, 0, bytesNewContent, 0, nDepthDataLen);
            bw.Write(bytesNewContent, 0, bytesNewContent.Length);
            bw.Dispose();
            fscdp.Dispose();
        }
        /// <summary>
        /// 将声波波数据还原成原始波数据（即减去读入时加上的2048） 并重新保存成CKD（声波数据文件） 
        /// </summary>
        /// <param name="strResultFilePath">文件保存路径</param>
        private void WriteCHDFile(string strResultFilePath)
        {
            long cdpLength = 0;
            FileStream fscdp;
            // Without a source path, the output size is DatLen × 2 bytes for every valid point.
            // Two sections of 512 samples with 30 and 28 valid points give 59392 bytes. Otherwise
            // the size of the opened file's CHD file is reused.
            if (string.IsNullOrEmpty(m_StrFilePath))
            {
                for (int i = 0; i < m_lstCCklSection.Count; i++)
                {
                    int nCount = 0;
                    for (int j = 0; j < m_lstCCklSection[i].TestPointList.Count; j++)
                    {
                        if (m_lstCCklSection[i].TestPointList[j].IsValid)
                        {
                            nCount++;
                        }
                    }
                    cdpLength = cdpLength + (m_lstCCklSection[i].DatLen * nCount * 2);
                }
            }
            else
            {
                // csv数据信息
                //读原始文件并获取文件内容的长度
                fscdp = new FileStream(Directory.GetParent(m_StrFilePath).FullName + "\\" + Path.GetFileNameWithoutExtension(m_StrFilePath) + ".CHD", FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // The source CHD file is opened only to read its length and is closed before the
                // new file is created, so the same path can be written next.
                cdpLength = fscdp.Length;
                fscdp.Dispose();
            }
           
            // The companion file is the name without its extension plus ".CHD", as the reader
            // finds it.
            fscdp = new FileStream(Directory.GetParent(strResultFilePath).FullName + "\\" + Path.GetFileNameWithoutExtension(strResultFilePath) + ".CHD", FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            BinaryWriter bw = new BinaryWriter(fscdp);
            byte[] bytesNewContent = new byte[cdpLength];
            // Each point is placed at its own Seek - 1, so the layout follows the Seek values in
            // the text file. Invalid points are not written, and their bytes stay 0.
            for (int i = 0; i < m_lstCCklSection.Count; i++)
            {
                int nDepthDataLen = m_lstCCklSection[i].DatLen*2;
                for (int j = 0; j < m_lstCCklSection[i].TestPointList.Count; j++)
                {
                    if (m_lstCCklSection[i].TestPointList[j].IsValid)
                    {
                        short[] shortDataArry = m_lstCCklSection[i].TestPointList[j].WaveData;
                        short[] shortContents = new short[shortDataArry.Length];
                        //还原
                        for (int k = 0; k < shortDataArry.Length; k++)
                        {
                            shortContents[k] = (Int16)(shortDataArry[k] - 2048);
                        }
                        Buffer.BlockCopy(shortContents, 0, bytesNewContent, m_lstCCklSection[i].TestPointList[j].Seek - 1, nDepthDataLen);
                    }
                }
            }
            bw.Write(bytesNewContent, 0, bytesNewContent.Length);
            bw.Dispose();
            fscdp.Dispose();
        }
        /// <summary>
        /// 记录基础头部信息
        /// </summary>
        /// <param name="fs"></param>
        private void writeBasicFileInfo(FileStream fs, bool isContainsResultInfo)
        {
            // Header lines pad the label to 8 bytes and put " :" before the value, as in "SITE
            // :value"; readBasicFileInfo removes the spaces to find the label.
            string ln = "";
            //信息段1
            ln = m_arryStrParaTitle[0] + ":\r\n";
            ln += "Format   :IXREMEX_CrsHl_000" + "\r\n";
            ln = ln + getString("SITE", 8, false) + getString(":", 2, true) + this.CCklFileData.Site + "\r\n";
            ln = ln + getString("DATE", 8, false) + getString(":", 2, true) + this.CCklFileData.Date + "\r\n";
            ln = ln + getString("UNIT", 8, false) + getString(":", 2, true) + this.CCklFileData.Unit + "\r\n";
            ln = ln + getString("PERSON", 8, false) + getString(":", 2, true) + this.CCklFileData.Person + "\r\n";
            ln = ln + getString("INST", 8, false) + getString(":", 2, true) + this.CCklFileData.Inst + "\r\n";
            ln = ln + getString("SOFT", 8, false) + getString(":", 2, true) + "IXREMEX_CrsHl V2.0" + "\r\n";
            ln = ln + getString("PILEID", 8, false) + getString(":", 2, true) + this.CCklFileData.Pileid + "\r\n";
            //分析结果信息段新增加的信息
            if (isContainsResultInfo)
            {
                // readBasicFileInfo reads these m_ lines back; m_holeID repeats PILEID.
                ln = ln + "m_holeID :" + this.CCklFileData.Pileid + "\r\n";//增加与桩ID保持一致
                ln = ln + "m_holeHeight :" + this.CCklFileData.HoleHeight + "\r\n";//孔顶标高
                ln = ln + "m_holeDepth  :" + this.CCklFileData.HoleDepth + "\r\n";//孔深
                ln = ln + "m_holeX      :" + this.CCklFileData.HoleX + "\r\n";//孔中心坐标X-坐标
                ln = ln + "m_holeY      :" + this.CCklFileData.HoleY + "\r\n";//孔中心坐标Y-坐标
                ln = ln + "m_holeDate  :" + this.CCklFileData.HoleDate + "\r\n";//成孔日期
                ln = ln + "m_standard  :"+ this.CCklFileData.Standard;//质量判定标准
            }
            else
            {
                // Without results the labels are still written with empty values, and the reader
                // turns the numeric ones into 0.
                ln = ln + "m_holeID :" + "\r\n";
                ln = ln + "m_holeHeight :" + "\r\n";
                ln = ln + "m_holeDepth  :" + "\r\n";
                ln = ln + "m_holeX      :" + "\r\n";
                ln = ln + "m_holeY      :" + "\r\n";
                ln = ln + "m_holeDate  :" + "\r\n";
                ln = ln + "m_standard  :";
            }
            // The m_standard line has no line end of its own, so this adds it plus the blank line
            // that closes the segment.
            ln += "\r\n\r\n";
            //将字符串转成字节数组并写入二进制文件中
            byte[] bytesec = BitConverterHelper.WriteBytes(ln, 0, ln.Length);
            fs.Write(bytesec, 0, bytesec.Length);
        }
        /// <summary>
        /// 记录桩基础信息
        /// </summary>
        /// <param name="fs"></param>
        private void writePilePipeInfo(FileStream fs)
        {
            string ln = "";
            ln = m_arryStrParaTitle[1] + ":\r\n";
            // Values are right-aligned in 8 bytes so the reader can take them from the last 8
            // bytes of each line; a PileLen of 12.5 is written as "   12.50".
            ln = ln + "PILED   m:" + getString(this.CCklFileData.Piled.ToString("F2"), 8, true) + "\r\n";
            ln = ln + "PILELen m:" + getString(this.CCklFileData.PileLen.ToString("F2"), 8, true) + "\r\n";
            ln = ln + "PILEL   m:" + getString(this.CCklFileData.PileL.ToString("F2"), 8, true) + "\r\n";
            ln = ln + "PIPEV m/s:" + getString(this.CCklFileData.PileV.ToString(), 8, true) + "\r\n";
            ln = ln + "PIPEW  mm:" + getString(this.CCklFileData.PileW.ToString(), 8, true) + "\r\n";
            ln = ln + "PIPED  mm:" + getString(this.CCklFileData.PipeD.ToString("F1"), 8, true) + "\r\n";
            ln = ln + "SENSORDmm:" + getString(this.CCklFileData.Sensord.ToString("F1"), 8, true) + "\r\n";
            ln = ln + "APoreDeg :" + getString(this.CCklFileData.APoreDeg.ToString(), 8, true) + "\r\n";
            // The DIRECTION label is longer than the others, and readBasicFileInfo reads its value
            // from just after the label.
            ln = ln + "DIRECTION :" + getString(this.CCklFileData.Direction.ToString(), 8, true) + "\r\n";
            // Five TEMP lines keep PIPENUM at a fixed element of the segment, element 15.
            for (int i = 0; i < 5; i++)
            {
                ln = ln + getString("TEMP", 8, false) + ":********" + "\r\n";
            }
            ln = ln + getString("PIPENUM", 8, false) + ":" + getString(this.CCklFileData.PipeNum.ToString(), 8, true) + "\r\n";
            if (this.CCklFileData.PipeNum > 0)
            {
                for (int i = 0; i < this.CCklFileData.PipeNum; i++)
                {
                    ln = ln + getString(("Pipe" + (i + 1) + "Dp"), 8, false) + ":" + getString(this.CCklFileData.ArryPipeDp[i].ToString("F2"), 8, true) + "\r\n";
                }
                // Pipe lines are filled up with Pipe* placeholders to eight in total; 3 pipes give
                // Pipe1Dp to Pipe3Dp and five placeholders.
                for (int i = this.CCklFileData.PipeNum; i < 8; i++)
                {
                    ln = ln + getString("Pipe*", 8, false) + ":********" + "\r\n";
                }
            }
            else
            {
                for (int i = 0; i < 8; i++)
                {
                    ln = ln + getString("Pipe*", 8, false) + ":********" + "\r\n";
                }
            }
            // Every line already ends with \r\n, so one more gives the blank line that closes the
            // segment.
            ln += "\r\n";
            byte[] bytec = BitConverterHelper.WriteBytes(ln, 0, ln.Length);
            fs.Write(bytec, 0, bytec.Length);
        }
        /// <summary>
        /// 记录剖面基本信息
        /// </summary>
        /// <param name="fs"></param>
        /// <param name="isSingleSave">是否单保存</param>
        /// <param name="nSecIndex">要保存的剖面索引</param>
        private void writeSectionInfo(FileStream fs, bool isSingleSave, int nSecIndex = -1)
        {
            string ln = "";
            ln = m_arryStrParaTitle[2] + ":\r\n";
            if (!isSingleSave)
            {
                // A full save writes App.SECMAX slots. Filled slots carry their list position as N
                // in SectIDN, SourPipeN and DestPipeN, the names initSection looks for.
                ln = ln + "SectNum  :" + getString(this.m_lstCCklSection.Count.ToString(), 8, true) + "\r\n";
                for (int i = 0; i < App.SECMAX; i++)
                {
                    if (i < this.m_lstCCklSection.Count)
                    {
                        // SectID shows the pipes 1-based, so SourPipe 0 and DestPipe 2 give "1-3",
                        // while the SourPipe and DestPipe values stay 0-based.
                        ln = ln + "SectID" + i + "  :" + getString((this.m_lstCCklSection[i].SourPipe + 1) + "-" + (this.m_lstCCklSection[i].DestPipe + 1), 8, true) + "\r\n";
                        ln = ln + "SourPipe" + i + ":" + getString(this.m_lstCCklSection[i].SourPipe.ToString(), 8, true) + "\r\n";
                        ln = ln + "DestPipe" + i + ":" + getString(this.m_lstCCklSection[i].DestPipe.ToString(), 8, true) + "\r\n";
                    }
                    else
                    {
                        ln = ln + "SectIDI" + "  :" + "********" + "\r\n";
                        ln = ln + "SourPipeI" + ":" + "********" + "\r\n";
                        ln = ln + "DestPipeI" + ":" + "********" + "\r\n";
                    }
                }
                for (int i = 0; i < 4; i++)
                {
                    ln = ln + getString("TEMP", 8, false) + ":********" + "\r\n";
                }
                ln += "\r\n";
                byte[] bytes = BitConverterHelper.WriteBytes(ln, 0, ln.Length);
                fs.Write(bytes, 0, bytes.Length);
            }
            else
            {
                // A single save keeps only the chosen section, renumbered as slot 0, followed by
                // nine placeholder slots.
                ln = ln + "SectNum  :" + getString("1", 8, true) + "\r\n";
                ln = ln + "SectID0  :" + getString((this.m_lstCCklSection[nSecIndex].SourPipe + 1) + "-" + (this.m_lstCCklSection[nSecIndex].DestPipe + 1), 8, true) + "\r\n";
                ln = ln + "SourPipe0:" + getString(this.m_lstCCklSection[nSecIndex].SourPipe.ToString(), 8, true) + "\r\n";
                ln = ln + "DestPipe0:" + getString(this.m_lstCCklSection[nSecIndex].DestPipe.ToString(), 8, true) + "\r\n";
                for (int i = 0; i < 9; i++)
                {
                    ln = ln + getString("SectIDI", 8, false) + ":********" + "\r\n";
                    ln = ln + "SourPipeI:" + "********" + "\r\n";
                    ln = ln + "DestPipeI:" + "********" + "\r\n";
                }
                for (int i = 0; i < 4; i++)
                {
                    ln = ln + getString("TEMP", 8, false) + ":********" + "\r\n";
                }
                ln += "\r\n";
                byte[] bytes = BitConverterHelper.WriteBytes(ln, 0, ln.Length);
                fs.Write(bytes, 0, bytes.Length);
            }
        }
        /// <summary>
        /// 记录缺陷参数信息
        /// </summary>
        /// <param name="fs"></param>
        /// <param name="isSingleSave">是否单保存</param>
        /// <param name="nSecIndex">要保存的剖面索引</param>
        private void writeDefectParaInfo(FileStream fs, bool isSingleSave, int nSecIndex = -1)
        {
            string ln = "";
            byte[] bytes = new byte[0];
            ln = m_arryStrParaTitle[3] + ":\r\n";          
            // The defect table holds fixed zero values; only the start of each row differs between
            // valid and invalid sections.
            ln += "SI     Num Defect0 Defect1 Defect2 Defect3 Defect4 Defect5 Defect6 Defect7 Defect8 Defect9    Temp    Temp    Temp    Temp\r\n";
            if (!isSingleSave)
            {
                // With no sections nothing is written at all, not even the segment title.
                if (this.m_lstCCklSection.Count <= 0)
                {
                    return;
                }
                for (int i=0;i< App.SECMAX; i++)
                {
                    if (i < m_lstCCklSection.Count)
                    {
                        if (m_lstCCklSection[i].IsValid)
                        {
                            // Valid rows begin with the list position i, not with SectionIndex.
                            ln = ln + i + "          0    0.00    0.00    0.00    0.00    0.00    0.00    0.00    0.00    0.00    0.00    TEMP TEMP    TEMP TEMP\r\n";
                        }
                        else
                        {
                            ln = ln + "SI  ************************************************************************************************************************\r\n";
                        }
                    }
                    else
                    {
                        ln = ln + "SI  ************************************************************************************************************************\r\n";
                    }
                }
                ln += "\r\n";
                 bytes = BitConverterHelper.WriteBytes(ln, 0, ln.Length);
                fs.Write(bytes, 0, bytes.Length);
            }
            else
            {
                if (this.m_lstCCklSection.Count <= 0)
                {
                    return;
                }
                for (int i = 0; i < this.m_lstCCklSection.Count; i++)
                {
                    // In a single save the first row stands for the saved section. The other rows,
                    // up to App.SECMAX in total, are placeholders.
                    if (i == 0)
                    {
                        ln = ln + i + "          0    0.00    0.00    0.00    0.00    0.00    0.00    0.00    0.00    0.00    0.00    TEMP TEMP    TEMP TEMP\r\n";
                    }
                    else
                    {
                        ln = ln + "SI  ************************************************************************************************************************\r\n";
                    }
                }
                for (int i = this.m_lstCCklSection.Count; i < App.SECMAX; i++)
                {
                    ln = ln + "SI  ************************************************************************************************************************\r\n";
                }
                ln += "\r\n";
                 bytes = BitConverterHelper.WriteBytes(ln, 0, ln.Length);
                fs.Write(bytes, 0, bytes.Length);
            }
            
                
        }
        /// <summary>
        /// 记录剖面参数信息
        /// </summary>
        /// <param name="fs"></param>
        /// <param name="isSingleSave">是否单保存</param>
        /// <param name="nSecIndex">要保存的剖面索引</param>
        private void writeSectionParaInfo(FileStream fs, bool isSingleSave, int nSecIndex = -1)
        {
            if (!isSingleSave)
            {
                if (this.m_lstCCklSection.Count <= 0)
                {
                    return;
                }

                string ln = "";
                ln = m_arryStrParaTitle[4] + ":\r\n";
                // This column header is what readSectionInfo indexes: a 4-byte SI column, then
                // 8-byte columns whose offsets getIndexDictionary takes from this line.
                ln += "SI    CrossD    Move    Gain  T0(us)  dT(us)  Delay   DatLen   FiltL   FiltH  Sen_dH    TEMP    TEMP    TEMP    TEMP    TEMP\r\n";
                for (int i = 0; i < App.SECMAX; i++)
                {
                    if (i < m_lstCCklSection.Count)
                    {
                        if (m_lstCCklSection[i].IsValid)
                        {
                            // Each row follows the header: SI left-aligned in 4 bytes, then
                            // right-aligned 8-byte values. CrossD and Move go back to metres, so
                            // 850 mm is written as "    0.85".
                            ln = ln + getString(m_lstCCklSection[i].SectionIndex.ToString(), 4, false);
                            ln = ln + getString((m_lstCCklSection[i].CrossD / 1000).ToString("F2"), 8, true);
                            ln = ln + getString((m_lstCCklSection[i].Move / 1000).ToString("F2"), 8, true);
                            ln = ln + getString(m_lstCCklSection[i].ChannelGain.ToString(), 8, true);
                            ln = ln + getString(m_lstCCklSection[i].ZeroCalibration.ToString("F2"), 8, true);
                            ln = ln + getString(m_lstCCklSection[i].SamplingFrequency.ToString("F2"), 8, true);
                            ln = ln + getString(m_lstCCklSection[i].ChannelDelay.ToString("F2"), 8, true);
                            ln = ln + getString(m_lstCCklSection[i].DatLen.ToString(), 8, true);
                            ln = ln + getString(m_lstCCklSection[i].FiltL.ToString("F2"), 8, true);
                            ln = ln + getString(m_lstCCklSection[i].FiltH.ToString("F2"), 8, true);
                            ln = ln + getString(m_lstCCklSection[i].AltitudeIntercept.ToString("F1"), 8, true);
                            for (int j = 0; j < 5; j++)
                            {
                                ln = ln + getString("TEMP", 8, true);
                            }
                            ln += "\r\n";
                        }
                        else
                        {
                            // Invalid sections get a placeholder row starting with SI, which is
                            // where readSectionInfo stops reading rows.
                            ln += "SI  ************************************************************************************************************************\r\n";
                        }
                    }
                    else
                    {
                        ln += "SI  ************************************************************************************************************************\r\n";
                    }
                }
                ln += "\r\n";
                byte[] bytes = BitConverterHelper.WriteBytes(ln, 0, ln.Length);
                fs.Write(bytes, 0, bytes.Length);
            }
            else
            {
                string ln2 = "";
                ln2 = m_arryStrParaTitle[4] + ":\r\n";
                ln2 += "SI    CrossD    Move    Gain  T0(us)  dT(us)  Delay   DatLen   FiltL   FiltH  Sen_dH    TEMP    TEMP    TEMP    TEMP    TEMP\r\n";
                // The file holds this one section, so it is section 0 there.
                ln2 = ln2 + getString("0", 4, false);
                ln2 = ln2 + getString((m_lstCCklSection[nSecIndex].CrossD / 1000).ToString("F2"), 8, true);
                ln2 = ln2 + getString((m_lstCCklSection[nSecIndex].Move / 1000).ToString("F2"), 8, true);
                ln2 = ln2 + getString(m_lstCCklSection[nSecIndex].ChannelGain.ToString(), 8, true);
                ln2 = ln2 + getString(m_lstCCklSection[nSecIndex].ZeroCalibration.ToString("F2"), 8, true);
                ln2 = ln2 + getString(m_lstCCklSection[nSecIndex].SamplingFrequency.ToString("F2"), 8, true);
                ln2 = ln2 + getString(m_lstCCklSection[nSecIndex].ChannelDelay.ToString("F2"), 8, true);
                ln2 = ln2 + getString(m_lstCCklSection[nSecIndex].DatLen.ToString(), 8, true);
                ln2 = ln2 + getString(m_lstCCklSection[nSecIndex].FiltL.ToString("F2"), 8, true);
                ln2 = ln2 + getString(m_lstCCklSection[nSecIndex].FiltH.ToString("F2"), 8, true);
                ln2 = ln2 + getString(m_lstCCklSection[nSecIndex].AltitudeIntercept.ToString("F1"), 8, true);
                for (int j = 0; j < 5; j++)
                {
                    ln2 = ln2 + getString("TEMP", 8, true);
                }
                ln2 += "\r\n";
                // Nine placeholder rows follow the single section.
                for (int i = 0; i < 9; i++)
                {
                    ln2 += "SI  ************************************************************************************************************************\r\n";
                }
                ln2 += "\r\n";
                byte[] bytes2 = BitConverterHelper.WriteBytes(ln2, 0, ln2.Length);
                fs.Write(bytes2, 0, bytes2.Length);
            }
            
        }

        /// <summary>
        /// 记录剖面曲线信息 展示标尺配置信息
        /// </summary>
        /// <param name="fs"></param>
        private void writeCurveInfo(FileStream fs)
        {
            string ln = "";
            ln = "WHRSM_CrsHlDat_Curve:\r\n";
            // Each line is an 8-byte left-aligned name, a colon and an 8-byte right-aligned value
            // with three decimals, as in "vmax    :   4.500". This matches the last-8-byte reads
            // in readAnalysisSetInfo.
            ln = ln + getString("vmax", 8, false) + ":" + getString(this.CCklFileData.VSet.Max.ToString("F3"), 8, true) + "\r\n";
            ln = ln + getString("vmin", 8, false) + ":" + getString(this.CCklFileData.VSet.Min.ToString("F3"), 8, true) + "\r\n";
            ln = ln + getString("vmanual", 8, false) + ":" + getString(this.CCklFileData.VSet.Manual ? "1" : "0", 8, true) + "\r\n";
            ln = ln + getString("vc", 8, false) + ":" + getString(this.CCklFileData.VSet.Criterion.ToString("F3"), 8, true) + "\r\n";
            ln = ln + getString("tmax", 8, false) + ":" + getString(this.CCklFileData.TSet.Max.ToString("F3"), 8, true) + "\r\n";
            ln = ln + getString("tmin", 8, false) + ":" + getString(this.CCklFileData.TSet.Min.ToString("F3"), 8, true) + "\r\n";
            ln = ln + getString("tmanual", 8, false) + ":" + getString(this.CCklFileData.TSet.Manual ? "1" : "0", 8, true) + "\r\n";
            ln = ln + getString("tc", 8, false) + ":" + getString(this.CCklFileData.TSet.Criterion.ToString("F3"), 8, true) + "\r\n";
            ln = ln + getString("fmax", 8, false) + ":" + getString(this.CCklFileData.FSet.Max.ToString("F3"), 8, true) + "\r\n";
            ln = ln + getString("fmin", 8, false) + ":" + getString(this.CCklFileData.FSet.Min.ToString("F3"), 8, true) + "\r\n";
            ln = ln + getString("fmanual", 8, false) + ":" + getString(this.CCklFileData.FSet.Manual ? "1" : "0", 8, true) + "\r\n";
            ln = ln + getString("fc", 8, false) + ":" + getString(this.CCklFileData.FSet.Criterion.ToString("F3"), 8, true) + "\r\n";
            ln = ln + getString("amax", 8, false) + ":" + getString(this.CCklFileData.ASet.Max.ToString("F3"), 8, true) + "\r\n";
            ln = ln + getString("amin", 8, false) + ":" + getString(this.CCklFileData.ASet.Min.ToString("F3"), 8, true) + "\r\n";
            ln = ln + getString("amanual", 8, false) + ":" + getString(this.CCklFileData.ASet.Manual ? "1" : "0", 8, true) + "\r\n";
            ln = ln + getString("ac", 8, false) + ":" + getString(this.CCklFileData.ASet.Criterion.ToString("F3"), 8, true) + "\r\n";
            // pmax is padded to 9 bytes, unlike the other 8-byte values; the reader takes the
            // whole value after the colon.
            ln = ln + getString("pmax", 8, false) + ":" + getString(this.CCklFileData.PsdSet.Max.ToString("F3"), 9, true) + "\r\n";
            ln = ln + getString("pmin", 8, false) + ":" + getString(this.CCklFileData.PsdSet.Min.ToString("F3"), 8, true) + "\r\n";
            ln = ln + getString("pmanual", 8, false) + ":" + getString(this.CCklFileData.PsdSet.Manual ? "1" : "0", 8, true) + "\r\n";
            ln = ln + getString("pc", 8, false) + ":" + getString(this.CCklFileData.PsdSet.Criterion.ToString("F3"), 8, true) + "\r\n";
            ln += "\r\n";
            byte[] bytes = BitConverterHelper.WriteBytes(ln, 0, ln.Length);
            fs.Write(bytes, 0, bytes.Length);
        }
        /// <summary>
        /// 记录剖面分析结果
        /// </summary>
        /// <param name="fs"></param>
        private void writeResult(FileStream fs)
        {
            if (this.m_lstCCklSection.Count <= 0)
            {
                return;
            }
            string ln = "";
            ln = "WHRSM_CrsHlDat_Analysis:\r\n";
            ln += "SI      Vavg      Vc     Vsd    Vdis   Level    Type    Vmin    Aavg      Ac    Amin    Temp    Temp    Temp    Temp    Temp\r\n";
            for (int i = 0; i < App.SECMAX; i++)
            {
                if (i < m_lstCCklSection.Count)
                {
                    if (m_lstCCklSection[i].IsValid)
                    {
                        ln += getString(m_lstCCklSection[i].SectionIndex.ToString(), 4, false);
                        // Speed and amplitude figures come from m_algorithm, computed on each
                        // valid section's arrays. Vc and Ac are written as 0.000, and Level and
                        // Type as 1.
                        float[] arrVary = m_algorithm.CalVArry(m_lstCCklSection[i]);
                        ln += getString(Math.Round(m_algorithm.GetAvg(arrVary, arrVary.Length, m_lstCCklSection[i], 0), 3).ToString(), 8, true);
                        ln += getString("0.000", 8, true);
                        ln += getString(Math.Round(m_algorithm.GetStandardDeviation(arrVary, arrVary.Length), 3).ToString(), 8, true);
                        ln += getString(Math.Round(m_algorithm.GetVariation(arrVary, arrVary.Length, m_lstCCklSection[i], 0), 3).ToString(), 8, true);
                        ln += getString(Math.Round(1f, 3).ToString(), 8, true);
                        ln += getString(Math.Round(1f).ToString(), 8, true);
                        ln += getString(Math.Round(m_algorithm.GetMin(arrVary, arrVary.Length), 3).ToString(), 8, true);
                        float[] arrAry = m_algorithm.CalAArry(m_lstCCklSection[i]);
                        ln += getString(Math.Round(m_algorithm.GetAvg(arrAry, arrAry.Length, m_lstCCklSection[i], 0), 3).ToString(), 8, true);
                        ln += getString("0.000", 8, true);
                        ln += getString(Math.Round(m_algorithm.GetMin(arrAry, arrAry.Length), 3).ToString(), 8, true);
                        for (int j = 0; j < 5; j++)
                        {
                            ln += getString("TEMP", 8, true);
                        }
                        ln += "\r\n";
                    }
                    else
                    {
                        ln += "SI  ************************************************************************************************************************\r\n";
                    }
                }
                else
                {
                    ln += "SI  ************************************************************************************************************************\r\n";
                }
            }
            // Together with the last row's line end this gives a run of blank lines, which
            // getDicParaBytes treats as a single separator.
            ln += "\r\n\r\n";
            byte[] bytes = BitConverterHelper.WriteBytes(ln, 0, ln.Length);
            fs.Write(bytes, 0, bytes.Length);
        }
        /// <summary>
        /// 记录分析配置信息
        /// </summary>
        /// <param name="fs"></param>
        private void writem_rulerInfo(FileStream fs)
        {
            string strValue = "";
            strValue = "m_ruler :" + m_cCklAnalysisParams.Ruler + "\r\n";
            strValue = strValue + "m_style1 :" + m_cCklAnalysisParams.Style1 + "\r\n";
            strValue = strValue + "m_style2 :" + m_cCklAnalysisParams.Style2 + "\r\n";
            // CalculateWay is stored plus one, so 0 is written as 1; readAnalysisParams subtracts
            // the one again.
            strValue = strValue + "m_way :" + (m_cCklAnalysisParams.CalculateWay+1) + "\r\n";
            strValue = strValue + "m_tag1 :" + m_cCklAnalysisParams.Tag1 + "\r\n";
            strValue = strValue + "m_tag2 :" + m_cCklAnalysisParams.Tag2 + "\r\n";
            strValue = strValue + "m_tag3 :" + m_cCklAnalysisParams.Tag3 + "\r\n";
            // The first layer block follows these lines directly, and each block ends with a blank
            // line. getDicParaBytes merges the later blocks back into the m_ruler list by their
            // depth or height names.
            strValue = strValue + "leftlayer :" + m_cCklLeftLayers.Count() + "\r\n";
            strValue = strValue + "rightlayer :" + m_cCklRightLayers.Count() + "\r\n";
            //左侧分层
            for (int i = 0; i < m_cCklLeftLayers.Count(); i++)
            {
                // Left layer N writes depthN, describeN and picNameN, the three lines
                // readAnalysisParams reads for each left layer.
                strValue = strValue + "depth" + i + ":" + m_cCklLeftLayers[i].LayerBottomDepth + "\r\n";
                // The reader takes three lines a left layer, so the description is kept on one.
                strValue = strValue + "describe" + i + ":" + (m_cCklLeftLayers[i].GeotechnicalProperties ?? "").Replace("\r", "").Replace("\n", "") + "\r\n";
                if(string.IsNullOrEmpty(m_cCklLeftLayers[i].ImgPath))
                {
                    strValue = strValue + "picName" + i + ":" + "\r\n";
                }
                else
                {
                    // Only the file name up to its first dot is stored, so a path ending in
                    // "sand.bmp" is written as "sand"; the reader rebuilds the full path.
                    string[] arryPathStr = m_cCklLeftLayers[i].ImgPath.Split('\\');
                    strValue = strValue + "picName" + i + ":" + arryPathStr[arryPathStr.Length - 1].Split('.')[0] + "\r\n";
                }
                strValue += "\r\n";
            }
            //右侧分层
            for (int i = 0; i < m_cCklRightLayers.Count(); i++)
            {
                // Each right layer writes ten named values and three TEMP lines, the thirteen
                // lines readAnalysisParams reads for each right layer.
                strValue = strValue + "height" + i + ":" + m_cCklRightLayers[i].Depth + "\r\n";
                strValue = strValue + "vp" + i + ":" + m_cCklRightLayers[i].AverageSpeed + "\r\n";//首波声速平均速度
                strValue = strValue + "capacity" + i + ":" + m_cCklRightLayers[i].ConvertedCapacity + "\r\n";//波阻抗值
                strValue = strValue + "u" + i + ":" + m_cCklRightLayers[i].PoissonRatio + "\r\n";//泊松比
                strValue = strValue + "movefilm" + i + ":" + m_cCklRightLayers[i].DynamicElasticModulus + "\r\n";//动弹性模量
                strValue = strValue + "index" + i + ":" + m_cCklRightLayers[i].IntegrityIndex + "\r\n";//完整性判定指标指标
                strValue = strValue + "explain" + i + ":" + m_cCklRightLayers[i].AcousticInterpretation + "\r\n";//声场特征描述
                strValue = strValue + "twave" + i + ":" + m_cCklRightLayers[i].AverageTransverseSpeed + "\r\n";//横波速度
                strValue = strValue + "density" + i + ":" + m_cCklRightLayers[i].Density + "\r\n";//密度
                strValue = strValue + "vwave" + i + ":" + m_cCklRightLayers[i].RockWaveSpeed + "\r\n";//纵波速度
                strValue = strValue + getString("TEMP", 8, false) + ":" + "********" + "\r\n";
                strValue = strValue + getString("TEMP", 8, false) + ":" + "********" + "\r\n";
                strValue = strValue + getString("TEMP", 8, false) + ":" + "********" + "\r\n";
                strValue += "\r\n";
            }
            // With no layers, an extra line end supplies the blank line that closes the segment.
            if (m_cCklLeftLayers.Count == 0 && m_cCklRightLayers.Count == 0)
            {
                strValue += "\r\n";
            }
            byte[] bytes = BitConverterHelper.WriteBytes(strValue, 0, strValue.Length);
            fs.Write(bytes, 0, bytes.Length);
        }
        /// <summary>
        /// 记录声测线基本信息
        /// </summary>
        /// <param name="fs"></param>
        /// <param name="isContainsResultInfo">是否包括分析结果信息段</param>
        /// <param name="isRefreshSeek">是否刷新seek值</param>
        private void writeRayParaInfo(FileStream fs,bool isContainsResultInfo,bool isRefreshSeek)
        {
            if (this.m_lstCCklSection.Count <= 0)
            {
                return;
            }
            string ln = "";
            ln = m_arryStrParaTitle[8] + ":\r\n";
            if (isContainsResultInfo)
            {
                // The two headers differ in the spacing around Del and Seek and in the Span
                // column. The column names still sit at the same offsets, so the reader finds the
                // same fields in both.
                ln += "SI   SourL   DestL   T(us)  Ta(us)   A(dB) Tf1(us) Tf2(us)  AbsMax Del    Seek        Gain   Delay    Span    Temp    Temp    Temp\r\n";
            }
            else
            {
                ln += "SI   SourL   DestL   T(us)  Ta(us)   A(dB) Tf1(us) Tf2(us)  AbsMax Del        Seek    Gain   Delay    Temp    Temp    Temp    Temp\r\n";
            }
            // Seek offsets are 1-based and count only valid points. A section with 3 valid points
            // of 512 samples uses 1, 1025 and 2049, and the next valid section starts at 3073.
            int nStartSeek = 1;
            for (int i = 0; i < m_lstCCklSection.Count; i++)
            {
                if (m_lstCCklSection[i].IsValid)
                {
                    // Invalid sections are left out of the table and take no space in the CHD
                    // file.
                    ln += getRayInfoSI(i, nStartSeek, isContainsResultInfo, isRefreshSeek);
                    int nNum = 0;
                    for (int j = 0; j < m_lstCCklSection[i].TestPointList.Count; j++)
                    {
                        if (m_lstCCklSection[i].TestPointList[j].IsValid)
                        {
                            nNum++;
                        }
                    }
                    // This advance must equal the one made inside getRayInfoSI, which counts the
                    // same valid points.
                    nStartSeek = nStartSeek + (nNum * m_lstCCklSection[i].DatLen * 2);
                }
            }
            byte[] bytes = BitConverterHelper.WriteBytes(ln, 0, ln.Length);
            fs.Write(bytes, 0, bytes.Length);
        }
        /// <summary>
        /// 记录单帧波形数据的单帧声线基本信息
        /// </summary>
        /// <param name="fs"></param>
        /// <param name="nSecIndex">保存的剖面索引</param>
        /// <param name="nSelectDepthIndex">选择的声测线索引</param>
        private void writeSingleRayParaInfo(FileStream fs,int nSecIndex,int nSelectDepthIndex)
        {
            string ln = "";
            ln = m_arryStrParaTitle[8] + ":\r\n";
            ln += "SI   SourL   DestL   T(us)  Ta(us)   A(dB) Tf1(us) Tf2(us)  AbsMax Del        Seek    Gain   Delay    Temp    Temp    Temp    Temp\r\n";
            // The table holds only the selected point. Its Seek is written as 1 because
            // WriteSingleCHDFile stores just this point's samples from offset 0.
            CCklSection cCklSection = m_lstCCklSection[nSecIndex];
            //通道  SI  发切  收切  首波0.1us 振幅0.1dB  频率0.1dB   变径
            String strCurDepthData = "";
            // The reader takes SI as the position of the section in the file, where it is the only one.
            strCurDepthData += getString("0", 2, false);
            strCurDepthData += getString(cCklSection.TestPointList[nSelectDepthIndex].SourDepth.ToString("F2"), 8, true);
            strCurDepthData += getString(cCklSection.TestPointList[nSelectDepthIndex].DestDepth.ToString("F2"), 8, true);
            strCurDepthData += getString(cCklSection.TestPointList[nSelectDepthIndex].FirstSoundTime.ToString("F1"), 8, true);
            strCurDepthData += getString(cCklSection.TestPointList[nSelectDepthIndex].AmplitudeTime.ToString("F1"), 8, true);
            strCurDepthData += getString(cCklSection.TestPointList[nSelectDepthIndex].AmplitudeValue.ToString("F1"), 8, true);
            strCurDepthData += getString(cCklSection.TestPointList[nSelectDepthIndex].Tf1.ToString("F1"), 8, true);
            strCurDepthData += getString(cCklSection.TestPointList[nSelectDepthIndex].Tf2.ToString("F1"), 8, true);
            strCurDepthData += getString(cCklSection.TestPointList[nSelectDepthIndex].AbsMax.ToString("F1"), 8, true);
            strCurDepthData += getString(cCklSection.TestPointList[nSelectDepthIndex].Del.ToString(), 8, true);
            //这个1
            strCurDepthData += getString("1", 8, true);
            strCurDepthData += getString(cCklSection.TestPointList[nSelectDepthIndex].Gain.ToString(), 8, true);
            strCurDepthData += getString(cCklSection.TestPointList[nSelectDepthIndex].Delay.ToString(), 8, true);
            // The Span column holds CrossD in metres with three decimals; 850 mm is written as "
            // 0.850".
            strCurDepthData += getString((cCklSection.CrossD / 1000).ToString("F3"), 8, true);
            strCurDepthData += getString("TEMP", 8, true);
            strCurDepthData += getString("TEMP", 8, true);
            strCurDepthData += getString("TEMP", 8, true);
            strCurDepthData += "\r\n";
            ln += strCurDepthData;
            byte[] bytes = BitConverterHelper.WriteBytes(ln, 0, ln.Length);
            fs.Write(bytes, 0, bytes.Length);
        }
        /// <summary>
        /// 声线基础信息SI 剖面SI
        /// </summary>
        /// <param name="nSecIndex"></param>
        /// <param name="nStartSeek"></param>
        /// <returns></returns>
        private string getRayInfoSI(int nSecIndex, int nStartSeek,bool isContainsResultInfo,bool isRefreshSeek)
        {
            CCklSection cCklSection = m_lstCCklSection[nSecIndex];
            String strCurSecData = "";
            // nStartSeek is a local copy, advanced by DatLen × 2 for each valid point, so the
            // caller must advance its own count by the same total.
            for (int i = 0; i < cCklSection.TestPointList.Count; i++)
            {
                if (cCklSection.TestPointList[i].IsValid)
                {
                    strCurSecData += getRayInfoSIRow(cCklSection, i, nStartSeek, isContainsResultInfo, isRefreshSeek);
                    nStartSeek = nStartSeek + cCklSection.DatLen * 2;
                }
            }
            return strCurSecData;

        }
       /// <summary>
       /// 获取声测点信息行
       /// </summary>
       /// <param name="cCklSection"></param>
       /// <param name="nIndex"></param>
       /// <param name="nStartSeek"></param>
       /// <param name="isContainsSpan"></param>
       /// <param name="isRefreshSeek"></param>
       /// <returns></returns>
        private string getRayInfoSIRow(CCklSection cCklSection, int nIndex, int nStartSeek, bool isContainsSpan,bool isRefreshSeek)
        {
            String strCurDepthData = "";
            // SI is written 2 bytes wide to match the two-byte tag of the point header.
            strCurDepthData += getString(cCklSection.SectionIndex.ToString(), 2, false);
            strCurDepthData += getString(cCklSection.TestPointList[nIndex].SourDepth.ToString("F2"), 8, true);
            strCurDepthData += getString(cCklSection.TestPointList[nIndex].DestDepth.ToString("F2"), 8, true);
            strCurDepthData += getString(cCklSection.TestPointList[nIndex].FirstSoundTime.ToString("F1"), 8, true);
            strCurDepthData += getString(cCklSection.TestPointList[nIndex].AmplitudeTime.ToString("F1"), 8, true);
            strCurDepthData += getString(cCklSection.TestPointList[nIndex].AmplitudeValue.ToString("F1"), 8, true);
            strCurDepthData += getString(cCklSection.TestPointList[nIndex].Tf1.ToString("F1"), 8, true);
            strCurDepthData += getString(cCklSection.TestPointList[nIndex].Tf2.ToString("F1"), 8, true);
            //使用最大正负周波求法求AbsMax
            short nsMin = (Int16)(cCklSection.TestPointList[nIndex].WaveData.Min() - 2048);
            short nsMax = (Int16)(cCklSection.TestPointList[nIndex].WaveData.Max() - 2048);
            short ns = MyMath.GreaterThan(System.Math.Abs(nsMax), System.Math.Abs(nsMin)) ? System.Math.Abs(nsMax) : System.Math.Abs(nsMin) ;
            strCurDepthData += getString(ns.ToString("F1"), 8, true);
            strCurDepthData += getString(cCklSection.TestPointList[nIndex].Del.ToString(), 8, true);
            // With isRefreshSeek the new offset is written and also stored on the point, and
            // WriteCHDFile uses that stored value; otherwise the point keeps its existing Seek.
            if (isRefreshSeek)
            {
                strCurDepthData += getString(nStartSeek.ToString(), 8, true);
                cCklSection.TestPointList[nIndex].Seek = nStartSeek;
            }
            else
            {
                strCurDepthData += getString((cCklSection.TestPointList[nIndex].Seek).ToString(), 8, true);
            }
            // The Gain column holds the section's ChannelGain, which is also the value
            // ReadFileData puts in every point.
            strCurDepthData += getString(cCklSection.ChannelGain.ToString(), 8, true);
            strCurDepthData += getString(cCklSection.TestPointList[nIndex].Delay.ToString(), 8, true);
            // isContainsSpan carries isContainsResultInfo, so the Span column is filled only when
            // results are saved.
            if (isContainsSpan)
            {
                strCurDepthData += getString((cCklSection.CrossD / 1000).ToString("F3"), 8, true);
            }
            else
            {
                strCurDepthData += getString("TEMP", 8, true);
            }
            strCurDepthData += getString("TEMP", 8, true);
            strCurDepthData += getString("TEMP", 8, true);
            strCurDepthData += getString("TEMP", 8, true);
            strCurDepthData += "\r\n";
            return strCurDepthData;
        }
        /// <summary>
        /// 将输出信息控制在给定的字节内
        /// </summary>
        /// <param name="content">内容</param>
        /// <param name="nCount">字节数</param>
        /// <param name="isFrontWhiteSpace">是否是前置空格</param>
        /// <returns></returns>
        private string getString(string content, int nCount, bool isFrontWhiteSpace)
        {
            // Pads content to exactly nCount bytes of GB2312 text with spaces, right-aligned when
            // isFrontWhiteSpace is true. ("12.50", 8, true) gives "   12.50", and ("SITE", 8,
            // false) gives "SITE    ". The content must fit in nCount bytes.
            byte[] bContent = Enumerable.Repeat<byte>(32, content.Length).ToArray();
            if (!string.IsNullOrEmpty(content))
            {
                Encoding.GetEncoding("GB2312").GetBytes(content, 0, content.Length, bContent, 0);
            }
            byte[] bArray = Enumerable.Repeat<byte>(32, nCount).ToArray();
            if (isFrontWhiteSpace)
            {
                Buffer.BlockCopy(bContent, 0, bArray, bArray.Length - bContent.Length, bContent.Length);
            }
            else
            {
                Buffer.BlockCopy(bContent, 0, bArray, 0, bContent.Length);
            }
            return Encoding.GetEncoding("GB2312").GetString(bArray, 0, bArray.Length);
        }
        #endregion
        /// <summary>
        /// 根据 filePath判断文件类型
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private OpenFileType GetFileType(string filePath)
        {
            OpenFileType nOpenFileType = OpenFileType.Error;
            // The type is chosen by the extension, in either case.
            string strExtension = Path.GetExtension(filePath);
            if (string.Equals(strExtension, ".CHA", StringComparison.OrdinalIgnoreCase))
            {
                nOpenFileType = OpenFileType.CHA;
            }
            else if (string.Equals(strExtension, ".CHT", StringComparison.OrdinalIgnoreCase))
            {
                nOpenFileType = OpenFileType.CHT;
            }
            else
            {
                nOpenFileType = OpenFileType.Error;
            }
            return nOpenFileType;
        }
        /// <summary>
        /// 波形改变后，按读入文件时的方法重算电压、频谱、主频和波幅
        /// </summary>
        public void setWaveData(CCklSection section, CCklTestPoint testPoint, short[] waveData)
        {
            float frequence = 0;
            // WaveData is replaced first, and every derived value is computed from the new
            // samples. AIndex must lie inside waveData because the amplitude reads the sample at
            // that index.
            testPoint.WaveData = waveData;
            testPoint.ArryAData = m_algorithm.calculateVoltage(waveData, testPoint.Gain);
            testPoint.ArryFFTData = m_algorithm.calculateFFT(waveData, waveData.Length, section.SamplingFrequency, ref frequence);
            // FrequenceIndex is the position of the first largest FFT value.
            testPoint.FrequenceIndex = testPoint.ArryFFTData.ToList().IndexOf(testPoint.ArryFFTData.Max());
            testPoint.AmplitudeValue = m_algorithm.getCurdB(waveData[testPoint.AIndex], testPoint.Gain);
            testPoint.Frequence = frequence;
        }

        /// <summary>
        /// 数字滤波: 剖面每个测点的原始波形滤波后替换显示波形，截止频率单位kHz
        /// </summary>
        public void filterSection(int nSection, bool isLowFilter, float fLowKHz, bool isHighFilter, float fHighKHz)
        {
            CCklSection section = m_lstCCklSection[nSection];
            foreach (CCklTestPoint testPoint in section.TestPointList.Where(p => p.WaveDataCopy != null))
            {
                // The original stays in WaveDataCopy, so each filtering starts from it.
                short[] waveData = new short[testPoint.WaveDataCopy.Length];
                // Cutoffs arrive in kHz and are passed on in Hz, so 5 kHz becomes 5000.
                // setWaveData then recomputes voltage, spectrum and amplitude from the filtered
                // samples.
                m_algorithm.filterWave(testPoint.WaveDataCopy, waveData, section.SamplingFrequency, isHighFilter, fHighKHz * 1000, isLowFilter, fLowKHz * 1000, waveData.Length);
                setWaveData(section, testPoint, waveData);
            }
        }

        /// <summary>
        /// 声时修正: 剖面有效测点的首波声时 = 采样序号·采样间隔 + 通道延时 − 修正值 (us)
        /// </summary>
        public void correctTime(int nSection, float fCorrectValue)
        {
            CCklSection section = m_lstCCklSection[nSection];
            foreach (CCklTestPoint testPoint in section.TestPointList.Where(p => p.IsValid))
            {
                // Only valid points change. TimeIndex 250, dT 0.4 us, a channel delay of 20 us and
                // a correction of 2 us give 118 us.
                testPoint.FirstSoundTime = testPoint.TimeIndex * section.SamplingFrequency + section.ChannelDelay - fCorrectValue;
            }
        }

        /// <summary>
        /// 波形中心位置: 各测点深度为原始深度加偏移(m)
        /// </summary>
        public void modifyPosition(float fAddHeight)
        {
            // Depths are rebuilt from DepthCopy, so calls do not add up: an offset of 0.3 on a
            // point first read at 5.0 m gives 5.3 m, and a later offset of 0.1 gives 5.1 m.
            // DestDepth is not changed.
            foreach (CCklTestPoint testPoint in m_lstCCklSection.SelectMany(p => p.TestPointList))
            {
                testPoint.SourDepth = testPoint.DepthCopy + fAddHeight;
            }
        }

        /// <summary>
        /// 自动判读: 各剖面有效测点的波形交给 IXREMEXCalFirst，以第一个波形起点为初至，
        /// 首波声时 = 采样序号·采样间隔 + 通道延时；库读不出的测点保持原值
        /// </summary>
        /// <returns>判读出的测点数</returns>
        public int autoPickFirstArrivals()
        {
            int nCount = 0;
            foreach (CCklSection section in m_lstCCklSection)
            {
                // Only valid points that have samples are tried, so padded points are skipped.
                foreach (CCklTestPoint testPoint in section.TestPointList.Where(p => p.IsValid && p.WaveData != null))
                {
                    CCalFirstAlgorithms.IXREMEX_CAL_FIRST_RETPARAM retParam = new CCalFirstAlgorithms.IXREMEX_CAL_FIRST_RETPARAM();
                    retParam.SetDefault();
                    // The library reads the 16-bit samples as they are held.
                    System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(testPoint.WaveData, System.Runtime.InteropServices.GCHandleType.Pinned);
                    bool isFound;
                    try
                    {
                        isFound = CCalFirstAlgorithms.IXREMEXCalFirst(handle.AddrOfPinnedObject(), testPoint.WaveData.Length, ref retParam);
                    }
                    finally
                    {
                        handle.Free();
                    }
                    // A point counts only when the library reports success, returns at least one
                    // index and that index lies inside the wave; otherwise the point keeps its
                    // previous time.
                    if (!isFound || retParam.TINum <= 0 || retParam.TI[0] < 0 || retParam.TI[0] >= testPoint.WaveData.Length)
                    {
                        continue;
                    }
                    testPoint.TimeIndex = retParam.TI[0];
                    // TimeIndex 300 with dT 0.4 us and a 20 us delay gives 140 us. No correction
                    // value is subtracted here, and AIndex and the amplitude stay as they were.
                    testPoint.FirstSoundTime = testPoint.TimeIndex * section.SamplingFrequency + section.ChannelDelay;
                    nCount++;
                }
            }
            return nCount;
        }

        /// <summary>
        /// 测点表: 剖面0每个测点一行，行号即测点序号
        /// </summary>
        public static List<CDataTableInfo> createDataTableInfos(List<CCklSection> lstCCklSection)
        {
            List<CDataTableInfo> lstDataTableInfos = new List<CDataTableInfo>();
            // Rows follow section 0's points; with no sections the result is empty.
            for (int i = 0; lstCCklSection.Count > 0 && i < lstCCklSection[0].TestPointList.Count; i++)
            {
                lstDataTableInfos.Add(createDataTableInfo(lstCCklSection, i));
            }
            return lstDataTableInfos;
        }

        /// <summary>
        /// 测点表的一行: 剖面0与剖面1同一测点的跨距(mm)、声时(us)及其差，
        /// 波速差 = 跨距差/声时差 (mm/us 即 km/s)，两点有一个无效或声时相同则为0
        /// </summary>
        public static CDataTableInfo createDataTableInfo(List<CCklSection> lstCCklSection, int nIndex)
        {
            CCklTestPoint pointS0 = lstCCklSection[0].TestPointList[nIndex];
            CDataTableInfo info = new CDataTableInfo()
            {
                NumberIndex = nIndex,
                Depth = pointS0.SourDepth,
                SpanSectionS0 = lstCCklSection[0].CrossD,
                TimeSectionS0 = pointS0.FirstSoundTime,
                WaveS0Data = pointS0.WaveData
            };
            bool isValid = false;
            // Section 1 values are filled in only when that section exists and has a point at the
            // same index. Otherwise they are not set, and the speed difference is 0.
            if (lstCCklSection.Count > 1 && nIndex < lstCCklSection[1].TestPointList.Count)
            {
                CCklTestPoint pointS1 = lstCCklSection[1].TestPointList[nIndex];
                info.SpanSectionS1 = lstCCklSection[1].CrossD;
                info.TimeSectionS1 = pointS1.FirstSoundTime;
                info.WaveS1Data = pointS1.WaveData;
                isValid = pointS0.IsValid && pointS1.IsValid;
            }
            // Example: CrossD of 800 mm and 1000 mm with times of 160 us and 200 us give 200 mm
            // over 40 us, a speed difference of 5.
            info.SpanDifference = Math.Abs(info.SpanSectionS0 - info.SpanSectionS1);
            info.TimeDifference = Math.Abs(info.TimeSectionS0 - info.TimeSectionS1);
            info.WaveVelocityDifference = isValid && info.TimeDifference.GreaterThan(0) ? info.SpanDifference / info.TimeDifference : 0;
            return info;
        }

        /// <summary>
        /// 文件关闭后操作 清除内容 清除路径
        /// </summary>
        private void ClearCPRTByteMessage()
        {
            // The analysis parameters and the algorithm are not reset here, so they keep their
            // previous values when the new file has no m_ruler segment.
            CCklFileData.Clear();
            m_lstCCklSection.Clear();
            // readAnalysisParams appends the layers of the file it reads.
            m_cCklLeftLayers.Clear();
            m_cCklRightLayers.Clear();
        }
     
     
    }
}
