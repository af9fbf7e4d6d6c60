// 替身：Excel 的自动化对象 Excel.Application(本机无 Excel，Mono 也无 COM)。
// 只含 src/ExceloutNet.cs 在导出时按名称调用的成员；单元格存在内存中，SaveAs 把第一个工作表写成
// UTF-8 文本：一行一行，单元格之间用制表符分隔。没有窗口，也不写真正的 xls。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace Excel
{
    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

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

        public void SaveAs(string Filename)
        {
            File.WriteAllLines(Filename, Worksheets[1].Cells.Select(row => string.Join("\t", row)), Encoding.UTF8);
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
