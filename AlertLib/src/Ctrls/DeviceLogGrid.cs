/*
 * Shows a device's debug-count records in a grid, appending one row per record as it arrives.
 * Assigning PDM empties the list and subscribes to that device's DebugCounts.CountsReceived event.
 * Each record is marshalled onto the UI thread, added to the binding source and scrolled into
 * view. DisplayUnit and DoseRate together choose the grid layout and the visible rate column.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using AlertLib.Commands;
using AlertLib.DebugPDM;
using Janus.Windows.Common;

namespace AlertLib.Ctrls
{
    public partial class DeviceLogGrid : UserControl, ISupportVisualStyles
    {
        private DebugPDM.DebugPDM pdm;
        private DeviceLogGridDisplayUnit displayUnit;
        private DeviceLogGridDoseRate doseRate;

        public DeviceLogGrid()
        {
            InitializeComponent();
            // Unsubscribing on dispose stops the device's event from calling into this control
            // after it is gone.
            Disposed += (s, e) =>
            {
                if (pdm != null)
                    pdm.DebugCounts.CountsReceived -= DebugCounts_CountsReceived;
            };
        }

        public DebugPDM.DebugPDM PDM
        {
            get { return pdm; }
            set
            {
                // The old device is unhooked before the new one is hooked, so replacing the device
                // never leaves two subscriptions.
                if (pdm != null)
                    pdm.DebugCounts.CountsReceived -= DebugCounts_CountsReceived;
                pdm = value;
                debugCountsDataBindingSource.Clear();
                pdm.DebugCounts.CountsReceived += DebugCounts_CountsReceived;
            }
        }

        public DeviceLogGridDisplayUnit DisplayUnit
        {
            get { return displayUnit;}
            set
            {
                displayUnit = value;
                // Reassigning DoseRate reruns its setter, which is where the layout for the new
                // unit is applied.
                DoseRate = DoseRate;
            }
        }

        public DeviceLogGridDoseRate DoseRate
        {
            get { return doseRate; }
            set
            {
                // The layout is picked from displayUnit here. Any unit other than µSv falls back
                // to the Nano layout.
                doseRate = value;
                // Nano = Nano Sieverts
                // Micro = Micro Sieverts
                gridEX.CurrentLayout = gridEX.Layouts[displayUnit == DeviceLogGridDisplayUnit.µSv ? "Micro" : "Nano"];
                // Visibility is set after the layout switch, so it acts on the columns the grid
                // shows after the switch. A value that is neither DeltaHp10 nor UnpackedHp10 hides
                // both rate columns.
                gridEX.RootTable.Columns["DeltaHp10Rate"].Visible = doseRate == DeviceLogGridDoseRate.DeltaHp10;
                gridEX.RootTable.Columns["Hp10Rate"].Visible = doseRate == DeviceLogGridDoseRate.UnpackedHp10;
            }
        }

        private void DebugCounts_CountsReceived(object sender, AlertLib.Commands.DebugCountsEventArgs e)
        {
            // Records may be raised on a non-UI thread. BeginInvoke queues this same handler onto
            // the UI thread and returns without waiting, and the re-entered call then finds
            // InvokeRequired false.
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<DebugCountsEventArgs>(DebugCounts_CountsReceived), sender, e);
                return;
            }
            debugCountsDataBindingSource.Add(e.DebugCounts);
            gridEX.EnsureVisible(debugCountsDataBindingSource.Count - 1);
        }

        private void debugCountsDataBindingSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Scrolling is skipped until the control is created and visible.
            if (e.ListChangedType == ListChangedType.ItemAdded && Visible && Created)
            {
                ScrollVisible(e.NewIndex);
            }
        }

        public void ScrollVisible(int row)
        {
            gridEX.EnsureVisible(debugCountsDataBindingSource.Count - 1);
        }

        private void gridEX_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+C copies the grid's clip string, and Ctrl+A clears the selection and then adds
            // every row index from 0 to RowCount - 1.
            if (e.KeyCode == Keys.C && e.Control)
            {
                Clipboard.SetDataObject(gridEX.GetClipString());
                return;
            }
            if (e.KeyCode == Keys.A && e.Control)
            {
                gridEX.SelectedItems.Clear();

                for (int i = 0; i < gridEX.RowCount; i++)
                {
                    gridEX.SelectedItems.Add(i);
                }
            }
        }

        public string ColorScheme
        {
            get { return gridEX.ColorScheme; }
            set { gridEX.ColorScheme = value; }
        }

        public VisualStyleManager VisualStyleManager
        {
            get { return gridEX.VisualStyleManager; }
            set { gridEX.VisualStyleManager = value; }
        }

        public delegate void ScrollVisibleDelegate(int row);
    }
}
