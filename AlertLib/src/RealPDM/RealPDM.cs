/*
 * Models a dosimeter reached through a DeviceSocket and keeps a local DosimeterRecord that mirrors
 * its external flash. Typed segments are placed at a MemSegmentAttribute address plus the layout
 * offset, sized and (de)serialized by SegmentSerializer, and moved through ReadExtFlash and
 * WriteExtFlash. Those two methods choose between the device and the record using EnableCache,
 * WriteOnlyCache and a 128 KiB address limit. SynchronizeCache runs a cradle sync: it checks
 * segment CRCs, refreshes the command entries, copies new dose-log bytes into the record and
 * appends a sync entry. PollConnection, ReadExtFlash and WriteExtFlash hold one shared lock around
 * socket I/O, and failures in Read and in the attribute-addressed Write set the state to
 * Disconnected before rethrowing.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Diagnostics;
using VelroRia;
using LogType = AlertLib.PAL.LogType;
using System.IO;
using AlertLib.Commands;
using FirmwareVersion = AlertLib.Commands.FirmwareVersion;
using System.Xml.Serialization;
using AlertLib.DebugPDM;
using AlertLib.PAL;
using AlertLib.DeviceProtocol;

namespace AlertLib.RealPDM
{
    /// <summary>
    /// Device-backed PDM whose flash contents are mirrored in Record. EnableCache and
    /// WriteOnlyCache act as mode switches: callers such as CheckRead, SynchronizeCache and
    /// ReloadHourLog flip them around groups of reads and writes.
    /// </summary>
    [XmlInclude(typeof(PDM))]
    public class RealPDM : PDM, IDisposable, IReportsProgress
    {
        
        /// <summary>
        /// Held around socket use in PollConnection, ReadExtFlash and WriteExtFlash, so those calls
        /// do not interleave on the shared socket.
        /// </summary>
        private readonly object lockObject = new object();

        /// <summary>
        /// Filled on the first FirmwareVersion access and reused afterwards; it is not cleared when
        /// the socket changes.
        /// </summary>
        string firmwareVersion;
        /// <summary>
        /// Null means the serial number is not known yet; ID, PollConnection, SetID and ReadCache
        /// fill it.
        /// </summary>
        protected uint? id = null;

        /// <summary>
        /// Supplies the base Offset and the layout type that selects MemSegmentAttribute entries
        /// and segment sizes in Read and Write.
        /// </summary>
        private ILayoutVersion layoutVersion = new ExternalFlashV1_03();
        public ILayoutVersion LayoutVersion { get { return layoutVersion; } set { layoutVersion = value; } }

		public AsicVersion ASICVersion { get { return AsicVersion.Asic4; } }

        /// <summary>
        /// Casts LinkIO to DeviceSocketManager, so it throws InvalidCastException for any other
        /// link manager and NullReferenceException when Socket is null.
        /// </summary>
        public bool IsPDM2 { get { return ((DeviceSocketManager)Socket.LinkIO).DataLink is HidDataLink; } }

        AlertLib.Commands.ExternalFlash externalFlash;
        AlertLib.Commands.LoggerData loggerData;
        AlertLib.Commands.CurrentDateTime currentDateTime;

        DeviceSocket socket;
        public virtual DeviceSocket Socket
        {
            get { return socket; }
            set
            {
                socket = value;
                // A null socket leaves the previous command objects in place. A non-null socket
                // rebuilds all three so they talk to the new socket.
                if (socket != null)
                {
                    externalFlash = new ExternalFlash(socket){ PDM = this };
                    loggerData = new AlertLib.Commands.LoggerData(socket){ PDM = this };
                    currentDateTime = new CurrentDateTime(socket){ PDM = this };
                }
            }
        }

        internal string FirmwareVersion
        {
            get
            {
                // A null check is enough here because FirmwareVersion(...).Main is stored as
                // returned. A null result is therefore fetched again on the next access.
                if (firmwareVersion == null)
                    firmwareVersion = (new FirmwareVersion(Socket)).Main;
                return firmwareVersion;
            }
        }

        internal int EEPROMVersion { get { return 0; } }
        public object LockObject { get { return lockObject; } }

        protected string ProgressMessage { get { return progressMessage; } set { progressMessage = value; } }

        public event ProgressChangedEventHandler ProgressChanged;

        DosimeterRecord record = new DosimeterRecord();
        public DosimeterRecord Record { get { return record; } set { record = value; } }

        public RealPDM()
            : this(null)
        {
        }

        /// <summary>
        /// Socket is assigned before Info and Dose are built, so the command objects exist by the
        /// time those helpers run. Progress from both helpers is routed through OnProgressChanged.
        /// </summary>
        public RealPDM(DeviceSocket socket)
        {
            this.Socket = socket;
            info = new Info(this);
            info.ProgressChanged += OnProgressChanged;
            dose = new Dose(this);
            dose.ProgressChanged += OnProgressChanged;
        }

        public void PollConnection()
        {
            // Reads the serial number once with both retry counts set to 1, so a missing device
            // fails fast. The count restored afterwards is the old simplex value, and it is
            // written into both fields.
            lock (LockObject)
            {
                try
                {
                    int old = socket.TrySimplexIORetries;
                    socket.TrySimplexIORetries = socket.TryDuplexIORetries = 1;
                    uint tempID = new SerialNumber(socket).ID;
                    socket.TrySimplexIORetries = socket.TryDuplexIORetries = old;
                    // A different serial number means another device is in the cradle. The state
                    // is forced to Disconnected so the subscription below and the change to
                    // InCradle run as for a fresh connection.
                    if (id != tempID)
                    {
                        id = tempID;
                        State = PDMState.Disconnected;
                    }
                    // The socket's progress subscription is added on each move from Disconnected
                    // to InCradle. A poll that finds the same device already InCradle adds
                    // nothing.
                    if (State == PDMState.Disconnected)
                        socket.ProgressChanged += this.OnProgressChanged;
                    State = PDMState.InCradle;
                }
                catch (Exception)
                {
                    State = PDMState.Disconnected;
                }
            }
        }

        /// <summary>
        /// For progress below 100 that carries no UserState, re-raises the event with
        /// ProgressMessage attached. Events at 100 or with their own UserState pass through
        /// unchanged. For example, 40 with a null state is sent as 40 with the current
        /// ProgressMessage.
        /// </summary>
        protected void OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (ProgressChanged != null)
            {
                if (e.ProgressPercentage < 100 && e.UserState == null)
                    ProgressChanged(sender, new ProgressChangedEventArgs(e.ProgressPercentage, ProgressMessage));
                else
                    ProgressChanged(sender, e);
            }
        }

        string progressMessage;

        PDMState state;
        public override PDMState State
        {
            get { return state; }
            set
            {
                // Notifies only on a real change; SetState writes the field without raising
                // PropertyChanged.
                if (state != value)
                {
                    state = value;
                    OnPropertyChanged(this, "State");
                }
            }
        }

        Info info;
        public override IInfo Info { get { return info; } }

        public override ISettings Settings { get { return null; } }

        Dose dose;
        public override IDose Dose { get { return dose; } }

        public override uint ID
        {
            get
            {
                // Looks up the ID only once. It takes the socket's cached Id first and asks the
                // device for SerialNumber only when that Id is 0; if the query throws, id goes
                // back to null so a later access tries again. A device that was never read reports
                // 0.
                if (!id.HasValue && Socket != null)
                {
                    id = Socket.Id;
                    if (id.Value == 0)
                        try { id = new SerialNumber(Socket).ID;}
                        catch { id = null;}
                }
                return id.HasValue ? id.Value : 0;
            }
        }

        public VersionHandlers VersionHandlers
        {
            get
            {
                try
                {
                    // Read marks the PDM Disconnected and rethrows on failure; the catch below
                    // turns that failure into a null result, which callers must expect.
                    VersionHandlers versions = this.Read<VersionHandlers>();
                    // An invalid external data version is replaced with 1.0 and written back
                    // through the segment before it is returned.
                    if (!versions.ExternalDataVersion.IsValid)
                    {
                        versions.ExternalDataVersion.Major = 1;
                        versions.ExternalDataVersion.Minor = 0;
                        versions.Write();
                    }
                    return versions;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads the segment again on every access; the value is not stored.
        /// </summary>
        public UserGeneralSettings UserSettings { get { return this.Read<UserGeneralSettings>(); } }

        public AlertLib.Commands.ExternalFlash ExternalFlash { get { return externalFlash; } }

        public AlertLib.Commands.LoggerData LoggerData { get { return loggerData; } }

        public AlertLib.Commands.CurrentDateTime CurrentDateTime { get { return currentDateTime; } }

        /// <summary>
        /// A new EventLog wrapper is built on each access.
        /// </summary>
        public AlertLib.PAL.EventLog EventLog { get { return new AlertLib.PAL.EventLog(this); } }

        bool enableCache;
        public bool EnableCache { get { return enableCache; } set { enableCache = value; } }

        public bool ReadExtFlash(MemorySegment seg)
        {
            // With the cache off and no device connected, nothing is read and seg is left as it
            // was.
            if(EnableCache == false && state == PDMState.Disconnected)
                return false;
            // Only addresses below 128 KiB (131072) are read from the device, and only when the
            // cache is off. Higher addresses, or any address while the cache is on, come from
            // Record alone.
            if (!EnableCache && seg.Address < 128*1024)
            {
                bool res = false;
                lock (LockObject)
                {
                    // LastException is cleared before the read so that an exception found
                    // afterwards must come from this read. It is rethrown as-is.
                    socket.LastException = null;
                    res = Socket.ReadExtFlash(seg, 1024);
                    if (socket.LastException != null)
                        throw socket.LastException;
                }
                // A successful device read is also stored in Record, so later cached reads return
                // these bytes.
                if (res)
                    WriteExtFlashCache(seg);
                else
                    throw new DeviceProtocolException("Couldn't read external flash");

                return res;
            }

            ReadExtFlashCache(seg);
            return true;
        }

        protected void ReadExtFlashCache(MemorySegment seg)
        {            
            record.Read(seg);
        }

        bool writeCache;
        public bool WriteOnlyCache { get { return writeCache; } set { writeCache = value; } }

        /// <summary>
        /// The record is updated first in every case. The device is written only when
        /// WriteOnlyCache is off and the address is below 128 KiB; otherwise the result is true
        /// without any device I/O.
        /// </summary>
        public bool WriteExtFlash(MemorySegment seg)
        {
            WriteExtFlashCache(seg);
            if ((WriteOnlyCache == true) || (seg.Address >= 128 * 1024))
                return true;
            bool res = false;
            lock (LockObject)
            {
                res = Socket.WriteExtFlash(seg);
            }
            return res;
        }

        private void WriteExtFlashCache(MemorySegment seg)
        {
            // Zero-length segments are skipped, so empty log reads in SynchronizeCache do not
            // touch the record.
            if (seg.Size == 0)
                return;
            record.Write(seg);
        }

        public T Read<T>(int address) where T : new()
        {
            try
            {
                // The size comes from a default T, so it must not depend on instance data. The
                // bool returned by ReadExtFlash is not checked here.
                MemorySegment seg = new MemorySegment(address, (int)SegmentSerializer.GetSize(LayoutVersion, new T()));

                ReadExtFlash(seg);

                MemoryStream stream = new MemoryStream(seg.AsBytes);

                return SegmentSerializer.Deserialize<T>(LayoutVersion, stream);
            }
            catch 
            {
                this.State = PDMState.Disconnected;
                throw;
            }
        }

        /// <summary>
        /// Finds the first MemSegmentAttribute that names the current layout type or
        /// AllLayoutVersions and reads at LayoutVersion.Offset plus that attribute's Address. If no
        /// attribute matches, attribute stays null and the NullReferenceException is caught below,
        /// so the state becomes Disconnected and the exception is rethrown.
        /// </summary>
        public T Read<T>() where T : FlashSegment<T>, new()
        {
            try
            {
                MemSegmentAttribute attribute = null;
                foreach (object attr in typeof(T).GetCustomAttributes(typeof(MemSegmentAttribute), true))
                {
                    if ((attr as MemSegmentAttribute).LayoutVersion == LayoutVersion.GetType() ||
                        (attr as MemSegmentAttribute).LayoutVersion == typeof(AllLayoutVersions))
                    {
                        attribute = attr as MemSegmentAttribute;
                        break;
                    }
                }

                MemorySegment seg = new MemorySegment(LayoutVersion.Offset + attribute.Address, (
                    int)SegmentSerializer.GetSize(LayoutVersion, new T()));
                ReadExtFlash(seg);

                MemoryStream stream = new MemoryStream(seg.AsBytes);
                T obj = SegmentSerializer.Deserialize<T>(LayoutVersion, stream);
                // Binds the deserialized segment to this PDM; VersionHandlers and SynchronizeCache
                // later call Write() on such segments.
                obj.PDM = this;
                return obj;
            }
            catch
            {
                this.State = PDMState.Disconnected;
                throw;
            }
        }

        /// <summary>
        /// Unlike the other overloads, this one has no catch, so a failure here does not change
        /// State.
        /// </summary>
        public void Write<T>(T obj, int address) where T : new()
        {
            MemorySegment seg = new MemorySegment(address, (int)SegmentSerializer.GetSize(LayoutVersion, obj));

            MemoryStream stream = new MemoryStream(seg.AsBytes);
            SegmentSerializer.Serialize<T>(LayoutVersion, obj, stream);

            WriteExtFlash(seg);
        }

        /// <summary>
        /// Same attribute lookup as Read&lt;T&gt;() but without a break, so when several attributes
        /// match, the last one decides the address.
        /// </summary>
        public void Write<T>(T obj) where T : new()
        {
            try
            {
                MemSegmentAttribute attribute = null;
                foreach (object attr in typeof(T).GetCustomAttributes(typeof(MemSegmentAttribute), true))
                {
                    if ((attr as MemSegmentAttribute).LayoutVersion == LayoutVersion.GetType() ||
                        (attr as MemSegmentAttribute).LayoutVersion == typeof(AllLayoutVersions))
                    {
                        attribute = attr as MemSegmentAttribute;
                    }
                }
                MemorySegment seg = new MemorySegment(LayoutVersion.Offset + attribute.Address, (
                    int)SegmentSerializer.GetSize(LayoutVersion, obj));

                MemoryStream stream = new MemoryStream(seg.AsBytes);
                SegmentSerializer.Serialize<T>(LayoutVersion, obj, stream);

                WriteExtFlash(seg);
            }
            catch
            {
                this.State = PDMState.Disconnected;
                throw;
            }
        }

        /// <summary>
        /// First compares crc with the cached copy. On a mismatch it reads again with the cache
        /// off, which goes to the device and refreshes the record, compares again and writes the
        /// device CRC back through crc. It returns true when either copy matches and restores the
        /// caller's EnableCache at the end.
        /// </summary>
        public bool CheckRead<T>(ref ushort crc) where T : FlashSegment<T>, new()
        {
            bool oldFlag = EnableCache;
            EnableCache = true;
            T obj = this.Read<T>();
            bool ret = obj.CRC16 == crc;
            // The cache is switched off even when the first compare succeeds; the restore below
            // sets it back.
            EnableCache = false;

            if (ret == false)
            {
                obj = this.Read<T>();
                ret = crc == obj.CRC16;
                crc = obj.CRC16;
            }
            EnableCache = oldFlag;
            return ret;
        }

        public void UpdateAnnualDose(double totalDose)
        {
            // Uses the dosimeter info that Info already holds; the write-backs below go through
            // that same object.
            PDMInfo pdminfo = (Info as Info).Dosimeter; // not refreshed here

            // An unset (NaN) allowance is replaced with 50000 and stored before the yearly check.
            if(Single.IsNaN(pdminfo.AnnualAllowedDose))
            {
                pdminfo.AnnualAllowedDose = 50000;
                pdminfo.Write();
            }
            // Recomputes the start-of-year dose when the stored year is not the current year, or
            // when the stored start dose exceeds the current total.
            if (pdminfo.AnnualUpdateYear.Year != DateTime.Now.Year ||
                (pdminfo.AnnualStartDose > totalDose))
            {
                int year = DateTime.Now.Year;
                pdminfo.AnnualUpdateYear = new DateTime(year, 1, 1);
                DoseLogSample lastSample = null;
                double total = 0;

				AlertLib.PAL.IDoseLogSampleCollection sortedsamples = dose.Logs.Find(LogType.Hp10DeltaHour).Samples.Sort();
				// The sum runs only when the oldest hourly sample is earlier than 1 January of
				// this year.
				if (sortedsamples.Count > 0) //No samples in collection may cause exceptions
				{
					if (sortedsamples[0].Time < pdminfo.AnnualUpdateYear)
					{
						// Adds sample values in time order up to and including the first sample
						// dated this year. For example, Dec 31 22:00 = 3, Dec 31 23:00 = 4 and Jan
						// 1 00:00 = 5 give a start dose of 12. If no sample from this year is
						// reached, the start dose becomes 0.
						foreach (DoseLogSample sample in dose.Logs.Find(LogType.Hp10DeltaHour).Samples.Sort())
						{
							total += sample.Value;
							if (sample.Time.Year == year)
							{
								lastSample = sample;
								break;
							}
						}
					}
				}
                if (lastSample == null)
                {
                    // no data for this year
                    pdminfo.AnnualStartDose = 0;
                }
                else
                {
                    pdminfo.AnnualStartDose = (float)total;
                }
                pdminfo.Write();
            }
        }


        /// <summary>
        /// Returns false only when the second log was restarted on the device and reloaded below;
        /// otherwise it returns true.
        /// </summary>
        public bool SynchronizeCache()
        {
            bool logResetFlag = true;

            // Off, so the version and segment reads below come from the device and refresh the
            // record.
            EnableCache = false;

            // A null result, from a failed read, makes the next line throw.
            VersionHandlers versions = VersionHandlers;
            bool modified = false;

            // Each stored CRC is checked in turn, and any device CRC that differs replaces the
            // stored one. For example, a stored PDMInfoCRC of 0x1234 against a device value of
            // 0x5678 leaves 0x5678 in versions, which is then written once.
            ushort crc = versions.UserInfoCRC;
            if (!CheckRead<UserInfo>(ref crc))
            {
                modified = true;
                versions.UserInfoCRC = crc;
            }
            crc = versions.PDMInfoCRC;
            if (!CheckRead<PDMInfo>(ref crc))
            {
                modified = true;
                versions.PDMInfoCRC = crc;
            }
            crc = versions.UserSettingsCRC;
            if (!CheckRead<UserGeneralSettings>(ref crc))
            {
                modified = true;
                versions.UserSettingsCRC = crc;
            }

            if (modified)
                versions.Write();

            // The value is not used below; reading it with the cache off passes through
            // ReadExtFlash, which stores the device bytes in Record for addresses below 128 KiB.
            MiscSettings settings = this.Read<MiscSettings>();

            // Get previous record made on client machine (by GetState) if any
            RecordEntryCollection recordEntries = Record.Header.RecordEntries;
            // True when the record already holds entries from an earlier sync, so the variable's
            // name reads opposite to its meaning.
            bool newRecord = recordEntries.Count > 0;

            if (!newRecord)
            {
                // Command to be called always once while cradle sync
                // In a new ClientRecord, the device SN is not available from the start
                MemorySegment seg = new MemorySegment(0,1024);
                // A record with no entries first gets the first 1024 bytes of flash and a
                // serial-number command entry.
                ReadExtFlash(seg);
                recordEntries.Add(new CommandRecordEntry<AlertLib.Commands.SerialNumber, ValueTypeMemSegment<uint>>(Socket, DeviceProtocol.ApplicationCommandFrame.SubCommand.ValueA, null));
            }

            // Remove ClientRecord comands to be called every time a while cradle sync happens
            recordEntries.ClearDosimeterCommands(
                DeviceProtocol.ApplicationCommandFrame.MainCommand.CurrentDateTime,
                DeviceProtocol.ApplicationCommandFrame.SubCommand.ValueA);

            // These command entries are removed and added again below so that each sync stores
            // fresh responses. FirmwareVersion entries are removed and not added back.
            recordEntries.ClearDosimeterCommands(
                DeviceProtocol.ApplicationCommandFrame.MainCommand.Energy,
                DeviceProtocol.ApplicationCommandFrame.SubCommand.ValueA);

            recordEntries.ClearDosimeterCommands(
                DeviceProtocol.ApplicationCommandFrame.MainCommand.FirmwareVersion,
                DeviceProtocol.ApplicationCommandFrame.SubCommand.ValueA);
            
            // Add ClientRecord commands that needs to be called at every cradle sync
            CommandRecordEntry<AlertLib.Commands.RadioModuleConnection, PDMConnectionStatus> radioRecord =
                new CommandRecordEntry<AlertLib.Commands.RadioModuleConnection, PDMConnectionStatus>(
                Socket, DeviceProtocol.ApplicationCommandFrame.SubCommand.ValueC, null);
            // This entry's response supplies PLTTime for the sync occasion below.
            recordEntries.Add(radioRecord);

            CommandRecordEntry<AlertLib.Commands.Energy, EnergyCounters> energyRecord =
                new CommandRecordEntry<AlertLib.Commands.Energy, EnergyCounters>(
                Socket, DeviceProtocol.ApplicationCommandFrame.SubCommand.ValueA, null);
            recordEntries.Add(energyRecord);

            recordEntries.Add(new CommandRecordEntry<AlertLib.Commands.CurrentDateTime, PDMTime>(
                Socket, DeviceProtocol.ApplicationCommandFrame.SubCommand.ValueA, null));

            Record.Header.RecordEntries = recordEntries;

            // From here on, writes only reach Record, including the annual-dose update and the
            // user-info fix-up.
            WriteOnlyCache = true;

            SyncOccasion syncOccasion = new SyncOccasion();
            syncOccasion.DateTime = DateTime.Now;
            syncOccasion.Status = SyncStatus.Ok;
            syncOccasion.PLTTime = radioRecord.Response.PLTTime;

            EnableCache = true;
            // With the cache on, the headers come from the record saved at the last sync; with it
            // off, the next line reads the device's current headers.
            LogHeader[] previousLogHeaders = newRecord ? (this.Dose as Dose).LogHeaders : null;
            EnableCache = false;
            LogHeader[] currentLogHeaders = (this.Dose as Dose).LogHeaders;

            bool resetSecondData = false;
            if (newRecord)
            {
                LogHeader currentHeader = currentLogHeaders.FirstOrDefault(header => header.LogType == LogType.Hp10DeltaSecond);
                LogHeader lastHeader = previousLogHeaders.FirstOrDefault(header => header.LogType == LogType.Hp10DeltaSecond);
                // A changed start time on the second log means the device restarted it, so its
                // data is reloaded whole instead of appended.
                resetSecondData = currentHeader.StartTime != lastHeader.StartTime;
            }

            // Handle log data
            int j = 0;
            int totalCopied;
            // Only the hour and second logs are copied. j counts the headers handled so far and
            // selects the previous header at that position.
            foreach (LogHeader currentHeader in currentLogHeaders)
            {
                totalCopied = 0;
                if (currentHeader.LogType == LogType.Hp10DeltaHour ||
                    currentHeader.LogType == LogType.Hp10DeltaSecond)
                {
                    if (newRecord) // update last client record if there is any
                    {
                        LogHeaderRecordEntry logHeaderEntry = recordEntries.GetLogHeader(currentHeader.LogType);
                        LogHeader lastHeader = logHeaderEntry.LogHeader;
                        DoseLogRecordEntry logDataEntry = null;
                        // Only the second log has a DoseLogRecordEntry; for the hour log
                        // logDataEntry stays null, so its data always goes into the record at the
                        // cached header's pointer.
                        if (currentHeader.LogType == LogType.Hp10DeltaSecond)
                            logDataEntry = recordEntries.GetDoseLog(LogType.Hp10DeltaSecond);
                        if (currentHeader.LogType == LogType.Hp10DeltaHour)
                        {
                            // Rounds the hourly start time to the nearest hour, with exactly :30
                            // rounding down. For example, 10:31:05 becomes 11:00 and 10:30:59
                            // becomes 10:00.
                            if (currentHeader.StartTime.Minute != 0 || currentHeader.StartTime.Second != 0)
                            {
                                currentHeader.StartTime = new DateTime(currentHeader.StartTime.Year, currentHeader.StartTime.Month, currentHeader.StartTime.Day,
                                    currentHeader.StartTime.Hour, 0, 0).AddHours(currentHeader.StartTime.Minute > 30 ? 1 : 0);
                            }
                        }

                        if (lastHeader.StartTime != currentHeader.StartTime) // start time for the cache is set
                        {
                            lastHeader.StartTime = currentHeader.StartTime;
                            logHeaderEntry.LogHeader = lastHeader;
                        }

                        LogHeader previousHeader = previousLogHeaders[j];
                        // Copy remaining data
                        if (resetSecondData || previousHeader.CurrentPointer != currentHeader.CurrentPointer || previousHeader.WrapAround != currentHeader.WrapAround)
                        {
                            // A pointer that moved forward with no wrap copies only the new bytes.
                            // For example, previous pointer 100 and current 160 copy 60 bytes
                            // starting at offset 100. A pointer that moved back with no wrap and
                            // no reset matches no branch, and nothing is copied.
                            int pointerAdvance = currentHeader.CurrentPointer - previousHeader.CurrentPointer;
                            int wrapAdvance = currentHeader.WrapAround - previousHeader.WrapAround;
                            if (!resetSecondData && pointerAdvance > 0 && wrapAdvance == 0)
                            {
                                MemorySegment memseg = new MemorySegment(currentHeader.StartAddress + previousHeader.CurrentPointer, pointerAdvance);
                                ReadExtFlash(memseg);
                                if (logDataEntry == null) // cache disabled, write to device
                                {
                                    memseg.Address = lastHeader.StartAddress + lastHeader.CurrentPointer;
                                    WriteExtFlashCache(memseg);
                                }
                                else
                                {
                                    int originalSize = logDataEntry.MemorySegment.Size;
                                    logDataEntry.MemorySegment.Size += pointerAdvance;
                                    logDataEntry.Length = logDataEntry.MemorySegment.Size;
                                    logDataEntry.MemorySegment.MemoryStream.Position = originalSize;
                                    logDataEntry.MemorySegment.MemoryStream.Write(memseg.databuffer, 0, memseg.Size);
                                }
                                totalCopied = pointerAdvance;
                                lastHeader.CurrentPointer += totalCopied;
                            }
                            else if (!resetSecondData && wrapAdvance > 0)
                            {
                                if (wrapAdvance == 1)
                                {
                                    // One wrap copies the tail from the larger pointer to the end
                                    // of the buffer, then the head from 0 to the current pointer.
                                    // For example, TotalSize 1000, previous 800 and current 200
                                    // copy 200 + 200 = 400 bytes.
                                    int startPoint = Math.Max(previousHeader.CurrentPointer, currentHeader.CurrentPointer);
                                    int sizeToCopy = totalCopied = currentHeader.TotalSize - startPoint;
                                    MemorySegment memseg = new MemorySegment(currentHeader.StartAddress + startPoint, sizeToCopy);
                                    ReadExtFlash(memseg);
                                    if (logDataEntry == null) // cache disabled, write to device
                                    {
                                        memseg.Address = lastHeader.StartAddress + lastHeader.CurrentPointer;
                                        WriteExtFlashCache(memseg);
                                    }
                                    else
                                    {
                                        int originalSize = logDataEntry.MemorySegment.Size;
                                        logDataEntry.MemorySegment.Size += sizeToCopy;
                                        logDataEntry.Length = logDataEntry.MemorySegment.Size;
                                        logDataEntry.MemorySegment.MemoryStream.Position = originalSize;
                                        logDataEntry.MemorySegment.MemoryStream.Write(memseg.databuffer, 0, memseg.Size);
                                    }
                                    lastHeader.CurrentPointer += sizeToCopy;

                                    // Copy from device
                                    memseg = new MemorySegment(currentHeader.StartAddress, currentHeader.CurrentPointer);
                                    ReadExtFlash(memseg);
                                    if (logDataEntry == null) // cache disabled, write to device
                                    {
                                        memseg.Address = lastHeader.StartAddress + lastHeader.CurrentPointer;
                                        WriteExtFlashCache(memseg);
                                    }
                                    else
                                    {
                                        int originalSize = logDataEntry.MemorySegment.Size;
                                        logDataEntry.MemorySegment.Size += currentHeader.CurrentPointer;
                                        logDataEntry.Length = logDataEntry.MemorySegment.Size;
                                        logDataEntry.MemorySegment.MemoryStream.Position = originalSize;
                                        logDataEntry.MemorySegment.MemoryStream.Write(memseg.databuffer, 0, memseg.Size);
                                    }
                                    lastHeader.CurrentPointer += currentHeader.CurrentPointer;
                                    totalCopied += currentHeader.CurrentPointer;
                                    syncOccasion.Status |= SyncStatus.WrapAround;
                                }
                                else
                                {
                                    // More than one wrap takes the whole buffer. Here the bytes
                                    // are appended only when a log entry exists; nothing goes to
                                    // the record, although the pointer and the count still
                                    // advance.
                                    MemorySegment memseg = new MemorySegment(currentHeader.StartAddress, currentHeader.TotalSize);
                                    ReadExtFlash(memseg);
                                    if (logDataEntry != null)
                                    {
                                        int originalSize = logDataEntry.MemorySegment.Size;
                                        logDataEntry.MemorySegment.Size += currentHeader.TotalSize;
                                        logDataEntry.Length = logDataEntry.MemorySegment.Size;
                                        logDataEntry.MemorySegment.MemoryStream.Position = originalSize;
                                        logDataEntry.MemorySegment.MemoryStream.Write(memseg.databuffer, 0, memseg.Size);
                                    }
                                    lastHeader.CurrentPointer += currentHeader.TotalSize;
                                    totalCopied += currentHeader.TotalSize;
                                    syncOccasion.Status |= SyncStatus.WrapAround;
                                }
                            }
                            else if (resetSecondData)
                            {
                                // After a restart, the log is taken from its start: the whole
                                // buffer if it has wrapped, or up to the pointer if it has not.
                                // The entry's segment is replaced rather than appended to.
                                int memSize = currentHeader.WrapAround > 0 ? currentHeader.TotalSize : currentHeader.CurrentPointer;
                                MemorySegment memseg = new MemorySegment(currentHeader.StartAddress, memSize);
                                ReadExtFlash(memseg);
                                if (logDataEntry == null) // cache disabled, write to device
                                {
                                    memseg.Address = lastHeader.StartAddress;
                                    WriteExtFlashCache(memseg);
                                }
                                else
                                {
                                    logDataEntry.MemorySegment = memseg;
                                }
                                lastHeader.CurrentPointer = memSize;
                                totalCopied = memSize;
                                logResetFlag = false;
                                syncOccasion.Status |= SyncStatus.LogReset;
                            }
                            logHeaderEntry.LogHeader = lastHeader;
                        }
                        // The cached second-log header takes its size from the pointer, which
                        // keeps growing as data is appended, so its size tracks the copied length.
                        if(lastHeader.LogType == LogType.Hp10DeltaSecond) {
                            lastHeader.TotalSize = lastHeader.CurrentPointer;
                        }
                    }
                    else // new CLient record, get full log and add entry
                    {
                        // First sync: the log is read from its start, the whole buffer if wrapped
                        // or up to the pointer if not, and the header is stored with its pointer
                        // set to that length.
                        int memSize = currentHeader.WrapAround > 0 ? currentHeader.TotalSize : currentHeader.CurrentPointer;
                        MemorySegment memseg = new MemorySegment(currentHeader.StartAddress, memSize);
                        ReadExtFlash(memseg);

                        if (currentHeader.LogType == LogType.Hp10DeltaSecond)
                        {
                            // The copied second log is stored from offset 0, so the cached header
                            // records no wrap.
                            currentHeader.WrapAround = 0;
                            DoseLogRecordEntry newDoseLogEntry = new DoseLogRecordEntry();
                            newDoseLogEntry.LogType = currentHeader.LogType;
                            newDoseLogEntry.MemorySegment = memseg;
                            recordEntries.Add(newDoseLogEntry);
                        }

                        currentHeader.CurrentPointer = memSize;
                        totalCopied = memSize;

                        LogHeaderRecordEntry logHeaderEntry = new LogHeaderRecordEntry();
                        logHeaderEntry.LogType = currentHeader.LogType;
                        logHeaderEntry.LogHeader = currentHeader;
                        recordEntries.Add(logHeaderEntry);
                    }
                    j++;
                }

                // The counts are the copied length divided by 2 for the hour log and by 6 for the
                // second log. For example, 120 copied hour bytes give 60.
                if(currentHeader.LogType == LogType.Hp10DeltaHour)
                    syncOccasion.HourSamplesRead = totalCopied/2;
                else if (currentHeader.LogType == LogType.Hp10DeltaSecond)
                    syncOccasion.SecondSamplesRead = totalCopied/6;
            }
            // Calculate yearly dose 
            UpdateAnnualDose(new RadioModuleConnection(Socket) { PDM = this }.ConnectionStatus.Hp10Dose);

            // The sync summary is added as its own record entry after all log data.
            MemSegmentRecordEntry<SyncOccasion> syncEntry =
                new MemSegmentRecordEntry<SyncOccasion>();
            syncEntry.Id = RecordEntryId.CradleSyncOccasion;
            syncEntry.Data = syncOccasion;
            recordEntries.Add(syncEntry);
            Record.Header.RecordEntries = recordEntries;

            // On, so the user-info read below comes from the record that was just filled.
            EnableCache = true;

            UserInfo userInfo = Info.User as UserInfo;
            // A value of 255 in function or position is replaced with Other and written;
            // WriteOnlyCache is still on, so the write reaches only the record.
            if (userInfo.Function == (Function)255 || userInfo.Position == (PositionOnBody)255){
                if(userInfo.Position == (PositionOnBody)255)
                    userInfo.Position = PositionOnBody.Other;
                if(userInfo.Function == (Function)255)
                    userInfo.Function = Function.Other;

                userInfo.Write();
            }

            WriteOnlyCache = false;
            return logResetFlag;
        }

        /// <summary>
        /// Reads the device's hour-log header and copies the log up to its pointer into the record;
        /// write-only mode keeps the device untouched. It ends with the cache on and write-only
        /// off, whatever they were before, and returns the number of bytes read.
        /// </summary>
        public int ReloadHourLog()
        {
            EnableCache = false;
            WriteOnlyCache = true;
            LogHeader lastHeader = (Dose as Dose).LogHeaders.FirstOrDefault(header => header.LogType == LogType.Hp10DeltaHour);
            MemorySegment memseg = new MemorySegment(lastHeader.StartAddress, lastHeader.CurrentPointer);
            ReadExtFlash(memseg);
            EnableCache = true;
            WriteOnlyCache = false;
            return lastHeader.CurrentPointer;
        }

        /// <summary>
        /// Replaces the record, dropping all cached flash data and record entries.
        /// </summary>
        public void ResetCache()
        {
            record = new DosimeterRecord();
        }

        /// <summary>
        /// Sets the ID directly, skipping the lookup in ID.
        /// </summary>
        public virtual void SetID(uint id)
        {
            this.id = id;
        }

        /// <summary>
        /// Sets the field without PropertyChanged, unlike the State setter.
        /// </summary>
        public virtual void SetState(PDMState state) 
        { 
            this.state = state; 
        }

        /// <summary>
        /// Writes the record's data stream from its start to the given stream; ReadCache loads that
        /// form back.
        /// </summary>
        public void SaveCache(Stream stream)
        {
            record.DataStream.Position = 0;
            record.DataStream.WriteTo(stream);
        }

        /// <summary>
        /// Replaces the record with the stream's bytes, read with one Read call of its full length,
        /// and turns the cache on. It then tries to refresh the ID from a connected device and
        /// keeps the previous ID if that read fails.
        /// </summary>
        public void ReadCache(Stream stream)
        {
            this.ResetCache();

            byte[] data = new byte[stream.Length];
            stream.Read(data, 0, (int)stream.Length);

            record.DataStream.Position = 0;
            record.DataStream.Write(data, 0, data.Length);

            EnableCache = true;
            if (Socket != null)
            {
                try { id = new SerialNumber(Socket) { PDM = this }.ID; }
                catch { }
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

    }
}
