/*
 * Builds the Radio page of ExampleForm and drives a RadioModule from it. Choosing an adapter in
 * the port selector opens the base station: this creates a PDMdevices set and connects the bar
 * list, device list and count log to it. Choosing again, or closing the form, closes it. The
 * selected field holds the id of the dosimeter clicked last, and is zero until a click; the chart,
 * frame, configuration and debug buttons act on it. The connect and disconnect callbacks queue a
 * refresh of the status line onto the form's thread.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using AlertLib;
using AlertLib.Ctrls;
using AlertLib.dbg;
using AlertLib.DebugPDM;
using AlertLib.DeviceProtocol;
using AlertLib.DeviceViews;

namespace AlertLibExample
{
    /// <summary>
    /// The radio page: RadioModule on a radio base station chosen by its FTDI serial number, and the
    /// live-count controls fed by it. A click on a dosimeter in the list shows its count log and its
    /// alarm settings; the buttons open its live chart (also on a double click), its count frames or
    /// its configuration pages, or show its debug counts (dosimeters whose firmware reports them) in
    /// the grid below.
    /// </summary>
    public partial class ExampleForm
    {
        private readonly PortSelector baseStation = new PortSelector { CustomName = "base station", Dock = DockStyle.Left };
        private readonly Label radioStatus = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, Text = "Pick the base station's adapter and connect" };
        private readonly DevicesBarList bars = new DevicesBarList { Name = "radioBars", Dock = DockStyle.Top, SaveSettings = true };
        private readonly DevicesListView deviceList = new DevicesListView { Dock = DockStyle.Fill, LogStyle = PDMdevice.LogStyle.CountRate };
        private readonly DeviceLogTextBox countLog = new DeviceLogTextBox { Dock = DockStyle.Fill, WordWrap = false };
        private readonly DeviceAlarmView alarms = new DeviceAlarmView { Dock = DockStyle.Top, Height = 125 };
        private readonly DeviceLogGrid debugGrid = new DeviceLogGrid { Dock = DockStyle.Fill, DisplayUnit = DeviceLogGridDisplayUnit.nSv };
        private RadioModule radio;
        private PDMdevices devices;
        private uint selected;

        partial void AddPages()
        {
            ClientSize = new Size(1100, 760);
            // Sets an averaging of 3 for every alert level before any base station is opened.
            for (int level = 0; level < AlertLevelScale.Averaging.Length; level++)
                AlertLevelScale.Averaging[level] = 3;
            // The bars keep their level sets, sizes and scale in the user's settings from the last run.
            if (bars.Settings.LevelSettings != null)
                bars.LoadComponentSettings();
            // One event both opens and closes. With a radio open it closes; otherwise it opens
            // only when the event carries a port.
            baseStation.PortOpenClose += (s, e) => { if (radio != null) CloseBaseStation(); else if (e.FtdiPort != null) OpenBaseStation(e.FtdiPort.SerialNumber); };
            deviceList.DeviceClick += (s, e) => SelectDevice(e.Id);
            deviceList.DeviceDoubleClick += (s, e) => ShowChart();
            CheckBox micro = new CheckBox { Text = "µSv", AutoSize = true };
            micro.CheckedChanged += (s, e) => debugGrid.DisplayUnit = micro.Checked ? DeviceLogGridDisplayUnit.µSv : DeviceLogGridDisplayUnit.nSv;
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            buttons.Controls.AddRange(new Control[] { Button("Live chart", ShowChart), Button("Count frames", ShowCountFrames), Button("Debug counts", ShowDebugCounts), Button("Configuration", ShowConfiguration), micro });
            Panel top = new Panel { Dock = DockStyle.Top, Height = 30 };
            // Docked controls added later are laid out first, so baseStation takes the left edge
            // and radioStatus fills the rest.
            top.Controls.AddRange(new Control[] { radioStatus, baseStation });
            Panel left = new Panel { Dock = DockStyle.Left, Width = 530 };
            // bars docks to the top and deviceList fills what remains below it.
            left.Controls.AddRange(new Control[] { deviceList, bars });
            Panel right = new Panel { Dock = DockStyle.Fill };
            // Laid out from last to first: alarms takes the very top, buttons goes under it, and
            // countLog fills the rest.
            right.Controls.AddRange(new Control[] { countLog, buttons, alarms });
            Panel upper = new Panel { Dock = DockStyle.Fill };
            // left takes its 530 pixels first, and right fills the remaining width.
            upper.Controls.AddRange(new Control[] { right, left });
            Panel lower = new Panel { Dock = DockStyle.Bottom, Height = 230 };
            lower.Controls.Add(debugGrid);
            AddPage("Radio", upper, lower, top);
            // CloseBaseStation returns at once when no base station is open, so closing the form
            // is harmless then.
            FormClosed += (s, e) => CloseBaseStation();
        }

        private static Button Button(string text, Action click)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) => click();
            return button;
        }

        private void OpenBaseStation(string serialNumber)
        {
            // The FTDI data link is addressed by the adapter's serial number, passed as the port
            // name.
            radio = new RadioModule { SocketManager = new DeviceSocketManager(new FtdiRadioDataLink { PortName = serialNumber }) };
            devices = new PDMdevices();
            devices.ConnectSocket(radio.SocketManager);
            AlertLevelManager.Initialize(devices);
            bars.SetDevices(ref devices);
            deviceList.ConnectDevices(devices);
            countLog.ConnectDevices(devices);
            // BeginInvoke runs ShowRadioStatus on the form's thread, because it writes to
            // radioStatus.
            radio.SetPdmConnectedCallBack(pdm => BeginInvoke(new Action(ShowRadioStatus)));
            radio.SetPdmDisConnectedCallBack(id => BeginInvoke(new Action(ShowRadioStatus)));
            baseStation.IsOpen = true;
            ShowRadioStatus();
        }

        private void CloseBaseStation()
        {
            if (radio == null)
                return;
            devices.socfrmq.IsActive = false;
            radio.IsOpen = false;
            // Only radio is cleared; devices keeps its last set. The button handlers test radio to
            // see whether a base station is open.
            radio = null;
            baseStation.IsOpen = false;
            radioStatus.Text = "Base station closed";
        }

        private void ShowRadioStatus()
        {
            if (radio != null)
                radioStatus.Text = string.Format("Base station {0}, firmware {1}, {2}: {3} dosimeters", radio.SerialNumber.ID,
                    radio.FirmwareVersion.Main, radio.RadioParameters.FrequencyChannel, radio.ConnectedPDMs.Count);
        }

        /// <summary>The count log and the alarm settings follow the dosimeter clicked in the list.</summary>
        private void SelectDevice(uint id)
        {
            // The count log is cleared and retargeted even when the id is not among the connected
            // dosimeters. In that case the alarm view keeps what it showed before.
            DebugPDM pdm = radio.ConnectedPDMs.Find(id);
            selected = id;
            countLog.Clear();
            countLog.DeviceId = id;
            if (pdm == null)
                return;
            DeviceExternalFlash.AlarmSettings settings = new DeviceExternalFlash.AlarmSettings();
            // If the flash read fails, alarms keeps its previous data, but the title below still
            // names this dosimeter.
            if (pdm.Socket.ReadExtFlash(settings))
                alarms.DataSource = settings;
            // The name part is left blank when DeviceNames has no entry for the id.
            alarms.Title = string.Format("Alarms of dosimeter {0} ({1}, firmware {2})", id, devices.DeviceNames.ContainsKey(id) ? devices.DeviceNames[id] : "", pdm.FirmwareVersion.Main);
        }

        private void ShowChart()
        {
            // Zero means no dosimeter has been clicked yet.
            if (selected != 0)
                new ChartWindow(selected, devices) { Size = new Size(700, 450) }.Show(this);
        }

        private void ShowCountFrames()
        {
            if (selected != 0)
                new CountsDebugging(selected, radio.SocketManager).Show(this);
        }

        /// <summary>A configuration page of the dosimeter, read when it is picked.</summary>
        private void ShowConfiguration()
        {
            DebugPDM pdm = radio != null ? radio.ConnectedPDMs.Find(selected) : null;
            if (pdm == null)
                return;
            PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill };
            ComboBox pages = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
            // One combo entry per public property of ConfigurationData. The grid starts empty,
            // because nothing is selected until the user picks a page.
            foreach (PropertyInfo page in typeof(ConfigurationData).GetProperties())
                pages.Items.Add(page.Name);
            // The page is read from the dosimeter's ConfigurationData each time an entry is
            // picked, not when the form opens.
            pages.SelectedIndexChanged += (s, e) => grid.SelectedObject = typeof(ConfigurationData).GetProperty((string)pages.SelectedItem).GetValue(pdm.ConfigurationData, null);
            Form form = new Form { Text = "Configuration of dosimeter " + selected, Size = new Size(420, 560) };
            // pages is docked first at the top and grid fills the rest.
            form.Controls.AddRange(new Control[] { grid, pages });
            form.Show(this);
        }

        private void ShowDebugCounts()
        {
            DebugPDM pdm = radio != null ? radio.ConnectedPDMs.Find(selected) : null;
            // Nothing happens when no base station is open or the selected dosimeter is not
            // connected.
            if (pdm != null)
                debugGrid.PDM = pdm;
        }
    }
}
