/*
 * Draws a horizontal speed ruler into an off-screen WriteableBitmap and shows that bitmap
 * stretched over the element. setValue only stores the speed range and rows. A redraw is queued on
 * the dispatcher when the element is resized, when IsReDraw becomes true, or when a property whose
 * metadata carries the sample option changes. The queued RefreshStaff runs PrepareDraw to compute
 * sizes and pixel ratios, then DrawBitMap to reuse or recreate the bitmap and paint a white
 * background and the top ruler through System.Drawing. It then invalidates the element and clears
 * IsReDraw. Nothing is drawn while the application file is closed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing;
using System.Linq;
using System.Threading;
using TELLEVIK.Tools;
using System.Windows.Media.Imaging;
using System.Runtime.CompilerServices;
using TELLEVIK.Models.FileFormat;
using TELLEVIK.Models;

namespace TELLEVIK.Views.Curve
{
    public class CDividingRule : FrameworkElement
    {
        #region 构造函数

        public CDividingRule()
        {
        }

        #endregion

        //内存绘图

        protected int nRuleHeightPx = 3;

        WriteableBitmap _waveSpeedDepthBitmap;

        /// <summary>
        /// Set when a refresh is queued and cleared when RefreshStaff starts. Several sample-option
        /// changes that arrive before the dispatcher runs therefore queue one refresh, not many.
        /// </summary>
        bool _bsampleStatusDirty = false;

        private static readonly int FFONTSIZE = 16;

        private static readonly string SFONTFAMILY = "微软雅黑";

        /// <summary>
        /// Pixels per speed unit horizontally and per data row vertically, recomputed by
        /// PrepareDraw. They keep their last values when PrepareDraw returns early.
        /// </summary>
        private float _fpixelRatioX = 1;
        private float _fpixelRatioY = 1;
        /// <summary>
        /// 采样状态是否有改变，是否重绘的标识
        /// </summary>
        public bool IsReDraw
        {
            get { return (bool)GetValue(IsReDrawProperty); }
            set { SetValue(IsReDrawProperty, value); }
        }

        public static readonly DependencyProperty IsReDrawProperty =
            DependencyProperty.Register("IsReDraw", typeof(bool), typeof(CSpeedDepthCurve),
            new SampleMetadata(false, SampleMetadataOptions.SampleOption));


        int _nActualHeight;
        int _nActualWidth;
        float _fLeftMargin;
        float _fTopMargin;
        private float _fBorderThickness = 1;
        /// <summary>
        /// 属性改变的回调函数
        /// </summary>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.NewValue == e.OldValue)
            {
                return;
            }

            var propName = e.Property.Name;
            // Property changes are ignored until the application file is open, so neither a resize
            // nor IsReDraw draws anything before that.
            if (!App.CAppFile.IsOpen)
            {
                return;
            }
            if (string.Compare(propName, "ActualHeight") == 0
                || string.Compare(propName, "ActualWidth") == 0)
            {
                _bsampleStatusDirty = true;
                // Queued on the dispatcher rather than run inline, so the property change returns
                // at once and the redraw runs later on the UI thread.
                this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(this.RefreshStaff));
            }
            else if (string.Compare(propName, "IsReDraw") == 0 && this.IsReDraw)
            {
                // Only a change to true triggers a redraw. RefreshStaff sets IsReDraw back to
                // false, so setting it true again after setValue queues the next redraw.
                this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(this.RefreshStaff));
            }
            else
            {
                var metadata = e.Property.GetMetadata(typeof(WaveCurveMessage)) as SampleMetadata;
                // A second sample-option change that arrives before RefreshStaff runs finds the
                // flag already set and queues nothing.
                if (metadata != null
                    && (metadata.Options & SampleMetadataOptions.SampleOption) == SampleMetadataOptions.SampleOption
                    && !_bsampleStatusDirty)
                {
                    _bsampleStatusDirty = true;
                    this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(this.RefreshStaff));
                }
            }
        }

        private List<CDataTableInfo> m_lstSpeedDepthInfos = new List<CDataTableInfo>();
        float m_fSpeedStart;
        /// <summary>
        /// The range defaults to 0 to 10 until setValue replaces it; PrepareDraw divides the width
        /// by end minus start.
        /// </summary>
        float m_fSpeedEnd = 10;
        #region 覆盖函数
        /// <summary>
        /// This is the main drawing code
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            //绘制速度衰减背景
            if (_waveSpeedDepthBitmap != null)
            {
                // Stretches the cached bitmap to the current render size. While the bitmap is
                // null, as after a zero-sized CreateBitmap, only the base rendering happens.
                drawingContext.DrawImage(_waveSpeedDepthBitmap, new Rect(0, 0, RenderSize.Width, RenderSize.Height));
            }
            base.OnRender(drawingContext);
        }

        private void RefreshStaff()
        {
            // Cleared first so that property changes raised during the redraw can queue another
            // one.
            _bsampleStatusDirty = false;
            this.PrepareDraw();
            this.DrawBitMap();
            this.InvalidateVisual();
            this.IsReDraw = false;
        }

        /// <summary>
        /// 设置值
        /// </summary>
        public void setValue(List<CDataTableInfo> cSpeedDepthInfos, float start, float end)
        {
            // Only stores the values; the bitmap changes on the next RefreshStaff, for example
            // after IsReDraw is set true.
            m_lstSpeedDepthInfos = cSpeedDepthInfos;
            m_fSpeedStart = start;
            m_fSpeedEnd = end;
        }
        float startX;
        float startY;
        /// <summary>
        /// 准备绘图参数
        /// </summary>
        private void PrepareDraw()
        {
            _fLeftMargin = 0;
            _fTopMargin = 20;
            //像素高和宽
            this._nActualHeight = (int)this.ActualHeight;
            _nActualWidth = (int)this.ActualWidth;

            // Returns before the ratios are recomputed when the file is closed, the height is zero
            // or the section list has at most one entry. The sizes read above still reach
            // CreateBitmap.
            if (!App.CAppFile.IsOpen || _nActualHeight == 0
                || App.CAppFile.LstCCklSection.Count <= 1) // App 没有打开
                return;
            //计算出像素的宽高
            this._fpixelRatioX = (_nActualWidth - _fLeftMargin) / (m_fSpeedEnd - m_fSpeedStart);
            this._fpixelRatioY = (_nActualHeight - _fTopMargin) / (m_lstSpeedDepthInfos.Count() + 2);
            startX = _fLeftMargin;
            startY = _fTopMargin;
        }

        /// <summary>
        /// 画速度衰减曲线
        /// </summary>
        private void DrawBitMap()
        {
            this.CreateBitmap();

            if (_waveSpeedDepthBitmap == null)
                return;
            // The back buffer must stay locked while GDI+ writes to it. The System.Drawing Bitmap
            // wraps that memory directly using the bitmap's stride and 24-bit RGB pixels, so no
            // pixels are copied.
            _waveSpeedDepthBitmap.Lock();
            var blackBrush = new SolidBrush(System.Drawing.Color.Black);
            System.Drawing.Font font = new System.Drawing.Font(SFONTFAMILY, 7);

            using (var bitmap = new Bitmap(_nActualWidth, _nActualHeight, _waveSpeedDepthBitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, _waveSpeedDepthBitmap.BackBuffer))
            {
                using (var backBufferGraphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    // 抗锯齿
                    backBufferGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;

                    // 背景色
                    var backgroundBrush = System.Drawing.Color.White;
                    // Every pixel is painted white, and then the ruler is drawn at y = 20 − 3 × 3
                    // = 11 px, three tick heights above the top margin.
                    backBufferGraphics.Clear(backgroundBrush);

                    //绘制顶部刻度
                    DrawImageTool.DrawTopSpeedRuler(backBufferGraphics, startX, _fTopMargin - 3 * nRuleHeightPx, 40, _nActualWidth, true, nRuleHeightPx, _fpixelRatioX, m_fSpeedStart, m_fSpeedEnd, font);
                    backBufferGraphics.Flush();
                    backBufferGraphics.Dispose();
                }
                bitmap.Dispose();
            }
            // Marks the whole area as changed before Unlock so WPF picks up the new pixels on the
            // next render.
            _waveSpeedDepthBitmap.AddDirtyRect(new System.Windows.Int32Rect(0, 0, _nActualWidth, _nActualHeight));
            _waveSpeedDepthBitmap.Unlock();

            blackBrush.Dispose();
            font.Dispose();
        }

        /// <summary>
        /// 创建位图
        /// </summary>
        private void CreateBitmap()
        {
            // A zero or negative size drops the bitmap, so DrawBitMap returns early and OnRender
            // draws nothing of its own.
            if (0 >= _nActualWidth || 0 >= _nActualHeight)
            {
                _waveSpeedDepthBitmap = null;
                GC.Collect();
                return;
            }
            var pixelWidth = _waveSpeedDepthBitmap == null ? 0 : _waveSpeedDepthBitmap.PixelWidth;
            var pixelHeight = _waveSpeedDepthBitmap == null ? 0 : _waveSpeedDepthBitmap.PixelHeight;
            // Keeps the existing bitmap when its pixel size already matches. Otherwise the old one
            // is released and a collection forced before a new 96-DPI bitmap is allocated.
            if (pixelWidth == _nActualWidth && pixelHeight == _nActualHeight)
                return;
            _waveSpeedDepthBitmap = null;
            GC.Collect();
            _waveSpeedDepthBitmap = DrawImageTool.CreateWriteableBitmap(_nActualWidth, _nActualHeight, 96, 96);
        }

        #endregion
    }
}
