using System;
using System.ComponentModel;
using System.IO;

namespace VelroRia
{
    /// <summary>
    /// Struct buffer class.
    /// </summary>
    public class StructBuffer : ICloneable
    {
        /// <summary>
        /// Original source.
        /// </summary>
        string sourcestring;
        
        /// <summary>
        /// Skip list changed events.
        /// </summary>
        bool skipListChanged;
        
        /// <summary>
        /// Address offset.
        /// </summary>
        int addressoffset;
        
        /// <summary>
        /// Items.
        /// </summary>
        readonly BindingList<StructItem> items = new BindingList<StructItem>();

        //========================= PROPERTIES ==========================
        
        /// <summary>
        /// Get the size of the buffer in memory.
        /// </summary>
        public int Size { get; private set; }
        
        /// <summary>
        /// Get the address of the buffer in memory.
        /// </summary>
        public int Address { get; private set; }
        
        /// <summary>
        /// Get the formatted address of the buffer in memory.
        /// </summary>
        public string BinAddress { get { return string.Format("0x{0:x4}", Address); } }
        
        /// <summary>
        /// Get/Set address offset.
        /// </summary>
        public int AddressOffset
        {
            get { return addressoffset; }
            set
            {
                addressoffset = value;
                CalculateAddress();
            }
        }

        /// <summary>
        /// Find a specific item by key.
        /// </summary>
        /// <param name="key">Key (index) of item.</param>
        /// <returns>Value of item, empty string if not found.</returns>
        public string this[string key]
        {
            get
            {
                try
                {
                    // A key that is not a number or is out of range is caught and gives an empty
                    // string.
                    var n = int.Parse(key);
                    return items[n].ValueString;
                }
                catch { }
                return "";
            }
        }

        /// <summary>
        /// Get original source string.
        /// </summary>
        public string SourceString
        {
            get
            {
                // Built again from the items on each read, one line per item, so it always matches
                // the current list.
                sourcestring = "";
                foreach (var si in items)
                {
                    if (!string.IsNullOrEmpty(sourcestring)) sourcestring += Environment.NewLine;
                    sourcestring += si.SourceString;
                }
                return sourcestring;
            }
            private set { sourcestring = value; }
        }

        //========================== METHODS ============================
        
        /// <summary>
        /// Default constructor.
        /// </summary>
        public StructBuffer()
        {
            items.ListChanged += items_ListChanged;
        }

        /// <summary>
        /// Recalculate address when items are changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void items_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Bulk changes set skipListChanged and call CalculateAddress once at the end, rather
            // than once per change.
            if (!skipListChanged)
                CalculateAddress();
        }

        /// <summary>
        /// Load source file.
        /// </summary>
        /// <param name="filenam">File path.</param>
        public void LoadSource(string filenam)
        {
            var lines = (string[])null;
            //Go easy on the ListChanged code
            skipListChanged = true;
            try
            {
                // An unreadable file leaves lines null, so the current items are kept as they are.
                lines = File.ReadAllLines(filenam);
            }
            catch { }
            if (lines != null)
            {
                //Clear previous content
                items.Clear();
                foreach (var s in lines)
                {
                    // Each line of the file becomes one item; the -1 is passed through to
                    // StructItem as it stands.
                    var si = new StructItem(s, -1);
                    items.Add(si);
                }
            }
            skipListChanged = false;
            CalculateAddress();
        }

        /// <summary>
        /// Recalculate items addresses.
        /// </summary>
        public void CalculateAddress()
        {
            //Recalculate rest of items
            Address = -1;
            Size = 0;
            // Setting item addresses may raise ListChanged; the flag stops that from calling this
            // method again.
            skipListChanged = true;
            if (items != null)
            {
                int s = 0, address = AddressOffset;
                foreach (var si in items)
                {
                    si.AddressOffset = AddressOffset;
                    // Each item is given the end of the one before as its default place, so items
                    // with no fixed address follow on.
                    si.DefaultAddress = address;
                    //Save address
                    if (Address < 0 && si.IsValid)
                        Address = si.Address;
                    //Next field address
                    address = si.Address + si.Size;
                    //Save size
                    if (si.IsValid)
                        s = si.Address + si.Size;
                }
                // Size runs from the first valid item to the end of the last valid one, counting
                // any gaps; e.g. items at 0x10 (4 bytes) and 0x20 (2 bytes) give Size 0x12.
                if (Address >= 0 && s > Address)
                    Size = s - Address;
            }
            skipListChanged = false;
        }

        /// <summary>
        /// Move item up one step.
        /// </summary>
        /// <param name="i">Index of item.</param>
        /// <returns>Updated index.</returns>
        public int MoveUp(int i)
        {
            if (i > 0 && i < items.Count)
            {
                var item = items[i];
                items.RemoveAt(i);
                items.Insert(i - 1, item);
                return i - 1;
            }
            // -1 means nothing moved: the first item, or an index out of range.
            return -1;
        }

        /// <summary>
        /// Move item down one step.
        /// </summary>
        /// <param name="i">Index of item.</param>
        /// <returns>Updated index.</returns>
        public int MoveDown(int i)
        {
            if (i >= 0 && i < items.Count - 1)
            {
                var item = items[i];
                items.RemoveAt(i);
                items.Insert(i + 1, item);
                return i + 1;
            }
            return -1;
        }

        /// <summary>
        /// Insert item at index.
        /// </summary>
        /// <param name="i">Index.</param>
        /// <param name="item">Item instance.</param>
        /// <returns>Record index.</returns>
        public int Insert(int i, StructItem item)
        {
            if (i >= 0 && i < items.Count)
            {
                items.Insert(i, item);
                return i;
            }
            // An index that is out of range, including Count itself, appends the item instead.
            items.Add(item);
            return items.Count - 1;
        }

        /// <summary>
        /// Get the underlying items.
        /// </summary>
        public BindingList<StructItem> Items
        {
            get
            {
                return items;
            }
        }

        /// <summary>
        /// Read/write values to memory.
        /// </summary>
        public MemoryBuffer MemmoryBuffer
        {
            get
            {
                var mbf = new MemoryBuffer();
                var mse = (MemorySegment)null;
                //Append to the memory buffer
                foreach (var si in Items)
                {
                    if (si.IsValid)
                    {
                        //Do we have a continous memoryblock
                        if (mse == null || mse.Address + mse.Size != si.Address)
                        {
                            mse = new MemorySegment();
                            mbf.Add(mse);
                            mse.Address = si.Address;
                            mse.Write(Math.Max(mse.Size, 0), 0, si.Size, si.Binary);
                        }
                        else
                        {
                            mse.Write(Math.Max(mse.Size, 0), 0, si.Size, si.Binary);
                        }
                    }
                }
                return mbf;
            }
            set
            {
                //Go easy on the ListChanged code
                skipListChanged = true;
                if(value != null)
                {
                    foreach (var si in Items)
                    {
                        if (si.IsValid)
                        {
                            // Only items whose bytes come back are updated; if the read gives null
                            // the old value stays.
                            var b = value.Read(si.Address, si.Size);
                            if (b != null)
                                si.Binary = b;
                        }
                    }
                }
                skipListChanged = false;
            }
        }

        /// <summary>
        /// Clone function.
        /// </summary>
        /// <returns>Clone instance.</returns>
        public object Clone()
        {
            var sb = new StructBuffer();
            foreach (var si in Items)
                sb.Items.Add(si.Clone() as StructItem);
            // Set last so the cloned items get their addresses all at once from the copied offset.
            sb.AddressOffset = AddressOffset;
            return sb;
        }
    }
}
