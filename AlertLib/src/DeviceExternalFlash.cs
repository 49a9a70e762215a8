using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing.Design;
using AlertLib.Util;

namespace AlertLib
{
	/// <summary>
	/// DeviceExternalFlash has external memory in device flash memory. 
	/// It covers structures for configuration in command line and Windows PDM programs.
	/// </summary>
	public class DeviceExternalFlash : VelroRia.MemoryBuffer
	{
		private const int memoryaddress = 0;
		private const int memorysize = 131072; //128k
		public readonly AlarmSettings alarmsettings = new AlarmSettings();
		public readonly AlarmLevels alarmlevels = new AlarmLevels();
		public readonly UserSettings usersettings = new UserSettings();
		public readonly LogSettings logsettings = new LogSettings();
		public readonly LogData logdata = new LogData();

		/// <summary>
		/// The constructor registers only the segments added below, and only those are part of this
		/// buffer.
		/// </summary>
		public DeviceExternalFlash() : base(memoryaddress, memorysize)
		{
			Add(alarmsettings);
			Add(alarmlevels);
			Add(usersettings);
			Add(logsettings);
			Add(logdata);
		}


		/// <summary>
		/// LogData segment contains 8 databytes for each minute.
		/// LogSettings segment has fields to read where data are logged and their items inside segment. 
		/// </summary>
		public class LogData : VelroRia.MemorySegment
		{
			/// <summary>
			/// The log segment starts with address and size 0. It holds no records until they are
			/// set elsewhere.
			/// </summary>
			public LogData() : base(0, 0) // address will be fixed later
			{
				Name = "Log Data";
				PriorityIndex = -1;
				// This segment is read-only, so log records are only read from the device here.
				Access = VelroRia.SegmentAccess.Read;
			}

			/// Each item has two uint fields
			[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=1)]
			public class item
			{
				/// <summary>
				/// The record's start time is in the device's time count.
				/// </summary>
				uint time;      // this is pdstime of start of this meas minute eg. 600000
				/// <summary>
				/// This is the sum over the four channels for this minute.
				/// </summary>
				uint counts;    // sum of 4 channels secundary countint in this minute eg. 13323

				/// <summary>time in 10 as milliminutes.</summary>
				public uint Time { get { return time; } set { time = value; } }

				/// <summary>sum of the 4 channels as counts per minute</summary>
				public uint Counts { get { return counts; } set { counts = value; } }
			}
			/// <summary>
			/// With Pack=1 and two uints, each record is 8 bytes. Count and Get rely on this
			/// stride.
			/// </summary>
			public readonly static int ItemSize = Marshal.SizeOf(typeof(item));

			public System.Collections.IEnumerator GetEnumerator()
			{
				return new LogDataEnumerator(this);
			}

			public int Count
			{
				get
				{
					// Integer division drops a trailing partial record. For example, a Size of
					// 8004 gives 1000 items of 8 bytes.
					return Size / ItemSize;
				}
			}

			public item this[int index]
			{
				get
				{
					return Get(index);
				}
			}

			public item Get(int index)
			{
				// This rejects an index whose 8-byte record would extend past the end of the
				// segment. Index 999 with a Size of 8000 ends exactly at 8000 and is allowed.
				if( (index+1)*ItemSize > Size ) throw new ArgumentOutOfRangeException();
				// Record n starts at byte n * ItemSize within the segment.
				return ReadStruct<item>(index * ItemSize);
			}

			public class LogDataEnumerator : System.Collections.IEnumerator
			{
				LogData items;
				int n = -1;

				public LogDataEnumerator(LogData items)
				{
					this.items = items;
				}

				public void Reset()
				{
					// Setting the position back to -1 makes the next MoveNext land on the first
					// record.
					n = -1;
				}

				public bool MoveNext()
				{
					// This advances first and then checks, so the first call moves to index 0. An
					// empty log returns false immediately.
					return ++n <= items.Count-1;
				}

				object System.Collections.IEnumerator.Current
				{
					get
					{
						if( n < 0 || n > items.Count ) throw new InvalidOperationException();
						return items[n];
					}
				}

				public item Current
				{
					get
					{
						if( n < 0 || n > items.Count ) throw new InvalidOperationException();
						return items[n];
					}
				}
			}
			
		}


		/// <summary>
		/// LogSettings has settings for log and reading of logitems.
		/// </summary>
		public class LogSettings : VelroRia.MemorySegment
		{
			/// <summary>
			/// Enum to control what channel to api log.
			/// </summary>
			public enum SelectedChannel {none=0, C1, C2, C3, C4, CountSum, HP10_1b};

			/// <summary>
			/// Placed at 131056 with a 16-byte struct (four 4-byte fields), so this segment ends
			/// exactly at the 131072-byte end of the flash.
			/// </summary>
			public LogSettings()
				: base(131056,
				Marshal.SizeOf(typeof(nfo)))
			{
				Name = "Log Settings";
			}

			/// <summary>Get data into struct object.</summary>
			public void Get(nfo info)
			{
				ReadStruct(info);
			}

			/// <summary>Get data as an individual object.</summary>
			public nfo Get()
			{
				return ReadStruct<nfo>();
			}

			/// <summary>Set data from an individual object.</summary>
			public void Set(nfo info)
			{
				// Clearing Synchronized marks the segment as changed in memory but not yet written
				// to the device.
				WriteStruct(info);
				// This must follow WriteStruct, so the flag reflects the data just written.
				Synchronized = false;
			}

			/// <summary>
			/// nfo contains all info
			/// </summary>
			[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=1)]
			public class nfo
			{
				/// <summary>
				/// This is a 4-byte device time value, converted through PdsTime by ZeroTime.
				/// </summary>
				uint zerotime;    // startime for api log as pdstime. This a pdserer (= uint pdstime - 500000000L) 
				uint size;        // last recorded byte address in memory structure. position in flash eg 4000000
				int logchannel;
				int threshold;       // threshold for log, using the active uint32_t log counter. eg 10000

				/// <summary>
				/// zerotime is kept in the device's time count, and PdsTime converts it both ways.
				/// Set a DateTime here rather than writing the raw field.
				/// </summary>
				public DateTime ZeroTime { get { return PdsTime.datetime(zerotime); } 
					set { zerotime = PdsTime.epochtime(value); } }

				public uint Size { get { return size; } set { size = value; } }

				[Description("Channel to log and trasmitt, 0 none, 1-4 counts, 5 calibrated sum.")]
				public SelectedChannel LogChannel { 
					// The stored int maps directly onto SelectedChannel, so 0 is none, 1..4 are
					// C1..C4 and 5 is CountSum. Any other stored value gives an undefined enum
					// value.
					get { return (SelectedChannel)logchannel; } 
					set { logchannel = (int)value; } 
				}

				[Description("Threshold for log as int32")]
				public int Threshold { get { return threshold; } set { threshold = value; } }

				/// <summary>
				/// This always reads 0, and writes are ignored. It is not part of the marshalled
				/// layout.
				/// </summary>
				public uint Adress { get { return 0; } set {  } }
			}
		}


		/// <summary>
		/// CountsCalibration contains the 4 factors to convert measured counts to uSv/h.
		/// </summary>
		public class CountsCalibration : VelroRia.MemorySegment
		{
			/// <summary>
			/// At 130956 with 20 bytes (offset plus four ints), this segment ends at 130976,
			/// exactly where AlarmLevels begins. Changing its struct size would overlap that
			/// segment.
			/// </summary>
			public CountsCalibration()
				: base(130956,
				Marshal.SizeOf(typeof(nfo)))
			{
				Name = "Counts Calibration";
			}

			/// <summary>Get data into struct object.</summary>
			public void Get(nfo info)
			{
				ReadStruct(info);
			}

			/// <summary>Get data as an individual object.</summary>
			public nfo Get()
			{
				return ReadStruct<nfo>();
			}

			/// <summary>Set data from an individual object.</summary>
			public void Set(nfo info)
			{
				WriteStruct(info);
				Synchronized = false;
			}

			/// <summary>
			/// nfo contains all info
			/// </summary>
			[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=1)]
			public class nfo
			{
				int offset; // offset for the expected countrate. Eg lightning causes high counts rate.

				/// <summary>
				/// The array must hold exactly 4 ints, because SizeConst fixes the marshalled size
				/// at 16 bytes.
				/// </summary>
				[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
				int[] k = new int[4];         // Each of these factors is a int value. The
				// factor is k/256

				public int Offset { get { return offset; } set { offset = value; } }


				public int this[int index]
				{
					get 
					{
						if( index-1 < 0 || index-1 > 4 )
							throw new IndexOutOfRangeException(); 
						// The indexer is 1-based, so index 1 maps to k[0].
						return k[index-1];
					}

					set 
					{
						if( index-1 < 0 || index-1 > 4 ) 
							throw new IndexOutOfRangeException(); 
						k[index-1] = value;
					}
				}

				/// <summary>
				/// Factors are fixed point with 8 fraction bits. For example, 1.5 is stored as 384.
				/// The setter's int cast truncates toward zero, so 0.999 becomes 255 and reads back
				/// as 0.996.
				/// </summary>
				public double K1 { get { return k[0]/256.0; } set {k[0] = (int)(value*256.0); } }
				public double K2 { get { return k[1]/256.0; } set {k[1] = (int)(value*256.0); } }
				public double K3 { get { return k[2]/256.0; } set {k[2] = (int)(value*256.0); } }
				public double K4 { get { return k[3]/256.0; } set {k[3] = (int)(value*256.0); } }

				[Description("integer calibration factors")]
				public string IntK { get { return string.Format("{0:x8}  {1:x8}  {2:x8}  {3:x8}",k[0],k[1],k[2],k[3]); } }
			}
		}


		/// <summary>
		/// CalibrationSettings has the 96 bits for the asics (four ADMP801). 
		/// It also holds settings for special use and information about active channels.
		/// </summary>
		public class CalibrationSettings : VelroRia.MemorySegment
		{
			/// <summary>
			/// At 131016 with 37 bytes (12 config bytes, 16 threshold bytes, 9 ChannelEnable
			/// bytes), this segment ends at 131053, below LogSettings at 131056.
			/// </summary>
			public CalibrationSettings()
				: base(131016,
				Marshal.SizeOf(typeof(nfo)))
			{
				Name = "Calibration settings";
			}

			/// <summary>Get data into struct object.</summary>
			public void Get(nfo info)
			{
				ReadStruct(info);
			}

			/// <summary>Get data as an individual object.</summary>
			public nfo Get()
			{
				return ReadStruct<nfo>();
			}

			/// <summary>Set data from an individual object.</summary>
			public void Set(nfo info)
			{
				WriteStruct(info);
				Synchronized = false;
			}

			/// <summary>
			/// The high nibble enables the current channels and the low nibble the count channels.
			/// Channel 1 is the lowest bit in each nibble.
			/// </summary>
			[Flags]
			[Editor(typeof(VelroRia.FlagsEnumTypeEditor), typeof(UITypeEditor))]
			public enum ChannelEnable : byte { None = 0x00, Current4 = 0x80, Current3 = 0x40, Current2 = 0x20, Current1 = 0x10, 
											   Counts4= 0x08, Counts3 = 0x04, Counts2 = 0x02, Counts1 = 0x01};

			/// <summary>
			/// nfo contains all info
			/// </summary>
			[Serializable]
			[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=1)]
			public class nfo
			{
				// For each of the 4 asics these bits are set up in the sequence bit0,bit1, ... bit95 in source file.
				[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
                byte[] configurationbits = new byte[12];

				uint thresholdC1;       // threshold for Log.
				uint thresholdC2;
				uint thresholdC3;
				uint thresholdC4;

				/// <summary>
				/// Sequences 1..4 list the active LO current channels, and sequences 5..8 the HI
				/// ones. Each is one byte of ChannelEnable flags.
				/// </summary>
				ChannelEnable channelsequence1;     // Active LO current channels
				ChannelEnable channelsequence2;
				ChannelEnable channelsequence3;
				ChannelEnable channelsequence4;

				ChannelEnable channelsequence5;     // Active HI current channels
				ChannelEnable channelsequence6;
				ChannelEnable channelsequence7;
				ChannelEnable channelsequence8;

				/// <summary>
				/// This mask is ANDed with the channel sequences above to select which channels are
				/// active.
				/// </summary>
				ChannelEnable activechannels;       // Channel enable AND'ed with above channelchannelsequence


				#region Asic 1 configuration

				[Category("Asic curren")]
				[Description("5  bits")]
				public int CurrentRef_4
				{
					// In the 96-bit block, each asic takes 13 current bits (5+3+3+2) and 10 count
					// bits (1+2+7). Asic 4 comes first. Current fields use bits 0..51 and count
					// fields use bits 52..91. The offsets must stay contiguous in this order to
					// match the device layout.
					get { return BitInt.Get(configurationbits, 0, 5); }
					set { BitInt.Set(configurationbits, 0, 5, value); }
				}	
				
				[Category("Asic curren")]
				[Description("3  bits")]
				public int CurrentCap_4
				{
					get { return BitInt.Get(configurationbits, 5, 3); }
					set { BitInt.Set(configurationbits, 5, 3, value); }
				}	
				
				[Category("Asic curren")]
				[Description("3  bits")]
				public int CurrentGain02_4
				{
					get { return BitInt.Get(configurationbits, 8, 3); }
					set { BitInt.Set(configurationbits, 8, 3, value); }
				}	
				
				[Category("Asic curren")]
				[Description("2  bits")]
				public int CurrentGain01_4
				{
					get { return BitInt.Get(configurationbits, 11, 2); }
					set { BitInt.Set(configurationbits, 11, 2, value); }
				}	

				[Category("Asic curren")]
				[Description("5  bits")]
				public int CurrentRef_3
				{
					get { return BitInt.Get(configurationbits, 13, 5); }
					set { BitInt.Set(configurationbits, 13, 5, value); }
				}	
				
				[Category("Asic curren")]
				[Description("3  bits")]
				public int CurrentCap_3
				{
					get { return BitInt.Get(configurationbits, 18, 3); }
					set { BitInt.Set(configurationbits, 18, 3, value); }
				}	
				
				[Category("Asic curren")]
				[Description("3  bits")]
				public int CurrentGain02_3
				{
					get { return BitInt.Get(configurationbits, 21, 3); }
					set { BitInt.Set(configurationbits, 21, 3, value); }
				}	
				
				[Category("Asic curren")]
				[Description("2  bits")]
				public int CurrentGain01_3
				{
					get { return BitInt.Get(configurationbits, 24, 2); }
					set { BitInt.Set(configurationbits, 24, 2, value); }
				}	

				[Category("Asic curren")]
				[Description("5  bits")]
				public int CurrentRef_2
				{
					get { return BitInt.Get(configurationbits, 26, 5); }
					set { BitInt.Set(configurationbits, 26, 5, value); }
				}	
				
				[Category("Asic curren")]
				[Description("3  bits")]
				public int CurrentCap_2
				{
					get { return BitInt.Get(configurationbits, 31, 3); }
					set { BitInt.Set(configurationbits, 31, 3, value); }
				}	
				
				[Category("Asic curren")]
				[Description("3  bits")]
				public int CurrentGain02_2
				{
					get { return BitInt.Get(configurationbits, 34, 3); }
					set { BitInt.Set(configurationbits, 34, 3, value); }
				}	
				
				[Category("Asic curren")]
				[Description("2  bits")]
				public int CurrentGain01_2
				{
					get { return BitInt.Get(configurationbits, 37, 2); }
					set { BitInt.Set(configurationbits, 37, 2, value); }
				}	

				[Category("Asic curren")]
				[Description("5  bits")]
				public int CurrentRef_1
				{
					get { return BitInt.Get(configurationbits, 39, 5); }
					set { BitInt.Set(configurationbits, 39, 5, value); }
				}	
				
				[Category("Asic curren")]
				[Description("3  bits")]
				public int CurrentCap_1
				{
					get { return BitInt.Get(configurationbits, 44, 3); }
					set { BitInt.Set(configurationbits, 44, 3, value); }
				}	
				
				[Category("Asic curren")]
				[Description("3  bits")]
				public int CurrentGain02_1
				{
					get { return BitInt.Get(configurationbits, 47, 3); }
					set { BitInt.Set(configurationbits, 47, 3, value); }
				}	
				
				[Category("Asic curren")]
				[Description("2  bits")]
				public int CurrentGain01_1
				{
					get { return BitInt.Get(configurationbits, 50, 2); }
					set { BitInt.Set(configurationbits, 50, 2, value); }
				}	

				/// <summary>
				/// Count fields start at bit 52, right after the four 13-bit current groups, and
				/// each asic takes a 10-bit step: 52, 62, 72, 82.
				/// </summary>
				[Category("Asic count")]
				[Description("1  bits")]
				public int CountHystOnOff_4
				{
					get { return BitInt.Get(configurationbits, 52, 1); }
					set { BitInt.Set(configurationbits, 52, 1, value); }
				}	
				
				[Category("Asic count")]
				[Description("2  bits")]
				public int CountHyst_4
				{
					get { return BitInt.Get(configurationbits, 53, 2); }
					set { BitInt.Set(configurationbits, 53, 2, value); }
				}	
				
				[Category("Asic count")]
				[Description("7  bits, 1-128 reverse bit order")]
				public int CountRef_4
				{
					// The count reference is stored inverted and in reverse bit order. With the
					// 7-bit mask, a value of 5 is stored as ~5 & 0x7f = 0x7A with its bits
					// reversed. The getter applies both steps in the opposite direction. The mask
					// keeps the result in the range 0..127.
					get { return (~BitInt.Get(configurationbits, 55, 7, true))&0x7f; }
					// The value is inverted and masked before writing, so only its low 7 bits
					// reach flash.
					set { BitInt.Set(configurationbits, 55, 7, true, (~value)&0x7f); }
				}	

				[Category("Asic count")]
				[Description("1  bits")]
				public int CountHystOnOff_3
				{
					get { return BitInt.Get(configurationbits, 62, 1); }
					set { BitInt.Set(configurationbits, 62, 1, value); }
				}	
				
				[Category("Asic count")]
				[Description("2  bits")]
				public int CountHyst_3
				{
					get { return BitInt.Get(configurationbits, 63, 2); }
					set { BitInt.Set(configurationbits, 63, 2, value); }
				}	
				
				[Category("Asic count")]
				[Description("7  bits, 1-128 reverse bit order")]
				public int CountRef_3
				{
					get { return (~BitInt.Get(configurationbits, 65, 7, true))&0x7f; }
					set { BitInt.Set(configurationbits, 65, 7, true, (~value)&0x7f); }
				}	

				[Category("Asic count")]
				[Description("1  bits")]
				public int CountHystOnOff_2
				{
					get { return BitInt.Get(configurationbits, 72, 1); }
					set { BitInt.Set(configurationbits, 72, 1, value); }
				}	
				
				[Category("Asic count")]
				[Description("2  bits")]
				public int CountHyst_2
				{
					get { return BitInt.Get(configurationbits, 73, 2); }
					set { BitInt.Set(configurationbits, 73, 2, value); }
				}	
				
				[Category("Asic count")]
				[Description("7  bits, 1-128 reverse bit order")]
				public int CountRef_2
				{
					get { return (~BitInt.Get(configurationbits, 75, 7, true))&0x7f; }
					set { BitInt.Set(configurationbits, 75, 7, true, (~value)&0x7f); }
				}	

				[Category("Asic count")]
				[Description("1  bits")]
				public int CountHystOnOff_1
				{
					get { return BitInt.Get(configurationbits, 82, 1); }
					set { BitInt.Set(configurationbits, 82, 1, value); }
				}	
				
				[Category("Asic count")]
				[Description("2  bits")]
				public int CountHyst_1
				{
					get { return BitInt.Get(configurationbits, 83, 2); }
					set { BitInt.Set(configurationbits, 83, 2, value); }
				}	
				
				[Category("Asic count")]
				[Description("7  bits, 1-128 reverse bit order")]
				public int CountRef_1
				{
					get { return (~BitInt.Get(configurationbits, 85, 7, true))&0x7f; }
					set { BitInt.Set(configurationbits, 85, 7, true, (~value)&0x7f); }
				}

				[Category("Asic 96 bits")]
				[Description("asic 96 configuration bits, read only")]
				public string AsHex
				{
					get 
					{
						System.Text.StringBuilder sb = new System.Text.StringBuilder();
						// This prints all 12 bytes as two hex digits each, giving a 24-character
						// string.
						for( int n=0;n<=11;n++ ) sb.AppendFormat("{0:x2}",configurationbits[n]);
						return sb.ToString();
					}
				}
				#endregion

				#region Thresholdlevels
				[Category("Threshold levels")]
				public uint ThresholdC1 { get { return thresholdC1; } set {thresholdC1 = value; } }
				[Category("Threshold levels")]
				public uint ThresholdC2 { get { return thresholdC2; } set {thresholdC2 = value; } }
				[Category("Threshold levels")]
				public uint ThresholdC3 { get { return thresholdC3; } set {thresholdC3 = value; } }
				[Category("Threshold levels")]
				public uint ThresholdC4 { get { return thresholdC4; } set {thresholdC4 = value; } }
				#endregion

				#region channelsequences
				[Category("Active Channels")]
				public ChannelEnable ChannelSequence1 { get { return channelsequence1; } set {channelsequence1 = value; } }
				[Category("Active Channels")]
				public ChannelEnable ChannelSequence2 { get { return channelsequence2; } set {channelsequence2 = value; } }
				[Category("Active Channels")]
				public ChannelEnable ChannelSequence3 { get { return channelsequence3; } set {channelsequence3 = value; } }
				[Category("Active Channels")]
				public ChannelEnable ChannelSequence4 { get { return channelsequence4; } set {channelsequence4 = value; } }
				[Category("Active Channels")]
				public ChannelEnable ChannelSequence5 { get { return channelsequence5; } set {channelsequence5 = value; } }
				[Category("Active Channels")]
				public ChannelEnable ChannelSequence6 { get { return channelsequence6; } set {channelsequence6 = value; } }
				[Category("Active Channels")]
				public ChannelEnable ChannelSequence7 { get { return channelsequence7; } set {channelsequence7 = value; } }
				[Category("Active Channels")]
				public ChannelEnable ChannelSequence8 { get { return channelsequence8; } set {channelsequence8 = value; } }
				[Category("Active Channels")]
				public ChannelEnable ActiveChannels { get { return activechannels; } set {activechannels = value; } }
				#endregion
			}
		}

		/// <summary>
		/// AlarmSettings has a structure to store alarm settings info. It is only applicable for the PDM device.
		/// </summary>
		public class AlarmSettings : VelroRia.MemorySegment
		{
			/// <summary>
			/// At 129792 with 38 bytes: two one-byte enums followed by nine 4-byte floats, packed
			/// with no padding.
			/// </summary>
			public AlarmSettings()
				: base(129792,
				Marshal.SizeOf(typeof(nfo)))
			{
				Name = "Alarm Settings";
			}

			/// <summary>Get data into struct object.</summary>
			public void Get(nfo info)
			{
				ReadStruct(info);
			}

			/// <summary>Get data as an individual object.</summary>
			public nfo Get()
			{
				return ReadStruct<nfo>();
			}

			/// <summary>Set data from an individual object.</summary>
			public void Set(nfo info)
			{
				WriteStruct(info);
				Synchronized = false;
			}

			/// <summary>
			/// The values are stored as one byte, with AudioOff = 0, AudioOn = 1 and GmMode = 2.
			/// </summary>
			public enum AudioMode : byte {AudioOff, AudioOn, GmMode };
			[Flags]
			[Editor(typeof(VelroRia.FlagsEnumTypeEditor), typeof(UITypeEditor))]
			public enum AlarmEnable : byte {None = 0x00,
											AudioRate=0x01,AudioMonthly=0x02,AudioTrip=0x04,
											LEDrate=0x08,  LEDmonthly=0x10,  LEDtrip=0x20
										};

			/// <summary>
			/// nfo contains all info
			/// </summary>
			[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=1)]
			public class nfo
			{
				/// bits with AlarmEnable, see alarmstructenums.h
				public AlarmEnable enabled;
				/// <summary>
				/// Each enum takes 1 byte under Pack=1, so the floats start at offset 2.
				/// </summary>
				public AudioMode audiomode;
				/// <summary>
				/// The float fields must stay in this order, because their sequence defines the
				/// layout in flash.
				/// </summary>
				public float audiorate;     // For Audio settings
				public float audiomonthly;
				public float audiotrip;
				public float ledratelo;        // for led settings
				public float ledratehi;
				public float ledmonthlylo;
				public float ledmonthlyhi;
				public float ledtriplo;
				public float ledtriphi;

				public AlarmEnable Enable  { get { return enabled; }  set { enabled = value; } }
				public AudioMode AudioMode { get { return audiomode; } set { audiomode = value; } }

				public float AudioRate    { get { return audiorate;} set { audiorate = value; } }
				public float AudioMonthly { get { return audiomonthly; }  set { audiomonthly = value; }  }
				public float AudioTrip    { get { return audiotrip;    }  set { audiotrip = value;     }  }
				public float LedRateLo    { get { return ledratelo;}    set { ledratelo = value;  }  }
				public float LedRateHi    { get { return ledratehi;}    set { ledratehi = value;  }  }
				public float LedMonthlyLo { get { return ledmonthlylo;} set { ledmonthlylo = value;  }  }
				public float LedMonthlyHi { get { return ledmonthlyhi;} set { ledmonthlyhi = value;  }  }
				public float LedTripLo    { get { return ledtriplo;}    set { ledtriplo = value;  }  }
				public float LedTripHi    { get { return ledtriphi;}    set { ledtriphi = value;  }  }

				/// <summary>
				/// Tell if alarm is enabled.
				/// </summary>
				public bool IsAlarmEnable(AlarmEnable alarm)
				{
					// This is true only when every bit in alarm is set. Passing None always
					// returns true, and a combined mask needs all of its flags.
					return (enabled & alarm)==alarm;
				}
			};
		}

		/// <summary>
		/// AlarmLevels has the structure to store 10 alarm levels. It is only applicable for the PDM device.
		/// </summary>
		public class AlarmLevels : VelroRia.MemorySegment
		{
			/// <summary>
			/// At 130976 with 40 bytes (ten UInt32), this segment ends at 131016, exactly where
			/// CalibrationSettings begins.
			/// </summary>
			public AlarmLevels()
				: base(130976,
				Marshal.SizeOf(typeof(nfo)))
			{
				Name = "Alarm Levels";
			}

			/// <summary>Get data into struct object.</summary>
			public void Get(nfo info)
			{
				ReadStruct(info);
			}

			/// <summary>Get data as an individual object.</summary>
			public nfo Get()
			{
				return ReadStruct<nfo>();
			}

			/// <summary>Set data from an individual object.</summary>
			public void Set(nfo info)
			{
				WriteStruct(info);
				Synchronized = false;
			}


			/// <summary>
			/// nfo contains all info
			/// </summary>
			[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=1)]
			public class nfo
			{
				/// <summary>
				/// The array must keep exactly 10 elements, because marshalling expects SizeConst
				/// and this fixes the segment at 40 bytes.
				/// </summary>
				[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
				UInt32[] levels = new UInt32[10];          // 10  alarm levels, uSv/h*factor

				/// <summary>
				/// Unlike CountsCalibration, this indexer is 0-based, with valid indexes 0..9.
				/// </summary>
				public UInt32 this[int index]
				{
					get { return levels[index]; }
					set { levels[index] = value; }
				}


				public nfo()  // a default setting 
				{
				}
				public nfo(AlarmSettings.nfo settings)  // a default setting
				{
					for( int n=0;n<10;n++ )
						this[n] = (uint) (settings.ledratelo + ((settings.ledratehi - settings.ledratelo)*n/9.0f));
				} 
			}
		}

		/// <summary>
		/// <para>
		/// UserSettings stores a longname in the device sdram memory.
		/// </para>
		/// <para>
		/// Fields PositionOnBody and ShortName 
		/// are declared in this object but actually not stored in the device, they are for 
		/// future use or other devices than PDM
		/// </para>
		/// </summary>
		public class UserSettings : VelroRia.MemorySegment
		{
			/// <summary>
			/// At 130816. The struct has no CharSet, so the default Ansi marshalling makes the
			/// 32-character name take 32 bytes, ending at 130848.
			/// </summary>
			public UserSettings()
				: base(130816,
				Marshal.SizeOf(typeof(nfo)))
			{
				Name = "User Settings";
			}

			/// <summary>Get data into struct object.</summary>
			public void Get(nfo info)
			{
				ReadStruct(info);
			}

			/// <summary>Get data as an individual object.</summary>
			public nfo Get()
			{
				return ReadStruct<nfo>();
			}

			/// <summary>Set data from an individual object.</summary>
			public void Set(nfo info)
			{
				WriteStruct(info);
				Synchronized = false;
			}

			public enum BodyPosition {NotDefined = 0, Head = 1, Hand = 2}

			/// <summary>
			/// nfo contains all info
			/// </summary>
			[StructLayout(LayoutKind.Sequential, Pack=1)]
			public class nfo
			{
				/// <summary>
				/// Marshalling cuts a name to fit 32 bytes, including its terminator.
				/// </summary>
				[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
				string longname = "";

				public string LongName { get { return longname; } set { longname = value; } }

				[Description("not stored in pdm")]
				public BodyPosition PositionOnBody { get { return BodyPosition.Hand; } 
					set  { ; } }

				[Description("not stored in pdm")]
				public string ShortName { get { return ""; } set  { ; } }
			};
		}
	}
}
