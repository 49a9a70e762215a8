using System;
using System.Windows.Forms;

namespace VelroRia.Ftd2xx
{ 
    /// <summary>
    /// Intercepts and filters Windows messages so that we only receive one
    /// notification when a USB device is plugged in.
    /// </summary>
    public class UsbMessageFilter : IMessageFilter
    {
        /// <summary>
        /// 537 is 0x219 and 32768 is 0x8000.
        /// </summary>
        const int WM_DEVICECHANGE = 537;
        const int DBT_DEVICEARRIVAL = 32768;
        const int DBT_DEVNODES_CHANGED = 7;

        /// <summary>
        /// All three static fields are shared by every installed filter and guarded by lockObject.
        /// </summary>
        static bool okToConnect = true;
        static DateTime okToConnectTimeStamp = DateTime.Now;
        static object lockObject = new object();
        static TimeSpan timeOut = TimeSpan.FromSeconds(10.0);

        public static void Install()
        {
            Install(TimeSpan.FromSeconds(10.0));
        }

        /// <summary>
        /// Each call adds another filter instance and replaces the shared timeout for all of them.
        /// </summary>
        public static void Install(TimeSpan timeOut)
        {
            UsbMessageFilter.timeOut = timeOut;
            Application.AddMessageFilter(new UsbMessageFilter());
        }

        /// <summary>
        /// Indicates whether we are ready to consider a new connection to an embedded device.
        /// </summary>
        public static bool OkToConnect
        {
            get
            {
                lock (lockObject)
                {
                    // Once more than timeOut has passed since the last notice, the flag resets to
                    // true; with the default ten seconds, a check eleven seconds later returns
                    // true.
                    if (DateTime.Now.Subtract(okToConnectTimeStamp) > timeOut)
                        return okToConnect = true;
                    return okToConnect;
                }
            }
        }

        public bool PreFilterMessage(ref Message m)
        {
            // Has the OS done something with a USB device?
            if (m.Msg == WM_DEVICECHANGE)
            {
                int parameter = m.WParam.ToInt32();
                // Both arrival and device-node-changed notices restart the quiet period, so a
                // burst keeps pushing the timestamp forward.
                if (parameter == DBT_DEVICEARRIVAL || parameter == DBT_DEVNODES_CHANGED)
                {
                    lock (lockObject)
                    {
                        // Block new connections that are started within the next few seconds,
                        // because the OS sends us multiple messages for a single USB connection.
                        okToConnect = false;
                        okToConnectTimeStamp = DateTime.Now;
                        // Returning true swallows the message, so no form sees these notices; all
                        // other messages pass through.
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
