		#region Using directives

using System;
using System.IO;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization.Formatters.Binary;

		#endregion
namespace VelroRia
{
	/// <summary>
	/// Contains methods for serializing and de-serializing 
	/// object property values.
	/// </summary>
	public static class ObjectSerializer
	{
		#region Public methods

		/// <summary>
		/// Initializes a new instance of a serializable object.
		/// </summary>
		/// <param name="type">The type of the serializable object 
		/// to create.</param>
		/// <param name="path">The path of the serialized file.</param>
		/// <returns>A serializable object of the given type.</returns>
		public static object Load(Type type, string path)
		{
			// Always reads XML, with no type check; pair it only with files written by Save
			// without a format or with the Document format.
			return LoadFromDocumentFormat(type, null, path, null);
		}

		/// <summary>
		/// Initializes a new instance of a serializable object.
		/// </summary>
		/// <param name="type">The type of the serializable object 
		/// to create.</param>
		/// <param name="path">The path of the serialized file.</param>
		/// <param name="serializedFormat">Serialization format to load.</param>
		/// <returns>A serializable object of the given type.</returns>
		public static object Load(Type type, string path, SerializedFormat serializedFormat)
		{
			object loadedObject = null;

			// Any value other than Binary, including undefined enum values, falls through to the
			// XML document format.
			switch (serializedFormat)
			{
				case SerializedFormat.Binary:
					// The binary format records its own type, so the type argument is not used
					// here; the check below is the only link between the result and the requested
					// type.
					loadedObject = LoadFromBinaryFormat(path, null);
					break;
				case SerializedFormat.Document:
				default:
					loadedObject = LoadFromDocumentFormat(type, null, path, null);
					break;
			}

			// Check that the loaded object is of the specified type.
			if (type.IsInstanceOfType(loadedObject))
			{
				return loadedObject;
			}
			// The serialized file does not contain the specified object type.
			else
			{
				// A file holding another type, or a null result, yields null rather than an
				// exception, so callers must check for null.
				return null;
			}
		}

		/// <summary>
		/// Serializes the provided object to the specified file.
		/// </summary>
		/// <param name="serializableObject">A serializable object.</param>
		/// <param name="path">The path to serialize the provided object to.</param>
		public static void Save(object serializableObject, string path)
		{
			// Always writes XML, so the file can be read back by Load(type, path) or with the
			// Document format.
			SaveToDocumentFormat(serializableObject, null, path, null);
		}

		/// <summary>
		/// Serializes the provided object to the specified file.
		/// </summary>
		/// <param name="serializableObject">A serializable object.</param>
		/// <param name="path">The path to serialize the provided object to.</param>
		/// <param name="serializedFormat">Serialization format to save.</param>
		public static void Save(object serializableObject, string path, SerializedFormat serializedFormat)
		{
			switch (serializedFormat)
			{
				case SerializedFormat.Binary:
					SaveToBinaryFormat(serializableObject, path, null);
					break;
				case SerializedFormat.Document:
				default:
					SaveToDocumentFormat(serializableObject, null, path, null);
					break;
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Helper method for creating stream instances.
		/// </summary>
		/// <param name="isolatedStorageFolder">Isolated storage instance to use.</param>
		/// <param name="path">The path of the file for the stream.</param>
		/// <returns>A new file stream instance.</returns>
		private static FileStream CreateFileStream(IsolatedStorageFile isolatedStorageFolder, string path)
		{
			FileStream fs = null;

			// A null folder means path is an ordinary file system path; otherwise it is resolved
			// inside the isolated store. The public methods always pass null.
			if (isolatedStorageFolder == null)
			{
				// OpenOrCreate creates a missing file empty, so a binary load of a missing file
				// fails in Deserialize rather than with FileNotFoundException.
				fs = new FileStream(path, FileMode.OpenOrCreate);
			}
			else
			{
				fs = new IsolatedStorageFileStream(path, FileMode.OpenOrCreate, isolatedStorageFolder);
			}

			return fs;
		}

		/// <summary>
		/// Loads serialized object from the provided file path, in binary format
		/// </summary>
		/// <param name="path">The path of the serialized file.</param>
		/// <param name="isolatedStorageFolder">Isolated storage instance to use.</param>
		/// <returns>The deserialized object.</returns>
		private static object LoadFromBinaryFormat(string path,
			IsolatedStorageFile isolatedStorageFolder)
		{
			object obj = null;

			// The using block disposes the stream even when Deserialize throws, so the file is
			// never left open.
			using (FileStream fs = CreateFileStream(isolatedStorageFolder, path))
			{
				BinaryFormatter binaryFormatter = new BinaryFormatter();

				obj = binaryFormatter.Deserialize(fs);
			}

			return obj;
		}

		/// <summary>
		/// Load serialized object from the provided file path, in document (XML) format.
		/// </summary>
		/// <param name="type">The type of the object being serialized.</param>
		/// <param name="extratypes">Extra types to use in the serialization.</param>
		/// <param name="path">The path of the serialized file</param>
		/// <param name="isolatedStorageFolder">Isolated storage instance to use.</param>
		/// <returns>The deserialized object.</returns>
		private static object LoadFromDocumentFormat(Type type, Type[] extratypes,
			string path, IsolatedStorageFile isolatedStorageFolder)
		{
			object obj = null;

			// Creates the reader for the provided serialized object file.
			using (TextReader tr = CreateTextReader(isolatedStorageFolder, path))
			{
				// The serializer must use the same type and extra types as when the file was
				// saved, or the root element will not match.
				XmlSerializer xmlSerializer = CreateXmlSerializer(type, extratypes);

				// Deserializes the object from the serialized file.
				obj = xmlSerializer.Deserialize(tr);
			}

			return obj;
		}

		/// <summary>
		/// Helper method for creating text reader instance.
		/// </summary>
		/// <param name="isolatedStorageFolder">Isolated storage instance to use.</param>
		/// <param name="path">The path of the file to read from.</param>
		/// <returns>A new text reader instance.</returns>
		private static TextReader CreateTextReader
			(IsolatedStorageFile isolatedStorageFolder, string path)
		{
			TextReader textReader = null;

			if (isolatedStorageFolder == null)
			{
				// Unlike the binary path, a missing file throws here before any deserialization.
				textReader = new StreamReader(path);
			}
			else
			{
				// FileMode.Open keeps the same rule for isolated storage: the file must already
				// exist.
				textReader = new StreamReader(new IsolatedStorageFileStream(
					path, FileMode.Open, isolatedStorageFolder));
			}
			return textReader;
		}

		/// <summary>
		/// Helper method for creating text writer instance.
		/// </summary>
		/// <param name="isolatedStorageFolder">Isolated storage instance to use.</param>
		/// <param name="path">The path of the file to write to.</param>
		/// <returns>A new text writer instance.</returns>
		private static TextWriter CreateTextWriter
			(IsolatedStorageFile isolatedStorageFolder, string path)
		{
			TextWriter textWriter = null;

			if (isolatedStorageFolder == null)
			{
				textWriter = new StreamWriter(path);
			}
			else
			{
				textWriter = new StreamWriter(new IsolatedStorageFileStream(
					path, FileMode.OpenOrCreate, isolatedStorageFolder));
			}

			return textWriter;
		}

		/// <summary>
		/// Helper method for creating the xml serializer.
		/// </summary>
		/// <param name="type">The type of the serialized object.</param>
		/// <param name="extratTypes">Extra types to use in the serialization.</param>
		/// <returns>A new XML serializer instance.</returns>
		private static XmlSerializer CreateXmlSerializer(Type type, Type[] extratTypes)
		{
			XmlSerializer xmlSerializer = null;

			// If specified, add extra types to XmlSerialize method.
			if (extratTypes != null)
			{
				// Extra types let the serializer handle derived types that appear in members
				// declared as a base type.
				xmlSerializer = new XmlSerializer(type, extratTypes);
			}
			else
			{
				xmlSerializer = new XmlSerializer(type);
			}

			return xmlSerializer;
		}

		/// <summary>
		/// Saves serialized object to the provided file path, in document (XML) format.
		/// </summary>
		/// <param name="serializableObject">The serializable object to serialize.</param>
		/// <param name="extraTypes">Extra types to use in the serialization.</param>
		/// <param name="path">The path to save serialized object to.</param>
		/// <param name="isolatedStorageFolder">Isolated storage instance to use.</param>
		private static void SaveToDocumentFormat(object serializableObject, Type[] extraTypes,
			string path, IsolatedStorageFile isolatedStorageFolder)
		{
			// serializableObject must not be null; GetType below would throw after the writer has
			// already been opened.
			using (TextWriter fileStream = CreateTextWriter(isolatedStorageFolder, path))
			{
				// Gets the type of the serialized object instance.
				Type serializableObjectType = serializableObject.GetType();

				// Creates an instance of an XmlSerializer.
				XmlSerializer xmlSerializer = CreateXmlSerializer(
					serializableObjectType, extraTypes);

				// Serializes the object to document format.
				xmlSerializer.Serialize(fileStream, serializableObject);
			}
		}

		/// <summary>
		/// Saves serialized object to the provided file path, in binary format.
		/// </summary>
		/// <param name="serializableObject">The serializable object to serialize.</param>
		/// <param name="path">The path to save serialized object to.</param>
		/// <param name="isolatedStorageFolder">Isolated storage instance to use.</param>
		private static void SaveToBinaryFormat(object serializableObject, string path,
			IsolatedStorageFile isolatedStorageFolder)
		{
			using (FileStream fileStream = CreateFileStream(isolatedStorageFolder, path))
			{
				BinaryFormatter binaryFormatter = new BinaryFormatter();

				// Serializes the object to binary format.
				binaryFormatter.Serialize(fileStream, serializableObject);
			}
		}
		#endregion
	}
}
