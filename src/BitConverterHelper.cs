/*
 * Reads and writes values and text at byte offsets in a byte array the caller supplies, for
 * fixed-layout binary data. The Get methods decode integers, floats, single bytes, byte slices and
 * fixed-width text fields (GB2312 or UTF-16) at a given offset. The WriteBytes overloads and
 * WriteBytesByUnicode put values back at an offset and report a failure as false instead of
 * throwing. Integer and float conversions go through BitConverter, so the byte order is the
 * running machine's, which is little-endian on the usual x86 and x64 hosts. No method keeps state
 * between calls.
 */
using System;
using System.Text;
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Media.Effects;


namespace TELLEVIK
{
    /// <summary>
    /// 处理文件相关的类
    /// </summary>
    internal class BitConverterHelper
    {
        /// <summary>
        /// 设置字符串
        /// </summary>
        /// <param name="buffer">缓冲区</param>
        /// <param name="offset">开始位置</param>
        /// <param name="length">长度</param>
        /// <returns></returns>
        public static string GetString(byte[] buffer, int offset, int length)
        {
            // Only trailing ASCII spaces are removed, so space padding in a fixed-width field
            // disappears but trailing NUL characters stay in the result.
            char cPadding = ' ';

            // Decodes exactly length bytes from offset as GB2312, where an ASCII character takes
            // one byte and a Chinese character takes two. For example, bytes 41 42 20 20 with
            // length 4 give "AB" after trimming. The call throws if offset plus length runs past
            // the end of the buffer.
            string str = Encoding.GetEncoding("GB2312").GetString(buffer, offset, length).TrimEnd(cPadding);

            return str;
        }


        /// <summary>
        /// 设置字符串
        /// </summary>
        /// <param name="buffer">缓冲区</param>
        /// <param name="offset">开始位置</param>
        /// <param name="length">长度</param>
        /// <returns></returns>
        public static string GetStringByUnicode(byte[] buffer, int offset, int length)
        {
            char cPadding = ' ';

            // "Unicode" is UTF-16 little-endian, and length counts bytes, not characters: 8 bytes
            // decode to at most 4 characters before trailing spaces are trimmed.
            string str = Encoding.GetEncoding("Unicode").GetString(buffer, offset, length).TrimEnd(cPadding);

            return str;
        }
        /// <summary>
        /// 把byte数组内的几个字节转换为整数
        /// </summary>
        /// <param name="buffer">缓冲区</param>
        /// <param name="offset">开始位置</param>
        /// <returns></returns>
        public static int GetInt32(byte[] buffer, int offset)
        {
            // Reads the four bytes from offset through offset+3. On a little-endian machine, bytes
            // 10 27 00 00 give 10000. The call throws unless at least four bytes remain from
            // offset.
            return BitConverter.ToInt32(buffer, offset);
        }
        //转换为浮点型数据
        public static float GetFloat(byte[] buffer, int offset)
        {
            // Uses the same four-byte window as GetInt32 but reads it as an IEEE 754 single; on a
            // little-endian machine, bytes 00 00 80 3F give 1.0f.
            return BitConverter.ToSingle(buffer, offset);
        }

        public static byte GetByte(byte[] buffer, int offset)
        {
            // An offset outside the buffer throws IndexOutOfRangeException to the caller, whereas
            // the WriteBytes overloads turn such an error into false.
            return buffer[offset];
        }
        //把buffer数组内的几个字节转换为数组
        public static byte[] GetBytes(byte[] buffer, int offset, int iLength)
        {
            // The slice is a new array, so later changes to buffer do not reach the returned
            // bytes.
            byte[] bData = new byte[iLength];
            // ConstrainedCopy either copies all iLength bytes or throws without copying any, so a
            // range past the end of buffer raises an exception here.
            Array.ConstrainedCopy(buffer, offset, bData, 0, iLength);

            return bData;
        }
        /// <summary>
        /// 写字节到buffer中
        /// </summary>
        /// <param name="iData">要写入的数据</param>
        /// <param name="buffer">目的缓冲区</param>
        /// <param name="offset">开始位置</param>
        /// <param name="length">长度</param>
        /// <returns>写入成功返回true，否则返回false</returns>
        public static bool WriteBytesByUnicode(string iData, byte[] buffer, int offset, int length)
        {
            // Any exception from the encoder, such as a null buffer or too little room after
            // offset, ends as a false result.
            try
            {
                // A null or empty string writes nothing and still returns true, leaving the buffer
                // unchanged.
                if (!string.IsNullOrEmpty(iData))
                {
                    // length is compared with the character count, and each character becomes two
                    // bytes, so a 3-character string with length 10 writes 6 bytes.
                    if (length >= iData.Length)
                    {
                        Encoding.GetEncoding("Unicode").GetBytes(iData, 0, iData.Length, buffer, offset);//把字符串复制到buffer中
                    }
                    else
                    {
                        // For a longer string, only its first length characters are encoded, which
                        // is 2×length bytes: "ABCDE" with length 2 writes the four bytes of "AB".
                        Encoding.GetEncoding("Unicode").GetBytes(iData, 0, length, buffer, offset);
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 字节数组到buffer中
        /// </summary>
        /// <param name="buffer">字节缓冲区</param>
        /// <param name="bData">要写入的数据</param>
        /// <param name="offset">开始位置</param>
        /// <param name="iLength">长度</param>
        /// <returns></returns>
        public static bool WriteBytes(byte[] bData, byte[] buffer, int offset, int iLength)
        {
            try
            {
                // Copies iLength bytes from the start of bData into buffer at offset. Because
                // ConstrainedCopy is all-or-nothing, a false result means buffer was not changed.
                Array.ConstrainedCopy(bData, 0, buffer, offset, iLength);
            }
            catch
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// 写字节到缓冲区
        /// </summary>
        /// <param name="iData">要写入的数据</param>
        /// <param name="buffer">目的缓冲区</param>
        /// <param name="offset">开始位置</param>
        /// <returns>写入成功返回true,否则返回false</returns>
        public static bool WriteBytes(byte iData, byte[] buffer, int offset)
        {
            try
            {
                buffer[offset] = iData;
            }
            catch
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 向缓冲区写入数据
        /// </summary>
        /// <param name="iData">数据</param>
        /// <param name="buffer">缓冲区</param>
        /// <param name="offset">开始位置</param>
        /// <returns></returns>
        public static bool WriteBytes(int iData, byte[] buffer, int offset)
        {
            // Converts the value to four bytes in machine byte order, which is the layout GetInt32
            // reads back.
            var bytes = BitConverter.GetBytes(iData);
            try
            {
                // Bytes are written one at a time, so if the buffer ends partway, the earlier
                // bytes are already written when false comes back. With a 6-byte buffer and offset
                // 4, positions 4 and 5 change before the failure.
                for (int i = 0; i < bytes.Length; i++)
                    buffer[offset + i] = bytes[i];
            }
            catch
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 向缓冲区写入浮点数
        /// </summary>
        /// <param name="fData">浮点数</param>
        /// <param name="buffer">目的缓冲区</param>
        /// <param name="offset">开始位置</param>
        /// <returns>写入成功返回true，否则返回false</returns>
        public static bool WriteBytes(float fData, byte[] buffer, int offset)
        {
            // Produces the layout GetFloat reads; the loop below writes byte by byte, as in the
            // int overload.
            var bytes = BitConverter.GetBytes(fData);
            try
            {
                for (int i = 0; i < bytes.Length; i++)
                    buffer[offset + i] = bytes[i];
            }
            catch
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 把string转换为byte[]（包括汉字）
        /// </summary>
        /// <param name="iData"></param>
        /// <returns></returns>
        public static byte[] WriteBytes(string iData, int offset, int length)
        {
            byte[] a = new byte[0];

            try
            {
                char[] result = new char[iData.Length * 2];
                result = iData.ToArray();

                // Encodes the whole string as GB2312 into a new array sized by the text: "A中"
                // gives three bytes, one for the letter and two for the Chinese character.
                return Encoding.GetEncoding("GB2312").GetBytes(result);
            }
            catch (Exception)
            {

                // Any exception, including the one from a null iData, ends here with an empty
                // array instead of propagating.
                return a;
            }
        }

    }
}
