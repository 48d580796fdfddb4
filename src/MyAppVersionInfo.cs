/*
 * Holds the program's version values as public static strings that any code can read or overwrite;
 * the empty constructor adds nothing, so every value is reached through the type, not an instance.
 */
namespace TELLEVIK
{
    public class MyAppVersionInfo
    {
        public MyAppVersionInfo()
        {

        }
        /// <summary>
        /// "2.0.230609";
        /// </summary>
        public static string AppVersion = "2.0.230609";
        /// <summary>
        /// 日期字符串 "20230609"
        /// </summary>
        public static string AppVersionDate = "20230609";
        /// <summary>
        /// "2.0.230609";
        /// </summary>
        public static string AppVersionString = "2.0.230609";
        /// <summary>
        /// "2.0.230609";
        /// </summary>
        public static string AppName = "2.0.230609";
        /// <summary>
        /// "230609"
        /// </summary>
        public static string AppVersionTag = "230609";
    }
}
