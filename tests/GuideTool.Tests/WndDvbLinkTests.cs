/*
 * Tests the WndDvbLink window and the program's entry point against the shared host process. The
 * constructor resets the sample data and builds a window on proxies for localhost. It counts
 * OnDvbLinkChannelsChanged, shows the window and fills it with RefreshData. Tests then select
 * rows, click buttons and answer the dialogs these open through Ui.OnDialog, checking the store
 * file through Stored. Row 0 belongs to tuner 1001 and row 1 to tuner 1002. The entry-point tests
 * run the program on its own thread and use GuideTool.xml beside the test binaries.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using GuideToolAddin.Proxy;
using Microsoft.MediaCenter.Store;
using Xunit;

namespace GuideTool.Tests
{
    [Collection("Add-in")]
    public class WndDvbLinkTests : IDisposable
    {
        private readonly AddinHost m_host;
        private readonly WndDvbLink m_wnd;
        /// <summary>
        /// Counts the change events of one test; each test gets a new instance, so the count starts
        /// at zero.
        /// </summary>
        private int m_channelsChanged;

        public WndDvbLinkTests(AddinHost host)
        {
            m_host = host;
            m_host.ResetData();
            m_wnd = new WndDvbLink(
                Instanciator.CreateInstance<TvSetupBase>("localhost"),
                Instanciator.CreateInstance<DvbLinkConfigBase>("localhost"));
            m_wnd.OnDvbLinkChannelsChanged += () => m_channelsChanged++;
            m_wnd.Show();
            m_wnd.RefreshData();
        }

        public void Dispose()
        {
            m_wnd.Dispose();
        }

        private static string[] Row(ListViewItem item)
        {
            return item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();
        }

        private bool Enabled(string button)
        {
            // Looks the button up by its control name, not its text.
            return m_wnd.Controls[button].Enabled;
        }

        /// <summary>
        /// Selects exactly the given row indexes and clears the rest. It then pumps messages until
        /// the buttons follow the selection: Synchronize is enabled with any rows, Show channels
        /// only with one.
        /// </summary>
        private void Select(params int[] rows)
        {
            foreach (ListViewItem item in m_wnd.LvTuners.Items)
                item.Selected = rows.Contains(item.Index);
            Ui.WaitUntil(() => Enabled("BtnSynchronize") == (rows.Length > 0) && Enabled("BtnShowChannels") == (rows.Length == 1));
        }

        private StoredTuner Stored(long tunerId)
        {
            return AddinHost.Stored(m_host.StorePath, tunerId);
        }

        /// <summary>
        /// The program reads and writes this file in its base directory, which here is the test
        /// binaries' directory.
        /// </summary>
        private static readonly string Settings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GuideTool.xml");

        private static Thread StartProgram()
        {
            // Runs the parameterless entry point on another thread, so the program has its own
            // message loop while this thread watches its forms.
            Thread program = new Thread(() => typeof(WndDvbLink).Assembly.EntryPoint.Invoke(null, null));
            program.Start();
            return program;
        }

        [Fact]
        public void StartWritesDefaultSettingsAndShowsTheFilledWindowUntilItCloses()
        {
            File.Delete(Settings);
            Thread program = StartProgram();

            WndDvbLink wnd = null;
            // Waits for a visible WndDvbLink other than the fixture's window.
            Ui.WaitUntil(() => (wnd = Application.OpenForms.OfType<WndDvbLink>().FirstOrDefault(w => w != m_wnd && w.Visible)) != null);
            // The window belongs to the program's thread, so its rows are read through Invoke.
            string[][] rows = (string[][]) wnd.Invoke(new Func<string[][]>(() => wnd.LvTuners.Items.Cast<ListViewItem>().Select(Row).ToArray()));
            // The columns are device, satellite, source, channel count and background scanning
            // state. Astra FTA has three channels, and tuner 1001 scans in the sample.
            Assert.Equal(new[] { "DVBLink Tuner 1", "Astra 19.2E", "Astra FTA", "3", "Enabled" }, rows[0]);
            Assert.Equal(new[] { "DVBLink Tuner 2", "Hotbird 13E", "Hotbird FTA", "2", "Disabled" }, rows[1]);
            Assert.Equal(2, rows.Length);
            // With the settings file deleted beforehand, the program writes one whose host is
            // localhost.
            Assert.Contains("<AddinHostName>localhost</AddinHostName>", File.ReadAllText(Settings));

            // Clicking Close must end the program's thread within ten seconds.
            wnd.Invoke(new Action(() => Ui.Click(wnd, "Close")));
            Assert.True(program.Join(10000));
        }

        [Theory]
        [InlineData("<Config />", "GuideTool")]
        [InlineData("<Config><General><AddinHostName>no-such-host.invalid</AddinHostName></General></Config>", "DVBLink Synchronization")]
        public void StartTellsWhyItCannotGoOn(string settings, string caption)
        {
            // An empty Config must give a message captioned GuideTool. A host under the reserved
            // .invalid domain must give one captioned DVBLink Synchronization. After OK, the
            // program must end.
            File.WriteAllText(Settings, settings);
            Thread program = StartProgram();
            Form message = null;
            Ui.WaitUntil(() => (message = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible)) != null);
            Assert.Equal(caption, message.Text);
            message.Invoke(new Action(() => Ui.Click(message, "OK")));
            Assert.True(program.Join(10000));
            File.Delete(Settings);
        }

        [Fact]
        public void RefreshReadsDvbLinkAgain()
        {
            // Disables the Hotbird FTA device in the settings file, so a Refresh that reads the
            // file again must drop row 1.
            File.WriteAllText(m_host.SettingsPath, File.ReadAllText(m_host.SettingsPath)
                .Replace("Source=\"Hotbird FTA\" Enabled=\"true\"", "Source=\"Hotbird FTA\" Enabled=\"false\""));
            Ui.Click(m_wnd, "Refresh");
            Assert.Equal(new[] { "DVBLink Tuner 1" }, m_wnd.LvTuners.Items.Cast<ListViewItem>().Select(i => i.Text));
        }

        [Fact]
        public void RefreshThatFailsPartwayLeavesTheRowsWorking()
        {
            // Makes Rai 1's frequency unreadable, so the Refresh shows an error.
            File.WriteAllText(m_host.SettingsPath, File.ReadAllText(m_host.SettingsPath).Replace("Frequency=\"10992000\"", "Frequency=\"x\""));
            // The answer is queued before the click because the click blocks in the modal dialog
            // until someone answers it.
            Ui.OnDialog(dialog => Ui.Click(dialog, "OK"));
            Ui.Click(m_wnd, "Refresh");

            Select(1);
            string[] names = null;
            Ui.OnDialog(dialog =>
            {
                names = ((WndDvbLinkChannels) dialog).LvChannels.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray();
                Ui.Click(dialog, "Close");
            });
            Ui.Click(m_wnd, "Show channels");
            // After the failed refresh, row 1 still shows the channels it had before.
            Assert.Equal(new[] { "Rai 1", "TV5 Monde" }, names);
        }

        [Fact]
        public void ApplicationExitClosesTheWindow()
        {
            CancelEventArgs exit = new CancelEventArgs();
            // Application.Exit asks every open form to close. The window must not cancel, and it
            // must end up disposed.
            Application.Exit(exit);
            Assert.False(exit.Cancel);
            Assert.True(m_wnd.IsDisposed);
        }

        [Fact]
        public void ButtonsEnableBySelection()
        {
            string[] buttons = { "BtnSynchronize", "BtnShowChannels", "BtnBackgroundScanning", "BtnClearChannels" };
            // With no rows selected every button is off; with one row all are on; with two rows
            // only Synchronize and Clear channels stay on.
            Select();
            Assert.Equal(new[] { false, false, false, false }, buttons.Select(Enabled));
            Select(1);
            Assert.Equal(new[] { true, true, true, true }, buttons.Select(Enabled));
            Select(0, 1);
            Assert.Equal(new[] { true, false, false, true }, buttons.Select(Enabled));
        }

        [Fact]
        public void SynchronizePutsTheSelectedTunersChannelsIntoMediaCenter()
        {
            // Both tuners' first satellites get their devices' channels in source order, yet the
            // change event fires only once for the whole run.
            Select(0, 1);
            Ui.Click(m_wnd, "Synchronize");
            Assert.Equal(new[] { "Das Erste HD", "ZDF HD", "arte HD" }, Stored(1001).Satellites[0].Channels.Select(c => c.CallSign));
            Assert.Equal(new[] { "Rai 1", "TV5 Monde" }, Stored(1002).Satellites[0].Channels.Select(c => c.CallSign));
            Assert.Equal(1, m_channelsChanged);
        }

        [Theory]
        [InlineData("OK", 1)]
        [InlineData("Cancel", 0)]
        public void AFailedTunerAsksWhetherToGoOn(string answer, int synchronized)
        {
            // Removes tuner 1001 from the store, so row 0 fails and the window asks whether to go
            // on. OK goes on to tuner 1002 and raises the event once. Cancel stops first, which
            // leaves tuner 1002 without satellites.
            XmlDocument store = new XmlDocument();
            store.Load(m_host.StorePath);
            XmlNode tuner1 = store.SelectSingleNode("/TunerStore/Tuner[@Id='1001']");
            tuner1.ParentNode.RemoveChild(tuner1);
            store.Save(m_host.StorePath);
            Select(0, 1);

            string message = null;
            Ui.OnDialog(dialog =>
            {
                message = dialog.Text + ": " + string.Join(" ", dialog.Controls.Cast<Control>().Select(c => c.Text));
                Ui.Click(dialog, answer);
            });
            Ui.Click(m_wnd, "Synchronize");
            Assert.Equal(synchronized, Stored(1002).Satellites.Count);
            Assert.Equal(synchronized, m_channelsChanged);
            // Joined, the texts of all the dialog's controls give only OK and Cancel.
            Assert.Equal("DVBLink Synchronization: OK Cancel", message);
        }

        [Fact]
        public void ShowChannelsListsTheDevicesChannels()
        {
            Select(1);
            string title = null;
            string[][] rows = null;
            Ui.OnDialog(dialog =>
            {
                title = dialog.Text;
                rows = ((WndDvbLinkChannels) dialog).LvChannels.Items.Cast<ListViewItem>().Select(Row).ToArray();
                Ui.Click(dialog, "Close");
            });
            Ui.Click(m_wnd, "Show channels");
            Assert.Equal("Channel list for 'Hotbird FTA' on 'DVBLink Tuner 2'", title);
            // Each row lists number, name and frequency, in the source's order.
            Assert.Equal(new[] { new[] { "101", "Rai 1", "10992000" }, new[] { "102", "TV5 Monde", "11013000" } }, rows);
        }

        [Theory]
        [InlineData("No", 2)]
        [InlineData("Yes", 1)]
        public void ClearChannelsDeletesTheSatelliteOnlyAfterYes(string answer, int satellitesLeft)
        {
            // Clearing row 0 asks first. No keeps both satellites of tuner 1001. Yes deletes Astra
            // 19.2E, leaving Eutelsat 5W. Only Yes raises the change event.
            Select(0);
            Ui.OnDialog(dialog => Ui.Click(dialog, answer));
            Ui.Click(m_wnd, "Clear channels");
            Assert.Equal(satellitesLeft, Stored(1001).Satellites.Count);
            Assert.Equal("Eutelsat 5W", Stored(1001).Satellites.Last().Name);
            Assert.Equal(2 - satellitesLeft, m_channelsChanged);
        }

        [Fact]
        public void BackgroundScanningShowsAndStoresTheTunersValues()
        {
            Select(0);
            bool shownEnabled = false;
            string shownSeconds = null;
            bool openAfterBadInterval = false;
            Ui.OnDialog(dialog =>
            {
                WndBackgroundScanning wnd = (WndBackgroundScanning) dialog;
                shownEnabled = wnd.CbEnabled.Checked;
                shownSeconds = wnd.EbScanIntervalSeconds.Text;
                // With a non-numeric interval, Ok keeps the dialog open and DialogResult stays
                // None. A valid interval then closes the dialog and saves the values.
                wnd.EbScanIntervalSeconds.Text = "abc";
                Ui.Click(wnd, "Ok");
                openAfterBadInterval = wnd.DialogResult == DialogResult.None;
                wnd.EbScanIntervalSeconds.Text = "1200";
                wnd.CbEnabled.Checked = false;
                Ui.Click(wnd, "Ok");
            });
            Ui.Click(m_wnd, "Background Scanning");
            Assert.True(shownEnabled);
            // Tuner 1001's sample values are enabled and 3600 seconds.
            Assert.Equal("3600", shownSeconds);
            Assert.True(openAfterBadInterval);
            Assert.False(Stored(1001).BackgroundScanningEnabled);
            Assert.Equal(1200, Stored(1001).BackgroundScanningIntervalSeconds);
            // The row's last column follows the new setting without any refresh.
            Assert.Equal("Disabled", m_wnd.LvTuners.Items[0].SubItems[4].Text);
        }
    }
}
