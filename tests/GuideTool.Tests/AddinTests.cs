/*
 * Tests the running host process that the "Add-in" collection shares. The proxies that
 * Instanciator returns for localhost must list the sample tuners and devices, change the store
 * file on disk and report errors. A message box must print to the host's output. A second launch
 * must end while the first host still serves. The constructor resets the sample data before each
 * test. The last test checks XmlFilterTextWriter alone, without the host.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using GuideToolAddin;
using GuideToolAddin.Proxy;
using Xunit;

namespace GuideTool.Tests
{
    [Collection("Add-in")]
    public class AddinTests
    {
        private readonly AddinHost m_host;

        public AddinTests(AddinHost host)
        {
            m_host = host;
            // xUnit builds a new instance for each test, so the reset runs before every test.
            m_host.ResetData();
        }

        [Fact]
        public void HostServesTheThreeClassesThroughInstanciator()
        {
            TvSetupBase tvSetup = Instanciator.CreateInstance<TvSetupBase>("localhost");
            DvbLinkConfigBase dvbLinkConfig = Instanciator.CreateInstance<DvbLinkConfigBase>("localhost");

            List<TvSetupBase.Tuner> tuners;
            Assert.True(tvSetup.GetTuners(out tuners));
            // The sample store holds these four tuner ids, in this order.
            Assert.Equal(new long[] { 1001, 1002, 1003, 2001 }, tuners.ConvertAll(t => t.Id));

            List<DvbLinkConfigBase.DVBLinkDevice> devices;
            List<DvbLinkConfigBase.DVBLinkChannel> channels;
            Assert.True(dvbLinkConfig.Initialize());
            Assert.True(dvbLinkConfig.GetDVBLinkDevices(out devices, true));
            // Passing true leaves out disabled devices, so the sample's third device is missing
            // here.
            Assert.Equal(new[] { "DVBLink Tuner 1", "DVBLink Tuner 2", "DVBLink Tuner 4" }, devices.ConvertAll(d => d.DeviceName));
            // devices[1] is the second enabled device, and its source holds these two channels.
            Assert.True(dvbLinkConfig.GetDVBLinkChannels(devices[1], out channels));
            Assert.Equal(new[] { "Rai 1", "TV5 Monde" }, channels.ConvertAll(c => c.Name));

            TvSetupBase.DvbLinkChannel channel = new TvSetupBase.DvbLinkChannel();
            channel.CallSign = "Rai 1";
            channel.Frequency = 10992000;
            channel.Number = 101;
            // Reads the store file after each call, so the host must have written the change to
            // disk.
            Assert.True(tvSetup.SynchronizeDvbLinkTuner(1002, "Hotbird 13E", new List<TvSetupBase.DvbLinkChannel> { channel }));
            Assert.Contains("CallSign=\"Rai 1\"", File.ReadAllText(m_host.StorePath));
            Assert.True(tvSetup.DeleteSatellite("Hotbird 13E", 1002, true));
            Assert.DoesNotContain("Hotbird 13E", File.ReadAllText(m_host.StorePath));

            bool enabled;
            int seconds;
            Assert.True(tvSetup.SetBackgroundScanningConfig(1002, true, 900));
            Assert.True(tvSetup.GetBackgroundScanningConfig(1002, out enabled, out seconds));
            Assert.True(enabled);
            Assert.Equal(900, seconds);

            // An unknown id gives false and leaves the reason in GetLastError.
            Assert.False(tvSetup.GetBackgroundScanningConfig(42, out enabled, out seconds));
            Assert.Equal("There is no tuner with id 42.", tvSetup.GetLastError());
        }

        [Fact]
        public void ShowMessageBoxPrintsCaptionAndTextOnTheMediaCenterScreen()
        {
            ExtraBase extra = Instanciator.CreateInstance<ExtraBase>("localhost");
            Assert.True(extra.ShowMessageBox("Channels are synchronized", "GuideTool", 5));
            // The host's output arrives asynchronously, so the test waits for the line instead of
            // checking at once.
            Ui.WaitUntil(() => m_host.Output.Contains("Media Center dialog 'GuideTool': Channels are synchronized"));
        }

        [Fact]
        public void SecondLaunchReturnsAtOnceWhileTheFirstServes()
        {
            StringBuilder output = new StringBuilder();
            // Starts a second host on the same files. It must print that the add-in returned and
            // exit within 30 seconds, and the first host must never print that line.
            Process second = AddinHost.Start(m_host.StorePath, m_host.SettingsPath, output);
            Assert.True(second.WaitForExit(30000));
            // The output handler appends on another thread, so the read takes the same lock.
            lock (output)
                Assert.Contains("the add-in has returned", output.ToString());
            Assert.DoesNotContain("the add-in has returned", m_host.Output);
        }

        [Fact]
        public void XmlFilterTextWriterLeavesOutTheGivenPaths()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Config><General><Host>tv</Host></General><Device><Name>a</Name></Device><DeviceList /></Config>");
            StringWriter output = new StringWriter();
            // The expected text has neither Device nor the empty DeviceList, whose path also
            // starts with /Config/Device. EndsWith skips the XML declaration that Save writes
            // first.
            using (XmlFilterTextWriter writer = new XmlFilterTextWriter(new[] { "/Config/Device" }, output))
                doc.Save(writer);
            Assert.EndsWith("?><Config><General><Host>tv</Host></General></Config>", output.ToString());
        }
    }
}
