/*
 * Builds a tabbed window that follows a dosimeter being docked in or taken out of the cradle. It
 * enables the settings dialog and hands the dosimeter's socket to the firmware loader view.
 * CradleManager's connect and disconnect events are passed onto the form's thread through
 * BeginInvoke into Docked, which sets the pdm field that ShowSettings reads. Cradle polling is
 * turned off while the settings dialog is open or the loader is busy, and back on afterwards. The
 * manager starts when the form loads and is cleaned up after Application.Run returns.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using AlertLib;
using AlertLib.Ctrls;
using AlertLib.DeviceLoader;
using AlertLib.PAL;
using AlertLib.RealPDM;
using AlertLib.Util;
using AlertLib.Util.Ctrls;

namespace AlertLibExample
{
    /// <summary>
    /// Shows AlertLib's dialogs and controls on the dosimeter docked in an FTDI cradle: the
    /// settings dialog, the port pickers and the firmware loader. Each page is one tab; a page
    /// from another file joins through AddPages.
    /// </summary>
    public partial class ExampleForm : Form
    {
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly Label status = new Label { Dock = DockStyle.Bottom, Height = 20, Text = "No dosimeter in the cradle" };
        private readonly Button settings = new Button { Text = "Settings...", Location = new Point(10, 40), Size = new Size(120, 26), Enabled = false };
        private readonly CheckBox locked = new CheckBox { Text = "Password lock (password: 1234)", Location = new Point(140, 44), AutoSize = true };
        private readonly DeviceLoaderView loaderView = new DeviceLoaderView { Dock = DockStyle.Fill };
        private readonly TextBox log = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
        /// <summary>
        /// The docked dosimeter, or null when the cradle is empty; ShowSettings can only run while
        /// this is set, because Docked enables the Settings button just then.
        /// </summary>
        private RealPDM pdm;

        public ExampleForm()
        {
            Text = "AlertLib example";
            ClientSize = new Size(820, 560);
            settings.Click += (s, e) => ShowSettings();
            AddPage("Dosimeter", new Label { Text = "The settings dialog edits the docked dosimeter.", Location = new Point(10, 10), AutoSize = true }, settings, locked);
            AddPage("Ports", log, PortPickers());
            AddPage("Firmware loader", loaderView);
            AddPages();
            Controls.Add(tabs);
            Controls.Add(status);
            // BeginInvoke runs Docked on the form's thread, so it may touch controls; it needs the
            // form's window handle, which exists by the time Load calls Initialize.
            CradleManager.Instance.PDMConnected += (s, e) => BeginInvoke(new Action(() => Docked(e.PDM)));
            CradleManager.Instance.PDMDisconnected += (s, e) => BeginInvoke(new Action(() => Docked(null)));
            Load += (s, e) => CradleManager.Instance.Initialize();
        }

        /// <summary>Another file adds its pages here.</summary>
        partial void AddPages();

        private void AddPage(string title, params Control[] controls)
        {
            TabPage page = new TabPage(title);
            page.Controls.AddRange(controls);
            tabs.TabPages.Add(page);
        }

        /// <summary>
        /// A null argument clears the dosimeter, disables Settings, resets the status text and
        /// gives the loader view no loader.
        /// </summary>
        private void Docked(RealPDM docked)
        {
            pdm = docked;
            settings.Enabled = pdm != null;
            status.Text = pdm != null ? "Dosimeter " + pdm.ID + " in the cradle" : "No dosimeter in the cradle";
            // Each docking gets a fresh DeviceLoader on that dosimeter's socket, and its
            // BusyChanged handler sets polling to the opposite of IsBusy.
            DeviceLoader loader = pdm != null ? new DeviceLoader(pdm.Socket) : null;
            // The cradle's presence poll shares the dosimeter's link, so it pauses while the loader works.
            if (loader != null)
                loader.BusyChanged += (s, e) => CradleManager.Instance.PollConnection = !loader.IsBusy;
            loaderView.Loader = loader;
        }

        private void ShowSettings()
        {
            // Polling stays off from here until the dialog closes and is turned back on at the end
            // of this method.
            CradleManager.Instance.PollConnection = false;
            // A dosimeter no program has synchronized yet has no annual limit; DoseViewer's first
            // synchronization writes the default (RealPDM.UpdateAnnualDose), and so does this example.
            PDMInfo info = ((Info)pdm.Info).Dosimeter;
            // Write stores the default on the dosimeter itself, so the value is there before the
            // dialog is given the dosimeter.
            if (float.IsNaN(info.AnnualAllowedDose))
            {
                info.AnnualAllowedDose = 50000;
                info.Write();
            }
            // The stored password is the MD5 of "1234", the one the checkbox names; UsePassword
            // takes the checkbox state at the moment the dialog opens.
            using (PDMSettings dialog = new PDMSettings { UsePassword = locked.Checked, Password = PasswordUtils.CalculateMD5("1234"),
                NoColorText = "No colour", OtherColorText = "Other colour", GrayColorText = "Gray", RedColorText = "Red", GreenColorText = "Green",
                BlueColorText = "Blue", OrangeColorText = "Orange", PurpleColorText = "Purple", PinkColorText = "Pink", BrownColorText = "Brown",
                ResetConfirmationTitle = "Reset", ResetConfirmationText = "Reset the dose history?" })
            {
                dialog.PDM = pdm;
                DialogResult result = dialog.ShowDialog(this);
                // Shows the dialog's result and which of its actions ran: dose history reset, trip
                // reset, time synchronisation.
                status.Text = string.Format("Settings: {0}, dose history reset {1}, trip reset {2}, time synchronized {3}", result, dialog.LogReset, dialog.TripReset, dialog.TimeSynchronized);
            }
            CradleManager.Instance.PollConnection = true;
        }

        /// <summary>A port selector (serial ports and FTDI adapters) and a serial-port strip, each logging its events.</summary>
        private Control PortPickers()
        {
            Panel panel = new Panel { Dock = DockStyle.Top, Height = 70 };
            PortSelector selector = new PortSelector { CustomName = "cradle", Location = new Point(5, 35), Width = 300 };
            selector.PortOpenClose += (s, e) =>
            {
                // The handler only flips IsOpen and logs the choice: the FTDI serial number, else
                // the serial port name, else "nothing". No port is opened here.
                selector.IsOpen = !selector.IsOpen;
                Log("{0} {1}", selector.IsOpen ? "Connect" : "Disconnect", e.FtdiPort != null ? e.FtdiPort.SerialNumber : e.SerialPort != null ? e.SerialPort.PortName : "nothing");
            };
            selector.PortSelected += (s, e) => Log("Selected {0}", selector.SelectedPortName);
            PortManagerStrip strip = new PortManagerStrip { Text = " port" };
            strip.PortOpenClose += (s, e) =>
            {
                // Each open or close on the strip logs every key and value of its current
                // settings.
                foreach (DictionaryEntry setting in strip.GetSettings())
                    Log("{0} = {1}", setting.Key, setting.Value);
            };
            panel.Controls.Add(selector);
            panel.Controls.Add(strip);
            return panel;
        }

        private void Log(string format, params object[] args)
        {
            log.AppendText(string.Format(format, args) + Environment.NewLine);
        }

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new ExampleForm());
            // Runs once the main window has closed and Run has returned.
            CradleManager.Instance.CleanUp();
        }
    }
}
