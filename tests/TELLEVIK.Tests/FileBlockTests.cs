/*
 * Round-trips blocks of CAppFileController's data files by calling its non-public writers and
 * readers through reflection. Write runs a named writer against a fresh temporary FileStream and
 * returns the bytes it left; Parse passes such bytes through getDicParaBytes and stores the result
 * in the m_dicPara field, where the read methods then look for their blocks. A round trip is
 * therefore Write on one controller, then Parse and a read call on a new one. The other tests
 * drive single writers or helpers on their own.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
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
    public class FileBlockTests
    {
        static FileBlockTests()
        {
            // Without this provider .NET Core has only a few encodings, so a code-page encoding
            // requested from Encoding.GetEncoding would throw. The static constructor runs once,
            // before the first test of the class.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        private static object Call(CAppFileController file, string name, params object[] args)
        {
            // GetMethod with NonPublic | Instance finds only non-public instance methods, so a
            // public or static name gives null and a NullReferenceException, and an overloaded
            // name throws AmbiguousMatchException. An exception inside the method arrives wrapped
            // in TargetInvocationException.
            return typeof(CAppFileController).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(file, args);
        }

        private static byte[] Write(CAppFileController file, string name, params object[] args)
        {
            string path = Path.GetTempFileName();
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                // The stream goes first, so every writer called through Write must take the
                // FileStream as its first parameter.
                List<object> all = new List<object> { fs };
                all.AddRange(args);
                Call(file, name, all.ToArray());
            }
            // Read only after the using block has closed the stream, so everything the writer
            // buffered is on disk.
            byte[] bytes = File.ReadAllBytes(path);
            File.Delete(path);
            return bytes;
        }

        /// <summary>A written block, split as OpenFile splits a file, becomes the file's blocks.</summary>
        private static void Parse(CAppFileController file, byte[] block)
        {
            typeof(CAppFileController).GetField("m_dicPara", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(file, Call(file, "getDicParaBytes", block));
        }

        [Fact]
        public void CurveSettingsReadBackAsWritten()
        {
            CAppFileController written = new CAppFileController();
            written.CCklFileData.initAnalysisSet();
            written.CCklFileData.TSet.Manual = true;
            byte[] block = Write(written, "writeCurveInfo");

            CAppFileController read = new CAppFileController();
            // Set true before reading, so the false asserted below shows that the reader replaced
            // it with the written value.
            read.CCklFileData.VSet.Manual = true;
            Parse(read, block);
            Call(read, "readAnalysisSetInfo");

            Assert.False(read.CCklFileData.VSet.Manual);
            Assert.True(read.CCklFileData.TSet.Manual);
            // The default 50000 is written 9 bytes wide.
            Assert.Equal(50000, read.CCklFileData.PsdSet.Max);
        }

        [Fact]
        public void LayersReadBackAsWritten()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            CAppFileController written = new CAppFileController();
            written.LstCklLeftLayers.Add(new CCklLeftLayer { LayerBottomDepth = 5, GeotechnicalProperties = "粉砂\r\n夹粘土" });
            written.LstCklRightLayers.Add(new CCklRightLayer { Depth = 5, PoissonRatio = 0.25f });
            byte[] block = Write(written, "writem_rulerInfo");

            CAppFileController read = new CAppFileController();
            Parse(read, block);
            Call(read, "readAnalysisParams");

            // A description typed over two lines is saved on one; the ratio keeps its fraction.
            Assert.Equal("粉砂夹粘土", read.LstCklLeftLayers.Single().GeotechnicalProperties);
            Assert.Equal(0.25f, read.LstCklRightLayers.Single().ParamPoissonRatio, 5);
        }

        [Fact]
        public void FileTypeIsTheExtensionInEitherCase()
        {
            CAppFileController file = new CAppFileController();
            // Upper, lower and mixed case give the same type; the CHD extension gives Error.
            Assert.Equal(OpenFileType.CHT, Call(file, "GetFileType", "D:\\data\\p1.cht"));
            Assert.Equal(OpenFileType.CHT, Call(file, "GetFileType", "D:\\CHARTS\\p1.CHT"));
            Assert.Equal(OpenFileType.CHA, Call(file, "GetFileType", "p1.Cha"));
            Assert.Equal(OpenFileType.Error, Call(file, "GetFileType", "p1.CHD"));
        }

        [Fact]
        public void WaveDataFileIsNamedWithoutTheExtensionOnly()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;

            // Only the last extension is replaced, so the dot inside "ZK1.5" stays in the name.
            Call(new CAppFileController(), "WriteCHDFile", Path.Combine(folder, "ZK1.5.CHT"));

            // The writer joins the folder and the name with a backslash, as on Windows.
            string written = folder + "\\ZK1.5.CHD";
            Assert.True(File.Exists(written));
            File.Delete(written);
            Directory.Delete(folder);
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
            // The row is fixed-width text; the 1024 expected below equals the size of both nonzero
            // offsets in this wave.
            string row = (string)Call(file, "getRayInfoSIRow", section, 0, 1, false, false);

            byte[] bytes = File.ReadAllBytes(path);
            File.Delete(path);
            // Each sample is saved as its offset from 2048: 2048, 3072 and 1024 become 0, 1024 and
            // −1024, read back as two-byte shorts.
            Assert.Equal(new short[] { 0, 1024, -1024 }, new[] { BitConverter.ToInt16(bytes, 0), BitConverter.ToInt16(bytes, 2), BitConverter.ToInt16(bytes, 4) });
            // SI (2) + depths and times (7 × 8) put AbsMax at byte 58.
            Assert.Equal("1024.0", row.Substring(58, 8).Trim());
        }

        [Fact]
        public void OneSectionFileKeepsItsRayBlock()
        {
            // The section parameter block, skipped likewise, reaches App.SECMAX.
            CAppFileController file = new CAppFileController();
            CCklSection section = new CCklSection { IsValid = true, CrossD = 600, DatLen = 4 };
            section.TestPointList.Add(new CCklTestPoint { SourDepth = 1, WaveData = new short[4], IsValid = true });
            file.LstCCklSection.Add(section);

            string rayPara = Encoding.ASCII.GetString(Write(file, "writeRayParaInfo", false, false));

            Assert.StartsWith("WHRSM_CrsHlDat_RayPara:", rayPara);
            // Four pieces after splitting at CRLF means three line breaks in the block.
            Assert.Equal(4, rayPara.Split("\r\n").Length);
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
            // 1024 counts over the 2048 zero line at gain 2 is 500 mV, and 20·log10(500000) ≈
            // 113.9794 dB.
            wave[160] = 3072;
            CCklSection section = new CCklSection { SamplingFrequency = 0.5f, ChannelDelay = 10, DatLen = 256, ChannelGain = 2 };
            section.TestPointList.Add(new CCklTestPoint { AmplitudeTime = 90, WaveData = wave });
            // 1000 µs is sample (1000 − 10) / 0.5 = 1980, far past the 256 samples; the last
            // sample is 2048, on the zero line, so 0 dB is expected.
            section.TestPointList.Add(new CCklTestPoint { AmplitudeTime = 1000, WaveData = wave });

            float[] amplitudes = new Algorithm().CalAArry(section);

            Assert.Equal(113.9794, amplitudes[0], 3);
            // Past the end, the last sample is read.
            Assert.Equal(0, amplitudes[1]);
        }
    }
}
