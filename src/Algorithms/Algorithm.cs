/*
 * Base class for the recompute algorithms: signal processing and statistics for wave records whose
 * samples are centred on 2048. filterWave pads the start of a trace with a linear ramp, then runs
 * the second-order recursive low-pass and/or high-pass filters (√2 damping) in place. CalFrequence
 * low-passes a trace, removes its mean, windows up to 512 samples, runs a 512-point FFT and
 * reports the peak frequency plus a scaled spectrum. The section statistics compact their input
 * with Samlistpro before averaging. The amplitude helpers turn samples into mV and dB. The virtual
 * Calculate* hooks return 0 here and are meant to be overridden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELLEVIK.Models;
using TELLEVIK.Models.FileFormat;
using TELLEVIK.Tools;

namespace TELLEVIK.Algorithms
{
    /// <summary>
    /// 重新计算算法基类
    /// </summary>
    public class Algorithm
    {

		#region 滤波范畴

		#region 低通滤波
		/// <summary>   
		///  filter wave
		/// </summary>
		/// <param name="d1"></param>
		/// <param name="d2"></param>
		/// <param name="tmpST"></param>
		/// <param name="IsFiltH"></param>
		/// <param name="FiltH"></param>
		/// <param name="IsFiltL"></param>
		/// <param name="FiltL"></param>
		/// <param name="datlen"></param>
		public void filterWave( short[] d1, short[] d2, float tmpST, bool IsFiltH, float FiltH, bool IsFiltL, float FiltL,int datlen)
		{
			float[] fDat;
			long i;
			long num0 = 0;
			long num1 = 0;
			float avv = 0;
			float bbv = 0;
			int lastDat = 0;

			// Samples are handled as signed values around this offset; after filtering, outputs
			// are floored at -2048 and shifted back up by 2048.
			int MAXH = 2048;
			float[] dats = new float[datlen];
			float[] fPlus = new float[datlen];
			if (IsFiltL || IsFiltH)
			{
					// Ramp length scales with the sample interval and is clamped to 8..32: tmpST
					// 0.5 gives 20, tmpST 2 gives 5 and then 8. With both filters off, num0 stays
					// 0, so no padding is added and the data only passes through the floor clamp.
					num0 = (long)(10f / tmpST);
					if (num0 > 32)
					{
							num0 = 32;
					}
					else if (num0 < 8)
					{
							num0 = 8;
					}
			}
			for (i = 0; i < datlen; i++)
			{
					fPlus[i] = d1[i] * 1.0f - 2048f;
			}
			for (i = 0; i < num0; i++)
			{
					dats[i] = fPlus[i];
			}
			// Only the least-squares slope of the first num0 samples is used; it is the per-sample
			// trend carried back into the padding.
			avv = MinSqrMethod_Sng(dats, 0, num0 - 1, avv, bbv);
			// The padding is four times the fit length, e.g. num0 = 20 gives 80 leading samples.
			num1 = 4 * num0;
			fDat = new float[datlen + num1];
			// Bounds the slope so that the ramp's start value lastDat - num1*avv lies in
			// -2048..2047; lastDat is still 0 at this point.
			if (lastDat - num1 * avv > (MAXH - 1))
			{
					avv = (lastDat - (MAXH - 1)) / (float)num1;
			}
			else
			{
					if (lastDat - num1 * avv < -MAXH)
					{
							avv = (lastDat + MAXH) / (float)num1;
					}
			}
			lastDat = VBint(fPlus[0]);
			for (i = 0; i < num1; i++)
			{
					// The ramp ends one step before the first sample (its last entry is first -
					// avv), so the recursive filters start up inside the padding, which is dropped
					// when copying out.
					fDat[i] = VBint(lastDat - (num1 - i) * avv);
			}
			for (i = 0; i < datlen; i++)
			{
					fDat[i + num1] = fPlus[i];
			}
			if (IsFiltL)
			{
					// tmpST is in microseconds; the filters take seconds. Both filters work in
					// place on the padded buffer.
					LowPassFilter(fDat, fDat, (int)(datlen + num1), tmpST / 1000000.0f, FiltL);
			}
			if (IsFiltH)
			{
					// The high-pass corner is truncated to a whole number before use.
					long cycles = (long)FiltH;
					HighPassFilter(fDat, fDat, (int)(datlen + num1), tmpST / 1000000.0f, cycles);
			}
			for (i = 0; i < datlen; i++)
			{
					// Only a lower bound is enforced, so adding MAXH below cannot go negative.
					if (fDat[i + num1] < -MAXH)
					{
							fDat[i + num1] = -MAXH;
					}
			}
			for (i = 0; i < datlen; i++)
			{
					// Skips the num1 padding samples and restores the 2048 offset.
					d2[i] = (short)(fDat[i + num1] + MAXH);
			}
		}
		/// <summary>   
		///  最小二乘法，趋势量分离 
		/// </summary>   
		/// <param name="sour"></param>
		/// <param name="L0"></param>
		/// <param name="L1"></param>
		/// <param name="A"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		protected float MinSqrMethod_Sng(float[] sour, long L0, long L1, float A, float b)
		{
			// Fits y = A·x + b over indices L0..L1, using the index itself as x. Only A is
			// returned; A and b are value parameters, so the caller's variables are unchanged.
			long i;
			float sx = 0;
			float sy = 0;
			float sxy;
			float sx2 = 0;
			sxy = 0;
			float n = L1 - L0 + 1;
			for (i = L0; i <= L1; i++)
			{
					sx = sx + i;
					sy = sy + sour[i];
					sx2 = sx2 + i * i;
					sxy = sxy + sour[i] * i;
			}
			// The denominator is zero when only one point is fitted (or the range is empty). In
			// that case the slope is forced to 1e10.
			if (Math.Abs(n * sx2 - sx * sx) > 0.000001)
			{
					A = (n * sxy - sx * sy) / (n * sx2 - sx * sx);
			}
			else
			{
					A = 10000000000.0f;
			}
			b = (float)((sy - A * sx) / n);
			return A;
		}

		/// <summary>   
		/// Low pass filter 
		/// </summary>   
		/// <param name="d1"></param>
		/// <param name="d2"></param>
		/// <param name="len"></param>
		/// <param name="cycle"></param>
		/// <param name="freq"></param>
		protected void LowPassFilter(float[] d1, float[] d2, int len, float cycle, float freq)
		{
			// The input is copied to dA first so that d1 and d2 may be the same array.
			float[] dA = new float[len];
			float dA1;
			float dA2;
			float dA3;
			float dA4;
			float dA5;
			float a;
			float b1;
			int i = 0;
			for (i = 0; i < len; i++)
			{
					dA[i] = d1[i] * 1.0f;
			}
			if (d1 != d2)
			{
					for (i = 0; i < len; i++)
					{
							d2[i] = d1[i];
					}
			}
			// With a zero interval, the output is just a copy of the input.
			if (cycle == 0)
			{
					return;
			}
			float t, a1;
			float pi2f2;
			float pif;

			// cycle is the sample interval in seconds, so t is the sampling rate.
			t = 1F / cycle;
			a1 = t * t;
			pi2f2 = PI * PI * freq * freq;
			pif = PI * freq;

			// Coefficients are normalised by a; dA4 multiplies the feed-forward sum x[n-2] +
			// 2x[n-1] + x[n].
			a = (float)(a1 + pi2f2 + SQRT2 * pif * t) * 1.0f;
			dA2 = (float)(2.0f * a1 - 2.0f * pi2f2) / a * 1.0f;
			dA3 = (float)(a1 + pi2f2 - SQRT2 * pif * t) / a * 1.0f;
			dA4 = (float)(pi2f2 / a * 1.0f);

			// The first two outputs equal the inputs; dA1 and dA5 hold the two previous inputs.
			// len must be at least 2.
			dA1 = dA[0];
			dA5 = dA[1];
			d2[0] = dA[0];
			d2[1] = dA[1];

			for (i = 2; i < len; i++)
			{
					// d2[i] still holds the unfiltered input here, because it is only overwritten
					// at the end of this iteration.
					b1 = d2[i];

					dA[i] = -dA3 * dA[i - 2] + dA2 * dA[i - 1] + dA4 * (dA1 + 2 * dA5 + b1);
					dA1 = dA5;
					dA5 = b1;
					// The output is rounded, while dA keeps the unrounded value for the recursion.
					d2[i] = VBint(dA[i]);
			}
		}

		/// <summary> 
		/// 高通滤波
		/// </summary>
		/// <param name="sour"></param>
		/// <param name="dest"></param>
		/// <param name="datlen"></param>
		/// <param name="Time"></param>
		/// <param name="FiltH"></param>
		protected void HighPassFilter(float[] sour, float[] dest, int datlen, float Time, float FiltH)
		{
			double A2, A, w;
			double D1 = 0, D3 = 0;
			double dA1, dA2, dA3, dA4;
			int i;
			int iN = datlen - 1; //end

			w = FiltH * 1.0f;
			// Pre-warped corner via tan(π·f·T), with Time in seconds; the coefficients are
			// normalised by A.
			A2 = Math.Tan(PI * w * Time);
			A = A2 * A2 + SQRT2 * A2 + 1;
			dA2 = (-1.0f) * (2 * A2 * A2 - 2) / A;
			dA3 = (A2 * A2 + 1.0f - SQRT2 * A2) / A * 1.0f;
			dA4 = 1.0 / A;
			float[] sourP = new float[datlen];
			// D1 and D3 carry the two previous inputs into the feed-forward term x[n-2] - 2x[n-1]
			// + x[n].
			D1 = sour[0];
			D3 = sour[1];

			// The first two outputs are seeded directly from the first two inputs; the recursion
			// runs from index 2 and needs datlen ≥ 2.
			sourP[0] = (float)(dA4 * sour[0]);
			sourP[1] = (float)(dA2 * sour[0] + dA4 * (sour[1] - 2 * D1));

			dest[0] = VBint(sourP[0]);
			dest[1] = VBint(sourP[1]);

			for (i = 2; i <= iN; i++)
			{
					dA1 = sour[i];
					sourP[i] = (float)(-dA3 * sourP[i - 2] + dA2 * sourP[i - 1] + dA4 * (D1 - 2 * D3 + dA1));
					D1 = D3;
					D3 = dA1;
					// dest receives rounded values, while sourP keeps the unrounded ones for the
					// recursion.
					dest[i] = VBint(sourP[i]);
			}
		}

		/// <summary>   
		/// 四舍五入 
		/// </summary>   
		/// <param name="fSource"></param>
		/// <returns></returns>
		protected int VBint(float fSource)
		{
			// Rounds half away from zero: 2.5 gives 3, -2.5 gives -3, and 0 gives 0.
			if (fSource > 0)
			{
					return (int)(fSource + 0.5);
			}
			else if (fSource < 0)
			{
					return (int)(fSource - 0.5);
			}
			else
			{
					return 0;
			}
		}
		#endregion
		#endregion

		#region 计算波形频谱

		#region [CalFrequence ]
		/// <summary>   
		/// 计算频率
		/// </summary>   
		/// <param name="sour"></param>
		/// <param name="len"></param>
		/// <param name="pT"></param>
		/// <param name="dest"></param>
		/// <param name="num"></param>
		/// <param name="l"></param>
		/// <returns></returns>
		protected float CalFrequence(short[] sour, int len, float pT, float[] dest, int num, int l = -1)
		{
			// An empty input returns 0 and leaves dest untouched.
			if (len <= 0)
			{
					return 0.0f;
			}
			long f = 0;
			long tp = 1;
			long h = 1;
			long beginsite = 0;
			float[] dat = new float[len];
			float[] demodat = new float[512];
			float HzWide;
			long datnum = len;
			float lptim;
			int fftnum;
			float fLPF;
			int d = 0;
			for (d = 0; d < len; d++)
			{
					dat[d] = sour[d] * 1.0f - 2048f;
			}

			// h and tp are fixed at 1, so fftnum is 1, HzWide equals pT, and every sample is used
			// with no decimation.
			fftnum = (int)h;
			if (fftnum > 32)
			{
					fftnum = 32;
			}
			HzWide = (float)(h * tp * pT);//频率分辨率，每个频点的宽度
			// The low-pass corner is the sampling rate divided by 2.5, e.g. pT = 1 µs gives
			// 400000.
			fLPF = VBint((float)(1000000f / HzWide / 2.5));
			// Reduces to 500000 / pT, which is half the sampling rate when pT is in µs. GetFFTDat
			// spreads it over bins 0..255.
			lptim = (float)(256000000d / (fftnum * 512 * tp * pT));
			int lastdat = (int)(datnum - 1);
			// The filter takes the interval in seconds; HzWide is in microseconds.
			LowPassFilter(dat, dat, (int)datnum, HzWide / 1000000.0f, fLPF);
			// The mean level is computed in integers over dat[0..len-2], divided by len, and then
			// removed from each copied sample.
			int lAvg = 0;
			d = 0;
			for (d = 0; d < lastdat; d++)
			{
					lAvg = (int)(lAvg + dat[d]);
			}
			long i = lAvg / datnum;
			d = 0;
			// At most 512 samples are taken; a shorter trace leaves the rest of demodat at zero.
			for (d = 0; d < 512; d++)
			{
					if (beginsite + d * tp > lastdat)
					{
							break;
					}
					demodat[d] = dat[beginsite + d * tp] - i;
			}
			// Example: with pT = 1 and a peak in bin 51, f = 51 × 500000 / 255 = 100000, so the
			// method returns 100.0.
			f = GetFFTDat(demodat, f, len, pT, lptim, (int)h, dest, num, l);

			return f / 1000.0f;
		}

		/// <summary>   
		/// Retrieve the FFT data 
		/// </summary>   
		/// <param name="tmpDemoDat"></param>
		/// <param name="TmpF"></param>
		/// <param name="len"></param>
		/// <param name="pT"></param>
		/// <param name="HzWide"></param>
		/// <param name="FFTZoom"></param>
		/// <param name="FFTDat"></param>
		/// <param name="num"></param>
		/// <param name="l"></param>
		/// <returns></returns>
		protected long GetFFTDat(float[] tmpDemoDat, long TmpF, int len, float pT, float HzWide, int FFTZoom, float[] FFTDat, int num, int l)
		{
			int i;
			int j;
			int k;
			int index;
			float Dvalp;
			float[] SNM = new float[512];
			float[] SNM1 = new float[512];
			float[] FFTDatTmp = new float[256];
			float[] M = new float[512];
			// The spectrum is scaled so that its largest bin equals 466.
			long Fmax = 466;
			for (i = 0; i < 512; i++)
			{
					SNM[i] = 0;
					SNM1[i] = 0;
			}
			for (i = 0; i < 256; i++)
			{
					FFTDatTmp[i] = 0;
			}
			j = FFTZoom;
			// Every j-th sample is taken. With FFTZoom = 1, as CalFrequence passes, all 512
			// samples are windowed.
			k = 512 / j - 1;
			for (i = 0; i < 512; i++)
			{
					// Hann window over 512 points.
					M[i] = (float)(1 + Math.Cos(3.1415926 * (i - 255.5) / 255.5)) / 2;
			}

			for (i = 0; i <= k; i++)
			{
					SNM[i] = tmpDemoDat[i * j] * M[i * j];
			}

			// m = 9 gives a 512-point transform, done in place; SNM1 is the zero imaginary part.
			CallDatFFT(SNM, SNM1, 9, 1);
			Dvalp = 0;
			TmpF = 0;
			for (i = 0; i < 256; i++)
			{ /*求出FEEUCY中最大值的位置 */
					// Squared magnitude of the first 256 bins; TmpF keeps the index of the first
					// largest one.
					FFTDatTmp[i] = SNM[i] * SNM[i] + SNM1[i] * SNM1[i];
					if (Dvalp < Math.Abs(FFTDatTmp[i]))
					{
							Dvalp = Math.Abs(FFTDatTmp[i]);
							TmpF = i;
					}
			}

			num = (int)TmpF;
			// Bin index to frequency: index × HzWide / 255, truncated.
			TmpF = (long)(TmpF * HzWide / 255);
			index = (int)(TmpF);
			// For an all-zero spectrum the divisor becomes 1, so FFTDat is all zeros.
			if (Dvalp == 0)
			{
					Dvalp = 1;
			}

			for (i = 0; i < 256; i++)
			{
					// FFTDat must hold at least 256 entries.
					FFTDat[i] = Fmax * FFTDatTmp[i] / Dvalp;
			}
			TmpF = index;
			// When l is given, the frequency of bin l is returned instead of the peak frequency.
			if (l != -1)
			{
					TmpF = (long)(l * HzWide / 255);
			}
			return TmpF;

		}
		/// <summary>   
		/// CallDatFFT 
		/// </summary>   
		/// <param name="xr"></param>
		/// <param name="XI"></param>
		/// <param name="m"></param>
		/// <param name="s"></param>
		protected void CallDatFFT(float[] xr, float[] XI, int m, int s)
		{
			// In-place radix-2 FFT of length 2^m: butterfly stages first, then bit-reversal
			// reordering. s sets the sign of the twiddle angle, and no scaling is applied.
			int L, L1, i, r1, ii, il, j, is1, k = 0;
			int n;
			int rr;
			double Sx, Sy, ar, ai, br, aa, g, g1;
			double PI = 3.14159265;
			n = (int)Math.Pow(2, m);

			// Each stage halves the butterfly span L1. The twiddle (g, g1) is advanced by a
			// rotation recurrence rather than by calling cos/sin per step.
			for (L = 0; L < m; L++)
			{
					L1 = (int)Math.Pow(2, m - L);
					i = L1 / 2;
					g = 1;
					g1 = 0;
					Sx = Math.Cos(PI / i);
					Sy = (double)(s * -(Math.Sin(PI / i) * 1));
					for (j = 0; j < i; j++)
					{
							for (k = j; k < n; k += L1)
							{
									r1 = k + i;

									ar = (xr[k] + xr[r1]);
									ai = XI[k] + XI[r1];

									br = (xr[k] - xr[r1]);
									aa = (XI[k] - XI[r1]);
									xr[r1] = (float)(br * g - aa * g1);

									XI[r1] = (float)(br * g1 + aa * g);
									xr[k] = (float)ar;
									XI[k] = (float)ai;
							}

							ar = (g * Sx - g1 * Sy);
							ai = (g * Sy + g1 * Sx);
							g = ar;
							g1 = ai;
					}

			}

			// Bit-reversal permutation using 1-based counters ii and r1; each pair is swapped
			// once, when ii ≤ r1.
			rr = n / 2;
			il = n - 1;
			r1 = 1;
			ii = 1;
			while (true)
			{
					if (ii <= r1)
					{
							ar = xr[r1 - 1];
							ai = XI[r1 - 1];
							xr[r1 - 1] = xr[ii - 1];
							XI[r1 - 1] = XI[ii - 1];
							xr[ii - 1] = (float)ar;
							XI[ii - 1] = (float)ai;
					}

					is1 = rr;
					while (is1 < r1)
					{
							r1 -= is1;
							is1 = is1 / 2;
					}
					r1 += is1;
					if (ii >= il)
					{
							break;
					}
					ii++;
			}
		}
		#endregion

		/// <summary>
		/// 计算主频
		/// </summary>
		/// <param name="source"></param>
		/// <param name="dataLen"></param>
		/// <param name="samplingFrequency"></param>
		/// <param name="frequence"></param>
		/// <returns></returns>
		public float[] calculateFFT(short[] source, int dataLen, float samplingFrequency, ref float frequence)
		{
			int num = 0;
			// dest is sized by dataLen, so dataLen must be at least 256 for GetFFTDat's writes.
			float[] dest = new float[dataLen];
			for (int i = 0; i < dest.Length; i++)
			{
					dest[i] = 0;
			}
			frequence = CalFrequence(source, dataLen, samplingFrequency, dest, num, -1);
			return dest;


		}
		#endregion
		#region 计算声速差

		/// <summary>
		/// Compacts tArray in place to the selected points. With l &gt; 0 it takes every (l+1)-th
		/// point; otherwise it keeps only points that have wave data. len becomes the kept count.
		/// </summary>
		protected void Samlistpro(float[] tArray, ref int len, CCklSection section, int l = 0)
		{
			float[] num = new float[len];
			int i = 0;
			int j = 0;
			int point = section.TestPointList.Count;//比对段测点总数
			int head = section.Head;//比对段起始点
			int end = section.End;//比对段结束点
			if (l > 0)
			{
					i = 0;
					// Example: l = 2, head = 0, end = 9 keeps indices 0, 3, 6 and 9, so j = 4. The
					// loop exits with i = 12 = end + l + 1.
					for (i = 0; i <= end - head; i = i + l + 1)
					{
							num[j] = tArray[i];
							j++;

					}
					// When the section runs to the last point and that point has data, the final
					// kept entry is dropped from the count.
					if (end == point - 1 && i == end + l + 1 && section.TestPointList[end].WaveData != null)
					{
							len = j - 1;
					}
					else
					{
							len = j;
					}
			}
			else
			{
					i = 0;
					for (i = 0; i <= end - head; i++)
					{
							// Positions are taken from index 0 of TestPointList, not from head.
							if (section.TestPointList[i].WaveData != null)
							{
									num[j] = tArray[i];
									j++;
							}
					}
					if (end == point - 1 && section.TestPointList[end].WaveData != null)
					{
							len = j - 1;
					}
					else
					{
							len = j;
					}
			}
			for (i = 0; i < len; i++)
			{
					tArray[i] = num[i];
			}
		}


		/// <summary>   
		/// 计算比对声速差均值，全部段与单个比对段
		/// </summary>   
		/// <param name="tArray"></param>
		/// <param name="nLen"></param>
		/// <param name="cCklSection"></param>
		/// <param name="l">  取样间隔值  </param>
		/// <returns></returns>
		public float GetAvg(float[] tArray, int nLen, CCklSection cCklSection, int l = 0)
		{
			if (nLen == 0 || tArray.Length == 0)
			{
					return 0;
			}
			double sum = 0;
			int i;
			float[] array = new float[nLen];
			// The points' validity, compacted alongside the values so that the two line up.
			float[] valid = new float[nLen];
			for (i = 0; i < nLen; i++)
			{
					array[i] = tArray[i];
					valid[i] = cCklSection.TestPointList[i].IsValid ? 1 : 0;
			}
			int nValidLen = nLen;
			// Both arrays go through the same compaction with the same l, so values and validity
			// flags stay aligned.
			Samlistpro(valid, ref nValidLen, cCklSection, l);
			Samlistpro(array, ref nLen, cCklSection, l);
			int number = 0;
			for (i = 0; i < nLen; i++)
			{
					// The result averages only the entries flagged valid, dividing by their count.
					if (valid[i] == 1)//非波形起点
					{
							sum += array[i];
							number++;
					}
			}
			if (nLen > 0)
			{
					return (float)(sum / number);
			}
			else
			{
					return 0;
			}

		}

		/// <summary>   
		/// 计算均值
		/// </summary>   
		/// <param name="tArray"></param>
		/// <param name="len"></param>
		/// <returns></returns>
		protected float GetAvg(float[] tArray, int len)
		{
			// Plain mean of the first len entries; len ≤ 0 gives 0.
			double sum = 0;
			for (int i = 0; i < len; i++)
			{
					sum += tArray[i];
			}
			if (len > 0)
			{
					return (float)(sum / len);
			}
			else
			{
					return 0;
			}
		}

		/// <summary>
		/// Returns 0 for any input.
		/// </summary>
		protected float GetVC(float[] pArray, int vlen, CCklSection cCklSection, int PMnum, int l)
		{
			return 0;
		}

		/// <summary>   
		///	计算比对声速差标准差，全部段与单个比对段
		/// </summary>   
		/// <param name="tArray"></param>
		/// <param name="len"></param>
		/// <param name="cCklSection"></param>
		/// <param name="l">  取样间隔值  </param>
		/// <returns></returns>
		public float GetStandardDeviation(float[] tArray, int len, CCklSection cCklSection, int l)
		{
			int i = 0;
			// Works on a copy, so the caller's array is not compacted.
			float[] array = new float[len];
			for (i = 0; i < len; i++)
			{
					array[i] = tArray[i];
			}
			Samlistpro(array, ref len, cCklSection, l);
			float avg = GetAvg(array, len);
			float num = 0;
			// Fewer than two kept entries gives 0. Example: 2, 4, 6 have mean 4 and (4 + 0 + 4) /
			// 2 = 4, so the result is 2.
			if (len > 1)
			{
					for (i = 0; i < len; i++)
					{
							// Sample standard deviation with divisor len-1, over the kept entries.
							num += (array[i] - avg) * (array[i] - avg) / (len - 1);
					}
					return (float)Math.Sqrt(num);
			}
			else
			{
					return 0;
			}

		}
		/// <summary>   
		///	计算标准差
		/// </summary>   
		/// <param name="tArray"></param>
		/// <param name="len"></param>
		/// <returns></returns>
		public float GetStandardDeviation(float[] tArray, int len)
		{
			float stdVal = 0;
			// Same sample standard deviation as above, but with no compaction.
			if (len > 1)
			{
					stdVal = GetAvg(tArray, len);
					float num = 0;
					for (int i = 0; i < len; i++)
					{
							num += (tArray[i] - stdVal) * (tArray[i] - stdVal) / (len - 1);
					}
					return (float)Math.Sqrt(num);
			}
			else
			{
					return 0;
			}
		}

		/// <summary>   
		/// 计算声速差变异系数，全部段与单个比对段
		/// </summary>   
		/// <param name="tArray"></param>
		/// <param name="len"></param>
		/// <param name="cCklSection"></param>
		/// <param name="l">  取样间隔值  </param>
		/// <returns></returns>
		public float GetVariation(float[] tArray, int len, CCklSection cCklSection, int l = 0)
		{
			float avg = 0;
			float stdVal = 0;
			int i = 0;
			float[] array = new float[len];
			for (i = 0; i < len; i++)
			{
					array[i] = tArray[i];
			}
			// The ratio is standard deviation over mean after compaction, e.g. 2, 4, 6 give 2 / 4
			// = 0.5. A zero deviation returns 0.
			if (len > 0)
			{
					Samlistpro(array, ref len, cCklSection, l);
					avg = GetAvg(array, len);
					stdVal = GetStandardDeviation(array, len);

					if (stdVal > 0)
					{
							return stdVal / avg;

					}
					else
					{
							return 0;
					}
			}
			else
			{
					return 0;
			}

		}


		/// <summary>   
		/// 查找声速差最小值
		/// </summary>   
		/// <param name="tArray"></param>
		/// <param name="len"></param>
		/// <returns></returns>
		public float GetMin(float[] tArray, int len)
		{

			// An empty range returns 0 rather than a minimum.
			if (len > 0)
			{
					float minVal = tArray[0];
					int n = 1;
					for (n = 1; n < len; n++)
					{
							if (tArray[n] < minVal)
							{
									minVal = tArray[n];
							}
					}
					return minVal;

			}
			else
			{
					return 0.0f;
			}
		}
		#endregion

		#region 计算振幅
		#region 振幅变化
		/// <summary>   
		/// 获取比对段振速数组
		/// </summary>   
		/// <param name="cCklSection"></param>
		/// <returns></returns>
		public float[] CalVArry(CCklSection cCklSection)
		{
			// One velocity per test point: CrossD divided by the point's time. Points without wave
			// data yield 0.
			int num = cCklSection.TestPointList.Count;
			float[] fdsts = new float[num];
			int i;
			for (i = 0; i < num; i++)
			{
					fdsts[i] = GetCurV(cCklSection, cCklSection.TestPointList[i]);
			}
			return fdsts;
		}

		/// <summary>   
		/// 获取比对段某样本点的振速
		/// </summary>   
		/// <param name="cCklSection"></param>
		/// <param name="samNode"></param>
		/// <returns></returns>
		protected float GetCurV(CCklSection cCklSection, CCklTestPoint samNode)
		{
			if (GetCurT(cCklSection, samNode) != 0)
			{
					return cCklSection.CrossD / GetCurT(cCklSection, samNode);
			}
			else
			{
					return 0;
			}
		}

		/// <summary>   
		/// 获取比对段某样本点的时间(us)
		/// </summary>   
		/// <param name="cCklSection"></param>
		/// <param name="samNode"></param>
		/// <returns></returns>
		protected float GetCurT(CCklSection cCklSection, CCklTestPoint samNode)
		{
			float curT = 0;
			// SamplingFrequency is used here as the time per sample. Example: TimeIndex 100 × 0.5
			// + delay 10 gives 60. Points without wave data report 0.
			curT = samNode.TimeIndex * cCklSection.SamplingFrequency + cCklSection.ChannelDelay;
			if (samNode.WaveData == null)
			{
					curT = 0;
			}
			return curT;
		}
		#endregion

		#region 幅度变化


		/// <summary>   
		/// 获取比对段幅值数组
		/// </summary>   
		/// <param name="cCklSection"></param>
		/// <returns></returns>
		public float[] CalAArry(CCklSection cCklSection)
		{
			// Points without wave data keep 0 in the result.
			int num = cCklSection.TestPointList.Count;
			float[] array = new float[num];
			int i;
			for (i = 0; i < num; i++)
			{
					if (cCklSection.TestPointList[i].WaveData != null)
					{
							// The amplitude time becomes a sample index as in loading, clamped to
							// 0..DatLen-1.
							int index = (int)((cCklSection.TestPointList[i].AmplitudeTime - cCklSection.ChannelDelay) / cCklSection.SamplingFrequency);
							index = index < 0 ? 0 : index;
							index = index > cCklSection.DatLen - 1 ? cCklSection.DatLen - 1 : index;
							float tmpCurA = getCurA(cCklSection.TestPointList[i].WaveData[index], cCklSection.ChannelGain);
							// dB relative to 1 µV: mV / 1000 gives volts, divided by 1e-6 gives
							// µV. Example: 1 mV gives 1000, which is 60 dB; zero amplitude gives
							// 0.
							array[i] = MyMath.Equal(tmpCurA, 0.0f) ? 0 : (float)(20.0f * Math.Log(Math.Abs((tmpCurA / 1000.0f) / 0.000001d)) / (float)Math.Log(10));
					}
			}
			return array;
		}


		/// <summary>   
		/// 计算波形电压值
		/// </summary>   
		/// <param name="shortArrywavedata">波形对应数据</param>
		/// <param name="fgain">增益</param>
		/// <returns></returns>
		public float[] calculateVoltage(short[] shortArrywavedata, float fgain)
		{

			float[] fArrayResult = new float[shortArrywavedata.Length];
			// An empty input gives an empty result.
			if (shortArrywavedata.Count() <= 0)
			{
					return fArrayResult;
			}
			for (int i = 0; i < shortArrywavedata.Count(); i++)
			{
					fArrayResult[i] = getCurA(shortArrywavedata[i], fgain);
			}
			return fArrayResult;

		}

		/// <summary>   
		/// 计算幅度值
		/// </summary>   
		/// <param name="inputData"></param>
		/// <param name="gain"></param>
		/// <returns></returns>
		public float getCurA(short inputData, float gain)
		{
			float curA = 0;
			if (gain != 0)
			{
					// 2048 maps to 0 and ±2048 counts map to ±2 / gain; the result is then scaled
					// by 1000. Example: 3072 at gain 1 gives 1000. A gain of 0 returns 0.
					curA = (2 * (inputData - 2048)) / 2048.0f / gain;
			}
			curA *= 1000;

			return curA;
		}

		/// <summary>   
		/// 计算幅度dB值
		/// </summary>   
		/// <param name="inputData"></param>
		/// <param name="gain"></param>
		/// <returns></returns>
		public float getCurdB(short inputData, float gain)
		{
			float curdB = getCurA(inputData, gain);
			// Same 1 µV-referenced dB conversion as in CalAArry.
			if (curdB != 0)
			{
					curdB = (float)(MyMath.Equal(curdB, 0.0f) ? 0 : 20 * Math.Log(Math.Abs((curdB / 1000.0f) / 1e-6)) / (float)Math.Log(10));
			}
			return curdB;
		}
		#endregion
		#endregion


		#region 去除可疑数据
		/// <summary>
		/// Returns the Depth of the first entry with a non-zero WaveVelocityDifference, or 0 if
		/// there is none.
		/// </summary>
		public float GetMinHeight(List<CDataTableInfo> lstSpeedDepthInfos)
		{
			float fResult = 0;
			for (int i = 0; i < lstSpeedDepthInfos.Count(); i++)
			{
					if (lstSpeedDepthInfos[i].WaveVelocityDifference != 0)
					{
							fResult = lstSpeedDepthInfos[i].Depth;
							break;
					}
			}
			return fResult;
		}


		/// <summary>   
		/// 计算最接近指定深度的测点索引
		/// </summary>   
		/// <param name="height">深度</param>
		/// <returns></returns>
		protected int CalculateHeightIndex(float height)
		{
			// Searches the first section's points for the SourDepth closest to height. Ties keep
			// the earlier index; an empty list returns 0.
			int recordIndex = 0;
			float tmpValue = 0;
			List<CCklTestPoint> dstList = App.CAppFile.LstCCklSection[0].TestPointList;
			for (int i = 0; i < dstList.Count; i++)
			{
					float tmpResult = dstList[i].SourDepth - height;
					if (i == 0)
					{
							tmpValue = Math.Abs(tmpResult);
					}
					else
					{
							if (Math.Abs(tmpResult) < tmpValue)
							{
									tmpValue = Math.Abs(tmpResult);
									recordIndex = i;
							}
					}
			}
			return recordIndex;



		}
		/// <summary>   
		/// 计算波速差均值
		/// </summary>   
		/// <param name="fStartHeight"></param>
		/// <param name="fEndHeight"></param>
		/// <returns></returns>
		public int CalculateV(float fStartHeight, float fEndHeight)
		{
			// Needs at least two sections. The start and end depths are mapped to point indices,
			// and both ends are included in the average.
			List<CCklTestPoint> lstFirstSoundTime = App.CAppFile.LstCCklSection[0].TestPointList;
			List<CCklTestPoint> lstCompareFirstSoundTime = App.CAppFile.LstCCklSection[1].TestPointList;
			float[] fFs = lstFirstSoundTime.Select(t => t.FirstSoundTime).ToArray();
			float[] fCFs = lstCompareFirstSoundTime.Select(t => t.FirstSoundTime).ToArray();
			int iStart = CalculateHeightIndex(fStartHeight);
			int iEnd = CalculateHeightIndex(fEndHeight);
			float dResult = 0;
			for (int i = iStart; i < iEnd + 1; i++)
			{
					// Example: a CrossD difference of 0.5 and a FirstSoundTime difference of 250
					// give 0.5 × 1000 / 250 = 2. Equal times contribute 0. The final average is
					// truncated to int.
					float fCurV = fFs[i] == fCFs[i] ? 0 : Math.Abs(App.CAppFile.LstCCklSection[0].CrossD - App.CAppFile.LstCCklSection[1].CrossD) * 1000 / Math.Abs(fFs[i] - fCFs[i]);
					dResult += (float)Math.Abs(fCurV);
			}
			return (int)(dResult / (iEnd - iStart + 1));
		}
		#endregion



		/// <summary>   
		/// 用于界面显示是否改变
		/// </summary>   
		/// <param name="twave"></param>
		/// <param name="vp"></param>
		/// <returns></returns>
		public virtual float CalculateRate(int twave, int vp)
		{
			// The base implementations of these hooks all return 0; subclasses override them.
			return 0;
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
		public virtual float CalculateMoveFilm(bool isWay1, float u, float density, int vp, int twave)
		{
			return 0;
		}
		/// <summary>   
		/// 用于开始重算
		/// </summary>   
		/// <param name="density"></param>
		/// <param name="vp"></param>
		/// <param name="twave"></param>
		/// <returns></returns>
		public virtual float CalculateMoveFilmNew(float density, int vp, int twave)
		{
			return 0;
		}
		/// <summary>   
		/// 用于开始重算
		/// </summary>   
		/// <param name="vwave"></param>
		/// <param name="vp"></param>
		/// <returns></returns>
		public virtual float CalculateIndex(int vwave, int vp)
		{
			return 0;
		}

		/// <summary>
		/// Float constants used by the low-pass and high-pass filters; CallDatFFT uses its own
		/// local PI.
		/// </summary>
		protected float PI = 3.1415927f;
		protected float SQRT2 = 1.4142135f;
    }

}
