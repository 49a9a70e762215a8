// Stand-in for the Janus WinForms suite: Janus.Windows.GridEX.EditControls (edit boxes) on TextBox and MaskedTextBox.
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.EditControls
{
    public enum NumericEditValueType { Int32, Int64, Double, Decimal }

    /// <summary>A text box whose input follows Mask; Text leaves out the prompt characters.</summary>
    public class MaskedEditBox : MaskedTextBox
    {
        public bool IncludeLiterals
        {
            get { return TextMaskFormat == MaskFormat.IncludeLiterals; }
            set { TextMaskFormat = value ? MaskFormat.IncludeLiterals : MaskFormat.ExcludePromptAndLiterals; }
        }

        public VisualStyle VisualStyle { get; set; }
    }

    /// <summary>A text box that shows the ImageList image named by ImageKey at its left or right edge.</summary>
    public class EditBox : TextBox
    {
        private readonly PictureBox picture = new PictureBox { Width = 18, SizeMode = PictureBoxSizeMode.CenterImage, Cursor = Cursors.Default };

        public bool ButtonEnabled { get; set; }
        public VisualStyle VisualStyle { get; set; }
        public ImageList ImageList { get; set; }
        public ImageHorizontalAlignment ImageHorizontalAlignment { get; set; }

        public string ImageKey
        {
            get { return picture.Tag as string; }
            set
            {
                picture.Tag = value;
                picture.Image = ImageList != null && value != null ? ImageList.Images[value] : null;
                picture.Dock = ImageHorizontalAlignment == ImageHorizontalAlignment.Left ? DockStyle.Left : DockStyle.Right;
                if (picture.Parent == null) Controls.Add(picture);
            }
        }
    }

    /// <summary>
    /// A text box holding a number: Value reads the text as ValueType (null when it is no such
    /// number) and writes any number as text.
    /// </summary>
    public class NumericEditBox : TextBox
    {
        public NumericEditValueType ValueType { get; set; }
        public VisualStyle VisualStyle { get; set; }

        public object Value
        {
            get
            {
                Type type = Type.GetType("System." + ValueType);
                try { return Convert.ChangeType(Text, type, CultureInfo.CurrentCulture); }
                catch (FormatException) { return null; }
                catch (OverflowException) { return null; }
            }
            set { Text = Convert.ToString(value, CultureInfo.CurrentCulture); }
        }
    }
}
