/*
 * Bundles the user, owner and assignment details.
 */
namespace AlertLib.PAL
{
    public interface IInfo
    {
        IUserInfo User { get; }

        IOwnerInfo Owner { get; }

        IAssignmentInfo Assignment { get; }
    }
}
