/*
 * Shows a modal wait dialog with a marquee bar while a work callback runs on a background thread,
 * and closes itself when the work ends. Under a debugger the work runs on the calling thread
 * instead and no dialog is shown. Closing is blocked until m_bAllowClose is set, either by
 * completion or by Cancel.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace GuideTool
{
    public partial class WndWait : Form
    {
        public delegate void DoWorkHandler(WndWait wndWait, Object param);

        private DoWorkHandler       m_doWorkHandler;
        private Object              m_doWorkHandlerParam;
        private bool                m_bAllowClose;
        private System.Threading.Thread m_thread;
        private DialogResult        m_result;
        private Exception           m_error;

        public WndWait()
        {
            InitializeComponent();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Rejects every close request, such as Alt+F4, until completion or Cancel allows it.
            e.Cancel = !m_bAllowClose;
        }

        public DialogResult ShowDialog(string message, bool bAllowCancel, DoWorkHandler work, Object param)
        {
            m_doWorkHandler = work;
            m_doWorkHandlerParam = param;
            LblStatus.Text = message;
            PBar.Style = ProgressBarStyle.Marquee;
            PBar.MarqueeAnimationSpeed = 30;

            if (bAllowCancel == false)
            {
                // The button stays hidden for any later call on the same instance.
                BtnCancel.Visible = false;
            }

            if (Debugger.IsAttached)
            {
                // The dialog never appears here, and m_result keeps its current value, which is
                // None on a fresh window.
                m_doWorkHandler.Invoke(this, m_doWorkHandlerParam);
            }
            else
            {
                m_thread = new System.Threading.Thread(new System.Threading.ThreadStart(ThreadFunction));
                // The worker starts once the dialog is shown, so its handle exists for BeginInvoke.
                Shown += delegate { m_thread.Start(); };
                ShowDialog();
                // A failure of the work reaches the caller, as it does under a debugger.
                if (m_error != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(m_error).Throw();
                }
            }
            return m_result;
        }

        private void ThreadFunction()
        {
            try
            {
                // The callback runs off the UI thread, so any changes it makes to controls have to
                // be marshalled to the form.
                m_doWorkHandler.Invoke(this, m_doWorkHandlerParam);
            }
            catch (Exception e) when (!(e is System.Threading.ThreadAbortException))
            {
                m_error = e;
            }
            // The close runs on the UI thread, and the result is OK even if the work threw,
            // because ShowDialog rethrows that error afterwards.
            this.BeginInvoke(new MethodInvoker(delegate()
            {
                m_result = System.Windows.Forms.DialogResult.OK;
                m_bAllowClose = true;
                Close();
            }));
        }

        private void OnBtnCancel(object sender, EventArgs e)
        {
            try
            {
                if (m_thread != null)
                {
                    m_thread.Abort();
                    // Join waits until the worker has ended, and only then is Cancel set as the
                    // result and the form closed. Exceptions from these steps are caught and
                    // ignored.
                    m_thread.Join();
                    m_result = DialogResult.Cancel;
                    m_bAllowClose = true;
                    Close();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
