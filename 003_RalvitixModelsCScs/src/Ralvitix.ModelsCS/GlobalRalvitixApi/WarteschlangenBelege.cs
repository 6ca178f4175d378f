/*
 * Describes the import queue. WarteschlangenEintrag is one registered import file with company,
 * customer, optional parser, file names, hash and source path. WarteschlangenBelege is one
 * document that refers to an entry through WarteschlangenId. Both keep the stored file name and
 * the original file name side by side.
 */
namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>Beleg (PDF) zu einem Warteschlangen-Eintrag.</summary>
    public class WarteschlangenBelege
    {
        public long WarteschlangenId { get; set; }
        public string DateiName { get; set; } = string.Empty;
        public string DateiNameOriginal { get; set; } = string.Empty;
        public string HashWert { get; set; } = string.Empty;
        public string BelegNummer { get; set; } = string.Empty;
    }

    /// <summary>Eintrag einer Import-Datei in der Warteschlange (Registrierung nach dem API-Abruf).</summary>
    public class WarteschlangenEintrag
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public long KundenId { get; set; }
        /// <summary>
        /// Nullable, so an entry can exist with no parser assigned.
        /// </summary>
        public long? ParserId { get; set; }
        public string DateiName { get; set; } = string.Empty;
        public string DateiNameOriginal { get; set; } = string.Empty;
        public string HashWert { get; set; } = string.Empty;
        public string QuellPfad { get; set; } = string.Empty;
        public string AccountTag { get; set; } = string.Empty;
        public bool IstTest { get; set; }
        public bool TestAbholbar { get; set; }
    }
}
