/*
 * Declares Portalbereich with no members, so it carries no data of its own.
 */
namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class Portalbereich
    {
    }
}
