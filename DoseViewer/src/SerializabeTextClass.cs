using Janus.Windows.GridEX;
using System;

namespace DoseViewer
{
    /// <summary>
    /// Marked Serializable so .NET formatters can persist the wrapped string.
    /// </summary>
    [Serializable]
    public class SerializabeTextClass
    {
        string  value;

        public SerializabeTextClass(string str) { value = str; }

        /// <summary>
        /// Read-only; set only by the constructor.
        /// </summary>
        public string String { get { return value; } }
    }
}
