namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    /// <summary>
    /// Holds one named placeholder with a status flag; it links to no other entity.
    /// </summary>
    public class MailTemplatesPlatzhalter
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public bool Status { get; set; }
    }
}
