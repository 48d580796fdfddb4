/*
 * Maps a standard name to an algorithm instance. Every case, including the default, constructs
 * Algorithm_SL_264_2001, so any name, known or unknown, yields the same calculations. The method
 * never returns null.
 */
namespace TELLEVIK.Algorithms
{
    /// <summary>
    /// 算法工厂
    /// </summary>
    public class AlgorithmFactory
    {
		/// <summary>
		/// 按算法名称创建算法
		/// </summary>
		/// <param name="algorithmName"></param>
		/// <returns></returns>
		public static Algorithm CreateAlgorithm(string algorithmName)
		{
			Algorithm objToCreate = null;
			switch (algorithmName)
			{
				//2020为新增
				case "SL_264_2020":
				{
						objToCreate = new Algorithm_SL_264_2001();
						break;
				}
				case "SL_264_2001":
				{                                            
						objToCreate = new Algorithm_SL_264_2001();
						break;
				}
				case "GB/T 50266-2013":       //岩土工程标准                    
				{
						objToCreate = new Algorithm_SL_264_2001();
						break;
				}
				default:
				{
						objToCreate = new Algorithm_SL_264_2001();
						break;
				}


			}
			return objToCreate;
		}
    }
}
