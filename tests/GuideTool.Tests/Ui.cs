using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace GuideTool.Tests
{
    /// <summary>
    /// Drives windows as a user would: pumps their messages, clicks their buttons and answers the
    /// modal dialogs that they open.
    /// </summary>
    public static class Ui
    {
        public static void WaitUntil(Func<bool> condition, int seconds = 10)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
                // Like the message loop, which raises Idle once the queue is empty; DoEvents does not.
                Application.DoEvents();
                Application.RaiseIdle(EventArgs.Empty);
                Thread.Sleep(20);
            }
        }

        public static void Click(Control parent, string text)
        {
            Button button = parent.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == text);
            button.PerformClick();
        }

        /// <summary>
        /// Runs answer on the next modal dialog once it shows, from this thread's message loop.
        /// </summary>
        public static void OnDialog(Action<Form> answer)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (dialog == null)
                    return;
                timer.Stop();
                timer.Dispose();
                answer(dialog);
            };
            timer.Start();
        }
    }
}
