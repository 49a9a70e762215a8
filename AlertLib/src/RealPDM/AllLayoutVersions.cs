using AlertLib.DeviceProtocol;

namespace AlertLib.RealPDM
{
    /// <summary>
    /// Stands for every layout: segments and members marked with it apply whatever layout is in
    /// use, and serializing with it takes the first member attribute of each property.
    /// </summary>
    public class AllLayoutVersions : ILayoutVersion
    {
        public static readonly AllLayoutVersions GlobalInstance = new AllLayoutVersions();

        #region ILayoutVersion Members
        public int Offset
        {
            get { return 0; }
        }

        public System.Text.Encoding StringEncoding
        {
            get { return System.Text.Encoding.UTF8; }
        }

        public bool Match(DeviceSocket socket)
        {
            return true;
        }
        #endregion
    }
}
