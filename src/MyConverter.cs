/*
 * Supplies WPF binding converters and two small helper types. The float converters format a bound
 * float to one, two or three decimals chosen by the converter parameter, and the multi-value form
 * appends a second bound value as unit text. TitleLocationConverter maps the title position enum
 * to a 0–2 index and back. A value-equality comparer for int keys and a property metadata class
 * carrying extra options are also defined here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
namespace TELLEVIK
{
    /// <summary>
    /// ddd.ToString("F1");//数据绑定值格式转换
    /// </summary>
    /// 
    public class FloatToStringConverter : IValueConverter
    {
        /// <summary>
        /// The bound value must be a boxed float for the cast to work; with 3.14159f and parameter
        /// "2" the result is "3.14", and any parameter other than "1", "2" or "3" gives an empty
        /// string.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string strResult = "";
            if (value == null)
            {
                return strResult;
            }
            switch (parameter.ToString())
            {
                case "1":
                    {
                        strResult = ((float)value).ToString("F1");
                    }
                    break;
                case "2":
                    {
                        strResult = ((float)value).ToString("F2");
                    }
                    break;
                case "3":
                    {
                        strResult = ((float)value).ToString("F3");
                    }
                    break;
                default:
                    break;
            }

            return strResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Empty text converts back to 0; other text goes through float.Parse with the current
            // culture, so non-numeric input throws.
            float fvalue = 0;
            string strValue = value.ToString();
            if (string.IsNullOrEmpty(strValue))
            {
                return fvalue;
            }
            fvalue = float.Parse(strValue);

            return fvalue;
        }
    }

    /// <summary>
    /// ddd.ToString("F1");
    /// 图像与数量单位组合转换格式
    /// </summary>
    public class FloatWithUnitToStringConverter : IMultiValueConverter
    {
   
        /// <summary>
        /// values[0] is the float and values[1], when present, is appended as the unit; for 2.5f,
        /// "mm" and parameter "1" the result is "2.5mm".
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string strResult = "";
            if (values.Count() < 1)
            {
                return strResult;
            }

            if (values[0] == null)
            {
                return strResult;
            }

            // An unknown parameter leaves strResult empty, so only the unit text comes back.
            switch (parameter.ToString())
            {
                case "1":
                    {
                        strResult = ((float)values[0]).ToString("F1");
                    }
                    break;
                case "2":
                    {
                        strResult = ((float)values[0]).ToString("F2");
                    }
                    break;
                case "3":
                    {
                        strResult = ((float)values[0]).ToString("F3");
                    }
                    break;
                default:
                    break;
            }

            if (values.Count() > 1)
            {
                return strResult + values[1].ToString();
            }

            return strResult;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way binding is supported; converting back always throws.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Dictionary<string, string> MyDict = new Dictionary<string, string>(new MyDictionaryComparerInt());
    /// key类型参数比较器，实现关联键值，用于排序dictionary的key
    /// </summary>
    public class MyDictionaryComparerInt : IEqualityComparer<int>
    {
        /// <summary>
        /// Equality and hash match int's own behaviour, so a dictionary using this comparer acts as
        /// with the default one; it defines no ordering of keys.
        /// </summary>
        public bool Equals(int x, int y)
        {
            return x == y;
        }

        public int GetHashCode(int obj)
        {
            return obj.GetHashCode();
        }
    }

    /// <summary>
    ///标题位置转换器
    /// </summary>
    public class TitleLocationConverter : IValueConverter
    {
        /// <summary>
        /// Both methods are explicit interface members, so they are reachable only through
        /// IValueConverter, as the binding engine calls them.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Left gives 0, Center 1, Right 2; any other enum value keeps the starting 0.
            ETitleLocation tagValue = (ETitleLocation)value;
            int returnValue = 0;
            if (tagValue == ETitleLocation.Left)
            {
                returnValue = 0;
            }
            if (tagValue == ETitleLocation.Center)
            {
                returnValue = 1;
            }
            if (tagValue == ETitleLocation.Right)
            {
                returnValue = 2;
            }
            return returnValue;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The reverse mapping: 0, 1 and 2 become Left, Center and Right, and any other number
            // falls back to Left.
            int tagValue = (int)value;
            ETitleLocation returnValue = ETitleLocation.Left;
            if (tagValue == 0)
            {
                returnValue = ETitleLocation.Left;
            }
            if (tagValue == 1)
            {
                returnValue = ETitleLocation.Center;
            }
            if (tagValue == 2)
            {
                returnValue = ETitleLocation.Right;
            }

            return returnValue;
        }
    }

    /// <summary>
    /// Property metadata that carries a SampleMetadataOptions value next to the default value; the
    /// options are fixed at construction and exposed read-only.
    /// </summary>
    public class SampleMetadata : FrameworkPropertyMetadata
    {
        private SampleMetadataOptions _options;
        public SampleMetadata(object defaultValue, SampleMetadataOptions options)
            : base(defaultValue)
        {
            _options = options;
        }
        public SampleMetadataOptions Options
        {
            get { return _options; }
        }
    }
}
