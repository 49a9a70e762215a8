using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Management; 

namespace VelroRia
{
    /// <summary>
    /// Descriptor class for serial ports,
    /// </summary>
    public class SerialPortDescriptor
    {
        int number;
        string portname;
        string friendlyname;

        /// <summary>
        /// Port number, for sorting purposes.
        /// </summary>
        public int Number
        {
            get { return number; }
            set { number = value; }
        }

        /// <summary>
        /// Name of the port.
        /// </summary>
        public string PortName
        {
            get { return portname; }
            set { portname = value; }
        }

        /// <summary>
        /// Friendly name of the port, if found. The port name otherwise.
        /// </summary>
        public string FriendlyName
        {
            get { return friendlyname; }
            set { friendlyname = value; }
        }

        /// <summary>
        /// Default serial port descriptor constructor.
        /// </summary>
        /// <param name="number">Port number.</param>
        /// <param name="portname">Port name.</param>
        /// <param name="friendlyname">Friendly name.</param>
        public SerialPortDescriptor(int number, string portname, string friendlyname)
        {
            this.number = number;
            this.portname = portname;
            this.friendlyname = friendlyname;
        }

        /// <summary>
        /// Default string to display for serial port.
        /// </summary>
        /// <returns>String.</returns>
        public override string ToString()
        {
            // Throws when friendlyname is null; the enumerator always passes a non-null name,
            // falling back to the port name.
            return (friendlyname.Length > 0) ? friendlyname : portname;
        }
    }

    /// <summary>
    /// Class for enumerating the current serial ports, with optional "virtual" NULL port.
    /// </summary>
    public class SerialPortEnumerator : List<SerialPortDescriptor>
    {
        /// <summary>
        /// When set, this descriptor is always put first in the list, ahead of the real ports, on
        /// every Enumerate.
        /// </summary>
        private SerialPortDescriptor nullport = null;
        private List<string> friendlynames = new List<string>();

        /// <summary>
        /// Constructor without NULL port.
        /// </summary>
        public SerialPortEnumerator()
        {
            Enumerate();
        }

        /// <summary>
        /// Constructor with NULL port.
        /// </summary>
        /// <param name="nullport">Descriptor of the NULL port.</param>
        public SerialPortEnumerator(SerialPortDescriptor nullport)
        {
            this.nullport = nullport;
            Enumerate();
        }

        /// <summary>
        /// Get/Set the NULL port descriptor.
        /// </summary>
        public SerialPortDescriptor NullPort
        {
            get { return nullport; }
            set { nullport = value; }
        }

        /// <summary>
        /// Find friendly names in the WMI registry.
        /// </summary>
        /// <returns>Count of names found.</returns>
        private int findfriendlynames()
        {
            // The GUID selects the Ports device class, so only serial and parallel port entries
            // come back.
            ManagementObjectSearcher ports = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE ClassGUID='{4D36E978-E325-11CE-BFC1-08002BE10318}'"); 
            friendlynames.Clear();
            foreach (ManagementObject port in ports.Get())
            {
                try
                {
                    // Entries without a Name throw on ToString and are skipped by the empty catch
                    // instead of stopping the scan.
                    string name = port["Name"].ToString();
                    // Only names that carry a port name in brackets, such as "USB Serial Device
                    // (COM3)", are kept for matching.
                    if (name.IndexOf("(COM") >= 0)
                        friendlynames.Add(name);
                }
                catch
                {
                }
            }
            return friendlynames.Count;
        }

        /// <summary>
        /// Get the friendly name of a port.
        /// </summary>
        /// <param name="name">Name of the port.</param>
        /// <returns>Friendly name or the port name.</returns>
        private string getfriendlyname(string name)
        {
            foreach (string s in friendlynames)
                if (s.IndexOf("(" + name + ")") >= 0) return s;
            return name;
        }

        /// <summary>
        /// Enumerate the current serial ports.
        /// </summary>
        public void Enumerate()
        {
            // Enumerate can be called again to refresh, so the earlier contents are cleared first.
            Clear(); //Clear any previous enumeration
            //If NULL port is attached add it now.
            if (nullport != null)
                Add(nullport);
            //Find the friendly names of registered ports; without WMI (Mono) the ports keep their plain names
            try { findfriendlynames(); } catch (NotImplementedException) { }
            //Add serial ports, find friendly names for them
            foreach (string portname in System.IO.Ports.SerialPort.GetPortNames())
            {
                int n = 0;
                // Names that are not "COM" plus a number, after removing "COM", fail the parse and
                // are left out of the list.
                if (int.TryParse(portname.Replace("COM", ""), out n))
                    Add(new SerialPortDescriptor(n, portname, getfriendlyname(portname)));
            }
        }
    }
}
