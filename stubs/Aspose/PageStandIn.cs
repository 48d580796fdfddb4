// Part of the stand-in for Aspose.Words: what needs a layout engine. Pages are not laid out, so
// the XPS package has one blank A4 page per page and a page saved as an image is a blank BMP of
// the page's size. Pictures are kept as PNG bytes taken when they are inserted.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Aspose.Words
{
    internal static class PageStandIn
    {
        private const string XPS = "http://schemas.microsoft.com/xps/2005/06";

        /// <summary>A valid XPS package of blank pages the size of the page set-up.</summary>
        internal static void SaveXps(string fileName, int pageCount, PageSetup setup)
        {
            File.Delete(fileName);
            using (ZipArchive zip = ZipFile.Open(fileName, ZipArchiveMode.Create))
            {
                Add(zip, "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">"
                    + "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>"
                    + "<Default Extension=\"fdseq\" ContentType=\"application/vnd.ms-package.xps-fixeddocumentsequence+xml\"/>"
                    + "<Default Extension=\"fdoc\" ContentType=\"application/vnd.ms-package.xps-fixeddocument+xml\"/>"
                    + "<Default Extension=\"fpage\" ContentType=\"application/vnd.ms-package.xps-fixedpage+xml\"/></Types>");
                Add(zip, "_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                    + "<Relationship Id=\"R0\" Type=\"http://schemas.microsoft.com/xps/2005/06/fixedrepresentation\" Target=\"/FixedDocumentSequence.fdseq\"/></Relationships>");
                Add(zip, "FixedDocumentSequence.fdseq", "<FixedDocumentSequence xmlns=\"" + XPS + "\"><DocumentReference Source=\"/Documents/1/FixedDocument.fdoc\"/></FixedDocumentSequence>");
                StringBuilder pages = new StringBuilder();
                for (int i = 1; i <= pageCount; i++)
                {
                    pages.Append("<PageContent Source=\"/Documents/1/Pages/" + i + ".fpage\"/>");
                    Add(zip, "Documents/1/Pages/" + i + ".fpage", string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        "<FixedPage xmlns=\"{0}\" Width=\"{1:F1}\" Height=\"{2:F1}\" xml:lang=\"zh-CN\"></FixedPage>", XPS, setup.PageWidth / 72 * 96, setup.PageHeight / 72 * 96));
                }
                Add(zip, "Documents/1/FixedDocument.fdoc", "<FixedDocument xmlns=\"" + XPS + "\">" + pages + "</FixedDocument>");
            }
        }

        private static void Add(ZipArchive zip, string name, string content)
        {
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
            {
                writer.Write(content);
            }
        }

        /// <summary>A white 24-bit BMP of the page at 96 dpi.</summary>
        internal static void SaveBmp(string fileName, PageSetup setup)
        {
            int width = (int)Math.Round(setup.PageWidth / 72 * 96);
            int height = (int)Math.Round(setup.PageHeight / 72 * 96);
            int stride = (width * 3 + 3) / 4 * 4;
            using (BinaryWriter writer = new BinaryWriter(File.Create(fileName)))
            {
                writer.Write((byte)'B');
                writer.Write((byte)'M');
                writer.Write(54 + stride * height);
                writer.Write(0);
                writer.Write(54);
                writer.Write(40);
                writer.Write(width);
                writer.Write(height);
                writer.Write((short)1);
                writer.Write((short)24);
                writer.Write(0);
                writer.Write(stride * height);
                writer.Write(3780);
                writer.Write(3780);
                writer.Write(0);
                writer.Write(0);
                byte[] row = new byte[stride];
                Array.Fill(row, (byte)255);
                for (int y = 0; y < height; y++)
                {
                    writer.Write(row);
                }
            }
        }

        /// <summary>
        /// The picture as PNG, drawn on white at twice its size in pixels, so that a metafile
        /// keeps its detail.
        /// </summary>
        internal static byte[] ToPng(Image image, double width, double height)
        {
            int pixelWidth = Math.Max(1, (int)(width / 72 * 96 * 2));
            int pixelHeight = Math.Max(1, (int)(height / 72 * 96 * 2));
            using (Bitmap bitmap = new Bitmap(pixelWidth, pixelHeight))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (MemoryStream stream = new MemoryStream())
            {
                graphics.Clear(Color.White);
                graphics.DrawImage(image, 0, 0, pixelWidth, pixelHeight);
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
