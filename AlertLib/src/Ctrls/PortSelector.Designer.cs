using VelroRia;

namespace AlertLib.Ctrls
{
    partial class PortSelector
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        /// Initializes the appearance of the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.uiComboBox = new Janus.Windows.EditControls.UIComboBox();
            this.btnOpenClose = new Janus.Windows.EditControls.UIButton();
            this.SuspendLayout();
            // 
            // uiComboBox
            //             
            this.uiComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.uiComboBox.ComboStyle = Janus.Windows.EditControls.ComboStyle.DropDownList;
            this.uiComboBox.HoverMode = Janus.Windows.EditControls.HoverMode.Highlight;
            this.uiComboBox.Location = new System.Drawing.Point(8, 3);
            this.uiComboBox.Name = "uiComboBox";
            this.uiComboBox.SelectInDataSource = true;
            this.uiComboBox.Size = new System.Drawing.Size(131, 20);
            this.uiComboBox.TabIndex = 0;
            this.uiComboBox.SelectedItemChanged += new System.EventHandler(this.uiComboBox_SelectedItemChanged);
            this.uiComboBox.DroppingDown += new System.ComponentModel.CancelEventHandler(this.uiComboBox_DroppingDown);
            // 
            // btnOpenClose
            // 
            this.btnOpenClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOpenClose.Appearance = Janus.Windows.UI.Appearance.Flat;
            this.btnOpenClose.Location = new System.Drawing.Point(145, 3);
            this.btnOpenClose.Name = "btnOpenClose";
            this.btnOpenClose.Size = new System.Drawing.Size(101, 20);
            this.btnOpenClose.TabIndex = 1;
            this.btnOpenClose.Text = "Connect";
            this.btnOpenClose.Click += new System.EventHandler(this.btnOpenClose_Click);
            // 
            // PortSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnOpenClose);
            this.Controls.Add(this.uiComboBox);
            this.MinimumSize = new System.Drawing.Size(250, 27);
            this.Name = "PortSelector";
            this.Size = new System.Drawing.Size(250, 27);
            this.Load += new System.EventHandler(this.PortSelector_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private Janus.Windows.EditControls.UIComboBox uiComboBox;
        private Janus.Windows.EditControls.UIButton btnOpenClose;
    }
}
