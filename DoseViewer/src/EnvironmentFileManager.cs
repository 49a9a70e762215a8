/*
 * Stores short text settings in a DoseAware\DoseView folder beneath a special folder, either as a
 * plain line of text or as a BinaryFormatter-serialized SerializabeTextClass wrapper. The
 * constructor creates that folder pair under CommonApplicationData and grants Everyone full
 * control on each level, so instance writes and reads go there. Writes set fileName, obj, text and
 * serialize first, then call Write or the indexer, which route through writeToFile and
 * serializeToFile under the instance lock. The static StringFromFile rebuilds the same folders
 * under a caller-chosen special folder, creates the file if absent, and reads it back.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;

namespace DoseViewer
{
    public class EnvironmentFileManager
    {
        #region Properties
        private Environment.SpecialFolder folder;
        public Environment.SpecialFolder Folder
        {
            get { return folder; }
            set { folder = value; }
        }

        private string fileName;
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        private object obj;
        public object Object
        {
            get { return obj; }
            set { obj = value; }
        }

        /// <summary>
        /// Assigning m["x"] = v stores "x" as the current file name and v as the object, then
        /// writes at once; with Serialize true the text goes to disk wrapped in a
        /// SerializabeTextClass, otherwise as a single line.
        /// </summary>
        public string this[string fileName]
        {
            set
            {
                this.fileName = fileName;
                obj = value;
                writeToFile(fileName, value);
            }
        }

        private bool serialize;
        public bool Serialize
        {
            get { return serialize; }
            set { serialize = value; }
        }

        private string text;
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        private string appDataPath;
        private string savePath;

        public string SavePath
        {
            get
            {
                return savePath;
            }
        }


        /// <summary>
        /// Deserializes the file named by FileName from the save folder; any failure, such as a
        /// missing file, an unexpected type or a non-binary file, yields String.Empty instead of an
        /// exception.
        /// </summary>
        public string SerializedString
        {
            get
            {
                if (savePath != String.Empty && savePath != "")
                {
                    try
                    {
                        return deSerializeObject(this.fileName);
                    }
                    catch (Exception)
                    {
                        return String.Empty;
                    }
                }
                else
                    return String.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Per-instance lock; it orders file access only among calls on the same
        /// EnvironmentFileManager, not across instances such as the one StringFromFile creates.
        /// </summary>
        private object locker = new object();

        #region Constructor
        public EnvironmentFileManager()
        {
            serialize = false;
            appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string doseAwarePath = appDataPath + @"\DoseAware";

            if (!System.IO.Directory.Exists(doseAwarePath))
                System.IO.Directory.CreateDirectory(doseAwarePath);

            // The Everyone rule is added without inheritance flags, so each directory level and
            // each created file needs its own call.
            SetFullDirectoryRights(doseAwarePath);

            savePath = doseAwarePath + @"\DoseView";

            if (!System.IO.Directory.Exists(savePath))
                System.IO.Directory.CreateDirectory(savePath);

            SetFullDirectoryRights(savePath);
        }
        #endregion


        /// <summary>
        /// Both branches target the same file, so when an object is serialized and Text is also
        /// non-empty, the text write runs second and replaces the object's content.
        /// </summary>
        public void Write()
        {
            if (obj != null && serialize)
                serializeToFile(fileName, obj);

            if (text != String.Empty && text != null)
                writeToFile(fileName, text);
        }



        public static string StringFromFile(Environment.SpecialFolder folder, string fileName, bool serialized)
        {
            return StringFromFile(folder, fileName, null, serialized);
        }

        /// <summary>
        /// Unlike SerializedString, exceptions from reading or deserializing are not caught here
        /// and reach the caller.
        /// </summary>
        public static string StringFromFile(Environment.SpecialFolder folder, string fileName, string defaultText, bool serialized)
        {
            // The constructor also prepares the CommonApplicationData folders; its savePath is
            // replaced below before deserializing.
            EnvironmentFileManager fileManager = new EnvironmentFileManager();
            string doseAwarePath = Environment.GetFolderPath(folder) + @"\DoseAware";

            if (!System.IO.Directory.Exists(doseAwarePath))
                System.IO.Directory.CreateDirectory(doseAwarePath);

            SetFullDirectoryRights(doseAwarePath);

            string savePath = doseAwarePath + @"\DoseView";

            if (!System.IO.Directory.Exists(savePath))
                System.IO.Directory.CreateDirectory(savePath);

            SetFullDirectoryRights(savePath);

            string filePath = GetFilePath(folder, fileName);

            if (!System.IO.File.Exists(filePath))
            {
                // With no default text an empty file is created, which the plain-text path below
                // reports as null.
                if (defaultText != null)
                    System.IO.File.WriteAllText(filePath, defaultText);
                else
                    System.IO.File
                    .Create(filePath)
                    .Close();

                SetFullFileRights(filePath);
            }

            if (!serialized)
            {
                // Only the first line is read; for an empty file ReadLine returns null, and an
                // empty first line is also mapped to null.
                System.IO.StreamReader sr = System.IO.File.OpenText(filePath);
                string s = sr.ReadLine();
                sr.Close();

                if (s == "" || s == String.Empty)
                    return null;

                return s;
            }
            else
            {
                // Points the instance at the chosen folder's save path so deSerializeObject opens
                // the same file that was just checked or created.
                fileManager.savePath = savePath;
                return fileManager.deSerializeObject(fileName);
            }
        }

        /// <summary>
        /// For example, a fileName of "settings.txt" gives "&lt;folder
        /// path&gt;\DoseAware\DoseView\settings.txt"; the directories are not created here.
        /// </summary>
        public static string GetFilePath(Environment.SpecialFolder folder, string fileName)
        {
            string path = string.Format(@"{0}\DoseAware\DoseView\{1}", Environment.GetFolderPath(folder), fileName);
            return path;
        }

        private static void SetFullDirectoryRights(string path)
        {
            SetFullRights(path, false);
        }

        private static void SetFullFileRights(string path)
        {
            SetFullRights(path, true);
        }

        private static void SetFullRights(string path, bool file)
        {
            // The well-known world SID is translated to its local account name, so the rule works
            // regardless of the system's language.
            var everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);

            if (!file)
            {
                DirectorySecurity dSecurity = System.IO.Directory.GetAccessControl(path);
                dSecurity.AddAccessRule(new FileSystemAccessRule(everyone.Translate(typeof(NTAccount)), FileSystemRights.FullControl, AccessControlType.Allow));
                System.IO.Directory.SetAccessControl(path, dSecurity);
            }
            else
            {
                FileSecurity fSecurity = System.IO.File.GetAccessControl(path);
                fSecurity.AddAccessRule(new FileSystemAccessRule(everyone.Translate(typeof(NTAccount)), FileSystemRights.FullControl, AccessControlType.Allow));
                System.IO.File.SetAccessControl(path, fSecurity);
            }
        }

        #region Private Methods

        /// <summary>
        /// The serialize flag decides the format: true wraps the string in SerializabeTextClass,
        /// false writes the string plus a line terminator, replacing any existing file.
        /// </summary>
        private void writeToFile(string fileName, string value)
        {
            if (serialize)
            {
                serializeToFile(fileName, new SerializabeTextClass(value));
            }
            else
            {
                lock (locker)
                {
                    System.IO.StreamWriter sw = new System.IO.StreamWriter(savePath + @"\" + fileName);
                    sw.WriteLine(value);
                    sw.Close();
                }
            }
        }

        private void serializeToFile(string fileName, object value)
        {
            lock (locker)
            {
                // File.Create truncates any existing file before the new object graph is written.
                System.IO.Stream Filestream = System.IO.File.Create(savePath + @"\" + fileName);
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter serializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                serializer.Serialize(Filestream, value);
                Filestream.Close();
            }
        }

        private string deSerializeObject(string filename)
        {
            string value;
            lock (locker)
            {
                // FileMode.Open throws if the file does not exist; the finally block closes the
                // stream even when deserialization or the cast fails.
                System.IO.Stream Filestream = System.IO.File.Open(savePath + @"\" + filename, System.IO.FileMode.Open);
                try
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter deseralizer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    deseralizer.Binder = new TextClassBinder();
                    value = ((SerializabeTextClass)deseralizer.Deserialize(Filestream)).String;
                }
                finally
                {
                    Filestream.Close();
                }
            }

            return value;
        }

        /// <summary>
        /// Limits which types the formatter may create while reading to SerializabeTextClass and
        /// string; any other type name in the stream stops deserialization with a
        /// SerializationException.
        /// </summary>
        private sealed class TextClassBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(SerializabeTextClass).FullName)
                    return typeof(SerializabeTextClass);

                if (typeName == typeof(string).FullName)
                    return typeof(string);

                throw new System.Runtime.Serialization.SerializationException("Unexpected type in settings file: " + typeName);
            }
        }

        #endregion
    }

}
