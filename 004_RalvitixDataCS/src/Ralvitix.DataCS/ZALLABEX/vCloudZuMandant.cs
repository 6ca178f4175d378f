/*
 * Read model that maps a cloud login and account id to a client's id, short name and AddisonId.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public class vCloudZuMandant
    {
        public string cloudLogin { get; set; }
        public long CloudAccountsId { get; set; }
        public long MandantenId { get; set; }
        public string MandantenKurzName { get; set; }
        public long AddisonId { get; set; }
    }
}
