namespace TELLEVIK
{
    /// <summary>
    /// 支持打开的文件类型
    /// </summary>
    public enum OpenFileType
    {
        /// <summary>
        /// Error marks a file that is neither CHT nor CHA.
        /// </summary>
        CHT,
        CHA,
        Error
    }
}
