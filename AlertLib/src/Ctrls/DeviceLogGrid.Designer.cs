using System.ComponentModel;
using System.Windows.Forms;

namespace AlertLib.Ctrls
{
    partial class DeviceLogGrid
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Janus.Windows.GridEX.GridEXLayout gridEX_Layout_0 = new Janus.Windows.GridEX.GridEXLayout();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceLogGrid));
            Janus.Windows.GridEX.GridEXLayout gridEX_Layout_1 = new Janus.Windows.GridEX.GridEXLayout();
            this.gridEX = new Janus.Windows.GridEX.GridEX();
            this.debugCountsDataBindingSource = new System.Windows.Forms.BindingSource();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.debugCountsDataBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // gridEX
            // 
            this.gridEX.AlternatingColors = true;
            this.gridEX.AlternatingRowFormatStyle.BackColor = System.Drawing.SystemColors.ControlLight;
            this.gridEX.ColumnAutoResize = true;
            this.gridEX.DataSource = this.debugCountsDataBindingSource;
            this.gridEX.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.gridEX.GroupByBoxVisible = false;
            gridEX_Layout_0.DataSource = this.debugCountsDataBindingSource;
            gridEX_Layout_0.IsCurrentLayout = true;
            gridEX_Layout_0.Key = "Nano";
            gridEX_Layout_0.LayoutString = resources.GetString("gridEX_Layout_0.LayoutString");
            gridEX_Layout_1.DataSource = this.debugCountsDataBindingSource;
            gridEX_Layout_1.Key = "Micro";
            gridEX_Layout_1.LayoutString = resources.GetString("gridEX_Layout_1.LayoutString");
            this.gridEX.Layouts.AddRange(new Janus.Windows.GridEX.GridEXLayout[] {
            gridEX_Layout_0,
            gridEX_Layout_1});
            this.gridEX.Location = new System.Drawing.Point(0, 0);
            this.gridEX.Name = "gridEX";
            this.gridEX.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
            this.gridEX.Size = new System.Drawing.Size(1096, 379);
            this.gridEX.TabIndex = 0;
            this.gridEX.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridEX_KeyDown);
            // 
            // debugCountsDataBindingSource
            // 
            this.debugCountsDataBindingSource.DataSource = typeof(AlertLib.Commands.DebugCountsData);
            this.debugCountsDataBindingSource.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.debugCountsDataBindingSource_ListChanged);
            // 
            // DeviceLogGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridEX);
            this.Name = "DeviceLogGrid";
            this.Size = new System.Drawing.Size(1096, 379);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.debugCountsDataBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Janus.Windows.GridEX.GridEX gridEX;
        private BindingSource debugCountsDataBindingSource;
    }
}
