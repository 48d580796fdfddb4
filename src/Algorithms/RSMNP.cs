/*
 * Holds counters and fixed-size arrays: Z0 and Z1 with 11 entries, D, Max and MaxI with 9.
 * Initialize zeroes the arrays in place, with loop bounds matching those sizes.
 */
namespace TELLEVIK.Algorithms
{
    public class RSMNP
    {
			public int FNum;
			public int integer;
			public int BNum;
			public bool NowIsZero;
			public int DNum;
			public float DAve;
			public float DVry;


			/// <summary>   
			/// 初始化
			/// </summary>   
			private void Initialize()
			{
					for (int i = 0; i < 11; ++i)
					{
							Z0[i] = 0.0f;
					}
					for (int i = 0; i < 11; ++i)
					{
							Z1[i] = 0.0f;
					}
					for (int i = 0; i < 9; ++i)
					{
							D[i] = 0.0f;
					}
					for (int i = 0; i < 9; ++i)
					{
							Max[i] = 0.0f;
					}
					for (int i = 0; i < 9; ++i)
					{
							MaxI[i] = 0;
					}
			}
			public float[] Z0 = new float[11];
			public float[] Z1 = new float[11];
			public float[] D = new float[9];
			public float[] Max = new float[9];
			public int[] MaxI = new int[9];

    }
}
