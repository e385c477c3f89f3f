/*
 * Loads and saves settings as XML: one General host name and any number of Device entries, kept in
 * a dictionary keyed by device name. Read clears the current values and then parses the file. On
 * any error it stores the exception text for GetLastError and returns false, keeping whatever it
 * had parsed before the failure. Write builds the XML text by hand, escaping the strings, and
 * replaces the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Security;

namespace GuideTool {
    public class Config {
        public enum ListingMode {
            KeepChannelsInGuide = 0,
            MergeChannels = 1,
        }

        public class DeviceConfig {
            public string       Name;
            public ListingMode  ListingMode;
        }

        private const string XML_NODE_GENERAL_PATH = "/Config/General";
        private const string XML_NODE_GENERAL_ELEMENT_HOST = "AddinHostName";

        private const string XML_NODE_DEVICE_CONFIG_PATH = "/Config/Device";
        private const string XML_NODE_DEVICE_CONFIG_ELEMENT_NAME = "Name";
        private const string XML_NODE_DEVICE_CONFIG_ELEMENT_LISTING_MODE = "ListingMode";

        public string                               AddinHostName;
        public Dictionary<string,DeviceConfig>      DeviceConfigs;
        private string                              m_lastError;
        private string                              m_filePath;

        public Config(string filePath) {
            DeviceConfigs       = new Dictionary<string, DeviceConfig>();
            // This default lasts only until Read, which sets the host name to empty before it
            // parses, so a failed Read leaves it empty.
            AddinHostName       = "localhost";
            m_filePath = filePath;
        }

        public string GetLastError() {
            return m_lastError;
        }

        public bool Read() {
            DeviceConfigs.Clear();
            AddinHostName = string.Empty;

            try {
                XmlDataDocument xmlDoc = new XmlDataDocument();
                // With no resolver, the loader fetches no external resources, such as DTDs, that
                // the file refers to.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(m_filePath);

                XmlNodeList nodeListDevice = xmlDoc.SelectNodes(XML_NODE_DEVICE_CONFIG_PATH);
                foreach (XmlNode node in nodeListDevice) {
                    DeviceConfig deviceConfig = new DeviceConfig();

                    // A Device without a Name or ListingMode child makes SelectSingleNode return
                    // null, and the exception this causes ends Read with false.
                    deviceConfig.Name = node.SelectSingleNode(XML_NODE_DEVICE_CONFIG_ELEMENT_NAME).InnerText;
                    // Enum.Parse accepts a member name or a number, so "MergeChannels" and "1"
                    // both give MergeChannels, and the names are case-sensitive.
                    deviceConfig.ListingMode = (ListingMode) Enum.Parse(typeof(ListingMode), node.SelectSingleNode(XML_NODE_DEVICE_CONFIG_ELEMENT_LISTING_MODE).InnerText);
                    
                    // A repeated device name makes Add throw, and the whole Read fails.
                    DeviceConfigs.Add(deviceConfig.Name, deviceConfig);
                }

                XmlNode nodeGeneral = xmlDoc.SelectSingleNode(XML_NODE_GENERAL_PATH);
                // If the General node or its host element is missing, the read fails here, after
                // the devices have already been loaded.
                AddinHostName = nodeGeneral.SelectSingleNode(XML_NODE_GENERAL_ELEMENT_HOST).InnerText;
            } catch (Exception e) {
                m_lastError = e.ToString();
                return false;
            }
            return true;
        }

        public bool Write() {
            try {
                StringBuilder xml = new StringBuilder();                
                
                xml.Append("<Config>\n");
                
                xml.Append("  <General>\n");
                // SecurityElement.Escape replaces <, >, &, quotes and apostrophes, so names stay
                // well-formed XML.
                xml.Append("    <" + XML_NODE_GENERAL_ELEMENT_HOST + ">" + SecurityElement.Escape(AddinHostName) + "</" + XML_NODE_GENERAL_ELEMENT_HOST + ">\n");
                xml.Append("  </General>\n");

                foreach (DeviceConfig deviceConfig in DeviceConfigs.Values) {
                    xml.Append("  <Device>\n");
                    xml.Append("    <" + XML_NODE_DEVICE_CONFIG_ELEMENT_NAME + ">" + SecurityElement.Escape(deviceConfig.Name) + "</" + XML_NODE_DEVICE_CONFIG_ELEMENT_NAME + ">\n");
                    // The enum is written as its member name, which Read's Enum.Parse accepts
                    // again.
                    xml.Append("    <" + XML_NODE_DEVICE_CONFIG_ELEMENT_LISTING_MODE + ">" + deviceConfig.ListingMode + "</" + XML_NODE_DEVICE_CONFIG_ELEMENT_LISTING_MODE + ">\n");
                    xml.Append("  </Device>\n");
                }

                xml.Append("</Config>");
                File.WriteAllText(m_filePath, xml.ToString());
            } catch (Exception e) {
                m_lastError = e.ToString();
                return false;
            }
            return true;
        }
    }
}
