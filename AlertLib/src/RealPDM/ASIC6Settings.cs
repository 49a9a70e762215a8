/*
 * Presents a flash-stored settings block, made of four pulse channels, four CRef bytes and a bias
 * object, as a flat set of editable properties. Only PulseChannels, CRef_1 to CRef_4 and AsicBias
 * carry MemSegmentMember indices 0 to 5. The other properties hold no state of their own: they
 * read and write through to a field of one channel object or of the bias object. Because of that,
 * an edit through a DotNotation setter shows up at once in the matching per-field properties of
 * that channel, and the reverse is also true.
 */
namespace AlertLib.RealPDM
{
    using AlertLib.DebugPDM;
    using AlertLib.Util;
    using System;
    using System.ComponentModel;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Mapped at the same address as ASIC5XSettings, so only one of the two layouts describes a
    /// given device. Members run as pulse channels, four CRef bytes, then bias.
    /// </summary>
    [MemSegment(typeof(AllLayoutVersions), 0x290)]
    public class ASIC6Settings : FlashSegment<ASIC6Settings>
    {
        /// <summary>
        /// Renders the pattern PreampRes.PreampCurr MainAmp CompCurr.CountRes. For example, 1, 2,
        /// 3, 0, 1 gives "1.230.1".
        /// </summary>
        private string GetDotNotation(int channel)
        {
            // Each value is formatted with default integer formatting, and the three middle values
            // are joined with no separator. The result parses back through ParseDotNotation only
            // when every field is a single digit in the accepted range. For example, CompCurr 12
            // would yield "1.2312.1".
            return string.Format("{0}.{1}{2}{3}.{4}", new object[] { this.pulseChannels[channel].PreampRes, this.pulseChannels[channel].PreampCurr, this.pulseChannels[channel].MainAmpCurrent, this.pulseChannels[channel].CompCurr, this.pulseChannels[channel].CountRes });
        }

        /// <summary>
        /// The whole string is validated before any field is written, so a bad input leaves the
        /// channel unchanged and throws FormatException.
        /// </summary>
        private void ParseDotNotation(int channel, string s)
        {
            // The character classes limit each digit to its bit width: one-bit fields accept 0 or
            // 1, two-bit fields accept 0 to 3.
            Match match = Regex.Match(s, @"^([01])\.([0123])([0123])([0123])\.([01])$");
            // Regex.Match throws ArgumentNullException for a null string, so a null input never
            // reaches this check. Because $ also matches before a final newline, "1.230.1\n" is
            // accepted.
            if (!match.Success)
            {
                // The rejected input is quoted verbatim in the message, so the caller can see
                // which string failed.
                throw new FormatException(string.Format("The string \"{0}\" is not correctly formatted.", s));
            }
            // The group numbers follow the order of the parentheses, which is the same order
            // GetDotNotation writes the fields, so the string round-trips. For example, "1.230.1"
            // sets PreampRes 1, PreampCurr 2, MainAmpCurrent 3, CompCurr 0 and CountRes 1. Each
            // group is one digit, so byte.Parse cannot fail here.
            this.pulseChannels[channel].PreampRes = byte.Parse(match.Groups[1].Value);
            this.pulseChannels[channel].PreampCurr = byte.Parse(match.Groups[2].Value);
            this.pulseChannels[channel].MainAmpCurrent = byte.Parse(match.Groups[3].Value);
            this.pulseChannels[channel].CompCurr = byte.Parse(match.Groups[4].Value);
            this.pulseChannels[channel].CountRes = byte.Parse(match.Groups[5].Value);
        }

        /// <summary>
        /// Unlike ASIC5XSettings, numbering here is direct: _1 is index 0.
        /// </summary>
        [Category("ASIC Count")]
        public string DotNotation_1
        {
            get
            {
                return this.GetDotNotation(0);
            }
            set
            {
                this.ParseDotNotation(0, value);
            }
        }

        /// <summary>
        /// Reads and writes channel index 1, with the same format and failure behaviour as
        /// DotNotation_1.
        /// </summary>
        [Category("ASIC Count")]
        public string DotNotation_2
        {
            get
            {
                return this.GetDotNotation(1);
            }
            set
            {
                this.ParseDotNotation(1, value);
            }
        }

        /// <summary>
        /// Reads and writes channel index 2.
        /// </summary>
        [Category("ASIC Count")]
        public string DotNotation_3
        {
            get
            {
                return this.GetDotNotation(2);
            }
            set
            {
                this.ParseDotNotation(2, value);
            }
        }

        /// <summary>
        /// Reads and writes channel index 3, the last entry of the default four-element array.
        /// </summary>
        [Category("ASIC Count")]
        public string DotNotation_4
        {
            get
            {
                return this.GetDotNotation(3);
            }
            set
            {
                this.ParseDotNotation(3, value);
            }
        }

        /// <summary>
        /// This is the stored form of the four channels. The setter keeps the array reference it is
        /// given. Every numbered property indexes into whatever array is current, so an array
        /// shorter than four makes the higher-numbered properties throw IndexOutOfRangeException.
        /// </summary>
        [MemSegmentMember(0), Browsable(false)]
        public ASIC6APulseChannel[] PulseChannels
        {
            get
            {
                return this.pulseChannels;
            }
            set
            {
                this.pulseChannels = value;
            }
        }

        /// <summary>
        /// The CRef values are standalone stored bytes here, not fields inside the pulse channel
        /// word.
        /// </summary>
        [MemSegmentMember(1), Category("ASIC Count")]
        public byte CRef_1 { get; set; }

        /// <summary>
        /// CRef_2 to CRef_4 take member indices 2 to 4. That places them after CRef_1 and before
        /// the bias at index 5, which fixes their order in the stored layout.
        /// </summary>
        [Category("ASIC Count"), MemSegmentMember(2)]
        public byte CRef_2 { get; set; }

        [Category("ASIC Count"), MemSegmentMember(3)]
        public byte CRef_3 { get; set; }

        [Category("ASIC Count"), MemSegmentMember(4)]
        public byte CRef_4 { get; set; }

        /// <summary>
        /// This writes the same field that forms the fourth digit of DotNotation_1. No range check
        /// is made here, unlike in ParseDotNotation, so a value such as 5 is stored and then
        /// appears in the dot string.
        /// </summary>
        [Category("ASIC Count")]
        public byte CompCurr_1
        {
            get
            {
                return this.pulseChannels[0].CompCurr;
            }
            set
            {
                this.pulseChannels[0].CompCurr = value;
            }
        }

        /// <summary>
        /// Writes the CompCurr field of channel index 1.
        /// </summary>
        [Category("ASIC Count")]
        public byte CompCurr_2
        {
            get
            {
                return this.pulseChannels[1].CompCurr;
            }
            set
            {
                this.pulseChannels[1].CompCurr = value;
            }
        }

        [Category("ASIC Count")]
        public byte CompCurr_3
        {
            get
            {
                return this.pulseChannels[2].CompCurr;
            }
            set
            {
                this.pulseChannels[2].CompCurr = value;
            }
        }

        [Category("ASIC Count")]
        public byte CompCurr_4
        {
            get
            {
                return this.pulseChannels[3].CompCurr;
            }
            set
            {
                this.pulseChannels[3].CompCurr = value;
            }
        }

        /// <summary>
        /// This goes through the PulseChannels property rather than the backing field. Both reach
        /// the same array, so the result is the same. It is the second digit of the matching dot
        /// string.
        /// </summary>
        [Category("ASIC Count")]
        public byte PreampCurr_1
        {
            get
            {
                return this.PulseChannels[0].PreampCurr;
            }
            set
            {
                this.PulseChannels[0].PreampCurr = value;
            }
        }

        /// <summary>
        /// Writes the PreampCurr field of channel index 1.
        /// </summary>
        [Category("ASIC Count")]
        public byte PreampCurr_2
        {
            get
            {
                return this.PulseChannels[1].PreampCurr;
            }
            set
            {
                this.PulseChannels[1].PreampCurr = value;
            }
        }

        [Category("ASIC Count")]
        public byte PreampCurr_3
        {
            get
            {
                return this.PulseChannels[2].PreampCurr;
            }
            set
            {
                this.PulseChannels[2].PreampCurr = value;
            }
        }

        [Category("ASIC Count")]
        public byte PreampCurr_4
        {
            get
            {
                return this.PulseChannels[3].PreampCurr;
            }
            set
            {
                this.PulseChannels[3].PreampCurr = value;
            }
        }

        /// <summary>
        /// This maps to the channel field MainAmpCurrent, which is the third digit of the dot
        /// string. As with the other per-field setters, no range check is made.
        /// </summary>
        [Category("ASIC Count")]
        public byte MainAmpCurr_1
        {
            get
            {
                return this.PulseChannels[0].MainAmpCurrent;
            }
            set
            {
                this.PulseChannels[0].MainAmpCurrent = value;
            }
        }

        /// <summary>
        /// Writes the MainAmpCurrent field of channel index 1.
        /// </summary>
        [Category("ASIC Count")]
        public byte MainAmpCurr_2
        {
            get
            {
                return this.PulseChannels[1].MainAmpCurrent;
            }
            set
            {
                this.PulseChannels[1].MainAmpCurrent = value;
            }
        }

        [Category("ASIC Count")]
        public byte MainAmpCurr_3
        {
            get
            {
                return this.PulseChannels[2].MainAmpCurrent;
            }
            set
            {
                this.PulseChannels[2].MainAmpCurrent = value;
            }
        }

        [Category("ASIC Count")]
        public byte MainAmpCurr_4
        {
            get
            {
                return this.PulseChannels[3].MainAmpCurrent;
            }
            set
            {
                this.PulseChannels[3].MainAmpCurrent = value;
            }
        }

        /// <summary>
        /// This maps to the first digit of the dot string. Parsing allows only 0 or 1 there, but
        /// this setter accepts any byte.
        /// </summary>
        [Category("ASIC Count")]
        public byte PreampRes_1
        {
            get
            {
                return this.PulseChannels[0].PreampRes;
            }
            set
            {
                this.PulseChannels[0].PreampRes = value;
            }
        }

        /// <summary>
        /// Writes the PreampRes field of channel index 1.
        /// </summary>
        [Category("ASIC Count")]
        public byte PreampRes_2
        {
            get
            {
                return this.PulseChannels[1].PreampRes;
            }
            set
            {
                this.PulseChannels[1].PreampRes = value;
            }
        }

        [Category("ASIC Count")]
        public byte PreampRes_3
        {
            get
            {
                return this.PulseChannels[2].PreampRes;
            }
            set
            {
                this.PulseChannels[2].PreampRes = value;
            }
        }

        [Category("ASIC Count")]
        public byte PreampRes_4
        {
            get
            {
                return this.PulseChannels[3].PreampRes;
            }
            set
            {
                this.PulseChannels[3].PreampRes = value;
            }
        }

        /// <summary>
        /// This maps to the digit after the second dot. Parsing allows only 0 or 1 there, but this
        /// setter accepts any byte.
        /// </summary>
        [Category("ASIC Count")]
        public byte CountRes_1
        {
            get
            {
                return this.PulseChannels[0].CountRes;
            }
            set
            {
                this.PulseChannels[0].CountRes = value;
            }
        }

        /// <summary>
        /// Writes the CountRes field of channel index 1.
        /// </summary>
        [Category("ASIC Count")]
        public byte CountRes_2
        {
            get
            {
                return this.PulseChannels[1].CountRes;
            }
            set
            {
                this.PulseChannels[1].CountRes = value;
            }
        }

        [Category("ASIC Count")]
        public byte CountRes_3
        {
            get
            {
                return this.PulseChannels[2].CountRes;
            }
            set
            {
                this.PulseChannels[2].CountRes = value;
            }
        }

        [Category("ASIC Count")]
        public byte CountRes_4
        {
            get
            {
                return this.PulseChannels[3].CountRes;
            }
            set
            {
                this.PulseChannels[3].CountRes = value;
            }
        }

        /// <summary>
        /// This is the last stored member, at index 5, after the four CRef bytes. The setter keeps
        /// the reference it is given, and ASIC_Bias reads through it.
        /// </summary>
        [Browsable(false), MemSegmentMember(5)]
        public ASIC6Bias AsicBias
        {
            get
            {
                return this.bias;
            }
            set
            {
                this.bias = value;
            }
        }

        /// <summary>
        /// Goes through AsicBias, so replacing that object with null makes this property throw.
        /// </summary>
        [Category("ASIC")]
        public byte ASIC_Bias
        {
            // This reads BiasAdjust from the current AsicBias object on each call, so a
            // replacement bias object takes effect at once.
            get
            {
                return this.AsicBias.BiasAdjust;
            }
            set
            {
                this.AsicBias.BiasAdjust = value;
            }
        }

        /// <summary>
        /// The channels are created eagerly so the display properties work before any read from
        /// flash.
        /// </summary>
        private ASIC6APulseChannel[] pulseChannels = new ASIC6APulseChannel[] { new ASIC6APulseChannel(), new ASIC6APulseChannel(), new ASIC6APulseChannel(), new ASIC6APulseChannel() };
        /// <summary>
        /// The bias object is created eagerly, like the channels, so ASIC_Bias works on a new
        /// instance before any value is loaded.
        /// </summary>
        private ASIC6Bias bias = new ASIC6Bias();
    }
}
