using System;
using System.Drawing;
using System.Windows.Forms;
using VelroRia.Controls;

namespace VelroRiaExample
{
    /// <summary>
    /// Shows the VelroRia controls that the dosimeter program itself does not use: the rich-text
    /// editor, the formatting ribbon group with its font and colour pickers over a formatted text
    /// box, the time span box, the repeat button and the console box.
    /// </summary>
    public class ExampleForm : Form
    {
        private readonly TimeSpanControl interval = new TimeSpanControl { TimeInterval = TimeInterval.Minutes, Value = TimeSpan.FromMinutes(5), Location = new Point(10, 445) };

        public ExampleForm()
        {
            Text = "VelroRia controls";
            ClientSize = new Size(760, 600);
            var ribbon = new FormattedRibbonGroup { Location = new Point(10, 10) };
            var formatted = new FormattedTextBox { Location = new Point(10, 100), Size = new Size(740, 80), Text = "Select text here and format it with the group above." };
            FormattedTextBox.CommonControls = ribbon;
            var editor = new RichTextBoxExtended { Location = new Point(10, 190), Size = new Size(740, 240), Text = "Rich text editor: its toolbar shows while it has focus.", AutoHideToolbar = false, ToolbarVisible = true };
            var more = new RepeatButton { Text = "+1 min (hold)", Location = new Point(80, 443), Size = new Size(120, 24), Delay = 400, Interval = 100 };
            more.Click += (s, e) => { interval.Value += TimeSpan.FromMinutes(1); Console.WriteLine("Interval: {0}", interval.Value); };
            var console = new ConsoleTextBox { Location = new Point(10, 475), Size = new Size(740, 115), Multiline = true };
            Controls.AddRange(new Control[] { ribbon, formatted, editor, interval, more, console });
            Console.WriteLine("Console output appears here; hold the button to repeat.");
        }

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new ExampleForm());
        }
    }
}
