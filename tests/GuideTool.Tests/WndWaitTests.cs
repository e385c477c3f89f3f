/*
 * Checks WndWait.ShowDialog, which runs a callback with a given parameter and returns a
 * DialogResult: OK when the callback completes, the callback's own exception at the caller when it
 * fails, and Cancel when cancelled mid-work.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace GuideTool.Tests
{
    public class WndWaitTests
    {
        [Fact]
        public void WorkThatEndsAtOnceGivesOk()
        {
            object seen = null;
            // The lambda records the parameter it receives, so the second assertion shows
            // ShowDialog passes its last argument through to the work unchanged.
            DialogResult result = new WndWait().ShowDialog("Working", true, (wnd, param) => seen = param, "param");
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("param", seen);
        }

        [Fact]
        public void WorkThatFailsThrowsToTheCaller()
        {
            InvalidOperationException error = Assert.Throws<InvalidOperationException>(() =>
                new WndWait().ShowDialog("Working", true, (wnd, param) => { throw new InvalidOperationException("failed"); }, null));
            Assert.Equal("failed", error.Message);
        }

        [Fact]
        public void CancelDuringLongWorkGivesCancelAndStopsTheWork()
        {
            bool finished = false;
            Ui.OnDialog(dialog => Ui.Click(dialog, "Cancel"));
            DialogResult result = new WndWait().ShowDialog("Working", true, (wnd, param) =>
            {
                // The 30-second sleep keeps the work running well past the cancel, so finished
                // still being false shows the Cancel result came before the work ended.
                Thread.Sleep(30000);
                finished = true;
            }, null);
            Assert.Equal(DialogResult.Cancel, result);
            Assert.False(finished);
        }
    }
}
