/*
 * Holds one client's master data from Addison. DataAnnotations attributes mark the fields a
 * validator requires and the message it reports for each missing one.
 */
namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Addison
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Stammdatenklasse für den Import der Mandantenstammdaten aus Addison
    /// </summary>
    public class Mandant
    {
        [Required(ErrorMessage = "Kunden-Nummer (Mandant-Nummer) angeben")]
        public int KundenNummer { get; set; }

        /// <summary>
        /// The string starts empty, and Required rejects empty strings by default. So validation
        /// fails here until a short name is set, and the same holds for Name.
        /// </summary>
        [Required(ErrorMessage = "Kurz-Namen angeben")]
        public string KurzName { get; set; } = string.Empty;

        public string KurzBezeichnung { get; set; } = string.Empty;

        [Required(ErrorMessage = "Namen angeben")]
        public string Name { get; set; } = string.Empty;

        public string Name2 { get; set; } = string.Empty;

        public string Mail { get; set; } = string.Empty;

        public string Steuernummer { get; set; } = string.Empty;

        public bool IstAktiv { get; set; } = true;


        /// <summary>
        /// Required only rejects null. The empty list set here therefore passes validation, and a
        /// client with no fiscal years is not caught by this attribute.
        /// </summary>
        [Required(ErrorMessage = "Wirtschaftsjahre angeben")]
        public List<Wirtschaftsjahr> Wirtschaftsjahre { get; set; } = new List<Wirtschaftsjahr>() { };

        /// <summary>
        /// Each of the eight contact slots stays null when that role has no contact person, so
        /// readers must check for null before using one.
        /// </summary>
        public MandantAnsprechpartner AnsprechpartnerHaupt { get; set; } = null;

        public MandantAnsprechpartner AnsprechpartnerFibu { get; set; } = null;

        public MandantAnsprechpartner AnsprechpartnerLohn { get; set; } = null;

        public MandantAnsprechpartner AnsprechpartnerBilanz { get; set; } = null;

        public MandantAnsprechpartner AnsprechpartnerBST { get; set; } = null;

        public MandantAnsprechpartner AnsprechpartnerPrivSt { get; set; } = null;

        public MandantAnsprechpartner AnsprechpartnerSTB { get; set; } = null;

        public MandantAnsprechpartner AnsprechpartnerSonstige { get; set; } = null;

        public string Unternehmensgegenstand { get; set; } = string.Empty;  // kommt aus StammOnline/segmentID30/segmentKey7/Unternehmensgegenstand

        public string Branche { get; set; } = string.Empty;  // kommt aus StammOnline/segmentID30/segmentKey8/Branche

        public string UmsatzSteuerId { get; set; } = string.Empty;  // aus CSV-Import in der Statistikdaten in der Web.SqlServer
    }
}
