using System;
using System.Collections.Generic;
using TELLEVIK.Algorithms;
using TELLEVIK.Models.FileFormat;
using TELLEVIK.Tools;
using Xunit;

namespace TELLEVIK.Tests
{
    public class AlgorithmTests
    {
        private readonly Algorithm _algorithm = AlgorithmFactory.CreateAlgorithm("SL_264_2001");

        /// <summary>
        /// Section 0 of the worked fixture: span 600 mm, 1 µs a sample, 10 µs delay; first arrivals
        /// at samples 150, 140 and 160, so times 160, 150 and 170 µs.
        /// </summary>
        private static CCklSection Section(params int[] timeIndexes)
        {
            CCklSection section = new CCklSection { CrossD = 600, SamplingFrequency = 1, ChannelDelay = 10, DatLen = 256, ChannelGain = 2 };
            foreach (int index in timeIndexes)
            {
                section.TestPointList.Add(new CCklTestPoint { TimeIndex = index, WaveData = new short[256], IsValid = true });
            }
            section.Head = 0;
            section.End = section.TestPointList.Count - 1;
            return section;
        }

        [Fact]
        public void TubePairsCountedForTheMerge()
        {
            // n!/(2!·(n−2)!): two tubes make one pair, four make six.
            Assert.Equal(1, MyMath.JieCheng(2) / MyMath.JieCheng(2) / MyMath.JieCheng(0));
            Assert.Equal(6, MyMath.JieCheng(4) / MyMath.JieCheng(2) / MyMath.JieCheng(2));
        }

        [Fact]
        public void SpeedPerPointIsSpanOverFirstArrivalTime()
        {
            CCklSection section = Section(150, 140, 160);
            section.TestPointList.Add(new CCklTestPoint { TimeIndex = 100 });

            float[] speeds = _algorithm.CalVArry(section);

            Assert.Equal(new[] { 600f / 160, 600f / 150, 600f / 170, 0f }, speeds);
        }

        [Fact]
        public void SectionStatisticsOfTheSpeeds()
        {
            // Filler points, with no wave, above and below the three measured ones are left out.
            CCklSection section = Section(150, 140, 160);
            section.TestPointList.Insert(0, new CCklTestPoint());
            section.TestPointList.Add(new CCklTestPoint());
            section.End = 4;
            float[] speeds = _algorithm.CalVArry(section);

            // 3.75, 4.0 and 3.5294: mean 3.7598, sample deviation 0.23545, variation 0.062622.
            Assert.Equal(3.7598, _algorithm.GetAvg(speeds, 5, section), 4);
            Assert.Equal(0.23545, _algorithm.GetStandardDeviation(speeds, 5, section, 0), 4);
            Assert.Equal(0.062622, _algorithm.GetVariation(speeds, 5, section), 4);
            Assert.Equal(3.5294, _algorithm.GetMin(_algorithm.CalVArry(Section(150, 140, 160)), 3), 4);
        }

        [Fact]
        public void StatisticsOfNoValuesAreZero()
        {
            CCklSection section = Section();

            Assert.Equal(0, _algorithm.GetAvg(new float[0], 0, section));
            Assert.Equal(0, _algorithm.GetStandardDeviation(new float[] { 5 }, 1));
            Assert.Equal(0, _algorithm.GetVariation(new float[0], 0, section));
            Assert.Equal(0, _algorithm.GetMin(new float[0], 0));
        }

        [Fact]
        public void AmplitudeIsDecibelsOverOneMicrovolt()
        {
            // 1024 counts over the 2048 zero line at gain 2: 2·1024/2048/2 V = 500 mV, 20·log10(500000).
            Assert.Equal(500f, _algorithm.getCurA(3072, 2), 3);
            Assert.Equal(113.9794, _algorithm.getCurdB(3072, 2), 3);
            Assert.Equal(0, _algorithm.getCurdB(2048, 2));
            Assert.Equal(0, _algorithm.getCurA(3072, 0));
        }

        [Fact]
        public void MainFrequencyOfASampledSine()
        {
            // 50 kHz sampled every 1 µs: the spectrum's peak must lie within one bin (1000/255 kHz).
            short[] wave = new short[512];
            for (int i = 0; i < wave.Length; i++)
            {
                wave[i] = (short)(2048 + 1000 * Math.Sin(2 * Math.PI * 50e3 * i * 1e-6));
            }
            float frequence = 0;

            float[] spectrum = _algorithm.calculateFFT(wave, wave.Length, 1, ref frequence);

            Assert.InRange(frequence, 50 - 1000f / 255, 50 + 1000f / 255);
            Assert.Equal(512, spectrum.Length);
        }

        [Fact]
        public void SpectrumIsLowPassedAtFourTenthsOfTheSamplingRate()
        {
            // A 480 kHz tone sampled every 1 µs lies over the 400 kHz cut-off; the 50 kHz tone
            // beside it, though weaker, must be the main frequency.
            short[] wave = new short[512];
            for (int i = 0; i < wave.Length; i++)
            {
                wave[i] = (short)(2048 + 300 * Math.Sin(2 * Math.PI * 50e3 * i * 1e-6) + 1000 * Math.Sin(2 * Math.PI * 480e3 * i * 1e-6));
            }
            float frequence = 0;

            _algorithm.calculateFFT(wave, wave.Length, 1, ref frequence);

            Assert.InRange(frequence, 50 - 1000f / 255, 50 + 1000f / 255);
        }

        [Fact]
        public void LowPassRemovesAFastSineAndHighPassRemovesAnOffset()
        {
            // Cut-offs in Hz, sample interval in µs. 250 kHz (4 samples a period) under a 20 kHz
            // low-pass loses nearly all of its ±1000 swing.
            short[] fast = new short[512];
            for (int i = 0; i < fast.Length; i++)
            {
                fast[i] = (short)(2048 + 1000 * Math.Sin(2 * Math.PI * i / 4.0));
            }
            short[] lowPassed = new short[512];
            _algorithm.filterWave(fast, lowPassed, 1, false, 0, true, 20000, 512);
            for (int i = 200; i < 512; i++)
            {
                Assert.InRange(lowPassed[i], 2048 - 100, 2048 + 100);
            }

            // A step of +500 over the zero line under a 10 kHz high-pass decays back to the line.
            short[] step = new short[512];
            for (int i = 0; i < step.Length; i++)
            {
                step[i] = (short)(i < 100 ? 2048 : 2548);
            }
            short[] highPassed = new short[512];
            _algorithm.filterWave(step, highPassed, 1, true, 10000, false, 0, 512);
            Assert.InRange(highPassed[511], 2048 - 20, 2048 + 20);
        }

        [Fact]
        public void NoFilterLeavesTheWave()
        {
            short[] wave = { 2048, 3000, 1000, 2048, 2500, 1500, 2048, 2048 };
            short[] result = new short[wave.Length];

            _algorithm.filterWave(wave, result, 1, false, 0, false, 0, wave.Length);

            Assert.Equal(wave, result);
        }
    }
}
