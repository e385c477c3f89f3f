/*
 * Tests DvbLinkConfig directly in this process, on the sample settings file that DVBLINK_SETTINGS
 * names. Initialize reads that variable from the process environment, so the constructor sets it
 * before each test and Dispose clears it afterwards. Each later test calls Initialize first and
 * then expects the device and channel queries to see the sample file's contents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GuideToolAddin;
using GuideToolAddin.Proxy;
using Xunit;

namespace GuideTool.Tests
{
    public class DvbLinkConfigTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance per test, so every test gets a fresh DvbLinkConfig.
        /// </summary>
        private readonly DvbLinkConfig m_config = new DvbLinkConfig();

        public DvbLinkConfigTests()
        {
            Environment.SetEnvironmentVariable("DVBLINK_SETTINGS", AddinHost.Data("settings.xml"));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DVBLINK_SETTINGS", null);
        }

        [Fact]
        public void InitializeFailsWhenTheSettingIsUnsetOrItsFileMissing()
        {
            // An unset variable and a missing file are separate failures. The first gives a fixed
            // message; the second names the file.
            Environment.SetEnvironmentVariable("DVBLINK_SETTINGS", null);
            Assert.False(m_config.Initialize());
            Assert.Equal("The environment variable DVBLINK_SETTINGS is not set.", m_config.GetLastError());

            string missing = Path.Combine(Path.GetTempPath(), "no-such-dvblink-settings.xml");
            Environment.SetEnvironmentVariable("DVBLINK_SETTINGS", missing);
            Assert.False(m_config.Initialize());
            Assert.Contains("no-such-dvblink-settings.xml", m_config.GetLastError());
        }

        [Fact]
        public void DevicesLeaveOutDisabledTunersOnlyWhenAsked()
        {
            List<DvbLinkConfigBase.DVBLinkDevice> devices;
            Assert.True(m_config.Initialize());
            // With false every device is listed, including the disabled third one, whose satellite
            // and source are checked here.
            Assert.True(m_config.GetDVBLinkDevices(out devices, false));
            Assert.Equal(4, devices.Count);
            Assert.Equal("DVBLink Tuner 3", devices[2].DeviceName);
            Assert.Equal("Astra 28.2E", devices[2].SatelliteName);
            Assert.Equal("Astra UK", devices[2].SourceName);

            // With true the third device is left out, so three of the four names remain.
            Assert.True(m_config.GetDVBLinkDevices(out devices, true));
            Assert.Equal(new[] { "DVBLink Tuner 1", "DVBLink Tuner 2", "DVBLink Tuner 4" }, devices.ConvertAll(d => d.DeviceName));
        }

        [Fact]
        public void ChannelsAreThoseOfTheDevicesSource()
        {
            Assert.True(m_config.Initialize());
            // Only SourceName is set, and the test expects the channels to follow from the source
            // name alone.
            DvbLinkConfigBase.DVBLinkDevice device = new DvbLinkConfigBase.DVBLinkDevice();
            device.SourceName = "Astra FTA";
            List<DvbLinkConfigBase.DVBLinkChannel> channels;
            Assert.True(m_config.GetDVBLinkChannels(device, out channels));
            Assert.Equal(new[] { "Das Erste HD", "ZDF HD", "arte HD" }, channels.ConvertAll(c => c.Name));
            // The second channel's frequency and the third channel's number come from the sample
            // file.
            Assert.Equal(11362000, channels[1].Frequency);
            Assert.Equal(3, channels[2].Number);

            device.SourceName = "Unknown";
            // A source that the settings lack makes the call fail, and GetLastError names that
            // source.
            Assert.False(m_config.GetDVBLinkChannels(device, out channels));
            Assert.Equal("DVBLink has no source 'Unknown'.", m_config.GetLastError());
        }
    }
}
