/*
 * Holds one assignment's ID, start date and end date as members of a memory segment, each with its
 * own serializer. Every property setter raises PropertyChanged. Write saves the segment through
 * the base class, then copies its CRC16 into the PDM version handlers and writes those too.
 */
using AlertLib.PAL;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace AlertLib.RealPDM
{
    [MemSegment(typeof(ExternalFlashV1_03), 1280)]
    public class AssignmentInfo : FlashSegment<AssignmentInfo>, IAssignmentInfo, INotifyPropertyChanged
    {
        private Guid id;
        private DateTime startDate;
        private DateTime endDate;

        [MemSegmentMember(0, Serializer = typeof(GuidSerializer))]
        public Guid ID
        {
            get { return id; }
            set
            {
                id = value;
                OnPropertyChanged("ID");
            }
        }

        [MemSegmentMember(1, Serializer = typeof(UTCDateTimeSerializer))]
        public DateTime StartDate
        {
            get { return startDate; }
            set
            {
                startDate = value;
                OnPropertyChanged("StartDate");
            }
        }

        [MemSegmentMember(2, Serializer = typeof(UTCDateTimeSerializer))]
        public DateTime EndDate
        {
            get { return endDate; }
            set
            {
                endDate = value;
                OnPropertyChanged("EndDate");
            }
        }

        public AssignmentInfo() { }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when a handler is attached. Setters call it on every assignment,
        /// even when the new value equals the old one.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public override void Write()
        {
            // The base write runs first, so the CRC16 read next is taken after the segment has
            // been written.
            base.Write();
            var versionHandlers = PDM.VersionHandlers;
            versionHandlers.AssignmentInfoCRC = CRC16;
            versionHandlers.Write();
        }
    }
}
