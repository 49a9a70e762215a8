/*
 * Lists the cradle-sync-occasion entries of a RealPDM record in a read-only Janus GridEX on its
 * own form. Setting PDM clears the binding source, walks each header entry with that id, gives its
 * SyncOccasion data a reference back to the PDM and adds it. The grid is bound to that source and
 * takes its columns from a design-time layout stored in the form's resources.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AlertLib.RealPDM;
using Janus.Windows.GridEX;

namespace DoseViewer.Controls
{
    /// <summary>
    /// Read-only grid of the sync occasion entries in a RealPDM record.
    /// </summary>
    public class SyncOccasionGrid : Form
    {
        private RealPDM pdm;

        private IContainer components;

        private GridEX gridEXSyncOccasions;

        private BindingSource syncOccasionBindingSource;

        public RealPDM PDM
        {
            get
            {
                return pdm;
            }
            set
            {
                // Assigning null leaves the grid's previous rows in place.
                pdm = value;
                if (pdm == null)
                {
                    return;
                }
                // Cleared first so assigning another PDM replaces the rows rather than appending.
                syncOccasionBindingSource.Clear();
                // The enumerator is driven by hand inside try/finally, so it is disposed even when
                // a cast below throws.
                var enumerator = pdm.Record.Header.RecordEntries.GetById(RecordEntryId.CradleSyncOccasion).GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        var current = enumerator.Current;
                        // Every entry must be a MemSegmentRecordEntry<SyncOccasion>, or the cast
                        // throws.
                        var data = ((MemSegmentRecordEntry<SyncOccasion>)current).Data;
                        // Each occasion gets a reference to the PDM before it is bound.
                        data.PDM = value;
                        syncOccasionBindingSource.Add(data);
                    }
                }
                finally
                {
                    enumerator.Dispose();
                }
            }
        }

        public SyncOccasionGrid()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Typing the binding source's DataSource as SyncOccasion gives the grid its item schema
        /// before any rows exist.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            GridEXLayout gridEXSyncOccasionsDesignTimeLayout = new GridEXLayout();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SyncOccasionGrid));
            gridEXSyncOccasions = new GridEX();
            syncOccasionBindingSource = new BindingSource(components);
            ((ISupportInitialize)gridEXSyncOccasions).BeginInit();
            ((ISupportInitialize)syncOccasionBindingSource).BeginInit();
            SuspendLayout();
            gridEXSyncOccasions.AllowEdit = InheritableBoolean.False;
            gridEXSyncOccasions.ColumnAutoResize = true;
            gridEXSyncOccasions.DataSource = syncOccasionBindingSource;
            gridEXSyncOccasionsDesignTimeLayout.LayoutString = resources.GetString("gridEXSyncOccasions_DesignTimeLayout.LayoutString");
            gridEXSyncOccasions.DesignTimeLayout = gridEXSyncOccasionsDesignTimeLayout;
            gridEXSyncOccasions.Dock = DockStyle.Fill;
            gridEXSyncOccasions.Font = new Font("Arial", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            gridEXSyncOccasions.GroupByBoxVisible = false;
            gridEXSyncOccasions.Hierarchical = true;
            gridEXSyncOccasions.Location = new Point(0, 0);
            gridEXSyncOccasions.Name = "gridEXSyncOccasions";
            gridEXSyncOccasions.Size = new Size(605, 244);
            gridEXSyncOccasions.TabIndex = 0;
            syncOccasionBindingSource.DataSource = typeof(SyncOccasion);
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(605, 244);
            Controls.Add(gridEXSyncOccasions);
            Name = "SyncOccasionGrid";
            Text = "SyncOccasions";
            ((ISupportInitialize)gridEXSyncOccasions).EndInit();
            ((ISupportInitialize)syncOccasionBindingSource).EndInit();
            ResumeLayout(false);
        }
    }
}
