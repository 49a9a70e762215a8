namespace AlertLib.DeviceLoader
{
    partial class DeviceLoaderCtrl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.numDeviceId = new System.Windows.Forms.NumericUpDown();
            this.butSetDeviceId = new System.Windows.Forms.Button();
            this.cbxReloadSource = new System.Windows.Forms.CheckBox();
            this.cbxInfo = new System.Windows.Forms.CheckBox();
            this.cbxCode = new System.Windows.Forms.CheckBox();
            this.cbxBlankCheck = new System.Windows.Forms.CheckBox();
            this.butBlankCheck = new System.Windows.Forms.Button();
            this.butRun = new System.Windows.Forms.Button();
            this.butFind = new System.Windows.Forms.Button();
            this.cbxVerify = new System.Windows.Forms.CheckBox();
            this.cbxWrite = new System.Windows.Forms.CheckBox();
            this.cbxErase = new System.Windows.Forms.CheckBox();
            this.butVerify = new System.Windows.Forms.Button();
            this.butWrite = new System.Windows.Forms.Button();
            this.butErase = new System.Windows.Forms.Button();
            this.butRead = new System.Windows.Forms.Button();
            this.butProgram = new System.Windows.Forms.Button();
            this.cmbTargetDeviceType = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.numDeviceId)).BeginInit();
            this.SuspendLayout();
            // 
            // numDeviceId
            // 
            this.numDeviceId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numDeviceId.Location = new System.Drawing.Point(0, 302);
            this.numDeviceId.Maximum = new decimal(new int[] {
            0,
            1,
            0,
            0});
            this.numDeviceId.Name = "numDeviceId";
            this.numDeviceId.Size = new System.Drawing.Size(110, 20);
            this.numDeviceId.TabIndex = 42;
            this.numDeviceId.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // butSetDeviceId
            // 
            this.butSetDeviceId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.butSetDeviceId.Location = new System.Drawing.Point(0, 328);
            this.butSetDeviceId.Name = "butSetDeviceId";
            this.butSetDeviceId.Size = new System.Drawing.Size(110, 25);
            this.butSetDeviceId.TabIndex = 41;
            this.butSetDeviceId.Text = "Set DeviceID";
            this.butSetDeviceId.UseVisualStyleBackColor = true;
            // 
            // cbxReloadSource
            // 
            this.cbxReloadSource.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cbxReloadSource.Location = new System.Drawing.Point(2, 89);
            this.cbxReloadSource.Name = "cbxReloadSource";
            this.cbxReloadSource.Size = new System.Drawing.Size(113, 17);
            this.cbxReloadSource.TabIndex = 40;
            this.cbxReloadSource.Text = "Reload source Bin";
            this.cbxReloadSource.UseVisualStyleBackColor = true;
            // 
            // cbxInfo
            // 
            this.cbxInfo.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cbxInfo.Location = new System.Drawing.Point(2, 112);
            this.cbxInfo.Name = "cbxInfo";
            this.cbxInfo.Size = new System.Drawing.Size(44, 17);
            this.cbxInfo.TabIndex = 39;
            this.cbxInfo.Text = "Info";
            this.cbxInfo.UseVisualStyleBackColor = true;
            // 
            // cbxCode
            // 
            this.cbxCode.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cbxCode.Checked = true;
            this.cbxCode.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxCode.Location = new System.Drawing.Point(51, 112);
            this.cbxCode.Name = "cbxCode";
            this.cbxCode.Size = new System.Drawing.Size(65, 17);
            this.cbxCode.TabIndex = 38;
            this.cbxCode.Text = "Code";
            this.cbxCode.UseVisualStyleBackColor = true;
            // 
            // cbxBlankCheck
            // 
            this.cbxBlankCheck.AutoSize = true;
            this.cbxBlankCheck.Location = new System.Drawing.Point(8, 172);
            this.cbxBlankCheck.Name = "cbxBlankCheck";
            this.cbxBlankCheck.Size = new System.Drawing.Size(15, 14);
            this.cbxBlankCheck.TabIndex = 37;
            this.cbxBlankCheck.UseVisualStyleBackColor = true;
            // 
            // butBlankCheck
            // 
            this.butBlankCheck.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.butBlankCheck.Enabled = false;
            this.butBlankCheck.Location = new System.Drawing.Point(29, 166);
            this.butBlankCheck.Name = "butBlankCheck";
            this.butBlankCheck.Size = new System.Drawing.Size(81, 25);
            this.butBlankCheck.TabIndex = 36;
            this.butBlankCheck.Text = "Blank Check";
            this.butBlankCheck.UseVisualStyleBackColor = true;
            // 
            // butRun
            // 
            this.butRun.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.butRun.Location = new System.Drawing.Point(0, 362);
            this.butRun.Name = "butRun";
            this.butRun.Size = new System.Drawing.Size(110, 25);
            this.butRun.TabIndex = 35;
            this.butRun.Text = "Run";
            this.butRun.UseVisualStyleBackColor = true;
            // 
            // butFind
            // 
            this.butFind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.butFind.Location = new System.Drawing.Point(0, 27);
            this.butFind.Name = "butFind";
            this.butFind.Size = new System.Drawing.Size(110, 25);
            this.butFind.TabIndex = 33;
            this.butFind.Text = "Find Target";
            this.butFind.UseVisualStyleBackColor = true;
            // 
            // cbxVerify
            // 
            this.cbxVerify.AutoSize = true;
            this.cbxVerify.Location = new System.Drawing.Point(8, 234);
            this.cbxVerify.Name = "cbxVerify";
            this.cbxVerify.Size = new System.Drawing.Size(15, 14);
            this.cbxVerify.TabIndex = 32;
            this.cbxVerify.UseVisualStyleBackColor = true;
            // 
            // cbxWrite
            // 
            this.cbxWrite.AutoSize = true;
            this.cbxWrite.Checked = true;
            this.cbxWrite.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxWrite.Location = new System.Drawing.Point(8, 203);
            this.cbxWrite.Name = "cbxWrite";
            this.cbxWrite.Size = new System.Drawing.Size(15, 14);
            this.cbxWrite.TabIndex = 31;
            this.cbxWrite.UseVisualStyleBackColor = true;
            // 
            // cbxErase
            // 
            this.cbxErase.AutoSize = true;
            this.cbxErase.Checked = true;
            this.cbxErase.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxErase.Location = new System.Drawing.Point(8, 141);
            this.cbxErase.Name = "cbxErase";
            this.cbxErase.Size = new System.Drawing.Size(15, 14);
            this.cbxErase.TabIndex = 30;
            this.cbxErase.UseVisualStyleBackColor = true;
            // 
            // butVerify
            // 
            this.butVerify.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.butVerify.Enabled = false;
            this.butVerify.Location = new System.Drawing.Point(29, 228);
            this.butVerify.Name = "butVerify";
            this.butVerify.Size = new System.Drawing.Size(81, 25);
            this.butVerify.TabIndex = 29;
            this.butVerify.Text = "Verify";
            this.butVerify.UseVisualStyleBackColor = true;
            // 
            // butWrite
            // 
            this.butWrite.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.butWrite.Location = new System.Drawing.Point(29, 197);
            this.butWrite.Name = "butWrite";
            this.butWrite.Size = new System.Drawing.Size(81, 25);
            this.butWrite.TabIndex = 28;
            this.butWrite.Text = "Write";
            this.butWrite.UseVisualStyleBackColor = true;
            // 
            // butErase
            // 
            this.butErase.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.butErase.Location = new System.Drawing.Point(29, 135);
            this.butErase.Name = "butErase";
            this.butErase.Size = new System.Drawing.Size(81, 25);
            this.butErase.TabIndex = 27;
            this.butErase.Text = "Erase";
            this.butErase.UseVisualStyleBackColor = true;
            // 
            // butRead
            // 
            this.butRead.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.butRead.Location = new System.Drawing.Point(29, 259);
            this.butRead.Name = "butRead";
            this.butRead.Size = new System.Drawing.Size(81, 25);
            this.butRead.TabIndex = 26;
            this.butRead.Text = "Read";
            this.butRead.UseVisualStyleBackColor = true;
            // 
            // butProgram
            // 
            this.butProgram.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.butProgram.Location = new System.Drawing.Point(0, 58);
            this.butProgram.Name = "butProgram";
            this.butProgram.Size = new System.Drawing.Size(110, 25);
            this.butProgram.TabIndex = 25;
            this.butProgram.Text = "Program Target";
            this.butProgram.UseVisualStyleBackColor = true;
            // 
            // cmbTargetDeviceType
            // 
            this.cmbTargetDeviceType.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbTargetDeviceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTargetDeviceType.FormattingEnabled = true;
            this.cmbTargetDeviceType.Location = new System.Drawing.Point(0, 0);
            this.cmbTargetDeviceType.Name = "cmbTargetDeviceType";
            this.cmbTargetDeviceType.Size = new System.Drawing.Size(110, 21);
            this.cmbTargetDeviceType.TabIndex = 43;
            // 
            // DeviceLoaderCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmbTargetDeviceType);
            this.Controls.Add(this.numDeviceId);
            this.Controls.Add(this.butSetDeviceId);
            this.Controls.Add(this.cbxReloadSource);
            this.Controls.Add(this.cbxInfo);
            this.Controls.Add(this.cbxCode);
            this.Controls.Add(this.cbxBlankCheck);
            this.Controls.Add(this.butBlankCheck);
            this.Controls.Add(this.butRun);
            this.Controls.Add(this.butFind);
            this.Controls.Add(this.cbxVerify);
            this.Controls.Add(this.cbxWrite);
            this.Controls.Add(this.cbxErase);
            this.Controls.Add(this.butVerify);
            this.Controls.Add(this.butWrite);
            this.Controls.Add(this.butErase);
            this.Controls.Add(this.butRead);
            this.Controls.Add(this.butProgram);
            this.MinimumSize = new System.Drawing.Size(110, 0);
            this.Name = "DeviceLoaderCtrl";
            this.Size = new System.Drawing.Size(110, 387);
            ((System.ComponentModel.ISupportInitialize)(this.numDeviceId)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.NumericUpDown numDeviceId;
        private System.Windows.Forms.Button butSetDeviceId;
        private System.Windows.Forms.CheckBox cbxReloadSource;
        private System.Windows.Forms.CheckBox cbxInfo;
        private System.Windows.Forms.CheckBox cbxCode;
        private System.Windows.Forms.CheckBox cbxBlankCheck;
        private System.Windows.Forms.Button butBlankCheck;
        private System.Windows.Forms.Button butRun;
        private System.Windows.Forms.Button butFind;
        private System.Windows.Forms.CheckBox cbxVerify;
        private System.Windows.Forms.CheckBox cbxWrite;
        private System.Windows.Forms.CheckBox cbxErase;
        private System.Windows.Forms.Button butVerify;
        private System.Windows.Forms.Button butWrite;
        private System.Windows.Forms.Button butErase;
        private System.Windows.Forms.Button butRead;
        private System.Windows.Forms.Button butProgram;
        private System.Windows.Forms.ComboBox cmbTargetDeviceType;
    }
}
