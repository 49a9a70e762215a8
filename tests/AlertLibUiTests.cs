/*
 * Each test builds a dialog or control on the dosimeter that StandIn.WithDosimeter hands over and
 * drives it as a user would: it finds controls by name or type, sets their values and clicks
 * buttons. It then pumps messages with StandIn.Pump until any background work has ended, and reads
 * the dosimeter back through commands and segments to check what was written. Dispose docks the
 * dosimeter again and clears the static PDMSettings.RememberPassword, which the password test
 * sets. The firmware loader tests run under WithDosimeterOnUi, so the loader's results arrive
 * through the message loop.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AlertLib;
using AlertLib.Commands;
using AlertLib.Ctrls;
using AlertLib.DeviceLoader;
using AlertLib.DeviceProtocol;
using AlertLib.PAL;
using AlertLib.RealPDM;
using AlertLib.Util;
using AlertLib.Util.Ctrls;
using Janus.Windows.EditControls;
using Janus.Windows.GridEX.EditControls;
using Janus.Windows.UI.Tab;
using VelroRia;
using VelroRia.Controls;
using Xunit;

namespace Tests
{
    /// <summary>
    /// AlertLib's dialogs and controls on the stand-in dosimeter: the settings dialog, the battery,
    /// wearer and panel controls, the port pickers and the firmware loader.
    /// </summary>
    public class AlertLibUiTests : IDisposable
    {
        /// <summary>
        /// The colour picked in the settings test. The saved PDMInfo must give back the same ARGB
        /// value.
        /// </summary>
        private static readonly Color Green = Color.FromArgb(117, 217, 164);

        public AlertLibUiTests()
        {
            StandIn.Init();
            StandIn.Plugged = true;
            StandIn.Docked = true;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            StandIn.Docked = true;
            // RememberPassword is static. Without this reset, once the password test checks the
            // remember box, every later dialog in the run would open unlocked.
            PDMSettings.RememberPassword = false;
        }

        /// <summary>Runs the job on the dosimeter with the message loop's synchronization context, so
        /// that worker results come back through the message loop, as in a program.</summary>
        private static void WithDosimeterOnUi(Action<RealPDM> job)
        {
            var old = SynchronizationContext.Current;
            // A WindowsFormsSynchronizationContext posts continuations to this thread's message
            // loop, which StandIn.Pump and Application.DoEvents process. The previous context is
            // restored in finally so that other tests keep theirs.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                StandIn.WithDosimeter(job);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(old);
            }
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Controls.Find searches all descendants by Name. Single throws unless exactly one
            // control has that name, so a renamed or duplicated control fails the test at once.
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static T Find<T>(Control parent) where T : Control
        {
            // Searches by type, depth-first. Direct children of type T come first, then each
            // child's subtree in order. A child with no match yields null, which FirstOrDefault
            // skips; the result is null when nothing matches.
            return parent.Controls.OfType<T>().Concat(parent.Controls.Cast<Control>().Select(Find<T>)).FirstOrDefault(c => c != null);
        }

        /// <summary>
        /// Opens the dialog as a program does: PDM set before it shows. A dosimeter no program has
        /// synchronized has no annual limit yet; DoseViewer's first synchronization writes it.
        /// </summary>
        private static PDMSettings Open(RealPDM pdm, Action<PDMSettings> setup = null)
        {
            PDMInfo info = pdm.Read<PDMInfo>();
            // info.Write stores the 50000 on the dosimeter before the dialog is created.
            if (float.IsNaN(info.AnnualAllowedDose))
            {
                info.AnnualAllowedDose = 50000;
                info.Write();
            }
            var dialog = new PDMSettings();
            // setup runs before PDM is assigned, so options such as UsePassword or DoseManagerMode
            // are already in place when the dialog takes the dosimeter.
            if (setup != null)
                setup(dialog);
            dialog.PDM = pdm;
            dialog.Show();
            // DoEvents lets the shown dialog handle its pending messages before the test reads its
            // controls.
            Application.DoEvents();
            return dialog;
        }

        /// <summary>Clicks a button of the dialog on its page, as the user does: the edited field is left first.</summary>
        private static void Click(Form dialog, string name)
        {
            // ValidateChildren runs validation for the field being edited, as leaving it would, so
            // its value is committed before the button acts.
            dialog.ValidateChildren();
            var button = Find<UIButton>(dialog, name);
            // Every TabPage between the button and the dialog is selected in its TabControl, so
            // the button is on the visible page when PerformClick runs.
            for (Control c = button.Parent; c != null; c = c.Parent)
                if (c is TabPage)
                    ((TabControl)c.Parent).SelectedTab = (TabPage)c;
            button.PerformClick();
        }

        /// <summary>Answers the next message box with Yes while its modal loop runs.</summary>
        private static void AnswerYes()
        {
            // A modal box runs its own message loop, so the click that opens it does not return
            // until the box closes. The timer is therefore started first and keeps ticking inside
            // that loop every 100 ms. Each tick looks among the open forms for one whose
            // AcceptButton answers Yes, and waits for the next tick if none is open yet.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Button yes = Application.OpenForms.Cast<Form>().Select(f => f.AcceptButton as Button).FirstOrDefault(b => b != null && b.DialogResult == DialogResult.Yes);
                if (yes == null) return;
                // The timer is disposed before the click, so it answers only one box.
                timer.Dispose();
                yes.PerformClick();
            };
            timer.Start();
        }

        // ------------------------------------------------------------ settings dialog

        [Fact]
        public void TheSettingsDialogShowsAndSavesTheDosimetersSettings()
        {
            StandIn.WithDosimeter(pdm =>
            {
                var user = pdm.Read<UserInfo>();
                user.FullName = "Before";
                user.Write();
                // Power is switched off first, so the dialog must show rbPowerOff and the later
                // choice of rbPowerOn is a real change on the dosimeter.
                new CradleConnection(pdm.Socket).PowerActivated = false;

                using (var dialog = Open(pdm))
                {
                    Assert.Equal("Before", Find<EditBox>(dialog, "txtFullName").Text);
                    Assert.True(Find<UIRadioButton>(dialog, "rbPowerOff").Checked);

                    Find<EditBox>(dialog, "txtFullName").Text = "Kari Nordmann";
                    // The short name holds 16 UTF-8 bytes: nine two-byte letters are cut to eight.
                    Find<EditBox>(dialog, "txtShortName").Text = "ØØØØØØØØØ";
                    Assert.Equal("ØØØØØØØØ", Find<EditBox>(dialog, "txtShortName").Text);
                    // Index 1 of each list gives PositionOnBody.Hand and Function.Nurse, as read
                    // back below.
                    Find<UIComboBox>(dialog, "cbPosition").SelectedIndex = 1;
                    Find<UIComboBox>(dialog, "cbFunction").SelectedIndex = 1;
                    Find<UIColorButton>(dialog, "uiColorButton").SelectedColor = Green;
                    Find<UIRadioButton>(dialog, "rbPowerOn").Checked = true;
                    Find<UIRadioButton>(dialog, "rbBsShow").Checked = true;
                    Click(dialog, "btnSave");
                    Assert.Equal(DialogResult.OK, dialog.DialogResult);
                }

                // The dosimeter is read again only after the dialog is disposed, so the values
                // checked come from flash, not from the dialog.
                user = pdm.Read<UserInfo>();
                Assert.Equal(new object[] { "Kari Nordmann", "ØØØØØØØØ", PositionOnBody.Hand, Function.Nurse }, new object[] { user.FullName, user.ShortName, user.Position, user.Function });
                var info = pdm.Read<PDMInfo>();
                // The third palette colour is stored as image 3, reserved code 13.
                Assert.Equal(new object[] { 3, (byte)13, Green.ToArgb(), DisplayFlags.Sievert, 11 }, new object[] { info.Image, info.ColorAReserved, info.ColorA.ToArgb(), info.DisplayFlags, info.Pattern });
                Assert.True(new CradleConnection(pdm.Socket).PowerActivated);
                // Saving also leaves both new CRC16 values in the version handlers, as in the
                // segment tests.
                Assert.Equal(new[] { user.CRC16, info.CRC16 }, new[] { pdm.VersionHandlers.UserInfoCRC, pdm.VersionHandlers.PDMInfoCRC });
            });
        }

        [Fact]
        public void TheSettingsDialogSynchronizesTimeAndResetsTripsAndDoseHistory()
        {
            StandIn.WithDosimeter(pdm =>
            {
                // The clock is set three hours behind, so the synchronization shows as a jump back
                // to the present.
                var clock = new CurrentDateTime(pdm.Socket);
                clock.SetCurrent(DateTime.UtcNow.AddHours(-3));
                // Sets up an hour log of 48 bytes with 12 bytes used, started two days ago, and
                // writes those 12 bytes as zeros. The dose history reset must erase them to 0xFF,
                // zero the pointer and move the start time to now.
                var headers = pdm.Read<LogHeaders>();
                LogHeader hour = headers.Headers[0];
                hour.LogType = LogType.Hp10DeltaHour;
                hour.StartAddress = 0x4000;
                hour.TotalSize = 48;
                hour.CurrentPointer = 12;
                hour.StartTime = DateTime.UtcNow.AddDays(-2);
                headers.Write();
                pdm.Socket.WriteExtFlash(0x4000, 12, 0, new byte[12]);
                // Trip counter 2's time is kept to show that resetting trip 1 leaves it alone.
                DateTime trip2 = pdm.Read<PDMInfo>().TripCounters[1].Time;

                using (var dialog = Open(pdm, d => d.DoseManagerMode = true))
                {
                    Click(dialog, "btnSynchronizeTime");
                    Assert.True(dialog.TimeSynchronized);
                    // The clock must now read within five seconds of the host's UTC time.
                    Assert.InRange((clock.GetCurrent().DateTime - DateTime.UtcNow).TotalSeconds, -5, 5);

                    Click(dialog, "btnResetTrip1");
                    Assert.True(dialog.TripReset);
                    var info = pdm.Read<PDMInfo>();
                    Assert.InRange((info.TripCounters[0].Time - DateTime.UtcNow).TotalSeconds, -5, 5);
                    Assert.Equal(trip2, info.TripCounters[1].Time);

                    // The history reset waits on a modal Yes answer, so AnswerYes must start its
                    // timer before the click that opens the box.
                    AnswerYes();
                    Click(dialog, "btnResetDoseHistory");
                    Assert.True(dialog.LogReset);
                    // Pumping until both buttons are enabled again waits for the reset to end
                    // before the dialog is disposed and the log is read back.
                    Assert.True(StandIn.Pump(() => Find<UIButton>(dialog, "btnResetDoseHistory").Enabled && Find<UIButton>(dialog, "btnSynchronizeTime").Enabled));
                }

                hour = pdm.Read<LogHeaders>().Headers[0];
                Assert.Equal(0, hour.CurrentPointer);
                Assert.InRange((hour.StartTime - DateTime.UtcNow).TotalSeconds, -5, 5);
                var data = new byte[12];
                pdm.Socket.ReadExtFlash(0x4000, 12, 0, data);
                // Erased flash reads as 0xFF.
                Assert.All(data, b => Assert.Equal(0xFF, b));
                // After the reset both trip counters start with the log.
                var after = pdm.Read<PDMInfo>();
                Assert.Equal(new[] { hour.StartTime, hour.StartTime }, after.TripCounters.Select(t => t.Time));
            });
        }

        [Fact]
        public void ALockedDialogOpensOnlyForTheRightPassword()
        {
            StandIn.WithDosimeter(pdm =>
            {
                // The dialog is given only the MD5 hash of "1234".
                Action<PDMSettings> locked = d => { d.UsePassword = true; d.Password = PasswordUtils.CalculateMD5("1234"); };
                using (var dialog = Open(pdm, locked))
                {
                    var tab = Find<UITab>(dialog, "uiTab");
                    var password = Find<EditBox>(dialog, "txtCurrentPassword");
                    // While the dialog is locked, the tab control holds only the locked page. The
                    // three settings pages appear once the password matches.
                    Assert.Equal(new[] { "uiTabPageLocked" }, tab.TabPages.Cast<TabPage>().Select(p => p.Name));
                    Assert.False(Find<UIButton>(dialog, "btnSave").Enabled);

                    password.Text = "12";
                    Assert.Equal("InvalidPassword", password.ImageKey);
                    // Pump returns false after 1000 ms, showing that the wrong password never
                    // enables saving.
                    Assert.False(StandIn.Pump(() => Find<UIButton>(dialog, "btnSave").Enabled, 1000));

                    // Remember is checked before the right password is typed, so the unlock also
                    // sets the static PDMSettings.RememberPassword that the next Open relies on.
                    Find<UICheckBox>(dialog, "cbRememberPassword").Checked = true;
                    password.Text = "1234";
                    Assert.Equal("CorrectPassword", password.ImageKey);
                    Assert.True(StandIn.Pump(() => Find<UIButton>(dialog, "btnSave").Enabled));
                    Assert.Equal(new[] { "uiTabPageUserInfo", "uiTabPageAppearance", "uiTabPageDosimeter" }, tab.TabPages.Cast<TabPage>().Select(p => p.Name));
                }
                // A remembered password, and a password that is the hash of no text, open at once.
                using (var dialog = Open(pdm, locked))
                    Assert.True(Find<UIButton>(dialog, "btnSave").Enabled);
                // Cleared before the third dialog, so that dialog opens only because its password
                // is the empty-text hash.
                PDMSettings.RememberPassword = false;
                using (var dialog = Open(pdm, d => { d.UsePassword = true; d.Password = PasswordUtils.CalculateMD5(""); }))
                    Assert.True(Find<UIButton>(dialog, "btnSave").Enabled);
            });
        }

        [Fact]
        public void TheSettingsDialogClosesWhenTheDosimeterDoesNotAnswer()
        {
            StandIn.WithDosimeter(pdm =>
            {
                // The short timeout makes the dialog's read fail quickly once the cradle is empty.
                pdm.Socket.ResponseTimeout = 200;
                StandIn.Docked = false;
                using (var dialog = new PDMSettings())
                {
                    // The dialog is never shown: assigning PDM alone makes it read the dosimeter,
                    // and the failure leaves DialogResult at Cancel.
                    dialog.PDM = pdm;
                    Assert.Equal(DialogResult.Cancel, dialog.DialogResult);
                }
            });
        }

        // ------------------------------------------------------------ controls

        [Fact]
        public void TheBatteryWearerAndPanelControlsShowTheirState()
        {
            StandIn.WithDosimeter(pdm =>
            {
                // The image of a BatteryStatus with no counters is kept as the empty battery for
                // comparison. Counters read from the dosimeter show a different image, and
                // LowBattWarning brings the empty one back.
                var battery = new BatteryStatus();
                Image empty = battery.Image;
                battery.EnergyCounters = new Energy(pdm.Socket).EnergyCounters;
                Assert.NotSame(empty, battery.Image);
                battery.LowBattWarning = true;
                Assert.Same(empty, battery.Image);
                battery.LowBattWarning = false;
                // 21600000 counts use one percent: 10 % left still shows the empty battery, 11 % not.
                battery.EnergyCounters = new EnergyCounters { CPU = 21600000u * 90 };
                Assert.Same(empty, battery.Image);
                battery.EnergyCounters = new EnergyCounters { CPU = 21600000u * 89 };
                Assert.NotSame(empty, battery.Image);
            });

            var picture = new PictureBox();
            var wearers = new WearerImageList();
            // Wearer index 99, beyond the list, still gives the picture box a 22 × 22 image, and
            // -1 is accepted too. The list holds 9 images.
            wearers.SetPictureBoxImage(picture, 99);
            Assert.Equal(new Size(22, 22), picture.Image.Size);
            wearers.SetPictureBoxImage(picture, -1);
            Assert.Equal(9, wearers.ImageList.Images.Count);

            var panel = new RoundedPanel { BackColor = Color.Red, Size = new Size(100, 60) };
            using (var bitmap = new Bitmap(100, 60))
            {
                panel.DrawToBitmap(bitmap, new Rectangle(0, 0, 100, 60));
                // Only the centre pixel must carry the BackColor; the corner pixel at (0, 0) must
                // not.
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 30).ToArgb());
                Assert.NotEqual(Color.Red.ToArgb(), bitmap.GetPixel(0, 0).ToArgb());
            }
        }

        [Fact]
        public void ThePortPickersListTheAdapterAndKeepTheirSettings()
        {
            using (var form = new Form())
            {
                // CustomName becomes part of the button caption, as "Disconnect cradle" below
                // shows.
                var selector = new PortSelector { CustomName = "cradle" };
                var strip = new PortManagerStrip();
                form.Controls.Add(selector);
                form.Controls.Add(strip);
                PortSelectorEventArgs selected = null, connect = null;
                selector.PortSelected += (s, e) => selected = e;
                selector.PortOpenClose += (s, e) => connect = e;
                // Showing the form makes the selector pick a port and raise PortSelected.
                form.Show();
                Assert.NotNull(selected);

                // Selecting by the adapter's serial number makes SelectedPort the adapter that
                // StandIn provides.
                selector.SelectedPortName = StandIn.AdapterSerial;
                Assert.Equal(StandIn.AdapterSerial, selector.SelectedPort.SerialNumber);
                // The first UIButton inside the selector raises PortOpenClose for the selected
                // port.
                Find<UIButton>(selector).PerformClick();
                Assert.Equal(StandIn.AdapterSerial, connect.FtdiPort.SerialNumber);
                // With IsOpen set, the caption changes to the disconnect text built from
                // CustomName.
                selector.IsOpen = true;
                Assert.Equal("Disconnect cradle", Find<UIButton>(selector).Text);

                // Values use the strip's names, such as "_9600_". A setting left out, like
                // databits, keeps "_8_".
                strip.ApplySettings(new Hashtable { { "baudrate", "_9600_" }, { "parity", "Even" }, { "newline", "LF" } });
                Hashtable settings = strip.GetSettings();
                Assert.Equal(new object[] { "_9600_", "Even", "LF", "_8_" }, new[] { settings["baudrate"], settings["parity"], settings["newline"], settings["databits"] });
                // A name that is no setting is refused before anything changes.
                Assert.Throws<ArgumentException>(() => strip.ApplySettings(new Hashtable { { "parity", "Odd" }, { "baudrate", "fast" } }));
                // Parity stays Even even though Odd came in the same refused table.
                Assert.Equal(PortSettings.Parity.Even, strip.Parity);
            }
        }

        // ------------------------------------------------------------ firmware loader

        private static readonly byte[] Firmware = Enumerable.Range(0, 48).Select(i => (byte)(i * 3)).ToArray();

        /// <summary>An Intel HEX file of Firmware at 0x1000 (info memory).</summary>
        private static string HexFile()
        {
            string path = Path.Combine(StandIn.Folder, "firmware.hex");
            // Firmware holds 48 bytes (0, 3, 6 up to 141), written as three data records of 16
            // bytes each.
            var lines = Enumerable.Range(0, 3).Select(r =>
            {
                // Each record starts with the byte count 16, then the address 0x1000 + r × 16 as
                // high byte 0x10 and low byte r × 16, then record type 0 for data, then its 16
                // data bytes.
                var record = new byte[] { 16, 0x10, (byte)(r * 16), 0 }.Concat(Firmware.Skip(r * 16).Take(16)).ToArray();
                // The Intel HEX checksum is the two's complement of the sum of the record's bytes,
                // cut to its low byte and written as two hex digits.
                return ":" + BitConverter.ToString(record).Replace("-", "") + ((byte)-record.Sum(b => b)).ToString("X2");
            });
            // ":00000001FF" is the Intel HEX end-of-file record.
            File.WriteAllLines(path, lines.Concat(new[] { ":00000001FF" }));
            return path;
        }

        /// <summary>Starts an operation; the view is busy until it ends.</summary>
        private static void Run(DeviceLoaderView view, Action operation)
        {
            // The operation only starts the loader's work, so the control must be disabled
            // straight afterwards.
            operation();
            Assert.False(Find<DeviceLoaderCtrl>(view).Enabled);
            // Pump waits up to 30 seconds for the loader to finish; then the control must be
            // enabled again.
            Assert.True(StandIn.Pump(() => !view.Loader.IsBusy, 30000));
            Assert.True(Find<DeviceLoaderCtrl>(view).Enabled);
        }

        [Fact]
        public void TheFirmwareLoaderProgramsReadsAndStartsTheDosimeter()
        {
            WithDosimeterOnUi(pdm =>
            {
                var loader = new DeviceLoader(pdm.Socket);
                var view = new DeviceLoaderView { Dock = DockStyle.Fill, Loader = loader };
                using (var form = new Form { Controls = { view } })
                {
                    form.Show();
                    // path0 names the hex file. Info on and Code off select info memory only, and
                    // the file's bytes at 0x1000 land in the source buffer.
                    view.ApplySettings(new Hashtable { { "path0", HexFile() }, { "Info", "True" }, { "Code", "False" } });
                    Assert.Equal(Firmware, loader.sourcebuffer.Read(0x1000, 48));

                    // FindTarget reads the device type and the dosimeter's serial, which becomes
                    // DeviceId.
                    Run(view, loader.FindTarget);
                    Assert.Equal(DeviceLoader.DeviceTypes.MSP430F22XX, loader.TargetDevice);
                    Assert.Equal(StandIn.PdmSerial, loader.DeviceId);

                    Find<CheckBox>(view, "cbxVerify").Checked = true;
                    // Programming with verify on leaves the dosimeter in its boot loader, where
                    // the later read and id change run.
                    Run(view, loader.ProgramTarget);
                    Assert.Equal(OperatingModeData.BootLoader, new OperatingMode(pdm.Socket).Mode);
                    Run(view, loader.ReadTarget);
                    // Programmed info memory reads back as the 48 firmware bytes followed by 208
                    // erased bytes, 256 in all.
                    Assert.Equal(Firmware.Concat(Enumerable.Repeat((byte)0xFF, 208)), loader.targetbuffer.Read(0x1000, 256));

                    Run(view, () => loader.SetTargetId(4242));
                    Assert.Equal(4242u, new SerialNumber(pdm.Socket).ID);
                    // The serial is restored so later tests find the usual StandIn.PdmSerial.
                    new SerialNumber(pdm.Socket).ID = StandIn.PdmSerial;
                    // Starting the application brings the dosimeter back to OnlineCradle.
                    Run(view, loader.RunTargetApplication);
                    Assert.Equal(OperatingModeData.OnlineCradle, new OperatingMode(pdm.Socket).Mode);

                    string log = Find<TextLogBox>(view).Text;
                    // The view's log must hold a line for each step. If the assertion fails, the
                    // log text is its message.
                    Assert.True(new[] { "Erased", "Written", "Verified", "id 4242", "Application started" }.All(log.Contains), log);
                }
            });
        }

        [Fact]
        public void TheFirmwareLoaderReportsWhatGoesWrong()
        {
            WithDosimeterOnUi(pdm =>
            {
                // Info memory only, as in the other loader test. There is no view here; progress
                // text is collected straight from ProgressInfo.
                var loader = new DeviceLoader(pdm.Socket) { ProgramInfoMemory = true };
                string log = "";
                loader.ProgressInfo += (s, e) => log += e.info;
                // run starts an operation and waits up to 30 seconds for the loader to finish,
                // with no view to check.
                Action<Action> run = operation => { operation(); Assert.True(StandIn.Pump(() => !loader.IsBusy, 30000)); };

                loader.LoadSource(HexFile());
                MemoryBuffer source = loader.sourcebuffer;
                // A missing file leaves the earlier source buffer in place and only logs a
                // failure.
                loader.LoadSource(Path.Combine(StandIn.Folder, "missing.hex"));
                Assert.Same(source, loader.sourcebuffer);
                Assert.Contains("Cannot load", log);

                // Info memory gets the firmware, then the byte at 0x1005 is zeroed. Firmware's
                // byte 5 is 15, so verification fails at that address.
                pdm.Socket.WriteIntFlash(0x1000, 48, 0, Firmware);
                pdm.Socket.WriteIntFlash(0x1005, 1, 0, new byte[1]);
                loader.ProgramVerify = true;
                run(loader.ProgramTarget);
                Assert.Contains("Failed: Verify failed at 0x1005", log);
                loader.ProgramVerify = false;
                // With verify off and blank check on, programming stops at 0x1000 because the
                // flash there already holds data.
                loader.ProgramBlankCheck = true;
                run(loader.ProgramTarget);
                Assert.Contains("Failed: Not blank at 0x1000", log);

                // Stop ends a long read between blocks and keeps the last target buffer.
                loader.ProgramCodeMemory = true;
                // The buffer from before the read is kept, to check that a stopped read does not
                // replace it.
                MemoryBuffer target = loader.targetbuffer;
                loader.ReadTarget();
                // CancelAsync right after ReadTarget must end the read within five seconds, even
                // though including code memory makes the read long.
                loader.CancelAsync();
                Assert.True(StandIn.Pump(() => !loader.IsBusy, 5000));
                Assert.Contains("Failed: Stopped", log);
                Assert.Same(target, loader.targetbuffer);
                new OperatingMode(pdm.Socket).RunMain();
            });
        }
    }
}
