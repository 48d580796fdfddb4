/*
 * Writes a one-row result table to a temporary .xlsx through ExcelHelper.OutputDataTableToExcel,
 * reopens it read-only with the Open XML SDK, and checks the header captions, the merged header
 * cells and the values in the data row. The header takes rows 1 and 2, so the one data row lands
 * on row 3, with NumberIndex in A, Depth in B, TimeSectionS1 in F and WaveVelocityDifference in H.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using TELLEVIK.Models;
using TELLEVIK.Tools.OutPut;
using Xunit;

namespace TELLEVIK.Tests
{
    public class ExcelExportTests
    {
        [Fact]
        public void ResultTableIsWrittenAsAWorkbook()
        {
            // With the invariant culture, 0.25 formatted by the current culture reads "0.25"
            // rather than "0,25", which B3 is compared with.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            string path = Path.Combine(Path.GetTempPath(), "table-" + Path.GetRandomFileName() + ".xlsx");
            List<CDataTableInfo> rows = new List<CDataTableInfo>
            {
                new CDataTableInfo { NumberIndex = 0, Depth = 0.25f, SpanSectionS0 = 600, TimeSectionS0 = 160, SpanSectionS1 = 800, TimeSectionS1 = 200, TimeDifference = 40, WaveVelocityDifference = 5 }
            };

            Assert.True(ExcelHelper.OutputDataTableToExcel(path, rows));

            using (SpreadsheetDocument document = SpreadsheetDocument.Open(path, false))
            {
                WorksheetPart sheet = document.WorkbookPart.WorksheetParts.Single();
                // Keys are cell references such as "A1"; ToDictionary throws on a repeated
                // reference, so each cell must be written only once.
                Dictionary<string, Cell> cells = sheet.Worksheet.Descendants<Cell>().ToDictionary(c => c.CellReference.Value);
                Assert.Equal("测点序号", cells["A1"].InnerText);
                Assert.Equal("波速差\nkm/s", cells["H1"].InnerText);
                Assert.Equal(8, sheet.Worksheet.Descendants<MergeCell>().Count());
                Assert.Equal("A1:A2", sheet.Worksheet.Descendants<MergeCell>().First().Reference.Value);
                Assert.Equal("0", cells["A3"].CellValue.Text);
                Assert.Equal("0.25", cells["B3"].CellValue.Text);
                Assert.Equal("200", cells["F3"].CellValue.Text);
                Assert.Equal("5", cells["H3"].CellValue.Text);
            }
            File.Delete(path);
        }
    }
}
