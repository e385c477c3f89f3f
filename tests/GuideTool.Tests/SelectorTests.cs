/*
 * Drives the two selection dialogs as a user would. OnDialog queues an answer that picks an item
 * or a radio button and clicks Ok once the modal dialog shows. ShowDialog must then return OK, and
 * the form must keep the choice.
 */
using System.Windows.Forms;
using Xunit;

namespace GuideTool.Tests
{
    public class SelectorTests
    {
        [Fact]
        public void CallersPickATunerAndARestoreMode()
        {
            WndTunerSelector tunerSelector = new WndTunerSelector();
            // Items are added as B then A, yet index 1 selects "Tuner B", so the test expects the
            // combo box to sort its items.
            tunerSelector.CbTuners.Items.AddRange(new object[] { "Tuner B", "Tuner A" });
            Ui.OnDialog(dialog =>
            {
                ((WndTunerSelector) dialog).CbTuners.SelectedIndex = 1;
                Ui.Click(dialog, "Ok");
            });
            Assert.Equal(DialogResult.OK, tunerSelector.ShowDialog());
            Assert.Equal("Tuner B", tunerSelector.CbTuners.SelectedItem);

            WndLoadModeSelector modeSelector = new WndLoadModeSelector();
            // Guide service is the default choice before the user changes it.
            Assert.True(modeSelector.RbGuideService.Checked);
            Ui.OnDialog(dialog =>
            {
                ((WndLoadModeSelector) dialog).RbNumber.Checked = true;
                Ui.Click(dialog, "Ok");
            });
            Assert.Equal(DialogResult.OK, modeSelector.ShowDialog());
            Assert.True(modeSelector.RbNumber.Checked);
            Assert.False(modeSelector.RbGuideService.Checked);
        }
    }
}
