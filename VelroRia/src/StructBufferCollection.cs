using System.ComponentModel;

namespace VelroRia
{
    /// <summary>
    /// Buffer collection class.
    /// </summary>
    public class StructBufferCollection
    {
        /// <summary>
        /// Relative address offset.
        /// </summary>
        private int addressoffset;
        
        /// <summary>
        /// Items.
        /// </summary>
        private readonly BindingList<StructBuffer> items = new BindingList<StructBuffer>();

        /// <summary>
        /// Default constructor.
        /// </summary>
        public StructBufferCollection()
        {
        }

        /// <summary>
        /// Get the collection items.
        /// </summary>
        public BindingList<StructBuffer> Items
        {
            get
            {
                return items;
            }
        }

        /// <summary>
        /// Get total size of collection.
        /// </summary>
        public int Size
        {
            // Set by Populate or CalculateAddress only; other changes to the items leave it stale
            // until one of them runs again.
            get;
            private set;
        }

        /// <summary>
        /// Get/Set relative address in memory.
        /// </summary>
        public int AddressOffset
        {
            get
            {
                return addressoffset;
            }
            set
            {
                addressoffset = value;
                // Each item is placed right after the one before, so changing the offset moves
                // every item.
                CalculateAddress();
            }
        }

        /// <summary>
        /// Populate with items from a template.
        /// </summary>
        /// <param name="n">Number of items.</param>
        /// <param name="template">Template to copy.</param>
        public void Populate(int n, StructBuffer template)
        {
            // Every copy takes the template's size, so n items use n2 * n bytes; e.g. 4 copies of
            // 16 bytes starting at 0x100 sit at 0x100, 0x110, 0x120, 0x130.
            int n2 = template.Size;
            int address = addressoffset;
            // Items are added to any already in the list, but the address starts again at
            // addressoffset and Size counts only the new ones.
            for (int i = 0; i < n; i++)
            {
                //Clone template
                StructBuffer sb = template.Clone() as StructBuffer;
                //Update address
                sb.AddressOffset = address;
                //Add item
                items.Add(sb);
                //Advance address
                address += n2;
            }
            Size = n2 * n;
        }

        /// <summary>
        /// Recalculate relative address.
        /// </summary>
        public void CalculateAddress()
        {
            // Size is the sum of the item sizes, which equals the span because the items sit back
            // to back.
            int s = 0;
            int address = addressoffset;
            //Update addresses below
            for (int i = 0; i < items.Count; i++)
            {
                //Recalculate rest of items
                items[i].AddressOffset = address;
                //Next item address
                address += items[i].Size;
                s += items[i].Size;
            }
            Size = s;
        }
    }
}
