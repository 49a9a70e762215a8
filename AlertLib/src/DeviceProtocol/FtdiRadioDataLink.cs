using System;
using System.Threading;
using System.Windows.Forms;

namespace AlertLib.DeviceProtocol
{
	/// <summary>
	/// Radio framing is 0x02, a length byte, the frame bytes, then an 8-bit additive checksum.
	/// </summary>
	public class FtdiRadioDataLink : FtdiDataLink
	{
		private const int ACKTIMEOUT = 1000;
		/// <summary>
		/// Radio round trips are slower, so the default response timeout is 5 s.
		/// </summary>
		private int RADIORESPONSETIMEOUT = 5000;
		private byte[] sod = new byte[2];
		private byte[] eod = new byte[1];

		public FtdiRadioDataLink()
			: base()
		{
			sod[0] = SOH;
		}

		protected override int responsetimeout { get { return RADIORESPONSETIMEOUT; } set { RADIORESPONSETIMEOUT = value; } }
		/// <summary>
		/// Sums count bytes starting at offset and compares the low byte against the byte that
		/// follows them. The sum includes the length byte.
		/// </summary>
		private bool checkcrc(byte[] buffer, int offset, int count)
		{
			int crc = 0;
			for (int i = offset; i < offset + count; i++) crc += buffer[i];
			return buffer[offset + count] == (byte)(crc & 0x00FF);
		}
		protected override bool writeframe(ApplicationCommandFrame sf)
		{
			sf.txstatus = TransferStatus.WAITING;
			ResetAck();

			if (!IsOpen)
			{
				throw new DeviceProtocolException("Could not write to serial port, port not open");
			}

			try
			{
				// The length byte is added into the checksum, which matches what checkcrc does on
				// receive.
				sod[1] = (byte)sf.BinSize;
				eod[0] = (byte)((sf.CRC + sod[1]) & 0xff);

				byte[] data = sf.AsBytes;

				byte[] buffer = new byte[sod.Length + data.Length + eod.Length];

				int totalCount = 0;

				for (int i = 0; i < sod.Length; i++)
					buffer[i] = sod[i];

				totalCount += sod.Length;

				for (int i = 0; i < data.Length; i++)
					buffer[totalCount + i] = data[i];

				totalCount += data.Length;

				for (int i = 0; i < eod.Length; i++)
					buffer[totalCount + i] = eod[i];

				// Probably don't have to dump the data encoded into a single contiguous buffer. It'll help timing though
				ftdiPort.Write(buffer, 0, buffer.Length);
			}
			catch (Exception ex)
			{
				throw new DeviceProtocolException("Could not write to serial port", ex);
			}

			// Wait for response
			sf.txstatus = WaitAck(ACKTIMEOUT);
			return sf.txstatus == TransferStatus.ACK;
		}

		// Radio does not use the procomm4.dll framer
		// Nor does it need to reset the ld10's watchdog, on the
		// contrary, we don't want to, since were just monitoring
		// the radio link, we are not to poke the 100 any more
		protected override void serialreceiver_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			System.ComponentModel.BackgroundWorker serialreceiver = sender as System.ComponentModel.BackgroundWorker;

			while (!serialreceiver.CancellationPending && IsOpen)
			{
				try
				{
					int count = 0;
					// 0x104 is the largest radio frame: 0x02, length, up to 255 payload bytes and
					// the checksum, with one byte to spare.
					byte[] framebuffer = new byte[0x104];
					//Read in the main/sub header
					count = Read(framebuffer, 0, 1);
					if (count > 0)
					{
						// 0x06 (ACK) and 0x15 (NAK) are cast directly into TransferStatus.
						if (framebuffer[0] == ACK || framebuffer[0] == NAK)
							SetAck((TransferStatus)framebuffer[0]);
						else if (framebuffer[0] == SOH)
						{
							count = Read(framebuffer, 1, 1);
							if (count == 1 && (framebuffer[1] > 0))
							{
								// Up to 10 reads of 250 ms each gather length+1 bytes, which is
								// the payload plus the checksum.
								for (int tries = count = 0; tries < 10 && count <= framebuffer[1]; tries++)
									count += Read(framebuffer, 2 + count, (framebuffer[1] + 1) - count);
								if (count == (framebuffer[1] + 1) && checkcrc(framebuffer, 1, (framebuffer[1] + 1)))
								{
									ApplicationCommandFrame frame = new ApplicationCommandFrame(framebuffer, 2, framebuffer[1]);
									if (frame.Valid)
									{
										// Only frames that pass the checksum and validity check
										// are acknowledged and queued.
										Write(new byte[] { ACK }, 0, 1);
										PushFrame(frame, FrameDirection.Rx);
									}
								}
							}
						}
					}
				}
				//If we're closing we don't want to exit main loop until port is closed properly
				catch
				{
					// Any read failure ends the loop, and the exit pulse below still runs.
					break;
				}
			}
			// Pulses waiting Close calls so they stop blocking.
			e.Cancel = true;
			lock (this.serialreceiver)
			{
                Monitor.PulseAll(this.serialreceiver);
			}
		}
	}
}
