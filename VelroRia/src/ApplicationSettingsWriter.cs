using System;
using System.Xml;

namespace VelroRia
{
    /// <summary>
    /// This class provides the possibility to write application settings to the Visual Studio managed application settings feature.
    /// The application settings are saved in the configuration file which is located in the application directory.
    /// This makes it possible to write changes without restart.
    /// </summary>
    public class ApplicationSettingsWriter
    {

        /// <summary>
        /// Writes the setting with setting name key to the configuration file in application directory.
        /// </summary>
        public string this[string key]
        {
            set
            {
                this.updateConfigurationFile(key, value);
            }
        }

        /// <summary>
        /// Missing applicationSettings section throws before anything is written; an unknown key or
        /// missing value node leaves the file content unchanged but it is still saved.
        /// </summary>
        private void updateConfigurationFile(string key, string newValue)
        {
            lock (this)
            {
                // Load the XML file
                XmlDocument xmldoc = new XmlDocument();
                // With no resolver, no external DTD or entity is fetched while loading the
                // configuration file.
                xmldoc.XmlResolver = null;
                xmldoc.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);

                // Find the node named ‘applicationSettings’
                XmlNode applicationSettingsNode = xmldoc.GetElementsByTagName("applicationSettings")[0];

                // Find the node named ‘YourNamespace.YourProject.Properties.Settings’
                string appName = AppDomain.CurrentDomain.FriendlyName.Split('.')[0];
                // Only the part of the domain name before the first dot is used, so "Tool.exe"
                // looks under "Tool.Properties.Settings".
                XmlNode settingNode = applicationSettingsNode.SelectSingleNode(String.Format(appName + ".Properties.Settings/setting[@name='{0}']", key));

                // If node ‘YourNamespace.YourProject.Properties.Settings’ was found
                if (settingNode != null)
                {
                    // Find the node named ‘value’ in node ‘YourNamespace.YourProject.Properties.Settings’
                    XmlNode valueNode = null;
                    valueNode = settingNode.SelectSingleNode("value");

                    // If node ‘value’ was found
                    if (valueNode != null)
                    {
                        // Update the value of node ‘value’ in node ‘YourNamespace.YourProject.Properties.Settings’
                        if (valueNode.FirstChild != null)
                        {
                            // Replaces the existing text child in place so the element keeps its
                            // single text node.
                            valueNode.FirstChild.Value = newValue;
                        }
                        else
                        {
                            // An empty value element has no child, so a text node must be created
                            // instead.
                            valueNode.AppendChild(xmldoc.CreateTextNode(newValue));
                        }
                    }
                }
                // The running process's settings objects are not reloaded here; only the file
                // changes.
                xmldoc.Save(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            }
        }
    }
}
