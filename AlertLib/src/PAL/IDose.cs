using System.Linq;
using System.Xml.Serialization;

namespace AlertLib.PAL
{
    /// <summary>
    /// Interface for the data needed to be passed from logging.
    /// This data is measured local histories of dose.
    /// DE> Lokalt målte doselogger.
    /// </summary>
    [XmlRoot("Dose")]
    public interface IDose
    {
        /// <summary>
        /// The current total measured dose.
        /// DE> Totalt målt dosis for nåværende period.
        /// </summary>
        ICurrentDoseCollection Current { get; }

        /// <summary>
        /// Different logs of measured dose data.
        /// DE> Forskjellige logger av målt doselog-data.
        /// </summary>
        IDoseLogCollection Logs { get; }

    }
}
