/*
 * Transfer outcomes: negative on timeout, zero while waiting, otherwise reply codes.
 */
namespace AlertLib.DeviceProtocol
{
    public enum TransferStatus
    {
        TIMEOUT = -1,
        WAITING = 0,

        ACK = 06,
        NAK = 21
    }
}
