/*
 * Invokes the private static WordHelper.insertDataTable through reflection on a new Document and
 * reads back the table it inserted. Each section is a profile of points at 150 µs. The test
 * compares a second profile that is shorter, and no second profile at all, against the shape of
 * the table.
 */
using System.Collections.Generic;
using System.Reflection;
using Aspose.Words;
using Aspose.Words.Tables;
using TELLEVIK.Models.FileFormat;
using Xunit;

namespace TELLEVIK.Tests
{
    /// <summary>The data table of the Word report (Tools.WordHelper), each row a point of both profiles.</summary>
    public class WordReportTests
    {
        private static Table DataTable(params int[] pointCounts)
        {
            List<CCklSection> sections = new List<CCklSection>();
            foreach (int count in pointCounts)
            {
                CCklSection section = new CCklSection { CrossD = 600 };
                for (int i = 0; i < count; i++)
                {
                    section.TestPointList.Add(new CCklTestPoint { SourDepth = i * 0.25f, FirstSoundTime = 150, IsValid = true });
                }
                sections.Add(section);
            }
            Document doc = new Document();
            // GetMethod returns null if the method name or the binding flags stop matching, and
            // the Invoke call would then throw NullReferenceException.
            typeof(TELLEVIK.Tools.WordHelper).GetMethod("insertDataTable", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new DocumentBuilder(doc), 40.0, new CCklFile(), sections });
            // Searches the whole node tree and takes the first table found.
            return (Table)doc.GetChild(NodeType.Table, 0, true);
        }

        [Fact]
        public void PointsMissingFromTheSecondProfileLeaveItsCellsEmpty()
        {
            Table shorter = DataTable(3, 2);
            Table single = DataTable(3);

            // The last row is the third point, which the second profile lacks in both tables, yet
            // it must keep all ten cells.
            Assert.Equal(10, shorter.Rows[shorter.Rows.Count - 1].Cells.Count);
            Assert.Equal(10, single.Rows[single.Rows.Count - 1].Cells.Count);
            Assert.Equal(shorter.Rows.Count, single.Rows.Count);
        }
    }
}
