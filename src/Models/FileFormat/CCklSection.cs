/*
 * Describes one measured section between a transmitting pipe and a receiving pipe. It holds
 * acquisition settings (gain, delay, sampling frequency, record length, filter limits), velocity
 * and amplitude statistics, an anomaly level and type, head and end markers, and two lists of test
 * points. Scalar setters raise PropertyChanged only when the value changes. The two lists start
 * empty and separate, and their setters notify only when a different list instance is assigned, so
 * adding, removing or editing points raises nothing. Nothing here fills the copy list from the
 * primary one.
 */
using System; 
using System.Collections.Generic; 
using System.ComponentModel; 
 
namespace TELLEVIK.Models.FileFormat 
{ 
    /// <summary>
    /// Because every setter skips the event when the value is unchanged, reloading a section with
    /// identical values produces no notifications at all.
    /// </summary>
    public class CCklSection : INotifyPropertyChanged 
    { 
        #region 属性 
        /// <summary> 
        /// 有效标记 
        /// </summary> 
        private bool m_bIsValid { get; set; } 
        /// <summary> 
        /// 层索引 
        /// </summary> 
        private int m_nSectionIndex { get; set; }        //Layer index 
        /// <summary>
        /// Channel count for this section; it is not checked against the file's PipeNum or against
        /// the pipe numbers here.
        /// </summary>
        private int m_nChannelNum { get; set; } 
        /// <summary> 
        /// Bar length 
        /// </summary> 
        private float m_fSectionPileLen { get; set; } 
        /// <summary> 
        /// Transmitting pipe 
        /// </summary> 
        private int m_nSourPipe { get; set; } 
        /// <summary> 
        /// Receive pipes 
        /// </summary> 
        private int m_nDestPipe { get; set; } = 1;
        /// <summary> 
        /// Cross-Sectional distance 
        /// </summary> 
        private float m_fCrossD { get; set; } 
        /// <summary> 
        /// Mobile 
        /// </summary> 
        private float m_fMove { get; set; } 
 
        /// <summary> 
        /// calibration depth Gain 
        /// </summary> 
        private float m_fChannelGain { get; set; } 
        /// <summary> 
        /// Average transducer energy 
        /// </summary> 
        private float m_fAverageGain { get; set; } 
        /// <summary> 
        /// Zero calibration(0.8us) 
        /// </summary> 
        private float m_fZeroCalibration { get; set; } 
        /// <summary> 
        /// Sample frequency(Hz) 
        /// </summary> 
        private float m_fSamplingFrequency { get; set; } 
        /// <summary> 
        /// Sound time delay(us) 
        /// </summary> 
        private float m_fChannelDelay { get; set; } 
        /// <summary> 
        /// Wave Length 
        /// </summary> 
        private int m_nDatLen { get; set; } 
        /// <summary> 
        /// Filter low 
        /// </summary> 
        private float m_fFiltL { get; set; } //25~30 
        /// <summary> 
        /// Filter high 
        /// </summary> 
        private float m_fFiltH { get; set; } 
        /// <summary> 
        /// Height intercept 
        /// </summary> 
        private float m_fAltitudeIntercept { get; set; } 
        /// <summary> 
        /// Averagevelocity
        /// </summary> 
        private float m_fVavg { get; set; } 
        /// <summary> 
        /// Criticalvelocity
        /// </summary> 
        private float m_fVc { get; set; } 
        /// <summary> 
        /// Standard deviation of acoustic ratio 
        /// </summary> 
        private float m_fVsd { get; set; } 
        /// <summary> 
        /// Coefficient of variationofacoustic ratio 
        /// </summary> 
        private float m_fVdis { get; set; } 
 
        /// <summary> 
        /// 异常值 
        /// </summary> 
        private int m_nLevel { get; set; }     //abnormal values
        /// <summary> 
        /// 异常值类型 
        /// </summary> 
        private int m_nType { get; set; } 
        /// <summary> 
        /// Minimum velocity 
        /// </summary> 
        private float m_fVmin { get; set; } 
        /// <summary> 
        /// Averageamplitude
        /// </summary> 
        private float m_fAavg { get; set; } 
        /// <summary> 
        /// Criticalamplitude
        /// </summary> 
        private float m_fAc { get; set; } 
        /// <summary> 
        /// Minimumamplitude
        /// </summary> 
        private float m_fAmin { get; set; } 
        /// <summary>
        /// Head and End are plain ints, both starting at 0, with no ordering check, so End may be
        /// set below Head.
        /// </summary>
        private int m_nHead { get; set; } 
        private int m_nEnd { get; set; } 

        public int Head 
        { 
            get 
            { 
                return m_nHead; 
            } 
            set 
            { 
                if (value != m_nHead) 
                { 
                    m_nHead = value; 
                    this.OnPropertyChanged("Head"); 
                } 
            } 
        } 

        public int End 
        { 
            get 
            { 
                return m_nEnd; 
            } 
            set 
            { 
                if (value != m_nEnd) 
                { 
                    m_nEnd = value; 
                    this.OnPropertyChanged("End"); 
                } 
            } 
        } 
        /// <summary>
        /// Aavg, Ac and Amin are independent stores; nothing here derives Ac from Aavg or checks
        /// Amin against either.
        /// </summary>
        public float Amin 
        { 
            get 
            { 
                return m_fAmin; 
            } 
            set 
            { 
                if (value != m_fAmin) 
                { 
                    m_fAmin = value; 
                    this.OnPropertyChanged("Amin"); 
                } 
            } 
        } 
        public float Ac 
        { 
            get 
            { 
                return m_fAc; 
            } 
            set 
            { 
                if (value != m_fAc) 
                { 
                    m_fAc = value; 
                    this.OnPropertyChanged("Ac"); 
                } 
            } 
        } 
        public float Aavg 
        { 
            get 
            { 
                return m_fAavg; 
            } 
            set 
            { 
                if (value != m_fAavg) 
                { 
                    m_fAavg = value; 
                    this.OnPropertyChanged("Aavg"); 
                } 
            } 
        } 
        /// <summary>
        /// Vmin, Vavg, Vc, Vsd and Vdis are stored as given. No ordering such as Vmin not above
        /// Vavg is enforced, and none is recomputed when another changes.
        /// </summary>
        public float Vmin 
        { 
            get 
            { 
                return m_fVmin; 
            } 
            set 
            { 
                if (value != m_fVmin) 
                { 
                    m_fVmin = value; 
                    this.OnPropertyChanged("Vmin"); 
                } 
            } 
        } 
        /// <summary>
        /// Type and Level are raw ints starting at 0; no set of allowed values is checked here, so
        /// any int is stored and reported.
        /// </summary>
        public int Type 
        { 
            get 
            { 
                return m_nType; 
            } 
            set 
            { 
                if (value != m_nType) 
                { 
                    m_nType = value; 
                    this.OnPropertyChanged("Type"); 
                } 
            } 
        } 
        public int Level 
        { 
            get 
            { 
                return m_nLevel; 
            } 
            set 
            { 
                if (value != m_nLevel) 
                { 
                    m_nLevel = value; 
                    this.OnPropertyChanged("Level"); 
                } 
            } 
        } 

        /// <summary>
        /// Float compare: assigning NaN raises PropertyChanged on every assignment because NaN
        /// never equals itself, while assigning -0 over 0 raises nothing.
        /// </summary>
        public float Vdis 
        { 
            get 
            { 
                return m_fVdis; 
            } 
            set 
            { 
                if (value != m_fVdis) 
                { 
                    m_fVdis = value; 
                    this.OnPropertyChanged("Vdis"); 
                } 
            } 
        } 
        /// <summary>
        /// Vsd and Vdis are set separately, so a caller that changes Vavg must also refresh them
        /// itself.
        /// </summary>
        public float Vsd 
        { 
            get 
            { 
                return m_fVsd; 
            } 
            set 
            { 
                if (value != m_fVsd) 
                { 
                    m_fVsd = value; 
                    this.OnPropertyChanged("Vsd"); 
                } 
            } 
        } 
        public float Vc 
        { 
            get 
            { 
                return m_fVc; 
            } 
            set 
            { 
                if (value != m_fVc) 
                { 
                    m_fVc = value; 
                    this.OnPropertyChanged("Vc"); 
                } 
            } 
        } 
        /// <summary>
        /// Setting Vavg raises only the Vavg event; no events for dependent statistics are raised
        /// alongside it.
        /// </summary>
        public float Vavg 
        { 
            get 
            { 
                return m_fVavg; 
            } 
            set 
            { 
                if (value != m_fVavg) 
                { 
                    m_fVavg = value; 
                    this.OnPropertyChanged("Vavg"); 
                } 
            } 
        } 

        /// <summary>
        /// Starts false, so a new section reads as invalid until set, and assigning false to a new
        /// object raises no event.
        /// </summary>
        public bool IsValid 
        { 
            get 
            { 
                return m_bIsValid; 
            } 
            set 
            { 
                if (value != m_bIsValid) 
                { 
                    m_bIsValid = value; 
                    this.OnPropertyChanged("IsValid"); 
                } 
            } 
        } 

        /// <summary>
        /// Not kept in step with the SectionIndex of the points in either list; a caller that
        /// renumbers sections must update those points too.
        /// </summary>
        public int SectionIndex 
        { 
            get 
            { 
                return m_nSectionIndex; 
            } 
            set 
            { 
                if (value != m_nSectionIndex) 
                { 
                    m_nSectionIndex = value; 
                    this.OnPropertyChanged("SectionIndex"); 
                } 
            } 
        } 
        public int ChannelNum 
        { 
            get 
            { 
                return m_nChannelNum; 
            } 
            set 
            { 
                if (value != m_nChannelNum) 
                { 
                    m_nChannelNum = value; 
                    this.OnPropertyChanged("ChannelNum"); 
                } 
            } 
        } 
        /// <summary>
        /// Held per section and not synchronized with the file-level PileLen.
        /// </summary>
        public float SectionPileLen 
        { 
            get 
            { 
                return m_fSectionPileLen; 
            } 
            set 
            { 
                if (value != m_fSectionPileLen) 
                { 
                    m_fSectionPileLen = value; 
                    this.OnPropertyChanged("SectionPileLen"); 
                } 
            } 
        } 
        /// <summary>
        /// SourPipe starts at 0 and DestPipe at 1, and neither setter checks the other, so equal
        /// source and destination numbers are accepted.
        /// </summary>
        public int SourPipe 
        { 
            get 
            { 
                return m_nSourPipe; 
            } 

            set 
            { 
                if (value != m_nSourPipe) 
                { 
                    m_nSourPipe = value; 
                    this.OnPropertyChanged("SourPipe"); 
                } 
            } 
        } 
        /// <summary>
        /// The default of 1 comes from the backing initializer, so assigning 1 to a new section
        /// raises no event.
        /// </summary>
        public int DestPipe 
        { 
            get 
            { 
                return m_nDestPipe; 
            } 

            set 
            { 
                if (value != m_nDestPipe) 
                { 
                    m_nDestPipe = value; 
                    this.OnPropertyChanged("DestPipe"); 
                } 
            } 
        } 
        public float CrossD 
        { 
            get 
            { 
                return m_fCrossD; 
            } 

            set 
            { 
                if (value != m_fCrossD) 
                { 
                    m_fCrossD = value; 
                    this.OnPropertyChanged("CrossD"); 
                } 
            } 
        } 
        /// <summary>
        /// No sign or range check; a zero or negative value is stored as given.
        /// </summary>
        public float Move 
        { 
            get 
            { 
                return m_fMove; 
            } 

            set 
            { 
                if (value != m_fMove) 
                { 
                    m_fMove = value; 
                    this.OnPropertyChanged("Move"); 
                } 
            } 
        } 
        /// <summary>
        /// ChannelGain and AverageGain are separate values; setting one does not alter the other.
        /// </summary>
        public float ChannelGain 
        { 
            get 
            { 
                return m_fChannelGain; 
            } 

            set 
            { 
                if (value != m_fChannelGain) 
                { 
                    m_fChannelGain = value; 
                    this.OnPropertyChanged("ChannelGain"); 
                } 
            } 
        } 
        public float AverageGain 
        { 
            get 
            { 
                return m_fAverageGain; 
            } 

            set 
            { 
                if (value != m_fAverageGain) 
                { 
                    m_fAverageGain = value; 
                    this.OnPropertyChanged("AverageGain"); 
                } 
            } 
        } 
        public float ZeroCalibration 
        { 
            get 
            { 
                return m_fZeroCalibration; 
            } 

            set 
            { 
                if (value != m_fZeroCalibration) 
                { 
                    m_fZeroCalibration = value; 
                    this.OnPropertyChanged("ZeroCalibration"); 
                } 
            } 
        } 
        /// <summary>
        /// Zero is accepted, so any code that divides by this value must guard against 0 itself.
        /// </summary>
        public float SamplingFrequency 
        { 
            get 
            { 
                return m_fSamplingFrequency; 
            } 

            set 
            { 
                if (value != m_fSamplingFrequency) 
                { 
                    m_fSamplingFrequency = value; 
                    this.OnPropertyChanged("SamplingFrequency"); 
                } 
            } 
        } 
        /// <summary>
        /// Separate from each test point's own Delay; nothing here copies one to the other.
        /// </summary>
        public float ChannelDelay 
        { 
            get 
            { 
                return m_fChannelDelay; 
            } 

            set 
            { 
                if (value != m_fChannelDelay) 
                { 
                    m_fChannelDelay = value; 
                    this.OnPropertyChanged("ChannelDelay"); 
                } 
            } 
        } 
        /// <summary>
        /// Stored independently of any test point's WaveData length; nothing here checks that an
        /// array matches it.
        /// </summary>
        public int DatLen 
        { 
            get 
            { 
                return m_nDatLen; 
            } 

            set 
            { 
                if (value != m_nDatLen) 
                { 
                    m_nDatLen = value; 
                    this.OnPropertyChanged("DatLen"); 
                } 
            } 
        } 
        /// <summary>
        /// No check keeps FiltL below FiltH; both start at 0.
        /// </summary>
        public float FiltL 
        { 
            get 
            { 
                return m_fFiltL; 
            } 

            set 
            { 
                if (value != m_fFiltL) 
                { 
                    m_fFiltL = value; 
                    this.OnPropertyChanged("FiltL"); 
                } 
            } 
        } 
        public float FiltH 
        { 
            get 
            { 
                return m_fFiltH; 
            } 
            set 
            { 
                if (value != m_fFiltH) 
                { 
                    m_fFiltH = value; 
                    this.OnPropertyChanged("FiltH"); 
                } 
            } 
        } 
        /// <summary>
        /// Same change-only notification as the other float setters; starts at 0.
        /// </summary>
        public float AltitudeIntercept 
        { 
            get 
            { 
                return m_fAltitudeIntercept; 
            } 

            set 
            { 
                if (value != m_fAltitudeIntercept) 
                { 
                    m_fAltitudeIntercept = value; 
                    this.OnPropertyChanged("AltitudeIntercept"); 
                } 
            } 
        } 
        #endregion 
        #region// 测试点 
        /// <summary>
        /// Reference comparison: assigning a new list with identical contents still raises an
        /// event, while assigning the same instance raises nothing. Null can be assigned, after
        /// which readers get null.
        /// </summary>
        public List<CCklTestPoint> TestPointList 
        { 
            get 
            { 
                return m_listTestPoint; 
            } 

            set 
            { 
                if (value != m_listTestPoint) 
                { 
                    m_listTestPoint = value; 
                    this.OnPropertyChanged("TestPointList"); 
                } 
            } 
        } 

        /// <summary>
        /// Holds a separate list, but if a caller assigns the same instance to both properties,
        /// edits made through one are seen through the other.
        /// </summary>
        public List<CCklTestPoint> TestPointListCopy 
        { 
            get 
            { 
                return m_listTestPointCopy; 
            } 

            set 
            { 
                if (value != m_listTestPointCopy) 
                { 
                    m_listTestPointCopy = value; 
                    this.OnPropertyChanged("TestPointListCopy"); 
                } 
            } 
        } 

        #endregion 

        /// <summary> 
        /// 测试点的数组 
        /// </summary> 
        List<CCklTestPoint> m_listTestPoint = new List<CCklTestPoint>(); 
        /// <summary> 
        /// 测试点的副本 
        /// </summary> 
        List<CCklTestPoint> m_listTestPointCopy = new List<CCklTestPoint>(); 


        #region 事件 
        public event PropertyChangedEventHandler PropertyChanged; 
        /// <summary>
        /// Same local-copy pattern as the other model classes, so a handler removed between the
        /// null check and the call cannot cause a null dereference.
        /// </summary>
        void OnPropertyChanged(string propertyName) 
        { 
            PropertyChangedEventHandler handler = PropertyChanged; 
            if (handler != null) 
            { 
                handler(this, new PropertyChangedEventArgs(propertyName)); 
            } 
        } 
        #endregion 
    } 
} 
