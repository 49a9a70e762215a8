/*
 * Builds a modal dialog that stands in for MessageBox.Show, with button captions taken from the
 * static strings below. A two-column table holds the system icon and the wrapped text on its first
 * row, and a right-to-left row of buttons spanning both columns below them. The two Show overloads
 * take the same arguments in a different order. The form is disposed after ShowDialog returns the
 * clicked button's DialogResult.
 */
using System.Drawing;
using System.Windows.Forms;

namespace VelroRia.Controls
{
    /// <summary>
    /// A message box whose button captions can be localized.
    /// </summary>
    public static class InfoDialog
    {
        /// <summary>
        /// Captions are read each time a button is built, so changing them affects only dialogs
        /// opened afterwards. Abort and Ignore have no caption field and show the enum name.
        /// </summary>
        public static string OkButton = "OK";
        public static string RetryButton = "Retry";
        public static string CancelBtn = "Cancel";
        public static string YesButton = "Yes";
        public static string NoButton = "No";

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(text, caption, icon, buttons);
        }

        public static DialogResult Show(string text, string caption, MessageBoxIcon icon, MessageBoxButtons buttons)
        {
            using (Form form = new Form { Text = caption, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, StartPosition = FormStartPosition.CenterParent, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, ShowInTaskbar = false })
            {
                TableLayoutPanel panel = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Padding = new Padding(10) };
                Icon image = IconOf(icon);
                // An unmapped icon such as MessageBoxIcon.None leaves an empty 32x32 picture box,
                // so the text stays in the second column.
                panel.Controls.Add(new PictureBox { Image = image == null ? null : image.ToBitmap(), Size = new Size(32, 32) }, 0, 0);
                // A maximum width of 400 with height 0 makes the label wrap at 400 pixels and grow
                // only downward.
                panel.Controls.Add(new Label { Text = text, AutoSize = true, MaximumSize = new Size(400, 0), Margin = new Padding(10) }, 1, 0);
                // The right-to-left flow puts the first added button at the right edge.
                FlowLayoutPanel row = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
                panel.Controls.Add(row, 0, 1);
                panel.SetColumnSpan(row, 2);
                switch (buttons)
                {
                    case MessageBoxButtons.OKCancel: AddButtons(form, row, DialogResult.OK, DialogResult.Cancel); break;
                    case MessageBoxButtons.AbortRetryIgnore: AddButtons(form, row, DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore); break;
                    case MessageBoxButtons.YesNoCancel: AddButtons(form, row, DialogResult.Yes, DialogResult.No, DialogResult.Cancel); break;
                    case MessageBoxButtons.YesNo: AddButtons(form, row, DialogResult.Yes, DialogResult.No); break;
                    case MessageBoxButtons.RetryCancel: AddButtons(form, row, DialogResult.Retry, DialogResult.Cancel); break;
                    // OK and any other value get a single OK button.
                    default: AddButtons(form, row, DialogResult.OK); break;
                }
                form.Controls.Add(panel);
                return form.ShowDialog();
            }
        }

        private static Icon IconOf(MessageBoxIcon icon)
        {
            switch (icon)
            {
                // Error and Stop share Hand's value, Warning shares Exclamation's, and Information
                // shares Asterisk's, so these four cases cover all seven names.
                case MessageBoxIcon.Hand: return SystemIcons.Error;
                case MessageBoxIcon.Question: return SystemIcons.Question;
                case MessageBoxIcon.Exclamation: return SystemIcons.Warning;
                case MessageBoxIcon.Asterisk: return SystemIcons.Information;
                default: return null;
            }
        }

        private static void AddButtons(Form form, FlowLayoutPanel row, params DialogResult[] results)
        {
            // The buttons are added from last to first, so in the right-to-left row they read left
            // to right in the listed order. For YesNoCancel, Cancel is added first and ends at the
            // right.
            for (int i = results.Length - 1; i >= 0; i--)
            {
                DialogResult result = results[i];
                Button button = new Button { DialogResult = result, Text = CaptionOf(result) };
                row.Controls.Add(button);
                // Index 0 is the first listed result, for example Yes in YesNoCancel, so Enter
                // chooses it.
                if (i == 0) form.AcceptButton = button;
                // Later assignments win and the loop runs backward, so for YesNoCancel the cancel
                // button ends up as No. AbortRetryIgnore sets none, and a lone OK button is both
                // accept and cancel button.
                if (result == DialogResult.Cancel || result == DialogResult.No || results.Length == 1) form.CancelButton = button;
            }
        }

        private static string CaptionOf(DialogResult result)
        {
            switch (result)
            {
                case DialogResult.Retry: return RetryButton;
                case DialogResult.Cancel: return CancelBtn;
                case DialogResult.Yes: return YesButton;
                case DialogResult.No: return NoButton;
                case DialogResult.OK: return OkButton;
                default: return result.ToString();
            }
        }
    }
}
