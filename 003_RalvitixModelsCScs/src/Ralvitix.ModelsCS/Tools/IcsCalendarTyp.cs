/*
 * Three calendar target kinds numbered 0 to 2; Google is the default.
 */
namespace Ralvitix.ModelsCS.Tools
{
    public enum IcsCalendarTyp
    {
        Google = 0,
        Yahoo = 1,
        iCal = 2,
    }
}
