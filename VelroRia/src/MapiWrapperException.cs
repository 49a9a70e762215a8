/*
 * An exception type deriving from ApplicationException that adds no state, forwarding all four
 * constructors to the base.
 */
using System;
using System.Runtime.Serialization;

namespace VelroRia
{
    public class MapiWrapperException : System.ApplicationException
    {
        public MapiWrapperException() : base() { }
        public MapiWrapperException(string message) : base(message) { }
        /// <summary>
        /// Rebuilds the exception from serialized data by letting the base restore its state.
        /// </summary>
        public MapiWrapperException(SerializationInfo info, StreamingContext context) 
            : base(info, context) { }
        public MapiWrapperException(string message, Exception innerException) 
            : base(message, innerException) { }
    }
}
