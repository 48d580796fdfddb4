 
/*
 * Stores one measurement point of a section. It holds source and receiver depths, first-arrival
 * and amplitude readings, raw wave samples with a copy slot, amplitude and FFT arrays, a selected
 * frequency with its index, and validity and index markers. Unlike the section and layer models it
 * raises no change events: every setter simply stores the value, so bound views are not told when
 * these properties change. Arrays are held by reference, and nothing here copies one array into
 * its copy slot.
 */
namespace TELLEVIK.Models.FileFormat 
{ 
    /// <summary>
    /// A new instance has every number at 0, IsValid false and every array null, so readers must
    /// check arrays for null before indexing.
    /// </summary>
    public class CCklTestPoint 
    { 
        #region 属性 
        /// <summary> 
        /// 断面索引 
        /// </summary> 
        private int m_nSectionIndex { get; set; } 
        /// <summary> 
        /// 声源位置 
        /// </summary> 
        private float m_fSourDepth { get; set; } 
        /// <summary> 
        /// 接收点位置 
        /// </summary> 
        private float m_fDestDepth { get; set; } 
        /// <summary> 
        /// 声源深度的备份 
        /// </summary> 
        private float m_fDepthCopy { get; set; } 
        /// <summary> 
        /// 首波时间 
        /// </summary> 
        private float m_fFirstSoundTime { get; set; } 
        /// <summary> 
        /// amplitude Time 
        /// </summary> 
        private float m_fAmplitudeTime { get; set; } 
        /// <summary> 
        /// amplitude data 
        /// </summary> 
        private float m_fAmplitudeValue { get; set; } 
        /// <summary> 
        /// tf1 
        /// </summary> 
        private float m_fTf1 { get; set; } 
        /// <summary> 
        /// tf2 
        /// </summary> 
        private float m_fTf2 { get; set; } 
        /// <summary> 
        /// abs max 
        /// </summary> 
        private float m_fAbsMax { get; set; } 
        /// <summary> 
        /// delta 
        /// </summary> 
        private float m_fDel { get; set; } 
        /// <summary> 
        /// seek 
        /// </summary> 
        private int m_nSeek { get; set; } 
        /// <summary> 
        /// gain 
        /// </summary> 
        private float m_fGain { get; set; } 
        /// <summary> 
        /// delay 
        /// </summary> 
        private float m_fDelay { get; set; } 
        /// <summary> 
        /// 波形数据 
        /// </summary> 
        private short[] m_shortArryWaveData { get; set; } 
        /// <summary> 
        /// 波形数据副本 
        /// </summary> 
        private short[] m_shortArryWaveDataCopy { get; set; } 
        /// <summary> 
        /// 振幅时间(时间) 
        /// </summary> 
        private float[] m_floatArryAData { get; set; }//amplitude time 
        /// <summary> 
        /// 振幅时间副本 
        /// </summary> 
        private float[] m_shortArryADataCopy { get; set; } 
        /// <summary> 
        /// FFT 变换后数据(频率) 
        /// </summary> 
        private float[] m_floatArryFFTData { get; set; } 
        /// <summary> 
        /// 选中的频率 
        /// </summary> 
        private float m_fFrequence { get; set; } 
        /// <summary> 
        /// 频率指数(选中频率的指数) 
        /// </summary> 
        private int m_nFrequenceIndex { get; set; } 
        /// <summary> 
        /// 是否为有效点 
        /// </summary> 
        private bool m_bIsValid { get; set; } 
        /// <summary> 
        /// 时间指数 
        /// </summary> 
        private int m_nTimeIndex { get; set; } 
        /// <summary> 
        /// 振幅指数 
        /// </summary> 
        private int m_nAIndex { get; set; } 

        #endregion 

        #region 属性set And Get 

        /// <summary>
        /// Nothing here links this to any CCklSection's SectionIndex; it holds whatever was last
        /// assigned.
        /// </summary>
        public int SectionIndex 
        { 
            get 
            { 
                return m_nSectionIndex; 
            } 
            set 
            { 
                m_nSectionIndex = value; 
            } 
        } 
        /// <summary> 
        /// 声源深度 
        /// </summary> 
        public float SourDepth 
        { 
            get 
            { 
                return m_fSourDepth; 
            } 
            set 
            { 
                m_fSourDepth = value; 
            } 
        } 
 
        /// <summary> 
        /// 接收听深度 
        /// </summary> 
        public float DestDepth 
        { 
            get 
            { 
                return m_fDestDepth; 
            } 
            set 
            { 
                m_fDestDepth = value; 
            } 
        } 
        /// <summary> 
        /// 声源深度副本 
        /// </summary> 
        public float DepthCopy 
        { 
            get 
            { 
                return m_fDepthCopy; 
            } 
            set 
            { 
                m_fDepthCopy = value; 
            } 
        } 
        /// <summary> 
        /// 首波时间 
        /// </summary> 
        public float FirstSoundTime 
        { 
            get 
            { 
                return m_fFirstSoundTime; 
            } 
            set 
            { 
                m_fFirstSoundTime = value; 
            } 
        } 

        /// <summary> 
        /// 振幅时间 
        /// </summary> 
        public float AmplitudeTime 
        { 
            get 
            { 
                return m_fAmplitudeTime; 
            } 
            set 
            { 
                m_fAmplitudeTime = value; 
            } 
        } 
        /// <summary> 
        /// 振幅值 
        /// </summary> 
        public float AmplitudeValue 
        { 
            // Not derived from ArryAData or WaveData here; stored exactly as assigned.
            get 
            { 
                return m_fAmplitudeValue; 
            } 
            set 
            { 
                m_fAmplitudeValue = value; 
            } 
        } 

        /// <summary>
        /// Tf1 and Tf2 are unrelated stores here, and no order between them is enforced.
        /// </summary>
        public float Tf1 
        { 
            get 
            { 
                return m_fTf1; 
            } 
            set 
            { 
                m_fTf1 = value; 
            } 
        } 

        public float Tf2 
        { 
            get 
            { 
                return m_fTf2; 
            } 
            set 
            { 
                m_fTf2 = value; 
            } 
        } 

        /// <summary>
        /// Not recomputed from WaveData, so after WaveData is replaced this keeps its old value
        /// until set again.
        /// </summary>
        public float AbsMax 
        { 
            get 
            { 
                return m_fAbsMax; 
            } 
            set 
            { 
                m_fAbsMax = value; 
            } 
        } 

        public float Del 
        { 
            get 
            { 
                return m_fDel; 
            } 
            set 
            { 
                m_fDel = value; 
            } 
        } 

        /// <summary>
        /// Plain int stored as given; negative values are accepted.
        /// </summary>
        public int Seek 
        { 
            get 
            { 
                return m_nSeek; 
            } 
            set 
            { 
                m_nSeek = value; 
            } 
        } 

        /// <summary>
        /// Gain and Delay are per-point values, separate from the section's ChannelGain and
        /// ChannelDelay.
        /// </summary>
        public float Gain 
        { 
            get 
            { 
                return m_fGain; 
            } 
            set 
            { 
                m_fGain = value; 
            } 
        } 

        public float Delay 
        { 
            get 
            { 
                return m_fDelay; 
            } 
            set 
            { 
                m_fDelay = value; 
            } 
        } 

        /// <summary>
        /// Stores the caller's array reference, so later writes to that array by the caller change
        /// this point's data too. WaveDataCopy is a separate slot and is not filled from this one
        /// here.
        /// </summary>
        public short[] WaveData 
        { 
            get 
            { 
                return m_shortArryWaveData; 
            } 
            set 
            { 
                m_shortArryWaveData = value; 
            } 
        } 

        public short[] WaveDataCopy 
        { 
            get 
            { 
                return m_shortArryWaveDataCopy; 
            } 
            set 
            { 
                m_shortArryWaveDataCopy = value; 
            } 
        } 

        /// <summary>
        /// Its length is not checked against WaveData or the section's DatLen.
        /// </summary>
        public float[] ArryAData 
        { 
            get 
            { 
                return m_floatArryAData; 
            } 
            set 
            { 
                m_floatArryAData = value; 
            } 
        } 

        /// <summary>
        /// Stored by reference like ArryAData; assigning one does not change the other.
        /// </summary>
        public float[] ArryADataCopy 
        { 
            get 
            { 
                return m_shortArryADataCopy; 
            } 
            set 
            { 
                m_shortArryADataCopy = value; 
            } 
        } 

        /// <summary>
        /// Not recomputed when WaveData changes; it holds whichever array was last assigned.
        /// </summary>
        public float[] ArryFFTData 
        { 
            get 
            { 
                return m_floatArryFFTData; 
            } 
            set 
            { 
                m_floatArryFFTData = value; 
            } 
        } 

        /// <summary>
        /// Defaults to false, so a newly constructed point reads as invalid until a caller sets
        /// true.
        /// </summary>
        public bool IsValid 
        { 
            get 
            { 
                return m_bIsValid; 
            } 
            set 
            { 
                m_bIsValid = value; 
            } 
        } 

        /// <summary>
        /// TimeIndex, FrequenceIndex and AIndex are ints that are not range-checked against any
        /// array length, so code indexing with them must check bounds.
        /// </summary>
        public int TimeIndex 
        { 
            get 
            { 
                return m_nTimeIndex; 
            } 
            set 
            { 
                m_nTimeIndex = value; 
            } 
        } 

        public int FrequenceIndex 
        { 
            get 
            { 
                return m_nFrequenceIndex; 
            } 
            set 
            { 
                m_nFrequenceIndex = value; 
            } 
        } 

        /// <summary>
        /// Independent of FrequenceIndex; setting one does not update the other.
        /// </summary>
        public float Frequence 
        { 
            get 
            { 
                return m_fFrequence; 
            } 
            set 
            { 
                m_fFrequence = value; 
            } 
        } 

        public int AIndex 
        { 
            get 
            { 
                return m_nAIndex; 
            } 
            set 
            { 
                m_nAIndex = value; 
            } 
        } 
        #endregion 
    } 
} 
