/*
 * Lists five image file formats, from JPG to TIF.
 */
namespace TELLEVIK
{
    /// <summary>
    /// 支持的文件格式
    /// </summary>
    public enum ImageFormat
    {
        JPG,
        BMP,
        PNG,
        GIF,
        TIF
    }
}
