namespace AlertLib.Ctrls
{
    using System;
    using VelroRia;
    using VelroRia.Ftd2xx;

    /// <summary>
    /// For PortSelector events
    /// </summary>
    public class PortSelectorEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PortSelectorEventArgs"/> class.
        /// </summary>
        /// <param name="port">The port.</param>
        public PortSelectorEventArgs(SerialPortDescriptor port)
        {
            // Only the serial port is set, so FtdiPort stays null for this event.
            this.SerialPort = port;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PortSelectorEventArgs"/> class.
        /// </summary>
        /// <param name="port">The port.</param>
        public PortSelectorEventArgs(FtdiPort port)
        {
            // Only the FTDI port is set, so SerialPort stays null. Handlers check which field is
            // non-null to tell the port kind.
            this.FtdiPort = port;
        }

        ///Selected serial port
        public readonly SerialPortDescriptor SerialPort;

        ///Selected FTDI port
        public readonly FtdiPort FtdiPort;
    }
}
