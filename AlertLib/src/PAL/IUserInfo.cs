/*
 * User's short and full names, body position and function, with property-change notifications.
 */
using System.ComponentModel;

namespace AlertLib.PAL
{
    public interface IUserInfo : INotifyPropertyChanged
    {
        string ShortName { get; set; }

        string FullName { get; set; }

        PositionOnBody Position { get; set; }

        Function Function { get; set; }
    }
}
