/*
 * Holds the printer settings, display settings and UI language, and stores them as XML in
 * SettingConfig.xml under the root element Config. readConfig is the entry point. On a first run
 * it writes a record with fresh CPrintSet and CDisplaySet objects, then readConfigFile
 * deserializes the file into App.CSystemSetData. Unlike the project record, this class raises no
 * change notifications. Its writeConfigFile is an instance method that saves the object passed in,
 * which need not be the instance it is called on.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Windows;
using TELLEVIK.Models.Setting;


namespace TELLEVIK.Controller
{
    /// <summary>
    /// 属性::程序设置记录文档
    /// </summary>
    [XmlRoot(ElementName = "Config")]
    public class CSystemSetController
    {
        #region 对象、变量

        /// <summary>
        /// 记录配置文件路径
        /// </summary>
        private const string sXmlOptionConfigFilePath = "./SettingConfig.xml";

        /// <summary>
        /// 记录打印机配置
        /// </summary>
        private CPrintSet m_PrintSetData { get; set; } = new CPrintSet();
        
        /// <summary>
        /// 记录显示相关配置
        /// </summary>
        private CDisplaySet m_DisplaySetData { get; set; } = new CDisplaySet();

        /// <summary>
        /// 语言设置
        /// </summary>
        private string _sLanguage = "zh-CN";


        #endregion




        #region 属性


        /// <summary>
        /// 打印机配置
        /// </summary>
        [XmlElement("PrintSetData")]
        public CPrintSet PrintSetData
        {
            get { return this.m_PrintSetData; }
            set { this.m_PrintSetData = value; }
        }

        /// <summary>
        /// 显示相关配置
        /// </summary>
        [XmlElement("DisplaySetData")]
        public CDisplaySet DisplaySetData
        {
            get { return this.m_DisplaySetData; }
            set { this.m_DisplaySetData = value; }
        }
        /// <summary>
        /// 用于语言设置 默认简体中文
        /// </summary>
        public string SLanguage
        {
            // With no XmlElement attribute this is stored under the element name SLanguage.
            // Because XmlSerializer builds the object through the default constructor, a file
            // without that element leaves the initial value "zh-CN" in place after loading.
            get
            {
                return _sLanguage;
            }

            set
            {
                _sLanguage = value;
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 读取设置信息.xml文件数据，保存为对象
        /// </summary>
        public void readConfigFile()
        {
            // 读取，如果存在
            try
            {
                // A missing file leaves App.CSystemSetData as it was. The fallback object below is
                // made only when reading or parsing throws and nothing is loaded yet.
                if (File.Exists(sXmlOptionConfigFilePath))
                {
                    using (StreamReader reader = new StreamReader(sXmlOptionConfigFilePath))
                    {
                        App.CSystemSetData = XmlSerializeHelper.DESerializer<CSystemSetController>(reader.ReadToEnd());
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("读取设置信息时异常", e);
                if (App.CSystemSetData == null)
                    App.CSystemSetData = new CSystemSetController();
            }

        }
        /// <summary>
        /// 读取配置,写入环境变量Ram
        /// </summary>
        public void readConfig()
        {
            if (!File.Exists(sXmlOptionConfigFilePath))
            {
                CPrintSet tmpPrintSetData = new CPrintSet();
                CDisplaySet tmpDisplaySetData=new CDisplaySet();

                CSystemSetController cSystemSetController = new CSystemSetController();
                // These assignments reach the private members directly, which is allowed inside
                // the class. The new object already starts with its own default settings objects,
                // so either way the file ends up holding default settings.
                cSystemSetController.m_PrintSetData = tmpPrintSetData;
                cSystemSetController.m_DisplaySetData = tmpDisplaySetData;
                writeConfigFile(cSystemSetController);
            }

            readConfigFile();
        }


        /// <summary>
        /// 往配置文件中写入内容
        /// </summary>
        /// <param name="cSystemSetData">需要写入的类</param>
        /// <returns>返回写入是否成功, true: 成功, false: 失败</returns>
        public bool writeConfigFile(CSystemSetController cSystemSetData)
        {
            bool isSuccess = false;
            try
            {
                String sXmlConfigString = XmlSerializeHelper.XmlSerialize<CSystemSetController>(cSystemSetData) ;
                // Passing false overwrites any existing file. True is returned only after the text
                // is written and the writer closed; failures are logged and return false.
                StreamWriter optionConfig = new StreamWriter(Environment.CurrentDirectory + sXmlOptionConfigFilePath, false);
                optionConfig.Write(sXmlConfigString);
                optionConfig.Close();
                isSuccess = true;
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("WriteOptionConfig时异常", e);
                isSuccess = false;
            }
            return isSuccess;

        }
        #endregion
    }
}
