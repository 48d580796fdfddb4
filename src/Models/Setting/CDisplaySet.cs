/*
 * Keeps display, signal-processing and print-layout settings as three bindable classes shaped for
 * XML serialization. CDisplaySet holds visibility switches, zoom and count values, curve colours
 * and a grey range, and owns a ProcessCurve with filter and speed-depth-curve options. CPrintSet
 * separately holds page size, margins, header, footer and page-number options. Each public
 * property wraps a private auto-property, starts at its initializer default, and raises
 * PropertyChanged only when a new value differs; several print setters also drop negatives or
 * refuse heights larger than a margin. Static helpers turn a zoom index into a factor, step
 * between factors, convert millimetres to pixels or points, and map an instrument index to a
 * label.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows;

namespace TELLEVIK.Models.Setting
{
    /// <summary>
    /// XmlSerializer writes every public read-write property under its property name, including
    /// those without an XmlElement attribute. The private m_ auto-properties and the static helpers
    /// are not written.
    /// </summary>
    [XmlRoot(ElementName="CDisplaySet")]
    public class CDisplaySet : INotifyPropertyChanged
    {
        /// <summary>
        /// Initialized inline, so it is never null on a new instance. Replacing it raises no
        /// notification, since this is a plain auto-property. Changes to its members raise
        /// ProcessCurve's own PropertyChanged, not this class's, so bindings must target that
        /// object directly.
        /// </summary>
        [XmlElement("ProcessCurveData")]
        public ProcessCurve ProcessCurveData { get; set; } = new ProcessCurve();

        /// <summary>
        /// Starts true from the initializer of m_bIsWaveDisplay near the end of the class, where
        /// several backing stores are declared instead of beside their properties.
        /// </summary>
        public bool IsWaveDisplay
        {
            get
            {
                return m_bIsWaveDisplay;
            }
            set
            {
                if (value != m_bIsWaveDisplay)
                {
                    m_bIsWaveDisplay = value;
                    OnPropertyChanged("IsWaveDisplay");
                }
            }
        }

        /// <summary>
        /// Int settings with no initializer start at 0: this one, WaveModel, CurveZoomNum,
        /// PileStyle, Position and GrayMin. None of this class's int setters checks a range.
        /// </summary>
        private int m_nCurvePosition { get; set; }
        public int CurvePosition
        {
            get
            {
                return m_nCurvePosition;
            }
            set
            {
                if (value != m_nCurvePosition)
                {
                    m_nCurvePosition = value;
                    OnPropertyChanged("CurvePosition");
                }
            }
        }

        /// <summary>
        /// Starts false, unlike the other display switches, which all have true initializers.
        /// </summary>
        private bool m_bIsWaveReverse { get; set; }
        public bool IsWaveReverse
        {
            get
            {
                return m_bIsWaveReverse;
            }
            set
            {
                if (value != m_bIsWaveReverse)
                {
                    m_bIsWaveReverse = value;
                    OnPropertyChanged("IsWaveReverse");
                }
            }
        }

        /// <summary>
        /// IsDisplayCurrentWave, IsDisplayCurveT and IsDisplayCurveA all start true from their
        /// initializers further down.
        /// </summary>
        public bool IsDisplayCurrentWave
        {
            get
            {
                return m_bIsDisplayCurrentWave;
            }
            set
            {
                if (value != m_bIsDisplayCurrentWave)
                {
                    m_bIsDisplayCurrentWave = value;
                    OnPropertyChanged("IsDisplayCurrentWave");
                }
            }
        }

        public bool IsDisplayCurveT
        {
            get
            {
                return m_bIsDisplayCurveT;
            }
            set
            {
                if (value != m_bIsDisplayCurveT)
                {
                    m_bIsDisplayCurveT = value;
                    OnPropertyChanged("IsDisplayCurveT");
                }
            }
        }

        public bool IsDisplayCurveA
        {
            get
            {
                return m_bIsDisplayCurveA;
            }
            set
            {
                if (value != m_bIsDisplayCurveA)
                {
                    m_bIsDisplayCurveA = value;
                    OnPropertyChanged("IsDisplayCurveA");
                }
            }
        }

        private int m_nWaveModel { get; set; }
        public int WaveModel
        {
            get
            {
                return m_nWaveModel;
            }
            set
            {
                if (value != m_nWaveModel)
                {
                    m_nWaveModel = value;
                    OnPropertyChanged("WaveModel");
                }
            }
        }

        /// <summary>
        /// Starts at 1, as do ZoneZoom, PValue and SpectrumNum. Any int is stored as given,
        /// including 0 and negatives.
        /// </summary>
        public int NumberZoom
        {
            get
            {
                return m_nNumberZoom;
            }
            set
            {
                if (value != m_nNumberZoom)
                {
                    m_nNumberZoom = value;

                    OnPropertyChanged("NumberZoom");
                }
            }
        }

        public int ZoneZoom
        {
            get
            {
                return m_nZoneZoom;
            }
            set
            {
                if (value != m_nZoneZoom)
                {
                    m_nZoneZoom = value;
                    OnPropertyChanged("ZoneZoom");
                }
            }
        }


        public int PValue
        {
            get
            {
                return m_nPValue;
            }
            set
            {
                if (value != m_nPValue)
                {
                    m_nPValue = value;
                    OnPropertyChanged("PValue");
                }
            }
        }

        /// <summary>
        /// Kept apart from NumberZoom and ZoneZoom, and it starts at 0 rather than 1.
        /// </summary>
        private int m_nCurveZoomNum { get; set; }
        public int CurveZoomNum
        {
            get
            {
                return m_nCurveZoomNum;
            }
            set
            {
                if (value != m_nCurveZoomNum)
                {
                    m_nCurveZoomNum = value;
                    OnPropertyChanged("CurveZoomNum");
                }
            }
        }

        /// <summary>
        /// Starts at 200. Like the other counts, it has no bounds, so 0 or a negative number is
        /// kept.
        /// </summary>
        public int ShowNum
        {
            get
            {
                return m_nShowNum;
            }
            set
            {
                if (value != m_nShowNum)
                {
                    m_nShowNum = value;
                    OnPropertyChanged("ShowNum");
                }
            }
        }

        public int SpectrumNum
        {
            get
            {
                return m_nSpectrumNum;
            }
            set
            {
                if (value != m_nSpectrumNum)
                {
                    m_nSpectrumNum = value;
                    OnPropertyChanged("SpectrumNum");
                }
            }
        }

        /// <summary>
        /// Both colour settings default to the same text, so the two curves share one colour until
        /// one is changed. The string is stored as given, and nothing here checks that it parses as
        /// a colour.
        /// </summary>
        public string ColorCurveTime
        {
            get
            {
                return m_strColorCurveTime;
            }
            set
            {
                if (value != m_strColorCurveTime)
                {
                    m_strColorCurveTime = value;
                    OnPropertyChanged("ColorCurveTime");
                }
            }
        }

        public string ColorCurveSpeed
        {
            get
            {
                return m_strColorCurveSpeed;
            }
            set
            {
                if (value != m_strColorCurveSpeed)
                {
                    m_strColorCurveSpeed = value;
                    OnPropertyChanged("ColorCurveSpeed");
                }
            }
        }

        private int m_nPileStyle { get; set; }
        public int PileStyle
        {
            get
            {
                return m_nPileStyle;
            }
            set
            {
                if (value != m_nPileStyle)
                {
                    m_nPileStyle = value;
                    OnPropertyChanged("PileStyle");
                }
            }
        }

        private int m_nPosition { get; set; }
        public int Position
        {
            get
            {
                return m_nPosition;
            }
            set
            {
                if (value != m_nPosition)
                {
                    m_nPosition = value;
                    OnPropertyChanged("Position");
                }
            }
        }

        private int m_nGrayMin { get; set; }
        /// <summary>
        /// The range defaults to 0 through 255 (GrayMax's initializer is near the end of the
        /// class). The two setters are independent, so any ordering between GrayMin and GrayMax is
        /// up to the caller.
        /// </summary>
        public int GrayMin
        {
            get
            {
                return m_nGrayMin;
            }
            set
            {
                if (value != m_nGrayMin)
                {
                    m_nGrayMin = value;
                    OnPropertyChanged("GrayMin");
                }
            }
        }
        public int GrayMax
        {
            get
            {
                return m_nGrayMax;
            }
            set
            {
                if (value != m_nGrayMax)
                {
                    m_nGrayMax = value;
                    OnPropertyChanged("GrayMax");
                }
            }
        }

        /// <summary>
        /// Raised synchronously on the setter's thread, after the new value has been stored.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Initializers run when the object is constructed, before XmlSerializer assigns anything
        /// it reads. A file that omits an element therefore leaves that property at the default set
        /// here.
        /// </summary>
        private bool m_bIsWaveDisplay { get; set; } = true;

        private bool m_bIsDisplayCurrentWave { get; set; } = true;
        private bool m_bIsDisplayCurveT { get; set; } = true;
        private bool m_bIsDisplayCurveA { get; set; } = true;
        private int m_nNumberZoom { get; set; } = 1;
        private int m_nZoneZoom { get; set; } = 1;
        private int m_nPValue { get; set; } = 1;
        private int m_nShowNum { get; set; } = 200;
        private int m_nSpectrumNum { get; set; } = 1;
        private string m_strColorCurveTime { get; set; } = "#FFFF0000";
        private string m_strColorCurveSpeed { get; set; } = "#FFFF0000";
        private int m_nGrayMax { get; set; } = 255;

		/// <summary>
		/// Maps a zoom index to a multiplier: indices 0 to 4 give 1 to 5, and 5, 6 and 7 give 10,
		/// 15 and 20. Any other index, negative or above 7, gives 1, the same as index 0, so a bad
		/// index never throws.
		/// </summary>
		public static int getZoomBeishu(int nIndex)
		{
			switch (nIndex)
			{
				case 0:
					return 1;
				case 1:
					return 2;
				case 2:
					return 3;
				case 3:
					return 4;
				case 4:
					return 5;
				case 5:
					return 10;
				case 6:
					return 15;
				case 7:
					return 20;
				default:
					return 1;	
			}
		}

		/// <summary>
		/// The next factor of getZoomBeishu above (enlarge) or below the given zoom, or the zoom
		/// itself at the end of the range.
		/// </summary>
		public static int getNextZoom(int nZoom, bool isEnlarge)
		{
			// If no factor passes the test, the zoom comes back unchanged; for example, enlarging
			// 20 returns 20 and shrinking 1 returns 1.
			int nNext = nZoom;
			// Visits all eight indices. The ternary feeds factors largest first when enlarging
			// (20, 15, ... 1) and smallest first when shrinking (1, 2, ... 20), so the last match
			// kept is the nearest one. Enlarging from 5 keeps 20, then 15, then 10; shrinking from
			// 5 keeps 1, 2, 3, then 4.
			for (int i = 7; i >= 0; i--)
			{
				int nFactor = getZoomBeishu(isEnlarge ? i : 7 - i);
				// A zoom that is not in the table also works: enlarging from 7 gives 10, and
				// shrinking from 7 gives 5.
				if (isEnlarge ? nFactor > nZoom : nFactor < nZoom)
				{
					nNext = nFactor;
				}
			}
			return nNext;
		}
    }

    /// <summary>
    /// Filter and curve-adjustment options. Inside a CDisplaySet it is written as the
    /// ProcessCurveData element; the XmlRoot name applies only when it is serialized on its own.
    /// </summary>
    [XmlRoot(ElementName = "ProcessCurve")]
    public class ProcessCurve : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Both filters start disabled while their values already hold 20 and 50. Switching a
        /// filter on uses those numbers until other values are set.
        /// </summary>
        private bool m_isUseHighFiltering { get; set; }
        private bool m_isUseLowFiltering { get; set; }
        private float m_fHighFilterValue { get; set; } = 20;
        private float m_fLowFilterValue { get; set; } = 50;
        private bool m_isDisplaySpeedDepthCurve { get; set; } = true;
        /// <summary>
        /// The speed-depth curve starts shown, running from 2 to 8, and the S0 time adjustment
        /// starts at 0.
        /// </summary>
        private float m_fSpeedDepthCurveStart { get; set; } = 2;
        private float m_fSpeedDepthCurveEnd { get; set; } = 8;
        private float m_fCorrectTimeValue { get; set; }

        /// <summary>
        /// 是否启用高通滤波
        /// </summary>
        [XmlElement("IsUseHighFiltering")]
        public bool IsUseHighFiltering
        {
            get
            {
                return m_isUseHighFiltering;
            }
            set
            {
                if (value != m_isUseHighFiltering)
                {
                    m_isUseHighFiltering = value;
                    OnPropertyChanged("IsUseHighFiltering");
                }
            }
        }

        /// <summary>
        /// 是否启用低通滤波
        /// </summary>
        [XmlElement("IsUseLowFiltering")]
        public bool IsUseLowFiltering
        {
            get
            {
                return m_isUseLowFiltering;
            }
            set
            {
                if (value != m_isUseLowFiltering)
                {
                    m_isUseLowFiltering = value;
                    OnPropertyChanged("IsUseLowFiltering");
                }
            }
        }

        /// <summary>
        /// 高通滤波值
        /// </summary>
        [XmlElement("HighFilterValue")]
        public float HighFilterValue
        {
            get
            {
                return m_fHighFilterValue;
            }
            set
            {
                // Exact float comparison: setting 20 again is ignored, but any differing value
                // such as 20.5 raises an event.
                if (value != m_fHighFilterValue)
                {
                    m_fHighFilterValue = value;
                    OnPropertyChanged("HighFilterValue");
                }
            }
        }

        /// <summary>
        /// 低通滤波值
        /// </summary>
        [XmlElement("LowFilterValue")]
        public float LowFilterValue
        {
            get
            {
                return m_fLowFilterValue;
            }
            set
            {
                if (value != m_fLowFilterValue)
                {
                    m_fLowFilterValue = value;
                    OnPropertyChanged("LowFilterValue");
                }
            }

        }

        /// <summary>
        /// 是否显示速度深度曲线
        /// </summary>
        [XmlElement("IsDisplaySpeedDepthCurve")]
        public bool IsDisplaySpeedDepthCurve
        {
            get
            {
                return m_isDisplaySpeedDepthCurve;
            }
            set
            {
                if (value != m_isDisplaySpeedDepthCurve)
                {
                    m_isDisplaySpeedDepthCurve = value;
                    OnPropertyChanged("IsDisplaySpeedDepthCurve");
                }
            }
        }

        /// <summary>
        /// 速度深度曲线的起始值
        /// </summary>
        [XmlElement("SpeedDepthCurveStart")]
        public float SpeedDepthCurveStart
        {
            get
            {
                return m_fSpeedDepthCurveStart;
            }
            set
            {
                // Start and end are set independently. A start of 9 with an end of 8 is stored as
                // given; no check ties one to the other.
                if (value != m_fSpeedDepthCurveStart)
                {
                    m_fSpeedDepthCurveStart = value;
                    OnPropertyChanged("SpeedDepthCurveStart");
                }
            }
        }

        /// <summary>
        /// 速度深度曲线的结束值
        /// </summary>
        [XmlElement("SpeedDepthCurveEnd")]
        public float SpeedDepthCurveEnd
        {
            get
            {
                return m_fSpeedDepthCurveEnd;
            }
            set
            {
                if (value != m_fSpeedDepthCurveEnd)
                {
                    m_fSpeedDepthCurveEnd = value;
                    OnPropertyChanged("SpeedDepthCurveEnd");
                }
            }
        }

        /// <summary>
        /// 调整S0声时值
        /// </summary>
        [XmlElement("CorrectTimeS0Value")]
        public float CorrectTimeS0Value
        {
            get
            {
                return m_fCorrectTimeValue;
            }
            set
            {
                if (value != m_fCorrectTimeValue)
                {
                    m_fCorrectTimeValue = value;
                    OnPropertyChanged("CorrectTimeValue");
                }
            }
        }
    }

    /// <summary>
    /// Page and print options for the report, with its own event and XmlRoot, separate from
    /// CDisplaySet. The margin and page-number-start setters drop negatives without notice.
    /// HeaderHeight and FooterHeight must also fit within the current top and bottom margins.
    /// </summary>
    [XmlRoot(ElementName = "CPrintSet")]
    public class CPrintSet : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The default header and footer heights of 7 fit inside the default top margin of 20 and
        /// bottom margin of 15. A new instance therefore already meets the rule the height setters
        /// enforce.
        /// </summary>
        private double m_dHeaderContentHeight { get; set; } = 4.23;
        private string m_strHeaderContent { get; set; } = "示例公司";
        private int m_nHeaderHeight { get; set; } = 7;
        private int m_nFooterHeight { get; set; } = 7;
        private string m_strFooterContent { get; set; } = "";
        private double m_dFooterContentHeight { get; set; } = 4.23;
        private int m_nNumberStart { get; set; } = 1;
        /// <summary>
        /// Page size defaults to 210 by 297. Read as millimetres, MillimetersToPixels turns these
        /// into about 793.7 by 1122.5 pixels.
        /// </summary>
        private int m_dPageWidth { get; set; } = 210;
        private int m_dPageHeight { get; set; } = 297;
        private int m_nLeftMargin { get; set; } = 20;
        private int m_nRightMargin { get; set; } = 15;
        private int m_nTopMargin { get; set; } = 20;
        private int m_nBottomMargin { get; set; } = 15;

        /// <summary>
        /// Header, footer and page-number printing all start off. Their positions, fonts and number
        /// format, along with the staple, pile-style and instrument settings, start at 0.
        /// </summary>
        private bool m_bHeaderIsPrint { get; set; }

        /// <summary>
        /// The three section switches (VH curve, analysis table and segment curve) each start true,
        /// from initializers declared just after their properties.
        /// </summary>
        public bool IsPrintVHCurve
        {
            get
            {
                return m_isPrintVHCurve;
            }
            set
            {
                if (value != m_isPrintVHCurve)
                {
                    m_isPrintVHCurve = value;
                    OnPropertyChanged("IsPrintVHCurve");
                }
            }
        }
        private bool m_isPrintVHCurve { get; set; } = true;

        public bool IsPrintAnalysisTable
        {
            get
            {
                return m_isPrintAnalysisTable;
            }
            set
            {
                if (value != m_isPrintAnalysisTable)
                {
                    m_isPrintAnalysisTable = value;
                    OnPropertyChanged("IsPrintAnalysisTable");
                }
            }
        }
        private bool m_isPrintAnalysisTable { get; set; } = true;

        public bool IsPrintSegCurve
        {
            get
            {
                return m_isPrintSegCurve;
            }
            set
            {
                if (value != m_isPrintSegCurve)
                {
                    m_isPrintSegCurve = value;
                    OnPropertyChanged("IsPrintSegCurve");
                }
            }
        }
        private bool m_isPrintSegCurve { get; set; } = true;

        private int m_nHeaderPosition { get; set; }
        private int m_nHeaderFont { get; set; }
        private int m_nFooterPosition { get; set; }
        private bool m_bFooterIsPrint { get; set; }
        private int m_nFooterFont { get; set; }
        private bool m_bNumberIsPrint { get; set; }
        private int m_nNumberPosition { get; set; }
        private int m_nNumberFormat { get; set; }
        public int TableHeaderStyle
        {
            get
            {
                return m_TableHeaderStyle;
            }
            set
            {
                if (value != m_TableHeaderStyle)
                {
                    m_TableHeaderStyle = value;
                    OnPropertyChanged("TableHeaderStyle");
                }
            }
        }
        private int m_TableHeaderStyle { get; set; }
        private int m_nStaplePosition { get; set; }
        private int m_nStapleMargin { get; set; }
        private int m_PileStyle { get; set; }
        private int m_InstrumentType { get; set; }
        /// <summary>
        /// Borders default to 3 inner and 4 outer, and their setters accept any int.
        /// </summary>
        private int m_InnerBorder { get; set; } = 3;
        private int m_OuterBorder { get; set; } = 4;

        [XmlElement("PageWidth")]
        public int PageWidth
        {
            get
            {
                return m_dPageWidth;
            }
            set
            {
                // Accepts any int, including 0 or negative values, unlike the margin setters.
                if (value != m_dPageWidth)
                {
                    m_dPageWidth = value;
                    OnPropertyChanged("PageWidth");
                }
            }
        }

        [XmlElement("PageHeight")]
        public int PageHeight
        {
            get
            {
                return m_dPageHeight;
            }
            set
            {
                if (value != m_dPageHeight)
                {
                    m_dPageHeight = value;
                    OnPropertyChanged("PageHeight");
                }
            }
        }

        [XmlElement("HeaderIsPrint")]
        public bool HeaderIsPrint
        {
            get
            {
                return m_bHeaderIsPrint;
            }
            set
            {
                if (value != m_bHeaderIsPrint)
                {
                    m_bHeaderIsPrint = value;
                    OnPropertyChanged("HeaderIsPrint");
                }
            }
        }

        [XmlElement("HeaderPosition")]
        public int HeaderPosition
        {
            get
            {
                return m_nHeaderPosition;
            }
            set
            {
                if (value != m_nHeaderPosition)
                {
                    m_nHeaderPosition = value;
                    OnPropertyChanged("HeaderPosition");
                }
            }
        }

        [XmlElement("HeaderFont")]
        public int HeaderFont
        {
            get
            {
                return m_nHeaderFont;
            }
            set
            {
                if (value != m_nHeaderFont)
                {
                    m_nHeaderFont = value;
                    OnPropertyChanged("HeaderFont");
                }
            }
        }

        [XmlElement("HeaderHeight")]
        public int HeaderHeight
        {
            get
            {
                return m_nHeaderHeight;
            }
            set
            {
                // A negative value, or the current value, is dropped silently. Only a non-negative
                // new value reaches the margin check.
                if (value != m_nHeaderHeight && value >= 0)
                {
                    // Checked against the current TopMargin, so the order of sets matters. With a
                    // top margin of 20, a height of 25 is refused; set TopMargin to 30 first and
                    // 25 is accepted.
                    if (value <= m_nTopMargin)
                    {
                        m_nHeaderHeight = value;
                        OnPropertyChanged("HeaderHeight");
                    }
                    else
                    {
                        // On refusal, the old height stays and no event fires. The modal WPF
                        // message box blocks whichever thread set the property until it is
                        // dismissed.
                        MessageBox.Show("页眉高度不可以大于上边距");
                    }
                }
            }
        }

        [XmlElement("HeaderContent")]
        public string HeaderContent
        {
            get
            {
                return m_strHeaderContent;
            }
            set
            {
                if (value != m_strHeaderContent)
                {
                    m_strHeaderContent = value;
                    OnPropertyChanged("HeaderContent");
                }
            }
        }

        [XmlElement("HeaderContentHeight")]
        public double HeaderContentHeight
        {
            get
            {
                return m_dHeaderContentHeight;
            }
            set
            {
                // The content height is a double compared exactly, so only a changed value raises
                // HeaderContentHeight.
                if (value != m_dHeaderContentHeight)
                {
                    m_dHeaderContentHeight = value;
                    OnPropertyChanged("HeaderContentHeight");
                }
            }
        }


        [XmlElement("FooterIsPrint")]
        public bool FooterIsPrint
        {
            get
            {
                return m_bFooterIsPrint;
            }
            set
            {
                if (value != m_bFooterIsPrint)
                {
                    m_bFooterIsPrint = value;

                    OnPropertyChanged("FooterIsPrint");
                }
            }
        }

        [XmlElement("FooterPosition")]
        public int FooterPosition
        {
            get
            {
                return m_nFooterPosition;
            }
            set
            {
                if (value != m_nFooterPosition)
                {
                    m_nFooterPosition = value;
                    OnPropertyChanged("FooterPosition");
                }
            }
        }

        [XmlElement("FooterFont")]
        public int FooterFont
        {
            get
            {
                return m_nFooterFont;
            }
            set
            {
                if (value != m_nFooterFont)
                {
                    m_nFooterFont = value;
                    OnPropertyChanged("FooterFont");
                }
            }
        }

        [XmlElement("FooterHeight")]
        public int FooterHeight
        {
            get
            {
                return m_nFooterHeight;
            }
            set
            {
                // Same rule as HeaderHeight, checked against BottomMargin. With the default bottom
                // margin of 15, a height of 15 passes (the test is <=), while 16 shows the message
                // and keeps the old height.
                if (value != m_nFooterHeight && value >= 0)
                {
                    if (value <= m_nBottomMargin)
                    {
                        m_nFooterHeight = value;
                        OnPropertyChanged("FooterHeight");
                    }
                    else
                    {
                        MessageBox.Show("页脚高度不可以大于下边距");
                    }
                }
            }
        }

        [XmlElement("FooterContent")]
        public string FooterContent
        {
            get
            {
                return m_strFooterContent;
            }
            set
            {
                // FooterContent starts as an empty string, not null, while HeaderContent starts
                // with preset text.
                if (value != m_strFooterContent)
                {
                    m_strFooterContent = value;
                    OnPropertyChanged("FooterContent");
                }
            }
        }

        [XmlElement("FooterContentHeight")]
        public double FooterContentHeight
        {
            get
            {
                return m_dFooterContentHeight;
            }
            set
            {
                if (value != m_dFooterContentHeight)
                {
                    m_dFooterContentHeight = value;
                    OnPropertyChanged("FooterContentHeight");
                }
            }
        }

        [XmlElement("NumberIsPrint")]
        public bool NumberIsPrint
        {
            get
            {
                return m_bNumberIsPrint;
            }
            set
            {
                if (value != m_bNumberIsPrint)
                {
                    m_bNumberIsPrint = value;
                    OnPropertyChanged("NumberIsPrint");
                }
            }
        }

        [XmlElement("NumberPosition")]
        public int NumberPosition
        {
            get
            {
                return m_nNumberPosition;
            }
            set
            {
                if (value != m_nNumberPosition)
                {
                    m_nNumberPosition = value;
                    OnPropertyChanged("NumberPosition");
                }
            }
        }

        [XmlElement("NumberStart")]
        public int NumberStart
        {
            get
            {
                return m_nNumberStart;
            }
            set
            {
                // Zero is accepted; only negatives are dropped, silently and with no message.
                if (value != m_nNumberStart && value >= 0)
                {
                    m_nNumberStart = value;
                    OnPropertyChanged("NumberStart");
                }
            }
        }

        [XmlElement("NumberFormat")]
        public int NumberFormat
        {
            get
            {
                return m_nNumberFormat;
            }
            set
            {
                if (value != m_nNumberFormat)
                {
                    m_nNumberFormat = value;
                    OnPropertyChanged("NumberFormat");
                }
            }
        }

        [XmlElement("LeftMargin")]
        public int LeftMargin
        {
            get
            {
                return m_nLeftMargin;
            }
            set
            {
                // Each margin drops negatives silently but allows 0, and none of the four checks
                // the page size.
                if (value != m_nLeftMargin && value >= 0)
                {
                    m_nLeftMargin = value;
                    OnPropertyChanged("LeftMargin");
                }
            }
        }

        [XmlElement("RightMargin")]
        public int RightMargin
        {
            get
            {
                return m_nRightMargin;
            }
            set
            {
                if (value != m_nRightMargin && value >= 0)
                {
                    m_nRightMargin = value;
                    OnPropertyChanged("RightMargin");
                }
            }
        }

        [XmlElement("TopMargin")]
        public int TopMargin
        {
            get
            {
                return m_nTopMargin;
            }
            set
            {
                // TopMargin's setter does not re-check HeaderHeight. Lowering the top margin to 5
                // leaves a header height of 7 in place, and BottomMargin behaves the same for the
                // footer.
                if (value != m_nTopMargin && value >= 0)
                {
                    m_nTopMargin = value;
                    OnPropertyChanged("TopMargin");
                }
            }
        }

        [XmlElement("BottomMargin")]
        public int BottomMargin
        {
            get
            {
                return m_nBottomMargin;
            }
            set
            {
                if (value != m_nBottomMargin && value >= 0)
                {
                    m_nBottomMargin = value;
                    OnPropertyChanged("BottomMargin");
                }
            }
        }

        [XmlElement("StapleMargin")]
        public int StapleMargin
        {
            get
            {
                return m_nStapleMargin;
            }
            set
            {
                if (value != m_nStapleMargin)
                {
                    m_nStapleMargin = value;
                    OnPropertyChanged("StapleMargin");
                }
            }
        }

        [XmlElement("StaplePosition")]
        public int StaplePosition
        {
            get
            {
                return m_nStaplePosition;
            }
            set
            {
                if (value != m_nStaplePosition)
                {
                    m_nStaplePosition = value;
                    OnPropertyChanged("StaplePosition");
                }
            }
        }

        /// <summary>
        /// PileStyle, InstrumentType, InnerBorder and OuterBorder carry no XmlElement attribute. As
        /// public read-write properties, they are still serialized under their property names.
        /// </summary>
        public int PileStyle
        {
            get
            {
                return m_PileStyle;
            }
            set
            {
                if (value != m_PileStyle)
                {
                    m_PileStyle = value;
                    OnPropertyChanged("PileStyle");
                }
            }
        }

        public int InstrumentType
        {
            get
            {
                return m_InstrumentType;
            }
            set
            {
                if(value != m_InstrumentType)
                {
                    m_InstrumentType = value;
                    OnPropertyChanged("InstrumentType");
                }
            }
        }

        public int InnerBorder
        {
            get
            {
                return m_InnerBorder;
            }
            set
            {
                if (value != m_InnerBorder)
                {
                    m_InnerBorder = value;
                    OnPropertyChanged("InnerBorder");
                }
            }
        }

        public int OuterBorder
        {
            get
            {
                return m_OuterBorder;
            }
            set
            {
                if (value != m_OuterBorder)
                {
                    m_OuterBorder = value;
                    OnPropertyChanged("OuterBorder");
                }
            }
        }

        public static double MillimetersToPixels(double dMillimeters)
        {
            // Divides by 25.4 to get inches, then multiplies by 96 pixels per inch; for example,
            // 210 gives about 8.27 inches and 793.7 pixels.
            double dInch = dMillimeters / 25.4f;
            return dInch * 96;
        }

        public static double MillimetersToPt(double dMillimeters)
        {
            // Uses the same inch step, then 72 points per inch; for example, 210 gives about 595.3
            // points.
            double dInch = dMillimeters / 25.4f;
            return dInch * 72;
        }

        /// <summary>
        /// 72 points an inch over 96 pixels an inch.
        /// </summary>
        public static double PixelsToPt(double dPixels)
        {
            // For example, 96 pixels give 72 points, and 793.7 pixels give about 595.3 points,
            // matching MillimetersToPt for the same length.
            return dPixels * 72 / 96;
        }

        public static string getInstrument(int instrumentType)
        {
            // Indices 0 to 7 each pick a distinct model label. Any other index, negative or above
            // 7, falls back to the same label as index 0, so the method never returns null.
            switch (instrumentType)
            {
                case 0:
                    return "IXREMEX-SY8(C)";
                case 1:
                    return "IXREMEX-SY7(E)";
                case 2:
                    return "IXREMEX-SY7(D)";
                case 3:
                    return "IXREMEX-SY7(C)";
                case 4:
                    return "IXREMEX-SY7";
                case 5:
                    return "IXREMEX-SY6(C)";
                case 6:
                    return "IXREMEX-SY6";
                case 7:
                    return "IXREMEX-SY5";
                default:
                    return "IXREMEX-SY8(C)";
            }
        }
        
    }
}
