/*
 * Turns objects into XML text and back with XmlSerializer. XmlSerialize and Serialize both use the
 * object's runtime type; Serialize produces indented UTF-8 text and wraps failures in an
 * ApplicationException, while DESerializer reads into a requested class type and returns null on
 * any failure.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Windows;
namespace TELLEVIK
{
   public class XmlSerializeHelper
    {
        /// <summary>  
        /// 通用的 指定对象xml序列化
        /// </summary>  
        /// <typeparam name="T"></typeparam>  
        /// <param name="obj"></param>  
        /// <returns></returns>  
        public static string XmlSerialize<T>(T obj)
        {
            using (StringWriter sw = new StringWriter())
            {
                // obj.GetType() takes the runtime type, so a subclass passed as its base type is
                // written with its own members; a null obj throws here.
                XmlSerializer xz = new XmlSerializer(obj.GetType());
                xz.Serialize(sw, obj);
                // StringWriter.ToString still returns the buffered text after Close, and the XML
                // declaration names UTF-16, the encoding StringWriter reports.
                sw.Close();
                return sw.ToString();
            }
        }

        /// <summary>
        /// 通用的 泛型对象反序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="strXML"></param>
        /// <returns></returns>
        public static T DESerializer<T>(string strXML) where T : class
        {
            try
            {
                using (StringReader sr = new StringReader(strXML))
                {
                    XmlSerializer xmldes = new XmlSerializer(typeof(T));
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // DTDs are refused and no resolver is set, so the reader loads no external
                    // documents; a DOCTYPE in strXML makes the read fail and null is returned.
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;
                    using (XmlReader xr = XmlReader.Create(sr, settings))
                    {
                        return xmldes.Deserialize(xr) as T;
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// 序列化一个指定对象
        /// </summary>
        /// <param name="ObjectToSerialize"></param>
        /// <returns></returns>
        public static string Serialize(object ObjectToSerialize)
        {
            string XmlizedString = null;
            try
            {
                XmlSerializer xs = new XmlSerializer(ObjectToSerialize.GetType());

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // UTF8Encoding(false) writes no byte order mark, so the decoded string does
                    // not start with one; the strict decoder below throws on invalid bytes.
                    XmlTextWriter xw = new XmlTextWriter(memoryStream, new UTF8Encoding(false));
                    xw.Formatting = Formatting.Indented; //写xml的格式问题
                    xs.Serialize(xw, ObjectToSerialize);
                    xw.Flush();
                    xw.Close();
                    //写xml编码
                    XmlizedString = new UTF8Encoding(false, true).GetString(memoryStream.ToArray()); //写xml的编码问题
                }
            }
            catch (Exception e)
            {
                throw new ApplicationException("Couldn't Serialize Object:" + ObjectToSerialize.GetType().Name, e);
            }
            return XmlizedString;
        }
    }
}
