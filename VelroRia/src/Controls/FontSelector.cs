/*
 * A font-family picker built on the Janus UIComboBox: when the control is created it lists every
 * font family installed on the machine, and each item carries its FontFamily as value.
 * currentFontFamily holds the last accepted family; selection changes update it and raise
 * SelectedFontFamilyChanged, and SelectedFontFamily sets it from code. Typed text is committed
 * with Enter only when it exactly matches a family name, and Escape or a failed match puts the
 * last accepted family back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelroRia.Controls
{
    public class FontSelector : Janus.Windows.EditControls.UIComboBox
    {
        /// <summary>
        /// Collected once, when the type is first used, and shared by all instances, so fonts
        /// installed later are not listed while the process runs.
        /// </summary>
        static FontFamily[] fontFamilies = new System.Drawing.Text.InstalledFontCollection().Families;

        private FontFamily currentFontFamily;
        private System.ComponentModel.IContainer components;

        // Constructor.
        public FontSelector()
        {
            InitializeComponent();
        }

        #region Events
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion

        #region Properties
        // Set the combobox to give the specified font.
        public FontFamily SelectedFontFamily
        {
            get { return currentFontFamily; }
            set 
            {
                // A family whose name is not among the items is ignored and the old value stays;
                // this includes any value set before OnCreateControl has filled the list. Null
                // clears the selection.
                if (UpdateSelectedValue(value))
                    this.currentFontFamily = value;
            }
        }
        #endregion

        #region Events
        protected override void OnEnter(EventArgs e)
        {
            // Select the entire text.
            this.TextBox.SelectionStart = 0;
            this.TextBox.SelectionLength = Int32.MaxValue;

            base.OnEnter(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e); 

            // Stuffs what happens when certain key is pressed.
            if (Keys.Escape == e.KeyCode)
            {
                e.Handled = true;

                // No need to validate the input. Let it be old value.
                this.UpdateSelectedValue(this.currentFontFamily);

                // Brings up the text string to complete.
                this.TextBox.SelectionStart = 0;
                this.TextBox.SelectionLength = this.Text.Length;
            }
            else if (Keys.Return == e.KeyCode)
            {
                // Get rid of that "ding" sound on an [Enter] strike.
                e.Handled = true;
                // UpdateValue either commits the typed text or reverts to the last accepted
                // family.
                this.UpdateValue(); 
            }
        }
        #endregion

        #region Others
        /// <summary>
        /// Each item holds the family's name as text and the FontFamily as value, which
        /// OnSelectedItemChanged casts back.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // Load or fill in all the available fonts.
            foreach (FontFamily fontFamily in FontSelector.fontFamilies)
                base.Items.Add(fontFamily.Name, fontFamily);
        }

        protected virtual void OnSelectedFontFamilyChanged()
        {
            if (SelectedFontFamilyChanged != null)
                SelectedFontFamilyChanged(this, new EventArgs());
        }
        public event EventHandler<EventArgs> SelectedFontFamilyChanged;

        /// <summary>
        /// Runs for every selection change, including those made by UpdateSelectedValue and
        /// UpdateValue, so SelectedFontFamilyChanged also fires for changes made in code.
        /// </summary>
        protected override void OnSelectedItemChanged(EventArgs e)
        {
            base.OnSelectedItemChanged(e);

            // Save the selected value.
            this.currentFontFamily = this.SelectedItem == null ? null : (FontFamily)this.SelectedItem.Value;

            // Pass along the event.
            this.OnSelectedFontFamilyChanged();
        }
        #endregion

        /// <summary>
        /// Matches by family name with an ordinal comparison; true means the combo now shows the
        /// family, or was cleared for null.
        /// </summary>
        private bool UpdateSelectedValue(FontFamily fontFamily)
        {
            if (null == fontFamily)
            {
                // An index of -1 clears the selection, and OnSelectedItemChanged then sets
                // currentFontFamily to null.
                this.SelectedIndex = -1;
                return true;
            }

            foreach (Janus.Windows.EditControls.UIComboBoxItem item in base.Items)
            {
                if (item.Text == fontFamily.Name)
                {
                    // Changes made.
                    base.SelectedItem = item;
                    return true;
                }
            }

            // Nothing changed.
            return false;
        }

        /// <summary>
        /// Needs an exact, case-sensitive match of the typed text: with an item named Arial, typing
        /// arial finds nothing and the combo returns to the last accepted family.
        /// </summary>
        private void UpdateValue()
        {
            this.TextBox.SelectionStart = 0;
            this.TextBox.SelectionLength = 0;

            foreach (Janus.Windows.EditControls.UIComboBoxItem item in base.Items)
            {
                if (item.Text == this.Text)
                {
                    // Changes made.
                    base.SelectedItem = item;
                    return;
                }
            }

            // Nothing changed.
            this.UpdateSelectedValue(this.currentFontFamily);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
