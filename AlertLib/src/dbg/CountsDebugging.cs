/*
 * A tool window that logs debug-count frames for one device address. The constructor hooks
 * IncomingFrame on the socket DeviceSocketManager returns for that address, and FormClosed unhooks
 * it from the socket looked up by the same address. Each matching frame is read as a CountsInfo,
 * appended through the binding source and scrolled into view.
 */
using System;
using System.Windows.Forms;
using AlertLib.DeviceProtocol;



namespace AlertLib.dbg
{
    public partial class CountsDebugging : Form
    {
        private readonly uint pdm;
        private readonly DeviceSocketManager protocolStack;

        public CountsDebugging(uint pdm, DeviceSocketManager protocolStack)
        {
            InitializeComponent();
            this.protocolStack = protocolStack;
            this.pdm = pdm;
            Text = string.Format("Counts debugging for PDM {0}.", pdm);
            protocolStack.GetDeviceSocket(pdm).IncomingFrame += protocolStack_IncomingFrame;
        }

        public delegate void ScrollVisibleDelegate(int row);

        private void protocolStack_IncomingFrame(object sender, FrameEventArgs e)
        {
            // Frames may arrive on another thread, so the handler re-posts itself to the UI thread
            // before touching the binding source.
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<FrameEventArgs>(protocolStack_IncomingFrame), sender, e);
                return;
            }

            try
            {
                // Only event frames from this address carrying the DbgCounts main command are
                // logged. Any exception while reading or adding is swallowed, so a bad frame is
                // dropped without a row.
                if (e.Frame != null && e.Frame.IsEventFrame && e.Frame.Address == pdm &&
                    e.Frame.Main == ApplicationCommandFrame.MainCommand.DbgCounts)
                {
                    countsInfoBindingSource.Add(e.Frame.ReadStruct<CountsInfo>());
                    ScrollVisible(countsInfoBindingSource.Count - 1);
                    return;
                }
            }
            catch
            {
                return;
            }
            return;
        }

        private void CountsDebugGrid_FormClosed(object sender, FormClosedEventArgs e)
        {
            protocolStack.GetDeviceSocket(pdm).IncomingFrame -= protocolStack_IncomingFrame;
        }

        public void ScrollVisible(int row)
        {
            try
            {
                // Failures from EnsureVisible are ignored, so a failed scroll does not stop
                // logging.
                gridEX.EnsureVisible(row);
            }
            catch
            {
            }
        }

        private void clearLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            countsInfoBindingSource.Clear();
        }

        private void gridEX_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+C copies the grid's clip string, and Ctrl+A replaces the selection with every
            // row.
            if (e.KeyCode == Keys.C && e.Control)
            {
                Clipboard.SetDataObject(gridEX.GetClipString());
                return;
            }
            if (e.KeyCode == Keys.A && e.Control)
            {
                gridEX.SelectedItems.Clear();
                for (var k = 0; k < gridEX.RowCount; k++)
                {
                    gridEX.SelectedItems.Add(k);
                }
            }
        }
    }
}
