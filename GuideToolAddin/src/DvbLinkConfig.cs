/*
 * Loads the DVBLink settings XML into memory in Initialize and answers device and channel queries
 * from that in-memory copy, matching each tuner's Source attribute against the Name of a Source
 * element. Every public query catches its own exceptions, stores the message for GetLastError and
 * returns false. Until Initialize has succeeded, m_settings is null and each query fails that way.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GuideToolAddin.Proxy;

namespace GuideToolAddin
{
    /// <summary>
    /// Reads DVBLink's settings, its sources with their channels and its tuners each assigned to a
    /// source, from the file that the environment variable DVBLINK_SETTINGS names.
    /// </summary>
    public class DvbLinkConfig : DvbLinkConfigBase
    {
        private const string SETTINGS_VARIABLE = "DVBLINK_SETTINGS";

        private XmlDocument m_settings;
        private string m_lastError = null;

        /// <summary>
        /// Reads the settings again, so later calls see the file as it is now.
        /// </summary>
        public override bool Initialize()
        {
            try
            {
                string filePath = Environment.GetEnvironmentVariable(SETTINGS_VARIABLE);
                if (string.IsNullOrEmpty(filePath))
                    throw new InvalidOperationException("The environment variable " + SETTINGS_VARIABLE + " is not set.");
                XmlDocument settings = new XmlDocument();
                // With no resolver, Load does not fetch external DTDs or entities that the file
                // references.
                settings.XmlResolver = null;
                settings.Load(filePath);
                // The field is assigned only after a full load, so a failed reload keeps the
                // previously loaded settings.
                m_settings = settings;
                return true;
            }
            catch (Exception ex)
            {
                // The message stays until the next failure; a success does not clear it.
                m_lastError = ex.Message;
                return false;
            }
        }

        public override bool GetDVBLinkDevices(out List<DVBLinkDevice> devices, bool onlyEnabled)
        {
            devices = new List<DVBLinkDevice>();
            try
            {
                foreach (XmlElement tuner in m_settings.SelectNodes("/DVBLink/Tuner"))
                {
                    // XmlConvert.ToBoolean takes true, false, 1 or 0; a missing or other Enabled
                    // value throws, and the whole call fails.
                    if (onlyEnabled && !XmlConvert.ToBoolean(tuner.GetAttribute("Enabled")))
                        continue;
                    // If a tuner's Source names no Source element, FindSource throws and the call
                    // fails, with the devices read so far left in the list.
                    XmlElement source = FindSource(tuner.GetAttribute("Source"));
                    DVBLinkDevice device = new DVBLinkDevice();
                    device.DeviceName = tuner.GetAttribute("Name");
                    device.SatelliteName = source.GetAttribute("Satellite");
                    device.SourceName = source.GetAttribute("Name");
                    devices.Add(device);
                }
                return true;
            }
            catch (Exception ex)
            {
                m_lastError = ex.Message;
                return false;
            }
        }

        public override bool GetDVBLinkChannels(DVBLinkDevice device, out List<DVBLinkChannel> channels)
        {
            channels = new List<DVBLinkChannel>();
            try
            {
                // Only Channel children directly under the matching Source are read.
                foreach (XmlElement element in FindSource(device.SourceName).SelectNodes("Channel"))
                {
                    DVBLinkChannel channel = new DVBLinkChannel();
                    channel.Name = element.GetAttribute("Name");
                    // Frequency and Number must parse as integers; a missing or non-numeric value
                    // throws and fails the call.
                    channel.Frequency = XmlConvert.ToInt32(element.GetAttribute("Frequency"));
                    channel.Number = XmlConvert.ToInt32(element.GetAttribute("Number"));
                    channels.Add(channel);
                }
                return true;
            }
            catch (Exception ex)
            {
                m_lastError = ex.Message;
                return false;
            }
        }

        public override string GetLastError()
        {
            return m_lastError;
        }

        private XmlElement FindSource(string sourceName)
        {
            // If names repeat, the first Source with that Name wins.
            foreach (XmlElement source in m_settings.SelectNodes("/DVBLink/Source"))
            {
                if (source.GetAttribute("Name") == sourceName)
                    return source;
            }
            throw new ArgumentException("DVBLink has no source '" + sourceName + "'.");
        }
    }
}
