/*
 * Gathers static helpers used across the program: bit and number checks, date and epoch
 * conversions, length-prefixed UTF-16 strings on a FileStream, concrete grade to index mapping,
 * decimal and Roman numeral formatting, WPF text measurement and font fitting, binding refresh,
 * natural ordering of mixed strings, regex number checks and colour conversion. The class holds
 * only constants, so no call depends on another having run first. The pairs that must agree with
 * each other are WriteString with ReadString, GetMilliSeconds with ltime2DateTime, the two
 * concrete grade mappings, and DecToRoman with RomanToDec.
 */
using JALSAVIO.Constants;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Text.RegularExpressions;

namespace TELLEVIK
{
    /// <summary>
    /// 公用函数
    /// </summary>
    public class ShareElement
    {
        /// <summary>
        /// Starting size and decrement used by GetSuitableFontSize, which never returns more than
        /// ORIGINAL_FONT_SIZE.
        /// </summary>
        public const float ORIGINAL_FONT_SIZE = 16;
        public const float FONT_SIZE_STEP = 0.5f;
        /// <summary>
        /// 是否为2的整数次幂
        /// </summary>
        /// <param name="iValue"></param>
        /// <returns></returns>
        public static bool IsPower2(int iValue)
        {
            // Subtraction binds tighter than &, so this is iValue & (iValue - 1), which clears the
            // lowest set bit: 8 & 7 is 0 and gives true, while 6 & 5 is 4 and gives false.
            return (iValue & iValue - 1) == 0;
        }

        /// <summary>
        /// 检查属性输入是否正确
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static bool IsValid(DependencyObject node)
        {
            // Walks the logical tree depth first; the first element found with a validation error
            // gets keyboard focus when it can take it, and the walk stops with false.
            if (node != null && Validation.GetHasError(node))
            {
                if (node is IInputElement)
                {
                    Keyboard.Focus((IInputElement)node);
                }
                return false;
            }
            // Logical children can be non-visual content such as strings, so only
            // DependencyObjects are checked.
            foreach (var subnode in LogicalTreeHelper.GetChildren(node))
            {
                if (subnode is DependencyObject)
                {
                    if (!IsValid((DependencyObject)subnode))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public static void memset(Array buffer, int c, int bytessize)
        {
            // Buffer.SetByte indexes bytes, not elements, so this fills the first bytessize bytes
            // of any primitive array; c is cut to its low byte, so 0x1FF writes 0xFF.
            for (int i = 0; i < bytessize; i++)
            {
                Buffer.SetByte(buffer, i, (byte)c);
            }
        }

        /// <summary>
        /// 字符串转换为日期时间
        /// </summary>
        /// <param name="sDate"></param>
        /// <returns></returns>
        public static DateTime StrToDateTime(string sDate)
        {
            DateTime outDate;
            // Parses with the current culture. Unparseable text gives DateTime.MinValue.
            bool boolValue = DateTime.TryParse(sDate, out outDate);
            if (!boolValue)
            {
                return DateTime.MinValue;
            }
            return outDate;
        }

        /// <summary>
        /// 转换时间格式为字符串
        /// </summary>
        /// <param name="_date"></param>
        /// <param name="iType">0年月日，1标准格式，其他时分秒</param>
        /// <returns></returns>
        public static string DateTimeToStr(DateTime _date, int iType = (int)ETimeConstants.TimeTypeMS)
        {
            // Any code other than the date-only or standard ones, including the default, gives the
            // millisecond format.
            if (iType == (int)ETimeConstants.TimeTypeYMD)
            {
                return _date.ToString("yyyy-MM-dd");
            }
            else if (iType == (int)ETimeConstants.TimeTypeStandard)
            {
                return _date.ToString("yyyy-MM-dd HH:mm:ss");
            }
            else
            {
                return _date.ToString("yyyy-MM-dd HH:mm:ss.fff");
            }
          
        }

        /// <summary>
        /// 求两时间差
        /// </summary>
        /// <param name="_curTime"></param>
        /// <param name="_baseTime"></param>
        /// <returns></returns>
        public static TimeSpan GetTimeSpan(string _curTime, string _baseTime)
        {
            // Either string that fails to parse becomes DateTime.MinValue, so the span is then
            // measured from or to that minimum.
            DateTime dt1 = StrToDateTime(_curTime);
            //获取时间差
            DateTime dt2 = StrToDateTime(_baseTime);
            TimeSpan ts = dt1 - dt2;

            return ts;
        }

        /// <summary>
        /// 将时间转换成秒后的值, 北京时间 1970-01-01 08:00:00 开始
        /// </summary>
        /// <param name="strTime"></param>
        /// <returns></returns>
        public static Int64 GetSeconds(string strTime)
        {
            DateTime dtNow;
            // Unparseable text falls back to the current time rather than failing.
            if (!DateTime.TryParse(strTime, out dtNow))
            {
                dtNow = System.DateTime.Now;
            }
            // Formatting Now with this pattern yields the epoch text, since its digits and dashes
            // are not date specifiers (only the time separator follows the culture); parsed back
            // it is the epoch at local midnight, so the result counts seconds from that local
            // moment, truncated toward zero.
            TimeSpan toNow = dtNow.Subtract(DateTime.Parse(System.DateTime.Now.ToString("1970-01-01 00:00:00")));
            return (Int64)toNow.TotalSeconds;
        }

        /// <summary>
        /// 将时间格式转化成距 北京时间 1970-01-01 08:00:00 ，过去多少毫秒值
        /// </summary>
        /// <param name="strTime"></param>
        /// <returns></returns>
        public static Int64 GetMilliSeconds(string strTime)
        {
            DateTime dtNow;
            if (!DateTime.TryParse(strTime, out dtNow))
            {
                dtNow = System.DateTime.Now;
            }
            // Same local-midnight epoch as GetSeconds; ltime2DateTime turns this value back into a
            // DateTime.
            TimeSpan toNow = dtNow.Subtract(DateTime.Parse(System.DateTime.Now.ToString("1970-01-01 00:00:00")));

            return (Int64)(toNow.TotalMilliseconds);
        }
        /// <summary>
        ///距 北京时间 1970-01-01 08:00:00 ，过去多少毫秒值，转换为 C# 时间
        /// </summary>
        /// <param name="MilliSecond"></param>
        /// <returns></returns>
        public static DateTime ltime2DateTime(Int64 MilliSecond)
        {
            // Negative counts map to the current time instead of a time before the epoch.
            if (MilliSecond < 0)
            {
                return DateTime.Now;
            }
            else
            {
                return DateTime.Parse(System.DateTime.Now.ToString("1970-01-01 00:00:00")) + TimeSpan.FromMilliseconds(MilliSecond);
            }
        }

        /// <summary>
        /// 读字符串
        /// </summary>
        /// <param name="fs"></param>
        /// <param name="__str"></param>
        public static void ReadString(ref System.IO.FileStream fs, out string __str)
        {
            __str = "";
            // Reads the layout WriteString produces: a four-byte length in bytes, then that many
            // bytes of UTF-16 text.
            if (fs == null || !fs.CanRead)
            {
                return;
            }
            int Len = 0;
            byte[] arrybyte = new byte[10];
            fs.Read(arrybyte, 0, 4);
            // For a stored "AB" the prefix is 4, so 4 bytes are read and decoded to two
            // characters.
            Len = BitConverter.ToInt32(arrybyte, 0);
            byte[] sRead = new byte[Len + 2];
            fs.Read(sRead, 0, Len);
            __str = Encoding.Unicode.GetString(sRead, 0, Len);
            arrybyte = null;
            sRead = null;
        }

        /// <summary>
        /// 写字符串
        /// </summary>
        /// <param name="fs"></param>
        /// <param name="__str"></param>
        public static void WriteString(ref System.IO.FileStream fs, string __str)
        {
            if (fs == null || !fs.CanWrite)
            {
                return;
            }
            if (string.IsNullOrEmpty(__str))
            {
                // Empty text is written as two NUL characters, so the length prefix is 4.
                __str = "\0\0";
            }
            // Len counts characters; the prefix and the write count the Len * 2 bytes of UTF-16
            // text, as ReadString reads them.
            int Len = __str.Length;
            // Buffer size in bytes, never below 4 so the length prefix always fits: "A" gives Len
            // 1 and a 4-byte buffer, from which the 4 prefix bytes and then 2 text bytes are
            // written.
            int nLen = (Len + 1) * 2;
            nLen = nLen < 4 ? 4 : nLen;
            byte[] bWrite = new byte[nLen];
            MyBitConvert.Int32InBytes(Len * 2, bWrite, 0);
            fs.Write(bWrite, 0, 4);
            Encoding.Unicode.GetBytes(__str, 0, Len, bWrite, 0);
            fs.Write(bWrite, 0, Len * 2);
        }
        /// <summary>
        /// 根据修正后的计算时用的混凝土标号，转换为数据索引号
        /// ConcreteGrade: 15 -->index:0 
        /// ConcreteGrade: 60 -->index:9
        /// </summary>
        /// <param name="ConcreteGrade"></param>
        /// <returns></returns>
        public static int ConcreteGradeToIndex(int ConcreteGrade)
        {
            // Integer division maps each 5-step grade to its index: 15 gives 0, 60 gives 9, and 17
            // rounds down to 0 like 15.
            return (ConcreteGrade - 15) / 5;
        }
        /// <summary>
        /// 根据数据索引号 转换为 计算时用的混凝土标号
        /// ConcreteGrade: index-->ConcreteGrade
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public static int IndexToConcreteGrade(int nIndex)
        {
            // Inverse of ConcreteGradeToIndex for grades on the 5-step scale: index 2 gives 25.
            return nIndex * 5 + 15;
        }

        //转换颜色格式
        public static System.Drawing.Color ConvertClr(System.Windows.Media.Color _clr)
        {
            byte r = _clr.R;
            byte b = _clr.B;
            byte g = _clr.G;
            // Channels are copied one to one, alpha included, between the WPF and GDI+ colour
            // types.
            System.Drawing.Color clrCvt = System.Drawing.Color.FromArgb(_clr.A, r, g, b);
            return clrCvt;
        }
        /// <summary>
        /// 获取有效小数位数
        /// </summary>
        /// <param name="dvalue"></param>
        /// <returns></returns>
        public static int GetDecimalNum(double dvalue)
        {
            // Counts decimal places up to the first non-zero fractional digit, scaling by 10 until
            // the scaled fraction reaches 1: 3.25 has fraction 0.25, which reaches 2.5 at scale
            // 10, giving 1; 0.05 stops at scale 100, giving 2.
            double dfvalue = dvalue - (int)dvalue;
            // Whole numbers, and negative values whose fraction is negative, return 0 here.
            if (dfvalue < float.Epsilon)
            {
                return 0;
            }
            int idec = 0;
            int iscale = 1;//缩小倍率
            int idecimal = 0;//小数位
            do
            {
                idec = (int)(iscale * dfvalue);
                if (idec < 1)
                {
                    iscale *= 10;
                    idecimal++;
                }
            } while (idec < 1);

            return idecimal;
        }
        /// <summary>
        /// 获取有效小数位数
        /// </summary>
        /// <param name="fvalue"></param>
        /// <returns></returns>
        public static int GetDecimalNum(float fvalue)
        {
            float dfvalue = fvalue - (int)fvalue;
            // Same scan as the double version, with a fixed threshold of 0.0000001 for treating
            // the fraction as zero.
            if (dfvalue < 0.0000001)
            {
                return 0;
            }
            int idec = 0;
            int iscale = 1;//缩小倍率
            int idecimal = 0;//小数位
            do
            {
                idec = (int)(iscale * dfvalue);
                if (idec < 1)
                {
                    iscale *= 10;
                    idecimal++;
                }
            } while (idec < 1);

            return idecimal;
        }
        /// <summary>
        /// 转换为保留相应位数的字符串
        /// </summary>
        /// <param name="dValue"></param>
        /// <param name="idecimal"></param>
        /// <returns></returns>
        public static string ToString(double dValue, int idecimal)
        {
            // Zero places rounds to a whole number.
            if (idecimal == 0)
            {
                return dValue.ToString("0");
            }
            // Beyond 15 places the default ToString is used instead of a pattern.
            if (idecimal > 15)
            {
                return dValue.ToString();
            }

            // The pattern is "0." plus idecimal zeros: idecimal 2 builds "0.00", so 3.14159
            // becomes "3.14".
            string strformat = "0.";
            for (int i = 0; i < idecimal; i++)
            {
                strformat += "0";
            }

            return dValue.ToString(strformat);
        }
        /// <summary>
        /// 转换为保留相应位数的字符串
        /// </summary>
        /// <param name="fValue"></param>
        /// <param name="idecimal"></param>
        /// <returns></returns>
        public static string ToString(float fValue, int idecimal)
        {
            if (idecimal == 0)
            {
                return fValue.ToString("0");
            }
            // The float version caps the pattern at 6 places and otherwise matches the double
            // version.
            if (idecimal > 6)
            {
                return fValue.ToString();
            }

            string strformat = "0.";
            for (int i=0;i<idecimal;i++)
            {
                strformat += "0";
            }

            return fValue.ToString(strformat);
        }


        /// <summary>
        /// string a = DecToRoman(1999);
        /// 十进制数 转换为 罗马数字
        /// </summary>
        /// <param name="iDecimal"></param>
        /// <returns></returns>
        public static string DecToRoman(int iDecimal)
        {
            // Parallel tables ordered by value, including the subtractive pairs.
            string[] RomanNum = {"I","IV", "V", "IX",
                                 "X", "XL", "L", "XC",
                                 "C", "CD", "D", "CM",
                                 "M"};
            int[] arabNum = {1, 4, 5, 9, 10, 40, 50,
                             90,100, 400, 500,900,1000};
            string Res = "";
            // Greedy from the largest value: 1999 takes M, CM, XC and IX to give MCMXCIX; zero or
            // negative input returns an empty string.
            for (int i = 12; i >= 0; i--)
            {
                while (iDecimal >= arabNum[i])
                {
                    iDecimal = iDecimal - arabNum[i];
                    Res += RomanNum[i];
                }
            }
            return Res;
        }
        /// <summary>
        /// 罗马 数字转换为 十进制数
        /// int b = RomanToDec("ⅫⅤⅪⅤ");
        /// int d = RomanToDec("Ⅰ");
        /// </summary>
        /// <param name="iRoman"></param>
        /// <returns></returns>
        public static int RomanToDec(string iRoman)
        {
            // Here each subtractive pair sits just after its single letter, so walking from the
            // end removes CM before M, XC before C and so on; with that order "XIV" loses X for 10
            // and then IV for 4, giving 14.
            string[] RomanNum = {"I","V", "IV", "X", "IX", "L", 
                                  "XL", "C", "XC", "D",
                                  "CD", "M", "CM"};
            int[] ArabNum = { 1, 5, 4, 10, 9, 50, 40, 100,
                                   90, 500, 400, 1000, 900};
            int decimalRes = 0;
            // The loop ends early once every character has been consumed; characters that match no
            // numeral stay in the string and add nothing.
            for (int i = 12; i >= 0 && iRoman.Length > 0; i--)
            {
                ConvertDigit(ref iRoman, ref decimalRes, RomanNum[i], ArabNum[i]);
            }

            return decimalRes;
        }
        /// <summary>
        /// convert roman digit to decimal and extract it from 'AText'
        /// </summary>
        /// <param name="AText"></param>
        /// <param name="IntRes"></param>
        /// <param name="Rom"></param>
        /// <param name="Arab"></param>
        public static void ConvertDigit(ref string AText, ref int IntRes, string Rom, int Arab)
        {
            // Upper-casing here lets lower-case numerals match.
            AText = AText.ToUpper();
            int ind;
            do
            {
                // Occurrences are removed wherever they stand in the string, not only at its
                // start, and each one adds Arab.
                ind = AText.IndexOf(Rom);
                if (ind == -1) break;
                IntRes = IntRes + Arab;                 // add decimal digit
                AText = AText.Remove(ind, Rom.Length);  // delete roman digit from 'AText' string
            } while (ind != -1 && AText.Length > 0);

        }

        public static void swap<T>(ref T val1,ref T val2)
        {
            T val = val1;
            val1 = val2;
            val2 = val;
        }

        /// <summary>
        /// 测试字符串长度
        /// </summary>
        /// <param name="strValue"></param>
        /// <param name="fontsize"></param>
        /// <param name="fontFamily"></param>
        /// <param name="dw"></param>
        /// <param name="dh"></param>
        /// <returns></returns>
        public static int MeasureLineCount(string strValue,int fontsize,string fontFamily,double dw,double dh)
        {
            // Only the width of the single laid-out line is used; it is compared against dw below.
            FormattedText formattedText = new FormattedText(
                strValue,
                System.Globalization.CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight,
                new Typeface(fontFamily.ToString()),
                fontsize,
                Brushes.Black
                );

            // Rounds width / dw to the nearest whole number, with at least one line: width 250
            // over dw 100 gives 3, width 120 gives 1.
            int iLineCount = (int)(formattedText.WidthIncludingTrailingWhitespace / dw+0.5);
            iLineCount = iLineCount < 1 ? 1 : iLineCount;
            return iLineCount;
        }

        /// <summary>
        /// 设置字符格式和颜色
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fontSize"></param>
        /// <param name="fontFamily"></param>
        /// <param name="brush"></param>
        /// <returns></returns>
        public static FormattedText GetFormattedText(string text,double fontSize,string fontFamily,SolidColorBrush brush,FlowDirection flowd = FlowDirection.LeftToRight)
        {
            SolidColorBrush fontbrush = brush;

            // Unlike the two measuring helpers, this uses the current culture and the caller's
            // flow direction.
            return new FormattedText(
                text,
                CultureInfo.CurrentCulture,
                flowd,
                new Typeface(fontFamily.ToString()),
                fontSize,
                fontbrush);
        }

        public static void UpdateTargetData(DependencyObject target, DependencyProperty dp,bool bSaveAndValidate = true)
        {
            // A binding must exist on dp; true pushes the target value to the source, running its
            // validation, and false reloads the target from the source.
            BindingExpression be = BindingOperations.GetBindingExpression(target, dp);
            if (bSaveAndValidate)
            {
                be.UpdateSource();
            }
            else
            {
                be.UpdateTarget();
            }
        }

        /// <summary>
        /// 计算文本字符长度
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static double MeasureTextWidth(string text,double fontSize,string fontFamily)
        {
            FormattedText formattedText = new FormattedText(
                text,
                System.Globalization.CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight,
                new Typeface(fontFamily.ToString()),
                fontSize,
                Brushes.Black
                );

            return formattedText.WidthIncludingTrailingWhitespace;

        }



        /// <summary>
        /// 根据给定的矩形空间和文字内容计算合适的字号，
        /// 并返回该字号
        /// </summary>
        /// <param name="g"></param>
        /// <param name="fontname"></param>
        /// <param name="content"></param>
        /// <param name="rectangle"></param>
        /// <param name="fMaxFontSize"></param>
        /// <returns></returns>
        public static float GetSuitableFontSize(System.Drawing.Graphics g, string fontname, string content ,System.Drawing.Rectangle rectangle, float fMaxFontSize = 16)
        {
            // Starts at ORIGINAL_FONT_SIZE and only shrinks, by FONT_SIZE_STEP per pass, until the
            // measured text fits both width and height or the size reaches one step.
            float SuitableFontSize = ORIGINAL_FONT_SIZE;
            System.Drawing.Font font = new System.Drawing.Font(fontname, ORIGINAL_FONT_SIZE);
            //计算字的高度和宽度
            float hspacetext = g.MeasureString(content, font).Width;
            float vspacetext = g.MeasureString(content, font).Height;

            //当字的高度或宽度大于空间序列的宽高时，字号不小于一个步长
            while ((hspacetext > rectangle.Width || vspacetext > rectangle.Height) && SuitableFontSize > FONT_SIZE_STEP)
            {
                //进一步缩小字号
                font.Dispose();
                SuitableFontSize -= FONT_SIZE_STEP;
                // Each pass disposes the previous font before creating the smaller one, so one
                // font is held at a time.
                font = new System.Drawing.Font(fontname, SuitableFontSize);
                hspacetext = g.MeasureString(content, font).Width;
                vspacetext = g.MeasureString(content, font).Height;
            }
            font.Dispose();
            //不能大于指定的字体
            if (SuitableFontSize > fMaxFontSize)
            {
                // The cap applies after fitting: text that fits at 16 with fMaxFontSize 12 returns
                // 12, while a cap above 16 has no effect.
                SuitableFontSize = fMaxFontSize;
            }

            return SuitableFontSize;
        }

        /// <summary>
        /// 比较字符串，返回值用于正排序
        /// 通过数字字母混合排序
        /// </summary>
        /// <param name="str1"></param>
        /// <param name="str2"></param>
        /// <returns></returns>
        public static Boolean CompareString(string str1, string str2)
        {
            // Returns true when str1 should sort after str2: letters compare by character code, a
            // digit sorts before a letter, and digit runs compare by numeric value, so "a10" comes
            // after "a9". Equal strings return false.
            int len1 = str1.Length;
            int len2 = str2.Length;
            int i = 0, j = 0;
            while (true)
            {
                // Running out of str1 first, or at the same time, returns false; running out of
                // str2 first returns true, so "ab" comes after "a".
                if (i >= len1)
                    return false;
                if (j >= len2)
                    return true;
                if (char.IsLetter(str1[i]) && char.IsLetter(str2[j]))
                {
                    if (str1[i] > str2[j])
                        return true;
                    else if (str1[i] < str2[j])
                        return false;
                }
                else if (char.IsDigit(str1[i]) && char.IsLetter(str2[j]))
                    return false;
                else if (char.IsLetter(str1[i]) && char.IsDigit(str2[j]))
                    return true;
                else if (char.IsDigit(str1[i]) && char.IsDigit(str2[j]))
                {
                    // Digit runs are read to their ends and parsed as BigInteger, so runs of any
                    // length compare by value and leading zeros do not count.
                    var lenStra = i;
                    var lenStrb = j;
                    int endA = i;
                    int endB = j;
                    while (endA < str1.Length && char.IsDigit(str1[endA])) ++endA;
                    while (endB < str2.Length && char.IsDigit(str2[endB])) ++endB;
                    var numstr1 = System.Numerics.BigInteger.Parse(str1.Substring(lenStra, endA - lenStra));
                    var numstr2 = System.Numerics.BigInteger.Parse(str2.Substring(lenStrb, endB - lenStrb));
                    if (numstr1 > numstr2)
                        return true;
                    else if (numstr1 < numstr2)
                        return false;
                    // Equal numbers continue past both runs, which may differ in length, as with
                    // "007" and "7".
                    i = endA;
                    j = endB;
                    continue;
                }
                // Pairs of equal letters, and pairs involving other characters such as spaces or
                // punctuation, advance both positions without deciding.
                i++;
                j++;
            }
        }
        /// <summary>
        /// 是否是设计器模式
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public static bool IsInDesignMode(Control control)
        {
            return DesignerProperties.GetIsInDesignMode(control);
        }

        /// <summary>
        /// 文件转化为流
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static Stream FileToStream(string fileName)
        {
            // FileShare.ReadWrite lets the file be read while another process has it open for
            // writing; the returned MemoryStream holds a copy of the contents, so the file is
            // closed before returning.
            FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            byte[] bytes = new byte[fileStream.Length];
            fileStream.Read(bytes, 0, bytes.Length);
            fileStream.Close();
            fileStream.Dispose();

            return new MemoryStream(bytes);
        }
        /// <summary>
        /// 是数字
        /// isContainZero - 非负（0 及以上），isFloat - 包含小数点
        /// </summary>
        /// <param name="strInputTxt"></param>
        /// <param name="isContainZero">非负</param>
        /// <param name="isFloat">包含小数</param>
        /// <returns></returns>
        public static bool IsNumber(string strInputTxt,bool isContainZero ,bool isFloat)
        {
            // The last option set wins: when isFloat is false, only unsigned
            // integers match, whatever isContainZero says. A blank string returns false.
            string strNumber = @"^-?\d*\.?\d+$";
            // With isFloat true and isContainZero false, "-1.5" and ".5" match; isContainZero
            // drops the optional sign.
            if(isContainZero)
            {
                strNumber = @"^\d*\.?\d+$";
            }
            if(!isFloat)
            {
                // This pattern allows digits only, so "007" passes and "-1" or "1.5" do not.
                strNumber = @"^[0-9]\d*$";
            }
            if (strInputTxt.Trim() != "")
            {
                if (!Regex.IsMatch(strInputTxt.Trim(), strNumber))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false; 
        }

        /// <summary>
        /// 毫米转 pt
        /// 0.1mm = 2.8346 pt
        /// </summary>
        /// <param name="dMillimeters"></param>
        /// <returns></returns>
        public static double MillimetersToPt(double dMillimeters)
        {
            // 1 mm equals 2.8346 pt here, so 10 mm gives 28.346 pt.
            return dMillimeters / 10.0 * 28.346;
        }
        /// <summary>
        /// 转换为 Windows.Media.Color;
        /// strcolor = "#FF112233"
        /// </summary>
        /// <param name="strcolor"></param>
        /// <returns></returns>
        public static  System.Windows.Media.Color StringToColor(string strcolor)
        {
            // Null or empty text gives black.
            if (string.IsNullOrEmpty(strcolor))
            {
                return System.Windows.Media.Colors.Black;
            }
            // The leading # is optional; the rest is read as one 32-bit hex number in AARRGGBB
            // order.
            if (strcolor.StartsWith("#"))
            {
                strcolor = strcolor.Substring(1, strcolor.Length - 1);
            }

            // "#FF112233" gives alpha FF, red 11, green 22, blue 33; six digits such as "112233"
            // leave the top byte zero, which gives a transparent colour, and non-hex text throws.
            System.Drawing.Color sysColor = System.Drawing.Color.FromArgb(Convert.ToInt32(strcolor, 16));
            return System.Windows.Media.Color.FromArgb(sysColor.A, sysColor.R, sysColor.G, sysColor.B);
        }

    }  
}
