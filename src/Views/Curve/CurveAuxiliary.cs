/*
 * Plain data holders for the curve view: a ruler's big and small cell counts with the value of one
 * big cell, and a cursor's time, speed and depth reading.
 */
namespace TELLEVIK.Views.Curve
{
    /// <summary>
    /// 标尺信息
    /// </summary>
    public struct sRulerInfo 
    {
        public int BigCellsNum { get; set; }
        public int SmallCellsNum { get; set; }
        public float BigCellUnitValue { get; set; }
    }

    public class CurrentCursorInfo
    {
        public float Ts { get; set; }//时间
        public float Vs { get; set; }//速度
        public float yValue { get; set; }//深度
        /// <summary>
        /// All three readings default to 0.
        /// </summary>
        public CurrentCursorInfo(float _ts = 0, float _vs = 0, float _yvalue = 0)
        {
            this.Ts = _ts;
            this.Vs = _vs;
            this.yValue = _yvalue;
        }
    }
}
