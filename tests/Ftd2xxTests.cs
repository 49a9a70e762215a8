/*
 * Exercises the VelroRia.Ftd2xx layer against the StandIn adapter. One test does a port round trip
 * that reads back the docked dosimeter's serial number, one follows device removal and arrival by
 * polling, and one checks how driver status codes become Ftd2xxException. The constructor runs
 * before each test and sets the adapter plugged and the dosimeter docked, so every test starts
 * from that state whatever an earlier test left.
 */
using System;
using System.Linq;
using System.IO.Ports;
using System.Threading;
using VelroRia.Ftd2xx;
using Xunit;

namespace Tests
{
    public class Ftd2xxTests
    {
        public Ftd2xxTests()
        {
            StandIn.Init();
            StandIn.Plugged = true;
            StandIn.Docked = true;
        }

        [Fact]
        public void PortRoundTripWithTheCradleDosimeter()
        {
            // The port is opened by the adapter's serial number at 115200 baud, with no parity,
            // one stop bit and no handshake.
            var port = new FtdiPort { SerialNumber = StandIn.AdapterSerial, BaudRate = 115200, Parity = Parity.None, StopBits = StopBits.One, Handshake = Handshake.None };
            var received = new ManualResetEvent(false);
            port.DataReceived += (s, e) => received.Set();
            port.Open();
            try
            {
                // Serial-number request: 5A A5 L ~L, frame 07 41 61, 16-bit sum
                port.Write(new byte[] { 0x5A, 0xA5, 0x03, 0xFC, 0x07, 0x41, 0x61, 0xA9, 0x00 }, 0, 9);
                // DataReceived only signals that bytes have arrived. The answer can come in parts,
                // so BytesToRead is polled until all 13 bytes are there.
                Assert.True(received.WaitOne(3000));
                Assert.True(StandIn.WaitFor(() => port.BytesToRead >= 13));
                var answer = new byte[13];
                Assert.Equal(13, port.Read(answer, 0, 13));
                // The first seven bytes are compared as a fixed header. Bytes 7 to 10, read by
                // BitConverter as a UInt32, must equal the docked dosimeter's serial.
                Assert.Equal(new byte[] { 0xA5, 0x5A, 0x07, 0xF8, 0x07, 0x41, 0xE1 }, answer.Take(7));
                Assert.Equal(StandIn.PdmSerial, BitConverter.ToUInt32(answer, 7));
            }
            finally
            {
                port.Close();
            }
            // After Close the port reports itself closed.
            Assert.False(port.IsOpen);
        }

        [Fact]
        public void MonitorReportsUnplugAndReplug()
        {
            // Abort before the first poll must not throw (CradleManager.CleanUp does this).
            new FtdiDeviceMonitor().Abort();

            string connected = null, disconnected = null;
            EventHandler<FtdiPortEventArgs> onConnect = (s, e) => connected = e.Port.SerialNumber;
            EventHandler<FtdiPortEventArgs> onDisconnect = (s, e) => disconnected = e.Port.SerialNumber;
            // Static settings and events, shared by every monitor. The short poll interval makes
            // changes show within the waits, and the handlers are removed in finally.
            FtdiDeviceMonitor.PollInterval = 100;
            FtdiDeviceMonitor.DeviceConnected += onConnect;
            FtdiDeviceMonitor.DeviceDisconnected += onDisconnect;
            // An own monitor: the shared one starts only once per process (CradleManager uses it).
            var monitor = new FtdiDeviceMonitor();
            try
            {
                monitor.StartPolling();
                Assert.True(StandIn.WaitFor(() => connected == StandIn.AdapterSerial));
                StandIn.Plugged = false;
                Assert.True(StandIn.WaitFor(() => disconnected == StandIn.AdapterSerial));
                // Cleared, so that only a fresh connect event after replugging satisfies the next
                // wait.
                connected = null;
                StandIn.Plugged = true;
                Assert.True(StandIn.WaitFor(() => connected == StandIn.AdapterSerial));
            }
            finally
            {
                FtdiDeviceMonitor.DeviceConnected -= onConnect;
                FtdiDeviceMonitor.DeviceDisconnected -= onDisconnect;
                monitor.Abort();
            }
        }

        [Fact]
        public void DriverFailuresRaiseFtd2xxException()
        {
            IntPtr handle = IntPtr.Zero;
            // An unknown serial makes OpenEx throw, carrying the driver status and its message
            // text.
            var ex = Assert.Throws<Ftd2xxException>(() => D2XX.OpenEx("NOSUCHSERIAL", FtOpenExFlags.OpenBySerialNumber, ref handle));
            Assert.Equal(FtStatus.DeviceNotFound, ex.Status);
            Assert.Equal("Device not found", ex.Message);

            uint flags = 0, type = 0, id = 0, locId = 0;
            // Buffers of 16 and 64 characters are passed in. After the call the serial must equal
            // the adapter's serial exactly and the id must not be zero.
            string serial = new string(' ', 16), description = new string(' ', 64);
            D2XX.GetDeviceInfoDetail(0, ref flags, ref type, ref id, ref locId, ref serial, ref description, ref handle);
            Assert.Equal(StandIn.AdapterSerial, serial);
            Assert.NotEqual(0u, id);
        }
    }
}
