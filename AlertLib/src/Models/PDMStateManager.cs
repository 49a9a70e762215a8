using System;
using System.IO;
using System.Windows.Forms;

namespace AlertLib.Models
{
    /// <summary>
    /// Keeps the record cache of each dosimeter in a file of its own, named after its ID, in the
    /// user's application data folder.
    /// </summary>
    public static class PDMStateManager
    {
        public static string GetCacheFileName(uint id)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Application.ProductName, "Dosimeters", id + ".pdm");
        }

        public static bool HasCache(uint id)
        {
            return File.Exists(GetCacheFileName(id));
        }

        public static void ReadCache(RealPDM.RealPDM pdm)
        {
            using (FileStream stream = File.OpenRead(GetCacheFileName(pdm.ID)))
                pdm.ReadCache(stream);
        }

        public static void SaveCache(RealPDM.RealPDM pdm)
        {
            string fileName = GetCacheFileName(pdm.ID);
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            using (FileStream stream = File.Create(fileName))
                pdm.SaveCache(stream);
        }
    }
}
