/*
 * Holds the computed results for one layer at a given depth. These are three wave speeds, a
 * converted strength value, two Poisson's ratio values, a dynamic elastic modulus, an integrity
 * index, density and an acoustic interpretation text. Each public setter raises PropertyChanged,
 * named by a string literal, only when the new value differs from the stored one. The class only
 * stores values and never computes one from another, so keeping them consistent is left to the
 * caller.
 */
using System.ComponentModel; 
 
 
namespace TELLEVIK.Models.FileFormat 
{ 
    public class CCklRightLayer : INotifyPropertyChanged
    { 
        #region 属性 
        private float m_fDepth { get; set; }
        /// <summary>
        /// The three speed values are ints, so a float speed needs an explicit cast before
        /// assignment; the cast truncates toward zero, so 3456.9f becomes 3456.
        /// </summary>
        private int m_nAverageSpeed { get; set; }
        private float m_fConvertedCapacity { get; set; }
        /// <summary>
        /// PoissonRatio and ParamPoissonRatio are separate members that the inline notes label
        /// alike; setting one leaves the other unchanged.
        /// </summary>
        private float m_fPoissonRatio { get; set; }
        private float m_fDynamicElasticModulus { get; set; }
        private float m_fIntegrityIndex { get; set; }
        private int m_nAverageTransverseSpeed { get; set; }
        private float m_fDensity { get; set; }
        private int m_nRockWaveSpeed { get; set; }
        private float m_fParamPoissonRatio { get; set; }
        public int AverageTransverseSpeed  //平均横波 
        { 
            get 
            { 
                return m_nAverageTransverseSpeed; 
            } 
            set 
            { 
                if (value != m_nAverageTransverseSpeed) 
                { 
                    m_nAverageTransverseSpeed = value; 
                    this.OnPropertyChanged("AverageTransverseSpeed"); 
                } 
            } 
        } 
        /// <summary>
        /// Starts at 0 like every numeric field here, and no range is enforced, so a zero or
        /// negative density is stored as given.
        /// </summary>
        public float Density  //密度 
        { 
            get 
            { 
                return m_fDensity; 
            } 
            set 
            { 
                if (value != m_fDensity) 
                { 
                    m_fDensity = value; 
                    this.OnPropertyChanged("Density"); 
                } 
            } 
        } 
        public int RockWaveSpeed  //岩土体纵波 
        { 
            get 
            { 
                return m_nRockWaveSpeed; 
            } 
            set 
            { 
                if (value != m_nRockWaveSpeed) 
                { 
                    m_nRockWaveSpeed = value; 
                    this.OnPropertyChanged("RockWaveSpeed"); 
                } 
            } 
        } 
        public float ParamPoissonRatio  //现场力学泊松比 
        { 
            get 
            { 
                return m_fParamPoissonRatio; 
            } 
            set 
            { 
                if (value != m_fParamPoissonRatio) 
                { 
                    m_fParamPoissonRatio = value; 
                    this.OnPropertyChanged("ParamPoissonRatio"); 
                } 
            } 
        } 
        /// <summary>
        /// Compared exactly as a float, so 12.0f and 12.000001f count as different values and the
        /// second assignment raises an event.
        /// </summary>
        public float Depth    //分层深度 
        { 
            get 
            { 
                return m_fDepth; 
            } 
            set 
            { 
                if (value != m_fDepth) 
                { 
                    m_fDepth = value; 
                    this.OnPropertyChanged("Depth"); 
                } 
            } 
        } 
        public int AverageSpeed //平均声速 
        { 
            get 
            { 
                return m_nAverageSpeed; 
            } 
            set 
            { 
                if (value != m_nAverageSpeed) 
                { 
                    m_nAverageSpeed = value; 
                    this.OnPropertyChanged("AverageSpeed"); 
                } 
            } 
        } 
        /// <summary>
        /// No range check or unit conversion is applied; the value is stored exactly as assigned.
        /// </summary>
        public float ConvertedCapacity   //计算的抗压强度值 
        { 
            get 
            { 
                return m_fConvertedCapacity; 
            } 
            set 
            { 
                if (value != m_fConvertedCapacity) 
                { 
                    m_fConvertedCapacity = value; 
                    this.OnPropertyChanged("ConvertedCapacity"); 
                } 
            } 
        } 
        public float PoissonRatio //现场力学泊松比 
        { 
            get 
            { 
                return m_fPoissonRatio; 
            } 
            set 
            { 
                if (value != m_fPoissonRatio) 
                { 
                    m_fPoissonRatio = value; 
                    this.OnPropertyChanged("PoissonRatio"); 
                } 
            } 
        } 
        public float DynamicElasticModulus //现场动弹性模量 
        { 
            get 
            { 
                return m_fDynamicElasticModulus; 
            } 
            set 
            { 
                if (value != m_fDynamicElasticModulus) 
                { 
                    m_fDynamicElasticModulus = value; 
                    this.OnPropertyChanged("DynamicElasticModulus"); 
                } 
            } 
        } 
        public float IntegrityIndex //完整性指数 
        { 
            get 
            { 
                return m_fIntegrityIndex; 
            } 
            set 
            { 
                if (value != m_fIntegrityIndex) 
                { 
                    m_fIntegrityIndex = value; 
                    this.OnPropertyChanged("IntegrityIndex"); 
                } 
            } 
        } 
 
        /// <summary>
        /// As the only string here it is compared by content, so assigning a new string with the
        /// same text raises nothing.
        /// </summary>
        public string AcousticInterpretation //声学解释 
        { 
            get 
            { 
                return m_strAcousticInterpretation; 
            } 
            set 
            { 
                if (value != m_strAcousticInterpretation) 
                { 
                    m_strAcousticInterpretation = value; 
                    this.OnPropertyChanged("AcousticInterpretation"); 
                } 
            } 
        } 
        #endregion 
        public event PropertyChangedEventHandler PropertyChanged; 
        /// <summary>
        /// Copies the event delegate into a local before the null test, so an unsubscribe between
        /// the test and the call cannot leave a null to invoke.
        /// </summary>
        void OnPropertyChanged(string propertyName) 
        { 
            PropertyChangedEventHandler handler = PropertyChanged; 
            if (handler != null) 
            { 
                handler(this, new PropertyChangedEventArgs(propertyName)); 
            } 
        } 
        /// <summary>
        /// Initialized to "", so reading AcousticInterpretation before any assignment gives an
        /// empty string rather than null, and a first assignment of "" raises no event.
        /// </summary>
        private string m_strAcousticInterpretation { get; set; } = "";
    } 
} 
