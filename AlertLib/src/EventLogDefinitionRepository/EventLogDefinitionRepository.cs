/*
 * Loads and saves a dictionary of EventDefinition objects keyed by id. They are stored as an XML
 * array of Item records in EventLogDefinition.xml, inside the folder given to the constructor.
 * ReadAll first validates the file text against EventLogDefinitionItem.xsd from the application's
 * startup folder and only then deserializes. ValidateXml gathers schema errors, warnings and XML
 * parse failures into ValidationMessage, and ReadAll throws ArgumentException with that text when
 * it is non-empty. Save overwrites the file with the dictionary it is given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using AlertLib.DebugPDM;

namespace AlertLib.EventLogDefinitionRepository
{
    public class EventLogDefinitionRepository
    {
        /// <summary>
        /// XmlSerializer cannot serialize a Dictionary, so each dictionary entry is written as one
        /// Item with its key and value.
        /// </summary>
        public class Item
        {
            public int Id { get; set; }
            public EventDefinition EventDefinition { get; set; }
        }

        private EventLogDefinitionRepository()
        {
        }

        public EventLogDefinitionRepository(string connection)
            : this()
        {
            // The caller passes only the folder; the file name is fixed.
            this.Connection = Path.Combine(connection, "EventLogDefinition.xml");
        }

        private string ValidationMessage { get; set; }

        private string Connection { get; }

        public Dictionary<int, EventDefinition> ReadAll()
        {
            var xmlSerializer = new XmlSerializer(typeof(Item[]));

            using (StreamReader textReader = new StreamReader(Connection))
            {
                var xml = textReader.ReadToEnd();
                // Warnings also produce a non-empty message, so a warning alone fails the read.
                var validationMessage = ValidateXml(xml);

                if (!string.IsNullOrEmpty(validationMessage))
                {
                    throw new ArgumentException(validationMessage);
                }

                // Rewinds the underlying stream to its start before the same reader is passed to
                // Deserialize.
                textReader.BaseStream.Seek(0, SeekOrigin.Begin);

                // ToDictionary throws if two Items share an Id, so a duplicate id in the file
                // fails the whole read.
                return ((Item[])xmlSerializer.Deserialize(textReader)).ToDictionary(it => it.Id, it => it.EventDefinition);
            }
        }

        public void Save(Dictionary<int, EventDefinition> eventDefinitions)
        {
            var xmlSerializer = new XmlSerializer(typeof(Item[]));

            // Passing false for append truncates any existing file, so afterwards it holds only
            // the given dictionary.
            using (TextWriter textWriter = new StreamWriter(Connection, false))
            {
                xmlSerializer.Serialize(textWriter, eventDefinitions.Select(it => new Item
                {
                    Id = it.Key,
                    EventDefinition = it.Value,
                }).ToArray());
            }
        }

        /// <summary>
        /// Each call clears ValidationMessage, then reloads and compiles the schema from disk.
        /// Problems from reading the schema and from validating the data are both appended to the
        /// same message.
        /// </summary>
        public string ValidateXml(string xmlData)
        {
            ValidationMessage = string.Empty;
            XmlSchemaSet xmlSchemaSet = new XmlSchemaSet();

            using (TextReader textReader = new StreamReader(Path.Combine(Application.StartupPath, "EventLogDefinitionItem.xsd")))
            {
                xmlSchemaSet.Add(XmlSchema.Read(textReader, ValidationCallBack));
            }

            xmlSchemaSet.Compile();

            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings
            {
                ValidationType = ValidationType.Schema,
                Schemas = xmlSchemaSet
            };

            xmlReaderSettings.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);

            // Setting XmlResolver to null keeps the reader from resolving external resources while
            // the string is parsed.
            using (XmlReader xmlReader = XmlReader.Create(new XmlTextReader(new StringReader(xmlData)) { XmlResolver = null }, xmlReaderSettings))
            {
                try
                {
                    // Reading every node is what drives validation. Schema problems arrive through
                    // ValidationCallBack, while malformed XML ends the loop with an XmlException.
                    while (xmlReader.Read())
                    {
                    }
                }
                catch (XmlException xmlex)
                {
                    // The parse failure, with its inner exception messages, is added after
                    // anything the callbacks already recorded.
                    ValidationMessage += GetAllMessages(xmlex);
                }
            }

            return ValidationMessage;
        }

        /// <summary>
        /// Each reported problem becomes one line, prefixed "ERROR: " or "WARNING: " according to
        /// its severity.
        /// </summary>
        private void ValidationCallBack(object sender, ValidationEventArgs e)
        {
            switch (e.Severity)
            {
                case XmlSeverityType.Error:
                    ValidationMessage += "ERROR: " + e.Message + Environment.NewLine;
                    break;
                case XmlSeverityType.Warning:
                    ValidationMessage += "WARNING: " + e.Message + Environment.NewLine;
                    break;
            }
        }

        /// <summary>
        /// Joins the messages of ex and of each inner exception, outermost first, one per line.
        /// </summary>
        private static string GetAllMessages(Exception ex)
        {
            var sb = new StringBuilder();

            sb.Append(ex.Message);
            for (var innerEx = ex.InnerException; innerEx != null; innerEx = innerEx.InnerException)
            {
                sb.Append(Environment.NewLine + innerEx.Message);
            }

            return sb.ToString();
        }
    }
}
