using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace Common
{
    /// <summary>
    /// 等待框: 构造时模态显示, 在后台线程执行传入的方法, 方法结束后关闭, 构造函数随之返回;
    /// 方法抛出的异常在关闭后由构造函数抛给调用方
    /// </summary>
    public class frmWaitingBox : Form
    {
        private Action method;
        private Exception error;

        public frmWaitingBox(Action method)
        {
            this.method = method;
            Text = "";
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(260, 60);
            Controls.Add(new Label { Text = "正在处理，请稍候...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            Shown += frmWaitingBox_Shown;
            ShowDialog();
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        private void frmWaitingBox_Shown(object sender, EventArgs e)
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    method();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                BeginInvoke(new Action(Close));
            });
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
