/*
 * Priorities start at 1, so a default zero matches no member.
 */
namespace Ralvitix.ModelsCS.Tools
{
    public enum IcsCalendarPriority
    {
        low = 1,
        normal = 2,
        hight = 3,
    }
}
