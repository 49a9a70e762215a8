/*
 * Runs xunit tests over the VelroRia library: memory segments and Intel HEX buffers, ring and
 * producer-consumer buffers, struct marshalling, struct buffers loaded from layout files,
 * persistence of objects, settings and window placement, small utilities, and the WinForms
 * controls. The types at the top are inputs for these tests: a packed struct, a serializable
 * class, copy source and target classes, an enum with a description, and a class of static texts
 * looked up by tag. The control tests put controls on a shown form with Show, run the message loop
 * with Application.DoEvents so focus and timer events arrive, call protected handlers through
 * Invoke, and find child controls with Tree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Janus.Windows.Ribbon;
using Janus.Windows.UI.CommandBars;
using VelroRia;
using VelroRia.Controls;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Pack = 1 leaves no padding, so the struct takes 2 + 4 + 1 = 7 bytes; the byte counts and
    /// offsets asserted below depend on that.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Sample { public ushort Id; public int Value; public byte Flag; }

    /// <summary>
    /// Serializable is needed for the binary round trip in ObjectSerializerRoundTripsBinaryAndXml.
    /// </summary>
    [Serializable]
    public class Person { public string Name { get; set; } public int Age { get; set; } }

    /// <summary>
    /// B is marked not copyable, so ObjectCopy must leave the target's B alone.
    /// </summary>
    public class CopySource { public int A { get; set; } [Copyable(false)] public string B { get; set; } }
    public class CopyTarget { public int A { get; set; } public string B { get; set; } }

    /// <summary>
    /// Light has a description and Dark has none, so the list is expected to show the description
    /// for one and the plain name for the other.
    /// </summary>
    public enum Shade { [EnumListText.Description("Light grey")] Light, Dark }

    /// <summary>
    /// ResourceTagMapper looks texts up here by the tag a control carries; Title supplies both a
    /// text and a width.
    /// </summary>
    public class TagTexts
    {
        public static string Ok0Yes_Text { get { return "Fine"; } }
        public static string Title_Text { get { return "Heading"; } }
        public static int Title_Width { get { return 123; } }
    }

    public class MemoryTests
    {
        [Fact]
        public void SegmentReadsAndWritesBytesAndStructs()
        {
            var m = new MemorySegment(0x100, 16);
            // Writes the three bytes at offset 4 (address 0x104), so 0x105 and 0x106 hold 2 and 3.
            m.Write(4, 0, 3, new byte[] { 1, 2, 3 });
            Assert.Equal(new byte[] { 2, 3 }, m.Read(0x105, 2));
            // The segment ends before 0x110, and a read that runs past the end is expected to
            // return null rather than a short array.
            Assert.Null(m.Read(0x10F, 2));
            // The struct sits at offsets 8 to 14. A second write at offset 12 would need offsets
            // 12 to 18, past the 16-byte end, which is why the next write is expected to throw.
            m.WriteStruct(new Sample { Id = 7, Value = -2, Flag = 9 }, 8);
            var s = m.ReadStruct<Sample>(8);
            Assert.Equal(new object[] { (ushort)7, -2, (byte)9 }, new object[] { s.Id, s.Value, s.Flag });
            Assert.Throws<IndexOutOfRangeException>(() => m.WriteStruct(new Sample(), 12));
            // The expected CRC is the sum of every byte, kept to 16 bits: 1, 2, 3, then Id 7 as 07
            // 00, Value -2 as FE FF FF FF, and Flag 9.
            Assert.Equal((1 + 2 + 3 + 7 + 0xFE + 0xFF * 3 + 9) & 0xFFFF, m.CRC);
        }

        [Fact]
        public void BufferWritesIntelHexAndReadsItBack()
        {
            var buffer = new MemoryBuffer();
            // The 40 bytes run from 0x1FFF8 to 0x2001F, across the 0x20000 boundary, so the Intel
            // HEX text has to carry an upper address for the part past it.
            var m = buffer.NewSegment(0x1FFF8, 40);
            for (int i = 0; i < 40; i++) m[i] = (byte)(i * 7);
            string file = Path.GetTempFileName();
            File.WriteAllText(file, buffer.AsIntelHex);
            var copy = new MemoryBuffer();
            copy.ReadIntelHexFile(file);
            File.Delete(file);
            // The bytes must read back as one segment, not split at the boundary.
            Assert.Single(copy);
            Assert.True(copy.Equals(buffer, true));
            // Only 40 bytes exist, so a 41-byte read is expected to fail and return null.
            Assert.Null(copy.Read(0x1FFF8, 41));
        }

        [Fact]
        public void InfoHexTextSetsTheBytesItShows()
        {
            var m = new MemorySegment(0x10, 28);
            for (int i = 0; i < 28; i++) m[i] = (byte)(0x41 + i);
            var copy = new MemorySegment(0x10, 28);
            copy.AsInfoHex = m.AsInfoHex;
            Assert.True(copy.Equals(m, true));
            // A row with the wrong form must raise MemoryBufferParseException rather than be
            // ignored.
            Assert.Throws<MemoryBufferParseException>(() => copy.AsInfoHex = "0x000100   00 01");

            // A 20-byte segment leaves a final row shorter than the others, and it must still
            // round-trip.
            var shortRow = new MemorySegment(0x1000, 20);
            for (int i = 0; i < 20; i++) shortRow[i] = (byte)(0x61 + i);
            var shortCopy = new MemorySegment(0x1000, 20);
            shortCopy.AsInfoHex = shortRow.AsInfoHex;
            Assert.True(shortCopy.Equals(shortRow, true));

            // These start addresses are not multiples of eight, which checks rows that begin part
            // of the way along.
            foreach (int start in new[] { 0x14, 0x1C })
            {
                var unaligned = new MemorySegment(start, 20);
                for (int i = 0; i < 20; i++) unaligned[i] = (byte)(0x30 + i);
                var unalignedCopy = new MemorySegment(start, 20);
                unalignedCopy.AsInfoHex = unaligned.AsInfoHex;
                Assert.True(unalignedCopy.Equals(unaligned, true));
            }
        }

        [Fact]
        public void BufferForwardsSegmentRefreshes()
        {
            var buffer = new MemoryBuffer(0, 64);
            var m = buffer.NewSegment(0, 8);
            RefreshTargetEventArgs seen = null;
            buffer.RefreshTarget += (s, e) => seen = e;
            // The segment's refresh request must come out of the buffer's RefreshTarget event,
            // with the segment that raised it.
            m.RefreshTargetContent();
            Assert.Same(m, seen.Segment);
        }

        [Fact]
        public void Crc16IsTheCcittPolynomialFromAllOnes()
        {
            // Hashes the usual nine-digit check string. The expected bytes are 0x29B1, low byte
            // first.
            Assert.Equal(new byte[] { 0xB1, 0x29 }, new CRC16().ComputeHash(Encoding.ASCII.GetBytes("123456789")));
        }
    }

    public class BufferTests
    {
        [Fact]
        public void ArrayBufferWrapsAroundItsEnd()
        {
            var b = new ArrayBuffer<byte>(8);
            // Capacity 8: the six bytes fill slots 0 to 5.
            b.Push(new byte[] { 1, 2, 3, 4, 5, 6 }, 0, 6);
            Assert.Equal(1, b.Pop());
            var dst = new byte[8];
            // Removes 2, 3, 4 and 5, which leaves only 6 in the buffer.
            Assert.Equal(4, b.PopTo(ref dst, 0, 4));
            // Five more bytes bring the count to 6, and the writes wrap from slot 7 back to slot
            // 0.
            b.Push(new byte[] { 7, 8, 9, 10, 11 }, 0, 5);
            // Peak returns the oldest byte, 6, without removing it.
            Assert.Equal(6, b.Peak());
            // Asks for up to 8 bytes and gets the 6 that are there, read across the wrap in order.
            Assert.Equal(6, b.PopTo(ref dst, 0, 8));
            Assert.Equal(new byte[] { 6, 7, 8, 9, 10, 11 }, dst.Take(6));
            Assert.Throws<InvalidOperationException>(() => b.Pop());
            // Nine bytes can never fit in a buffer of eight, so Push throws rather than overwrite.
            Assert.Throws<InvalidOperationException>(() => b.Push(new byte[9], 0, 9));
        }

        [Fact]
        public void QueueHandsItemsToAWaitingConsumer()
        {
            var q = new ProducerConsumerQueue<string>(2);
            // Pop blocks with nothing queued until this thread pushes "a" about 50 ms later.
            new Thread(() => { Thread.Sleep(50); q.Push("a"); }).Start();
            Assert.Equal("a", q.Pop());
            // With room for two, pushing a third drops the oldest item, b, which is why c and d
            // come out next.
            q.Push("b"); q.Push("c"); q.Push("d");
            Assert.Equal("c", q.Pop(10));
            Assert.Equal("d", q.Pop(10));
            // The queue is now empty, so Pop with a 10 ms limit is expected to return null.
            Assert.Null(q.Pop(10));
            // Setting IsActive to false must release the Pop that is blocked below, and that Pop
            // returns null.
            new Thread(() => { Thread.Sleep(50); q.IsActive = false; }).Start();
            Assert.Null(q.Pop());
        }

        [Fact]
        public void BinConverterMarshalsStructsAndZeroTerminatedStrings()
        {
            var bytes = BinConverter.WriteStruct(new Sample { Id = 0x0102, Value = 5, Flag = 1 });
            // Fields are written little-endian with no padding: 0x0102 as 2, 1; 5 as 5, 0, 0, 0;
            // then the flag.
            Assert.Equal(new byte[] { 2, 1, 5, 0, 0, 0, 1 }, bytes);
            Assert.Equal(5, BinConverter.ReadStruct<Sample>(bytes).Value);
            byte[] text;
            BinConverter.WriteString("dose", out text);
            // Four characters plus the zero terminator.
            Assert.Equal(5, text.Length);
            // Reading stops at the terminator, so the extra "x" after it is not part of the
            // result.
            Assert.Equal("dose", BinConverter.ReadString(text.Concat(Encoding.ASCII.GetBytes("x")).ToArray()));
        }
    }

    public class StructBufferTests
    {
        [Fact]
        public void LayoutFileLoadsReadsTypedValuesAndWritesThemBack()
        {
            string file = Path.GetTempFileName();
            // Each line gives, separated by tabs, an address, a name, a value, a type, a size in
            // bytes and a trailing field. Lines with an empty address follow straight after the
            // item before them. The last line names a type that does not exist.
            File.WriteAllLines(file, new[] {
                "0x10\tcount\t0x0102\tuIntValue\t2\tcounter",
                "\tlevel\t-5\tIntValue\t1\t",
                "\tname\tAB\tTextString\t3\t",
                "\tbad\t1\tNoSuchType\t2\t" });
            var sb = new StructBuffer();
            sb.LoadSource(file);
            File.Delete(file);
            // Only the item with the unknown type is invalid.
            Assert.Equal(new[] { true, true, true, false }, sb.Items.Select(i => i.IsValid));
            // 0x10 plus 2 bytes gives 0x12, and plus 1 byte gives 0x13.
            Assert.Equal(new[] { 0x10, 0x12, 0x13 }, sb.Items.Take(3).Select(i => i.Address));
            // 2 + 1 + 3 bytes; the invalid item adds nothing.
            Assert.Equal(6, sb.Size);
            var mem = sb.MemmoryBuffer;
            // 0x0102 is stored as 2, 1; -5 as 0xFB; the two-character text fills the first two of
            // its three bytes and the third is 0.
            Assert.Equal(new byte[] { 2, 1, 0xFB, 0x41, 0x42, 0 }, mem.Read(0x10, 6));
            mem[0].Write(0, 0, 4, new byte[] { 4, 3, 0xFB, 0x43 });
            // Assigning the edited memory back makes every item read its value again from the new
            // bytes.
            sb.MemmoryBuffer = mem;
            // 0x0304 comes from bytes 4, 3. The text's first byte became 0x43 and its second is
            // still 0x42, which gives "CB".
            Assert.Equal(new[] { "0x0304", "-5", "CB" }, sb.Items.Take(3).Select(i => i.ValueString));

            // A date item keeps its seconds where local time is not UTC.
            string zone = Environment.GetEnvironmentVariable("TZ");
            // Clearing the cached data makes TimeZoneInfo read the TZ variable again, so local
            // time really changes for this test.
            Environment.SetEnvironmentVariable("TZ", "Europe/Berlin");
            TimeZoneInfo.ClearCachedData();
            try
            {
                foreach (string type in new[] { "DateTime2000", "DateTime1970" })
                {
                    var date = new StructItem("0x20\tstamp\t\t" + type + "\t4\t", 0);
                    // 86400 seconds is exactly one day after each type's epoch; the raw value must
                    // survive the conversion to a date and back.
                    date.Binary = BitConverter.GetBytes(86400u);
                    Assert.True(date.IsValid);
                    Assert.Equal(86400u, BitConverter.ToUInt32(date.Binary, 0));
                }
            }
            finally
            {
                // Restores the zone so later tests run in the zone the process started with.
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }
    }

    public class PersistenceTests
    {
        [Fact]
        public void ObjectSerializerRoundTripsBinaryAndXml()
        {
            string file = Path.GetTempFileName();
            foreach (var format in new[] { SerializedFormat.Document, SerializedFormat.Binary })
            {
                ObjectSerializer.Save(new Person { Name = "Ann", Age = 41 }, file, format);
                var p = (Person)ObjectSerializer.Load(typeof(Person), file, format);
                Assert.Equal("Ann/41", p.Name + "/" + p.Age);
            }
            // The file now holds a binary Person, so loading it as a string is expected to return
            // null, not throw.
            Assert.Null(ObjectSerializer.Load(typeof(string), file, SerializedFormat.Binary));
            File.Delete(file);
        }

        [Fact]
        public void SettingsWriterEditsTheApplicationConfigFile()
        {
            string config = Path.GetTempFileName();
            File.WriteAllText(config, "<configuration><applicationSettings><Tool.Properties.Settings>" +
                "<setting name=\"Unit\"><value>Sv</value></setting><setting name=\"Port\"><value /></setting>" +
                "</Tool.Properties.Settings></applicationSettings></configuration>");
            // The callback runs inside a domain whose configuration file is the temporary file, so
            // ApplicationSettingsWriter edits that file and not the test host's.
            var domain = AppDomain.CreateDomain("Tool", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            domain.DoCallBack(WriteSettings);
            AppDomain.Unload(domain);
            string text = File.ReadAllText(config);
            File.Delete(config);
            // Unit's existing value is replaced, and Port's empty value element gets filled in.
            Assert.Contains("<value>mSv</value>", text);
            Assert.Contains("<value>COM3</value>", text);
        }

        /// <summary>
        /// The callback is static, so the delegate has no target object that would have to cross
        /// into the other domain.
        /// </summary>
        private static void WriteSettings()
        {
            var writer = new ApplicationSettingsWriter();
            writer["Unit"] = "mSv";
            writer["Port"] = "COM3";
        }

        [Fact]
        public void WindowSettingsRestoreThePlacementSavedOnClose()
        {
            var id = Guid.NewGuid();
            var form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(40, 50), Size = new Size(300, 200) };
            // Both WindowSettings objects use the same Guid, so the placement saved when the first
            // form closes is what the second one restores.
            new WindowSettings(id).Window = form;
            form.Show();
            form.Close();
            var again = new Form();
            new WindowSettings(id) { Window = again };
            Assert.Equal(new Rectangle(40, 50, 300, 200), again.Bounds);
            // A position far off every screen is expected to be moved to the top-left corner of
            // the primary screen's working area.
            var lost = new WindowSettings.WindowState(new Point(-9000, -9000), new Size(100, 100), FormWindowState.Normal);
            lost.SetWindow(again);
            Assert.Equal(Screen.PrimaryScreen.WorkingArea.Location, again.Location);
        }
    }

    public class UtilityTests
    {
        [Fact]
        public void ObjectCopySkipsUncopyableAndNeedsEveryProperty()
        {
            var target = new CopyTarget { B = "kept" };
            ObjectCopy.Copy(target, new CopySource { A = 3, B = "new" });
            Assert.Equal("3 kept", target.A + " " + target.B);
            // The source type lacks the target's properties, which is expected to raise
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => ObjectCopy.Copy(new CopySource(), new Person()));
        }

        [Fact]
        public void EnumListTextUsesDescriptionsAndRejectsNonEnums()
        {
            var list = EnumListText.ToList(typeof(Shade)).Cast<KeyValuePair<Enum, string>>();
            Assert.Equal(new[] { "Light grey", "Dark" }, list.Select(p => p.Value));
            // A type that is not an enum is expected to raise ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => EnumListText.ToList(typeof(int)));
        }

        [Fact]
        public void HsvColorSpaceGivesRgb()
        {
            // Hue 0.5 is half a turn, at full saturation and value, which gives cyan.
            Assert.Equal(Color.FromArgb(0, 255, 255).ToArgb(), HSVColorSpace.GetColor(0.5, 1, 1).ToArgb());
            // Zero saturation gives grey; a value of 0.5 is expected as 127, not 128.
            Assert.Equal(Color.FromArgb(127, 127, 127).ToArgb(), HSVColorSpace.GetColor(0.3, 0, 0.5).ToArgb());
        }

        [Fact]
        public void LinkerTimestampIsTheBuildTime()
        {
            var asm = typeof(MemorySegment).Assembly;
            var built = AssemblyTools.LinkerTimestamp(asm);
            // The timestamp read from the assembly header must be within ten minutes of the file's
            // last write time.
            Assert.InRange((built - AssemblyTools.AssemblyLastWriteTime(asm)).TotalMinutes, -10, 10);
        }

        [Fact]
        public void ResourceTagMapperSetsTaggedControlsFromTheResourceClass()
        {
            var title = new Label { Tag = "Title" };
            var ok = new Button { Tag = "Yes, Other" };
            var panel = new Panel();
            panel.Controls.Add(title);
            var form = new Form();
            form.Controls.AddRange(new Control[] { panel, ok, new Label { Text = "untagged" } });
            var mapper = new ResourceTagMapper<TagTexts>();
            mapper.MapControlTree(form);
            // The label sits inside a panel, so this also checks that the whole tree is mapped and
            // not only the form's own children.
            Assert.Equal("Heading/123/Fine", title.Text + "/" + title.Width + "/" + ok.Text);
            // The text expected for a tag with no entry in TagTexts.
            Assert.Equal("[x]", mapper.GetTextForTag("Missing"));
        }

        [Fact]
        public void SerialPortsAreListedAndWatchedWithoutWmi()
        {
            var nullPort = new SerialPortDescriptor(0, "NULL", "");
            Assert.Contains(nullPort, new SerialPortEnumerator(nullPort));
            var finder = new SerialPortFinder(20);
            var done = new ManualResetEvent(false);
            RunWorkerCompletedEventArgs result = null;
            finder.RunWorkerCompleted += (s, e) => { result = e; done.Set(); };
            finder.RunWorkerAsync();
            Thread.Sleep(100);
            finder.CancelAsync();
            Assert.True(done.WaitOne(5000));
            Assert.Null(result.Error);
            Assert.Null(finder.Port);
        }
    }

    public class VelroRiaControlTests
    {
        /// <summary>
        /// Sets a fixed size, then shows the form and runs the message loop once, so the controls
        /// have handles and have been laid out before the test goes on.
        /// </summary>
        private static Form Show(params Control[] controls)
        {
            var form = new Form { Size = new Size(700, 400) };
            form.Controls.AddRange(controls);
            form.Show();
            Application.DoEvents();
            return form;
        }

        private static void Invoke(Control control, string method, EventArgs e)
        {
            // Finds the protected handler whose parameter type is exactly e's type, so a
            // MouseEventArgs picks the overload that takes MouseEventArgs.
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        private static IEnumerable<Control> Tree(Control root)
        {
            // Lists every descendant, each parent before its children, depth first.
            return root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Tree(c)));
        }

        [Fact]
        public void FileBoxKeepsRecentPathsInItsSettings()
        {
            var box = new FileBox();
            int changes = 0;
            box.PathChanged += (s, e) => changes++;
            foreach (var p in new[] { "/a", "/b" }) { box.Path = p; box.StorePath(); }
            box.SelectRecentPath(1);
            box.StorePath();
            // Each of the three steps is expected to raise PathChanged once.
            Assert.Equal(3, changes);
            var settings = box.GetSettings();
            Assert.Equal(new object[] { "/a", "/b" }, new[] { settings["path0"], settings["path1"] });
            var other = new FileBox();
            other.ApplySettings(settings);
            Assert.Equal("/a", other.Path);
            other.SelectRecentPath(1);
            Assert.Equal("/b", other.Path);
        }

        [Fact]
        public void RibbonGroupFormatsTheFocusedTextBox()
        {
            var group = new FormattedRibbonGroup();
            var box = new FormattedTextBox { Text = "Hello", Top = 120 };
            // CommonControls is static, so the test sets it back to null before it ends; otherwise
            // later tests would still see this group.
            FormattedTextBox.CommonControls = group;
            using (var form = Show(group, box))
            {
                box.Focus();
                Application.DoEvents();
                Assert.Same(box, group.CurrentTextBox);
                box.SelectAll();
                var bold = Tree(group).OfType<CheckBox>().First();
                // The first CheckBox in the group is expected to be its bold toggle; clicking it
                // must make the focused box's selection bold.
                Invoke(bold, "OnClick", EventArgs.Empty);
                Assert.True(box.SelectionFont.Bold);
                var cmdBold = ((ButtonGroup)((CommandBox)group.Commands[1]).Commands[0]).Commands[0] as ButtonCommand;
                // The matching ribbon command must show the same checked state.
                Assert.True(cmdBold.Checked);
                FormattedTextBox.CommonControls = null;
            }
        }

        [Fact]
        public void RichTextEditorToolbarStylesAndStamps()
        {
            var editor = new RichTextBoxExtended { Text = "abc", Top = 30 };
            var other = new TextBox();
            using (var form = Show(other, editor))
            {
                Assert.False(editor.ToolbarVisible);
                var rtb = Tree(editor).OfType<RichTextBox>().Single();
                rtb.Focus();
                Application.DoEvents();
                // The toolbar shows only while the inner RichTextBox has focus; moving focus to
                // the other TextBox hides it again.
                Assert.True(editor.ToolbarVisible);
                rtb.SelectAll();
                var toolbar = Tree(editor).OfType<UICommandBar>().Single();
                // The test expects the eighth item to make the selection bold and the last item to
                // stamp the text with "Edited by".
                toolbar.Items[7].PerformClick();
                Assert.True(rtb.SelectionFont.Bold);
                toolbar.Items[toolbar.Items.Count - 1].PerformClick();
                Assert.Contains("Edited by", editor.Text);
                other.Focus();
                Application.DoEvents();
                Assert.False(editor.ToolbarVisible);
            }
        }

        [Fact]
        public void FontSelectorSelectsInstalledFamilies()
        {
            var selector = new FontSelector();
            using (var form = Show(selector))
            {
                int changes = 0;
                selector.SelectedFontFamilyChanged += (s, e) => changes++;
                var family = FontFamily.Families[0];
                selector.SelectedFontFamily = family;
                Assert.Equal(family.Name, selector.Text);
                selector.SelectedFontFamily = null;
                Assert.Null(selector.SelectedFontFamily);
                // One change for the family and one for null.
                Assert.Equal(2, changes);
            }
        }

        [Fact]
        public void ColorPickerRebuildsTheColourFromHueSaturationLuminance()
        {
            using (var picker = new ColorPicker())
            {
                picker.SelectedColor = Color.FromArgb(255, 0, 0);
                Assert.Equal(Color.FromArgb(255, 0, 0), picker.SelectedColor);
                picker.SelectedColor = Color.FromArgb(30, 60, 90);
                // The colour is rebuilt from hue, saturation and luminance, which loses a little:
                // (30, 60, 90) comes back as (29, 59, 88). Pure red comes back exactly.
                Assert.Equal(Color.FromArgb(29, 59, 88), picker.SelectedColor);
                picker.CustomColors = new[] { Color.Red.ToArgb(), Color.Blue.ToArgb() };
                // Slots after the two colours given are expected to be white.
                Assert.Equal(new[] { Color.Red.ToArgb(), Color.Blue.ToArgb(), Color.White.ToArgb() }, picker.CustomColors.Take(3));
            }
        }

        [Fact]
        public void TimeSpanControlShowsAndReadsItsUnit()
        {
            var control = new TimeSpanControl { Value = TimeSpan.FromMinutes(90) };
            // The test expects minutes as the unit until TimeInterval is set.
            Assert.Equal("90", control.Text);
            control.TimeInterval = TimeInterval.Hours;
            control.Text = "-2";
            // The minus sign in the text is dropped: "-2" in hours reads as two hours, and the
            // text is rewritten as "2".
            Assert.Equal(TimeSpan.FromHours(2), control.Value);
            Assert.Equal("2", control.Text);
            Assert.Throws<ArgumentOutOfRangeException>(() => control.Value = TimeSpan.FromHours(-1));
        }

        [Fact]
        public void RepeatButtonClicksWhileHeld()
        {
            var button = new RepeatButton { Delay = 60, Interval = 20 };
            int clicks = 0;
            button.Click += (s, e) => clicks++;
            using (var form = Show(button))
            {
                Invoke(button, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
                // Holds the button for 200 ms while running the message loop, so the timer ticks
                // are handled. After the 60 ms delay, ticks every 20 ms give about seven clicks;
                // the 3 to 9 range leaves room for timer jitter.
                for (var until = DateTime.Now.AddMilliseconds(200); DateTime.Now < until; Thread.Sleep(5)) Application.DoEvents();
                Invoke(button, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
                int held = clicks;
                for (var until = DateTime.Now.AddMilliseconds(100); DateTime.Now < until; Thread.Sleep(5)) Application.DoEvents();
                Assert.InRange(held, 3, 9);
                // No click may arrive once the button is released.
                Assert.Equal(held, clicks);
            }
            Assert.Throws<ArgumentOutOfRangeException>(() => button.Delay = -1);
        }

        [Fact]
        public void ConsoleTextBoxShowsConsoleOutput()
        {
            var before = Console.Out;
            using (var box = new ConsoleTextBox())
            using (var form = Show(box))
            {
                Console.WriteLine("dose 5");
                Console.Write("end");
                // While the box exists, Console output goes into its text.
                Assert.Equal("dose 5" + Environment.NewLine + "end", box.Text);
            }
            // Disposing the box must restore the Console writer that was set before.
            Assert.Same(before, Console.Out);
        }
    }
}
