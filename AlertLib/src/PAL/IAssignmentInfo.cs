/*
 * Assignment identified by a Guid, with start and end dates and property-change notifications.
 */
using System;
using System.ComponentModel;

namespace AlertLib.PAL
{
    public interface IAssignmentInfo : INotifyPropertyChanged
    {
        Guid ID { get; set; }

        DateTime StartDate { get; set; }

        DateTime EndDate { get; set; }
    }
}
