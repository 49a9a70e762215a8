/*
 * Tests drive AlertLib through the dosimeter and adapter that StandIn provides: the cradle
 * manager's dock and undock events, device commands and external flash access, the flash layout of
 * memory segments, the record cache built by a synchronization, event log naming, dose value
 * formatting and the dose log operations. xUnit creates a new instance for each test, so the
 * constructor resets StandIn, plugs in the adapter and docks the dosimeter before every test.
 * Dispose docks it again after tests that undock. FormatLogs lays out the logs for the tests that
 * read them, and RoundTrip checks serialization without a device.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using AlertLib;
using AlertLib.Commands;
using AlertLib.DeviceProtocol;
using AlertLib.EventLogDefinitionRepository;
using AlertLib.PAL;
using AlertLib.RealPDM;
using VelroRia;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Sharing the "Program" collection stops these tests from running in parallel with other
    /// classes in that collection. This matters because StandIn's docking state and
    /// CradleManager.Instance are static and shared.
    /// </summary>
    [Collection("Program")]
    public class AlertLibTests : IDisposable
    {
        public AlertLibTests()
        {
            StandIn.Init();
            StandIn.Plugged = true;
            StandIn.Docked = true;
            // The invariant culture fixes the decimal point in the dose strings compared below,
            // such as "2.50 mSv", whatever culture the machine uses.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            // Without this, a test that undocks and fails part way would leave the next test with
            // an empty cradle.
            StandIn.Docked = true;
        }

        /// <summary>
        /// Serializes the segment into memory and checks that GetSize predicts exactly the number
        /// of bytes written. It then deserializes a new instance from the start of the stream, so a
        /// field with the wrong layout or size shows up as a mismatch in the caller's asserts.
        /// </summary>
        private static T RoundTrip<T>(T segment)
        {
            var ms = new MemoryStream();
            SegmentSerializer.Serialize(segment, ms);
            Assert.Equal(ms.Length, SegmentSerializer.GetSize(segment));
            // Without rewinding, Deserialize would start reading at the end of the written bytes.
            ms.Position = 0;
            return SegmentSerializer.Deserialize<T>(ms);
        }

        // ------------------------------------------------------------ cradle and commands

        [Fact]
        public void CradleManagerReportsDockAndUndock()
        {
            RealPDM connected = null, disconnected = null;
            // The handlers are kept in variables so the finally block can remove them from the
            // CradleManager singleton. Left attached, they would keep writing into these locals
            // when later tests dock and undock.
            EventHandler<PDMEventArgs<RealPDM>> onConnect = (s, e) => connected = e.PDM, onDisconnect = (s, e) => disconnected = e.PDM;
            var manager = CradleManager.Instance;
            manager.PDMConnected += onConnect;
            manager.PDMDisconnected += onDisconnect;
            try
            {
                // The program's window started the cradle manager; Refresh reports a dosimeter already docked.
                ProgramFixture.Start();
                manager.Refresh();
                Assert.True(StandIn.WaitFor(() => connected != null));
                Assert.Equal(StandIn.PdmSerial, connected.ID);
                Assert.Equal(PDMState.InCradle, connected.State);
                Assert.Same(connected, manager.CurrentPDM);

                // A 300 ms response timeout shortens each unanswered command after the undock, so
                // the disconnect can be seen within the 15 seconds waited below.
                connected.Socket.ResponseTimeout = 300;
                // Cleared so the wait below sees only the disconnect that this undock causes.
                disconnected = null;
                StandIn.Docked = false;
                Assert.True(StandIn.WaitFor(() => disconnected != null, 15000));
                Assert.Same(connected, disconnected);
                Assert.Empty(manager.ConnectedPDMs);
            }
            finally
            {
                manager.PDMConnected -= onConnect;
                manager.PDMDisconnected -= onDisconnect;
            }
        }

        [Fact]
        public void CommandsReachTheDosimeter()
        {
            // WithDosimeter hands the job a connected RealPDM. Each check here goes through a
            // command class built on its socket.
            StandIn.WithDosimeter(pdm =>
            {
                var socket = pdm.Socket;
                Assert.Equal(StandIn.PdmSerial, new SerialNumber(socket).ID);

                var clock = new CurrentDateTime(socket);
                var time = new DateTime(2030, 1, 2, 3, 4, 5);
                clock.SetCurrent(time);
                // Some time passes between setting and reading the clock, so the time read must
                // lie 0 to 2 seconds after the time set.
                Assert.InRange((clock.GetCurrent().DateTime - time).TotalSeconds, 0, 2);
                // The clock is put back to the present so later tests don't start with the
                // dosimeter's clock set far ahead.
                clock.SetCurrent(DateTime.UtcNow);

                // The hour log header and the radio module's connection status must give the same
                // current pointer, and the energy counters' reset time must equal the hour log's
                // start time.
                var hourLog = ((Dose)pdm.Dose).LogHeaders.Single(h => h.LogType == LogType.Hp10DeltaHour);
                Assert.Equal(hourLog.CurrentPointer, new RadioModuleConnection(socket).ConnectionStatus.CurrentPointerHp10Hour);
                Assert.Equal(hourLog.StartTime, new Energy(socket).EnergyCounters.ResetTime);

                // 300 bytes of the pattern i * 7, wrapping at 256: for example i = 37 gives 259,
                // stored as 3. A shifted or misordered read therefore can't match by chance.
                var data = Enumerable.Range(0, 300).Select(i => (byte)(i * 7)).ToArray();
                // WriteExtFlash returns the number of bytes written, here all 300 at address
                // 0x10000.
                Assert.Equal(300, socket.WriteExtFlash(0x10000, 300, 0, data));
                var bulk = new MemorySegment(0x10000, 300);
                // With a 1024-byte block size, all 300 bytes come back in a single read.
                Assert.True(socket.ReadExtFlash(bulk, 1024));
                Assert.Equal(data, bulk.AsBytes);
                // This segment starts 50 bytes into the written area and is read with the default
                // block size. Its bytes must equal data[50] to data[149].
                var chunked = new MemorySegment(0x10000 + 50, 100);
                Assert.True(socket.ReadExtFlash(chunked));
                Assert.Equal(data.Skip(50).Take(100), chunked.AsBytes);
            });
        }

        [Fact]
        public void AnEmptyCradleFailsCommandsAndDisconnects()
        {
            StandIn.WithDosimeter(pdm =>
            {
                // 200 ms keeps each of the failing commands below short.
                pdm.Socket.ResponseTimeout = 200;
                StandIn.Docked = false;
                // With the cradle empty, a command and a segment read both throw
                // DeviceProtocolException, and afterwards the RealPDM reports Disconnected.
                // ReadExtFlash returns false instead of throwing.
                Assert.Throws<DeviceProtocolException>(() => new SerialNumber(pdm.Socket).ID);
                Assert.Throws<DeviceProtocolException>(() => pdm.Read<UserInfo>());
                Assert.Equal(PDMState.Disconnected, pdm.State);
                Assert.False(pdm.ReadExtFlash(new MemorySegment(0, 16)));

                // After docking again, PollConnection brings the same RealPDM back to InCradle.
                StandIn.Docked = true;
                pdm.PollConnection();
                Assert.Equal(PDMState.InCradle, pdm.State);
            });
        }

        // ------------------------------------------------------------ memory segments

        [Fact]
        public void SegmentsRoundTripInTheirFlashLayout()
        {
            // Each segment is filled with values other than its defaults, round-tripped and
            // compared field by field. The negative Threshold and the negative factor check that
            // signs survive.
            var user = RoundTrip(new UserInfo { FullName = "Kari Nordmann", ShortName = "Kari", Position = PositionOnBody.Hand, Function = Function.Nurse });
            Assert.Equal(new object[] { "Kari Nordmann", "Kari", PositionOnBody.Hand, Function.Nurse }, new object[] { user.FullName, user.ShortName, user.Position, user.Function });

            var info = new PDMInfo { Pattern = 7, ColorA = Color.FromArgb(1, 2, 3), AnnualStartDose = 1.5 };
            // Only the second trip counter is set, so if the two counters were swapped or shifted
            // the test would fail.
            info.TripCounters[1].Dose = 2.25;
            info.TripCounters[1].Time = new DateTime(2024, 5, 6, 7, 8, 9);
            info = RoundTrip(info);
            Assert.Equal(new object[] { 7, 1, 2, 3, 1.5, 2.25, new DateTime(2024, 5, 6, 7, 8, 9) },
                new object[] { info.Pattern, (int)info.ColorA.R, (int)info.ColorA.G, (int)info.ColorA.B, info.AnnualStartDose, info.TripCounters[1].Dose, info.TripCounters[1].Time });

            // Header 3 is set so that a header written at the wrong position in the array is
            // caught.
            var headers = new LogHeaders();
            headers.Headers[3].LogType = LogType.Hp10DeltaSecond;
            headers.Headers[3].CurrentPointer = 600;
            headers = RoundTrip(headers);
            Assert.Equal(LogType.Hp10DeltaSecond, headers.Headers[3].LogType);
            Assert.Equal(600, headers.Headers[3].CurrentPointer);

            var factors = new ConstantFactors { Threshold = -3 };
            factors.HP10[2] = 1.5f;
            factors.HP3[3] = -0.25f;
            factors = RoundTrip(factors);
            // The whole HP10 array is compared, so an unset entry that does not come back as 0
            // also fails the test.
            Assert.Equal(new[] { 0, 0, 1.5f, 0 }, factors.HP10);
            Assert.Equal(-0.25f, factors.HP3[3]);
            Assert.Equal(-3, factors.Threshold);

            // Sizes fill the flash map: UserInfo 1024.., PDMInfo 1152.., LogHeaders 3072.., ConstantFactors 586..620
            Assert.Equal(new uint[] { 58, 54, 256, 34 }, new[] { SegmentSerializer.GetSize(user), SegmentSerializer.GetSize(info), SegmentSerializer.GetSize(headers), SegmentSerializer.GetSize(factors) });
        }

        [Fact]
        public void SegmentsAreReadAndWrittenAtTheirFlashAddress()
        {
            StandIn.WithDosimeter(pdm =>
            {
                // Read fetches the UserInfo from its flash address, and Write puts the changed
                // segment back there.
                var user = pdm.Read<UserInfo>();
                user.ShortName = "Ola";
                user.Write();

                var raw = new byte[16];
                // The short name starts 41 bytes into UserInfo, which begins at 1024. Reading raw
                // flash at 1065 checks the address and the offset, not only the round trip through
                // Read.
                pdm.Socket.ReadExtFlash(1024 + 41, 16, 0, raw);
                // In flash, "Ola" is followed by a zero byte.
                Assert.Equal("Ola\0", Encoding.UTF8.GetString(raw, 0, 4));
                Assert.Equal("Ola", pdm.Read<UserInfo>().ShortName);
                // Write also stores the segment's CRC16 in the dosimeter's version handlers.
                Assert.Equal(user.CRC16, pdm.VersionHandlers.UserInfoCRC);
            });
        }

        // ------------------------------------------------------------ record cache and event log

        /// <summary>An hour log of 12 samples, a second log of 5 and an event log of one entry.</summary>
        private static void FormatLogs(RealPDM pdm)
        {
            // All three headers get a 0x1000-byte area at different addresses, starting today in
            // UTC. Each CurrentPointer equals the number of data bytes written for that log below.
            var headers = new LogHeaders();
            SetHeader(headers.Headers[0], LogType.Hp10DeltaHour, 0x4000, 24, DateTime.UtcNow.Date);
            SetHeader(headers.Headers[1], LogType.Hp10DeltaSecond, 0x5000, 30, DateTime.UtcNow.Date);
            SetHeader(headers.Headers[2], LogType.Event, 0x6000, 16, DateTime.UtcNow.Date);
            pdm.Write(headers);
            // The 24 bytes make up the 12 hour samples, two bytes per sample.
            pdm.Socket.WriteExtFlash(0x4000, 24, 0, Enumerable.Repeat((byte)1, 24).ToArray());
            // Each second record is a 4-byte int followed by the 2-byte value 10. Five records of
            // 6 bytes fill the 30 bytes that the header's pointer gives.
            var seconds = new MemoryStream();
            for (int i = 0; i < 5; i++)
            {
                seconds.Write(BitConverter.GetBytes(800000000 + i), 0, 4);
                seconds.Write(BitConverter.GetBytes((ushort)10), 0, 2);
            }
            pdm.Socket.WriteExtFlash(0x5000, 30, 0, seconds.ToArray());
            // One 16-byte event entry, matching the event log's pointer of 16.
            pdm.Socket.WriteExtFlash(0x6000, 16, 0, new byte[] { 0, 0, 0, 0, 2, 0, 1, 0, 0, 2, 0, 0, 0, 0, 0, 0 });
        }

        /// <summary>
        /// Sets the header fields that FormatLogs needs. TotalSize is 0x1000 bytes for every log.
        /// </summary>
        private static void SetHeader(LogHeader header, LogType type, int address, int pointer, DateTime start)
        {
            header.LogType = type;
            header.StartAddress = address;
            header.TotalSize = 0x1000;
            header.CurrentPointer = pointer;
            header.StartTime = start;
        }

        [Fact]
        public void TheRecordCacheKeepsWhatASyncRead()
        {
            StandIn.WithDosimeter(pdm =>
            {
                FormatLogs(pdm);
                // SynchronizeCache reads the dosimeter into pdm.Record. The expected distinct ids,
                // in order of first appearance, are dosimeter commands, the log headers, the dose
                // logs and the cradle sync occasion.
                pdm.SynchronizeCache();
                var entries = pdm.Record.Header.RecordEntries;
                Assert.Equal(new[] { RecordEntryId.DosimeterCommand, RecordEntryId.LogHeader, RecordEntryId.DoseLog, RecordEntryId.CradleSyncOccasion },
                    entries.Select(e => e.Id).Distinct().ToArray());

                // The cache is saved to a stream and read into a new RealPDM with no socket. This
                // checks that the cache alone carries every entry: id, type id and segment bytes
                // must match one for one.
                var saved = new MemoryStream();
                pdm.SaveCache(saved);
                saved.Position = 0;
                var offline = new RealPDM();
                offline.ReadCache(saved);
                Assert.Equal(entries.Select(e => e.Id + ":" + e.TypeId + ":" + BitConverter.ToString(e.MemorySegment.AsBytes)),
                    offline.Record.Header.RecordEntries.Select(e => e.Id + ":" + e.TypeId + ":" + BitConverter.ToString(e.MemorySegment.AsBytes)));

                // Offline the commands are answered from the record: serial number, connection status.
                Assert.Equal(StandIn.PdmSerial, new SerialNumber(null) { PDM = offline }.ID);
                // The sync occasion entry is cast to its typed class, so its PLTTime can be
                // compared with the connection status that a socketless RadioModuleConnection
                // reads from the offline record.
                var sync = (MemSegmentRecordEntry<SyncOccasion>)offline.Record.Header.RecordEntries.GetById(RecordEntryId.CradleSyncOccasion)[0];
                Assert.Equal(sync.Data.PLTTime, new RadioModuleConnection((DeviceSocket)null) { PDM = offline }.ConnectionStatus.PLTTime);
                // These counts follow from FormatLogs: 24 bytes give 12 hour samples and 30 bytes
                // give 5 second samples.
                Assert.Equal(12, offline.Dose.Logs.Find(LogType.Hp10DeltaHour).Samples.Count);
                Assert.Equal(5, offline.Dose.Logs.Find(LogType.Hp10DeltaSecond).Samples.Count);

                // A stored command with no typed entry class is passed over by lookups and cleared.
                var cached = offline.Record.Header.RecordEntries;
                cached.Add(new RecordEntry { Id = RecordEntryId.DosimeterCommand, TypeId = (RecordEntryTypeId)0x4021 });
                Assert.Equal(StandIn.PdmSerial, new SerialNumber(null) { PDM = offline }.ID);
                // Clearing the FirmwareVersion / ValueA commands brings the offline record back to
                // the entry count of the synchronized record.
                cached.ClearDosimeterCommands(ApplicationCommandFrame.MainCommand.FirmwareVersion, ApplicationCommandFrame.SubCommand.ValueA);
                Assert.Equal(entries.Count, cached.Count);
            });
        }

        [Fact]
        public void EventLogEntriesAreNamedByTheDefinitionFile()
        {
            StandIn.WithDosimeter(pdm =>
            {
                FormatLogs(pdm);
                // FormatLogs wrote one event entry. Its event name and its data names and values
                // come from the definition file, and the invariant culture formats the second
                // value as "1.875".
                var entry = pdm.EventLog.Entries.Single();
                Assert.Equal(new[] { "Battery", "State", "Warning", "Voltage", "1.875" },
                    new[] { entry.EventString, entry.DataName1, entry.DataValue1, entry.DataName2, entry.DataValue2 });
                // GetEventName is static and looks the number up without any dosimeter. For 99 it
                // returns the number as decimal text.
                Assert.Equal("Clock set", EventLogEntry.GetEventName(6));
                Assert.Equal("99", EventLogEntry.GetEventName(99));
            });
        }

        [Fact]
        public void EventDefinitionsThatBreakTheSchemaAreRefused()
        {
            // The definitions get their own folder under StandIn.Folder, so the repository reads
            // only the file saved here.
            var folder = Path.Combine(StandIn.Folder, "events");
            Directory.CreateDirectory(folder);
            var repository = new EventLogDefinitionRepository(folder);
            // Five data items, named D0 to D4 and typed U8. Save accepts them; only ReadAll raises
            // the ArgumentException whose message contains ERROR.
            var data = Enumerable.Range(0, 5).Select(i => new EventData { DataName = "D" + i, DataType = "U8" }).ToArray();
            repository.Save(new Dictionary<int, EventDefinition> { { 1, new EventDefinition { EventString = "Five", EventData = data } } });
            Assert.Contains("ERROR", Assert.Throws<ArgumentException>(() => repository.ReadAll()).Message);
        }

        // ------------------------------------------------------------ dose values and logs

        [Theory]
        [InlineData(0.4, false, null, "0 µSv")]
        [InlineData(250, false, null, "250 µSv")]
        [InlineData(2500, false, null, "2.50 mSv")]
        [InlineData(25000, true, null, "25.0 mSv/h")]
        [InlineData(2500, false, "u", "mSv")]
        [InlineData(2500, false, "U", "2.50")]
        [InlineData(20000000, false, null, "---- mSv")]
        [InlineData(20000000, false, "U", "----")]
        public void DoseValuesAreScaledAndRounded(double µSv, bool rate, string format, string text)
        {
            // The cases trace the scaling. 250 µSv stays in µSv, and 2500 becomes 2.50 mSv with
            // two decimals. 25000 as a rate becomes 25.0 mSv/h with one decimal, 0.4 rounds to 0
            // µSv, and 20000000 shows dashes. Format "u" gives only the unit and "U" only the
            // number.
            var value = new DoseValue(µSv, rate);
            Assert.Equal(text, format == null ? value.ToString() : value.ToString(format));
        }

        /// <summary>
        /// Sample i gets the time start + i × step, computed in ticks so the step is multiplied
        /// exactly. Every sample gets the same log type.
        /// </summary>
        private static ManagedDoseLog Log(LogType type, DateTime start, TimeSpan step, params double[] values)
        {
            var log = new ManagedDoseLog();
            for (int i = 0; i < values.Length; i++)
                log.Add(type, new DoseLogSample { Time = start + TimeSpan.FromTicks(step.Ticks * i), Value = values[i] });
            return log;
        }

        [Fact]
        public void DoseLogsAreFilteredCoarsenedAndMerged()
        {
            var t0 = new DateTime(2024, 3, 1, 10, 0, 0);
            // Four hourly samples from t0 with the values 1, 2, the given third value and 4.
            Func<double, ManagedDoseLog> hours = third => Log(LogType.Hp10DeltaHour, t0, TimeSpan.FromHours(1), 1, 2, third, 4);
            // Six samples one second apart from t0 + 90 minutes, the second at twice the rate. A
            // seventh sample follows at t0 + 91 minutes, after a gap.
            Func<double, ManagedDoseLog> seconds = rate =>
            {
                var log = Log(LogType.Hp10DeltaSecond, t0.AddMinutes(90), TimeSpan.FromSeconds(1), rate, 2 * rate, rate, rate, rate, rate);
                log.Add(LogType.Hp10DeltaSecond, new DoseLogSample { Time = t0.AddMinutes(91), Value = rate });
                return log;
            };

            // The samples at t0 + 1 h, 2 h and 3 h hold 2, 3 and 4. Only 3 and 4 come back, so the
            // sample at the range start is left out and the one at its end is kept; the peak is
            // the 4.
            var filtered = hours(3).Filter(new TimeRange(t0.AddHours(1), t0.AddHours(3)), LogType.Hp10DeltaHour, false, false);
            Assert.Equal(new[] { 3.0, 4.0 }, filtered.Select(s => s.DoseRate));
            Assert.Equal(4.0, filtered.PeakSample.DoseRate);

            // Coarsening to 3-second steps keeps the first sample and the lone last sample as
            // Hp10DeltaSecond and turns the rest into two PlotSample entries. The first PlotSample
            // carries 72, the value of the doubled second sample.
            var coarse = seconds(36).Coarse(TimeSpan.FromSeconds(3));
            Assert.Equal(new[] { LogType.Hp10DeltaSecond, LogType.PlotSample, LogType.PlotSample, LogType.Hp10DeltaSecond }, coarse.Select(s => s.LogType).ToArray());
            Assert.Equal(72, coarse[1].DoseRate);
            // coarsening a filtered part keeps the sample before it
            var part = Log(LogType.Hp10DeltaSecond, t0, TimeSpan.FromSeconds(1), 36, 36, 36, 36, 36, 36)
                .Filter(new TimeRange(t0.AddSeconds(2), t0.AddSeconds(5)), LogType.Hp10DeltaSecond, false, false);
            // Filtering from t0 + 2 s keeps a link to the sample just before the range. Coarse
            // must pass that same object on to its first sample.
            Assert.NotNull(part.PreviousSample);
            Assert.Same(part.PreviousSample, part.Coarse(TimeSpan.FromSeconds(3)).FirstSample.PreviousSample);

            // Second doses (0.08 µSv) are scaled to the hour's 0.5 µSv; the hour sample is hidden behind them.
            Exception problem = null;
            // problem is passed by ref and stays null when the two logs agree.
            var merged = new ManagedDoseLog(hours(0.5), seconds(36), ref problem);
            Assert.Null(problem);
            // The merged samples must already be in time order.
            Assert.Equal(merged.Select(s => s.Time).OrderBy(t => t), merged.Select(s => s.Time));
            // 3.5 fits a running dose: the hour samples 1 and 2 before the second samples, plus
            // the 0.5 the seconds are scaled to.
            Assert.Equal(3.5, merged.Single(s => s.Time == t0.AddMinutes(91)).Dose, 6);
            Assert.Equal(LogType.HiddenHp10DeltaHour, merged.Single(s => s.Time == t0.AddHours(2)).LogType);

            // Seconds holding far more dose (7 µSv) than their hour are reported.
            new ManagedDoseLog(hours(0.5), seconds(3600), ref problem);
            // The same variable is reused. The second merge sets it, and its message names the
            // second dose.
            Assert.Contains("compared to second dose", problem.Message);
        }
    }
}
