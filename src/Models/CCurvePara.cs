/*
 * Holds one curve reading as eight text values: depth, time, amplitude, speed, span, voltage,
 * frequency and gain. Each public property wraps a private auto-property. It raises
 * PropertyChanged under its own public name only when the new string differs from the stored one,
 * so bound views refresh once per real change. Values are kept exactly as given; nothing is
 * parsed, converted or validated.
 */
using System;
using System.ComponentModel;

namespace TELLEVIK.Models
{
    /// <summary>
    /// Every value starts as null. Assigning null to a fresh instance raises nothing, because null
    /// equals null under the string != operator.
    /// </summary>
    public class CCurvePara : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Each setter calls this only after storing the new value, so a handler that reads the
        /// property back sees the new text.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 深度
        /// </summary>
        private string m_strDepth { get; set; }
        public string Depth
        {
            get
            {
                return m_strDepth;
            }
            set
            {
                // String != compares contents, so an equal string from another source raises no
                // event. Because nothing is parsed, "12.0" and "12" still count as different and
                // do raise one.
                if (value != m_strDepth)
                {
                    m_strDepth = value;
                    OnPropertyChanged("Depth");
                }
            }
        }

        /// <summary>
        /// 声时
        /// </summary>
        private string m_strAcousticTime { get; set; }
        public string AcousticTime
        {
            get
            {
                return m_strAcousticTime;
            }
            set
            {
                if (value != m_strAcousticTime)
                {
                    m_strAcousticTime = value;
                    OnPropertyChanged("AcousticTime");
                }
            }
        }
        /// <summary>
        /// 幅度
        /// </summary>
        private string m_strAmplitudeValue { get; set; }
        public string AmplitudeValue
        {
            get
            {
                return m_strAmplitudeValue;
            }
            set
            {
                if (value != m_strAmplitudeValue)
                {
                    m_strAmplitudeValue = value;
                    OnPropertyChanged("AmplitudeValue");
                }
            }
        }
        /// <summary>
        /// 声速
        /// </summary>
        private string m_strAcousticSpeed { get; set; }
        public string AcousticSpeed
        {
            get
            {
                return m_strAcousticSpeed;
            }
            set
            {
                if (value != m_strAcousticSpeed)
                {
                    m_strAcousticSpeed = value;
                    OnPropertyChanged("AcousticSpeed");
                }
            }
        }
        /// <summary>
        /// 跨距
        /// </summary>
        private string m_strSpan { get; set; }
        public string Span
        {
            get
            {
                return m_strSpan;
            }
            set
            {
                if (value != m_strSpan)
                {
                    m_strSpan = value;
                    OnPropertyChanged("Span");
                }
            }
        }
        /// <summary>
        /// 接收电压
        /// </summary>
        private string m_strVoltage { get; set; }
        public string Voltage
        {
            get
            {
                return m_strVoltage;
            }
            set
            {
                if (value != m_strVoltage)
                {
                    m_strVoltage = value;
                    OnPropertyChanged("Voltage");
                }
            }
        }

        /// <summary>
        /// Backing store for Frequence. The event below carries the public name Frequence, which is
        /// the name bindings listen for.
        /// </summary>
        private string m_strFData { get; set; }
        public string Frequence
        {
            get
            {
                return m_strFData;
            }
            set
            {
                if (value != m_strFData)
                {
                    m_strFData = value;
                    OnPropertyChanged("Frequence");
                }
            }
        }

        /// <summary>
        /// 增益
        /// </summary>
        private string m_strGain { get; set; }
        public string Gain
        {
            get
            {
                return m_strGain;
            }
            set
            {
                if (value != m_strGain)
                {
                    m_strGain = value;
                    OnPropertyChanged("Gain");
                }
            }
        }
    }
}
