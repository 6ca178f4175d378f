/*
 * Two calendar method values; PUBLISH is zero, so it is the default.
 */
namespace Ralvitix.ModelsCS.Tools
{
    public enum IcsCalendarMethoden
    {
        PUBLISH = 0,
        REQUEST = 1,
    }
}
