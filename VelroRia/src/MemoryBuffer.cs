using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace VelroRia
{

    /// <summary>
    /// A list of memory segments with a fixed boundary, which forwards each segment's RefreshTarget
    /// as its own event. Add hides List.Add, so adding through a List&lt;MemorySegment&gt;
    /// reference, AddRange or Insert does not subscribe the handler.
    /// </summary>
    public class MemoryBuffer:List<MemorySegment>
    {
        #region members
        /// <summary>
        /// Set only by the constructors, (0, 0) by default. Adding segments never changes it; Size
        /// reports the memory actually held.
        /// </summary>
        private AddressRange boundary;
        RefreshTargetHandeler segmentrefreshtargethandeler;
        #endregion
        #region constructors
        public MemoryBuffer():base()
        {
            // denna hantera refresh events från alla MemorySegments och i MemoryBuffret cellsens owner som är satt till sig själv
            // och vidaredelegerar händelsen 
            segmentrefreshtargethandeler = new RefreshTargetHandeler(segment_RefreshTarget);
            // om inte satt
            if (boundary == null)
                boundary = new AddressRange(0, 0);
        }
        // constructör med startadress och storlek
        public MemoryBuffer(int startaddress, int size):this()
        {
            // Replaces the (0, 0) boundary that this() set.
            boundary = new AddressRange( startaddress,  size);
            
        }
        #endregion
        #region Metoder som skiljer sig från ursprungliga list metoderna 
        public void Add(MemorySegment item)
        {
           Add(item, true);
        }
        /// <summary>
        /// With handlerefreshtarget false the segment's events are not forwarded.
        /// </summary>
        public void Add(MemorySegment item, bool handlerefreshtarget)
        {
            // anropa ursprungsmetoden
            base.Add(item);
            // identifiera händelser som kommer från alla MemorySegment i listan i MemoryBufferklassen
            if (handlerefreshtarget)
                item.RefreshTarget += this.segmentrefreshtargethandeler;
        }
        #endregion
        #region metoder som kopplar samman all minnesrelaterede segment som finns delegerar refresh händelser från 
        // underliggande minnessegment
        public event RefreshTargetHandeler RefreshTarget;
        protected virtual void OnRefreshTarget(RefreshTargetEventArgs e)
        {
             if (RefreshTarget != null)
             RefreshTarget(this, e);
        }

        public void RefreshTargetContent()
        {
            // A null argument stands for the whole buffer rather than one segment.
            OnRefreshTarget(null);
        }
        /// <summary>
        /// The argument is null when the sender is not a MemorySegment.
        /// </summary>
        private void segment_RefreshTarget(object sender, RefreshTargetEventArgs e)
        {
            // vrid sender till typen MemorySegment
            OnRefreshTarget(new  RefreshTargetEventArgs(sender as MemorySegment));
        }

        public event System.EventHandler RefreshContent;
        /// <summary>
        /// Segments are refreshed before the listeners run, so listeners see refreshed segments.
        /// </summary>
        protected virtual void OnRefreshContent(EventArgs e)
        {
            // Synkronisera alla MemorySegmnet
            foreach (MemorySegment m in this)
                m.RefreshClientContent();
            if (RefreshContent != null)
                RefreshContent(this, e);
        }

        public void RefreshClientContent()
        {
            OnRefreshContent(null);
        }
        #endregion
        #region Properties

        /// <summary>
        /// Returline boundary of minnesdata samlad i buffert
        /// </summary>
        public  AddressRange Boundary { get { return boundary; } }
        /// <summary>
        /// Minnessegment synkroniseras då alla stycken är synkroniserade
        /// </summary>
        public bool Synchronized
        {
            // Returns true for an empty buffer.
            get
            {
                // Alla MemoryDump instanser listan måste ligga i synk för att 
                // return värdet ska bli sant
                bool s = true;
                foreach (MemorySegment m in this)
                    s &= m.Synchronized;
                return s;
            }
            set
            {
                // Synkronisera alla
                foreach (MemorySegment m in this)
                    m.Synchronized = value;
            }
        }
        /// <summary>
        /// Returnerar den faktiska storleken av underliggande minne , ej boundary
        /// </summary>
        public int Size
        {
            // Adds up segment sizes regardless of address. For example, segments of 16 and 32
            // bytes give 48, and any gap between them is not counted.
            get
            {
                int sum = 0;
                foreach (MemorySegment e in this)
                    sum += e.Size;
                return sum;
            }
        }
        #endregion
        #region metoder för användargränssnitt mot minnesrepresentationen
        /// <summary>
        /// Adderar nytt minnessegment av angiven storlek och startadress
        /// </summary>
        /// <param name="startaddress"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public MemorySegment NewSegment(int startaddress, int size)
        {
            // Added through Add, so the refresh handler is subscribed.
            MemorySegment m = new MemorySegment(startaddress, size);
                Add( m);
            return m;
        }
        public  void ClearMemory()
        {
            // Clear all memory
            foreach (MemorySegment m in this)
                m.ClearMemory();
        }
        /// <summary>
        /// Duplicerar alla minnessegment i sourcebuffer med dess målarea till detta minnesbuffer med 
        /// samma layout 
        /// </summary>
        /// <param name="sourcebuffer"></param>
       public void CopyLayout(MemoryBuffer sourcebuffer)
        {
            // Copies only the address and size of each segment, not its contents, and first drops
            // every existing segment.
            this.Clear();
            foreach (MemorySegment s in sourcebuffer)
                this.NewSegment( s.Address, s.Size);
        }

        /// <summary>
        /// Jämför minnesmätningsdata i denna buffert med minnesmätningsdata i
        /// buffer
        /// </summary>
        /// <param name="buffer"></param>
        public bool Equals(MemoryBuffer buffer, bool comparecontent)
        {
          

            // Segments are compared pairwise by index, so the order matters. A null buffer throws
            // NullReferenceException.
            if (this.Count != buffer.Count) return false;
            // Alla MemoryDumps i listan måste ligga i synk för att return värdet ska bli sant
            for (int i = 0; i < this.Count; i++)
                if (!this[i].Equals(buffer[i], comparecontent))
                    return false;
            return true;
        }
        /// <summary>
        /// Returnerar byte[] för minnessegment med den anpassade startadressen i bufferten
        /// </summary>
        /// <param name="address"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public byte[] Read(int address, int length)
        {
         
            // Returns the first segment whose range holds the whole span. A span crossing two
            // segments returns null, even when the two are adjacent.
            foreach(MemorySegment m in this)
                if (m.Range.Contains(address, length))
                    return m.Read(address, length);
            // not successful
            return null;
        }
        #endregion
        #region func
    

        /// <summary>
        /// Appends to the segments already present. A data record (type 0) that follows straight on
        /// from the last one extends the current segment, and a gap starts a new one. Type 4
        /// updates the base, and all other record types are ignored.
        /// </summary>
        public void ReadIntelHexFile(string sourcefilepath)
        {
            // Detta är för stora filer slow
            IntelHexRow h = new IntelHexRow();
            MemorySegment m =null;
            string str;
            int count =0;
            // starta ny byteruna
            int ytaddress = -1;
            int ulba = 0;
            FileStream watchFileStream = new FileStream(sourcefilepath, FileMode.Open, FileAccess.Read);//Open file, with only read persmission.
            StreamReader watchStreamReader = new StreamReader(watchFileStream);
            do
            {
                count++;
                
                    str = watchStreamReader.ReadLine();
                    
                    if (str != null)
                    {
                        h.Str = (str);
                        if (h.size >= 0)
                        {
                            if (h.type == 0)
                            {
                                // Data records with no bytes are skipped.
                                if (h.size > 0)
                                {
                                    // Set before Write, so the record carries the latest type 4
                                    // base.
                                    h.ULBA = ulba;
                                    // For example, a record at 0x100 with 16 bytes leaves
                                    // ytaddress at 0x110. A next record at 0x110 is appended,
                                    // while one at 0x120 starts a new segment.
                                    if (ytaddress == h.address)
                                    {
                                        // Har vi redan påbörjat ingen area på denna adress upp till den radadress hex radens storlek
                                        // då använder vi denna area annars skapar vi ett nytt minnessegment med denna data
                                        m.Write(h);
                                        ytaddress += h.size;
                                    }
                                    else
                                    {
                                        m = new MemorySegment(h.address, h.size);
                                        m.Write(h);
                                        this.Add(m);
                                        ytaddress = h.address + h.size;
                                    }
                                }
                            }
                            else if (h.type == 4)
                            {
                                    // A type 4 record of any other size is ignored and the
                                    // previous base is kept.
                                    if (h.size == 2)
                                    {
                                        // The two bytes are read big-endian, so 0x00, 0x01 gives a
                                        // base of 1.
                                        ulba = h.data[0]; 
                                        ulba <<= 8;
                                        ulba += h.data[1];
                                    }
                            }
   
                        }
                    }

               

            } while (str!= null); 

            watchStreamReader.Close();
            watchFileStream.Close();
          
        }
        #endregion
 
        #region information
  

        /// <summary>
        /// Concatenates the segments in list order and adds no separators of its own.
        /// </summary>
        public string AsIntelHex
        {
            get
            {
                StringBuilder s = new StringBuilder();
                foreach (MemorySegment m in this)
                {
                    s.Append(m.AsIntelHex);
                }
                return s.ToString();
            }
        }
        /// <summary>
        /// Skicka som hex giltiga parametrar till analysprogram som AsmDude
        /// </summary>
        public string AsInfoHex
        {
            get
            {
                 
                StringBuilder s = new StringBuilder();
                s.Append("------------------- application memory ------------------");
                foreach (MemorySegment m in this)
                {
                    s.Append(System.Environment.NewLine);
                    // Only a segment starting exactly at 0xFFE0 gets the extra header. A segment
                    // that merely covers that address does not.
                    if (m.Address == 0xFFE0)
                         s.Append("\r\n---------------------- Interupt vector -------------------\r\n");

                    s.Append(m.AsInfoHex);
                }
                return s.ToString();
            }
        }
        #endregion
    }
}
