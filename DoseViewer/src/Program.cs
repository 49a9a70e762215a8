using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace DoseViewer
{
    static class Program
    {
        /// <summary>
        /// The UI culture is the user's chosen language; it is set before the main window maps its
        /// texts. FrmMain itself starts the cradle manager when it is shown.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(Properties.Settings.Default.UserCulture);
            Application.Run(new FrmMain());
        }
    }
}
