using System;
using System.Windows.Forms;

namespace DoseViewer
{
    internal static class SplashScreen
    {
        internal static class SafeNativeMethods
        {
            /// <summary>
            /// Brings the form with this window handle to the front and activates it, through
            /// WinForms (there is no user32 under Mono). False when the handle is no form's.
            /// </summary>
            public static bool SetForegroundWindow(IntPtr handle)
            {
                Form form = Control.FromHandle(handle) as Form;
                if (form == null)
                    return false;
                form.Activate();
                return true;
            }
        }
    }
}
