namespace AlertLib
{
    /// <summary>
    /// A segment holding one value, e.g. a number, an enum or a string in a command frame.
    /// </summary>
    [MemSegment]
    public class ValueTypeMemSegment<T>
    {
        public ValueTypeMemSegment() { }

        public ValueTypeMemSegment(T value)
        {
            Value = value;
        }

        [MemSegmentMember(0)]
        public T Value { get; set; }
    }
}
