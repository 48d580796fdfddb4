/*
 * Checks automatic first-arrival picking on one section with three points: a sine that rises out
 * of small noise, a flat wave that already has values, and an invalid point. Only the first point
 * should be picked and counted. Its time index becomes the sample where the wave starts, and its
 * first-sound time becomes that index times the sampling interval plus the channel delay.
 */
using System;
using TELLEVIK.Models.FileFormat;
using Xunit;

namespace TELLEVIK.Tests
{
    public class FirstArrivalTests
    {
        [Fact]
        public void AutomaticInterpretationPicksWhereTheWaveLeavesItsNoise()
        {
            // Noise of ±3 counts around the 2048 zero line, then the wave from sample 150.
            short[] wave = new short[512];
            for (int i = 0; i < wave.Length; i++)
            {
                // The sine starts at phase 0.3, so sample 150 already sits about 236 counts above
                // 2048 (800·sin 0.3), far outside the ±3 noise band.
                wave[i] = (short)(i < 150 ? 2048 + (i % 7) - 3 : 2048 + 800 * Math.Sin(2 * Math.PI * (i - 150) / 20.0 + 0.3));
            }
            short[] flat = new short[512];
            Array.Fill(flat, (short)2048);
            CCklSection section = new CCklSection { SamplingFrequency = 0.5f, ChannelDelay = 10, DatLen = 512 };
            section.TestPointList.Add(new CCklTestPoint { WaveData = wave, IsValid = true });
            section.TestPointList.Add(new CCklTestPoint { WaveData = flat, IsValid = true, TimeIndex = 40, FirstSoundTime = 30 });
            section.TestPointList.Add(new CCklTestPoint { IsValid = false });
            CAppFileController file = new CAppFileController();
            file.LstCCklSection.Add(section);

            int nCount = file.autoPickFirstArrivals();

            // The flat wave yields no pick and the invalid point has no wave, so the count is 1.
            Assert.Equal(1, nCount);
            Assert.Equal(150, section.TestPointList[0].TimeIndex);
            // 150·0.5 + 10 = 85.
            Assert.Equal(150 * 0.5f + 10, section.TestPointList[0].FirstSoundTime);
            // A wave with no start keeps its values.
            Assert.Equal(40, section.TestPointList[1].TimeIndex);
            Assert.Equal(30, section.TestPointList[1].FirstSoundTime);
        }
    }
}
