/*
 * Exercises the processing calls of CAppFileController on files holding one section, plus the
 * static zoom stepping of CDisplaySet. Several tests call twice or keep a copy of the input. This
 * shows that results are derived from stored originals (WaveDataCopy, DepthCopy, the picked time
 * index) rather than piled onto the last result.
 */
using System;
using System.Linq;
using TELLEVIK.Models.FileFormat;
using TELLEVIK.Models.Setting;
using Xunit;

namespace TELLEVIK.Tests
{
    /// <summary>
    /// The work behind the processing commands: filtering, time correction, the depth offset and
    /// the zoom steps.
    /// </summary>
    public class ProcessingTests
    {
        /// <summary>
        /// Wraps one section in a new controller, so section index 0 in the calls below refers to
        /// it.
        /// </summary>
        private static CAppFileController FileWith(CCklSection section)
        {
            CAppFileController file = new CAppFileController();
            file.LstCCklSection.Add(section);
            return file;
        }

        [Fact]
        public void FilteringTakesKilohertzAndStartsFromTheOriginalWave()
        {
            // 10 kHz sampled every 1 µs passes a 20 kHz low-pass nearly whole; taken as 20 Hz it
            // would be wiped out.
            short[] original = new short[512];
            for (int i = 0; i < original.Length; i++)
            {
                original[i] = (short)(2048 + 1000 * Math.Sin(2 * Math.PI * i / 100.0));
            }
            // A separate copy is kept because WaveData and WaveDataCopy start as the same array.
            // The asserts then show that filtering wrote a new array and left the shared input
            // unchanged.
            short[] kept = (short[])original.Clone();
            CCklTestPoint point = new CCklTestPoint { WaveData = original, WaveDataCopy = original, Gain = 1, IsValid = true };
            CCklSection section = new CCklSection { SamplingFrequency = 1, DatLen = 512 };
            section.TestPointList.Add(point);
            // A second point with no wave lets the filter run over a point it cannot process.
            section.TestPointList.Add(new CCklTestPoint());
            CAppFileController file = FileWith(section);

            file.filterSection(0, true, 20, false, 0);

            Assert.NotSame(original, point.WaveData);
            Assert.Equal(kept, point.WaveDataCopy);
            // Skipping 200 samples leaves out the start of the filtered wave. The remaining peak
            // must keep at least half of the 1000-count amplitude.
            Assert.InRange(point.WaveData.Skip(200).Max(), 2048 + 500, 2048 + 1200);
            Assert.Equal(512, point.ArryAData.Length);
            Assert.InRange(point.Frequence, 0, 20);
        }

        [Fact]
        public void TimeCorrectionIsSubtractedFromTheFirstArrival()
        {
            CCklSection section = new CCklSection { SamplingFrequency = 0.5f, ChannelDelay = 10 };
            section.TestPointList.Add(new CCklTestPoint { TimeIndex = 100, FirstSoundTime = 60, IsValid = true });
            section.TestPointList.Add(new CCklTestPoint { TimeIndex = 100, FirstSoundTime = 0, IsValid = false });
            CAppFileController file = FileWith(section);

            file.correctTime(0, 4);
            file.correctTime(0, 5);

            // 100·0.5 + 10 − 5: a new value replaces the last, it does not add to it.
            Assert.Equal(55, section.TestPointList[0].FirstSoundTime);
            // The invalid point is not corrected and keeps its 0.
            Assert.Equal(0, section.TestPointList[1].FirstSoundTime);
        }

        [Fact]
        public void PositionOffsetsTheOriginalDepth()
        {
            CCklSection section = new CCklSection();
            section.TestPointList.Add(new CCklTestPoint { SourDepth = 1, DepthCopy = 1 });
            CAppFileController file = FileWith(section);

            // Each offset is applied to DepthCopy, not to the current depth. So the result is 1 −
            // 0.5 = 0.5, whereas adding both offsets would give 0.8.
            file.modifyPosition(0.3f);
            file.modifyPosition(-0.5f);

            Assert.Equal(0.5f, section.TestPointList[0].SourDepth, 5);
        }

        [Fact]
        public void ZoomStepsThroughTheFactorsWithinTheirRange()
        {
            // Traced from the asserts: 5 and 7 step up to 10, 7 steps down to 5, and 20 and 1 stay
            // put as the top and bottom of the factor range.
            Assert.Equal(10, CDisplaySet.getNextZoom(5, true));
            Assert.Equal(10, CDisplaySet.getNextZoom(7, true));
            Assert.Equal(5, CDisplaySet.getNextZoom(7, false));
            Assert.Equal(20, CDisplaySet.getNextZoom(20, true));
            Assert.Equal(1, CDisplaySet.getNextZoom(1, false));
        }
    }
}
