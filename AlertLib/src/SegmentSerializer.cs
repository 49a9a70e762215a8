/*
 * Each public entry point either takes a layout or falls back to AllLayoutVersions, then hands a
 * BinaryWriter or BinaryReader to a recursive walk. WriteObject and ReadObject step through
 * Members, and WriteValue and ReadValue handle each value in a fixed order: a custom serializer
 * first, then strings, then enums and primitives through reflected BinaryWriter and BinaryReader
 * methods, and anything else as a nested object handled by the same walk. GetSize measures a
 * segment by actually serializing it into a scratch stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AlertLib.RealPDM;

namespace AlertLib
{
    /// <summary>
    /// Reads and writes [MemSegment] classes as packed little-endian bytes: the [MemSegmentMember]
    /// properties of the layout in Index order, with no length prefixes. Enums go as their
    /// underlying type (or ConvertType), arrays element by element into the arrays the object
    /// already holds, nested segments inline. Strings are FixedLength bytes, or the bytes and a 0
    /// terminator. The stream is left open, just after the object.
    /// </summary>
    public static class SegmentSerializer
    {
        public static uint GetSize(object obj)
        {
            return GetSize(AllLayoutVersions.GlobalInstance, obj);
        }

        public static uint GetSize(ILayoutVersion layout, object obj)
        {
            var ms = new MemoryStream();
            // Costs a full serialization; a null nested object is measured as a newly created
            // instance, as WriteValue writes it.
            Serialize(layout, obj, ms);
            return (uint)ms.Length;
        }

        public static void Serialize<T>(T obj, Stream stream)
        {
            Serialize(AllLayoutVersions.GlobalInstance, obj, stream);
        }

        public static void Serialize<T>(ILayoutVersion layout, T obj, Stream stream)
        {
            var writer = new BinaryWriter(stream);
            WriteObject(layout, obj, writer);
            writer.Flush();
        }

        public static T Deserialize<T>(Stream stream)
        {
            return Deserialize<T>(AllLayoutVersions.GlobalInstance, stream);
        }

        public static T Deserialize<T>(ILayoutVersion layout, Stream stream)
        {
            // No instance is passed in, so ReadObject creates one, which needs a parameterless
            // constructor, public or not.
            return (T)ReadObject(layout, typeof(T), null, new BinaryReader(stream));
        }

        /// <summary>
        /// The Address of the first [MemSegment] attribute, without any layout offset.
        /// </summary>
        public static int GetAddress(object obj)
        {
            return GetAddress(obj.GetType());
        }

        public static int GetAddress<T>()
        {
            return GetAddress(typeof(T));
        }

        private static int GetAddress(Type type)
        {
            // inherit is true, so an attribute on a base class counts; a type without any
            // MemSegment attribute makes the [0] index throw IndexOutOfRangeException.
            return ((MemSegmentAttribute)type.GetCustomAttributes(typeof(MemSegmentAttribute), true)[0]).Address;
        }

        /// <summary>
        /// The members of the layout in Index order: a member attribute applies when it names the
        /// layout or AllLayoutVersions; with AllLayoutVersions as layout every property takes its
        /// first one.
        /// </summary>
        private static IEnumerable<KeyValuePair<PropertyInfo, MemSegmentMemberAttribute>> Members(ILayoutVersion layout, Type type)
        {
            // Properties with no matching attribute are skipped; OrderBy is stable, so members
            // sharing an Index keep GetProperties order, which .NET does not promise.
            return from p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                   let a = Attribute.GetCustomAttributes(p, typeof(MemSegmentMemberAttribute), true).Cast<MemSegmentMemberAttribute>()
                       .FirstOrDefault(m => layout is AllLayoutVersions || m.LayoutVersion == typeof(AllLayoutVersions) || m.LayoutVersion == layout.GetType())
                   where a != null
                   orderby a.Index
                   select new KeyValuePair<PropertyInfo, MemSegmentMemberAttribute>(p, a);
        }

        /// <summary>
        /// The type on the wire: ConvertType (its element type for arrays), else an enum's
        /// underlying type, else the type itself.
        /// </summary>
        private static Type WireType(MemSegmentMemberAttribute member, Type type)
        {
            if (member.ConvertType != null)
                return member.ConvertType.IsArray ? member.ConvertType.GetElementType() : member.ConvertType;
            return type.IsEnum ? Enum.GetUnderlyingType(type) : type;
        }

        private static void WriteObject(ILayoutVersion layout, object obj, BinaryWriter writer)
        {
            foreach (var member in Members(layout, obj.GetType()))
            {
                Type type = member.Key.PropertyType;
                object value = member.Key.GetValue(obj, null);
                // Offset zero bytes of padding go before each member; ReadObject skips the same
                // count.
                writer.Write(new byte[member.Value.Offset]);
                // Arrays carry no count, so a null array writes nothing and the reader must
                // already hold an array of the right length.
                if (!type.IsArray)
                    WriteValue(layout, member.Value, type, value, writer);
                else if (value != null)
                    foreach (object element in (Array)value)
                        WriteValue(layout, member.Value, type.GetElementType(), element, writer);
            }
        }

        private static void WriteValue(ILayoutVersion layout, MemSegmentMemberAttribute member, Type type, object value, BinaryWriter writer)
        {
            // A custom serializer overrides every other rule, strings and enums included; a new
            // instance is created for each value.
            if (member.Serializer != null)
                ((ICustomSerializer)Activator.CreateInstance(member.Serializer)).Serialize(writer, value);
            else if (type == typeof(string))
            {
                byte[] bytes = layout.StringEncoding.GetBytes((string)value ?? string.Empty);
                // With FixedLength the bytes are zero-padded or cut to exactly that size,
                // otherwise a single zero terminator is appended: "AB" with FixedLength 4 gives 41
                // 42 00 00, and without it 41 42 00.
                Array.Resize(ref bytes, member.FixedLength > 0 ? member.FixedLength : bytes.Length + 1);
                writer.Write(bytes);
            }
            else if (type.IsEnum || type.IsPrimitive)
            {
                Type wire = WireType(member, type);
                // Selects the BinaryWriter.Write overload for the wire type, e.g. byte for an int
                // member whose ConvertType is byte; Convert.ChangeType throws OverflowException
                // when the value does not fit.
                typeof(BinaryWriter).GetMethod("Write", new[] { wire }).Invoke(writer, new[] { Convert.ChangeType(value, wire) });
            }
            else
                WriteObject(layout, value ?? Activator.CreateInstance(type, true), writer);
        }

        private static object ReadObject(ILayoutVersion layout, Type type, object obj, BinaryReader reader)
        {
            // An existing instance is reused, so nested objects and preallocated arrays are filled
            // in place.
            obj = obj ?? Activator.CreateInstance(type, true);
            foreach (var member in Members(layout, obj.GetType()))
            {
                PropertyInfo property = member.Key;
                object current = property.GetValue(obj, null);
                reader.ReadBytes(member.Value.Offset);
                if (property.PropertyType.IsArray)
                {
                    // Filled in place: the array length gives the element count.
                    var array = (Array)current;
                    // Each element is passed as current, so nested elements such as PDMInfo's two
                    // trip counters are refilled rather than replaced.
                    for (int i = 0; array != null && i < array.Length; i++)
                        array.SetValue(ReadValue(layout, member.Value, property.PropertyType.GetElementType(), array.GetValue(i), reader), i);
                }
                else
                {
                    object value = ReadValue(layout, member.Value, property.PropertyType, current, reader);
                    // For a getter-only property a primitive value is read and dropped, but a
                    // nested object still receives its data, because ReadObject filled the current
                    // instance.
                    if (property.CanWrite)
                        property.SetValue(obj, value, null);
                }
            }
            return obj;
        }

        private static object ReadValue(ILayoutVersion layout, MemSegmentMemberAttribute member, Type type, object current, BinaryReader reader)
        {
            if (member.Serializer != null)
            {
                object value = ((ICustomSerializer)Activator.CreateInstance(member.Serializer)).Deserialize(reader);
                // A result of another type is converted to the property type, e.g. UCFSerializer's
                // float becomes a double.
                return value == null || type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type);
            }
            if (type == typeof(string))
            {
                var bytes = new List<byte>();
                int b;
                // A fixed-length string always consumes exactly FixedLength bytes; otherwise
                // reading stops at the zero terminator, which is consumed, or at the end of the
                // stream, where ReadByte returns -1.
                if (member.FixedLength > 0)
                    bytes.AddRange(reader.ReadBytes(member.FixedLength));
                else
                    while ((b = reader.BaseStream.ReadByte()) > 0)
                        bytes.Add((byte)b);
                // A fixed-length field is cut at its first zero byte.
                int end = bytes.IndexOf(0);
                return layout.StringEncoding.GetString(bytes.ToArray(), 0, end < 0 ? bytes.Count : end);
            }
            if (type.IsEnum || type.IsPrimitive)
            {
                // The reader method is found by name, e.g. wire type Int32 gives ReadInt32;
                // Enum.ToObject then turns the raw number back into the enum.
                object value = typeof(BinaryReader).GetMethod("Read" + WireType(member, type).Name, Type.EmptyTypes).Invoke(reader, null);
                return type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type);
            }
            return ReadObject(layout, type, current, reader);
        }
    }
}
