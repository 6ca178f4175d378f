namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    /// <summary>
    /// Holds one mail template of a Firmen row for a single Laender row, with a name, description,
    /// the template Text and a status flag.
    /// </summary>
    public class MailTemplates
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public long LaenderId { get; set; }
        public string Text { get; set; }
        public bool Status { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual Laender Laender { get; set; }
    }
}
