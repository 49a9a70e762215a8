/*
 * Models one entry of a binary structure, described by a six-field tab-separated line (address,
 * parameter, value, type, size, comment). It converts the entry's value text to and from the bytes
 * stored at its address. Setting the line, or any field that affects encoding, reruns Validate,
 * which parses type, size and explicit address and then reads Binary, so an item counts as valid
 * only when its value actually encodes. The Binary setter works the other way, turning bytes back
 * into value text for the same type and size. Listeners learn of changes through PropertyChanged.
 */
namespace VelroRia
{
    using System;
    using System.ComponentModel;
    public class StructItem : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Raw text last assigned through SourceString, kept as given, including any fields past
        /// the sixth. The SourceString getter rebuilds its result from sourcestrings instead.
        /// </summary>
        private string sourcestring;
        /// <summary>
        /// Set as a side effect of reading Binary for integer types, so the Binary setter writes
        /// text back in the hex or decimal style last seen. Validate keeps it current because it
        /// reads Binary.
        /// </summary>
        private bool ishex;
        private bool isvalid;
        /// <summary>
        /// Added only to an explicit address; ignored whenever the default address is used.
        /// </summary>
        private int addressoffset;
        private StructItemType type;
        /// <summary>
        /// Slots 0 to 5 hold address, parameter, value, type, size and comment. They stay null
        /// until a source line or a property sets them.
        /// </summary>
        private string[] sourcestrings = new string[6];
        private int defaultaddress = -1;
        /// <summary>
        /// -1 marks an empty or unparsable address field, as size's -1 marks a size that did not
        /// parse.
        /// </summary>
        private int definedaddress = -1;
        private int size = -1;
        /// <summary>
        /// Leaves every slot null and skips Validate, so IsValid stays false until a field is set.
        /// </summary>
        public StructItem()
        {
        }

        public StructItem(string source, int defaultaddress)
        {
            // Stored before SourceString is assigned, because that setter validates at once and
            // the address check needs the default.
            this.defaultaddress = defaultaddress;
            this.SourceString = source;
        }

        public int Address
        {
            // An explicit address plus offset wins. For example, a parsed address of 16 with
            // offset 4 gives 20; with no explicit address the default is returned and the offset
            // is ignored.
            get
            {
                if (this.definedaddress < 0)
                {
                    return this.defaultaddress;
                }
                return (this.definedaddress + this.addressoffset);
            }
        }
        public int AddressOffset
        {
            get
            {
                return this.addressoffset;
            }
            set
            {
                // No revalidation here, since Validate does not read the offset.
                this.addressoffset = value;
                this.OnPropertyChanged("Address");
            }
        }
        public int DefaultAddress
        {
            get
            {
                return this.defaultaddress;
            }
            set
            {
                this.defaultaddress = value;
                this.OnPropertyChanged("Address");
                // Revalidated because an item without an explicit address is valid only while this
                // value is non-negative.
                this.Validate();
            }
        }
        public StructItemType Type
        {
            get
            {
                return this.type;
            }
        }
        public int Size
        {
            get
            {
                // Hides the -1 marker: an unparsed size reads as 0, which matches no size case in
                // Binary.
                return Math.Max(this.size, 0);
            }
        }
        public string SourceString
        {
            get
            {
                // string.Join writes null slots as empty text, so a fresh item yields five tabs.
                return string.Join("\t", this.sourcestrings);
            }
            set
            {
                this.sourcestring = value;
                // Only the first six fields are taken, and a shorter line leaves the remaining
                // slots untouched. For example, "0x10\tp\t5" replaces address, parameter and value
                // but keeps the previous type, size and comment.
                string[] parts = this.sourcestring.Split(new char[] { '\t' });
                for (int i = 0; i < parts.Length; i++)
                {
                    if (i < 6)
                    {
                        this.sourcestrings[i] = parts[i];
                    }
                }
                // Runs once after all slots are filled, rather than per field.
                this.Validate();
            }
        }
        public bool IsHex
        {
            get
            {
                return this.ishex;
            }
        }
        /// <summary>
        /// Parses type, size and address into fields, then checks them in order, setting IsValid
        /// and returning it at the first failure. Enum.Parse here is case-sensitive, and a null
        /// TypeString throws and falls back to UnKnown.
        /// </summary>
        public bool Validate()
        {
            try
            {
                this.type = (StructItemType)Enum.Parse(typeof(StructItemType), this.TypeString);
            }
            catch
            {
                this.type = StructItemType.UnKnown;
            }
            try
            {
                // Null or non-numeric size text throws and lands at -1.
                this.size = int.Parse(this.SizeString);
            }
            catch
            {
                this.size = -1;
            }
            try
            {
                // Empty address text means the default address applies. A negative parsed value is
                // treated the same way by Address and by the check below.
                if (!string.IsNullOrEmpty(this.AddressString))
                {
                    this.definedaddress = Hex.Int32(this.AddressString);
                }
                else
                {
                    this.definedaddress = -1;
                }
            }
            catch
            {
                this.definedaddress = -1;
            }
            if (this.type == StructItemType.UnKnown)
            {
                return (this.IsValid = false);
            }
            if (this.size <= 0)
            {
                return (this.IsValid = false);
            }
            if ((this.definedaddress < 0) && (this.defaultaddress < 0))
            {
                return (this.IsValid = false);
            }
            // The last check actually encodes the value; this call also refreshes IsHex for
            // integer types.
            if (this.Binary == null)
            {
                return (this.IsValid = false);
            }
            return (this.IsValid = true);
        }
        public bool IsValid
        {
            get
            {
                return this.isvalid;
            }
            private set
            {
                // Raises IsValid on every validation, even when the value is unchanged.
                this.isvalid = value;
                this.OnPropertyChanged("IsValid");
            }
        }
        public string BinAddress
        {
            get
            {
                if (!this.IsValid)
                {
                    return "";
                }
                // Lowercase hex padded to at least four digits, so an Address of 26 gives
                // "0x001a".
                return string.Format("0x{0:x4}", this.Address);
            }
        }
        public string BinaryHex
        {
            get
            {
                if (this.Binary != null)
                {
                    // Binary is rebuilt on every read, so this encodes the value twice.
                    return Hex.ToString(this.Binary);
                }
                return string.Empty;
            }
        }
        public byte[] Binary
        {
            get
            {
                // Null is returned for a type and size pair without a case, for text that fails to
                // parse, and for any exception.
                byte[] result = null;
                try
                {
                    switch (this.Type)
                    {
                        case StructItemType.IntValue:
                            // Hex is detected by a 0x prefix, ignoring case and surrounding
                            // whitespace; the parsing itself is left to Hex.
                            this.ishex = (this.ValueString.Trim().ToUpper()).StartsWith("0X");
                            switch (this.Size)
                            {
                                case 1:
                                    sbyte sbtvalue = Hex.Int8(this.ValueString);
                                    result = new byte[] { (byte)sbtvalue };
                                    break;
                                case 2:
                                    Int16 int16value = Hex.Int16(this.ValueString);
                                    // BitConverter uses host byte order; the setter reads bytes
                                    // back in that same order.
                                    result = BitConverter.GetBytes(int16value);
                                    break;
                                case 4:
                                    Int32 int32value = Hex.Int32(this.ValueString);
                                    result = BitConverter.GetBytes(int32value);
                                    break;
                                case 8:
                                    Int64 int64value = Hex.Int64(this.ValueString);
                                    result = BitConverter.GetBytes(int64value);
                                    break;
                            }
                            break;

                        case StructItemType.uIntValue:
                            this.ishex = (this.ValueString.Trim().ToUpper()).StartsWith("0X");
                            switch (Size)
                            {
                                case 1:
                                    byte uby = Hex.uInt8(this.ValueString);
                                    result = new byte[] { uby };
                                    break;
                                case 2:
                                    UInt16 uint16value = Hex.uInt16(this.ValueString);
                                    result = BitConverter.GetBytes(uint16value);
                                    break;
                                case 4:
                                    UInt32 uint32value = Hex.uInt32(this.ValueString);
                                    result = BitConverter.GetBytes(uint32value);
                                    break;
                                case 8:
                                    UInt64 uint64value = Hex.uInt64(this.ValueString);
                                    result = BitConverter.GetBytes(uint64value);
                                    break;
                            }
                            break;

                        case StructItemType.FloatValue:
                            switch (this.Size)
                            {
                                case 4:
                                    // float.Parse follows the current culture, so the decimal
                                    // separator depends on machine settings, as does ToString in
                                    // the setter.
                                    float singlevalue = float.Parse(this.ValueString);
                                    result = BitConverter.GetBytes(singlevalue);
                                    break;

                                case 8:
                                    double doublevalue = double.Parse(this.ValueString);
                                    result = BitConverter.GetBytes(doublevalue);
                                    break;
                            }
                            break;

                        case StructItemType.TextString:
                            // Text longer than Size yields null. Each char keeps only its low 8
                            // bits, zero-padded to Size; for example, Size 5 with "abc" gives 61
                            // 62 63 00 00.
                            if ((this.Size > 0) && (this.ValueString.Length <= this.Size))
                            {
                                result = new byte[this.Size];
                                char[] cvalues = this.ValueString.ToCharArray();
                                for (int i = 0; i < this.size; i++) result[i] = 0;
                                for (var i = 0; i < this.ValueString.Length; i++)
                                {
                                    result[i] = (byte)cvalues[i];
                                }
                            }
                            break;

                        case StructItemType.DateTime2000:
                            if (this.size == 4)
                            {
                                DateTime dt = DateTime.Parse(this.ValueString);
                                // A time without a zone is parsed as local, moved to UTC, and
                                // counted in whole seconds from the 2000 epoch. On a machine set
                                // to UTC, a time one minute past the epoch encodes as 60.
                                DateTime utc = dt.ToUniversalTime();
                                uint uictime = (uint)utc.Subtract(new DateTime(2000,1,1)).TotalSeconds;
                                result = BitConverter.GetBytes(uictime);
                            }
                            break;

                        case StructItemType.DateTime1970:
                            if (this.size == 4)
                            {
                                // Same as the 2000 case but counted from the 1970 epoch.
                                DateTime utc = DateTime.Parse(this.ValueString).ToUniversalTime();
                                uint uictime = (uint)utc.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
                                result = BitConverter.GetBytes(uictime);
                            }
                            break;

                        case StructItemType.UcfValue:
                            if (this.size == 2)
                            {
                                // Word layout: the top 4 bits are a shift and the low 12 bits a
                                // mantissa, with value = ((mantissa + 4096) << shift) - 4096. Zero
                                // and negatives fail the test below and give null.
                                int ch = Hex.Int32(ValueString);
                                if ((ch < ((0xFFF + 4096) << 15) - 4096) & (ch > 0)) // largest value a UCF word can encode
                                {
                                    int shift = 0;
                                    // Example 5000: adding 4096 gives 9096, which is halved once
                                    // to 4548 with shift 1. Subtracting 4096 leaves 452, and the
                                    // word is 0x1000 | 452 = 0x11C4. Halving drops low bits, so
                                    // 5001 encodes the same way, while values below 4096 are
                                    // stored unshifted.
                                    ch += 4096;
                                    while (ch > 8191)
                                    {
                                        ch = ch >> 1;
                                        shift++;
                                    }
                                    ch -= 4096;
                                    ch = ch | (shift << 12);
                                    result = BitConverter.GetBytes((ushort)(ch & 0xFFFF));
                                }
                            }
                            break;
                    }
                }
                catch
                {
                    result = null;
                }
                return result;
            }
            set
            {
                // Writes slot 2 directly, so only the single Value notification after the switch
                // is raised. Types and sizes without a case leave the old text in place.
                try
                {
                    switch (this.Type)
                    {
                        case StructItemType.IntValue:
                            switch (this.Size)
                            {
                                case 1:
                                    // Hex output shows the raw byte in uppercase, while decimal
                                    // reinterprets it as signed, so byte 0xFF becomes "0xFF" or
                                    // "-1".
                                    if (IsHex) this.sourcestrings[2] = "0x"+value[0].ToString("X2"); else this.sourcestrings[2] = ((sbyte)value[0]).ToString();
                                    break;
                                case 2:
                                    // Negative values print in two's complement when hex, so -2 at
                                    // size 2 becomes "0xFFFE".
                                    if (IsHex) this.sourcestrings[2] = "0x" + BitConverter.ToInt16(value,0).ToString("X4"); else this.sourcestrings[2] = BitConverter.ToInt16(value, 0).ToString();
                                    break;
                                case 4:
                                    if (IsHex) this.sourcestrings[2] = "0x" + BitConverter.ToInt32(value,0).ToString("X8"); else this.sourcestrings[2] = BitConverter.ToInt32(value, 0).ToString();
                                    break;
                                case 8:
                                    if (IsHex) this.sourcestrings[2] = "0x" + BitConverter.ToInt64(value,0).ToString("X16"); else this.sourcestrings[2] = BitConverter.ToInt64(value, 0).ToString();
                                    break;
                            }
                            break;

                        case StructItemType.uIntValue:
                            switch (this.Size)
                            {
                                case 1:
                                    if (IsHex) this.sourcestrings[2] = "0x" + value[0].ToString("X2"); else this.sourcestrings[2] = value[0].ToString();
                                    break;
                                case 2:
                                    if (IsHex) this.sourcestrings[2] = "0x" + BitConverter.ToUInt16(value, 0).ToString("X4"); else this.sourcestrings[2] = BitConverter.ToUInt16(value, 0).ToString();
                                    break;
                                case 4:
                                    if (IsHex) this.sourcestrings[2] = "0x" + BitConverter.ToUInt32(value, 0).ToString("X8"); else this.sourcestrings[2] = BitConverter.ToUInt32(value, 0).ToString();
                                    break;
                                case 8:
                                    if (IsHex) this.sourcestrings[2] = "0x" + BitConverter.ToUInt64(value, 0).ToString("X16"); else this.sourcestrings[2] = BitConverter.ToUInt64(value, 0).ToString();
                                    break;
                            }
                            break;

                        case StructItemType.FloatValue:
                            switch (this.Size)
                            {
                                case 4:
                                    this.sourcestrings[2] = BitConverter.ToSingle(value, 0).ToString();
                                    break;
                                case 8:
                                    this.sourcestrings[2] = BitConverter.ToDouble(value, 0).ToString();
                                    break;
                            }
                            break;

                        case StructItemType.TextString:
                            if (this.Size > 0)
                            {
                                // Reads at most Size bytes, or fewer when the array is shorter.
                                this.sourcestrings[2] = BinConverter.ReadString(value, 0, Math.Min(value.Length, this.Size));
                            }
                            break;

                        case StructItemType.DateTime2000:
                            if (this.size == 4)
                            {
                                // The epoch has unspecified kind, which ToLocalTime treats as UTC,
                                // undoing the getter's local-to-UTC step. "s" gives the sortable
                                // yyyy-MM-ddTHH:mm:ss form.
                                DateTime dt = new DateTime(2000,1,1).AddSeconds((double)BitConverter.ToUInt32(value,0));
                                sourcestrings[2] = dt.ToLocalTime().ToString("s");
                            }
                            break;

                        case StructItemType.DateTime1970:
                            if (this.size == 4)
                            {
                                DateTime dt = new DateTime(1970, 1, 1).AddSeconds((double)BitConverter.ToUInt32(value, 0));
                                sourcestrings[2] = dt.ToLocalTime().ToString("s");
                            }
                            break;

                        case StructItemType.UcfValue:
                            if (this.size == 2)
                            {
                                ushort ch = BitConverter.ToUInt16(value, 0);
                                int shift = (ch & 0xF000) >> 12;
                                // Example 0x11C4: shift 1 and mantissa 452, so (452 + 4096) << 1 =
                                // 9096, minus 4096 gives 5000, which is stored as decimal text.
                                int calconS = ((ch & 0xFFF) + 4096) << shift;
                                calconS -= 4096;
                                sourcestrings[2] = calconS.ToString();
                            }
                            break;
                    }
                }
                catch
                {
                    // A null or too-short byte array ends up here and clears the value text.
                    sourcestrings[2] = "";
                }
                this.OnPropertyChanged("Value");
                // Revalidation recomputes IsHex from the new text, and hex output keeps its 0x
                // prefix, so the style carries over.
                this.Validate();
            }
        }
        public string AddressString
        {
            get
            {
                return this.sourcestrings[0];
            }
            set
            {
                this.sourcestrings[0] = value;
                // Notifies under the name Address, not AddressString, because the parsed address
                // feeds Address.
                this.OnPropertyChanged("Address");
                this.Validate();
            }
        }
        public string ParameterString
        {
            get
            {
                return this.sourcestrings[1];
            }
            set
            {
                this.sourcestrings[1] = value;
                // No validation, since neither parameter nor comment affects encoding.
                this.OnPropertyChanged("Parameter");
            }
        }
        public string ValueString
        {
            get
            {
                return this.sourcestrings[2];
            }
            set
            {
                this.sourcestrings[2] = value;
                // Notifies under the name Value, as the Binary setter does.
                this.OnPropertyChanged("Value");
                this.Validate();
            }
        }
        public string TypeString
        {
            get
            {
                return this.sourcestrings[3];
            }
            set
            {
                this.sourcestrings[3] = value;
                this.OnPropertyChanged("Type");
                this.Validate();
            }
        }
        public string SizeString
        {
            get
            {
                return this.sourcestrings[4];
            }
            set
            {
                this.sourcestrings[4] = value;
                this.OnPropertyChanged("Size");
                this.Validate();
            }
        }
        public string CommentString
        {
            get
            {
                return this.sourcestrings[5];
            }
            set
            {
                this.sourcestrings[5] = value;
                this.OnPropertyChanged("Comment");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event synchronously on the calling thread, once per call.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyname)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
            }
        }

        #region ICloneable Member

        public object Clone()
        {
            // Copies only the six joined fields and the default address. The offset, subscribers
            // and any raw fields past the sixth are not carried over; the constructor revalidates,
            // recomputing IsValid and IsHex.
            return new StructItem(this.SourceString, this.DefaultAddress);
        }

        #endregion
    }
}
