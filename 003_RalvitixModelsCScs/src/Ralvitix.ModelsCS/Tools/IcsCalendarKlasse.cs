/*
 * Two calendar class values: PUBLIC is the default zero and PRIVATE is one.
 */
namespace Ralvitix.ModelsCS.Tools
{
    public enum IcsCalendarKlasse
    {
        PUBLIC = 0,
        PRIVATE = 1,
    }
}
