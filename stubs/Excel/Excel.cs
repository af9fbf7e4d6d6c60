// 替身：Excel 的自动化对象 Excel.Application(本机无 Excel，Mono 也无 COM)。
// 只含 src/ExceloutNet.cs 在导出时按名称调用的成员；单元格存在内存中，SaveAs 按 FileFormat 用 NPOI
// 把第一个工作表写成 .xls 或 .xlsx 工作簿，或写成 UTF-8 的逗号分隔文本。没有窗口。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Excel
{
    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        /// <summary>
        /// In this stub, DisplayAlerts and Visible are only stored. In Excel they suppress prompts
        /// and show the window.
        /// </summary>
        public bool DisplayAlerts { get; set; } = true;

        public bool Visible { get; set; }

        //替身没有进程可退出
        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        public Workbook Add()
        {
            return new Workbook();
        }
    }

    public class Workbook
    {
        public Worksheets Worksheets { get; } = new Worksheets();

        //FileFormat 取 Excel 的 XlFileFormat：56 为 Excel 97-2003 工作簿(.xls)，6 为逗号分隔文本，
        //不给时如 Excel 2007 以后的默认格式，写成 .xlsx 工作簿
        public void SaveAs(string Filename, object FileFormat = null)
        {
            List<List<string>> cells = Worksheets[1].Cells;
            // This stub writes comma-separated text as UTF-8. Excel saves xlCSV in the system ANSI
            // code page.
            if (Equals(FileFormat, 6))
            {
                File.WriteAllLines(Filename, cells.Select(row => string.Join(",", row.Select(Quote))), Encoding.UTF8);
                return;
            }
            IWorkbook book = Equals(FileFormat, 56) ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            ISheet sheet = book.CreateSheet("Sheet1");
            for (int i = 0; i < cells.Count; i++)
            {
                IRow row = sheet.CreateRow(i);
                for (int j = 0; j < cells[i].Count; j++)
                {
                    // Every cell is stored as text here, so numbers come out as strings. Excel
                    // keeps numeric values as numbers.
                    row.CreateCell(j).SetCellValue(cells[i][j]);
                }
            }
            using (FileStream stream = File.Create(Filename))
            {
                book.Write(stream);
            }
        }

        //含逗号、引号或换行的单元格加引号，引号双写
        static string Quote(string sCell)
        {
            return sCell.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? sCell : "\"" + sCell.Replace("\"", "\"\"") + "\"";
        }
    }

    public class Worksheets
    {
        readonly Worksheet[] m_sheets = { new Worksheet() };

        //索引从1开始
        public Worksheet this[int Index]
        {
            get { return m_sheets[Index - 1]; }
        }
    }

    public class Worksheet
    {
        //单元格，行、列从0开始
        internal readonly List<List<string>> Cells = new List<List<string>>();

        //按地址取区域，如 "A2:G3"
        [IndexerName("Range")]
        public Range this[string Cell1]
        {
            get { return new Range(this, Cell1); }
        }

        internal void Put(int nRow, int nCol, object value)
        {
            while (Cells.Count <= nRow)
            {
                Cells.Add(new List<string>());
            }
            List<string> row = Cells[nRow];
            while (row.Count <= nCol)
            {
                row.Add("");
            }
            row[nCol] = Convert.ToString(value);
        }
    }

    public class Range
    {
        readonly Worksheet m_sheet;
        readonly int m_nRow, m_nCol;

        internal Range(Worksheet sheet, string sAddress)
        {
            m_sheet = sheet;
            string sCell = sAddress.Split(':')[0];
            int n = 0;
            for (; char.IsLetter(sCell[n]); n++)
            {
                m_nCol = m_nCol * 26 + char.ToUpper(sCell[n]) - 'A' + 1;
            }
            m_nRow = int.Parse(sCell.Substring(n));
        }

        //一维数组填一行，二维数组填一块，从区域左上角起
        public object Value
        {
            // This stub writes the whole array from the top-left cell whatever the address's
            // extent, while Excel fills exactly the cells of the range.
            set
            {
                Array values = (Array)value;
                if (values.Rank == 1)
                {
                    for (int j = 0; j < values.Length; j++)
                    {
                        m_sheet.Put(m_nRow - 1, m_nCol - 1 + j, values.GetValue(j));
                    }
                    return;
                }
                for (int i = 0; i < values.GetLength(0); i++)
                {
                    for (int j = 0; j < values.GetLength(1); j++)
                    {
                        m_sheet.Put(m_nRow - 1 + i, m_nCol - 1 + j, values.GetValue(i, j));
                    }
                }
            }
        }
    }
}
