using System;
using AlertLib.RealPDM;

namespace AlertLib
{
    /// <summary>
    /// Marks a class as a memory segment of a layout version, found at Address of that layout.
    /// Without a layout the segment belongs to all layouts at address 0.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class MemSegmentAttribute : Attribute
    {
        public MemSegmentAttribute() : this(typeof(AllLayoutVersions)) { }

        public MemSegmentAttribute(Type layoutVersion) : this(layoutVersion, 0) { }

        public MemSegmentAttribute(Type layoutVersion, int address)
        {
            LayoutVersion = layoutVersion;
            Address = address;
        }

        public Type LayoutVersion { get; private set; }

        public int Address { get; private set; }
    }

    /// <summary>
    /// Marks a property as member Index of its segment in a layout version (all layouts when none
    /// is given). Serializer gives a custom wire format, ConvertType the wire type of an enum or
    /// number (the element type for arrays), FixedLength the byte length of a string, and Offset
    /// the pad bytes written before the member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class MemSegmentMemberAttribute : Attribute
    {
        public MemSegmentMemberAttribute(int index) : this(typeof(AllLayoutVersions), index) { }

        public MemSegmentMemberAttribute(Type layoutVersion, int index)
        {
            LayoutVersion = layoutVersion;
            Index = index;
        }

        public Type LayoutVersion { get; private set; }

        public int Index { get; private set; }

        public Type Serializer { get; set; }

        public int Offset { get; set; }

        public int FixedLength { get; set; }

        public Type ConvertType { get; set; }
    }
}
