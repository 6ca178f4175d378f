/*
 * Re-exposes GlobalRalvitixApi's Addison Lohn type here by inheriting it unchanged.
 */
namespace Ralvitix.ModelsCS.Addison
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class Lohn : Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.Lohn
    {
    }
}
