using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using PixelFormats = System.Windows.Media.PixelFormats;
using System.Windows.Media.Imaging;
using TELLEVIK.Models;
using TELLEVIK.Models.FileFormat;
using TELLEVIK.Tools;

namespace TELLEVIK
{
    /// <summary>
    /// Drawing helpers shared by the curves, rulers and tables: the depth-to-pixel scale, the
    /// memory bitmaps GDI+ draws into, and the time, speed and depth axes.
    /// </summary>
    public static class DrawImageTool
    {
        /// <summary>
        /// Pixels per inch. The printed scale 1:Ruler holds only at 96, the value
        /// CPrintSet.MillimetersToPixels also assumes.
        /// </summary>
        public static float m_DPIX = 96f;

        /// <summary>
        /// A depth in metres drawn at scale 1:ruler, in pixels: depth·1000/ruler mm on paper.
        /// </summary>
        public static float calculatePixelHeight(float depth, int ruler)
        {
            if (ruler <= 0)
            {
                return 0;
            }
            return depth * 1000f / ruler * (m_DPIX / 25.4f);
        }

        /// <summary>
        /// The inverse of calculatePixelHeight: the depth in metres at a pixel height.
        /// </summary>
        public static float pixelToDepth(float pixel, int ruler)
        {
            return pixel / (m_DPIX / 25.4f) * ruler / 1000f;
        }

        /// <summary>
        /// Device-independent units (1/96 inch) to pixels.
        /// </summary>
        public static double IndependentdeviceToPixel(double value)
        {
            return value * m_DPIX / 96.0;
        }

        /// <summary>
        /// A length of the user interface in device-independent units, scaled to pixels.
        /// </summary>
        public static double ScaleUIPixel(double value)
        {
            return IndependentdeviceToPixel(value);
        }

        /// <summary>
        /// A white Bgr24 bitmap: its back buffer is what every caller wraps as a GDI+
        /// Format24bppRgb bitmap.
        /// </summary>
        public static WriteableBitmap CreateWriteableBitmap(int width, int height, double dpiX, double dpiY)
        {
            WriteableBitmap bitmap = new WriteableBitmap(width, height, dpiX, dpiY, PixelFormats.Bgr24, null);
            byte[] white = new byte[bitmap.BackBufferStride * height];
            for (int i = 0; i < white.Length; i++)
            {
                white[i] = 255;
            }
            bitmap.WritePixels(new System.Windows.Int32Rect(0, 0, width, height), white, bitmap.BackBufferStride, 0);
            return bitmap;
        }

        /// <summary>
        /// Writes the image to the file as a BMP.
        /// </summary>
        public static void CreateThumbnail(string path, BitmapSource image)
        {
            BmpBitmapEncoder encoder = new BmpBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                encoder.Save(stream);
            }
        }

        /// <summary>
        /// The image scaled to the size, drawn with the program's quality settings. The source
        /// image is released, as the callers keep only the result.
        /// </summary>
        public static System.Drawing.Image resizeImage(System.Drawing.Image image, System.Windows.Size size)
        {
            int width = Math.Max(1, (int)size.Width);
            int height = Math.Max(1, (int)size.Height);
            Bitmap result = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(result))
            {
                graphics.InterpolationMode = App.MINTERPOLATIONMODE;
                graphics.SmoothingMode = App.MSMOOTHINGMODE;
                graphics.CompositingQuality = App.MCOMPOSITINGQUALITY;
                graphics.DrawImage(image, 0, 0, width, height);
            }
            image.Dispose();
            return result;
        }

        /// <summary>
        /// The time axis in µs, from the channel delay to delay + dataLen·interval, along the
        /// bottom edge y: ticks rise from y, labels stand above them. It spans width from x, or
        /// to the edge of the drawing when that comes first. isContainsTriangle adds an arrow head.
        /// </summary>
        public static void DrawXRuler(Graphics g, float x, float y, float width, float channelDelay, int dataLen, float interval,
                                      float ruleHeight, float borderThickness, bool isContainsTriangle, System.Drawing.Font font, Pen pen, SolidBrush brush)
        {
            float right = Math.Min(x + width, g.VisibleClipBounds.Right - borderThickness);
            float timeLength = dataLen * interval;
            if (timeLength <= 0 || right <= x)
            {
                return;
            }
            float pixelRatio = (right - x) / timeLength;
            g.DrawLine(pen, x, y, right, y);
            float endTime = channelDelay + timeLength;
            float labelWidth = g.MeasureString(endTime.ToString("F0"), font).Width * 2;
            DrawXTicks(g, pen, brush, font, x, y, ruleHeight, pixelRatio, channelDelay, endTime, NiceStep(labelWidth / pixelRatio), "F0");
            if (isContainsTriangle)
            {
                g.DrawLine(pen, right, y, right - 2 * ruleHeight, y - ruleHeight);
                g.DrawLine(pen, right, y, right - 2 * ruleHeight, y + ruleHeight);
            }
        }

        /// <summary>
        /// The speed axis from speedStart to speedEnd at pixelRatioX pixels per unit, starting at
        /// x. It takes three rule heights below y, its baseline at the bottom, labels above y,
        /// at least minSpacing pixels apart. isDrawBaseLine draws the baseline, which a table
        /// header's cell border gives otherwise.
        /// </summary>
        public static void DrawTopSpeedRuler(Graphics g, float x, float y, int minSpacing, float right, bool isDrawBaseLine, int ruleHeight,
                                             float pixelRatioX, float speedStart, float speedEnd, System.Drawing.Font font)
        {
            if (pixelRatioX <= 0 || speedEnd <= speedStart)
            {
                return;
            }
            using (Pen pen = new Pen(System.Drawing.Color.Black, 1))
            using (SolidBrush brush = new SolidBrush(System.Drawing.Color.Black))
            {
                float baseY = y + 3 * ruleHeight;
                if (isDrawBaseLine)
                {
                    g.DrawLine(pen, x, baseY, x + (speedEnd - speedStart) * pixelRatioX, baseY);
                }
                float labelWidth = g.MeasureString(speedEnd.ToString("0.##"), font).Width;
                float bigStep = NiceStep(Math.Max(minSpacing, labelWidth * 1.5f) / pixelRatioX);
                DrawXTicks(g, pen, brush, font, x, baseY, ruleHeight, pixelRatioX, speedStart, speedEnd, bigStep, "0.##");
            }
        }

        /// <summary>
        /// The frame of the speed-depth plot: from the depth axis (left margin plus two rule
        /// margins) to the right margin, from the top margin to the bottom margin.
        /// </summary>
        public static void DrawSpeedTableBorder(Graphics g, int imageWidth, int imageHeight, int left, int top, int bottom, int right, Pen pen, int ruleMargin)
        {
            float x = left + 2 * ruleMargin;
            g.DrawRectangle(pen, x, top, imageWidth - right - x, imageHeight - bottom - top);
        }

        /// <summary>
        /// The depth axis of the speed-depth plot: a line at x + 2·ruleHeight from top over
        /// height, depth d at top + (d − startDepth)/(move/1000)·pixelRatioY, ticks to the left and
        /// labels (m, two decimals) at least minSpacing pixels apart.
        /// </summary>
        public static void DrawVHCurveYaxis(Graphics g, float startDepth, float endDepth, float moveMm, float height, float ruleHeight,
                                            float x, float top, float borderThickness, Pen pen, System.Drawing.Font font, int minSpacing, float pixelRatioY)
        {
            float axisX = x + 2 * ruleHeight;
            g.DrawLine(pen, axisX, top, axisX, top + height);
            float move = moveMm / 1000f;
            if (move <= 0 || pixelRatioY <= 0 || endDepth <= startDepth)
            {
                return;
            }
            float pixelPerMetre = pixelRatioY / move;
            float bigStep = NiceStep(Math.Max(minSpacing, g.MeasureString("0", font).Height * 2) / pixelPerMetre);
            float smallStep = bigStep / 5;
            using (SolidBrush brush = new SolidBrush(System.Drawing.Color.Black))
            {
                for (long k = (long)Math.Ceiling(startDepth / smallStep - 1e-3); k * smallStep <= endDepth + smallStep / 100; k++)
                {
                    float d = k * smallStep;
                    float py = top + (d - startDepth) * pixelPerMetre;
                    if (py > top + height + borderThickness)
                    {
                        break;
                    }
                    bool isBig = k % 5 == 0;
                    g.DrawLine(pen, axisX - (isBig ? 2 * ruleHeight : ruleHeight), py, axisX, py);
                    if (isBig)
                    {
                        string text = d.ToString("F2");
                        SizeF size = g.MeasureString(text, font);
                        g.DrawString(text, font, brush, axisX - 2 * ruleHeight - size.Width, py - size.Height / 2);
                    }
                }
            }
        }

        /// <summary>
        /// The speed-depth curve: speed v at startX + (v − speedStart)/(speedEnd − speedStart)·width,
        /// kept within the plot, depth on the axis of DrawVHCurveYaxis. Segments join consecutive
        /// valid test points only.
        /// </summary>
        public static void DrawVHCurve(Graphics g, float width, float moveMm, float height, float startDepth, float endDepth, float speedStart, float speedEnd,
                                       float startX, float top, float borderThickness, List<CDataTableInfo> speeds, List<CCklTestPoint> points,
                                       float ruleHeight, Pen pen, float pixelRatioY)
        {
            float move = moveMm / 1000f;
            if (move <= 0 || speedEnd <= speedStart)
            {
                return;
            }
            float bottom = top + height;
            Func<int, PointF> toPoint = i =>
            {
                float px = startX + (speeds[i].WaveVelocityDifference - speedStart) / (speedEnd - speedStart) * width;
                float py = top + (speeds[i].Depth - startDepth) / move * pixelRatioY;
                return new PointF(Math.Min(Math.Max(px, startX), startX + width), Math.Min(py, bottom));
            };
            int count = Math.Min(speeds.Count, points.Count);
            for (int i = 0; i < count - 1; i++)
            {
                if (points[i].IsValid && points[i + 1].IsValid)
                {
                    g.DrawLine(pen, toPoint(i), toPoint(i + 1));
                }
            }
        }

        /// <summary>
        /// Ticks rising from the baseline y for the values from start to end, one every fifth of
        /// bigStep, twice as high and labelled on the multiples of bigStep.
        /// </summary>
        private static void DrawXTicks(Graphics g, Pen pen, System.Drawing.Brush brush, System.Drawing.Font font, float x, float y, float ruleHeight,
                                       float pixelRatio, float start, float end, float bigStep, string format)
        {
            float smallStep = bigStep / 5;
            for (long k = (long)Math.Ceiling(start / smallStep - 1e-3); k * smallStep <= end + smallStep / 100; k++)
            {
                float v = k * smallStep;
                float px = x + (v - start) * pixelRatio;
                bool isBig = k % 5 == 0;
                g.DrawLine(pen, px, y, px, y - (isBig ? 2 * ruleHeight : ruleHeight));
                if (isBig)
                {
                    string text = v.ToString(format);
                    SizeF size = g.MeasureString(text, font);
                    g.DrawString(text, font, brush, px - size.Width / 2, y - 2 * ruleHeight - size.Height);
                }
            }
        }

        /// <summary>
        /// The smallest step of 1, 2 or 5 times a power of ten that is at least the given span.
        /// </summary>
        private static float NiceStep(float span)
        {
            if (span <= 0 || float.IsNaN(span) || float.IsInfinity(span))
            {
                return 1;
            }
            double power = Math.Pow(10, Math.Floor(Math.Log10(span)));
            foreach (double factor in new double[] { 1, 2, 5, 10 })
            {
                if (factor * power >= span)
                {
                    return (float)(factor * power);
                }
            }
            return (float)(10 * power);
        }
    }
}
