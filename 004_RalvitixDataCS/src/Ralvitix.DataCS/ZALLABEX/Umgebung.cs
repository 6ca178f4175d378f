/*
 * Names the two runtime environments, with DEVELOPMENT as 0 and PRODUCTION as 1.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public enum Umgebung
    {
        DEVELOPMENT,
        PRODUCTION
    }
}
