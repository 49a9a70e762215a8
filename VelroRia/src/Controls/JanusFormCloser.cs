/*
 * Raises FormAccepted for Enter and FormCancelled for Escape pressed anywhere on ParentForm. It
 * hooks the form's KeyDown with KeyPreview turned on, so the form sees these keys before its
 * focused control does.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace VelroRia.Controls
{
    /// <summary>
    /// Maps Enter and Escape on its form to FormAccepted and FormCancelled.
    /// </summary>
    public class JanusFormCloser : Component, ISupportInitialize
    {
        private Form parentForm;

        public JanusFormCloser(IContainer container)
        {
            container.Add(this);
        }

        public event EventHandler FormAccepted;
        public event EventHandler FormCancelled;

        public Form ParentForm
        {
            get { return parentForm; }
            set
            {
                // Unhooks the previous form, so a closer that is reassigned no longer reacts to
                // keys on it.
                if (parentForm != null) parentForm.KeyDown -= form_KeyDown;
                parentForm = value;
                if (parentForm != null)
                {
                    parentForm.KeyPreview = true;
                    parentForm.KeyDown += form_KeyDown;
                }
            }
        }

        public void BeginInit() { }
        public void EndInit() { }

        private void form_KeyDown(object sender, KeyEventArgs e)
        {
            EventHandler handler = e.KeyCode == Keys.Return ? FormAccepted : e.KeyCode == Keys.Escape ? FormCancelled : null;
            if (handler == null) return;
            // Marking the key handled keeps the focused control from acting on it as well. All
            // other keys pass through untouched.
            e.Handled = true;
            handler(this, EventArgs.Empty);
        }
    }
}
