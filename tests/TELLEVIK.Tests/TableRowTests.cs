/*
 * Builds sections of points 0.25 apart in depth from lists of first-sound times. It checks the
 * rows CAppFileController.createDataTableInfos produces: one row per point of the first section,
 * with its index and depth. Each row also holds the span, time and speed differences against the
 * same point of the second section. Equal times, filler points and empty following sections give
 * no speed.
 */
using System.Collections.Generic;
using TELLEVIK.Models;
using TELLEVIK.Models.FileFormat;
using Xunit;

namespace TELLEVIK.Tests
{
    /// <summary>
    /// The test-point table behind MainWindow.getTableItemSource and modifyDataTableItem.
    /// </summary>
    public class TableRowTests
    {
        /// <summary>
        /// CrossD is the section's span, and point i gets depth i·0.25 with times[i] as its
        /// first-sound time.
        /// </summary>
        private static CCklSection Section(float crossD, params float[] times)
        {
            CCklSection section = new CCklSection { CrossD = crossD };
            for (int i = 0; i < times.Length; i++)
            {
                // A time of 0 stands for a filler point: no wave, not valid.
                section.TestPointList.Add(new CCklTestPoint { SourDepth = i * 0.25f, FirstSoundTime = times[i], IsValid = times[i] > 0, WaveData = times[i] > 0 ? new short[4] : null });
            }
            return section;
        }

        [Fact]
        public void OneRowPerPointWithTheDifferenceSpeed()
        {
            // Row 0 pairs 160 with 200, row 1 pairs 150 with 150, and row 2 pairs two filler
            // points.
            List<CCklSection> sections = new List<CCklSection> { Section(600, 160, 150, 0), Section(800, 200, 150, 0) };

            List<CDataTableInfo> rows = CAppFileController.createDataTableInfos(sections);

            Assert.Equal(3, rows.Count);
            // |600 − 800| mm over |160 − 200| µs = 5 km/s.
            Assert.Equal(1, rows[1].NumberIndex);
            Assert.Equal(0.25f, rows[1].Depth);
            Assert.Equal(200, rows[0].SpanDifference);
            Assert.Equal(40, rows[0].TimeDifference);
            Assert.Equal(5, rows[0].WaveVelocityDifference);
            // Equal times and filler points have no speed.
            Assert.Equal(0, rows[1].WaveVelocityDifference);
            Assert.Equal(0, rows[2].WaveVelocityDifference);
            // A filler point's missing wave shows up as a null WaveS0Data.
            Assert.Null(rows[2].WaveS0Data);
        }

        [Fact]
        public void NoSectionsOrEmptySectionsGiveNoRows()
        {
            Assert.Empty(CAppFileController.createDataTableInfos(new List<CCklSection>()));

            List<CCklSection> merged = new List<CCklSection> { Section(600, 160) };
            for (int i = 1; i < 10; i++)
            {
                // Nine empty sections follow the first. They add no rows, and the lone point has
                // no second time to form a speed.
                merged.Add(new CCklSection());
            }
            List<CDataTableInfo> rows = CAppFileController.createDataTableInfos(merged);
            Assert.Single(rows);
            Assert.Equal(0, rows[0].WaveVelocityDifference);
        }
    }
}
