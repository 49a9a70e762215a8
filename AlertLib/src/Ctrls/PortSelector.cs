/*
 * Lets the user pick a serial or FTDI port from a drop-down and raise connect or disconnect
 * requests for it. The list is rebuilt each time it drops down, and once in the constructor, so
 * Load can select the first entry. The button raises PortOpenClose and a selection change raises
 * PortSelected, each carrying whichever port type is selected. Clicking changes no state;
 * assigning IsOpen is what locks the list and relabels the button.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Janus.Windows.Common;
using VelroRia;
using VelroRia.Ftd2xx;

namespace AlertLib.Ctrls
{
    [DefaultEvent("PortOpenClose")]
    public partial class PortSelector : UserControl, ISupportVisualStyles
    {
        private bool isOpen;
        private string customName;
        private string colorScheme;
        private VisualStyleManager visualStyleManager;

        public PortSelector()
        {
            InitializeComponent();
            uiComboBox_DroppingDown(this, new CancelEventArgs());
        }

        public event EventHandler<PortSelectorEventArgs> PortOpenClose;

        public event EventHandler<PortSelectorEventArgs> PortSelected;

        private void PortSelector_Load(object sender, EventArgs e)
        {
            if (uiComboBox.Items.Count > 0)
            {
                uiComboBox.SelectedIndex = 0;
            }
        }

        private void btnOpenClose_Click(object sender, EventArgs e)
        {
            if (PortOpenClose != null)
            {
                // When the selected value is not a SerialPortDescriptor, the "as FtdiPort" cast
                // yields the FTDI port or null, so an empty selection reaches handlers as a null
                // FtdiPort.
                if (uiComboBox.SelectedValue is SerialPortDescriptor)
                {
                    PortOpenClose(this, new PortSelectorEventArgs(uiComboBox.SelectedValue as SerialPortDescriptor));
                }
                else
                {
                    PortOpenClose(this, new PortSelectorEventArgs(uiComboBox.SelectedValue as FtdiPort));
                }
            }
        }

        [Browsable(false)]
        public string SelectedPortName
        {
            get
            {
                // Returns the serial port's PortName or the FTDI port's SerialNumber, or null when
                // nothing is selected.
                if (uiComboBox.SelectedValue is SerialPortDescriptor)
                {
                    var p = (SerialPortDescriptor)uiComboBox.SelectedValue;
                    return p.PortName;
                }
                if (uiComboBox.SelectedValue is FtdiPort)
                {
                    var p = (FtdiPort)uiComboBox.SelectedValue;
                    return p.SerialNumber;
                }
                return null;
            }
            set
            {
                // Walks the items in list order and selects the first FTDI item whose SerialNumber
                // equals the value, or the first serial item whose PortName does. With no match,
                // the current selection is left unchanged.
                var index = 0;
                foreach (var item in uiComboBox.Items)
                {
                    var item1 = (Janus.Windows.EditControls.UIComboBoxItem)item;
                    if (item1.Value is FtdiPort)
                    {
                        if (((FtdiPort)item1.Value).SerialNumber != value)
                        {
                            continue;
                        }
                        uiComboBox.SelectedValue = item1.Value;
                        break;
                    }
                    
                    if (item1.Value is SerialPortDescriptor &&  ((SerialPortDescriptor)item1.Value).PortName == value)
                    {
                        uiComboBox.SelectedValue = item1.Value;
                        break;
                    }
                    index++;
                }
            }
        }


        public FtdiPort SelectedPort
        {
            get { return uiComboBox.SelectedValue as FtdiPort; }
        }

        public SerialPortDescriptor SelectedSerialPort
        {
            get { return uiComboBox.SelectedValue as SerialPortDescriptor; }
        }


        [Category("Appearance")]
        public string CustomName
        {
            get { return customName; }
            set
            {
                customName = value;
                // Example: with isOpen true and customName "Port A" the button reads "Disconnect
                // Port A". A null name formats as empty, giving "Connect " with a trailing space.
                btnOpenClose.Text = string.Format("{0} {1}", isOpen ? "Disconnect" : "Connect", customName);
            }
        }

        [Category("Appearance")]
        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                // The assignment inside the expression stores the flag and disables the list while
                // open. Reassigning CustomName reruns its setter to relabel the button.
                uiComboBox.Enabled = !(isOpen = value);
                CustomName = CustomName;
            }
        }

        public string ColorScheme
        {
            get { return colorScheme; }
            // The scheme is only stored here and is not passed to the child controls.
            set { colorScheme = value; }
        }

        public VisualStyleManager VisualStyleManager
        {
            get { return visualStyleManager; }
            set
            {
                visualStyleManager = value;
                // Each child control is registered with the new manager, and assigning null
                // registers nothing.
                if (visualStyleManager != null)
                {
                    foreach (Control control in Controls)
                    {
                        visualStyleManager.AddControl(control, true);
                    }
                }
            }
        }


        private void uiComboBox_DroppingDown(object sender, CancelEventArgs e)
        {
            // Serial ports are listed first, shown by FriendlyName, then FTDI ports shown by
            // SerialNumber. Each item's value is the port object itself, which the selection
            // properties test by type.
            uiComboBox.Items.Clear();
            foreach (var com in new SerialPortEnumerator())
            {
                uiComboBox.Items.Add(com.FriendlyName, com);
            }
            foreach (var ftdi in FtdiPort.EnumeratePorts())
            {
                uiComboBox.Items.Add(ftdi.SerialNumber, ftdi);
            }
        }

        private void uiComboBox_SelectedItemChanged(object sender, EventArgs e)
        {
            if (PortSelected != null)
            {
                PortSelected(this, uiComboBox.SelectedValue is SerialPortDescriptor ? new PortSelectorEventArgs(uiComboBox.SelectedValue as SerialPortDescriptor) : new PortSelectorEventArgs(uiComboBox.SelectedValue as FtdiPort));
            }
        }
    }
}
