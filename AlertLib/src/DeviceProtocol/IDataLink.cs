/*
 * Extends frame I/O with opening, closing, clearing and raw byte writes on a named port.
 */
namespace AlertLib.DeviceProtocol
{
    public interface IDataLink: IFrameIO
    {
        bool IsOpen { get; }

        string PortName { get; set; }

        void Open();

        void Close();

        void Clear();

        void Write(byte[] data);
    }
}
