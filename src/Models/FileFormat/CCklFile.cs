/*
 * Holds the project-level settings of a test file. These are placeholder site and personnel text,
 * hole and pile geometry, the drawing ratio, per-pipe depths, sensor values and five analysis
 * threshold sets. Most public properties wrap a private auto-property and raise PropertyChanged
 * through OnPropertyChanged only when the assigned value differs from the stored one. The nested
 * AnalysisSet objects raise no events of their own. initAnalysisSet fills them with fixed values
 * in place, and Clear empties the text and several numeric fields without raising events. Neither
 * method calls the other, so a caller that wants both resets must call each one.
 */
using System.ComponentModel; 
 
namespace TELLEVIK.Models.FileFormat 
{ 
    /// <summary>
    /// Every notifying setter follows one pattern: compare with !=, store, then raise the event
    /// named by a string literal, so renaming a property also means editing that literal to match.
    /// </summary>
    public class CCklFile : INotifyPropertyChanged
    { 
        #region 私有变量 
        //基本参数信息
        private string m_strSite { get; set; } = "***";
        private string m_strDate { get; set; } = "***";
        private string m_strUnit { get; set; } = "***";
        private string m_strPerson { get; set; } = "***";
        private string m_strInst { get; set; } = "***";
        private string m_strPileid { get; set; } = "***";
        /// <summary>
        /// Starts at 1.8 while Clear sets it to 0, so a cleared object differs from a newly
        /// constructed one here.
        /// </summary>
        private float m_fPiled { get; set; } = 1.8f;
        
        /// <summary>
        /// The hole date is the only text field here that starts empty, and Clear leaves it and the
        /// four hole numbers untouched.
        /// </summary>
        private string m_strHoleDate { get; set; } = "";
        private float m_fHoleHeight { get; set; }
        private float m_fHoleDepth { get; set; }
        private float m_fHoleX { get; set; }
        private float m_fHoleY { get; set; }

        //新建项目参数 
        private string m_strStandard { get; set; } = "SL-264-2001";
        private string m_strRuler { get; set; } = "1:100";                    // ratio of horizontal axis to vertical axis
        /// <summary>
        /// PileLen and PileLenCopy both start at 22 but are stored separately; nothing here keeps
        /// them in step, and Clear zeroes PileLen only.
        /// </summary>
        private float m_fPileLen { get; set; } = 22;
        private float m_fPileLenCopy { get; set; } = 22; 
        //管道设置 
        private int m_nPipeNum { get; set; } = -1;                           //maximum channel numbers. 
        /// <summary>
        /// Five entries, each equal to the default PileLen of 22; the array length is fixed at five
        /// here and is not tied to PipeNum.
        /// </summary>
        private float[] m_arryPipeDp { get; set; } = new float[] { 22,22,22,22,22 };
        private float m_fPileL { get; set; }                           //partly channel deep. 
         
        private float m_fPileV { get; set; }                          //Concreteevelopment 
        private float m_fPileW { get; set; }                          //Pilewidth 
        private float m_fPipeD { get; set; }                             //  Pipelinediameter 

        private float m_fReportMaxDepth { get; set; }       // maximum depth of report
        
       //  AnalysisSet 

        private AnalysisSet m_VSet { get; set; } = new AnalysisSet();
        private AnalysisSet m_FSet { get; set; } = new AnalysisSet();
        private AnalysisSet m_TSet { get; set; } = new AnalysisSet();
        private AnalysisSet m_ASet { get; set; } = new AnalysisSet();
        private AnalysisSet m_PsdSet { get; set; } = new AnalysisSet();
        //sensor
        //声测管的激励脉冲宽度，设置值为10-125us；
        private float m_fEmissionPulseWidth { get; set; }
        //sensor灵敏度，设置值为0.1v-10v
        private float m_fSensord { get; set; }
        //超时判定角度
        private int m_nAPoreDeg { get; set; }
        //解释方向：单桩竖向或者水平
        private int m_nDirection { get; set; }

        #endregion



        #region // para 

        #region// dot info 
        /// <summary> 
        /// 钻孔日期 
        /// </summary> 
        public string HoleDate 
        { 
            get 
            { 
                return m_strHoleDate; 
            } 
            set 
            { 
                // String != compares contents, so assigning an equal string from another source
                // raises no event, while changing between null and a value does raise one.
                if (value != m_strHoleDate) 
                { 
                    m_strHoleDate = value; 
                    this.OnPropertyChanged("HoleDate"); 
                } 
            } 
        }
        public string Standard 
        { 
            get 
            { 
                return m_strStandard; 
            } 
            set 
            { 
                if (value != m_strStandard) 
                { 
                    m_strStandard = value; 
                    this.OnPropertyChanged("Standard"); 
                } 
            } 
        } 
        /// <summary> 
        /// 钻孔高度 
        /// </summary> 
        public float HoleHeight 
        { 
            get 
            { 
                return m_fHoleHeight; 
            } 
            set 
            { 
                // Float != is true whenever either side is NaN, so assigning NaN raises an event
                // every time, even when NaN is already stored; 0 and -0 compare equal and raise
                // none.
                if (value != m_fHoleHeight) 
                { 
                    m_fHoleHeight = value; 
                    this.OnPropertyChanged("HoleHeight"); 
                } 
            } 
        } 
 
        /// <summary> 
        /// 钻孔深度 
        /// </summary> 
        public float HoleDepth 
        { 
            get 
            { 
                return m_fHoleDepth; 
            } 
            set 
            { 
                if (value != m_fHoleDepth) 
                { 
                    m_fHoleDepth = value; 
                    this.OnPropertyChanged("HoleDepth"); 
                } 
            } 
        } 

 
        /// <summary> 
        /// 钻孔X 
        /// </summary> 
        public float HoleX 
        { 
            get 
            { 
                return m_fHoleX; 
            } 
            set 
            { 
                if (value != m_fHoleX) 
                { 
                    m_fHoleX = value; 
                    this.OnPropertyChanged("HoleX"); 
                } 
            } 
        } 

        /// <summary> 
        /// 钻孔Y 
        /// </summary> 
        public float HoleY 
        { 
            get 
            { 
                return m_fHoleY; 
            } 
            set 
            { 
                if (value != m_fHoleY) 
                { 
                    m_fHoleY = value; 
                    this.OnPropertyChanged("HoleY"); 
                } 
            } 
        } 
 
        /// <summary> 
        /// ratio of horizontal axis to vertical axis, 
        /// for saving and creating new dots it's "1：100",
        /// </summary>
        public string Ruler 
        { 
            get 
            { 
                return m_strRuler; 
            } 
            set 
            { 
                if (value != m_strRuler) 
                { 
                    m_strRuler = value; 
                    this.OnPropertyChanged("Ruler"); 
                } 
            } 
        } 
 
        /// <summary>
        /// Because Clear sets Site and the other identity strings to "" directly, a later
        /// assignment of "" through these setters raises no event.
        /// </summary>
        public string Site 
        { 
            get 
            { 
                return m_strSite; 
            } 
            set 
            { 
                if (value != m_strSite) 
                { 
                    m_strSite = value; 
                    this.OnPropertyChanged("Site"); 
                } 
            } 
        } 
        public string Date
        { 
            get 
            { 
                return m_strDate; 
            } 
            set 
            { 
                if (value != m_strDate) 
                { 
                    m_strDate = value; 
                    this.OnPropertyChanged("Date"); 
                } 
            } 
        } 
        public string Unit
        { 
            get 
            { 
                return m_strUnit; 
            } 
            set 
            { 
                if (value != m_strUnit) 
                { 
                    m_strUnit = value; 
                    this.OnPropertyChanged("Unit"); 
                } 
            } 
        } 
        public string Person 
        { 
            get 
            { 
                return m_strPerson; 
            } 
            set 
            { 
                if (value != m_strPerson) 
                { 
                    m_strPerson = value; 
                    this.OnPropertyChanged("Person"); 
                } 
            } 
        } 
        public string Inst 
        { 
            get 
            { 
                return m_strInst; 
            } 
            set 
            { 
                if (value != m_strInst) 
                { 
                    m_strInst = value; 
                    this.OnPropertyChanged("Inst"); 
                } 
            } 
        }
        public string Pileid
        { 
            get 
            { 
                return m_strPileid; 
            } 
            set 
            { 
                if (value != m_strPileid) 
                { 
                    m_strPileid = value; 
                    this.OnPropertyChanged("Pileid"); 
                } 
            } 
        } 
        public float Piled
        { 
            get 
            { 
                return m_fPiled; 
            } 
            set 
            { 
                if (value != m_fPiled) 
                { 
                    m_fPiled = value; 
                    this.OnPropertyChanged("Piled"); 
                } 
            } 
        }
        public float PileLen 
        { 
            get 
            { 
                return m_fPileLen; 
            } 

            set 
            { 
                if (value != m_fPileLen) 
                { 
                    m_fPileLen = value; 
                    this.OnPropertyChanged("PileLen"); 
                } 
            } 
        } 

        /// <summary>
        /// Its setter stores the value without raising PropertyChanged, so assigning ReportMaxDepth
        /// does not refresh bindings; Clear does not reset it either.
        /// </summary>
        public float ReportMaxDepth 
        { 
            get 
            { 
                return m_fReportMaxDepth; 
            } 
            set 
            { 
                if (value != m_fReportMaxDepth) 
                { 
                    m_fReportMaxDepth = value; 
                } 
            } 
        } 

        public float PileLenCopy
        { 
            get 
            { 
                return m_fPileLenCopy; 
            } 
            set 
            { 
                if (value != m_fPileLenCopy) 
                { 
                    m_fPileLenCopy = value; 
                    this.OnPropertyChanged("PileLenCopy"); 
                } 
            } 
        } 

        /// <summary> 
        /// PipePilelenth 
        /// </summary> 
        public float PileL 
        { 
            get 
            { 
                return m_fPileL; 
            } 
            set 
            { 
                if (value != m_fPileL) 
                { 
                    m_fPileL = value; 
                    this.OnPropertyChanged("PileL"); 
                } 
            } 
        } 
        /// <summary> 
        /// maximum pipe of piles 
        /// </summary> 
        public int PipeNum 
        { 
            get 
            { 
                return m_nPipeNum; 
            } 

            set 
            { 
                if (value != m_nPipeNum) 
                { 
                    m_nPipeNum = value; 
                    this.OnPropertyChanged("PipeNum"); 
                } 
            } 
        } 

        public float[] ArryPipeDp 
        { 
            get 
            { 
                return m_arryPipeDp; 
            } 
    
            set 
            { 
                // The check compares array references. Writing into the returned array changes the
                // stored data with no event, and reassigning the same instance raises none, so
                // only assigning a different array notifies.
                if (value != m_arryPipeDp) 
                { 
                    m_arryPipeDp = value; 
                    this.OnPropertyChanged("ArryPipeDp"); 
                } 
            } 
        } 
 
        /// <summary> 
        /// Concrete development
        /// </summary> 
        public float PileV 
        { 
            get 
            { 
                return m_fPileV; 
            } 
            set 
            { 
                if (value != m_fPileV) 
                { 
                    m_fPileV = value; 
                    this.OnPropertyChanged("PileV"); 
                } 
            } 
        } 
        /// <summary> 
        /// Pilewidth
        /// </summary> 
        public float PileW 
        { 
            get 
            { 
                return m_fPileW; 
            } 
            set 
            { 
                if (value != m_fPileW) 
                { 
                    m_fPileW = value; 
                    this.OnPropertyChanged("PileW"); 
                } 
            } 
        } 
        /// <summary> 
        /// Pipeline diameter 
        /// </summary> 
        public float PipeD 
        { 
            get 
            { 
                return m_fPipeD; 
            } 
            set 
            { 
                if (value != m_fPipeD) 
                { 
                    m_fPipeD = value; 
                    this.OnPropertyChanged("PipeD"); 
                } 
            } 
        } 
        #endregion 
        #region// instrument paraments 
        /// <summary> 
        /// sensor灵敏度 
        /// </summary> 

        public float Sensord 
        { 
            get 
            { 
                return m_fSensord; 
            } 
            set 
            { 
                if (value != m_fSensord) 
                { 
                    m_fSensord = value; 
                    this.OnPropertyChanged("Sensord"); 
                } 
            } 
        } 
        /// <summary> 
        /// 超时判定角度 
        /// </summary> 

        public int APoreDeg 
        { 
            get 
            { 
                return m_nAPoreDeg; 
            } 
            set 
            { 
                if (value != m_nAPoreDeg) 
                { 
                    m_nAPoreDeg = value; 
                    this.OnPropertyChanged("APoreDeg"); 
                } 
            } 
        } 
        /// <summary> 
        /// 解释方向--单桩竖向或者水平 
        /// </summary> 
        public int Direction 
        { 
            get 
            { 
                return m_nDirection; 
            } 
            set 
            { 
                if (value != m_nDirection) 
                { 
                    m_nDirection = value; 
                    this.OnPropertyChanged("Direction"); 
                } 
            } 
        } 
        #endregion 

        #region// 属性字段结构 
        /// <summary>
        /// Plain value holder with no change notification; each property passes straight through to
        /// a private auto-property. setData overwrites all four values in one call without range
        /// checks, so Min can end up above Max if a caller passes them that way.
        /// </summary>
        public class AnalysisSet 
        { 
            private float m_fMax { get; set; } 
            public float Max 
            { 
                get { return m_fMax; } 
                set { m_fMax = value; } 
            } 
            private float m_fMin { get; set; } 
            public float Min 
            { 
                get { return m_fMin; } 
                set { m_fMin = value; } 
            } 

            private bool m_bManual { get; set; } 
            public bool Manual 
            { 
                get { return m_bManual; } 
                set { m_bManual = value; } 
            } 

            private float m_fCriterion { get; set; } 
            public float Criterion 
            { 
                get { return m_fCriterion; } 
                set { m_fCriterion = value; } 
            } 

            /// <summary>
            /// Arguments are positional: max, min, manual flag, criterion; swapped fmax and fmin
            /// are stored as given.
            /// </summary>
            public void setData(float fmax, float fmin, bool bmanual, float fcriterion) 
            { 
                m_fMax = fmax; 
                m_fMin = fmin; 
                m_bManual = bmanual; 
                m_fCriterion = fcriterion; 
            } 
        }; 
        /// <summary>
        /// These setters replace the instance without an event; code still holding the old
        /// AnalysisSet keeps it and does not see later initAnalysisSet values.
        /// </summary>
        public AnalysisSet VSet 
        { 
            get { return m_VSet; } 
            set { m_VSet = value; } 
        }
        public AnalysisSet FSet 
        { 
            get { return m_FSet; } 
            set { m_FSet = value; } 
        }
        public AnalysisSet TSet 
        { 
            get { return m_TSet; } 
            set { m_TSet = value; } 
        }
        public AnalysisSet ASet 
        { 
            get { return m_ASet; } 
            set { m_ASet = value; } 
        }
        public AnalysisSet PsdSet 
        { 
            get { return m_PsdSet; } 
            set { m_PsdSet = value; } 
        } 
        #endregion 
        #endregion 

        #region 事件 
        public event PropertyChangedEventHandler PropertyChanged; 
        /// <summary>
        /// Copying the delegate into a local before the null test means a handler removed between
        /// the test and the call cannot cause a null dereference.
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

        #region 公共方法 
        /// <summary>
        /// Writes the backing members directly instead of using the setters, so no PropertyChanged
        /// is raised and bound views keep showing old values until refreshed some other way. It
        /// leaves Standard, Ruler, the hole fields, PileLenCopy, PipeNum, ArryPipeDp,
        /// ReportMaxDepth and all five analysis sets as they were.
        /// </summary>
        public void Clear() 
        { 
            m_strSite = ""; 
            m_strDate = ""; 
            m_strUnit = ""; 
            m_strPerson = ""; 
            m_strInst = ""; 
            m_strPileid = ""; 
            m_fPiled = 0.0f; 
            m_fPileLen = 0.0f; 
            m_fPileL = 0.0f; 
            m_fPileV = 0.0f; 
            m_fPileW = 0.0f; 
            m_fPipeD = 0.0f; 
            m_fEmissionPulseWidth = 0.0f; 
            m_fSensord = 0.0f; 
            m_nAPoreDeg = 0; 
            m_nDirection = 0; 
        }
        /// <summary>
        /// Overwrites the current five set instances in place with fixed values, with Manual false
        /// for each. For example, VSet becomes Max 8, Min 2, Criterion 2, and ASet becomes Max 250,
        /// Min 20, Criterion 50. Because it changes the instances rather than replacing them, code
        /// already holding them sees the new values.
        /// </summary>
        public void initAnalysisSet()//初始化分析参数值
        {
            m_VSet.setData(8, 2, false, 2);
            m_ASet.setData(250, 20, false, 50);
            m_TSet.setData(500, 0, false, 0);
            m_FSet.setData(100, 0, false, 0);
            m_PsdSet.setData(50000, 0, false, 0);
        }
        #endregion 
    } 
} 
