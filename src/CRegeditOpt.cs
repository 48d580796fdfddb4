/*
 * Creates and opens a per-user registry location for the application at
 * HKEY_CURRENT_USER\Software\<company>\<assembly name>. CreateAppRegistryKey builds that path and
 * stores the company in the shared static CompanyName. GetCurrentAppRegistryKey rebuilds the path
 * from CompanyName, and the remaining methods go through it, so CompanyName must be set first,
 * normally by a successful CreateAppRegistryKey.
 */
using System;
using System.Windows;
using Microsoft.Win32;

namespace TELLEVIK
{
    /// <summary>
    /// 操作注册表，只在win7下面有权限
    /// </summary>
    public class CRegeditOpt
    {
        /// <summary>
        /// True only when the latest CreateAppRegistryKey call got the application subkey.
        /// </summary>
        public static bool HasRegedited = false;
        static CRegeditOpt()
        {
            HasRegedited = false;
            CompanyName = "";
        }

        public static string CompanyName
        {
            get;
            set;
        }

        /// <summary>
        /// Every key opened here is closed on each return path. CreateSubKey opens a subkey that
        /// already exists, so repeated calls reuse the same keys.
        /// </summary>
        public static bool CreateAppRegistryKey(string strCompanyName)
        {
            if (string.IsNullOrEmpty(strCompanyName))
            {
                return false;
            }
            RegistryKey key = Registry.CurrentUser.OpenSubKey("Software", true);
            if (key == null)
            {
                return false;
            }
            RegistryKey regSub = key.CreateSubKey(strCompanyName);
            if (regSub == null)
            {
                key.Close();
                return false;
            }
            string strName = App.CurrentAssemblyName;
            // An empty assembly name stops the method before anything below the company key is
            // created.
            if (string.IsNullOrEmpty(strName))
            {
                regSub.Close();
                key.Close();
                return false;
            }
            RegistryKey regSubSub = regSub.CreateSubKey(strName);
            HasRegedited = (regSubSub == null) ? false : true;
            if (regSubSub != null)
                regSubSub.Close();
            regSub.Close();
            key.Close();

            // CompanyName is stored even when the last subkey could not be created, while the
            // return value still reports that failure.
            CompanyName = strCompanyName;
            return HasRegedited;
        }

        /// <summary>
        /// 获取当前应用软件的注册表
        /// </summary>
        /// <returns></returns>
        public static RegistryKey GetCurrentAppRegistryKey()
        {
            RegistryKey reg = Registry.CurrentUser;

            string strName = App.CurrentAssemblyName;

            // Opens the key writable and returns null if it does not exist; the caller owns the
            // returned key and has to close it.
            return reg.OpenSubKey("Software\\" + CompanyName + "\\" + strName, true);
        }

        /// <summary>
        /// 在当前注册表下面创建子结点
        /// </summary>
        /// <param name="strRegistryKey">注册表名称</param>
        /// <returns></returns>
        public static bool CreateRegistrySubKey(string strRegistryKey)
        {
            RegistryKey key = GetCurrentAppRegistryKey();
            if (key == null)
            {
                return false;
            }

            // CreateSubKey takes a relative path, so a name with backslashes creates nested keys.
            RegistryKey subKey = key.CreateSubKey(strRegistryKey);

            if (subKey == null)
            {
                key.Close();
                return false;
            }
            subKey.Close();
            key.Close();

            return true;
        }

        /// <summary>
        /// The out values get their defaults before the lookup, so callers receive them whether or
        /// not the key exists; the result only says whether the application key could be opened.
        /// </summary>
        public static bool GetProductRegestryInfo(out string strMode, out string strDate, out string strId)
        {
            strMode = "a";
            strDate = ShareElement.DateTimeToStr(DateTime.Now, 0);
            strId = "";
            RegistryKey key = GetCurrentAppRegistryKey();
            if (key == null)
            {
                return false;
            }

            return true;
        }
    }

}
