using System;
using System.IO.Ports;

using VelroRia.Ftd2xx;
using System.Threading;
using System.Windows.Forms;
using VelroRia;

namespace AlertLib.DeviceProtocol
{
	/// <summary>
	/// FTDI D2XX serial link fixed at 115200 8N1 with no handshake; subclasses add the framing.
	/// </summary>
	public class FtdiDataLink : SerialDataLink
	{
		protected FtdiPort ftdiPort = new FtdiPort();

		public FtdiDataLink()
			: base()
		{
			// Set port settings here, other dataLinks will overload them
			ftdiPort.BaudRate = 115200;
			ftdiPort.DataBits = 8;
			ftdiPort.Parity = Parity.None;
			ftdiPort.StopBits = StopBits.One;
			ftdiPort.Handshake = Handshake.None;
			ftdiPort.DataReceived += ftdiPort_DataReceived;
			ftdiPort.PortError += ftdiPort_PortError;
		}

		private void ftdiPort_PortError(object sender, EventArgs e)
		{
			Close();
		}

		private void ftdiPort_DataReceived(object sender, EventArgs e)
		{
			// Wakes a Read that is blocked waiting for incoming bytes.
			lock (rxmonitor) Monitor.Pulse(rxmonitor);
		}

		public FtdiPort FtdiPort { get { return ftdiPort; } }
		/// <summary>
		/// Returns 0 when nothing arrives within 250 ms or when the port throws, so callers have to
		/// loop.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			// protect against invalid parameters
			int readsize = Math.Min(buffer.Length - offset, count);
			if (readsize > 0)
			{
				// Pushed-back bytes are served before anything from the port.
				if(pushback != null) if(pushback.Count > 0) return pushback.PopTo(ref buffer, offset, count); // if pushbacks are enabled and theyre not empty use those

				try
				{
					// wait for data if none is available
					if (ftdiPort.BytesToRead <= 0) lock (rxmonitor) Monitor.Wait(rxmonitor, 250);

					// and read after wait, if not timed out
					if (ftdiPort.BytesToRead > 0) return ftdiPort.Read(buffer, offset, readsize);
				}
				catch (System.Exception) { }
			}
			return 0;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			ftdiPort.Write(buffer, offset, count);
		}

		public override bool IsOpen { get { return ftdiPort.IsOpen; } }

		/// <summary>
		/// For FTDI ports the port name is the device serial number.
		/// </summary>
		public override string PortName
		{
			get
			{
				return ftdiPort.SerialNumber;
			}
			set
			{
				ftdiPort.SerialNumber = value;
			}
		}

		/// <summary>
		/// Opening an already open port does nothing.
		/// </summary>
		public override void Open()
		{
			if (!ftdiPort.IsOpen)
			{
				//Before opening, make sure no old crapola are left in the stream
				Clear();

				try
				{
					if (ftdiPort.IsOpen)
						throw new DeviceProtocolException(string.Format("Count not open port {0}. port is already open.", ftdiPort.SerialNumber));

					// A fresh frame queue is created on every open because Close sets it to null.
					rxfq = new FrameQueue();
					ftdiPort.Open();
					// RTS is raised only after the port opens, since the line cannot be driven
					// before that.
					ftdiPort.RtsEnable = true;
					framereceiver.RunWorkerAsync(this);
					serialreceiver.RunWorkerAsync(this);
				}
				catch (Exception ex)
				{
					throw new DeviceProtocolException("Serial port could not be opened", ex);
				}
			}
		}
		/// <summary>
		/// Stops the serial receiver, then the frame receiver, and closes the port last; the
		/// finally blocks make sure the port closes even when stopping a worker times out.
		/// </summary>
		public override void Close()
		{
			try
			{
				try
				{
					if (serialreceiver.IsBusy)
					{
						// must send the serialReceiver kill signal first, as it might be
						// waiting for data, having close the port first will deadlock
						lock (serialreceiver)
						{
							serialreceiver.CancelAsync();
							lock(rxmonitor) Monitor.PulseAll(rxmonitor);
							// The receiver pulses serialreceiver on exit. If that does not happen
							// within 5 s, this throws.
							if(!Monitor.Wait(serialreceiver, 5000))
								throw new DeviceProtocolException("Serial port could not be closed, operation timed out");
							// Let the UI update while we're waiting for serialreceiver
							for (int i = 0; serialreceiver.IsBusy && i < 50; i++)
							{
								Application.DoEvents();
								Thread.Sleep(10);
							}
							// After 500 ms of waiting give the user an exception
							if (serialreceiver.IsBusy)
								throw new DeviceProtocolException("Serial port could not be closed, operation timed out");
						}
					}
				}
				finally
				{
					// The frame receiver is stopped even when the serial receiver has already ended.
					if (framereceiver.IsBusy && rxfq != null)
					{
						lock (framereceiver)
						{
							// Tell the framereceiver to stop
							framereceiver.CancelAsync();

							// And deactivate the rxfq if there is one
							if (rxfq != null)
								rxfq.IsActive = false;

							// The frame receiver has 500 ms to pulse its own exit.
							if(!Monitor.Wait(framereceiver, 500))
								throw new DeviceProtocolException("framereceiver could not be stopped, operation timed out");

							rxfq = null;
						}
					}
				}
			}
			finally
			{
				// Only attempt to close it if it is open
				if (ftdiPort.IsOpen)
				{
					try
					{
						ftdiPort.Close();
					}
					catch (Exception ex)
					{
						throw new DeviceProtocolException("Serial port could not be closed", ex);
					}
				}
			}
		}

		/// <summary>
		/// Drops any unread bytes and clears any pending ack state before a new exchange.
		/// </summary>
		public override void Clear()
		{
			if (ftdiPort.IsOpen)
			{
				try
				{
					ftdiPort.ReadExisting();
				}
				catch { }  //Do nothing if this fails
			}

			ResetAck();
		}

		public override void Write(byte[] data)
		{
			Write(data, 0, data.Length);
		}
	}
}
