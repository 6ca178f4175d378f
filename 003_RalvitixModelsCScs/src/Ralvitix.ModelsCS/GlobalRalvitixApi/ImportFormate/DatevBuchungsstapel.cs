/*
 * Reuses the Buchungsstapel model from the Datev namespace under the import-format namespace,
 * adding no members.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    public class DatevBuchungsstapel : Buchungsstapel
    {
    }
}
