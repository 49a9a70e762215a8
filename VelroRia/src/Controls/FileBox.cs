/*
 * A path picker user control: the user types into or picks from a combo box, or opens a file or
 * folder dialog with the button, and the chosen text is kept in the path field and announced
 * through PathChanged. StorePath pushes the current path onto a most-recent-first history, which
 * refreshhistory copies into the combo's items. GetSettings and ApplySettings move that history in
 * and out of a Hashtable under the keys path0, path1 and so on. Methods that touch the combo
 * marshal themselves onto its thread with Invoke, and the onpathchangedevent flag silences
 * PathChanged while the item list is rebuilt. Ticking the check box disables path entry.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Collections;

namespace VelroRia.Controls
{
	public partial class FileBox : UserControl
	{
        /// <summary>
        /// Passed to OpenFileDialog.CheckFileExists when the file dialog opens; the folder dialog
        /// does not use it.
        /// </summary>
        private bool checkfileexists;
        private const string FileDialogText = "Select a file";
        private const string FolderDialogText = "Select a folder";

        /// <summary>
        /// Parameterless and single-int delegates matching the methods below, so each method can
        /// re-invoke itself through cbxPath.Invoke when it is called off the combo's thread.
        /// </summary>
        private delegate void _getpath_();
        private delegate void _setpath_();
        private delegate void _refreshhistory_();
        private delegate void _SelectRecentPath_(int index);
        public enum FileBoxStyle { Files, Folders}
        private FileBoxStyle style = FileBoxStyle.Files;
        /// <summary>
        /// Holds the newest path first and is capped at five entries until MaxRecentFiles changes
        /// the limit.
        /// </summary>
        private RecentFiles recentfiles = new RecentFiles(5);
        private string filter = "";
        private string initialpath = "";
        private string path = "";
        /// <summary>
        /// Cleared by refreshhistory while it rebuilds the combo items, so the SelectedIndexChanged
        /// this triggers still updates path but raises no PathChanged.
        /// </summary>
        private bool onpathchangedevent = true;

        //history classed derived from generic list
        private class RecentFiles : List<string>
        {
            /// <summary>
            /// Upper bound on Count; assigning it through MaxSize also trims the list.
            /// </summary>
            int maxsize;
            /// <summary>
            /// The base constructor only reserves capacity; MaxSize sets the actual limit.
            /// </summary>
            public RecentFiles( int size) : base(size)
            {
                MaxSize = size;
            }

            /// <summary>
            /// Writes the entries in list order under the keys path0, path1 and so on into the
            /// given table and returns that same table; Hashtable.Add throws if the table already
            /// holds one of those keys.
            /// </summary>
            public Hashtable MergeHashtable(Hashtable ht)
            {

                for (int i = 0; i < this.Count; i++)
                {
                    ht.Add("path" + i, this[i]);
                }
                return ht;
            }
            public Hashtable AsHashtable
            {
                get { return MergeHashtable(new Hashtable(this.Count)); }
                set
                {
                    // Reads path0, path1 and so on until a key is missing or the index reaches the
                    // table's Count, so a table with path0, path1 and path3 loads only the first
                    // two.
                    Clear();
                    for (int i = 0; i < value.Count && value.ContainsKey("path" + i); i++)
                    {
                        Add(value["path" + i].ToString());
                    }
                }
            }
            public int MaxSize
            {
                get
                {
                    return maxsize;
                }
                set
                {
                    // Trimming removes from the end, so the oldest entries go first.
                    maxsize = value;
                    while (this.Count > maxsize)
                    {
                        this.RemoveAt(this.Count - 1);
                    }
                }
            }
            /// <summary>
            /// Moves path to the front: every equal entry is removed, the path is inserted at index
            /// 0 and the list is trimmed to maxsize. Returns false when the path was already
            /// present. With [a, b, c] and a limit of 3, Store(b) gives [b, a, c] and false, while
            /// Store(d) gives [d, a, b] and true.
            /// </summary>
            public bool Store(string path)
            {
                bool added = true;
                for (int i = 0; i < Count; i++)
                {
                    // string.Compare is case-sensitive, so paths that differ only in letter case
                    // stay separate entries.
                    if (string.Compare(path, this[i]) == 0)
                    {
                        // The post-decrement keeps i on the slot the next element shifts into, so
                        // adjacent duplicates are not skipped.
                        RemoveAt(i--);
                        added = false;
                    }
                }
                Insert(0,path);
                // Reassigning the limit runs the trim loop after the insert.
                MaxSize = maxsize;
                return added;
            }
        }

        #region Wrapped open file dialogs
        //class wraps the folder name editors classes "copy/pasted" from ms sources.  why is this class internal in system.windows.forms???
        private class OpenFolderDialog : System.Windows.Forms.Design.FolderNameEditor
        {
            /// <summary>
            /// The folder browser is a nested type of FolderNameEditor, reached by deriving from
            /// it; the wrapper exposes only showing the dialog, the chosen path and the
            /// description.
            /// </summary>
            private System.Windows.Forms.Design.FolderNameEditor.FolderBrowser fdlg;

            public OpenFolderDialog()
            {
                this.fdlg = new System.Windows.Forms.Design.FolderNameEditor.FolderBrowser();
                base.InitializeDialog(this.fdlg);
                // ShowTextBox adds an edit box in which a folder path can be typed.
                this.fdlg.Style = System.Windows.Forms.Design.FolderNameEditor.FolderBrowserStyles.ShowTextBox;
            }

            public DialogResult ShowDialog() { return this.fdlg.ShowDialog(); }

            public string FolderName
            {
                get { return this.fdlg.DirectoryPath; }
            }

            public string Description
            {
                get { return this.fdlg.Description; }
                set { this.fdlg.Description = value; }
            }
        }
        #endregion

        /// <summary>
        /// Handlers are attached after InitializeComponent because the child controls exist only
        /// once it has run.
        /// </summary>
        public FileBox()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();

			chkBox.CheckedChanged += new System.EventHandler(this.chkBox_CheckedChanged);
			butOpenDialog.Click += new System.EventHandler(this.butOpenDialog_Click);
            cbxPath.SelectedIndexChanged += new System.EventHandler(cbxPath_SelectedIndexChanged);
            cbxPath.LostFocus += new System.EventHandler(cbxPath_LostFocus);
		}

		#region Properties
        [Category("Custom settings")]
        [Description("Gets or set a value indicating whether the CheckBox is in the checked state")]
		[DefaultValue(false)]
		public bool Checked
		{
			get { return chkBox.Checked; }
			set { chkBox.Checked = value; }
		}
		/// <summary>
		/// Hides Control.Enabled and switches only the combo and the button, so the check box stays
		/// usable; the getter reports the combo's state.
		/// </summary>
		public new bool Enabled
		{
			get
			{
				return cbxPath.Enabled;
			}
			set
			{
				butOpenDialog.Enabled = cbxPath.Enabled = value;
			}
		}
        [Category("Custom settings")]
        [Description("Check boxt text.")]
		[DefaultValue("")]
		public string CheckBoxText
		{
			get
			{
				return chkBox.Text;
			}
			set
			{
				chkBox.Text = value;
			}
		}
        /// <summary>
        /// Read only when the button is clicked, to choose between the folder dialog and the file
        /// dialog.
        /// </summary>
        [Category("Custom settings")]
        [Description("Select if Files or Folders should be selected.")]
        [DefaultValue(FileBoxStyle.Files)]
        public FileBoxStyle Style
        {
            get { return style; }
            set { style = value; }
        }
        [Category("Custom settings")]
        [Description("Gets or sets a value indicating whether the dialog box displays a warning if the user specifies a file name that does not exist. ")]
        [DefaultValue(false)]
        public bool CheckFileExists
        {
            get { return checkfileexists; }
            set { checkfileexists = value; }
        }
        /// <summary>
        /// An empty value makes the dialogs fall back to the FileDialogText or FolderDialogText
        /// caption.
        /// </summary>
        [Category("Custom settings")]
        [Description("Text/Title to show in open file or folder dialog")]
        [DefaultValue("")]
        public string DialogText
        {
            get { return dialogtext; }
            set { dialogtext = value; }
        }
        private string dialogtext = "";
        [Category("Custom settings")]
        [Description("Gets or sets the initial directory displayed by the dialog box.")]
		[DefaultValue("")]
		public string InitialPath
		{
			get
			{
				return initialpath;
			}
			set
			{
				initialpath = value;
			}
		}
		/// <summary>
		/// Assigned unchanged to OpenFileDialog.Filter, which throws if the string is not in
		/// description|pattern form; an empty string shows all files.
		/// </summary>
		[Category("Custom settings")]
        [Description("Gets or sets the current file name filter string, which determines the choices that appear in the \"Save as file type\" or \"Files of type\" box in the dialog box. ")]
		[DefaultValue("")]
		public string Filter
		{
			get
			{
				return filter;
			}
			set
			{
				filter = value;
			}
		}
        /// <summary>
        /// Lowering the limit drops the oldest stored paths at once; the combo items keep the old
        /// list until refreshhistory runs from StorePath or ApplySettings.
        /// </summary>
        [Category("Custom settings")]
        [Description("Max number of recent files in history")]
        [DefaultValue(5)]
        public int MaxRecentFiles
        {
            get
            {
                return recentfiles.MaxSize;
            }
            set
            {
                recentfiles.MaxSize = value;
            }
        }
		#endregion

		#region Events
        [Category("Specific events")]
        [Description("Occures whenever the Path property is changed")]
        public event EventHandler PathChanged;
        /// <summary>
        /// Skipped while onpathchangedevent is false; handlers receive null as the EventArgs.
        /// </summary>
        protected virtual void OnPathChanged()
        {
            if (PathChanged != null && onpathchangedevent)
            {
                PathChanged(this, null);
            }
        }

        [Category("Specific events")]
        [Description("Occures whenever the Checked property is changed")]
        public event EventHandler CheckedChanged;
        /// <summary>
        /// Raised from chkBox_CheckedChanged before the path controls are enabled or disabled, also
        /// with null EventArgs.
        /// </summary>
        protected virtual void OnCheckedChange()
        {
            if (CheckedChanged != null)
            {
                CheckedChanged(this, null);
            }
        }
		#endregion

        #region Invoked property getters and setters
        /// <summary>
        /// Copies the combo text into path, re-entering itself on the combo's thread through a
        /// blocking Invoke when needed.
        /// </summary>
        private void getpathtext()
        {
            if (cbxPath.InvokeRequired)
            {
                cbxPath.Invoke(new _getpath_(getpathtext));
            }
            else
            {
                path = cbxPath.Text;
            }
        }
        /// <summary>
        /// The reverse of getpathtext: pushes path into the combo text on the combo's thread.
        /// </summary>
        private void setpathtext()
        {
            if (cbxPath.InvokeRequired)
            {
                cbxPath.Invoke(new _setpath_(setpathtext));
            }
            else
            {
                cbxPath.Text = path;
            }
        }
        /// <summary>
        /// The setter stores the value, shows it in the combo and raises PathChanged even when the
        /// value is unchanged; it does not add the path to the history.
        /// </summary>
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
                setpathtext();
                OnPathChanged();
            }
        }
        /// <summary>
        /// Rebuilds the combo items from the history and selects item 0, which sets path to the
        /// newest entry through cbxPath_SelectedIndexChanged while PathChanged is muted.
        /// </summary>
        private void refreshhistory()
        {
            if (cbxPath.InvokeRequired)
            {
                cbxPath.Invoke(new _refreshhistory_(refreshhistory));
            }
            else
            {
                onpathchangedevent = false;
                cbxPath.Items.Clear();
                foreach (var p in recentfiles)
                {
                    cbxPath.Items.Add(p);
                }
                if (cbxPath.Items.Count > 0)
                {
                    cbxPath.SelectedIndex = 0;
                }
                onpathchangedevent = true;
            }
        }
        /// <summary>
        /// Indexes at or past the item count are ignored, and reselecting the current index does
        /// nothing, so PathChanged fires only when the selection really moves.
        /// </summary>
        public void SelectRecentPath(int index)
        {
            if (cbxPath.InvokeRequired)
            {
                cbxPath.Invoke(new _SelectRecentPath_(SelectRecentPath),new object[]{index});
            }
            else
            {
                if (index < cbxPath.Items.Count)
                {
                    if (cbxPath.SelectedIndex != index)
                    {
                        cbxPath.SelectedIndex = index;
                    }
                }
            }
        }
        /// <summary>
        /// Counts stored history entries, which can differ from the combo items until the next
        /// refresh.
        /// </summary>
        public int RecentPathsCount
        {
            get
            {
                return recentfiles.Count;
            }
        }
        /// <summary>
        /// The current path goes to the top of the history, and the combo list is rebuilt with it
        /// selected.
        /// </summary>
        public void StorePath()
        {
            this.recentfiles.Store(path);
            refreshhistory();
        }
        #endregion
        #region Buttons
		/// <summary>
		/// On confirmation both branches end the same way: path is set, shown in the combo and
		/// PathChanged is raised; the history stays unchanged until StorePath.
		/// </summary>
		private void butOpenDialog_Click(object sender, EventArgs e)
		{
			if (style == FileBoxStyle.Folders)
			{
				OpenFolderDialog fd = new OpenFolderDialog();
                fd.Description = (dialogtext.Length>0)? dialogtext: FolderDialogText;
				// Any result other than Cancel is taken as a choice.
				if (fd.ShowDialog() != DialogResult.Cancel)
				{
					this.Path = fd.FolderName;
				}
			}
			else
			{
				OpenFileDialog of = new OpenFileDialog();
				// An empty InitialPath leaves the dialog's own starting directory.
				if (initialpath.Length > 0)
				{
					of.InitialDirectory = initialpath;
				}
				of.AddExtension = true;
				of.CheckFileExists = checkfileexists;
				of.FileName = "";
                of.Title = (dialogtext.Length > 0) ? dialogtext : FileDialogText;
				of.Filter = filter;
				// FilterIndex is one-based, so the first pair in Filter is preselected.
				of.FilterIndex = 1;
				if (of.ShowDialog() != DialogResult.Cancel)
				{
					// Get the full name of the file
					path = of.FileName;
                    setpathtext();
					OnPathChanged();
				}
			}
		}
        #endregion
        #region Events
        private void chkBox_CheckedChanged(object sender, System.EventArgs e)
		{
            OnCheckedChange();
			// Ticking the box disables path entry and the button; unticking enables them again.
			Enabled = !chkBox.Checked;
		}
        private void cbxPath_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Items.Clear drops the selection and raises this with no selected item.
            if (cbxPath.SelectedItem == null)
                return;
            // Handles both picks by the user and the selection set by refreshhistory or
            // SelectRecentPath.
            path = cbxPath.SelectedItem.ToString();
            OnPathChanged();
        }
        /// <summary>
        /// Commits typed text when focus leaves the combo, raising PathChanged only if the text
        /// differs from the stored path.
        /// </summary>
        private void cbxPath_LostFocus(object sender, EventArgs e)
        {
            if (path != cbxPath.Text)
            {
                path = cbxPath.Text;
                OnPathChanged();
            }
        }
        #endregion
        #region Settings
        /// <summary>
        /// Returns a new table holding the history as path0, path1 and so on, newest first.
        /// </summary>
        public Hashtable GetSettings()
        {
            return GetSettings(new Hashtable());
        }
        /// <summary>
        /// Adds the history keys to a caller's table so other settings can travel in the same
        /// table; that table must not already contain those keys.
        /// </summary>
        public Hashtable GetSettings(Hashtable settings)
        {
            return recentfiles.MergeHashtable(settings);
        }
        /// <summary>
        /// A null table keeps the current history; the combo is rebuilt either way, which selects
        /// the newest entry.
        /// </summary>
        public void ApplySettings(Hashtable settings)
        {
            if (settings != null)
            {
                recentfiles.AsHashtable = settings;
            }
            refreshhistory();
        }
        #endregion
	}
}
