/*
 * Keeps a user's full name, short name, body position and function as a segment stored in flash,
 * and raises PropertyChanged on each property set so bound views can refresh. Attributes tie each
 * property to a numbered member of a 1024-sized segment for ExternalFlashV1_03, and give the two
 * names fixed lengths of 40 and 16. After the segment is written, its CRC16 is copied into the
 * shared version handlers, which are then written as well.
 */
using AlertLib.PAL;
using System.ComponentModel;

namespace AlertLib.RealPDM
{
    [MemSegment(typeof(ExternalFlashV1_03), 1024)]
    public class UserInfo : FlashSegment<UserInfo>, IUserInfo, INotifyPropertyChanged
    {
        private string shortName;
        private string fullName;
        private PositionOnBody position;
        private Function function;

        [MemSegmentMember(typeof(ExternalFlashV1_03), 0, FixedLength = 40)]
        public string FullName
        {
            get { return fullName; }
            set
            {
                fullName = value;
                OnPropertyChanged("FullName");
            }
        }

        [MemSegmentMember(typeof(ExternalFlashV1_03), 1)]
        public PositionOnBody Position
        {
            get { return position; }
            set
            {
                position = value;
                OnPropertyChanged("Position");
            }
        }

        [MemSegmentMember(typeof(ExternalFlashV1_03), 2, FixedLength = 16)]
        public string ShortName
        {
            get { return shortName; }
            set
            {
                shortName = value;
                OnPropertyChanged("ShortName");
            }
        }

        [MemSegmentMember(typeof(ExternalFlashV1_03), 3)]
        public Function Function
        {
            get { return function; }
            set
            {
                function = value;
                OnPropertyChanged("Function");
            }
        }

        public override void Write()
        {
            // The CRC is read only after the base write, so the version handlers get the value as
            // it stands once this segment has been written.
            base.Write();
            VersionHandlers versionHandlers = PDM.VersionHandlers;
            versionHandlers.UserInfoCRC = CRC16;
            versionHandlers.Write();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so invoking it without this check would
            // throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
