namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>
    /// Inhalt einer Lohnliste (n:m zwischen FirmenKundenLohnlisten und Lohnarten).
    /// </summary>
    public class LohnlisteLohnart
    {
        public long Id { get; set; }
        public long FirmenKundenLohnlistenId { get; set; }

        /// <summary>
        /// ID der verwendeten Lohnart.
        /// </summary>
        public long LohnartenId { get; set; }

        /// <summary>
        /// Sortierung and Wert are plain ints. They default to 0 when not set.
        /// </summary>
        public int Sortierung { get; set; }
        public int Wert { get; set; }
    }
}
