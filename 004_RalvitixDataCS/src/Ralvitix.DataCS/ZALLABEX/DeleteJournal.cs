/*
 * Pairs a LOCATION string with an integer TYPE code, and declares no id property.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public partial class DeleteJournal
    {
        public string LOCATION { get; set; }
        public int TYPE { get; set; }
    }
}
