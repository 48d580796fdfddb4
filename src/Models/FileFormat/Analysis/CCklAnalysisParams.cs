/*
 * Holds a set of integer analysis options with their starting values, each public property reading
 * and writing a private auto-property. Ruler starts at 100; Style1 and Tag1 to Tag3 start at 1;
 * Style2 and CalculateWay have no initializer and so start at 0. The setters store any int exactly
 * as given, with no range check and no change notification.
 */
namespace TELLEVIK.Models.FileFormat.Analysis
{
   public class CCklAnalysisParams
    {
        /// <summary>
        /// 记录上下截止测点偏移量
        /// </summary>
        private int m_nRuler { get; set; } = 100;
        /// <summary>
        /// 记录判断白噪声样式的类型
        /// </summary>
        private int m_nStyle1 { get; set; } = 1;
        /// <summary>
        /// 记录判断白噪声样式的类型
        /// </summary>
        private int m_nStyle2 { get; set; }
        /// <summary>
        /// 记录计算声速的类型
        /// </summary>
        private int m_nCalculateWay { get; set; }
        /// <summary>
        /// 记录判断异常点的类型 
        /// </summary>
        private int m_nTag1 { get; set; } = 1;
        /// <summary>
        /// 记录判断异常点的类型 
        /// </summary>
        private int m_nTag2 { get; set; } = 1;
        /// <summary>
        /// 记录判断异常点的类型 
        /// </summary>
        private int m_nTag3 { get; set; } = 1;

        #region 参数
        /// <summary>
        /// 记录上下截止测点偏移量
        /// </summary>
        public int Ruler
        {
            get { return this.m_nRuler; }
            set { this.m_nRuler = value; }
        }
        /// <summary>
        /// 记录判断白噪声样式的类型
        /// </summary>
        public int Style1
        {
            get { return this.m_nStyle1; }
            set { this.m_nStyle1 = value; }
        }
        /// <summary>
        /// 记录判断白噪声样式的类型
        /// </summary>
        public int Style2
        {
            get { return this.m_nStyle2; }
            set { this.m_nStyle2 = value; }
        }
        /// <summary>
        /// 记录计算声速的类型
        /// </summary>
        public int CalculateWay
        {
            // With no initializer the calculation type starts at 0.
            get { return this.m_nCalculateWay; }
            set { this.m_nCalculateWay = value; }
        }
        /// <summary>
        /// 记录判断异常点的类型 
        /// </summary>
        public int Tag1
        {
            // Tag1, Tag2 and Tag3 share one description but are three separate values, each
            // starting at 1 and set independently.
            get { return this.m_nTag1; }
            set { this.m_nTag1 = value; }
        }
        /// <summary>
        /// 记录判断异常点的类型 
        /// </summary>
        public int Tag2
        {
            get { return this.m_nTag2; }
            set { this.m_nTag2 = value; }
        }
        /// <summary>
        /// 记录判断异常点的类型 
        /// </summary>
        public int Tag3
        {
            get { return this.m_nTag3; }
            set { this.m_nTag3 = value; }
        }
        #endregion
    }
}
