/*
 * Direction passed with a frame to PushFrame: sent (Tx) or received (Rx).
 */
namespace AlertLib.DeviceProtocol
{
    public enum FrameDirection
    {
        Tx, Rx
    }
}
