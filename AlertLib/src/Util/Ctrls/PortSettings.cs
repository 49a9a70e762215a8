/*
 * Holds one set of serial-port settings as typed fields and converts it to and from a Hashtable of
 * strings, writing enum member names and 'COM<n>' for the port. Enum values are the numbers the
 * strip stores in its combo items, and their Description attributes supply the display text
 * through EnumDescription. When reading, missing keys fall back to the same defaults the
 * constructor sets, so a table written by MergeHashtable reads back to the same values.
 */
using System;
using System.Collections;


namespace AlertLib.Util.Ctrls
{
    public class PortSettings
    {
        /// <summary>
        /// Each value equals the bit rate, so a cast gives the rate directly, e.g. (int)_9600_ is
        /// 9600.
        /// </summary>
        public enum Baudrate
        {
            [System.ComponentModel.DescriptionAttribute("300")]
            _300_ = 300,
            [System.ComponentModel.DescriptionAttribute("600")]
            _600_ = 600,
            [System.ComponentModel.DescriptionAttribute("1200")]
            _1200_ = 1200,
            [System.ComponentModel.DescriptionAttribute("2400")]
            _2400_ = 2400,
            [System.ComponentModel.DescriptionAttribute("4800")]
            _4800_ = 4800,
            [System.ComponentModel.DescriptionAttribute("9600")]
            _9600_ = 9600,
            [System.ComponentModel.DescriptionAttribute("14400")]
            _14400_ = 14400,
            [System.ComponentModel.DescriptionAttribute("19200")]
            _19200_ = 19200,
            [System.ComponentModel.DescriptionAttribute("38400")]
            _38400_ = 38400,
            [System.ComponentModel.DescriptionAttribute("56000")]
            _56000_ = 56000,
            [System.ComponentModel.DescriptionAttribute("57600")]
            _57600_ = 57600,
            [System.ComponentModel.DescriptionAttribute("115200")]
            _115200_ = 115200
        }

        /// <summary>
        /// Values equal the data bit count.
        /// </summary>
        public enum Databits
        {
            [System.ComponentModel.DescriptionAttribute("5")]
            _5_ = 5,
            [System.ComponentModel.DescriptionAttribute("6")]
            _6_ = 6,
            [System.ComponentModel.DescriptionAttribute("7")]
            _7_ = 7,
            [System.ComponentModel.DescriptionAttribute("8")]
            _8_ = 8
        }

        /// <summary>
        /// No Description attributes, so EnumDescription returns the member names, e.g. 'Odd'.
        /// </summary>
        public enum Parity
        {
            None = 0,  // Equivalent to System.IO.Ports.Parity
            Odd = 1,   // System.IO.Ports.Parity.Odd
            Even = 2,  // System.IO.Ports.Parity.Even
            Mark = 3,  // System.IO.Ports.Parity.Mark
            Space = 4  // System.IO.Ports.Parity.Space
        }

        /// <summary>
        /// Values follow the listed StopBits order, not the bit count: 1.5 bit is 3.
        /// </summary>
        public enum Stopbits
        {
            [System.ComponentModel.DescriptionAttribute("None")]
            _0bit0_ = 0, // Equivalent to System.IO.Ports.StopBits.None
            [System.ComponentModel.DescriptionAttribute("1   bit")]
            _1bit0_ = 1, // Equivalent to System.IO.Ports.StopBits.One
            [System.ComponentModel.DescriptionAttribute("2   bit")]
            _2bit0_ = 2, // Equivalent to System.IO.Ports.StopBits.Two
            [System.ComponentModel.DescriptionAttribute("1.5 bit")]
            _1bit5_ = 3, // Equivalent to System.IO.Ports.StopBits.OnePointFive
        }

        public enum Handshake
        {
            [System.ComponentModel.DescriptionAttribute("None")]
            None = 0, // Equivalent to System.IO.Ports.Handshake
            [System.ComponentModel.DescriptionAttribute("Xon/Xoff")]
            XonXoff = 1, //System.IO.Ports.Handshake.XOnXOff
            [System.ComponentModel.DescriptionAttribute("RTS/CTS")]
            RtsCts = 2, //System.IO.Ports.Handshake.RequestToSend
        }

        public enum Newline
        {
            [System.ComponentModel.DescriptionAttribute("CR+LF")]
            CRLF = 0,
            [System.ComponentModel.DescriptionAttribute("CR")]
            CR = 1,
            [System.ComponentModel.DescriptionAttribute("LF")]
            LF = 2,
        }

        /// <summary>
        /// Port number without the 'COM' prefix.
        /// </summary>
        public int port;
        public Baudrate baudrate;
        public Databits databits;
        public Parity parity;
        public Stopbits stopbits;
        public Handshake handshake;
        public Newline newline;

        /// <summary>
        /// Defaults are COM0, 115200 baud, 8 data bits, no parity, 1 stop bit, no handshake and
        /// CR+LF; the AsHashtable setter uses the same values for missing keys.
        /// </summary>
        public PortSettings()
        {
            port = 0;
            baudrate = Baudrate._115200_;
            databits = Databits._8_;
            parity = Parity.None;
            stopbits = Stopbits._1bit0_;
            handshake = Handshake.None;
            newline = Newline.CRLF;
        }

        public Hashtable MergeHashtable(Hashtable ht)
        {
            // Hashtable.Add throws ArgumentException on an existing key, so the table must not
            // already hold any of these seven keys. Enums are stored by name, e.g. baudrate
            // '_115200_' and stopbits '_1bit5_'.
            ht.Add("port", string.Format("COM{0}", port));

            ht.Add("baudrate", baudrate.ToString());
            ht.Add("databits", databits.ToString());
            ht.Add("parity", parity.ToString());
            ht.Add("stopbits", stopbits.ToString());
            ht.Add("handshake", handshake.ToString());
            ht.Add("newline", newline.ToString());

            return ht;
        }

        public Hashtable AsHashtable
        {
            get
            {
                // A new table each time, so reading this never meets duplicate keys.
                return MergeHashtable(new Hashtable(6));
            }
            set
            {
                // Values must be strings or the cast throws. TryParse writes 0 when parsing fails,
                // so 'COM7' gives 7 while 'COMX' or a missing key gives 0.
                int.TryParse((value.ContainsKey("port")
                            ? (string)value["port"]
                            : "COM0").Replace("COM", ""), out port);
                // Enum.Parse ignores case and also accepts numbers, so '_9600_' and '9600' both
                // give 9600; an unknown name throws ArgumentException, and fields already parsed
                // keep their new values.
                baudrate = (Baudrate)Enum.Parse(typeof(Baudrate),
                                    value.ContainsKey("baudrate")
                                    ? (string)value["baudrate"]
                                    : Baudrate._115200_.ToString(), true);
                databits = (Databits)Enum.Parse(typeof(Databits),
                                    value.ContainsKey("databits")
                                    ? (string)value["databits"]
                                    : Databits._8_.ToString(), true);
                parity = (Parity)Enum.Parse(typeof(Parity),
                                    value.ContainsKey("parity")
                                    ? (string)value["parity"]
                                    : Parity.None.ToString(), true);
                stopbits = (Stopbits)Enum.Parse(typeof(Stopbits),
                                    value.ContainsKey("stopbits")
                                    ? (string)value["stopbits"]
                                    : Stopbits._1bit0_.ToString(), true);
                handshake = (Handshake)Enum.Parse(typeof(Handshake),
                                    value.ContainsKey("handshake")
                                    ? (string)value["handshake"]
                                    : Handshake.None.ToString(), true);
                newline = (Newline)Enum.Parse(typeof(Newline),
                                    value.ContainsKey("newline")
                                    ? (string)value["newline"]
                                    : Newline.CRLF.ToString(), true);
            }
        }

        /// <summary>
        /// Retrieves description attribute of enum
        /// </summary>
        public static string EnumDescription(Enum en)
        {
            // Looks up the member whose name matches the value; an undefined value such as
            // (Baudrate)1000 prints as '1000', finds no member and falls through to the return
            // below.
            System.Reflection.MemberInfo[] memInfo = en.GetType().GetMember(en.ToString());

            if (null != memInfo && memInfo.Length > 0)
            {

                object[] attrs = memInfo[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

                // Only the first DescriptionAttribute is used, e.g. Stopbits._1bit5_ gives '1.5
                // bit'.
                if (null != attrs && attrs.Length > 0)
                    return ((System.ComponentModel.DescriptionAttribute)attrs[0]).Description;
            }
            // 'G' gives the member name, or the number for an undefined value.
            return en.ToString("G");

        }


    }
}
