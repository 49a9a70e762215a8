using System;

namespace VelroRia
{
	public class IntelHexRow
	{
		#region Variables...
		/// <summary>
		/// Number of valid data bytes in row, added to instance for easy access.
		/// </summary>
		public int size;
		/// <summary>
		/// Address field of row, lower 16-bit loading offset OR extended segment address OR extended linear address, added to instance for easy access.
		/// </summary>
		public int address;
		/// <summary>
		/// Row type, added to instance for easy access.
		/// </summary>
		public int type;
		/// <summary>
		/// Row check summ, added to instance for easy access.
		/// </summary>
		private int chk;
		/// <summary>
		/// Row info and check fields.
		/// </summary>
		public byte[] nfo = new byte[4];
		/// <summary>
		/// Row data.
		/// </summary>
		public byte[] data = new byte[32];
		#endregion

		#region Row access...
		/// <summary>
		/// Resets instance data.
		/// </summary>
		public void Clear()
		{
			size = -1;
			address = -1;
			type = -1;
			chk = -1;

			for (int i = 0; i < 4; i++) nfo[i] = 0;
			for (int i = 0; i < 32; i++) data[i] = 0;
		}

		/// <summary>
		/// Upper 16 bits of address.
		/// </summary>
		public int ULBA
		{
			get { return (address >> 16) & 0xffff; }
			set { address = (address & 0xffff) | ((value & 0xffff) << 16); }
		}

		/// <summary>
		/// Lower 16 bits of address.
		/// </summary>
		public int LLBA
		{
			get { return (address & 0xffff); }
			set { address = (address & ~0xffff) | (value & 0xffff); }
		}
		#endregion

		#region Constructors...
		/// <remarks>
		/// Initializes an instance of the Intel hex row type.
		/// </remarks>
		public IntelHexRow()
		{
			this.Clear();
		}
		#endregion

		#region Row types...
		/// <summary>
		/// Row types supported by Intel hex.
		/// </summary>
		public enum RecType: int
		{
			/// <summary>
			/// No known.
			/// </summary>
			UnKnon = -1,

			/// <summary>
			/// Standard data row.
			/// </summary>
			Data = 0,

			/// <summary>
			/// End of file record.
			/// </summary>
			EndOfFile = 1,

			/// <summary>
			/// Extended segment address record.
			/// </summary>
			ExtendedSegmentAddress = 2,

			/// <summary>
			/// Start segment address record.
			/// </summary>
			StartSegmentAddress = 3,

			/// <summary>
			/// Extended linear address record (upper 16 bits)
			/// </summary>
			ExtendedLinearAddress = 4,

			/// <summary>
			/// Start linear address record (lower 16 bits)
			/// </summary>
			StartLinearAddress = 5
		}
		#endregion

		#region Row formats...
		/// <summary>
		/// Puts instance data in extended linear address row (type = 4) format
		/// </summary>
		/// <param name="address">Address for this must be combined address 0xNNNNO000, a maximum of 32 bit and the increments within a row is always 16 bytes</param>
		/// <returns>The upper 16 bits of the address, lower 16 bits cleared</returns>
		public int ExtendedLinearAddress(int address)
		{
			size = 2; // this is how it is done...
			this.address = 0;  // must be 0 for this type of row...
			type = 4; // extended linear address is 4...

			nfo[0] = (byte)(size & 0xff);
			nfo[1] = (byte)(this.address & 0xff);
			nfo[2] = (byte)((this.address >> 8) & 0xff);
			nfo[3] = (byte)(type & 0xff);

			// low byte of the upper 16 address bits
			data[1] = (byte)((address >> 16) & 0xff);
			// high byte of the upper 16 address bits
			data[0] = (byte)((address >> 24) & 0xff);

			return (int)(address & 0xFFFF0000);
		}

		/// <summary>
		/// Puts instance data in classic data format.
		/// <remarks>This is a standard data row <code>:&lt;nnaaaattdddddddddddddddccc&gt;EOL</code></remarks>
		/// </summary>
		/// <param name="destinationaddress">Destination 16 bit address (always lower 16 bits)</param>
		/// <param name="sourceindex">Source buffer offset (start)</param>
		/// <param name="length">Number of data bytes, a maximum of 32 bytes, but this variable controls how many is copied to instance as data</param>
		/// <param name="sourcedata">Data source buffer</param>
		/// <returns>Number of data bytes</returns>
		public int Data(ushort destinationaddress, int sourceindex, int length, byte[] sourcedata)
		{
			// take the least of length or bytes available...
			this.size = Math.Min(32, length);
			// lower 16 bits of address, upper is yet unknown...
			this.address = destinationaddress;
			// type
			this.type = 0;
			nfo[0] = (byte)(this.size & 0xff);
			nfo[1] = (byte)(this.address & 0xff);
			nfo[2] = (byte)((this.address >> 8) & 0xff);
			nfo[3] = (byte)(this.type & 0xff);

			Array.Copy(sourcedata, sourceindex, data, 0, this.size);

			// calculate check sum
			this.chk = this.CHK;

			return this.size;
		}
		#endregion

		#region Strings...
		/// <summary>
		/// Row ready for transfer to serial, network or file.
		/// <remarks>This is a standard data row <code>:&lt;nnaaaattdddddddddddddddccc&gt;EOL</code></remarks>
		/// </summary>
		public string Str
		{
			get
			{
				string str = String.Format(":{0:x2}{1:x4}{2:x2}", size, address & 0xffff, type);

				for (int i = 0; i < size; i++)
				{
					str += String.Format("{0:x2}", data[i]);
				}

				str += String.Format("{0:x2}\r\n", this.CHK);

				return str;
			}
			set
			{
				string rw = value;
				int s = -1;

				Clear();

				if ((rw.Length >= 11)  &&  (rw[0] == ':'))
				{
					s = int.Parse(rw.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);

					// range 0x00..0x20, so any length values outside this range is not supported by the Intel hex format
					if ((s >= 0) && (s <= 32))
					{
						for (int i = 0; i < 4; i++)
						{
							nfo[i] = byte.Parse(rw.Substring((1 + (i * 2)), 2), System.Globalization.NumberStyles.HexNumber);
						}

						for (int i = 0; i < s; i++)
						{
							data[i] = byte.Parse(rw.Substring(9 + (i * 2), 2), System.Globalization.NumberStyles.HexNumber);
						}
						// same as nfo...
						this.size = s;
						this.address = int.Parse(rw.Substring(3, 4), System.Globalization.NumberStyles.HexNumber);
						this.type = int.Parse(rw.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
						this.chk = int.Parse(rw.Substring(9 + (s * 2), 2), System.Globalization.NumberStyles.HexNumber);

						// if check sum...
						if  (this.chk != this.CHK)
						{
							// data ok, but check sum wrong
							Clear();
						}
					}
				}
			}
		}

		public bool Valid
		{
			get
			{
				if ((this.size <= 0) ||
					(this.address < 0) ||
					(this.type < 0) ||
					(this.chk < 0))
				{
					return false;
				}

				// if CHK don't match...
				if (this.chk != this.CHK)
				{
					return false;
				}

				return true;
			}
		}

		public byte CHK
		{
			get
			{
				int sum = 0;
				int i;

				for (i = 0; i < 4; i++)
				{
					sum += nfo[i];
				}

				for (i = 0; i < size; i++)
				{
					sum += data[i];
				}

				sum = sum & 0xff;

				sum = 256 - sum;

				return (byte)sum;
			}
		}
		#endregion
	}
}
