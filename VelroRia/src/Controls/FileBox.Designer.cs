namespace VelroRia.Controls
{
    partial class FileBox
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.butOpenDialog = new System.Windows.Forms.Button();
            this.cbxPath = new System.Windows.Forms.ComboBox();
            this.chkBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // butOpenDialog
            // 
            this.butOpenDialog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.butOpenDialog.Location = new System.Drawing.Point(674, 3);
            this.butOpenDialog.Name = "butOpenDialog";
            this.butOpenDialog.Size = new System.Drawing.Size(31, 21);
            this.butOpenDialog.TabIndex = 1;
            this.butOpenDialog.Text = "...";
            this.butOpenDialog.UseVisualStyleBackColor = true;
            // 
            // cbxPath
            // 
            this.cbxPath.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxPath.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.cbxPath.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbxPath.FormattingEnabled = true;
            this.cbxPath.Location = new System.Drawing.Point(3, 3);
            this.cbxPath.Name = "cbxPath";
            this.cbxPath.Size = new System.Drawing.Size(665, 21);
            this.cbxPath.TabIndex = 2;
            // 
            // chkBox
            // 
            this.chkBox.AutoSize = true;
            this.chkBox.Dock = System.Windows.Forms.DockStyle.Right;
            this.chkBox.Location = new System.Drawing.Point(711, 0);
            this.chkBox.Name = "chkBox";
            this.chkBox.Size = new System.Drawing.Size(15, 28);
            this.chkBox.TabIndex = 3;
            this.chkBox.UseVisualStyleBackColor = true;
            // 
            // FileBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkBox);
            this.Controls.Add(this.cbxPath);
            this.Controls.Add(this.butOpenDialog);
            this.Name = "FileBox";
            this.Size = new System.Drawing.Size(726, 28);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        private System.Windows.Forms.Button butOpenDialog;
        private System.Windows.Forms.ComboBox cbxPath;
        private System.Windows.Forms.CheckBox chkBox;
    }
}
