using System;
using System.Threading;
using System.Windows.Forms;
using VelroRia;

namespace AlertLib.DeviceProtocol
{
	/// <summary>
	/// Cradle framing is 5A A5, a length byte, its complement, the frame bytes, then a 16-bit
	/// little-endian sum.
	/// </summary>
	public class FtdiCradleDataLink : FtdiDataLink
	{
		private const int ACKTIMEOUT = 1000;
		private int CRADLERESPONSETIMEOUT = 1000;
		private byte[] sod = new byte[4];
		private byte[] eod = new byte[2];

		public FtdiCradleDataLink()
			: base()
		{
			// The header goes out as 5A A5, but the receiver expects the device to answer starting
			// with A5 5A.
			sod[0] = TOS;
			sod[1] = SOT;
		}

		protected override int responsetimeout { get { return CRADLERESPONSETIMEOUT; } set { CRADLERESPONSETIMEOUT = value; } }
		/// <summary>
		/// Takes the 16-bit byte sum of count bytes; the low byte comes first, the high byte
		/// second.
		/// </summary>
		private bool checkcrc(byte[] buffer, int offset, int count)
		{
			int crc = 0;
			for (int i = offset; i < offset + count; i++) crc += buffer[i];
			return (buffer[offset + count + 1] == (byte)((crc & 0x0000FF00) >> 8)) &&
				(buffer[offset + count + 0] == (byte)((crc & 0x000000FF) >> 0));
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
				// Precedence makes this FrameSize & (0x00FF0000 >> 16), which is FrameSize & 0xFF,
				// so sod[2] is the low length byte.
				sod[2] = (byte)(sf.FrameSize & 0x00FF0000 >> 16);
				// The complement of the length lets the receiver check it, as the reader does with
				// framebuffer[2] == ~framebuffer[3].
				sod[3] = (byte)~sf.FrameSize;
				int crc = sf.CRC;
				eod[1] = (byte)((crc & 0xFF00) >> 8);
				eod[0] = (byte)((crc & 0x00FF) >> 0);
				byte[] data = sf.AsBytes;
				byte[] buffer = new byte[sod.Length + data.Length + eod.Length];
				int totalCount = 0;
				for (int i = 0; i < sod.Length; i++) buffer[i] = sod[i];
				totalCount += sod.Length;
				for (int i = 0; i < data.Length; i++) buffer[totalCount + i] = data[i];
				totalCount += data.Length;
				for (int i = 0; i < eod.Length; i++) buffer[totalCount + i] = eod[i];
				// Probably don't have to dump the data encoded into a single contiguous buffer. It'll help timing though
				ftdiPort.Write(buffer, 0, buffer.Length);
				// Leaves a 2 ms gap after each frame before the next write.
				Thread.Sleep(2);
			}
			catch (Exception ex)
			{
				throw new DeviceProtocolException("Could not write to serial port", ex);
			}

			// Short circuit our wait for now
			// As the device is not sending ACKs, yet.
			SetAck(TransferStatus.ACK);
			sf.txstatus = TransferStatus.ACK;
			return sf.txstatus == TransferStatus.ACK;
		}

		protected override void serialreceiver_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			System.ComponentModel.BackgroundWorker serialreceiver = sender as System.ComponentModel.BackgroundWorker;

			while (!serialreceiver.CancellationPending && IsOpen)
			{
				try
				{
					int count = 0;
					// 0x106 holds the 4 header bytes, up to 255 payload bytes and 2 checksum
					// bytes.
					byte[] framebuffer = new byte[0x106];
					//Read in the ACK
					count = Read(framebuffer, 0, 1);
					if (count > 0)
					{
						if (framebuffer[0] == RxACKchr)
							SetAck(TransferStatus.ACK);
						else if (framebuffer[0] == RxNAKchr)
							SetAck(TransferStatus.NAK);
						else if (framebuffer[0] == SOT)
						{
							count = Read(framebuffer, 1, 1);
							if (count == 1 && framebuffer[1] == TOS)
							{
								//Read in the payload
								count = Read(framebuffer, 2, 2);
								// A zero length or a length that does not match its complement
								// drops the header.
								if (count == 2 && framebuffer[2] == (byte)~framebuffer[3] && framebuffer[2] > 0)
								{
									//wait up to 1/10 sec for a long (>512) transfer to complete.  Slow download issues.
									for(int tries = count = 0; tries < 10 && count < (framebuffer[2] + 2); tries++) count += Read(framebuffer, 4 + count, (framebuffer[2] + 2) - count);
									if (count == (framebuffer[2] + 2))
									{
										//CR: 2009/8/20: Can't change the firmware chksum, so just change the Framework to handle the combo chk/ack
										//and retain some compatibility with Firmware 1.4 and 1.5
										if (checkcrc(framebuffer, 4, framebuffer[2]))
										{
											ApplicationCommandFrame frame = new ApplicationCommandFrame(framebuffer, 4, framebuffer[2]);
											if (frame.Valid)
											{
												// Sends a single 0x06, the low byte of the
												// little-endian short.
												Write(BitConverter.GetBytes((short)0x06), 0, 1);
												PushFrame(frame, FrameDirection.Rx);
											}
											else if (pushback != null)
												pushback.Push(framebuffer, 1, framebuffer[2] + 5);
										}
										else if (pushback != null)
											pushback.Push(framebuffer, 1, framebuffer[2] + 5);
									}
									else if (pushback != null) pushback.Push(framebuffer, 1, count+3);
								}
							}
						}
					}
				}
				//If we're closing we don't want to exit main loop until port is closed properly
				catch
				{
					break;
				}
            }
            e.Cancel = true;
            lock (this.serialreceiver)
            {
                Monitor.PulseAll(this.serialreceiver);
            }
        }
	}
}
