/*
 * Tests the AlertLib radio stack against the StandIn radio base station and its remote dosimeters,
 * set up through environment variables in the static constructor. Two files named there steer the
 * station: while the "unplugged" file exists the station is absent, and the "away" file names a
 * dosimeter that has left. Most tests open the station through WithRadio, which closes the link
 * afterwards. They cover the RadioModule and its dosimeter list, rates, alert levels and CSV
 * logging, the list, bar, log, chart and debug controls on live forms, and, without any radio, the
 * alert level hysteresis.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AlertLib;
using AlertLib.Commands;
using AlertLib.Ctrls;
using AlertLib.dbg;
using AlertLib.DebugPDM;
using AlertLib.DeviceProtocol;
using AlertLib.DeviceViews;
using DevInfoPDM;
using Janus.Windows.GridEX;
using VelroRia;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The stand-in radio base station (stubs/ftd2xx/radio.c) with three remote dosimeters: 20001
    /// at 1 µSv/h and 20002 at 25 µSv/h report counts info, 20003 at 40 µSv/h debug counts. It is
    /// unplugged between these tests, so that the other tests see the cradle alone.
    /// </summary>
    public class RadioTests : IDisposable
    {
        /// <summary>
        /// The serial the station answers to; WithRadio passes it as the port name.
        /// </summary>
        const string RadioSerial = "FTRADIO1";
        static readonly string Unplugged = Path.Combine(StandIn.Folder, "radio-unplugged");
        static readonly string Away = Path.Combine(StandIn.Folder, "radio-away");

        /// <summary>
        /// Runs once, before the first test of the class, so the variables are in place before any
        /// link is opened.
        /// </summary>
        static RadioTests()
        {
            StandIn.Init();
            Environment.SetEnvironmentVariable("FTSTUB_RADIO_SERIAL", RadioSerial);
            Environment.SetEnvironmentVariable("FTSTUB_RADIO_UNPLUGGED", Unplugged);
            Environment.SetEnvironmentVariable("FTSTUB_RADIO_AWAY", Away);
            Environment.SetEnvironmentVariable("FTSTUB_RADIO_PDMS", "20001:1,20002:25,20003:40:d");
        }

        public RadioTests()
        {
            // With both files gone, the station is present and no dosimeter is away at the start
            // of the test.
            File.Delete(Unplugged);
            File.Delete(Away);
            // Invariant culture makes double.Parse read the controls' numbers with '.' as the
            // decimal separator.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            // The empty file marks the station unplugged again, so other test classes see the
            // cradle alone.
            File.WriteAllText(Unplugged, "");
            File.Delete(Away);
        }

        /// <summary>Waits with the message loop running: the controls take device events on the UI thread.</summary>
        private static T Find<T>(Control parent, Func<T, bool> match = null) where T : Control
        {
            // Depth-first search in Controls order. A child of type T that fails the match is
            // still searched inside, and null is returned when nothing matches.
            foreach (Control child in parent.Controls)
            {
                T found = child as T;
                if (found == null || (match != null && !match(found)))
                    found = Find(child, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Raises a mouse or key event the way the control does for the user's input.</summary>
        private static void Raise(Control control, string method, EventArgs e)
        {
            // The method is found by name alone, so this only suits On... methods without
            // overloads; an overloaded name makes GetMethod throw.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
        }

        /// <summary>Opens the base station as a program does; the link is closed before the test ends.</summary>
        private static void WithRadio(Action<RadioModule> job)
        {
            var link = new FtdiRadioDataLink { PortName = RadioSerial };
            var radio = new RadioModule { SocketManager = new DeviceSocketManager(link) };
            try
            {
                job(radio);
            }
            finally
            {
                // Closed even when the job throws, so the next test can open the station again.
                link.Close();
            }
        }

        [Fact]
        public void RadioModuleFollowsTheBaseStationAndItsDosimeters()
        {
            WithRadio(radio =>
            {
                uint gone = 0;
                // The callback keeps the id of the last dosimeter reported gone.
                radio.SetPdmDisConnectedCallBack(id => gone = id);
                Assert.Equal(30001u, radio.SerialNumber.ID);
                Assert.Equal("RBS 2.04", radio.FirmwareVersion.Main);
                Assert.Equal(RadioChannel.Channel3, radio.RadioParameters.FrequencyChannel);
                Assert.Equal(4, radio.RadioModuleConnection.Version.Minor);

                // Dosimeters appear over time, so the test polls until all three are listed.
                Assert.True(StandIn.WaitFor(() => radio.ConnectedPDMs.Count == 3));
                Assert.Equal(new uint[] { 20001, 20002, 20003 }, radio.ConnectedPDMs.Select(p => p.ID).OrderBy(i => i));

                // Naming 20002 in the away file makes the station drop it, which the callback
                // reports.
                File.WriteAllText(Away, "20002");
                Assert.True(StandIn.WaitFor(() => gone == 20002));
                Assert.False(radio.ConnectedPDMs.Contains(20002));

                DebugPDM pdm = radio.ConnectedPDMs.Find(20001);
                Assert.Equal(1, pdm.InitArea.MajorVersion);
                Assert.True(pdm.ConfigurationData.Led);
                // The PropertyGrid walk goes up to the root item, then down two levels (category,
                // then property) to reach ActiveChannels. This checks both its value and that the
                // grid edits it with the flags editor.
                var grid = new PropertyGrid { SelectedObject = pdm.ConfigurationData.ASIC3Settings };
                GridItem root = grid.SelectedGridItem;
                while (root.Parent != null) root = root.Parent;
                GridItem active = root.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>()).Single(i => i.Label == "ActiveChannels");
                Assert.Equal((ChannelEnable)0xFF, active.Value);
                Assert.IsType<FlagsEnumTypeEditor>(active.PropertyDescriptor.GetEditor(typeof(UITypeEditor)));

                // Closing the module clears its list of connected dosimeters.
                radio.IsOpen = false;
                Assert.Empty(radio.ConnectedPDMs);
            });
        }

        [Fact]
        public void CountEventsGiveRatesAlertLevelsAndLogFiles()
        {
            WithRadio(radio =>
            {
                var devices = new PDMdevices();
                devices.ConnectSocket(radio.SocketManager);
                // Alert levels are computed for these devices. The first five scales get an
                // averaging window of 3, which also governs the hysteresis test below.
                AlertLevelManager.Initialize(devices);
                for (int i = 0; i < 5; i++) AlertLevelScale.Averaging[i] = 3;
                // the log folder appears only after the logger's first rounds, which keep their samples
                string later = Path.Combine(StandIn.Folder, "later");
                // Points into a folder that does not exist yet. It is created only after a
                // five-second pause, so the log file appears late while still holding the logger's
                // first rounds.
                CSVLogger.OutputPath = Path.Combine(later, "csv");
                Assert.True(StandIn.WaitFor(() => radio.ConnectedPDMs.Contains(20003)));
                var logger = new CSVLogger();
                radio.ConnectedPDMs.Find(20003).Logger = logger;

                // Waits until 20002 is listed and its counts have built up past 100 before
                // checking their ranges.
                Assert.True(StandIn.WaitFor(() => devices.Find(20002) != null && devices.Find(20002).Counts.Cr(1) > 100));
                PDMdevice dev = devices.Find(20002);
                Assert.Equal("Dosimeter 20002", dev.Name);
                Assert.InRange(dev.Counts.Cr(5), 2000, 3000);      // 25 µSv/h at 100 counts/s per µSv/h
                Assert.InRange(dev.Counts.Cr(1), 800, 1200);       // channel 1 counts 40 %
                Assert.InRange(dev.DoseRateConverter(), 3.3, 3.5); // log10 of the rate
                Assert.Equal(5, dev.AlertLevel);                   // log2(2500 * 2 / 100), reached at once

                // Once 20001 is marked away, it is removed from the device collection.
                File.WriteAllText(Away, "20001");
                Assert.True(StandIn.WaitFor(() => devices.Find(20001) == null));

                Thread.Sleep(5000);
                Directory.CreateDirectory(later);
                // The file must hold a header and at least two data lines, and the second data
                // line ends with the logging dosimeter's id.
                Assert.True(StandIn.WaitFor(() => File.Exists(logger.LogFilePath) && File.ReadAllLines(logger.LogFilePath).Length > 2));
                string[] lines = File.ReadAllLines(logger.LogFilePath);
                Assert.StartsWith("RSSI RM [];RSSI PDM [];Log Channel;Flags;Time Stamp;", lines[0]);
                Assert.EndsWith(";20003", lines[2]);
                // Detached before the link closes.
                radio.ConnectedPDMs.Find(20003).Logger = null;
            });
        }

        [Fact]
        public void DeviceListControlsShowTheLiveCounts()
        {
            var devices = new PDMdevices();
            // The name is the key under which the settings are stored. A new instance with the
            // same name reloads them below.
            var bars = new DevicesBarList { Name = "radioBars", Dock = DockStyle.Top, Height = 150 };
            var list = new DevicesListView { Dock = DockStyle.Top, LogStyle = PDMdevice.LogStyle.CountRate };
            var log = new DeviceLogTextBox { Dock = DockStyle.Fill, DeviceId = 20002 };
            var form = new Form { Size = new Size(900, 600) };
            form.Controls.AddRange(new Control[] { log, list, bars });
            form.Show();
            ChartWindow chart = null;
            WithRadio(radio =>
            {
                devices.ConnectSocket(radio.SocketManager);
                AlertLevelManager.Initialize(devices);
                bars.SetDevices(ref devices);
                list.ConnectDevices(devices);
                log.ConnectDevices(devices);
                chart = new ChartWindow(20002, devices) { Size = new Size(600, 400) };
                chart.Show();
                var counts = new CountsDebugging(20001, radio.SocketManager);
                counts.Show();

                // A level set made in its editor: bars up to level 3 green, 6 yellow, then red.
                Find<Button>(bars, b => b.Text == "&Create Level").PerformClick();
                Form editor = Application.OpenForms.Cast<Form>().Single(f => f.Text == "Alert Level Settings");
                var set = (DevicesBarList.AlertLevelSettings)Find<PropertyGrid>(editor).SelectedObject;
                set.Name = "Site";
                // Value 5 is above 3 and not above 6, so it falls in the second band and the bar
                // for 20002 turns yellow.
                set.StatusBarLevels.AddRange(new[] { new DevicesBarList.StatusBarLevel("low", 3, Color.Green), new DevicesBarList.StatusBarLevel("raised", 6, Color.Yellow), new DevicesBarList.StatusBarLevel("high", 10, Color.Red) });
                editor.Close();

                // Bars are named "pgbBar" plus the id, for example "pgbBar20002".
                Func<uint, SmoothProgressBar> bar = id => Find<SmoothProgressBar>(bars, b => b.Name == "pgbBar" + id);
                // Pump keeps the message loop running while it polls, because the controls update
                // on this thread.
                Assert.True(StandIn.Pump(() => new uint[] { 20001, 20002, 20003 }.All(id => bar(id) != null) && bar(20002).Value == 5));
                Assert.Equal(Color.Yellow, bar(20002).BarColor);

                ListView rows = Find<ListView>(list);
                Func<ListViewItem> row = () => rows.Items.Cast<ListViewItem>().SingleOrDefault(r => r.Text == "20002");
                Assert.True(StandIn.Pump(() => rows.Items.Count == 3 && row() != null && double.Parse(row().SubItems[4].Text) > 100));
                Assert.InRange(double.Parse(row().SubItems[4].Text), 800, 1200);   // Cr1 (Hz)
                uint clicked = 0, doubleClicked = 0;
                list.DeviceClick += (s, e) => clicked = e.Id;
                list.DeviceDoubleClick += (s, e) => doubleClicked = e.Id;
                Rectangle at = row().Bounds;
                // The point lies 5 pixels into the row at its vertical middle, so the click hits
                // the row of 20002.
                var mouse = new MouseEventArgs(MouseButtons.Left, 1, at.X + 5, at.Y + at.Height / 2, 0);
                Raise(rows, "OnMouseClick", mouse);
                Raise(rows, "OnMouseDoubleClick", mouse);
                Assert.Equal(20002u, clicked);
                Assert.Equal(20002u, doubleClicked);
                // Switching the log style rebuilds the columns, giving 13 in the counts style.
                list.LogStyle = PDMdevice.LogStyle.Counts;
                Assert.Equal(13, rows.Columns.Count);
                Assert.True(long.Parse(row().SubItems[3].Text) > 0);                 // C1 (n)

                Assert.True(StandIn.Pump(() => log.Lines.Length > 3));
                Assert.StartsWith("time (s)\tid\tHp(x) (µGy/s)", log.Lines[0]);
                Assert.Equal("20002", log.Lines[1].Split('\t')[1]);

                var image = new Bitmap(chart.ClientSize.Width, chart.ClientSize.Height);
                chart.Controls[0].DrawToBitmap(image, new Rectangle(Point.Empty, image.Size));
                Assert.Contains(Enumerable.Range(0, image.Width).Select(x => image.GetPixel(x, image.Height * 3 / 4)), c => c.B > 200 && c.R < 150);

                GridEX frames = Find<GridEX>(counts);
                Assert.True(StandIn.Pump(() => frames.RowCount > 1));
                Assert.InRange(((CountsInfo)frames.GetRow(1).DataRow).CalculatedRate, 80, 120);   // 1 µSv/h
                counts.Close();
                // Checked after counts.Close(), so the counts must keep rising when the closed
                // debugging window is gone.
                long before = devices.Find(20002).Counts.C(1);
                Assert.True(StandIn.Pump(() => devices.Find(20002).Counts.C(1) > before, 3000));       // the link outlives the closed grid

                bars.SaveSettings = true;
                // Only saved when SaveSettings is set. The reloaded list selects the saved set and
                // its three levels.
                bars.SaveComponentSettings();
                var again = new DevicesBarList { Name = "radioBars" };
                again.LoadComponentSettings();
                set = (DevicesBarList.AlertLevelSettings)Find<ComboBox>(again).SelectedItem;
                Assert.Equal("Site", set.Name);
                Assert.Equal(new[] { 3, 6, 10 }, again.StatusBarLevels.Select(l => l.Value));
                // a stored scale whose minimum lies above the default maximum loads as well
                var scale = new DevicesBarList { Name = "radioScale", SaveSettings = true, Max = 20, Min = 12 };
                scale.SaveComponentSettings();
                var scaled = new DevicesBarList { Name = "radioScale" };
                scaled.LoadComponentSettings();
                Assert.Equal(12, scaled.Min);
                // The socfrmq object is switched off, then the loop runs for 300 ms. The predicate
                // is always false, so Pump's result is ignored.
                devices.socfrmq.IsActive = false;
                StandIn.Pump(() => false, 300);
            });
            // Chart and form are disposed only after WithRadio has closed the link.
            chart.Dispose();
            form.Dispose();
        }

        [Fact]
        public void DebugControlsShowCountsAndAlarmSettings()
        {
            var grid = new DeviceLogGrid { Dock = DockStyle.Fill };
            var alarms = new DeviceAlarmView { Dock = DockStyle.Top };
            var form = new Form { Size = new Size(900, 600) };
            form.Controls.Add(grid);
            form.Controls.Add(alarms);
            form.Show();
            WithRadio(radio =>
            {
                Assert.True(StandIn.Pump(() => radio.ConnectedPDMs.Contains(20003)));
                DebugPDM pdm = radio.ConnectedPDMs.Find(20003);
                grid.PDM = pdm;
                var settings = new DeviceExternalFlash.AlarmSettings();
                // The alarm settings are read from the device's external flash before being bound
                // to the view.
                Assert.True(pdm.Socket.ReadExtFlash(settings));
                alarms.DataSource = settings;
                Assert.Equal("  TripDose limit 100.0    DoseRate limit 20.0  ", Find<Label>(alarms, l => l.Name == "nfoAudio").Text);
                Assert.Equal("  in interval 2.5 to 20.0  ", Find<Label>(alarms, l => l.Name == "nfoDoseRate").Text);

                GridEX rows = Find<GridEX>(grid);
                Assert.True(StandIn.Pump(() => rows.RowCount > 2));
                // The grid starts in the "Nano" layout. Setting the display unit to µSv switches
                // it to "Micro".
                Assert.Equal("Nano", rows.CurrentLayout.Key);
                grid.DisplayUnit = DeviceLogGridDisplayUnit.µSv;
                grid.DoseRate = DeviceLogGridDoseRate.UnpackedHp10;
                Assert.Equal("Micro", rows.CurrentLayout.Key);
                Assert.False(rows.RootTable.Columns["DeltaHp10Rate"].Visible);
                // Ctrl+A then Ctrl+C copies every row plus a header line, hence RowCount + 1
                // lines. The Hp10 column is located by its header text.
                Raise(rows, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.A));
                Raise(rows, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.C));
                string[] clip = Clipboard.GetText().TrimEnd('\r').Split('\r');
                Assert.Equal(rows.RowCount + 1, clip.Length);
                int hp10 = Array.IndexOf(clip[0].Split('\t'), "Hp10 Rate [µSv/h]");
                Assert.InRange(double.Parse(clip[1].Split('\t')[hp10]), 39, 41);            // 40 µSv/h
            });
            form.Dispose();
        }

        [Fact]
        public void AlertLevelsStepAfterTheAveragingWindowOutsideTheHysteresis()
        {
            // No socket is connected, so every count report comes from push below.
            var devices = new PDMdevices();
            AlertLevelManager.Initialize(devices);
            for (int i = 0; i < 5; i++) AlertLevelScale.Averaging[i] = 3;
            var dev = new PDMdevice(devices, PDMdevice.LOCALDEVICEID);
            devices.Add(dev);
            // Each report is pushed and the device's alert level is returned. NFO 0x10 sets bit 4,
            // which the last report leaves out.
            Func<int, byte, int> push = (rate, nfo) => { dev.PushCountsInfo(new CountsInfo { CalculatedRate = rate, NFO = nfo }); return dev.AlertLevel; };

            // With a window of 3, a rate of 150 keeps level 0 for two reports and steps to level 1
            // on the third.
            Assert.Equal(new[] { 0, 0, 1 }, new[] { 150, 150, 150 }.Select(r => push(r, 0x10)));          // level 1 after a full window above 100 + 15 %
            // Rates of 95 stay inside the band around 100 and keep level 1. The level drops only
            // on the second report of 80.
            Assert.Equal(new[] { 1, 1, 1, 1, 0 }, new[] { 95, 95, 95, 80, 80 }.Select(r => push(r, 0x10))); // down once below 100 - 15 %
            Assert.Equal(4, push(1000, 0x10));                                                            // two levels or more: at once
            Assert.Equal(0, push(1000, 0));                                                               // a report without bit 4 resets

            // A device listed before any socket is connected keeps its empty name.
            devices.Add(new PDMdevice(devices, 7));
            Assert.Equal("", devices.Find(7).Name);
        }
    }
}
