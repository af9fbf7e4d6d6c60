/*
 * Drives the plugin end to end through Host.Export, passing BOM text and scripted dialog answers,
 * then checks the BSucceeded code and error message. Successful exports are also checked by
 * reading the written file back. The cases are a BOM with no rows, a field missing from the table,
 * cancelling or leaving empty each dialog, and export to both .xls and .csv.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using ZwmPEBridgePluginsLib;
using Xunit;

namespace ExceloutNet.Tests
{
    public class ExcelOutTests
    {
        [Fact]
        public void EmptyBomHasNothingToExport()
        {
            string sErrorMsg;
            // A header line alone gives zero rows, so no dialog is expected and no answers are
            // passed.
            Assert.Equal((int)BSucceeded.NotSucceeded, Host.Export(new[] { "PARTNO" }, out sErrorMsg));
            Assert.Equal("没有数据可以导出!", sErrorMsg);
        }

        [Theory]
        [InlineData(".xls")]
        [InlineData(".csv")]
        public void ExportsEveryRowUnderItsHeadingWithQuantityAndWeightMultiplied(string sExt)
        {
            // A fresh GUID name keeps the save dialog from meeting an existing file.
            string sFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + sExt);
            string[] bom =
            {
                "NOTE\tCOMPTWT\tRELQTY\tPARTNO",
                "焊接\t6.5\t2\tZJ-01-02",
                "\t12\t若干\tZJ-01-03",
                "\t0.48\t8\tGB/T 5782",
            };
            string sErrorMsg;
            // "3" answers the count dialog and sFile answers the save dialog.
            Assert.Equal((int)BSucceeded.Succeeded, Host.Export(bom, out sErrorMsg, "3", sFile));
            // Columns follow the heading row, not the input order. With 3 sets, RELQTY 2 becomes 6
            // and the non-numeric 若干 becomes 0, while COMPTWT 6.5 becomes a total weight of 19.5
            // (6.5 × 3).
            Assert.Equal(new[]
            {
                "代号\t名称\t数量\t材料\t单重\t总重\t备注",
                "ZJ-01-02\t\t6\t\t\t19.5\t焊接",
                "ZJ-01-03\t\t0\t\t\t36\t",
                "GB/T 5782\t\t24\t\t\t1.44\t",
            }, sExt == ".xls" ? ReadXls(sFile) : File.ReadAllLines(sFile).Select(sLine => sLine.Replace(',', '\t')));
            File.Delete(sFile);
        }

        //.xls 须是 Excel 97-2003 工作簿，按行读出，单元格之间用制表符分隔
        static IEnumerable<string> ReadXls(string sFile)
        {
            using (FileStream stream = File.OpenRead(sFile))
            {
                ISheet sheet = new HSSFWorkbook(stream).GetSheetAt(0);
                return Enumerable.Range(0, sheet.LastRowNum + 1).Select(i => string.Join("\t", sheet.GetRow(i).Cells.Select(cell => cell.StringCellValue))).ToList();
            }
        }

        [Fact]
        public void FieldMissingFromTheTableFails()
        {
            string sErrorMsg;
            string[] bom = { "PARTNO\tWEIGHT", "ZJ-01-02\t3.25" };
            // WEIGHT is expected not to be in the field table, so export fails before a file is
            // checked.
            Assert.Equal((int)BSucceeded.NotSucceeded, Host.Export(bom, out sErrorMsg, "3", Path.Combine(Path.GetTempPath(), "unknown-field.xls")));
            Assert.Equal("获取明细表信息失败", sErrorMsg);
        }
    }

    public class FormNumberTests
    {
        /// <summary>
        /// Each test answers the count dialog first and, if that succeeds, the save dialog.
        /// </summary>
        static readonly string[] Bom = { "PARTNO\tRELQTY", "ZJ-01-02\t2" };

        [Fact]
        public void CancelInTheNumberDialog()
        {
            string sErrorMsg;
            Assert.Equal((int)BSucceeded.NotSucceeded, Host.Export(Bom, out sErrorMsg, Host.Cancel));
            Assert.Equal("取消操作", sErrorMsg);
        }

        [Fact]
        public void EmptyNumber()
        {
            string sErrorMsg;
            // An empty count makes int.Parse throw, which the plugin is expected to report as an
            // input error.
            Assert.Equal((int)BSucceeded.NotSucceeded, Host.Export(Bom, out sErrorMsg, ""));
            Assert.Equal("输入的值错误，请输入正确的数字", sErrorMsg);
        }

        [Fact]
        public void CancelInTheSaveDialog()
        {
            string sErrorMsg;
            Assert.Equal((int)BSucceeded.NotSucceeded, Host.Export(Bom, out sErrorMsg, "3", Host.Cancel));
            Assert.Equal("用户取消操作", sErrorMsg);
        }
    }
}
