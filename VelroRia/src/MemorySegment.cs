namespace VelroRia
{
	using System;
	using System.IO;
	using System.Collections.Generic;
	using System.Text;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Segment describes a data segment in processor memory, a datasheet or a file.
	/// </summary>
	public class MemorySegment
	{
		#region Event handelers...
		/// <summary>
		/// Calls the specified method before passing on the event; completes normally
		/// </summary>
		public event RefreshTargetHandeler RefreshTarget;
		protected virtual void OnRefreshTarget(RefreshTargetEventArgs e)
		{
			// if any delegates are connected, invoke it, with the specified parameters...
			if (RefreshTarget != null) RefreshTarget(this, e);
		}
		public void RefreshTargetContent()
		{
			OnRefreshTarget(new RefreshTargetEventArgs(this));
		}

		/// <summary>
		/// Calls the specified method before passing on the event; completes normally
		/// </summary>
		public event EventHandler RefreshContent;
		protected virtual void OnRefreshContent(EventArgs e)
		{
			// if any delegates are connected, invoke it, with the specified parameters...
			if (RefreshContent != null) RefreshContent(this, null);
		}
		public void RefreshClientContent()
		{
			OnRefreshContent(null);
		}
		#endregion

		#region Segment properties...

		private string name = "";

		private int priorityindex = 1;
		public int PriorityIndex
		{
			get { return priorityindex; }
			set { priorityindex = value; }
		}

		private SegmentAccess access = SegmentAccess.ReadWrite;
		public SegmentAccess Access
		{
			get { return access; }
			set { access = value; }
		}

		public bool AccessRead
		{
			get { return (access & SegmentAccess.Read) == SegmentAccess.Read; }
		}
		public bool AccessWrite
		{
			get { return (access & SegmentAccess.Write) == SegmentAccess.Write; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		private AddressRange range = new AddressRange();

		public AddressRange Range
		{
			get { return range; }
		}

		public int Address
		{
			get { return range.Start;  }
			set
			{
				range.Start = value;
			}
		}

		/// <summary>
		/// Gets byte at this index
		/// </summary>
		public byte this[int index]
		{
			get
			{
				return databuffer[index];
			}
			set
			{
				databuffer[index] = value;
			}
		}

		/// <summary>
		/// converts to a byte array...
		/// </summary>
		public byte[] AsBytes
		{
			get
			{
				return databuffer;
			}
		}

		public int CRC
		{
			get
			{
				int crc = 0;

				for (int i = 0; i < Size; i++)
				{
					crc += databuffer[i];
				}

				return crc & 0xffff;
			}
		}

		#endregion

		#region Data 
		public int Size
		{
			get { return range.Size; }
			set
			{
				if (range.Size != value)
				{
					range.Size = value;

					if (range.Size > datasize)
					{
						int newsize = (range.Size / growsize) * growsize;

						if (range.Size >newsize ) newsize += growsize;

						byte[] newbuffer = new byte[newsize];

						// new to the memory block must be clear...
						for (int i = 0 ; i < newsize ; i++)
						{
							newbuffer[i] = 0;
						}

						// we already had some data, and we need to keep it..
						if (datasize>0) databuffer.CopyTo(newbuffer, 0);

						datasize = newsize;  // remember the new size...
						databuffer = newbuffer; // from now on this is where we have our data...

						// close all, so we can create a new stream, that mirrors the new data...
						stm = null;
						rdr = null;
						wtr = null;
					}
				}
			}
		}
		private int datasize;
		public byte[] databuffer;	// must have 'size' entries
		private int growsize = 1;	// allocation granularity in bytes

		private MemoryStream stm;
		private BinaryWriter wtr;
		private BinaryReader rdr;

		private bool synchronized = false;

		public bool Synchronized
		{
			get { return synchronized; }
			set { synchronized = value; }
		}

		#endregion

		#region Constructors...
		public MemorySegment()
		{
			// clear the sizes, to initiate a one time allocation..
			datasize = 0;
			databuffer = null;
		}

		public MemorySegment(int startaddress, int size)
		{
			Address = startaddress;
			Size = size;
		}
		#endregion


		/// <param name="segment">Segment to compare with</param>
		/// <param name="comparecontent">Value of this instance and "segment" are compared on byte level.</param>
		public bool Equals(MemorySegment segment, bool comparecontent)
		{
			// if the ranges aren't the same, then the segments aren't equal..
			if (!range.Equals(segment.Range)) return false;

			if (comparecontent)
			{
				// compare each byte...
				for (int i = 0; i < range.Size; i++)
				{
					if (this[i] != segment[i])
					{
						return false;
					}
				}
			}

			return true;
		}


		#region Access...

		/// <summary>
		/// Resets stream position and returns entry object
		/// </summary>
		public MemoryStream GetMemoryStream()
		{
			MemoryStream.Position = 0;
			return MemoryStream;
		}

		/// <summary>
		/// Clears all data memory
		/// </summary>
		public void ClearMemory()
		{
			if (databuffer != null)
			{
				for (int i = 0; i < databuffer.Length ; i++)
				{
					databuffer[i] = 0;
				}
			}
		}

		public byte[] Read(int address, int length)
		{
			byte[] buffer = null;

			if ((length > 0) && this.Range.Contains(address, length))
			{
				buffer = new byte[length];
				Array.Copy(databuffer, (address - this.Address), buffer, 0, length);
			}

			return buffer;
		}

		/// <summary>
		/// Writes length bytes to segment memory from data
		/// </summary>
		/// <param name="destinationindex">Destination segment address</param>
		/// <param name="sourceindex">Start offset in source data</param>
		/// <param name="length">Number of bytes to copy</param>
		/// <param name="data">Source data</param>
		/// <returns>Returns the new size</returns>
		public int Write(int destinationindex, int sourceindex, int length, byte[] data)
		{
			if (destinationindex >= 0)
			{
				// the segments no longer synchronized with the target...
				synchronized = false;

				if ((destinationindex + length) > Size)
				{
					Size = destinationindex + length;
				}

				// copy data...
				Array.Copy(data, sourceindex, databuffer, destinationindex, length);

				return datasize;
			}

			return 0;
		}

		public int Write(IntelHexRow row)
		{
			int address = this.range.ToIndex(row.address);

			return Write(address, 0, row.size, row.data);
		}

		public BinaryWriter BinWriter
		{
			get
			{
				if (stm == null) stm = new MemoryStream(databuffer, 0, databuffer.GetLength(0));
				if (wtr == null) wtr = new BinaryWriter(stm);
				return wtr;
			}
		}

		public void BinWriterClose()
		{
			if (wtr != null) wtr.Close();
			if (stm != null) stm.Close();
			wtr = null;
			rdr = null;
			stm = null;
		}

		public BinaryReader BinReader
		{
			get
			{
				if (stm == null) stm = new MemoryStream(databuffer, 0, databuffer.Length);
				if (rdr == null) rdr = new BinaryReader(stm);
				return rdr;
			}
		}

		public MemoryStream MemoryStream
		{
			get
			{
				if (stm == null) stm = new MemoryStream(databuffer, 0, databuffer.Length);
				return stm;
			}
		}

		public void BinReaderClose()
		{
			if (rdr != null) rdr.Close();
			if (stm != null) stm.Close();
			rdr = null;
			wtr = null;
			stm = null;
		}

		public void WriteStruct(object item)
		{
			if (Marshal.SizeOf(item) > Size) throw new IndexOutOfRangeException();

			GCHandle handle = GCHandle.Alloc(databuffer, GCHandleType.Pinned);

			Marshal.StructureToPtr(item, handle.AddrOfPinnedObject(), false);

			handle.Free();

			// the segments no longer synchronized with the target...
			synchronized = false;
		}

		public void WriteStruct(object item, int index)
		{
			if ((Marshal.SizeOf(item) + index) > Size) throw new IndexOutOfRangeException();

			GCHandle handle = GCHandle.Alloc(databuffer, GCHandleType.Pinned);

			Marshal.StructureToPtr(item, Marshal.UnsafeAddrOfPinnedArrayElement(databuffer, index), false);

			handle.Free();

			// the segments no longer synchronized with the target...
			synchronized = false;
		}

		public void ReadStruct(object item)
		{
			if (Marshal.SizeOf(item) > Size) throw new IndexOutOfRangeException();

			GCHandle handle = GCHandle.Alloc(databuffer, GCHandleType.Pinned);

			Marshal.PtrToStructure(handle.AddrOfPinnedObject(), item);

			handle.Free();
		}

		public void ReadStruct(object item, int index)
		{
			if ((Marshal.SizeOf(item) + index) > Size) throw new IndexOutOfRangeException();

			GCHandle handle = GCHandle.Alloc(databuffer, GCHandleType.Pinned);

			Marshal.PtrToStructure(Marshal.UnsafeAddrOfPinnedArrayElement(databuffer, index), item);

			handle.Free();
		}

		public T ReadStruct<T>()
		{
			if (Marshal.SizeOf(typeof(T)) > Size) throw new IndexOutOfRangeException();

			GCHandle handle = GCHandle.Alloc(databuffer, GCHandleType.Pinned);

			T result = (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));

			handle.Free();

			return result;
		}

		public T ReadStruct<T>(int index)
		{
			if ((Marshal.SizeOf(typeof(T)) + index) > Size) throw new IndexOutOfRangeException();

			GCHandle handle = GCHandle.Alloc(databuffer, GCHandleType.Pinned);

			T result = (T)Marshal.PtrToStructure(Marshal.UnsafeAddrOfPinnedArrayElement(databuffer, index), typeof(T));

			handle.Free();

			return result;
		}

		#endregion

		#region Conversions...

		public string AsIntelHex
		{
			get
			{
				// extended address set...
				int eaa = 0;

				StringBuilder intelhexbuilder = new StringBuilder();
				IntelHexRow row = new IntelHexRow();

				for (int i = 0; i < Size; i += 16)
				{
					// is the extended address different from last
					if (eaa != ((this.Address + i) & 0xFFFF0000))
					{
						// set new address
						eaa = row.ExtendedLinearAddress(this.Address + i);
						// add the row to the string/file
						intelhexbuilder.Append(row.Str);
					}

					row.Data((UInt16)((this.Address + i) & 0xFFFF), i, Math.Min(16, this.Size - i), databuffer);

					intelhexbuilder.Append(row.Str);
				}

				return intelhexbuilder.ToString();
			}
		}

		public string InfoHexHead
		{
			get
			{
				return "address    00 01 02 03 04 05 06 07   08 09 0A 0B 0C 0D 0E 0F";
			}
		}

		public string AsInfoHex
		{
			get
			{
				StringBuilder builder = new StringBuilder();

				int lofst = (this.Address % 16); // low nibble of base address, max value 15
				int baseaddress = (this.Address - lofst); // base address for printing on row

				for (int i = 0; i < (this.Size + lofst); i++)
				{
					// start of the "line"
					if (((i + baseaddress) % 16) == 0)
					{
						if ((i == 16) && (lofst > 0))
						{
							builder.AppendFormat("  ");

							// make "safe" - funny stuff for later...
							char[] chrs = System.Text.Encoding.ASCII.GetChars(databuffer, 0, 16 - lofst);

							for (int cnt = 0; cnt < lofst; cnt++)
							{
								builder.Append("-");
							}

							for (int j = 0; j < chrs.Length; j++)
							{
								if ((chrs[j] == 0x00) || (chrs[j] == '\n') || (chrs[j] == '\r') || (Char.IsSurrogate(chrs[j])))
								{
									chrs[j] = '.';
								}
							}

							builder.Append(chrs);
						}
						else if (i >= 16)
						{
							builder.AppendFormat("  ");

							// make "safe" - funny stuff for later...
							char[] chrs = System.Text.Encoding.ASCII.GetChars(databuffer, i - lofst - 16, 16);

							for (int j = 0; j < chrs.Length; j++)
							{
								if ((chrs[j] == 0x00) || (chrs[j] == '\n') || (chrs[j] == '\r') || (Char.IsSurrogate(chrs[j])))
								{
									chrs[j] = '.';
								}
							}

							builder.Append(chrs);
						}

						builder.AppendFormat("\r\n0x{0:x6}", i + baseaddress);
					}

					// every nibble needs an extra char for seperation...
					if (((i + baseaddress) % 8) == 0) builder.Append("  ");

					if (i >= lofst)
					{
						builder.AppendFormat(" {0:x2}", databuffer[i - lofst]);
					}
					else
					{
						builder.Append("   ");
					}
				}

				return builder.ToString();
			}
			set
			{
				StringReader reader = new StringReader(value);
				string newline;
				int rows = 1;
				int address = 0;
				string colpos = "whole text";
				// receipt list
				List<int> receipt = new List<int>();

				int lofst = (this.Address % 16);

				while ((newline = reader.ReadLine()) != null)
				{
					if (newline != "")
					{
						try
						{
							colpos = "whole line";
							// split into two parts
							string[] part = newline.Split(new string[]{"   "}, StringSplitOptions.RemoveEmptyEntries);
							// split each nibble...
							string[] nibbles = (part.Length > 2) ? new string[]{part[1], part[2].Split(new string[]{"  "}, StringSplitOptions.RemoveEmptyEntries)[0]} : new string[]{part[1]};
							// a first row that starts in its second half shows only that half
							if (lofst >= 8) nibbles = new string[]{"", nibbles[0]};

							colpos = "address";
							// address is the first 8 bytes of the string...
							address = int.Parse(part[0].Substring(2), System.Globalization.NumberStyles.HexNumber);

							// remove "lofst" from value...
							int offset = address + lofst - this.Address;

							if ((offset < 0) || ((address + lofst) > (this.Address + Size)))
							{
								throw new FormatException(String.Format("Address 0x{0:x} is out of range, allowed range is 0x{1:x}-0x{2:x}.", address, this.Address, (this.Address + this.Size)));
							}

							for (int i = 0; i < nibbles.Length; i++)
							{
								colpos = (i == 0) ? "00-07" : "08-0f";
								string[] parts = nibbles[i].Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);

								int start = Math.Max(lofst - (i * 8), 0);

								for (int j = start; j < 8; j++)
								{
									colpos = ((i * 8) + j).ToString("X2");

									if ((offset + (i * 8) + (j - lofst)) >= Size) break;

									databuffer[offset + (i * 8) + (j - lofst)] = byte.Parse(parts[j - start], System.Globalization.NumberStyles.HexNumber);
								}
							}

							lofst = 0; // only to the first, then alignment is ok

							// check if this base address already is here (if so it's a mistake)
							foreach (int t in receipt)
							{
								if (t == address) throw new FormatException(String.Format("Address 0x{0:x} has already been processed.", address));
							}
							receipt.Add(address);
						}
						catch (Exception ex)
						{
							throw new MemoryBufferParseException(String.Format("Line {0}, address: 0x{1:x}, col {2}: {3}", rows, address, colpos, ex.Message));
						}

						rows++;
					}
				}
			}
		}

		#endregion
	}
}
