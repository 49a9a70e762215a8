/*
 * Receives DbgCounts frames that the device sends on its own, turns each into a DebugCountsData
 * sample and raises CountsReceived with it. Each new sample is linked to the one before through
 * LastSample. The delta properties compare the two: counter differences, dose rate over the
 * elapsed time, and their sum. The command keeps the newest sample in its public lastSample field
 * so the next frame can link to it. A sample with no predecessor reports zero for every delta.
 */
using System;
using AlertLib.DeviceProtocol;
using VelroRia;
using System.IO;
using System.ComponentModel;
using AlertLib.RealPDM;

namespace AlertLib.Commands
{
    /// <summary>
    /// One counts sample. The MemSegmentMember fields come from the frame payload, DebugCounts sets
    /// ID and LastSample afterwards, and the remaining properties are computed.
    /// </summary>
    [MemSegment]
    public class DebugCountsData
    {
        [MemSegmentMember(0), Description("RSSI RM []")]
        public sbyte RSSIRM { get { return rssiRm; } set { rssiRm = value; } }
        private sbyte rssiRm;

        [MemSegmentMember(1), Description("RSSI PDM []")]
        public sbyte RSSIPDM { get { return rssiPdm; } set { rssiPdm = value; } }
        private sbyte rssiPdm;

        [MemSegmentMember(2), Description("Log Channel")]
        public LogChannel LogChannel { get { return logChannel; } set { logChannel = value; } }
        private LogChannel logChannel;

        [MemSegmentMember(3), Description("Flags")]
        public DoseFlags Flags { get { return flags; } set { flags = value; } }
        private DoseFlags flags;

        [MemSegmentMember(4, Serializer=typeof(TimeStampSerializer)), Description("Time Stamp")]
        public DateTime TimeStamp { get { return timeStamp; } set { timeStamp = value; } }
        private DateTime timeStamp;

        [MemSegmentMember(5), Description("Counts 1 [n]")]
        public uint CountsC1 { get { return countsC1; } set { countsC1 = value; } }
        private uint countsC1;

        [MemSegmentMember(6), Description("Counts 2 [n]")]
        public uint CountsC2 { get { return countsC2; } set { countsC2 = value; } }
        private uint countsC2;

        [MemSegmentMember(7), Description("Counts 3 [n]")]
        public uint CountsC3 { get { return countsC3; } set { countsC3 = value; } }
        private uint countsC3;

        [MemSegmentMember(8), Description("Counts 4 [n]")]
        public uint CountsC4 { get { return countsC4; } set { countsC4 = value; } }
        private uint countsC4;

        /// <summary>
        /// Computed from the raw ThermoAd with ThermoSerializer's formula; here the raw value is
        /// stored and converted on each read.
        /// </summary>
        [Description("Thermo [°C]")]
        public float Thermo { get { return ThermoSerializer.ThermoAdToCelsius(this.ThermoAd); } }

        [MemSegmentMember(9), Description("Thermo [AD]")]
        public short ThermoAd { get; set; }

        [MemSegmentMember(10, Serializer = typeof(VBattSerializer)), Description("VBatt [V]")]
        public float VBatt { get { return vbatt; } set { vbatt = value; } }
        private float vbatt;

        [MemSegmentMember(11, Serializer = typeof(V9Serializer)), Description("9V [V]")]
        public float V9 { get { return v9; } set { v9 = value; } }
        private float v9;

        [MemSegmentMember(12, Serializer = typeof(CFResponseSerializer)), Description("CF Response []")]
        public float CFResponse { get { return cfResponse; } set { cfResponse = value; } }
        private float cfResponse;

        [Description("Hp10 [µSv]"), MemSegmentMember(13, Serializer = typeof(DoseSerializer))]
        public double Dose { get { return dose; } set { dose = value; } }
        private double dose;

        /// <summary>
        /// Dose is in µSv, so multiplying by 1000 gives nSv, e.g. 0.25 gives 250.
        /// </summary>
        [Description("Hp10 [nSv]")]
        public double DoseNsv { get { return dose * 1000.0; } }

        [MemSegmentMember(14, Serializer = typeof(DoseRateNanoSerializer)), Description("Delta Response [nSv/s]")]
        public float DoseRate { get { return doseRate; } set { doseRate = value; } }
        private float doseRate;

        /// <summary>
        /// nSv/s times 3.6 gives µSv/h, e.g. 10 nSv/s gives 36.
        /// </summary>
        [Description("Delta Response [µSv/h]")]
        public float DoseRateMicro { get { return DoseRate * 3.6f; } }

        [MemSegmentMember(15, Serializer = typeof(UCFHp10Serializer)), Description("Hp10 Rate [nSv/s]")]
        public float HP10Rate { get { return hp10Rate; } set { hp10Rate = value; } }
        private float hp10Rate;

        /// <summary>
        /// Same conversion as DoseRateMicro, applied to HP10Rate and computed in double.
        /// </summary>
        public double Hp10RateMicro { get { return HP10Rate * 3.6; } }

        [Description("Delta Hp10 Rate [µSv/h]")]
        public double DeltaHp10RateMicro 
        {
            get 
            {
                if (lastSample == null)
                    return 0;

                // Dose difference in µSv divided by the elapsed hours, e.g. 0.5 µSv over 30
                // minutes gives 1.0 µSv/h. Equal timestamps divide by zero and give infinity or
                // NaN.
                return (this.Dose - lastSample.Dose) / (this.TimeStamp - LastSample.TimeStamp).TotalHours;
            } 
        }

        [Description("Delta Hp10 Rate [nSv/s]")]
        public double DeltaHp10Rate
        {
            // µSv/h divided by 3.6 gives nSv/s, e.g. 36 gives 10.
            get { return DeltaHp10RateMicro / 3.6; }
        }

        [Description("Delta Counts 1 [Hz]")]
        public long DeltaC1 
        {
            get
            {
                // The subtraction is done in uint before widening to long, so the result is never
                // negative. A count lower than the previous one wraps modulo 2^32.
                if (lastSample != null)
                    return this.CountsC1 - lastSample.CountsC1;
                else
                    return 0;
            }
        }

        [Description("Delta Counts 2 [Hz]")]
        public long DeltaC2
        {
            get
            {
                if (lastSample != null)
                    return this.CountsC2 - lastSample.CountsC2;
                else
                    return 0;
            }
        }

        [Description("Delta Counts 3 [Hz]")]
        public long DeltaC3
        {
            get
            {
                if (lastSample != null)
                    return this.CountsC3 - lastSample.CountsC3;
                else
                    return 0;
            }
        }

        [Description("Delta Counts 4 [Hz]")]
        public long DeltaC4
        {
            get
            {
                if (lastSample != null)
                    return this.CountsC4 - lastSample.CountsC4;
                else
                    return 0;
            }
        }

        [Description("Delta Counts Sum [Hz]")]
        public long CountsSum
        {
            get
            {
                // Sum of the four channel deltas, which is zero for a sample without a
                // predecessor.
                return DeltaC1 + DeltaC2 + DeltaC3 + DeltaC4;
            }
        }

        [Description("ID")]
        public uint ID { get { return id; } set { id = value; } }
        private uint id;

        /// <summary>
        /// Previous sample, set by DebugCounts. Every sample holds its predecessor, so older
        /// samples stay reachable through the chain.
        /// </summary>
        private DebugCountsData lastSample;
        public DebugCountsData LastSample 
        {
            get { return lastSample; }
            set { lastSample = value; }
        }
    }

    /// <summary>
    /// Carries one received sample to CountsReceived handlers.
    /// </summary>
    public class DebugCountsEventArgs : EventArgs
    {
        DebugCountsData debugCounts;
        public DebugCountsData DebugCounts { get { return debugCounts; } }

        public DebugCountsEventArgs(DebugCountsData debugCounts)
        {
            this.debugCounts = debugCounts;
        }
    }

    public class DebugCounts : DeviceProtocol.CommandBase<DebugCounts>
    {
        public event EventHandler<DebugCountsEventArgs> CountsReceived;

        public DebugCounts(DeviceProtocol.DeviceSocket socket) : base(socket) 
        {
            // Samples arrive through the socket's IncomingFrame event, not through Get requests.
            socket.IncomingFrame += new FrameEventHandler(socket_IncomingFrame);
        }

        private void socket_IncomingFrame(object sender, DeviceProtocol.FrameEventArgs e)
        {
            // Frames are skipped entirely while nobody subscribes to CountsReceived. So lastSample
            // advances only while a handler is attached, and the first delta after subscribing
            // compares against the last sample seen before.
            if (e.Frame.Main == ApplicationCommandFrame.MainCommand.DbgCounts && CountsReceived != null)
            {
                using (MemoryStream memStream = new MemoryStream(e.Frame.data))
                {
                    // Fills only the segment members from the payload; ID and LastSample are set
                    // next.
                    DebugCountsData counts = SegmentSerializer.Deserialize<DebugCountsData>(memStream);
                    counts.ID = e.Frame.Address;
                    // The previous sample is linked before lastSample is replaced, so this
                    // sample's deltas compare against the frame received just before it.
                    counts.LastSample = this.lastSample;
                    this.lastSample = counts;
                    // Raised synchronously inside the IncomingFrame handler, after lastSample
                    // already points at this sample.
                    CountsReceived(this, new DebugCountsEventArgs(counts));
                }
            }
        }

        // holds the last received sample
        public DebugCountsData lastSample;
    }
}
