namespace AlertLib.DeviceProtocol
{
}
