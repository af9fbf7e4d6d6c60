/*
 * Runs the plugin's BOM export as the host would, while a WinForms timer answers each modal dialog
 * in turn from a queue of scripted answers. On each tick the timer takes the most recently opened
 * form and waits until it has stayed on top for ten ticks. It then clicks Cancel, or types the
 * answer into the focused control and clicks the accept button. Dialogs left over after the queue
 * is empty are closed.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ExceloutNetExample;
using ZwcadmPlugins_ExceloutNet;
using ZwmPEBridgePluginsLib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ExceloutNet.Tests
{
    //像宿主一样调用插件，并像用户一样依次回答弹出的对话框
    static class Host
    {
        //Cancel：点“取消”；其他：填入有焦点的输入框后点“确定”(“保存”)
        public const string Cancel = null;

        public static int Export(string[] bomLines, out string sErrorMsg, params string[] answers)
        {
            Queue<string> queue = new Queue<string>(answers);
            Form answered = null, shown = null;
            int nTicks = 0;
            // A WinForms timer ticks on the UI thread, so it fires while the modal dialogs run
            // their message loops. Ten ticks of 100 ms make the one-second wait.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                Form form = Application.OpenForms.Count == 0 ? null : Application.OpenForms[Application.OpenForms.Count - 1];
                //像用户一样，对话框出现一秒后才回答：Mono 的保存对话框在另一线程读取文件夹，读完前关闭则那个线程出错
                nTicks = form == shown ? nTicks + 1 : 0;
                shown = form;
                // Remembering the answered form stops one dialog from being answered twice while
                // it closes.
                if (form == null || form == answered || form.ActiveControl == null || nTicks < 10)
                {
                    return;
                }
                answered = form;
                if (queue.Count == 0)
                {
                    form.Close();//多出的对话框，如出错提示
                    return;
                }
                string answer = queue.Dequeue();
                if (answer == Cancel)
                {
                    form.CancelButton.PerformClick();
                    return;
                }
                form.ActiveControl.Text = answer;
                form.AcceptButton.PerformClick();
            };
            timer.Start();

            PEBomCollections boms = Program.ReadBom(bomLines);
            PETitleCollection titles = new PETitleCollection();
            sErrorMsg = "";
            // Starting at -1 shows if the plugin never sets the result.
            int bSucceeded = -1;
            IProjectFrameworkAddin addin = new ExcelOut();
            addin.CallBomMenuFunction("明细表导出Excel", "", ref titles, ref boms, ref sErrorMsg, ref bSucceeded);
            timer.Dispose();
            // Each scripted answer must have been used, which proves that every expected dialog
            // appeared.
            Assert.Empty(queue);
            return bSucceeded;
        }
    }
}
