/*
 * Checks a string round trip through a FileStream and the numeric comparison of digit runs in
 * mixed sorting. It also checks that the MyDictionaryComparerInt comparer finds a stored integer
 * key and rejects a missing one.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace TELLEVIK.Tests
{
    /// <summary>The shared helpers that touch no WPF type.</summary>
    public class SharedHelperTests
    {
        [Fact]
        public void StringWrittenToAStreamReadsBackWhole()
        {
            string path = Path.GetTempFileName();
            FileStream fs = new FileStream(path, FileMode.Create);
            // The text mixes Chinese characters with ASCII. Both calls take the stream by ref, and
            // Position is reset to 0 between them so the read starts at the written bytes.
            ShareElement.WriteString(ref fs, "桩号A12");
            fs.Position = 0;

            ShareElement.ReadString(ref fs, out string read);

            fs.Dispose();
            File.Delete(path);
            Assert.Equal("桩号A12", read);
        }

        [Fact]
        public void MixedSortComparesDigitRunsByValueWhateverTheirLength()
        {
            // CompareString returns true when the first string sorts after the second: 10 is
            // greater than 9 even though "1" < "9" as characters.
            Assert.True(ShareElement.CompareString("a10", "a9"));
            // These 14-digit runs are beyond the int range, yet the last digit must still decide
            // the order.
            Assert.False(ShareElement.CompareString("P20261214093000", "P20261214093001"));
            Assert.True(ShareElement.CompareString("P20261214093001", "P20261214093000"));
        }

        [Fact]
        public void IntegerKeyComparerFindsAStoredKey()
        {
            Dictionary<int, string> map = new Dictionary<int, string>(new MyDictionaryComparerInt());
            map.Add(3, "three");

            Assert.True(map.ContainsKey(3));
            Assert.False(map.ContainsKey(4));
        }
    }
}
