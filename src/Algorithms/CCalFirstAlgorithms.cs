/*
 * Declares the entry point of a native library that analyses a wave buffer and fills a result
 * struct with up to ten wave start points. The struct's arrays are marshalled inline at a fixed
 * length of 10.
 */
using System;
using System.Runtime.InteropServices;

namespace TELLEVIK.Algorithms
{
    public class CCalFirstAlgorithms
    {
			/// <summary>
			/// 分析波形
			/// </summary>
			/// <param name="pData">输入波形数据</param>
			/// <param name="nDataLen">数据长度</param>
			/// <param name="retParam">数据结果</param>
			/// <returns>返回true或false分别表示成功和失败</returns>
			[DllImport(dllPath, CallingConvention = CallingConvention.Cdecl)]
			public static extern bool IXREMEXCalFirst(IntPtr pData,int nDataLen, ref IXREMEX_CAL_FIRST_RETPARAM retParam);
			/// <summary>
			/// Sizes the arrays in SetDefault; it must stay equal to the SizeConst of 10.
			/// </summary>
			public static int IXREMEX_MAX_TINUM = 10;
			public struct IXREMEX_CAL_FIRST_RETPARAM
			{
					public int TINum; //波形起点个数
					[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
					public int[] TI;              //波形起点样本点位置
					[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
					public float[] TA;  //波形起点的幅值(暂时不用)
					[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
					public int[] TAI; //波形起点脉冲的幅值样本点位置 (暂时不用)

					/// <summary>
					/// Allocates all three arrays at the marshalled length and zeroes the count,
					/// giving the native call a fully sized struct.
					/// </summary>
					public void SetDefault()
					{
							TINum = 0;
							TI = new int[IXREMEX_MAX_TINUM];
							TA = new float[IXREMEX_MAX_TINUM];
							TAI = new int[IXREMEX_MAX_TINUM];
							for (int i = 0; i < IXREMEX_MAX_TINUM; ++i)
							{
									TI[i] = 0;
									TA[i] = 0.0f;
									TAI[i] = 0;
							}
					}
			}
			public const string dllPath = "IXREMEXCalFirstDLL.dll";
    }
}
