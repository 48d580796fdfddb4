/*
 * Converts values to and from byte form. The InBytes methods write a number or flag into a
 * caller's byte array at a given offset and return how many bytes they wrote, or 0 when the array
 * is too short, so a caller can advance its offset by the result. The image methods move pictures
 * between GDI+ images, WPF bitmaps, encoded byte arrays and Base64 text, with the byte arrays
 * carrying the image's own encoded file format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Media.Imaging;
using System.Drawing;
namespace TELLEVIK
{
    /// <summary>
    /// 类型转换
    /// </summary>
    static public class MyBitConvert
    {
        /// <summary>
        /// 整型数据转换为字节数据
        /// </summary>
        /// <param name="value"></param>
        /// <param name="bytes"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        static public int Int32InBytes(int value, byte[] bytes, int startIndex)
        {
            // Buffer.ByteLength gives the array's size in bytes; with a 6-byte array and
            // startIndex 4 the check is 6 < 8, so nothing is written and 0 is returned.
            if (Buffer.ByteLength(bytes) < startIndex + 4)
            {
                return 0;
            }
            int nLen = 4;
            // BitConverter uses the machine's byte order, so the bytes must be decoded on a
            // machine with the same order.
            byte[] bConvert = BitConverter.GetBytes(value);
            bConvert.CopyTo(bytes, startIndex);

            return nLen;
        }

        /// <summary>
        /// 单精度数据转换为字节数据
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        static public int SingleInBytes(float value, byte[] bytes, int startIndex)
        {
            // Same four-byte layout and bounds rule as Int32InBytes, holding the IEEE
            // single-precision bits of the value.
            if (Buffer.ByteLength(bytes) < startIndex + 4)
            {
                return 0;
            }
            int nLen = 4;
            byte[] bConvert = BitConverter.GetBytes(value);
            bConvert.CopyTo(bytes, startIndex);

            return nLen;
        }

        /// <summary>
        /// 浮点型数据转换为字节数据
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        static public int DoubleInBytes(double value, byte[] bytes, int startIndex)
        {
            // Eight bytes are needed here; the check fails when startIndex + 8 passes the end of
            // the array.
            if (Buffer.ByteLength(bytes) < startIndex + 8)
            {
                return 0;
            }
            int nLen = 8;
            byte[] bConvert = BitConverter.GetBytes(value);
            bConvert.CopyTo(bytes, startIndex);

            return nLen;
        }

        /// <summary>
        /// 长整型数据转换为字节数据
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        static public int LongInBytes(long value, byte[] bytes, int startIndex)
        {
            if (Buffer.ByteLength(bytes) < startIndex + 8)
            {
                return 0;
            }
            int nLen = 8;
            byte[] bConvert = BitConverter.GetBytes(value);
            bConvert.CopyTo(bytes, startIndex);

            return nLen;
        }

        /// <summary>
        /// 布尔数据转换为字节数据
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        static public int BooleanInBytes(Boolean value, byte[] bytes, int startIndex) 
        {
            if (Buffer.ByteLength(bytes) < startIndex + 1)
            {
                return 0;
            }
            int nLen = 1;
            // BitConverter gives a single byte, 1 for true and 0 for false.
            byte[] bConvert = BitConverter.GetBytes(value);
            bConvert.CopyTo(bytes, startIndex);

            return nLen;
        }
        #region 图像与字节数组转换
        /// <summary>
        /// 位图
        /// </summary>
        /// <param name="Bitmap"></param>
        /// <returns></returns>
        static public byte[] BitmapToBytes(Bitmap Bitmap)
        {
            MemoryStream ms = null;
            try
            {
                ms = new MemoryStream();
                // RawFormat keeps the image's original encoded format, so the bytes are that file
                // format rather than raw pixels.
                Bitmap.Save(ms, Bitmap.RawFormat);
                byte[] byteImage = new Byte[ms.Length];
                byteImage = ms.ToArray();
                return byteImage;
            }
            catch (ArgumentNullException ex)
            {
                throw ex;
            }
            finally
            {
                ms.Close();
            }
        }

        /// <summary>
        /// WriteableBitmap转Bitmap
        /// </summary>
        /// <param name="writeableBitmap"></param>
        /// <returns></returns>
        static public Bitmap WriteableBitmapToBitmap(WriteableBitmap writeableBitmap)
        {
            // The WPF bitmap is encoded as BMP into a memory stream, which GDI+ then decodes into
            // a Bitmap.
            BmpBitmapEncoder bbe = new BmpBitmapEncoder();
            bbe.Frames.Add(BitmapFrame.Create(writeableBitmap));
            writeableBitmap = null;
            MemoryStream ms = new MemoryStream();
            bbe.Save(ms);

            // The stream stays open because a GDI+ Bitmap built from a stream needs that stream
            // for as long as the bitmap lives.
            Bitmap bitmap = new Bitmap(ms);

            return bitmap;

        }

        /// <summary>
        /// 图像到字节数组
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        static public byte[] ImageToByteArray(System.Drawing.Image image)
        {
            MemoryStream ms = new MemoryStream();
            image.Save(ms, image.RawFormat);
            byte[] imagebytes = ms.ToArray();

            return imagebytes;
        }

        /// <summary>
        /// 字节数组到图像
        /// </summary>
        /// <param name="imagebytes"></param>
        /// <returns></returns>
        static public System.Drawing.Image ByteArrayToImage(byte[] imagebytes)
        {
            // As with the Bitmap above, the memory stream is left open for the image's lifetime.
            MemoryStream ms = new MemoryStream(imagebytes);
            System.Drawing.Image image = System.Drawing.Image.FromStream(ms);

            return image;
        }

        /// <summary>
        /// 字节数组转换字符串
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        static public string ByteArrayToString(byte[] bytes)
        {
            // Base64 text; StringToByteArray and StringToImage reverse it.
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// 字符串转换字节数组
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        static public byte[] StringToByteArray(string image)
        {
            return Convert.FromBase64String(image);
        }

        /// <summary>
        /// 将字符串 转化为 图片
        /// </summary>
        /// <param name="strImage"></param>
        /// <returns></returns>
        static public Image StringToImage(string strImage)
        {
            try
            {
                // Invalid Base64, a null string, or bytes that are not a readable image all end in
                // the catch and give null instead of an exception.
                Byte[] inputByteArray = Convert.FromBase64String(strImage);
                return System.Drawing.Image.FromStream(new System.IO.MemoryStream(inputByteArray));
            }
            catch 
            {
                return null;
            }
           
        }

        #endregion
    }
}
