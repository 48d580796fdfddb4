/*
 * Wraps four named log4net loggers behind static WriteLog overloads that pick a logger by level or
 * by exception, and removes old log files by age. The loggers are fetched once, when the class is
 * first used, and shared by all callers.
 */
using System;
using System.Diagnostics;
using log4net;
using System.Linq;
using System.IO;
using log4net.Core;

namespace TELLEVIK
{
    public class LogHelper
    {
        public static readonly ILog logInfo = LogManager.GetLogger("loginfo");//不能改成var，否则报错
        public static readonly ILog logDebug = LogManager.GetLogger("logDebug");
        public static readonly ILog logWarning = LogManager.GetLogger("logWarning");
        public static readonly ILog logError = LogManager.GetLogger("logerror");
        public enum LogType { Info, Debug, Warning, Error };
        //写日志
        public static void WriteLog(string info)
        {
            if (logInfo.IsInfoEnabled)
            {
                logInfo.Info(info);
            }
        }
        //写日志
        public static void WriteLog(string info, LogType logType)
        {
            // LogType values without a case of their own reach the default branch and are not
            // written.
            switch (logType)
            {
                case LogType.Info:
                    if (logInfo.IsInfoEnabled)
                    {
                        logInfo.Info(info);
                    }
                    break;
                case LogType.Debug:
                    if (logInfo.IsDebugEnabled)
                    {
                        logDebug.Debug(info);
                    }
                    break;
                case LogType.Warning:
                    if (logInfo.IsInfoEnabled)
                    {
                        logWarning.Warn(info);
                    }
                    break;
                default:
                    break;
            }
        }

        //写日志
        public static void WriteLog(string info, Exception ex)
        {
            // The exception is passed alongside the message so the log layout can render its
            // details.
            if (logError.IsErrorEnabled)
            {
                logError.Error(info, ex);
            }
        }

        ///<summary>
        /// 删除N天前文件
        ///</summary>
        ///<param name="fileDirect">待删除文件的目录（绝对路径）</param>
        ///<param name="days">文件创建时间必须是几天之前的</param>
        public static void DeleteLogs(string fileDirect, int days)
        {
            try
            {
                // A missing directory is not an error; the method returns without deleting
                // anything.
                if (!Directory.Exists(fileDirect))
                {
                    return;
                }

                DirectoryInfo dirFile = new DirectoryInfo(fileDirect);
                DirectoryInfo[] dirs = dirFile.GetDirectories();              
                DateTime nowDate = DateTime.Now;

                
                if (File.GetAttributes(fileDirect).HasFlag(FileAttributes.Directory))
                {
                    // Only files directly inside each immediate subdirectory are checked. Files in
                    // the given directory itself and in deeper levels are left alone.
                    foreach (DirectoryInfo dir in dirs)
                    {
                        //在各子目录下查找文件
                        foreach (string f in Directory.GetFileSystemEntries(dir.FullName).Where(f => File.Exists(f)))
                        {
                            DateTime dtCreateOld = File.GetCreationTime(f);                 //文件创建时间

                            // With days set to 7, a file created 8 days ago gives TotalDays of
                            // about 8 and is deleted. A file exactly 7 days old is kept because
                            // the test is strictly greater.
                            long hdl = nowDate.Ticks - dtCreateOld.Ticks;
                            TimeSpan spanDt = new TimeSpan(hdl);
                            if (spanDt.TotalDays > days)                                    //两日期时间间隔大于指定天数
                            {
                                File.Delete(f);
                            }
                        }
                    }                   
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
