/*
 * Decodes one 16-byte event log record and renders it as text for display. Deserialize reads a
 * little-endian timestamp, event id, reserved byte and 10 data bytes. InterpretData then looks the
 * id up in the event definitions read from the application's startup folder and uses the
 * definition's typed items to turn the data bytes into up to four name/value string pairs. The
 * static tables map raw state codes to labels, and codes they lack fall back to their number.
 * Results are computed once and then served by the read-only string properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using VelroRia;
using AlertLib.EventLogDefinitionRepository;
using AlertLib.RealPDM;
using AlertLib.Commands;

namespace AlertLib.PAL
{
    public class EventLogEntry
    {
        /// <summary>
        /// Filled by InterpretData. Slots the event definition does not cover stay null, and all
        /// slots are empty strings when the id is unknown.
        /// </summary>
        private string[] dataNames = new string[maxDataCount];
        private string[] dataValues = new string[maxDataCount];

        /// <summary>
        /// Matches the four DataName/DataValue property pairs, so an event definition may list at
        /// most four items.
        /// </summary>
        private const int maxDataCount = 4;

        private DateTime time;
        public int Index { get; private set; }
        
        private byte id;
        private byte reserved;
        private byte[] data;

        private string dataString;
        private string eventString;
        
        /// <summary>
        /// Maps the 16-bit code read for BatteryState items to a label.
        /// </summary>
        private static readonly Dictionary<BatteryState, string> batteryStates = new Dictionary<BatteryState, string>
        {
            { BatteryState.Ok, "OK" },
            { BatteryState.Warning, "Warning" },
            { BatteryState.RadioOff, "Radio off" },
            { BatteryState.End, "End" },
            { BatteryState.Removed, "Removed" },
            { BatteryState.NotInitialized, "Not initialized" }
        };
        
        /// <summary>
        /// Labels for the single byte read for ResetReason items; a byte missing here is shown as
        /// its decimal value.
        /// </summary>
        private static readonly Dictionary<byte, string> resetReasons = new Dictionary<byte, string>
        {
            { 0x00, "CLEAN_BOOT" },
            { 0x02, "BROWN_OUT" },
            { 0x04, "NMI" },
            { 0x06, "FW_BROWN_OUT" },
            { 0x08, "LPM5_WAKEUP" },
            { 0x0A, "SECURITY_VIOLATION" },
            { 0x0C, "LOW_SIDE_SUPERVISOR" },
            { 0x0E, "HIGH_SIDE_SUPERVISOR" },
            { 0x10, "LOW_SIDE_OVERVOLTAGE" },
            { 0x12, "HIGH_SIDE_OVERVOLTAGE" },
            { 0x14, "FW_POWER_UP" },
            { 0x16, "WATCHDOG_TIMEOUT" },
            { 0x18, "WATCHDOG_ACCESS" },
            { 0x1A, "FLASH_VIOLATION" },
            { 0x1C, "FLL_UNLOCKED" },
            { 0x1E, "PERIF_FETCH" },
            { 0x20, "PMM_KEY" },
            { 0xFF, "NONE" }
        };

        private static readonly Dictionary<byte, string> temperatureStates = new Dictionary<byte, string>
        {
            { 0x00, "Normal" },
            { 0x01, "Cold" },
            { 0x02, "Hot" }
        };
        
        private static readonly Dictionary<byte, string> motionStates = new Dictionary<byte, string>
        {
            { 0x00, "Inactive" },
            { 0x01, "Active" },
            { 0x02, "Interaction" }
        };
        
        /// <summary>
        /// Labels for PowerMode bytes; only the listed codes get text, so 0x02, for example, is
        /// shown as 2.
        /// </summary>
        private static readonly Dictionary<byte, string> powerModes = new Dictionary<byte, string>
        {
            { 0x00, "Off" },
            { 0x01, "On" },
            { 0x03, "Adv: Motion + NoBump" },
            { 0x07, "Adv: AlwaysOn + NoBump" },
            { 0x0B, "Adv: Motion + Bump" },
            { 0x0F, "Adv: AlwaysOn + Bump" },
        };

        /// <summary>
        /// Values equal the raw codes. The enum is read from a UInt16, so a code of 0x00FF still
        /// matches NotInitialized.
        /// </summary>
        private enum BatteryState
        {
            Ok = 0x00,
            Warning = 0x01,
            RadioOff = 0x02,
            End = 0x03,
            Removed = 0x04,
            NotInitialized = 0xFF
        };

        public DateTime Time
        {
            get { return time; }
            set { time = value; }
        }
        
        public byte ID
        {
            get { return id; }
            set { id = value; }
        }

        public byte Reserved
        {
            get { return reserved; }
            set { reserved = value; }
        }
        
        /// <summary>
        /// Holds the 10 bytes read by Deserialize. Setting it does not refresh the decoded strings,
        /// which only InterpretData produces.
        /// </summary>
        public byte[] Data
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// Hex dump of Data, with two uppercase digits and a trailing space per byte; e.g. bytes 1
        /// and 171 give "01 AB ".
        /// </summary>
        public string DataString
        {
            get { return dataString; }
        }

        public string TimeString
        {
            get { return Time.ToString("yyyy-MM-dd HH:mm:ss"); }
        }
        
        public string EventString
        {
            get { return eventString; }
        }
        
        public string DataName1
        {
            get { return dataNames[0]; }
        }
        public string DataValue1
        {
            get { return dataValues[0]; }
        }

        public string DataName2
        {
            get { return dataNames[1]; }
        }
        public string DataValue2
        {
            get { return dataValues[1]; }
        }
        
        public string DataName3
        {
            get { return dataNames[2]; }
        }
        public string DataValue3
        {
            get { return dataValues[2]; }
        }

        public string DataName4
        {
            get { return dataNames[3]; }
        }
        public string DataValue4
        {
            get { return dataValues[3]; }
        }
    

        /// <summary>
        /// Reloads all definitions on each call and returns the mapped event text, or the id in
        /// decimal when it has no definition.
        /// </summary>
        public static string GetEventName(int id)
        {
            var er = new EventLogDefinitionRepository.EventLogDefinitionRepository(Application.StartupPath);
            var eventMap = er.ReadAll();

            if (eventMap.ContainsKey(id))
            {
                return eventMap[id].EventString;
            }

            return id.ToString();
        }

        /// <summary>
        /// Builds the hex dump first. It then decodes Data item by item in the order the definition
        /// lists them, and each type takes its own number of bytes from the same reader. If the
        /// items need more than the 10 bytes, BinaryReader throws EndOfStreamException.
        /// </summary>
        private void InterpretData()
        {
            var sb = new StringBuilder();
            
            foreach (var value in data)
            {
                sb.Append(value.ToString("X2"));
                sb.Append(" ");
            }

            dataString = sb.ToString();

            var er = new EventLogDefinitionRepository.EventLogDefinitionRepository(Application.StartupPath);
            var eventMap = er.ReadAll();

            // For an unknown id the event text is the id number and all four name/value slots are
            // set to empty strings.
            if (!eventMap.TryGetValue(ID, out EventDefinition currentEvent))
            {
                for (int i = 0; i < maxDataCount; ++i)
                {
                    eventString = ID.ToString();
                    dataNames[i] = string.Empty;
                    dataValues[i] = string.Empty;
                }

                return;
            }

            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                eventString = currentEvent.EventString;

                for (int i = 0; i < currentEvent.EventData.Length; ++i)
                {
                    dataNames[i] = currentEvent.EventData[i].DataName;

                    switch (currentEvent.EventData[i].DataType)
                    {
                        case "U8":
                            dataValues[i] = reader.ReadByte().ToString();
                            break;
                        case "S8":
                            dataValues[i] = reader.ReadSByte().ToString();
                            break;
                        case "U16":
                            dataValues[i] = reader.ReadUInt16().ToString();
                            break;
                        case "S16":
                            dataValues[i] = reader.ReadInt16().ToString();
                            break;
                        case "U32":
                            dataValues[i] = reader.ReadUInt32().ToString();
                            break;
                        case "S32":
                            dataValues[i] = reader.ReadInt32().ToString();
                            break;
                        case "U64":
                            dataValues[i] = reader.ReadUInt64().ToString();
                            break;
                        case "S64":
                            dataValues[i] = reader.ReadInt64().ToString();
                            break;
                        case "float":
                            dataValues[i] = reader.ReadSingle().ToString();
                            break;
                        case "UCF":
                            // Decoding is handed to UCFSerializer, which reads from the same
                            // stream; its result is cast to float before formatting.
                            dataValues[i] = ((float)new UCFSerializer().Deserialize(reader)).ToString();
                            break;
                        case "PdmTime":
                            // The 32-bit value is converted by UTCToDateTimeNoDst and shown in the
                            // same format as TimeString.
                            dataValues[i] = UTCDateTimeSerializer.UTCToDateTimeNoDst(reader.ReadInt32()).ToString("yyyy-MM-dd HH:mm:ss");
                            break;
                        case "Vtank":
                            // The raw signed 16-bit value is scaled by 3.75/1024 and shown with
                            // three decimals; e.g. 512 * 3.75 / 1024 = 1.875 gives "1.875". The
                            // ".000" format drops the leading zero below 1, so 0.5 shows as
                            // ".500".
                            dataValues[i] = (reader.ReadInt16() * 3.75 / 1024).ToString(".000");
                            break;
                        case "Temperature":
                            dataValues[i] = new ThermoSerializer().Deserialize(reader).ToString();
                            break;
                        case "BatteryState":
                            // The 16-bit code is cast without a range check; values missing from
                            // the table are printed as their unsigned number.
                            var battReading = (BatteryState)reader.ReadUInt16();
                            dataValues[i] = batteryStates.ContainsKey(battReading) ? batteryStates[battReading] : ((ushort)battReading).ToString();
                            break;
                        case "ResetReason":
                            byte resetReason = reader.ReadByte();
                            dataValues[i] = resetReasons.ContainsKey(resetReason) ? resetReasons[resetReason] : resetReason.ToString();
                            break;
                        case "TemperatureState":
                            byte tempState = reader.ReadByte();
                            dataValues[i] = temperatureStates.ContainsKey(tempState) ? temperatureStates[tempState] : tempState.ToString();
                            break;
                        case "MotionState":
                            byte motState = reader.ReadByte();
                            dataValues[i] = motionStates.ContainsKey(motState) ? motionStates[motState] : motState.ToString();
                            break;
                        case "PowerMode":
                            byte powMode = reader.ReadByte();
                            dataValues[i] = powerModes.ContainsKey(powMode) ? powerModes[powMode] : powMode.ToString();
                            break;
                        case "BiasStatusType":
                            var b = reader.ReadByte();
                            // Codes 0, 1 and 2 get text; any other code, e.g. 5, becomes "5:
                            // Undefined".
                            var sfb = b.ToString() + ": Undefined";
                            if (b == 0)
                            {
                                sfb = "0: OK";
                            }
                            if (b == 1)
                            {
                                sfb = "1: Startup fail";
                            }

                            if (b == 2)
                            {
                                sfb = "2: Run fail";
                            }
                            dataValues[i] = sfb;
                            break;
                        case "PowerCycle":
                            var menable_bits8 = reader.ReadByte();
                            // Bit 0 names the accelerometer and bit 1 the radio. 0x03 gives
                            // "Accelerometer AND Radio", 0x02 gives "Radio" and 0x00 gives an
                            // empty string. Higher bits are ignored.
                            var accelerometerText = (menable_bits8 & 0x1) == 1 ? "Accelerometer" : string.Empty;
                            var radioText = (menable_bits8 & 0x2) == 2 ? "Radio" : string.Empty;

                            var separator = string.IsNullOrEmpty(accelerometerText) || string.IsNullOrEmpty(radioText) ? string.Empty : " AND ";

                            var sf = accelerometerText + separator + radioText;
                            dataValues[i] = sf;
                            break;
                        default:
                            // An unrecognised type name reads no bytes, so the next item decodes
                            // from the same offset.
                            dataValues[i] = "Unknown type";
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads exactly 16 bytes: 4-byte unsigned seconds added to
        /// UTCDateTimeSerializer.DateTimeReference, then the id, the reserved byte and 10 data
        /// bytes. EventLog relies on this size when it counts entries as length / 16. Index is the
        /// record's position in that read. InterpretData runs before the return so the display
        /// strings are ready.
        /// </summary>
        public static EventLogEntry Deserialize(BinaryReader reader, int index)
        {
            var entry = new EventLogEntry
            {
                Index = index,
                Time = UTCDateTimeSerializer.DateTimeReference.AddSeconds(reader.ReadUInt32()),
                ID = reader.ReadByte(),
                Reserved = reader.ReadByte(),
                Data = reader.ReadBytes(10)
            };

            entry.InterpretData();

            return entry;
        }
    }
}
