/*
 * Describes one row of a two-section comparison table: a row number and a depth, a span and a time
 * for sections S0 and S1, stored time, span and speed differences, and each section's raw waveform
 * samples. Each public property wraps a private auto-property and raises PropertyChanged under its
 * public name only when the value changes. No property derives its value from another. The
 * differences stay whatever the caller last assigned and are not refreshed when the S0 or S1
 * figures change.
 */
using System.ComponentModel;

namespace TELLEVIK.Models
{
    /// <summary>
    /// On a new instance, all numbers are 0 and both waveform arrays are null until they are set.
    /// </summary>
    public class CDataTableInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 列表编号
        /// </summary>
        private int m_nNumberIndex { get; set; }
        public int NumberIndex
        {
            get
            {
                return m_nNumberIndex;
            }
            set
            {
                if (value != m_nNumberIndex)
                {
                    m_nNumberIndex = value;
                    OnPropertyChanged("NumberIndex");
                }
            }
        }
        /// <summary>
        /// 深度
        /// </summary>
        private float m_fDepth { get; set; }
        public float Depth
        {
            get
            {
                return m_fDepth;
            }
            set
            {
                // Float setters compare exactly. 0.0 and -0.0 count as equal and raise nothing,
                // while NaN never equals itself and so raises an event on every assignment.
                if (value != m_fDepth)
                {
                    m_fDepth = value;
                    OnPropertyChanged("Depth");
                }
            }
        }

        /// <summary>
        /// S0跨距
        /// </summary>
        private float m_fSpanSectionS0 { get; set; }
        public float SpanSectionS0
        {
            get
            {
                return m_fSpanSectionS0;
            }
            set
            {
                if (value != m_fSpanSectionS0)
                {
                    m_fSpanSectionS0 = value;
                    OnPropertyChanged("SpanSectionS0");
                }
            }
        }
        /// <summary>
        /// S0声时
        /// </summary>
        private float m_fTimeSectionS0 { get; set; }
        public float TimeSectionS0
        {
            get
            {
                return m_fTimeSectionS0;
            }
            set
            {
                if (value != m_fTimeSectionS0)
                {
                    m_fTimeSectionS0 = value;
                    OnPropertyChanged("TimeSectionS0");
                }
            }
        }

        /// <summary>
        /// S1跨距
        /// </summary>
        private float m_fSpanSectionS1 { get; set; }
        public float SpanSectionS1
        {
            get
            {
                return m_fSpanSectionS1;
            }
            set
            {
                if (value != m_fSpanSectionS1)
                {
                    m_fSpanSectionS1 = value;
                    OnPropertyChanged("SpanSectionS1");
                }
            }
        }
        /// <summary>
        /// S1声时
        /// </summary>
        private float m_fTimeSectionS1 { get; set; }
        public float TimeSectionS1
        {
            get
            {
                return m_fTimeSectionS1;
            }
            set
            {
                if (value != m_fTimeSectionS1)
                {
                    m_fTimeSectionS1 = value;
                    OnPropertyChanged("TimeSectionS1");
                }
            }
        }

        /// <summary>
        /// 声时差值
        /// </summary>
        private float m_fTimeDifference { get; set; }
        /// <summary>
        /// Stored, not computed. Setting TimeSectionS0 to 120 and TimeSectionS1 to 125 leaves this
        /// at its old value until the caller writes 5 or -5 here; the class sets no sign rule.
        /// </summary>
        public float TimeDifference
        {
            get
            {
                return m_fTimeDifference;
            }
            set
            {
                if (value != m_fTimeDifference)
                {
                    m_fTimeDifference = value;
                    OnPropertyChanged("TimeDifference");
                }
            }
        }
        /// <summary>
        /// 跨距差值
        /// </summary>
        private float m_fSpanDifference { get; set; }
        public float SpanDifference
        {
            get
            {
                return m_fSpanDifference;
            }
            set
            {
                if (value != m_fSpanDifference)
                {
                    m_fSpanDifference = value;
                    OnPropertyChanged("SpanDifference");
                }
            }
        }

        /// <summary>
        /// S0波形数据
        /// </summary>
        private short[] m_shortArryWaveS0Data { get; set; }
        public short[] WaveS0Data
        {
            get
            {
                return m_shortArryWaveS0Data;
            }
            set
            {
                // Compares array references, not samples. Changing elements inside the current
                // array raises nothing, while assigning a new array with identical samples still
                // raises WaveS0Data. Assign a new array to make listeners refresh.
                if (value != m_shortArryWaveS0Data)
                {
                    m_shortArryWaveS0Data = value;
                    OnPropertyChanged("WaveS0Data");
                }
            }
        }
        /// <summary>
        /// S1波形数据
        /// </summary>
        private short[] m_shortArryWaveS1Data { get; set; }
        public short[] WaveS1Data
        {
            get
            {
                return m_shortArryWaveS1Data;
            }
            set
            {
                // Same reference rule as WaveS0Data: only assigning a different array object
                // raises WaveS1Data.
                if (value != m_shortArryWaveS1Data)
                {
                    m_shortArryWaveS1Data = value;
                    OnPropertyChanged("WaveS1Data");
                }
            }
        }

        /// <summary>
        /// 声速差
        /// </summary>
        private float m_fWaveVelocity { get; set; }
        /// <summary>
        /// Backed by m_fWaveVelocity. The event carries the public name WaveVelocityDifference so
        /// bindings on that name update.
        /// </summary>
        public float WaveVelocityDifference
        {
            get
            {
                return m_fWaveVelocity;
            }
            set
            {
                if (value != m_fWaveVelocity)
                {
                    m_fWaveVelocity = value;
                    OnPropertyChanged("WaveVelocityDifference");
                }
            }
        }
    }
}
