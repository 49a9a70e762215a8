using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlertLib.Util;
using DoseViewer.Localization;
using DoseViewer.Properties;
using VelroRia;
using VelroRia.Controls;

namespace DoseViewer
{
    /// <summary>
    /// The program options: the program language, chosen among the languages the program has texts
    /// for and stored as the user's culture (it takes effect at the next start), the password that
    /// locks the dosimeter settings, and the program version.
    /// </summary>
    public class ProgramOptions : Form
    {
        private readonly ComboBox cbLanguage = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200, DisplayMember = "Value", ValueMember = "Key" };
        private readonly Label lblPassword = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
        private readonly TextBox txtCurrentPassword = new TextBox { UseSystemPasswordChar = true, Width = 200 };
        private readonly TextBox txtNewPassword = new TextBox { UseSystemPasswordChar = true, Width = 200 };
        private readonly TextBox txtVerifyPassword = new TextBox { UseSystemPasswordChar = true, Width = 200 };

        public ProgramOptions()
        {
            this.Tag = "ProgramOptions";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            // The neutral texts are English; each satellite folder next to the program adds a language.
            string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Only subfolders holding DoseViewer.resources.dll count as languages, and each such
            // folder name is read as a culture name. English comes first, so its index is 0.
            IEnumerable<CultureInfo> cultures = new[] { CultureInfo.GetCultureInfo("en-US") }.Concat(
                Directory.GetDirectories(folder).Where(d => File.Exists(Path.Combine(d, "DoseViewer.resources.dll"))).Select(d => CultureInfo.GetCultureInfo(Path.GetFileName(d))));
            foreach (CultureInfo culture in cultures)
                this.cbLanguage.Items.Add(new KeyValuePair<string, string>(culture.Name, Strings.ResourceManager.GetString("Language_Text", culture)));
            // The item index matches the sequence index because both walk the same sequence in the
            // same order. A stored culture that is not in the list gives -1, which Math.Max turns
            // into English.
            this.cbLanguage.SelectedIndex = Math.Max(0, cultures.ToList().FindIndex(c => c.Name == Settings.Default.UserCulture));

            // The OK button also closes the dialog through its DialogResult, after ok_Click has
            // run.
            Button ok = new Button { Tag = "Ok", DialogResult = DialogResult.OK }, cancel = new Button { Tag = "Cancel", DialogResult = DialogResult.Cancel };
            ok.Click += this.ok_Click;
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            TableLayoutPanel table = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Padding = new Padding(10) };
            table.Controls.Add(new Label { Tag = "LanguageDescription", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            table.Controls.Add(this.cbLanguage, 1, 0);
            table.Controls.Add(new Label { Tag = "ProgramVersion", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            table.Controls.Add(new Label { Text = Assembly.GetExecutingAssembly().GetName().Version.ToString(), AutoSize = true }, 1, 1);
            table.Controls.Add(this.lblPassword, 0, 2);
            table.SetColumnSpan(this.lblPassword, 2);
            table.Controls.Add(new Label { Tag = "CurrentPassword", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 3);
            table.Controls.Add(this.txtCurrentPassword, 1, 3);
            table.Controls.Add(new Label { Tag = "NewPassword", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 4);
            table.Controls.Add(this.txtNewPassword, 1, 4);
            table.Controls.Add(new Label { Tag = "VerifyPassword", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 5);
            table.Controls.Add(this.txtVerifyPassword, 1, 5);
            table.Controls.Add(buttons, 0, 6);
            table.SetColumnSpan(buttons, 2);
            this.Controls.Add(table);
            this.AcceptButton = ok;
            this.CancelButton = cancel;

            new ResourceTagMapper<Strings>().MapControlTree(this);
            // A stored hash of the empty string means that no password is set.
            this.lblPassword.Text = Settings.Default.Password == PasswordUtils.CalculateMD5(string.Empty) ? this.NoPasswordText : this.PasswordSetText;
        }

        public string LanguageChangedCaption { get; set; }

        public string LanguageChangedText { get; set; }

        public string NoPasswordText { get; set; }

        public string PasswordSetText { get; set; }

        /// <summary>
        /// The new password is stored when the current one is right (or none is set) and the new one
        /// is verified. A new language is stored at once and the user is told that it needs a restart.
        /// </summary>
        private void ok_Click(object sender, EventArgs e)
        {
            // A new password is taken when the current one matches or when none is set, and the
            // new entry equals its verification. Leaving both new fields empty stores the
            // empty-string hash, which means no password.
            if ((Settings.Default.Password == PasswordUtils.CalculateMD5(string.Empty) || Settings.Default.Password == PasswordUtils.CalculateMD5(this.txtCurrentPassword.Text))
                && this.txtNewPassword.Text == this.txtVerifyPassword.Text)
            {
                Settings.Default.Password = PasswordUtils.CalculateMD5(this.txtNewPassword.Text);
                Settings.Default.Save();
            }
            // SelectedItem is never null here because the constructor always selects an index of 0
            // or more.
            string culture = ((KeyValuePair<string, string>)this.cbLanguage.SelectedItem).Key;
            // An unchanged language returns without a message. Any password change above has
            // already been saved.
            if (culture == Settings.Default.UserCulture)
                return;
            Settings.Default.UserCulture = culture;
            Settings.Default.Save();
            InfoDialog.Show(this.LanguageChangedText, this.LanguageChangedCaption, MessageBoxIcon.Information, MessageBoxButtons.OK);
        }
    }
}
