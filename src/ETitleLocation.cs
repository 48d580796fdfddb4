namespace TELLEVIK
{
    public enum ETitleLocation
    {
        /// <summary>
        /// Horizontal placement of a title.
        /// </summary>
        Left,//左
        Center, //中间
        Right//右
    }
}
