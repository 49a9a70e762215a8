/*
 * Records count readings per device and derives rates from them. RawCounts keeps the last 30
 * samples in a ring: each push fills the slot after the current one and then makes it current.
 * Rates come from the change between the current and previous slots divided by their tick
 * difference, at 32768 ticks per second. Channel 5 instead uses the rate sent by the device.
 * PDMdevice takes frames from PDMdevices: counts frames fill the ring, update radio and supply
 * readings and drive AlertLevelManager, while connection frames set the name and connected flag.
 * It also formats log lines and a log-scaled dose rate.
 */
using System;
using System.Text;
using VelroRia;

namespace AlertLib
{
    /// <summary>
    /// Structure containing an upd packet from a pdm device. 
    /// </summary>
    public class RawCount
    { 
        public uint time32k; //timestamp in 32k system clock cycles.
        public uint timeUTC; //unix time stamp    
        public long countRate; //performance counter rate in counts/s
        public byte activeChannel; //channel selected for count rate 1-4, or 5 for DRC
        //CPS count data.
        public long this[int index]
        {
            // Index 0 holds the sum of channels 1 to 4, indices 1 to 4 hold the channel counts,
            // and index 5 holds the calculated value. Indices outside 0 to 5 throw.
            get { return count[index]; }
            set { count[index] = value; }
        }
        public long[] count = new long[6];
    };

    /// <summary>
    /// Keeps a record of count data for a device.
    /// </summary>
    public class RawCounts
    {
        const int COUNTSHISTORY = 30; //trend length roll out of memory.
        /// <summary>
        /// thisindex is the slot of the newest sample and starts at 0. The first push therefore
        /// lands in slot 1, and zeroed slot 0 serves as its predecessor. n counts pushes.
        /// </summary>
        int thisindex, n;

        /// <summary>
        /// Every slot is filled by the constructor, so readers never meet null, even before 30
        /// pushes.
        /// </summary>
        RawCount[] counts = new RawCount[COUNTSHISTORY];

        public RawCounts()
        {
            for(int i = 0; i < COUNTSHISTORY;i++)
                counts[i] = new RawCount();
        }

        public RawCount this[int index]
        {
            get { return counts[index]; }
            set { counts[index] = value; }
        }

        /// <summary>
        /// Wraps forward, so after slot 29 comes slot 0.
        /// </summary>
        int nextindex
        {
            get { return thisindex == COUNTSHISTORY - 1 ? 0 : thisindex + 1; }
        }

        /// <summary>
        /// Wraps back, so before slot 0 comes slot 29.
        /// </summary>
        int lastindex
        {
            get { return thisindex == 0 ? COUNTSHISTORY - 1 : thisindex - 1; }
        }

        public void Push(
            uint t32k, uint tUTC,
            uint c1, uint c2, uint c3, uint c4,
            long calculated, long countRate, byte activeChannel)
        {
            // The new slot is fully written before thisindex moves to it. Once 30 pushes have been
            // made, each push overwrites the oldest sample.
            int thisone = nextindex;
            counts[thisone].time32k = t32k;
            counts[thisone].timeUTC = tUTC;
            counts[thisone].activeChannel = activeChannel;
            // For example, channel values 10, 20, 30 and 40 store a sum of 100 at index 0.
            counts[thisone].count[0] = (int)(c1 + c2 + c3 + c4);
            counts[thisone].count[1] = (int)c1;
            counts[thisone].count[2] = (int)c2;
            counts[thisone].count[3] = (int)c3;
            counts[thisone].count[4] = (int)c4;
            counts[thisone].count[5] = calculated;
            counts[thisone].countRate = countRate;
            thisindex = thisone;
            n++;
        }

        public void Push(AlertLib.DeviceProtocol.CountsInfo ci)
        {
            Push(ci.Time32k, ci.TimeUTC, ci.C1, ci.C2, ci.C3, ci.C4, ci.CalculatedSum,
                ci.CalculatedRate, ci.ActiveChannel);
        }

        /// <summary>
        /// Parses only DbgCounts frames with sub command ValueA and ignores all others. Unlike
        /// PDMdevice.PushFrame, it does not check Sequence.
        /// </summary>
        public void Push(DeviceProtocol.ApplicationCommandFrame sf)
        {
            if (sf.Main == DeviceProtocol.ApplicationCommandFrame.MainCommand.DbgCounts)
                if (sf.Sub == DeviceProtocol.ApplicationCommandFrame.SubCommand.ValueA)
                {
                    DeviceProtocol.CountsInfo ci = sf.ReadStruct<DeviceProtocol.CountsInfo>();
                    Push(ci);
                }
        }

        /// <summary>
        /// Convert from 32k clock to seconds in floating point. (0.030517578125 (1/32768) mS resolution)
        /// </summary>
        /// <param name="time32k"></param>
        /// <returns></returns>
        public double ToSeconds(uint time32k)
        {
            // 32768 ticks make one second, so 49152 ticks give 1.5 s.
            return ((double)time32k) / (double)32768.0;
        }

        public double dTutc
        {
            // Time between the two newest samples. A previous value of 32768 and a current value
            // of 49152 give 0.5 s.
            get { return ToSeconds(counts[thisindex].time32k - counts[lastindex].time32k); }
        }

        public double Tutc
        {
            get { return ToSeconds(counts[thisindex].time32k); }
        }

        public DateTime Time
        {
            get { return PdsTime.DateTimeUTC32K(counts[thisindex].timeUTC, counts[thisindex].time32k); }
        }

        public uint dT32k
        {
            get { return counts[thisindex].time32k - counts[lastindex].time32k; }
        }

        public uint T32k
        {
            get { return counts[thisindex].time32k; }
        }

        public long dC(DeviceChannels index)
        {
            return dC((int)index);
        }

        public long dC(int index)
        {
            // Change between the newest and previous sample. After only one push, this is the raw
            // count, because slot 0 is still zero.
            return counts[thisindex][index] - counts[lastindex][index];
        }

        /// <summary>
        /// Latest count value of a channel.
        /// </summary>
        /// <param name="index">1-5 (5 is the calculated value)</param>
        /// <returns></returns>
        public long C(DeviceChannels index)
        {
            return C((int)index);
        }

        public long C(int index)
        {
            return counts[thisindex][index];
        }

        public double Cr(DeviceChannels index)
        {
            return Cr((int)index);
        }

        /// <summary>
        /// Index 5 returns the device-sent rate. Other indices divide the count change by the
        /// elapsed seconds: 64 counts over 16384 ticks (0.5 s) give 128 Hz. Equal tick values make
        /// the double division infinite or NaN, which is returned as 0, and any exception also
        /// yields 0.
        /// </summary>
        public double Cr(int index)
        {
            try
            {
                if (index == 5)
                    return (double)counts[thisindex].countRate;
                else
                {
                    double rt = (double)dC(index) / ToSeconds(dT32k);
                    if (double.IsNaN(rt) || double.IsInfinity(rt))
                        return 0;
                    else
                        return rt;
                }
            }
            catch
            {
            }
            return 0;
        }

        public double[] CountRateHistory(DeviceChannels channel)
        {
            // Returns the device-sent countRate of the 29 newest samples, newest first. It steps
            // back one slot per entry and wraps from 0 to 29, so slots never written contribute 0.
            double[] r = new double[counts.Length - 1];
            int lind = lastindex;
            int thisind = thisindex;
            for (int i = 0; i < r.Length; i++)
            {
                r[i] = (double)counts[thisind].countRate;
                if (double.IsNaN(r[i]) || double.IsInfinity(r[i]))
                    r[i] = 0;
                thisind = (thisind - 1) < 0 ? COUNTSHISTORY - 1 : thisind - 1;
                lind = (lind - 1) < 0 ? COUNTSHISTORY - 1 : lind - 1;
            }
            return r;
        }

        public double CountRateFiltered(DeviceChannels channel, int numSamples)
        {
            try
            {
                // Averages the first n history entries, with n capped at 29. Asking for 100
                // samples averages 29 of them, and 0 samples give 0/0, a NaN that is returned as
                // 0.
                int n = Math.Min(numSamples, COUNTSHISTORY - 1);
                double rt = 0;
                double[] values = CountRateHistory(channel);
                for (int i = 0; i < n; i++)
                {
                    rt += values[i];
                }
                rt /= n;
                if (double.IsNaN(rt))
                    rt = 0;
                return rt;
            }
            catch
            {
                return 0;
            }
        }

        public override string ToString()
        {
            return ToString(" ");
        }

        public string ToString(string ListSeparator)
        {
            StringBuilder sb = new StringBuilder();
            // Writes the newest sample's time in seconds to three decimals, followed by the counts
            // of channels 1 to 4.
            sb.AppendFormat("{1:0.000}{0}{2}{0}{3}{0}{4}{0}{5}",
                ListSeparator, ToSeconds(T32k), C(1), C(2), C(3), C(4));
            return sb.ToString();
        }
    }

    /// <summary>
    /// Encapsulate communication and counts data for a PDM device.
    /// </summary>
    public class PDMdevice
    {
        //id of the pds data object
        public static uint LOCALDEVICEID = 0;
        public static uint NULLDEVICEID = uint.MaxValue; 
        public int RSSIpdm;
        public int RSSIrm;
        /// <summary>
        /// Computed from raw readings in PushCountsInfo, and zero until the first counts frame.
        /// </summary>
        double thermo, vcc, batt9v0;

		public double Thermo
		{
			get { return thermo; }
		}

		public double Vcc
		{
			get { return vcc; }
		}

		public double Batt9v0
		{
			get { return batt9v0; }
		}
	
        /// <summary>
        /// Device name (code and serial number).
        /// </summary>
        string devname = "";

        /// <summary>
        /// Current int id for this device.
        /// </summary>
        uint devid; 

        /// <summary>
        /// Real time count data.
        /// </summary>
        public RawCounts Counts = new RawCounts();

        /// <summary>
        /// Set only by PushFrame, on start and stop frames.
        /// </summary>
        bool connected;

        PDMdevices devlist;

        public PDMdevice(PDMdevices indevicelist, uint id)
        {
            devlist = indevicelist;
            devid = id;
        }

        /// <summary>
        /// Creates a device with no owning list and id 0.
        /// </summary>
        public PDMdevice()
            : this(null, 0)
        {
        }

        /// <summary>
        /// Device name. PDM ID is the ID for the software and is a friendly name for the device.
        /// </summary>
        public string Name
        {
            get { return devname; }
            set { devname = value; }
        }

        /// <summary>
        /// Software device ID.
        /// </summary>
        public uint Id
        {
            get { return devid; }
            set { devid = value; }
        }

        public bool Connected
        {
            get { return connected; }
        }

        public int AlertLevel
        {
            get { return AlertLib.AlertLevelManager.GetDeviceLevel(Id); }
        }

        public void PushCountsInfo(DeviceProtocol.CountsInfo ci)
        {
            Counts.Push(ci);
            RSSIrm = ci.RSSIrm;
            RSSIpdm = ci.RSSIpdm;

            // For example, a raw value of 700 gives 288.4 - 277.75 = 10.65.
            thermo = ((double)(ci.Thermo) * 0.412) - 277.75;
            // For example, a raw value of 512 gives 512 * 3 / 1024 = 1.5.
            vcc = ((double)(ci.Vcc) * 2 * 1.5) / 1024;
            // For example, a raw value of 512 gives 0.75 * 11 = 8.25.
            batt9v0 = ((double)(ci.Batt9v0) * 1.5 / 1024) * 11;
            // Bit value 16 of NFO selects the alert path. If it is clear, the device's level is
            // reset on this frame; if it is set, AlertLevelManager is told a frame arrived.
            if((ci.NFO & 16) == 0)
				AlertLevelManager.ResetDeviceLevel(devid);
			else
				AlertLevelManager.FramePushed(Id);
		}

        /// <summary>
        /// Push a PDS event into the device object.
        /// </summary>
        /// <param name="sf"></param>
        /// <returns></returns>
        public bool PushFrame(DeviceProtocol.ApplicationCommandFrame sf)
        {
            // Counts are taken only from sequence 0. A return of true means the frame changed this
            // device.
            if (sf.Main == DeviceProtocol.ApplicationCommandFrame.MainCommand.DbgCounts)
                if (sf.Sub == DeviceProtocol.ApplicationCommandFrame.SubCommand.ValueA)
                    if (sf.Sequence == 0)
                    {
                        //cast the raw data into int.
                        DeviceProtocol.CountsInfo ci = sf.ReadStruct<DeviceProtocol.CountsInfo>();
                        PushCountsInfo(ci);
                        return true;
                    }
            if(sf.Main == DeviceProtocol.ApplicationCommandFrame.MainCommand.RemoteConnection)
                if(sf.Sub == DeviceProtocol.ApplicationCommandFrame.SubCommand.Start)
                {
                    connected = true;
                    // The name is read from frame data starting at offset 9 using DataSize, and it
                    // replaces any name set from the flash cache.
                    Name = BinConverter.ReadString(sf.data, 9, sf.DataSize);
                    return true;
                }
                else if (sf.Sub == DeviceProtocol.ApplicationCommandFrame.SubCommand.Stop)
                {
                     connected = false;
                     return true;
                }
                 
			// Any other frame leaves the device unchanged.
			return false;
        }

        public override string ToString()
        {
            return ToString(" ");
        }

        public string ToString(string ListSeparator)
        {
            StringBuilder sb = new StringBuilder();
            // Writes the id, then Counts' time and four counts, then RSSI, temperature, Vcc and
            // battery. Temperature and voltages are not rounded here.
            sb.AppendFormat("{1}{0}{2}{0}{3}{0}{4}{0}{5}{0}{6}{0}{7}", ListSeparator,
                Id, Counts.ToString(ListSeparator), RSSIpdm, RSSIrm, Thermo, Vcc, Batt9v0);
            return sb.ToString();
        }

		public static string LogStringHeader(LogStyle style)
		{
			return LogStringHeader(style, "\t");
		}

        public static string LogStringHeader(LogStyle style, string separator)
        {
            StringBuilder sb = new StringBuilder();
			// Header columns line up with LogString for the same style. They are followed by the
			// local time and date at which the header was built.
			if (style == LogStyle.CountRate)
		        sb.AppendFormat("time (s){0}id{0}Hp(x) (µGy/s){0}cr1 (Hz){0}cr2 (Hz){0}cr3 (Hz){0}cr4 (Hz){0}thermo{0}vcc{0}batt9{0}{1}{0}{2}", 
		            separator, DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
			else if (style == LogStyle.Counts)
		        sb.AppendFormat("time (s){0}id{0}c1 (n){0}c2 (n){0}c3 (n){0}c4 (n){0}Hp(x) (µGy){0}thermo{0}vcc{0}batt9{0}{1}{0}{2}", 
		            separator, DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
            return sb.ToString();
		}

		public enum LogStyle
		{
			Counts,
			CountRate
		}

		public string LogString(LogStyle style)
		{
			return LogString(style, "\t");
		}

		public string LogString(LogStyle style, String separator)
		{
            AlertLevelManager.GetDeviceState(Id);
		    StringBuilder sb = new StringBuilder();
			// CountRate places Cr(5) ({7}) directly after the id to match the Hp(x) column, and
			// then the four channel rates. Counts places C(5) after c4. Time uses the long time
			// pattern T.
			if (style == LogStyle.CountRate)
				sb.AppendFormat("{1:T}{0}{2}{0}{7:0.0}{0}{3:0.0}{0}{4:0.0}{0}{5:0.0}{0}{6:0.0}{0}{8}{0}{9:0.00}{0}{10:0.00}",
				   separator, Counts.Time, Id, Counts.Cr(1), Counts.Cr(2), Counts.Cr(3), Counts.Cr(4), Counts.Cr(5), 
                   Thermo, Vcc, Batt9v0);
			else if (style == LogStyle.Counts)
				sb.AppendFormat("{1:T}{0}{2}{0}{3}{0}{4}{0}{5}{0}{6}{0}{7}{0}{8:0.0}{0}{9:0.00}{0}{10:0.00}",
				   separator, Counts.Time, Id, Counts.C(1), Counts.C(2), Counts.C(3), Counts.C(4), Counts.C(5),
                   Thermo, Vcc, Batt9v0);
            return sb.ToString();
        }

        public static void DoseRateConverterSettings(double init, double logBase)
        {
            // The negated comparisons also reject NaN, because NaN > 0 is false.
            if (!(init > 0))
                throw new ArgumentException("Init must be greater than zero.", "init");
            if (!(logBase > 1))
                throw new ArgumentException("LogBase must be greater than one.", "logBase");
            PDMdevice.doseRateConverterInit_ = init;
            PDMdevice.doseRateConverterLogBase_ = logBase;
        }

        static double doseRateConverterInit_ = 1.0;
        static double doseRateConverterLogBase_ = 10;
        /// <summary>
        /// Returns log base logBase of Cr(5)/init, using static settings shared by all devices.
        /// With init 1 and base 10, a rate of 1000 gives 3. A rate between 0 and init gives a
        /// negative value, and a zero or negative rate returns 0.
        /// </summary>
        public double DoseRateConverter()
        {
            double doserate = Counts.Cr(5);
            if (!double.IsNaN(doserate))
            {
                doserate /= doseRateConverterInit_;
                if (doserate > 0)
                    return Math.Log(doserate, doseRateConverterLogBase_);
            }
            return 0;
		}

		public enum ConnectionState : byte
		{
			Idle = 0,
			ConnectionInProgress = 1,
			Connected = 2,
			WaitingDataAck = 3
		}
    }
}
