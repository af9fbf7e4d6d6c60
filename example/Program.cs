// 示例：代替宿主(中望机械)调用插件。从命令行所给的制表符分隔文本读入明细表(第一行为字段名称，
// 其后每行一行明细)，经 IProjectFrameworkAddin 调用明细表导出，并打印结果。
using System;
using System.IO;
using System.Text;
using ZwcadmPlugins_ExceloutNet;
using ZwmPEBridgePluginsLib;

namespace ExceloutNetExample
{
    public static class Program
    {
        //把明细表文本的各行填入宿主的集合
        public static PEBomCollections ReadBom(string[] lines)
        {
            // The first line gives the field names. Each later line needs at least as many
            // tab-separated values as there are names, or values[j] throws
            // IndexOutOfRangeException; any extra values are ignored.
            string[] names = lines[0].Split('\t');
            PEBomCollections boms = new PEBomCollections();
            for (int i = 1; i < lines.Length; i++)
            {
                string[] values = lines[i].Split('\t');
                PEBomCollection bom = new PEBomCollection();
                for (int j = 0; j < names.Length; j++)
                {
                    // Every row gets one PEBom per name, even for an empty value: the line "\t12"
                    // under NOTE and COMPTWT gives NOTE the value "".
                    bom.Add(new PEBom { BomName = names[j], BomValue = values[j] });
                }
                boms.Add(bom);
            }
            return boms;
        }

        [STAThread]
        static void Main(string[] args)
        {
            // args[0] is the path of the UTF-8 text file; running with no argument throws here.
            PEBomCollections boms = ReadBom(File.ReadAllLines(args[0], Encoding.UTF8));
            PETitleCollection titles = new PETitleCollection();
            string sErrorMsg = "";
            // The plugin reports the outcome through this ref value, which is printed as a
            // BSucceeded name, with 0 meaning NotSucceeded.
            int bSucceeded = 0;
            IProjectFrameworkAddin addin = new ExcelOut();
            addin.CallBomMenuFunction("明细表导出Excel", "", ref titles, ref boms, ref sErrorMsg, ref bSucceeded);
            Console.WriteLine("bSucceeded: " + (BSucceeded)bSucceeded);
            Console.WriteLine("bstrErrorMsg: " + sErrorMsg);
        }
    }
}
