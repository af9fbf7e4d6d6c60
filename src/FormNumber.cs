/*
 * A fixed modal dialog whose buttons close it with OK or Cancel; Value parses the typed count only
 * when it is read.
 */
using System.Windows.Forms;

namespace ZwcadmPlugins_ExceloutNet
{
    //输入导出套数的对话框
    public partial class FormNumber : Form
    {
        public FormNumber()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 导出的套数，输入不是整数时抛出异常
        /// </summary>
        public int Value
        {
            get
            {
                return int.Parse(textBoxNumber.Text);
            }
        }
    }
}
