/*
 * Edits a [Flags] enum value in a PropertyGrid drop-down. Each nonzero member becomes a check box,
 * checked when all of its bits are set in the current value. When the drop-down closes, the bits
 * of the checked members are ORed into the new value.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace VelroRia
{
    /// <summary>
    /// PropertyGrid editor for a [Flags] enum: a drop-down list with a check box for each flag.
    /// </summary>
    public class FlagsEnumTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // Without the editor service or a value, the value is returned unchanged.
            if (service == null || value == null) return value;
            Type type = value.GetType();
            ulong current = Convert.ToUInt64(value);
            CheckedListBox list = new CheckedListBox { CheckOnClick = true, BorderStyle = BorderStyle.None };
            foreach (object flag in Enum.GetValues(type))
            {
                ulong bits = Convert.ToUInt64(flag);
                // A combined member such as ReadWrite (3) is checked only when both its bits are
                // set. Zero members are skipped because they would always count as set.
                if (bits != 0) list.Items.Add(flag, (current & bits) == bits);
            }
            service.DropDownControl(list);
            ulong result = 0;
            // Unchecking Read while ReadWrite stays checked still yields 3, since every checked
            // member contributes all of its bits.
            foreach (object flag in list.CheckedItems) result |= Convert.ToUInt64(flag);
            return Enum.ToObject(type, result);
        }
    }
}
