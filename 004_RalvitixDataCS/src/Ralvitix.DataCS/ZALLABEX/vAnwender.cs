/*
 * Flat read model of a user joined with group and company data, so group and company fields sit
 * beside the user's own.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public class vAnwender
    {
        public long Id { get; set; }
        public string KurzName { get; set; }
        public string Name { get; set; }
        public string DocuwareName { get; set; }
        /// <summary>
        /// Admin and Status are nullable, so callers must handle null apart from false.
        /// </summary>
        public bool? Admin { get; set; }
        public bool? Status { get; set; }
        public long? VertretungId { get; set; }
        /// <summary>
        /// Unlike the other flags, siehtAlleMandanten is not nullable and defaults to false.
        /// </summary>
        public bool siehtAlleMandanten { get; set; }
        public long? PersonalId { get; set; }
        public long? FirmenId { get; set; }
        public long? EssenGruppenId { get; set; }
        public string Gruppenname { get; set; }
        public bool? GruppenStatus { get; set; }
        public string Firmenname { get; set; }
        public long? FirmenAddisonID { get; set; }
        public bool? FirmenStatus { get; set; }
        public long? FirmenPersonalnr { get; set; }
    }
}
