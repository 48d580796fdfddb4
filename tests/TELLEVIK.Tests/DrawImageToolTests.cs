using Xunit;

namespace TELLEVIK.Tests
{
    public class DrawImageToolTests
    {
        [Fact]
        public void DepthToPixelsAtTheRulerScaleAndBack()
        {
            // 2 m at 1:100 is 20 mm on paper; at 96 px per inch that is 20·96/25.4 = 75.59 px.
            Assert.Equal(75.5906, DrawImageTool.calculatePixelHeight(2, 100), 3);
            Assert.Equal(0, DrawImageTool.calculatePixelHeight(0, 100));
            Assert.Equal(2, DrawImageTool.pixelToDepth(DrawImageTool.calculatePixelHeight(2, 100), 100), 4);
            // The same 20 mm at 1:400 stand for 8 m.
            Assert.Equal(8, DrawImageTool.pixelToDepth(75.5906f, 400), 3);
        }
    }
}
