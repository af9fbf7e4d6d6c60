/*
 * Exports a bill-of-materials table from the host application to a spreadsheet file by driving
 * Excel through late-bound COM automation. ExcelOut is exposed to COM as an add-in. It checks the
 * input, asks the user for a multiplier and a file path, copies the host's rows into a string
 * matrix keyed by field name, and scales the quantity and weight columns. It then starts Excel or
 * attaches to a running copy, adds a workbook, writes a header row and the matrix as two block
 * assignments, saves the file and shows it. The wrappers share one base class that reaches COM
 * members by name through reflection, and each wrapper holds the Excel wrapper so that saving can
 * toggle DisplayAlerts on the application.
 */
using System;
using ZwmPEBridgePluginsLib;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;

namespace ZwcadmPlugins_ExceloutNet
{
    //EXCEL应用程序基本类
    class ExcelBaseObject : IDisposable
    {
        /// <summary>
        /// The underlying COM object that every InvokeMember call targets; it is null until a
        /// constructor or StartUp assigns it.
        /// </summary>
        protected Object m_excelObject;
        /// <summary>
        /// The shared application wrapper, passed down from Excel to each collection, workbook,
        /// sheet and range, so that Workbook.Save can reach DisplayAlerts.
        /// </summary>
        protected Excel m_app;

        //调用成员方法
        internal object InvokeMember(String sName, BindingFlags invokeAttr, object[] args)
        {
            try
            {
                Type appType = m_excelObject.GetType();
                // Late binding: for a COM object, InvokeMember on its runtime type dispatches by
                // name through IDispatch, so no interop assembly is needed, and a wrong member
                // name only fails at run time.
                return appType.InvokeMember(sName, invokeAttr, null, m_excelObject, args);
            }
            catch (Exception)
            {
                // A bare throw rethrows the original exception with its stack intact, so callers
                // such as CallBomMenuFunction see the real COM error text.
                throw;
            }
        }

        /// <summary>
        /// 调用函数
        /// </summary>
        /// <param name="sName">函数名称</param>
        /// <param name="args">函数参数</param>
        /// <returns></returns>
        internal Object InvokeMethod(String sName, object[] args)
        {
            return InvokeMember(sName, BindingFlags.InvokeMethod, args);
        }

        /// <summary>
        /// 设置属性值
        /// </summary>
        /// <param name="sName">属性名称</param>
        /// <param name="value">属性值</param>
        internal void SetProperty(String sName, object value)
        {
            InvokeMember(sName, BindingFlags.SetProperty, new Object[] { value });
        }

        /// <summary>
        /// 获取属性值
        /// </summary>
        /// <param name="sName">属性名称</param>
        /// <returns>属性值</returns>
        internal object GetProperty(String sName)
        {
            return InvokeMember(sName, BindingFlags.GetProperty, null);
        }

        /// <summary>
        /// 获取数组型的属性信
        /// </summary>
        /// <param name="sName">names</param>
        /// <param name="Index">索引值 or Item(Index) </param>
        /// <returns></returns>
        internal object GetProperty(string sName, object Index)
        {
            // Passes the index as the single argument of a parameterised property, as in Item(1)
            // on a collection or Range("A1:E1") on a sheet.
            return InvokeMember(sName, BindingFlags.GetProperty, new object[1] { Index });
        }

        //释放Com对象的使用
        public void Dispose()
        {
            if (m_excelObject != null && Marshal.IsComObject(m_excelObject))
            {
                // Decrements the runtime-callable wrapper's reference count once, so Excel can
                // shut down when no other references remain.
                Marshal.ReleaseComObject(m_excelObject);
            }
        }
    }

    //EXCEL类
    class Excel : ExcelBaseObject
    {
        //EXCEL APP程序ID标识符
        const string sProgId = "Excel.Application";

        // EXCEL应用程序类型
        public Type m_appType;

        //是否创建EXCEL
        bool m_bCreated;

        //工作簿集合
        Workbooks m_workbooks;

        //EXCEL 初始化
        public Excel()
        {
            try
            {
                // Returns null when the ProgID is not registered, which CallBomMenuFunction checks
                // before any startup attempt.
                m_appType = Type.GetTypeFromProgID(Excel.sProgId);
            }
            catch (NotImplementedException)
            {
                //无COM激活(如Mono)时，取同目录下的Excel替身
                m_appType = Type.GetType(Excel.sProgId + ", Excel");
            }
        }

        /// <summary>
        /// The user32 function that brings a window to the foreground; the Visible setter uses it
        /// after Excel is shown.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);

        /// <summary>
        /// EXCEL应用程序启动
        /// </summary>
        internal bool StartUp()
        {
            try
            {
                // The flag stays false when an already running Excel is reused, so that Quit later
                // leaves the user's own instance open.
                m_bCreated = false;
                // First tries to attach to a running Excel, and falls back to launching a new
                // instance only if that throws.
                m_excelObject = Marshal.GetActiveObject(Excel.sProgId);
            }
            catch (Exception)
            {
                m_excelObject = Activator.CreateInstance(m_appType);
                m_bCreated = true;
            }
            // The application wrapper points m_app at itself, so that child wrappers created from
            // it share the same DisplayAlerts target.
            m_app = this;
            return null != m_excelObject;
        }

        /// <summary>
        /// 获取和设置excel可见属性
        /// </summary>
        internal bool Visible
        {
            get
            {
                return (bool)GetProperty("Visible");
            }
            set
            {
                SetProperty("Visible", value);
                // The window is raised only for a real COM instance, because the Hwnd lookup and
                // the Win32 call need a genuine Excel window.
                if (value && Marshal.IsComObject(m_excelObject))
                {
                    SwitchToThisWindow(this.Hwnd, false);
                }
            }
        }

        internal void Close()
        {
            Marshal.FinalReleaseComObject(m_app);
        }

        private IntPtr Hwnd
        {
            get
            {
                // Excel reports its window handle as an integer property, which is wrapped here
                // for the Win32 call.
                return new IntPtr((int)GetProperty("Hwnd"));
            }
        }

        /// <summary>
        /// 退出EXCEL应用程序
        /// </summary>
        internal void Quit()
        {
            // Nothing was started (for example, when the ProgID lookup failed), so there is
            // nothing to quit.
            if (m_excelObject == null)
            {
                return;
            }
            if (m_bCreated)
            {
                // Quits the whole application only when this code launched it.
                InvokeMethod("Quit", null);
            }
            else
            {
                // For a reused instance, closes only the workbook this export added, discarding
                // it, and leaves Excel visible for the user.
                this.Workbooks.CloseCur();
                this.Visible = true;
            }
        }

        /// <summary>
        /// EXCEL工作簿集合
        /// </summary>
        internal Workbooks Workbooks
        {
            get
            {
                // The collection is cached so that the CloseCur call in Quit sees the m_curBook
                // recorded by Add; a fresh wrapper would have no current book.
                if (m_workbooks == null)
                {
                    m_workbooks = new Workbooks(m_app, GetProperty("Workbooks"));
                }
                return m_workbooks;
            }
        }

        /// <summary>
        ///  DisplayAlerts stops or starts display of system alerts while a Visual Basic for Applications procedure is running. True to display alerts; otherwise, False. The default value is True.
        /// </summary>
        internal bool DisplayAlerts
        {
            get
            {
                return (bool)GetProperty("DisplayAlerts");
            }
            set
            {
                SetProperty("DisplayAlerts", value);
            }
        }
    }

    #region 明细表导出为Excel
    //工作簿集合类
    class Workbooks : ExcelBaseObject
    {
        //当前工作薄
        Workbook m_curBook;

        /// <summary>
        /// Wraps the Workbooks COM collection of the given application.
        /// </summary>
        public Workbooks(Excel app, Object obj)
        {
            this.m_app = app;
            this.m_excelObject = obj;
        }

        //添加一本工作簿
        internal Workbook Add()
        {
            // Records the new workbook as current, so that CloseCur can close exactly this one
            // later.
            return m_curBook = new Workbook(m_app, InvokeMethod("Add", null));
        }

        //关闭所有工作簿
        internal void Close()
        {
            InvokeMethod("Close", null);
        }

        /// <summary>
        /// 关闭当前工作薄
        /// </summary>
        internal void CloseCur()
        {
            // Any error while closing is swallowed, so that Quit can still go on to make Excel
            // visible.
            try
            {
                if (m_curBook != null)
                {
                    m_curBook.Close();
                }
            }
            catch (Exception)
            {
            }
        }
    }

    //工作簿类
    class Workbook : ExcelBaseObject
    {
        /// <summary>
        /// Wraps one COM workbook object.
        /// </summary>
        public Workbook(Excel app, Object obj)
        {
            this.m_app = app;
            this.m_excelObject = obj;
        }

        //工作表集合
        //属性Worksheets用于返回代表指定工作簿中的工作簿集合
        public Worksheets Worksheets
        {
            get
            {
                // Builds a new wrapper on each read; callers keep the result rather than reading
                // the property repeatedly.
                return new Worksheets(m_app, GetProperty("Worksheets"));
            }
        }

        /// <summary>
        /// 保存工作簿至本地磁盘
        /// </summary>
        public void Save()
        {
            InvokeMethod("Save", null);
        }

        /// <summary>
        /// 另存为操作类
        /// </summary>
        /// <param name="sPath"></param>
        public void Save(String sPath)
        {
            // The current setting is saved first, so it can be restored after suppressing Excel's
            // overwrite prompt during SaveAs.
            bool bDisplayAlerts = m_app.DisplayAlerts;

            m_app.DisplayAlerts = false;
            //按扩展名给出文件格式：.xls为Excel 97-2003工作簿(xlExcel8=56)，.csv为逗号分隔文本(xlCSV=6)，其它为Excel默认格式
            String sExt = System.IO.Path.GetExtension(sPath).ToLower();
            // The extension is lower-cased first, so "Report.XLS" also gets the .xls format code,
            // while an unknown extension passes Type.Missing and lets Excel choose.
            InvokeMethod("SaveAs", new Object[2] { sPath, sExt == ".xls" ? 56 : sExt == ".csv" ? (Object)6 : Type.Missing });
            m_app.DisplayAlerts = bDisplayAlerts;
        }

        /// <summary>
        /// 关闭当前工作薄
        /// </summary>
        internal void Close()
        {
            // Passing false as SaveChanges closes the workbook without saving and without
            // prompting.
            InvokeMethod("Close", new object[1] { false });
        }
    }

    //工作簿内工作表集合类
    class Worksheets : ExcelBaseObject
    {
        /// <summary>
        /// Wraps the Worksheets collection of a workbook.
        /// </summary>
        public Worksheets(Excel app, Object obj)
        {
            this.m_app = app;
            this.m_excelObject = obj;
        }

        /// <summary>
        /// 获取x位置处工作表
        /// </summary>
        public Worksheet this[int nIndex]
        {
            // Excel collections are 1-based, so index 1 is the first sheet.
            get { return new Worksheet(m_app, GetProperty("Item", nIndex)); }
        }
    }

    //工作表类
    class Worksheet : ExcelBaseObject
    {
        /// <summary>
        /// Wraps one COM worksheet.
        /// </summary>
        public Worksheet(Excel app, Object obj)
        {
            this.m_app = app;
            this.m_excelObject = obj;
        }

        /// <summary>
        /// 获取单元格
        /// </summary>
        public Range GetRange(string cell1, string cell2)
        {
            // Joins the two corners into an address: "A" + "1" and "E" + "1" give "A1:E1".
            return new Range(m_app, GetProperty("Range", cell1 + ":" + cell2));
        }
    }

    //工作表单元格
    class Range : ExcelBaseObject
    {
        /// <summary>
        /// Wraps a COM range, which may cover a single cell or a block.
        /// </summary>
        public Range(Excel app, object obj)
        {
            m_app = app;
            m_excelObject = obj;
        }

        /// <summary>
        /// 向单元格赋值
        /// </summary>
        /// <param name="nRow">单元格行</param>
        /// <param name="nCol">单元格列</param>
        /// <param name="value">单元格的值</param>
        public void Set(int nRow, int nCol, object value)
        {
            // Sets one cell through the range's Item accessor, using 1-based row and column
            // offsets relative to the range.
            InvokeMethod("set_Item", new object[3] { nRow, nCol, value });
        }

        /// <summary>
        /// 向指定区域为单元格赋值
        /// </summary>
        /// <param name="value"></param>
        public void SetValue(object value)
        {
            // Assigning an array to Value fills the whole range at once: a one-dimensional array
            // fills a single row, and a [rows, cols] array fills a block.
            SetProperty("Value", value);
        }
    }
    #endregion

    /// <summary>
    /// The fixed GUID and ProgID register this class for COM creation, so the host can load it as
    /// an add-in.
    /// </summary>
    [Guid("E4EB0CAB-8866-45A1-82FC-F7AA76E63846")]
    [ProgId("ZwcadmPlugins.ExceloutNet")]
    [ComVisible(true)]
    public class ExcelOut : IProjectFrameworkAddin
    {
        public ExcelOut()
        {
        }

        /// <summary>
        /// 明细表导出Excel
        /// </summary>
        /// <param name="bstrCommandName">菜单项文本</param>
        /// <param name="FileName"></param>
        /// <param name="ppPETitleCollection">获取的明细表字段标题集合</param>
        /// <param name="ppPEBomCollections">获取的明细表字段值集合</param>
        /// <param name="bstrErrorMsg">操作失败后返回的信息</param>
        /// <param name="bSucceeded">是否成功</param>
        public void CallBomMenuFunction(string bstrCommandName, string FileName, ref PETitleCollection ppPETitleCollection, ref PEBomCollections ppPEBomCollections, ref string bstrErrorMsg, ref Int32 bSucceeded)
        {
            // Rejects an empty table before any dialog is shown.
            if (ppPEBomCollections.Counts == 0)
            {
                bSucceeded = (int)BSucceeded.NotSucceeded;
                bstrErrorMsg = "没有数据可以导出!";
                return;
            }

            // Asks for a multiplier; any exception while reading its Value is reported as invalid
            // input.
            FormNumber fNumber = new FormNumber();
            DialogResult res = fNumber.ShowDialog();
            if (res != DialogResult.OK)
            {
                bSucceeded = (int)BSucceeded.NotSucceeded;
                bstrErrorMsg = "取消操作";
                return;
            }
            int nNumber = 1;
            try
            {
                nNumber = fNumber.Value;
            }
            catch (Exception)
            {
                bSucceeded = (int)BSucceeded.NotSucceeded;
                bstrErrorMsg = "输入的值错误，请输入正确的数字";
                return;
            }

            // With AddExtension set and DefaultExt "xls", a name typed without an extension is
            // saved as .xls, which then selects the .xls format in Workbook.Save.
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.AddExtension = true;
            fileDialog.DefaultExt = "xls";
            fileDialog.Filter = "Xls Files(*.xls)|*.xls|Csv Files(*.csv)|*.csv|All Files(*.*)|*.*";
            if (fileDialog.ShowDialog() != DialogResult.OK)
            {
                bSucceeded = (int)BSucceeded.NotSucceeded;
                bstrErrorMsg = "用户取消操作";
                return;
            }

            string[,] sList = null;
            Zwcadm.WapperZwmApp m_wrapper = null;

            #region 获取明细表信息
            try
            {
                // The wrapper supplies two parallel lists: listNames holds field names used to
                // locate columns, and listLabels holds header texts in the same order.
                m_wrapper = new Zwcadm.WapperZwmApp();
                //获取明细表名称、标题及值
                if (m_wrapper.listLabels.Count == 0 || m_wrapper.listLabels.Count != m_wrapper.listNames.Count)
                {
                    // Both lists must be non-empty and of equal length, because the header row is
                    // written from listLabels while data columns are placed by their index in
                    // listNames.
                    bSucceeded = (int)BSucceeded.NotSucceeded;
                    bstrErrorMsg = "获取表头失败!";
                    return;
                }
                // One matrix row per table entry; columns follow the listNames order.
                int rows = (ppPEBomCollections.Counts);
                sList = new string[rows, m_wrapper.listLabels.Count];
                for (int i = 0; i < rows; i++)
                {
                    // The host collections are 1-based, hence i + 1 and j + 1.
                    ZwmPEBridgePluginsLib.PEBomCollection peBomCollection = ppPEBomCollections.GetItem(i + 1);
                    for (int j = 0; j < peBomCollection.Counts; j++)
                    {
                        ZwmPEBridgePluginsLib.PEBom peBom = peBomCollection.GetItem(j + 1);
                        int nIndex = m_wrapper.listNames.IndexOf(peBom.BomName);//根据字段名称获取zwcadm指定字段对应的列
                        // A field name missing from listNames gives index -1, so this write throws
                        // and the catch reports that reading the table failed.
                        sList[i, nIndex] = peBom.BomValue;
                    }
                }

                //根据用户指定的参数相应增加重量及构件的值,对值进行倍增
                int nRelqty = m_wrapper.listNames.IndexOf("RELQTY");
                // The quantity and weight columns are scaled by the user's number; for example,
                // with 3 assemblies a RELQTY of "2" becomes "6".
                int nComptwt = m_wrapper.listNames.IndexOf("COMPTWT");
                for (int i = 0; i < sList.GetLength(0); i++)
                {
                    sList[i, nRelqty] = StringMultiply(sList[i, nRelqty], nNumber);
                    sList[i, nComptwt] = StringMultiply(sList[i, nComptwt], nNumber);
                }
            }
            catch (Exception)
            {
                bSucceeded = (int)BSucceeded.NotSucceeded;
                bstrErrorMsg = "获取明细表信息失败";
                return;
            }
            #endregion
            // Created outside the try block, so that the catch can call Quit on it and Dispose
            // runs on both paths.
            Excel exApp = new Excel();
            try
            {
                Workbook exWorkBook;
                if (exApp.m_appType == null)
                {
                    bSucceeded = (int)BSucceeded.NotSucceeded;
                    bstrErrorMsg = "未在您的计算机中找到Excel软件，无法导出!";
                    // Throwing sends control to the shared catch, which shows the message box,
                    // calls Quit and replaces bstrErrorMsg with the exception text.
                    throw new Exception(bstrErrorMsg);
                }
                else if (!exApp.StartUp())
                {
                    bSucceeded = (int)BSucceeded.NotSucceeded;
                    bstrErrorMsg = "Excel 软件启动失败！";
                    throw new Exception(bstrErrorMsg);
                }

                //工作簿集合对象
                Workbooks exWBooks = exApp.Workbooks;
                // Goes through the cached Workbooks wrapper, so a later Quit can close this exact
                // workbook.
                exWorkBook = exWBooks.Add();

                Worksheets exWorkSheets = exWorkBook.Worksheets;
                Worksheet exWorkSheet = exWorkSheets[1];


                // The last column letter is computed from the label count: 5 labels give 65 + 5 -
                // 1 = 69, which is 'E', so the header spans A to E.
                string startCell = "A", endCell = Convert.ToChar(65 + m_wrapper.listLabels.Count - 1).ToString();
                #region 赋值一行，设置表头
                int nlength = m_wrapper.listLabels.Count;
                object[] arr = new object[nlength];
                // The header row is written in one assignment of a one-dimensional array across
                // row 1.
                Range exRange = exWorkSheet.GetRange(startCell + "1", endCell + "1");
                for (int i = 0; i < nlength; i++)
                {
                    arr[i] = m_wrapper.listLabels[i];
                }
                exRange.SetValue(arr);
                #endregion

                #region 赋值从第二行开始，放入明细表相关内容
                // Data starts on row 2 and ends on row 1 + rowCount; for example, 3 rows and 5
                // columns give A2:E4, matching the [3, 5] matrix.
                exRange = exWorkSheet.GetRange(startCell + "2", endCell + (1 + sList.GetLength(0)).ToString());
                exRange.SetValue(sList);
                #endregion

                // Saves to the chosen path before showing Excel, so the user sees the saved file.
                exWorkBook.Save(fileDialog.FileName);
                exApp.Visible = true;
                bSucceeded = (int)BSucceeded.Succeeded;
            }
            catch (Exception ex)
            {
                bstrErrorMsg = ex.ToString();
                System.Windows.Forms.MessageBox.Show(bstrErrorMsg);
                // Quits only an instance this code launched; a reused instance just has its new
                // workbook closed.
                exApp.Quit();
                bSucceeded = (int)BSucceeded.NotSucceeded;
            }
            // Releases the application's COM reference on both success and failure.
            exApp.Dispose();
        }

        /// <summary>
        /// 改变导出的值
        /// </summary>
        /// <param name="p"></param>
        /// <param name="nNumber"></param>
        /// <returns></returns>
        private string StringMultiply(string p, int nNumber)
        {
            // Tries an integer parse first, then a double; if both fail, both values stay 0 and
            // the result is "0".
            double dResult = 0;
            int nResult = 0;
            try
            {
                nResult = int.Parse(p);
            }
            catch (Exception)
            {
                try
                {
                    dResult = double.Parse(p);
                }
                catch (Exception)
                {

                }
            }
            nResult *= nNumber;
            dResult *= nNumber;
            // A non-zero double product means the double parse succeeded: "2.5" × 2 gives "5".
            // Otherwise the integer product is used: "3" × 2 gives "6".
            if (!dResult.Equals(0))
            {
                return dResult.ToString();
            }
            else
            {
                return nResult.ToString();
            }
        }

        /// <summary>
        /// 明细表导出Excel
        /// </summary>
        /// <param name="bstrCommandName">菜单项文本</param>
        /// <param name="ppPETitleCollection">获取的明细表字段标题集合</param>
        /// <param name="bstrFileName">获取的图纸文件名</param>
        /// <param name="bstrErrorMsg">操作失败后返回的信息</param>
        /// <param name="bSucceeded">是否成功</param>
        public void CallTitleMenuFunction(string bstrCommandName, ref PETitleCollection ppPETitleCollection, string bstrFileName, ref string bstrErrorMsg, ref Int32 bSucceeded)
        {
            // This add-in serves only the table export; title menu calls always end in
            // NotSupportedException.
            throw new NotSupportedException();
        }
    }

}
