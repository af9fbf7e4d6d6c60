using System;
using System.IO;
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
            Assert.Equal((int)BSucceeded.NotSucceeded, Host.Export(new[] { "PARTNO" }, out sErrorMsg));
            Assert.Equal("没有数据可以导出!", sErrorMsg);
        }

        [Fact]
        public void ExportsEveryRowUnderItsHeadingWithQuantityAndWeightMultiplied()
        {
            string sFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls");
            string[] bom =
            {
                "NOTE\tCOMPTWT\tRELQTY\tPARTNO",
                "焊接\t6.5\t2\tZJ-01-02",
                "\t12\t若干\tZJ-01-03",
                "\t0.48\t8\tGB/T 5782",
            };
            string sErrorMsg;
            Assert.Equal((int)BSucceeded.Succeeded, Host.Export(bom, out sErrorMsg, "3", sFile));
            Assert.Equal(new[]
            {
                "代号\t名称\t数量\t材料\t单重\t总重\t备注",
                "ZJ-01-02\t\t6\t\t\t19.5\t焊接",
                "ZJ-01-03\t\t0\t\t\t36\t",
                "GB/T 5782\t\t24\t\t\t1.44\t",
            }, File.ReadAllLines(sFile));
            File.Delete(sFile);
        }

        [Fact]
        public void FieldMissingFromTheTableFails()
        {
            string sErrorMsg;
            string[] bom = { "PARTNO\tWEIGHT", "ZJ-01-02\t3.25" };
            Assert.Equal((int)BSucceeded.NotSucceeded, Host.Export(bom, out sErrorMsg, "3", Path.Combine(Path.GetTempPath(), "unknown-field.xls")));
            Assert.Equal("获取明细表信息失败", sErrorMsg);
        }
    }

    public class FormNumberTests
    {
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
