using System;
using System.ComponentModel;
using Janus.Windows.EditControls;

namespace VelroRia.Controls
{
    /// <summary>
    /// Turns the clicks of a button into ButtonPushed events; PushButton raises the same event from
    /// code, for example for a keyboard shortcut.
    /// </summary>
    public class JanusButtonFilter : Component
    {
        private UIButton button;

        public JanusButtonFilter(IContainer container)
        {
            container.Add(this);
        }

        public event EventHandler ButtonPushed;

        public UIButton Button
        {
            get { return button; }
            set
            {
                if (button != null) button.Click -= button_Click;
                button = value;
                if (button != null) button.Click += button_Click;
            }
        }

        public void PushButton()
        {
            if (ButtonPushed != null) ButtonPushed(this, EventArgs.Empty);
        }

        private void button_Click(object sender, EventArgs e)
        {
            PushButton();
        }
    }
}
