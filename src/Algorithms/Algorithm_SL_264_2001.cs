namespace TELLEVIK.Algorithms
{
    public class Algorithm_SL_264_2001 : Algorithm
    {
		/// <summary>   
		/// 用于界面显示是否改变
		/// </summary>   
		/// <param name="twave"></param>
		/// <param name="vp"></param>
		/// <returns></returns>
		public override float CalculateRate(int twave, int vp)
		{
			base.CalculateRate(twave, vp);
			float fResult =0;
			if (twave != 0)
			{
					if (vp != twave)
					{
							// vp*vp/2 is integer division, so odd squares lose 0.5 before the
							// ratio is formed.
							fResult =(float) (vp * vp / 2 - twave * twave) / (vp * vp - twave * twave);
					}
					else
					{
							fResult =0;
					}
			}
			else
			{
					fResult =0;
			}
			return fResult;
		}
		/// <summary>   
		/// 用于开始重算
		/// </summary>   
		/// <param name="isWay1"></param>
		/// <param name="u"></param>
		/// <param name="density"></param>
		/// <param name="vp"></param>
		/// <param name="twave"></param>
		/// <returns></returns>
		public override float CalculateMoveFilm(bool isWay1, float u, float density, int vp, int twave)
		{
			base.CalculateMoveFilm(isWay1,u,density,vp,twave);
			float fResult = 0;
			if (isWay1)
			{
					u = CalculateRate( twave, vp);
			}
			// (1+u)(1-2u)ρVp²/(1-u), divided by 1e9. With density in kg/m³ and velocity in m/s,
			// the result is in GPa.
			float tmpResult = (1 + u) * (1 - 2 * u) * density * vp * vp;
			if (u != 1)
			{
					// u equal to 1 leaves the result at 0 instead of dividing by zero.
					fResult = tmpResult  / (1 - u) / 1000000000;
			}
			return fResult;
		}
		/// <summary>   
		/// 用于开始重算
		/// </summary>   
		/// <param name="density"></param>
		/// <param name="vp"></param>
		/// <param name="twave"></param>
		/// <returns></returns>
		public override float CalculateMoveFilmNew(float density, int vp, int twave)
		{
			base.CalculateMoveFilmNew(density, vp, twave);
			float fResult = 0;			
			float u = CalculateRate(twave, vp);
			// (1-u²)ρVp²/1e9, with u always taken from CalculateRate.
			float tmpResult = (1  - u*u) * density * vp * vp;
			if (u != 1)
			{
					fResult = tmpResult / 1000000000;
			}
			return fResult;
		}
		/// <summary>   
		/// 用于开始重算
		/// </summary>   
		/// <param name="vwave"></param>
		/// <param name="vp"></param>
		/// <returns></returns>
		public override float CalculateIndex(int vwave, int vp)
		{
			base.CalculateIndex( vwave,  vp);
			float fResult = 0;
			if (vwave != 0)
			{
					// The index is the squared velocity ratio (vp/vwave)²; for example, 4000 and
					// 5000 give 0.64.
					fResult = (float)vp / vwave * ((float)vp / vwave);
			}
			else
			{
					fResult = 0;
			}
			return fResult;
		}
    }
}
