// Stand-in for the Janus WinForms suite: Janus.Windows.GridEX (the grid) on a DataGridView.
//
// Layout string (GridEXLayout.LayoutString, kept in the per-class resx files) is a small XML
// document listing the root table's columns in display order:
//
//   <Layout>
//     <Column Key="StartTime" Caption="Start Time" DataMember="StartTime" FormatString="g" />
//     <Column Key="Dose" Caption="Dose" FormatString="n" Width="80" />
//     <Column Key="Hp10Rate" DataMember="HP10Rate" Visible="False" />
//   </Layout>
//
// Key is required and is the name RootTable.Columns[key] finds the column by. DataMember is the
// bound item's property (default: Key), Caption the header text (default: Key), FormatString the
// .NET format string applied to the values (default: none), Visible True/False (default: True),
// Width in pixels (default: automatic). An empty layout string shows one column per property
// of the bound items. In a .resx <value> the markup is escaped (&lt;Layout&gt;...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Janus.Windows.Common;

namespace Janus.Windows.GridEX
{
    public enum VisualStyle { Standard, Office2003, Office2007, Office2010 }
    public enum InheritableBoolean { Default, True, False }
    public enum SelectionMode { SingleSelection, MultipleSelection }
    public enum EnterKeyBehavior { None, NextCell, TabToNextColumn }
    public enum HideSelection { Highlight, WithoutFocus }
    public enum ImageHorizontalAlignment { Empty, Left, Center, Right }

    /// <summary>
    /// A grid whose columns come from the current layout and whose rows are the bound items, in
    /// list order, so that a row position is the index into the bound list.
    /// </summary>
    public class GridEX : DataGridView, ISupportInitialize, ISupportVisualStyles
    {
        private readonly GridEXLayoutCollection layouts;
        private GridEXLayout currentLayout;
        private GridEXLayout designTimeLayout;
        private InheritableBoolean allowEdit;
        private SelectionMode selectionMode = SelectionMode.SingleSelection;
        private bool columnAutoResize;
        private bool keepSelection;
        private int initializing;

        public GridEX()
        {
            layouts = new GridEXLayoutCollection(this);
            RootTable = new GridEXTable(this);
            SelectedItems = new GridEXSelectedItemCollection(this);
            AlternatingRowFormatStyle = new GridEXFormatStyle();
            AutoGenerateColumns = false;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToOrderColumns = false;
            ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            base.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            base.MultiSelect = false;
            RowHeadersWidth = 24;
            BackgroundColor = SystemColors.Window;
        }

        public InheritableBoolean AllowEdit
        {
            get { return allowEdit; }
            set { allowEdit = value; ReadOnly = value == InheritableBoolean.False; }
        }

        public bool AlternatingColors { get; set; }
        public GridEXFormatStyle AlternatingRowFormatStyle { get; private set; }
        public bool GroupByBoxVisible { get; set; }
        public bool Hierarchical { get; set; }
        public EnterKeyBehavior EnterKeyBehavior { get; set; }
        public HideSelection HideSelection { get; set; }
        public VisualStyle VisualStyle { get; set; }
        public string ColorScheme { get; set; }
        public VisualStyleManager VisualStyleManager { get; set; }

        public bool ColumnAutoResize
        {
            get { return columnAutoResize; }
            set
            {
                columnAutoResize = value;
                AutoSizeColumnsMode = value ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
            }
        }

        public new SelectionMode SelectionMode
        {
            get { return selectionMode; }
            set { selectionMode = value; MultiSelect = value == SelectionMode.MultipleSelection; }
        }

        public GridEXTable RootTable { get; private set; }
        public GridEXSelectedItemCollection SelectedItems { get; private set; }
        public GridEXLayoutCollection Layouts { get { return layouts; } }

        /// <summary>The layout shown when no other layout is made current.</summary>
        public GridEXLayout DesignTimeLayout
        {
            get { return designTimeLayout; }
            set { designTimeLayout = value; ApplyLayout(value); }
        }

        public GridEXLayout CurrentLayout
        {
            get { return currentLayout ?? designTimeLayout; }
            set
            {
                if (value == null || value == currentLayout)
                    return;
                foreach (GridEXLayout layout in layouts)
                    layout.IsCurrentLayout = layout == value;
                currentLayout = value;
                ApplyLayout(value);
            }
        }

        /// <summary>Number of data rows.</summary>
        public new int RowCount { get { return Rows.Count; } }

        /// <summary>Position of the first visible row.</summary>
        public int FirstRow
        {
            get { return Math.Max(FirstDisplayedScrollingRowIndex, 0); }
            set
            {
                if (value >= 0 && value < Rows.Count)
                    FirstDisplayedScrollingRowIndex = value;
            }
        }

        public GridEXRow GetRow(int position)
        {
            return new GridEXRow(position, Rows[position].DataBoundItem);
        }

        /// <summary>Scrolls the rows so that the row at the position is shown.</summary>
        public void EnsureVisible(int position)
        {
            if (position < 0 || position >= Rows.Count || Rows[position].Displayed)
                return;
            int shown = Math.Max(DisplayedRowCount(false), 1);
            FirstDisplayedScrollingRowIndex = position < FirstRow ? position : Math.Max(position - shown + 1, 0);
        }

        /// <summary>
        /// The selected rows as text: a line of the visible columns' captions, then one line per
        /// selected row in row order, cells separated by tabs, values formatted with the column's
        /// FormatString. Each line ends with a carriage return; a cell holding a tab, line break or
        /// quote is quoted.
        /// </summary>
        public string GetClipString()
        {
            List<GridEXColumn> columns = new List<GridEXColumn>();
            foreach (GridEXColumn column in RootTable.Columns)
                if (column.Visible)
                    columns.Add(column);
            columns.Sort((a, b) => a.GridColumn.DisplayIndex.CompareTo(b.GridColumn.DisplayIndex));

            StringBuilder text = new StringBuilder();
            AppendClipLine(text, columns.ConvertAll(column => column.Caption));
            foreach (GridEXSelectedItem item in SelectedItems)
            {
                DataGridViewRow row = Rows[item.Position];
                AppendClipLine(text, columns.ConvertAll(column => column.Format(row.Cells[column.GridColumn.Index].Value)));
            }
            return text.ToString();
        }

        private static void AppendClipLine(StringBuilder text, List<string> cells)
        {
            for (int i = 0; i < cells.Count; i++)
            {
                string cell = cells[i] ?? string.Empty;
                if (cell.IndexOfAny(new[] { '\t', '\r', '\n', '"' }) >= 0)
                    cell = "\"" + cell.Replace("\"", "\"\"") + "\"";
                if (i > 0)
                    text.Append('\t');
                text.Append(cell);
            }
            text.Append('\r');
        }

        /// <summary>
        /// Mono's grid binds its rows again when its window is created, the first time it is shown,
        /// and selects the first row: the rows selected before stay selected, without SelectionChanged.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            List<GridEXSelectedItem> selected = new List<GridEXSelectedItem>(SelectedItems);
            keepSelection = true;
            base.OnHandleCreated(e);
            ClearSelection();
            foreach (GridEXSelectedItem item in selected)
                SelectedItems.Add(item.Position);
            keepSelection = false;
        }

        /// <summary>
        /// When the bound list is replaced, Mono's grid goes back to the list's old position, which
        /// Mono's CurrencyManager keeps, and fails when the new list is shorter: the position is
        /// moved onto the new list's last row first (its setter would read the old item).
        /// </summary>
        protected override void OnRowsRemoved(DataGridViewRowsRemovedEventArgs e)
        {
            BindingManagerBase manager = DataSource == null ? null : BindingContext[DataSource, DataMember];
            if (manager != null && manager.Count > 0 && manager.Position >= manager.Count)
                typeof(CurrencyManager).GetField("listposition", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, manager.Count - 1);
            base.OnRowsRemoved(e);
        }

        /// <summary>A right click opens the context menu on the selected rows: it selects nothing.</summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                base.OnMouseDown(e);
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            if (!keepSelection)
                base.OnSelectionChanged(e);
        }

        /// <summary>Rebuilds the columns from the layout string and binds the layout's data source.</summary>
        private void ApplyLayout(GridEXLayout layout)
        {
            if (layout == null)
                return;
            if (layout.DataSource != null && layout.DataSource != DataSource)
                DataSource = layout.DataSource;
            object dataSource = DataSource;
            // Columns bind to their data members when the data source is assigned.
            DataSource = null;
            Columns.Clear();
            RootTable.Columns.Reset();
            foreach (GridEXColumn column in GridEXLayout.ParseColumns(layout.LayoutString))
                RootTable.Columns.Add(column);
            if (RootTable.Columns.Count == 0 && dataSource != null)
            {
                foreach (PropertyDescriptor property in ListBindingHelper.GetListItemProperties(dataSource))
                    RootTable.Columns.Add(new GridEXColumn(property.Name) { DataMember = property.Name });
            }
            DataSource = dataSource;
        }

        void ISupportInitialize.BeginInit()
        {
            initializing++;
        }

        void ISupportInitialize.EndInit()
        {
            if (--initializing > 0)
                return;
            if (AlternatingColors)
                AlternatingRowsDefaultCellStyle.BackColor = AlternatingRowFormatStyle.BackColor.IsEmpty ? SystemColors.ControlLight : AlternatingRowFormatStyle.BackColor;
            if (RootTable.Columns.Count == 0)
                ApplyLayout(CurrentLayout ?? new GridEXLayout());
        }
    }

    public class GridEXFormatStyle
    {
        public Color BackColor { get; set; }
    }

    public class GridEXLayout
    {
        public string Key { get; set; }
        public string LayoutString { get; set; }
        public object DataSource { get; set; }
        public bool IsCurrentLayout { get; set; }

        /// <summary>Reads the columns of a layout string (format: see the top of this file).</summary>
        internal static List<GridEXColumn> ParseColumns(string layoutString)
        {
            List<GridEXColumn> columns = new List<GridEXColumn>();
            if (string.IsNullOrEmpty(layoutString))
                return columns;
            XmlDocument document = new XmlDocument();
            document.LoadXml(layoutString);
            foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("Column"))
            {
                GridEXColumn column = new GridEXColumn(element.GetAttribute("Key"));
                if (element.HasAttribute("DataMember"))
                    column.DataMember = element.GetAttribute("DataMember");
                if (element.HasAttribute("Caption"))
                    column.Caption = element.GetAttribute("Caption");
                if (element.HasAttribute("FormatString"))
                    column.FormatString = element.GetAttribute("FormatString");
                if (element.HasAttribute("Visible"))
                    column.Visible = bool.Parse(element.GetAttribute("Visible"));
                if (element.HasAttribute("Width"))
                    column.Width = int.Parse(element.GetAttribute("Width"), CultureInfo.InvariantCulture);
                columns.Add(column);
            }
            return columns;
        }
    }

    public class GridEXLayoutCollection : Collection<GridEXLayout>
    {
        private readonly GridEX grid;

        internal GridEXLayoutCollection(GridEX grid)
        {
            this.grid = grid;
        }

        public GridEXLayout this[string key]
        {
            get
            {
                foreach (GridEXLayout layout in this)
                    if (layout.Key == key)
                        return layout;
                return null;
            }
        }

        public void AddRange(GridEXLayout[] layouts)
        {
            foreach (GridEXLayout layout in layouts)
                Add(layout);
        }

        protected override void InsertItem(int index, GridEXLayout item)
        {
            base.InsertItem(index, item);
            if (item.IsCurrentLayout)
                grid.CurrentLayout = item;
        }
    }

    public class GridEXTable
    {
        internal GridEXTable(GridEX grid)
        {
            Columns = new GridEXColumnCollection(grid);
        }

        public GridEXColumnCollection Columns { get; private set; }
    }

    public class GridEXColumnCollection : IEnumerable<GridEXColumn>
    {
        private readonly GridEX grid;
        private readonly List<GridEXColumn> columns = new List<GridEXColumn>();

        internal GridEXColumnCollection(GridEX grid)
        {
            this.grid = grid;
        }

        public int Count { get { return columns.Count; } }

        /// <summary>
        /// The column with the key. A key the layout does not hold gets a new column bound to the
        /// data member of that name, so that captions can be set before the data is bound.
        /// </summary>
        public GridEXColumn this[string key]
        {
            get
            {
                foreach (GridEXColumn column in columns)
                    if (column.Key == key)
                        return column;
                GridEXColumn added = new GridEXColumn(key);
                Add(added);
                return added;
            }
        }

        internal void Add(GridEXColumn column)
        {
            columns.Add(column);
            grid.Columns.Add(column.GridColumn);
        }

        internal void Reset()
        {
            columns.Clear();
        }

        public IEnumerator<GridEXColumn> GetEnumerator()
        {
            return columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>A layout column, shown by a text column of the grid.</summary>
    public class GridEXColumn
    {
        private string formatString;

        internal GridEXColumn(string key)
        {
            GridColumn = new DataGridViewTextBoxColumn();
            GridColumn.Name = key;
            GridColumn.HeaderText = key;
            GridColumn.DataPropertyName = key;
            GridColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
        }

        internal DataGridViewColumn GridColumn { get; private set; }

        public string Key { get { return GridColumn.Name; } }
        public string DataMember { get { return GridColumn.DataPropertyName; } set { GridColumn.DataPropertyName = value; } }
        public string Caption { get { return GridColumn.HeaderText; } set { GridColumn.HeaderText = value; } }
        public bool Visible { get { return GridColumn.Visible; } set { GridColumn.Visible = value; } }
        public int Width { get { return GridColumn.Width; } set { GridColumn.Width = value; } }

        public string FormatString
        {
            get { return formatString; }
            set
            {
                formatString = value;
                GridColumn.DefaultCellStyle.Format = value;
                GridColumn.DataGridView?.InvalidateColumn(GridColumn.Index);
            }
        }

        internal string Format(object value)
        {
            IFormattable formattable = value as IFormattable;
            if (formattable != null && !string.IsNullOrEmpty(formatString))
                return formattable.ToString(formatString, CultureInfo.CurrentCulture);
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }

    public class GridEXRow
    {
        internal GridEXRow(int position, object dataRow)
        {
            Position = position;
            DataRow = dataRow;
        }

        public int Position { get; private set; }
        /// <summary>The bound item shown in the row.</summary>
        public object DataRow { get; private set; }
    }

    public class GridEXSelectedItem
    {
        internal GridEXSelectedItem(int position)
        {
            Position = position;
        }

        public int Position { get; private set; }
    }

    /// <summary>The selected rows of the grid, in row order.</summary>
    public class GridEXSelectedItemCollection : IEnumerable<GridEXSelectedItem>
    {
        private readonly GridEX grid;

        internal GridEXSelectedItemCollection(GridEX grid)
        {
            this.grid = grid;
        }

        public int Count { get { return grid.SelectedRows.Count; } }

        public GridEXSelectedItem this[int index] { get { return Positions()[index]; } }

        /// <summary>Selects the row at the position.</summary>
        public void Add(int position)
        {
            grid.Rows[position].Selected = true;
        }

        public void Clear()
        {
            grid.ClearSelection();
        }

        private List<GridEXSelectedItem> Positions()
        {
            List<int> positions = new List<int>();
            foreach (DataGridViewRow row in grid.SelectedRows)
                positions.Add(row.Index);
            positions.Sort();
            return positions.ConvertAll(position => new GridEXSelectedItem(position));
        }

        public IEnumerator<GridEXSelectedItem> GetEnumerator()
        {
            return Positions().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
