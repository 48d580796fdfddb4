/*
 * Keeps the site, unit and person name lists offered for selection, a lock flag and three
 * selection indexes, and stores them as XML in ProjectRecord.xml under the root element
 * ProjectRecord. readProjectRecord is the entry point. When the file is absent it first writes an
 * empty record, then readProjectInfo deserializes the file into App.CProjectData rather than into
 * the instance it was called on. addNewProjectInfo appends new names to a given record and writes
 * the whole record back through writeConfigFile. The list and lock properties raise
 * PropertyChanged so that bound views refresh, but the index properties do not.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Windows;

namespace TELLEVIK.Controller
{
    /// <summary>
    /// 属性::程序设置记录文档
    /// </summary>
    [XmlRoot(ElementName = "ProjectRecord")]
    public class CProjectController : INotifyPropertyChanged
    {
        #region 对象、变量

        /// <summary>
        /// 记录配置文件路径
        /// </summary>
        private const string sXmlOptionFilePath = "./ProjectRecord.xml";

        /// <summary>
        /// 记录场地列表
        /// </summary>
        private ObservableCollection<string> m_strSite { get; set; } = new ObservableCollection<string>();
        /// <summary>
        /// 记录单位列表
        /// </summary>
        private ObservableCollection<string> m_strUnit { get; set; } = new ObservableCollection<string>();
        /// <summary>
        /// 记录人员列表
        /// </summary>
        private ObservableCollection<string> m_strPerson { get; set; } = new ObservableCollection<string>();

        /// <summary>
        /// 记录列表是否为锁定状态
        /// </summary>
        private bool m_isLock { get; set; }

        /// <summary>
        /// 记录场地列表的选中下标
        /// </summary>
        private int m_SiteIndex { get; set; }
        /// <summary>
        /// 记录人员列表的选中下标
        /// </summary>
        private int m_PersonIndex { get; set; }
        /// <summary>
        /// 记录单位列表的选中下标
        /// </summary>
        private int m_UnitIndex { get; set; }

        #endregion


        #region 属性



        /// <summary>
        /// 记录场地列表
        /// </summary>
        [XmlElement("SiteList")]
        public ObservableCollection<string> LstSite
        {
            get
            {
                return this.m_strSite;
            }
            set
            {
                // ObservableCollection has no equality operator overload, so this compares
                // references. Assigning the same instance raises nothing, and changes to the items
                // are reported by the collection's own CollectionChanged, not here.
                if (value != this.m_strSite)
                {
                    this.m_strSite = value;
                    OnPropertyChanged("LstSite");
                }
            }
        }
        /// <summary>
        /// 记录单位列表
        /// </summary>
        [XmlElement("UnitList")]
        public ObservableCollection<string> LstUnit
        {
            get
            {
                return this.m_strUnit;
            }
            set
            {
                if (value != this.m_strUnit)
                {
                    this.m_strUnit = value;
                    OnPropertyChanged("LstUnit");
                }
            }
        }
        /// <summary>
        /// 记录人员列表
        /// </summary>
        [XmlElement("PersonList")]
        public ObservableCollection<string> LstPerson
        {
            get
            {
                return this.m_strPerson;
            }
            set
            {
                if (value != this.m_strPerson)
                {
                    this.m_strPerson = value;
                    OnPropertyChanged("LstPerson");
                }
            }
        }

        /// <summary>
        /// 记录下拉列表是否为锁定状态
        /// </summary>
        public bool IsLock
        {
            // With no XmlElement attribute, XmlSerializer writes this public read/write property
            // under its own name, IsLock. The three index properties are stored the same way.
            get
            {
                return this.m_isLock;
            }
            set
            {
                if (value != this.m_isLock)
                {
                    this.m_isLock = value;
                    OnPropertyChanged("IsLock");
                }
            }
        }

        /// <summary>
        /// 记录场地列表的选中下标
        /// </summary>
        public int SiteIndex
        {
            get { return this.m_SiteIndex; }
            set
            {
                // Unlike the list and lock properties, the index setters raise no PropertyChanged,
                // so a view bound to them is not told of changes made in code.
                if(value!= this.m_SiteIndex)
                {
                    this.m_SiteIndex = value;
                }
            }
        }
        /// <summary>
        /// 记录单位列表的选中下标
        /// </summary>
        public int UnitIndex
        {
            get { return this.m_UnitIndex; }
            set
            {
                if (value != this.m_UnitIndex)
                {
                    this.m_UnitIndex = value;
                }
            }
        }
        /// <summary>
        /// 记录人员列表的选中下标
        /// </summary>
        public int PersonIndex
        {
            get { return this.m_PersonIndex; }
            set
            {
                if (value != this.m_PersonIndex)
                {
                    this.m_PersonIndex = value;
                }
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 读取设置信息.xml文件数据，保存为对象
        /// </summary>
        public void readProjectInfo()
        {
            // 读取，如果存在
            try
            {
                // When the file is missing, nothing is read and App.CProjectData keeps whatever it
                // already held, which may be null. readProjectRecord avoids this by creating the
                // file first.
                if (File.Exists(sXmlOptionFilePath))
                {
                    using (StreamReader reader = new StreamReader(sXmlOptionFilePath))
                    {
                        // The result replaces the shared App.CProjectData object as a whole, so
                        // references still held to the old object do not see later changes.
                        App.CProjectData = XmlSerializeHelper.DESerializer<CProjectController>(reader.ReadToEnd());
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("读取设置信息时异常", e);
                // On a read or parse failure the error is logged, and an empty record is created
                // only if none is loaded yet; a record already loaded is kept as it was.
                if (App.CProjectData == null)
                    App.CProjectData = new CProjectController();
            }
        }
        /// <summary>
        /// 读取工程记录,写入RAM
        /// </summary>
        public void readProjectRecord()
        {
            // Writing an empty record before reading means a first run normally ends with the file
            // in place and an empty record loaded rather than null. If that write fails,
            // readProjectInfo finds no file and loads nothing.
            if (!File.Exists(sXmlOptionFilePath))
            {
                ObservableCollection<string> lstSite = new ObservableCollection<string>();
                ObservableCollection<string> lstUnit = new ObservableCollection<string>();
                ObservableCollection<string> lstPerson = new ObservableCollection<string>();

                writeConfigFile(new CProjectController()
                {
                    LstSite = lstSite,
                    LstUnit = lstUnit,
                    LstPerson = lstPerson
                });
            }
            readProjectInfo();
        }
        /// <summary>
        /// 往配置文件中写入内容
        /// </summary>
        /// <param name="cProjectController">需要写入的类</param>
        /// <returns>返回写入是否成功, true: 成功, false: 失败</returns>
        public static bool writeConfigFile(CProjectController cProjectController)
        {
            bool isSuccess = false;
            try
            {
                String sXmlConfigString = XmlSerializeHelper.XmlSerialize<CProjectController>(cProjectController);
                // The second argument false makes the writer overwrite the file instead of
                // appending, so each save leaves exactly one serialized record in it.
                StreamWriter optionConfig = new StreamWriter(Environment.CurrentDirectory + sXmlOptionFilePath, false);
                optionConfig.Write(sXmlConfigString);
                optionConfig.Close();
                // This is reached only after the text is written and the writer closed. A failure
                // while serializing, opening or writing is logged and returns false instead.
                isSuccess = true;
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("保存WriteOptionConfig时异常", e);
                isSuccess = false;
            }
            return isSuccess;
        }

        /// <summary>
        /// 检查场地、单位、人员是否存在，不存在则添加，并将信息往配置文件中写入内容
        /// </summary>
        public static void addNewProjectInfo(CProjectController cProjectController, string strSite, string strUnit, string strPerson)
        {
            //保存人员信息
            if (cProjectController.LstPerson.Where(p => p == strPerson).Count() <= 0 && string.IsNullOrEmpty(strPerson) == false)
            {
                // A name is added only when it is non-empty and not already present by exact,
                // case-sensitive string equality. For example, with LstPerson holding "A", both
                // "A" and "" are skipped while "B" is appended, which raises CollectionChanged for
                // bound lists.
                cProjectController.LstPerson.Add(strPerson);
            }
            //保存单位信息
            if (cProjectController.LstUnit.Where(p => p == strUnit).Count() <= 0 && string.IsNullOrEmpty(strUnit) == false)
            {
                cProjectController.LstUnit.Add(strUnit);
            }
            //保存场地信息
            if (cProjectController.LstSite.Where(p => p == strSite).Count() <= 0 &&string.IsNullOrEmpty(strSite)==false)
            {
                // Site is handled last with the same rule. After it the whole record is saved even
                // when nothing was added, and the result of writeConfigFile is not checked.
                cProjectController.LstSite.Add(strSite);
            }
            //保存到文件
            writeConfigFile(cProjectController);
        }
        #endregion


        #region 执行属性更改通知
        /// <summary>
        /// 执行属性更改通知时发生。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 此方法调用以触发属性更改的事件,从而告诉潜在的监听器有关该属性的数据已经改变。
        /// </summary>
        /// <param name="propertyName">调用属性名称。</param>
        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means a subscriber removed between the null check
            // and the call cannot turn the call into a null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }

}
