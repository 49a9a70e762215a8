/*
 * Owner contact details as strings plus a Guid id, with property-change notifications.
 */
using System;
using System.ComponentModel;

namespace AlertLib.PAL
{
    public interface IOwnerInfo : INotifyPropertyChanged
    {
        string Name { get; set; }

        string Address { get; set; }

        string Telephone { get; set; }

        string Email { get; set; }

        Guid ID { get; set; }
    }
}
