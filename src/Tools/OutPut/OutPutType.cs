/*
 * Lists three output formats: WORD, XPS and BMP.
 */
namespace TELLEVIK.Tools.OutPut
{
    /// <summary>
    /// 支持输出的文件格式
    /// </summary>
    public enum OutPutType
    {
        WORD,
        XPS,
        BMP
    }
}
