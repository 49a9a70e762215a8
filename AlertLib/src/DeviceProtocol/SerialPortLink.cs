using System.Windows;
using System.IO.Ports;
using System.Security.Cryptography;

namespace AlertLib.DeviceProtocol
{
}
