/*
 * Binds a DeviceLoader to a file picker, a loader control, a Stop button and three tabs that show
 * the log text, the source buffer and the target buffer. Setting Loader subscribes to its
 * property, progress and busy events and loads the picked file as source if it exists; a path
 * change or applied settings also reload it. Handlers that may run off the UI thread re-run
 * themselves through Invoke before touching controls. A tab whose content changes while another
 * tab is shown gets a "*" in its title, which is removed when the user selects it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using AlertLib.Util.ApplicationSettings;

namespace AlertLib.DeviceLoader
{
	/// <summary>
	/// Summary description for DeviceLoaderView.
	/// </summary>
	public class DeviceLoaderView : System.Windows.Forms.UserControl, ISettings
	{
		/// <summary>
		/// Stays null until Loader is set; the buffer handlers read it without a check because only
		/// the loader's own events call them.
		/// </summary>
		DeviceLoader loader = null;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private AlertLib.DeviceLoader.DeviceLoaderCtrl deviceLoaderCtrl1;
		private VelroRia.Controls.FileBox fileBox1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Button butStop;
		private System.Windows.Forms.TabControl tabInfo;
		private System.Windows.Forms.TabPage tabPage1;
		private VelroRia.Controls.TextLogBox textLogBox1;
		private System.Windows.Forms.TabPage tabPage2;
		private VelroRia.Controls.InfoHexBox infoHexBoxSurce;
		private System.Windows.Forms.TabPage tabPage3;
		private VelroRia.Controls.InfoHexBox infoHexBoxTarget;

		public DeviceLoaderView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			fileBox1.PathChanged += new EventHandler(fileBox1_PathChanged);
			tabInfo.SelectedIndexChanged+=new EventHandler(tabInfo_SelectedIndexChanged);
		}

		private void loader_BusyChanged(object sender, EventArgs e)
		{
			// Exactly one of the two is enabled at any time: the loader control while idle, the
			// Stop button while busy.
			deviceLoaderCtrl1.Enabled = !loader.IsBusy;
			butStop.Enabled = loader.IsBusy;
		}

		public DeviceLoader Loader
		{
			get {return loader;}
			set 
			{
				loader = value;
				if (loader != null)
				{
					loader.PropertyChanged += new PropertyChangedEventHandler(loader_PropertyChanged);
					loader.ProgressInfo += new DeviceLoader.ProgressInfoHandler(loader_ProgressInfo);
					// An empty or stale path is skipped here, so assigning a loader never tries to
					// load a missing file.
					if (System.IO.File.Exists(fileBox1.Path))
						loader.LoadSource(fileBox1.Path);
				}
				deviceLoaderCtrl1.Loader = loader;
				if (loader != null)
					loader.BusyChanged+=new EventHandler(loader_BusyChanged);
			}
		}

		private void fileBox1_PathChanged(object sender, System.EventArgs e)
		{
			// Unlike the Loader setter and ApplySettings, this reloads without first checking that
			// the file exists.
			fileBox1.StorePath();
			if (loader != null)
				loader.LoadSource(fileBox1.Path);
		}

		private delegate void textLogBox1_AppendTextDeligate(string txt);
		private void textLogBox1_AppendText(string text)
		{
			// Invoke calls this same method again on the UI thread, where InvokeRequired is false,
			// so the else branch does the work.
			if (textLogBox1.InvokeRequired)
				textLogBox1.Invoke(new textLogBox1_AppendTextDeligate(textLogBox1_AppendText), new object[]{text});
			else
			{
				textLogBox1.AppendText(text);
				// The Contains check adds the marker only once, e.g. "Information" becomes
				// "Information*" and stays so for later text.
				if ((tabInfo.SelectedIndex != 0) && !tabInfo.TabPages[0].Text.Contains("*"))
					tabInfo.TabPages[0].Text += "*";
			}
		}

		private void loader_ProgressInfo(object sender, DeviceLoader.ProgressInfoEventArgs e)
		{
			if (e != null)
				textLogBox1_AppendText(e.info);
		}

		private void sourcebufferchanged()
		{
			if (this.InvokeRequired)
				Invoke(new MethodInvoker(sourcebufferchanged));
			else
			{
				infoHexBoxSurce.InfoHex = loader.sourcebuffer.AsInfoHex;
				if ((tabInfo.SelectedIndex != 1) && !tabInfo.TabPages[1].Text.Contains("*"))
					tabInfo.TabPages[1].Text += "*";
			}
		}

		private void targetbufferchanged()
		{
			if (this.InvokeRequired)
				Invoke(new MethodInvoker(targetbufferchanged));
			else
			{
				infoHexBoxTarget.InfoHex = loader.targetbuffer.AsInfoHex;
				if ((tabInfo.SelectedIndex != 2) && !tabInfo.TabPages[2].Text.Contains("*"))
					tabInfo.TabPages[2].Text += "*";
			}
		}

		private void loader_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any other property name is ignored.
			switch (e.PropertyName)
			{
				case "SourceBuffer":
					sourcebufferchanged();
					break;
				case "TargetBuffer":
					targetbufferchanged();
					break;
			}
		}

		private void tabInfo_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Replace removes every "*", so the marker clears as soon as the tab is viewed.
			if (tabInfo.SelectedTab.Text.Contains("*"))
				tabInfo.SelectedTab.Text = tabInfo.SelectedTab.Text.Replace("*","");
		}

		public Hashtable GetSettings()
		{
			return GetSettings(new Hashtable());
		}

		/// <summary>
		/// Both child controls write into the same table, which may already hold entries from the
		/// caller.
		/// </summary>
		public Hashtable GetSettings(Hashtable settings)
		{
			fileBox1.GetSettings(settings);
			deviceLoaderCtrl1.GetSettings(settings);
			return settings;
		}

		public void ApplySettings(Hashtable settings)
		{
			fileBox1.ApplySettings(settings);
			deviceLoaderCtrl1.ApplySettings(settings);
			// Reload only after the file box has restored its path, so the source matches the
			// applied settings.
			if ((Loader !=null) && System.IO.File.Exists(fileBox1.Path))
				Loader.LoadSource(fileBox1.Path);
		}

		private void butStop_Click(object sender, System.EventArgs e)
		{
			// This only asks for cancellation; the buttons change state when the loader raises
			// BusyChanged.
			if (loader != null)
				loader.CancelAsync();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.fileBox1 = new VelroRia.Controls.FileBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.butStop = new System.Windows.Forms.Button();
			this.tabInfo = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.textLogBox1 = new VelroRia.Controls.TextLogBox();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.infoHexBoxSurce = new VelroRia.Controls.InfoHexBox();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.infoHexBoxTarget = new VelroRia.Controls.InfoHexBox();
			this.deviceLoaderCtrl1 = new AlertLib.DeviceLoader.DeviceLoaderCtrl();
			this.tableLayoutPanel1.SuspendLayout();
			this.tabInfo.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.SuspendLayout();
			// 
			// fileBox1
			// 
			this.fileBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.fileBox1.Location = new System.Drawing.Point(0, 0);
			this.fileBox1.Name = "fileBox1";
			this.fileBox1.Path = "";
			this.fileBox1.Size = new System.Drawing.Size(792, 29);
			this.fileBox1.TabIndex = 2;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.butStop, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.deviceLoaderCtrl1, 0, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Right;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(678, 29);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(114, 443);
			this.tableLayoutPanel1.TabIndex = 8;
			// 
			// butStop
			// 
			this.butStop.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.butStop.Enabled = false;
			this.butStop.Location = new System.Drawing.Point(3, 415);
			this.butStop.Name = "butStop";
			this.butStop.Size = new System.Drawing.Size(108, 25);
			this.butStop.TabIndex = 36;
			this.butStop.Text = "Stop";
			this.butStop.UseVisualStyleBackColor = true;
			this.butStop.Click += new System.EventHandler(this.butStop_Click);
			// 
			// tabInfo
			// 
			this.tabInfo.Controls.Add(this.tabPage1);
			this.tabInfo.Controls.Add(this.tabPage2);
			this.tabInfo.Controls.Add(this.tabPage3);
			this.tabInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabInfo.Location = new System.Drawing.Point(0, 29);
			this.tabInfo.Name = "tabInfo";
			this.tabInfo.SelectedIndex = 0;
			this.tabInfo.Size = new System.Drawing.Size(678, 443);
			this.tabInfo.TabIndex = 9;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.textLogBox1);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(670, 417);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Information";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// textLogBox1
			// 
			this.textLogBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textLogBox1.Location = new System.Drawing.Point(3, 3);
			this.textLogBox1.Multiline = true;
			this.textLogBox1.Name = "textLogBox1";
			this.textLogBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textLogBox1.Size = new System.Drawing.Size(664, 411);
			this.textLogBox1.TabIndex = 0;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.infoHexBoxSurce);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(670, 417);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Source buffer";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// infoHexBoxSurce
			// 
			this.infoHexBoxSurce.Dock = System.Windows.Forms.DockStyle.Fill;
			this.infoHexBoxSurce.InfoHex = "";
			this.infoHexBoxSurce.Location = new System.Drawing.Point(3, 3);
			this.infoHexBoxSurce.Name = "infoHexBoxSurce";
			this.infoHexBoxSurce.Size = new System.Drawing.Size(664, 411);
			this.infoHexBoxSurce.TabIndex = 1;
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.infoHexBoxTarget);
			this.tabPage3.Location = new System.Drawing.Point(4, 22);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage3.Size = new System.Drawing.Size(670, 417);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "Target buffer";
			this.tabPage3.UseVisualStyleBackColor = true;
			// 
			// infoHexBoxTarget
			// 
			this.infoHexBoxTarget.Dock = System.Windows.Forms.DockStyle.Fill;
			this.infoHexBoxTarget.InfoHex = "";
			this.infoHexBoxTarget.Location = new System.Drawing.Point(3, 3);
			this.infoHexBoxTarget.Name = "infoHexBoxTarget";
			this.infoHexBoxTarget.Size = new System.Drawing.Size(664, 411);
			this.infoHexBoxTarget.TabIndex = 1;
			// 
			// deviceLoaderCtrl1
			// 
			this.deviceLoaderCtrl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.deviceLoaderCtrl1.Loader = null;
			this.deviceLoaderCtrl1.Location = new System.Drawing.Point(3, 3);
			this.deviceLoaderCtrl1.MinimumSize = new System.Drawing.Size(110, 0);
			this.deviceLoaderCtrl1.Name = "deviceLoaderCtrl1";
			this.deviceLoaderCtrl1.Padding = new System.Windows.Forms.Padding(0, 20, 3, 2);
			this.deviceLoaderCtrl1.Size = new System.Drawing.Size(110, 406);
			this.deviceLoaderCtrl1.TabIndex = 6;
			// 
			// DeviceLoaderView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabInfo);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Controls.Add(this.fileBox1);
			this.Name = "DeviceLoaderView";
			this.Size = new System.Drawing.Size(792, 472);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tabInfo.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage1.PerformLayout();
			this.tabPage2.ResumeLayout(false);
			this.tabPage3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

	}
}
