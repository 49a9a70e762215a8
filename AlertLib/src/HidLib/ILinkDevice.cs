/*
 * Internal contract for a connected device: vendor and product ids, input and output report
 * lengths, an input buffer, timed reads and writes that return a bool, and an address.
 */
namespace HidLib
{
    internal interface ILinkDevice
    {
        bool Connected { get; }

        byte[] InputReportBuffer { get; }

        short InputReportByteLength { get; }

        short OutputReportByteLength { get; }

        ushort VendorId { get; }

        ushort ProductId { get; }

        bool Read(int timeout);

        bool Write(byte[] data);

        void Disconnect();

        string Address { get; }
    }
}
