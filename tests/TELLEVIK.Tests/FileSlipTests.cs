using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using TELLEVIK.Algorithms;
using TELLEVIK.Models.FileFormat;
using Xunit;

namespace TELLEVIK.Tests
{
    /// <summary>
    /// Reading and writing blocks of the data files. OpenFile and SaveFile reach WPF types, so
    /// the block readers and writers they call are driven directly.
    /// </summary>
    public class FileSlipTests
    {
        static FileSlipTests()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        private static object Call(CAppFileController file, string name, params object[] args)
        {
            return typeof(CAppFileController).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(file, args);
        }

        private static byte[] Write(CAppFileController file, string name, params object[] args)
        {
            string path = Path.GetTempFileName();
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                List<object> all = new List<object> { fs };
                all.AddRange(args);
                Call(file, name, all.ToArray());
            }
            byte[] bytes = File.ReadAllBytes(path);
            File.Delete(path);
            return bytes;
        }

        [Fact]
        public void CurveSettingsReadBackAsWritten()
        {
            CAppFileController written = new CAppFileController();
            written.CCklFileData.initAnalysisSet();
            written.CCklFileData.TSet.Manual = true;
            byte[] block = Write(written, "writeCurveInfo");

            CAppFileController read = new CAppFileController();
            read.CCklFileData.VSet.Manual = true;
            typeof(CAppFileController).GetField("m_dicPara", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(read, Call(read, "getDicParaBytes", block));
            Call(read, "readAnalysisSetInfo");

            Assert.False(read.CCklFileData.VSet.Manual);
            Assert.True(read.CCklFileData.TSet.Manual);
            // The default 50000 is written 9 bytes wide.
            Assert.Equal(50000, read.CCklFileData.PsdSet.Max);
        }

        [Fact]
        public void SavedSamplesAndAbsMaxAreTheFileValues()
        {
            CCklSection section = new CCklSection { DatLen = 3 };
            section.TestPointList.Add(new CCklTestPoint { WaveData = new short[] { 2048, 3072, 1024 }, IsValid = true });
            CAppFileController file = new CAppFileController();
            file.LstCCklSection.Add(section);
            string path = Path.GetTempFileName();

            Call(file, "WriteSingleCHDFile", path, 0, 0);
            string row = (string)Call(file, "getRayInfoSIRow", section, 0, 1, false, false);

            byte[] bytes = File.ReadAllBytes(path);
            File.Delete(path);
            Assert.Equal(new short[] { 0, 1024, -1024 }, new[] { BitConverter.ToInt16(bytes, 0), BitConverter.ToInt16(bytes, 2), BitConverter.ToInt16(bytes, 4) });
            // SI (2) + depths and times (7 × 8) put AbsMax at byte 58.
            Assert.Equal("1024.0", row.Substring(58, 8).Trim());
        }

        [Fact]
        public void ReadingAnotherFileClearsTheLayers()
        {
            CAppFileController file = new CAppFileController();
            file.LstCklLeftLayers.Add(new CCklLeftLayer());
            file.LstCklRightLayers.Add(new CCklRightLayer());

            Call(file, "ClearCPRTByteMessage");

            Assert.Empty(file.LstCklLeftLayers);
            Assert.Empty(file.LstCklRightLayers);
        }

        [Fact]
        public void SingleWaveOfTheSecondSectionIsSectionZeroInItsFile()
        {
            CAppFileController file = new CAppFileController();
            for (int i = 0; i < 2; i++)
            {
                CCklSection section = new CCklSection { SectionIndex = i, CrossD = 600 };
                section.TestPointList.Add(new CCklTestPoint { WaveData = new short[4], IsValid = true });
                file.LstCCklSection.Add(section);
            }

            string block = Encoding.ASCII.GetString(Write(file, "writeSingleRayParaInfo", 1, 0));

            Assert.StartsWith("0 ", block.Split("\r\n")[2]);
        }

        [Fact]
        public void AmplitudeStatisticsReadTheSampleAtTheAmplitudeTime()
        {
            // 0.5 µs a sample and 10 µs delay: 90 µs is sample 160.
            short[] wave = new short[256];
            Array.Fill(wave, (short)2048);
            wave[160] = 3072;
            CCklSection section = new CCklSection { SamplingFrequency = 0.5f, ChannelDelay = 10, DatLen = 256, ChannelGain = 2 };
            section.TestPointList.Add(new CCklTestPoint { AmplitudeTime = 90, WaveData = wave });
            section.TestPointList.Add(new CCklTestPoint { AmplitudeTime = 1000, WaveData = wave });

            float[] amplitudes = new Algorithm().CalAArry(section);

            Assert.Equal(113.9794, amplitudes[0], 3);
            // Past the end, the last sample is read.
            Assert.Equal(0, amplitudes[1]);
        }
    }
}
