/*
 * Tests CAppFileController's static completionRayInfo, which pads a list of measured points with
 * invalid filler points at a fixed depth step from 0 down to the pile length, and its private
 * deletePoint, which removes points deeper than a given depth.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TELLEVIK.Models.FileFormat;
using Xunit;

namespace TELLEVIK.Tests
{
    public class FillerPointTests
    {
        [Fact]
        public void PointsAreFilledFromTheTopAndDownToThePileLength()
        {
            List<CCklTestPoint> points = new[] { 1.0f, 1.25f, 1.5f }
                .Select(d => new CCklTestPoint { SourDepth = d, IsValid = true }).ToList();

            List<CCklTestPoint> result = CAppFileController.completionRayInfo(points, 1.5f, 2.0f, 256, 0.25f, 10, 2, 1);

            List<CCklTestPoint> fillers = result.Where(p => !p.IsValid).ToList();
            // With a 0.25 step, fillers go at 0 to 0.75 above the first measured point at 1.0, and
            // at 1.75 and 2.0 below the last at 1.5, the pile length itself included. The depths
            // are sorted because only which fillers exist is checked, not their order.
            Assert.Equal(new[] { 0f, 0.25f, 0.5f, 0.75f, 1.75f, 2.0f }, fillers.Select(p => p.SourDepth).OrderBy(d => d));
            Assert.All(fillers, p =>
            {
                Assert.Null(p.WaveData);
                Assert.Equal(256, p.ArryAData.Length);
                Assert.Equal(1, p.SectionIndex);
                Assert.Equal(10, p.Delay);
            });
        }

        [Fact]
        public void FillersKeepTheirStepWhereTheDecimalSeparatorIsAComma()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma as its decimal separator. The old culture is put back before the
            // assertion, so a failing check leaves no later test running under de-DE.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            List<CCklTestPoint> points = new List<CCklTestPoint> { new CCklTestPoint { SourDepth = 0.5f, IsValid = true } };

            List<CCklTestPoint> result = CAppFileController.completionRayInfo(points, 0.5f, 1.0f, 256, 0.25f, 10, 2, 0);

            CultureInfo.CurrentCulture = culture;
            Assert.Equal(new[] { 0f, 0.25f, 0.5f, 0.75f, 1.0f }, result.Select(p => p.SourDepth).OrderBy(d => d));
        }

        [Fact]
        public void OnlyPointsBelowThePileLengthAreCut()
        {
            List<CCklTestPoint> points = new[] { 2.0f, 1.0f, 1.5f }
                .Select(d => new CCklTestPoint { SourDepth = d, IsValid = true }).ToList();

            // deletePoint edits the list in place: 2.0 lies below 1.6 and is removed, while 1.0
            // and 1.5 keep their given order.
            typeof(CAppFileController).GetMethod("deletePoint", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(new CAppFileController(), new object[] { points, 1.6f });

            Assert.Equal(new[] { 1.0f, 1.5f }, points.Select(p => p.SourDepth));
        }

        [Fact]
        public void NoMoveAddsNoPoint()
        {
            List<CCklTestPoint> points = new List<CCklTestPoint> { new CCklTestPoint { SourDepth = 1, IsValid = true } };

            // With a step of 0, no filler is placed above or below the single point. The test can
            // only finish if a zero step does not loop forever.
            Assert.Single(CAppFileController.completionRayInfo(points, 1, 3, 256, 0, 10, 2, 0));
        }
    }
}
