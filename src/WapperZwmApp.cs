/*
 * Loads the BOM field table once, at construction, into two parallel lists whose indexes match.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Zwcadm
{
    //明细表字段表：字段名称及对应的表头
    public class WapperZwmApp
    {
        //明细表字段名称，按列顺序
        public List<string> listNames = new List<string>();

        //表头，与字段名称顺序相同
        public List<string> listLabels = new List<string>();

        //从插件所在目录的BomFields.txt读取字段表，每行一列：名称=表头
        public WapperZwmApp()
        {
            // The file is looked up beside the plugin assembly rather than in the working
            // directory, and a missing file throws.
            string sPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "BomFields.txt");
            foreach (string sLine in File.ReadAllLines(sPath, Encoding.UTF8))
            {
                int nPos = sLine.IndexOf('=');
                // Lines without '=' or starting with it are skipped. For example, "PARTNO = 代号"
                // gives the name PARTNO and the heading 代号.
                if (nPos > 0)
                {
                    listNames.Add(sLine.Substring(0, nPos).Trim());
                    listLabels.Add(sLine.Substring(nPos + 1).Trim());
                }
            }
        }
    }
}
