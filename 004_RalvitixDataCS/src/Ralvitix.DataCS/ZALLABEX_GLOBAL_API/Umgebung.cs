/*
 * Names the development and production environments as 0 and 1, as an enum separate from
 * ZALLABEX.Umgebung.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    public enum env
    {
        development, 
        production
    }
}
